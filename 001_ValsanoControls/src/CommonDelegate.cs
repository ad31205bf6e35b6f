/*
 * Declares callback delegate types and enums shared by the controls in this namespace. There is no
 * logic or state here, only signatures and named values.
 */
namespace Valsano.Controls {
    /// <summary>
    /// キー入力コールバック
    /// </summary>
    public delegate void AppKeyEventHandler(System.Windows.Forms.KeyEventArgs e);

    /// <summary>
    /// マウス入力コールバック
    /// </summary>
    public delegate void AppMouseEventHandler(System.Windows.Forms.HandledMouseEventArgs e);
    /// <summary>
    /// The explicit values fix the integers, so stored or cast values stay valid even if the
    /// members are reordered.
    /// </summary>
    public enum CheckChengerMode {
        ThreeClick = 0,
        TwoClick = 1
    }
    public delegate void DoScrollEventHandler(object sender, int value);
    public delegate void ListViewExDrawSubItemEventHandler(object sender, ListViewExDrawSubItemEventArgs args);
    public delegate bool NeedCanBeginEditKeyDelegate(object sender, NeedCanBeginEditKeyArgs e);
    public delegate void NodeSelectEventHandler();
    /// <summary>
    /// cancel is passed by ref, so a handler can set it and the invoker sees the change.
    /// </summary>
    public delegate void OnBeginEditByKeyDelegate(ref bool cancel);
    public delegate void OnPictureDrawDatasPreviewZoomDelegate(bool up);
    public delegate void TreeNodeMoveEventHandler(object sender, TreeNodeMoveEventArgs e);
    public enum PrintPreviewMouseUIStyle {
        OldStyle = 0,
        AcrobatModoki = 1
    }
    public enum eWaitAnimationMessage {
        移動中,
        複写中,
        削除中,
        読み込み中,
        修復中,
        復元中,
        保存中,
    }
}
