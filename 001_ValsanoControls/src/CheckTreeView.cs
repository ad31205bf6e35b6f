/*
 * Manages check states on tree nodes shown through a state image list, and toggles a node when one
 * left click both presses and releases on that same node's state image. MouseDown records the
 * pressed node. MouseUp checks that the release hit the same node, raises BeforeCheck, lets the
 * current changer object alter the node and then raises AfterCheck. ChangeCheckMode picks the
 * changer and replaces it each time it is set, so UpdateCheckState and ChangeCheckState always use
 * the current mode. GetCheckState reads a node's state back from its StateImageIndex alone.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;


namespace Valsano.Controls
{
  /// <summary>
  /// チェック状態を管理するコントロールです
  /// </summary>
  public class CheckTreeView : TreeViewEx
  {
    /// <summary>
    /// Indexes into StateImageList as InitializeImages fills it: 0 unchecked, 1 checked, 2
    /// indeterminate, 3 empty. GetCheckState depends on this order.
    /// </summary>
    private const int CheckedID = 1;
    private const int IndeterminateID = 2;

    /// <summary>
    /// Set only when the left button goes down on a state image, and cleared on every MouseUp. A
    /// press elsewhere followed by a release on a box therefore changes nothing.
    /// </summary>
    private bool mCheckArea;
    private TreeNode mCheckNode;

    private CheckChengerMode mChengeCheckMode;

    // チェックチェンジャー
    private AbstractCheckStateChanger mStateChecker;

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// チェック状態を変更するときのボタン操作モードを
    /// FormDesignerで設定できるようにする
    /// </summary>
    [Description("チェック状態を切り替える際の動作を設定します。"), Category("動作")]
    [Browsable(true)]
    public CheckChengerMode ChangeCheckMode
    {
      get { return mChengeCheckMode; }
      set
      {
        mChengeCheckMode = value;
        // ThreeClick gets the three-state changer; every other mode value falls back to the
        // two-state changer.
        if (mChengeCheckMode == CheckChengerMode.ThreeClick)
        {
          mStateChecker = new ThreeStateCheckChanger();
        }
        else
        {
          mStateChecker = new TwoStateCheckChanger();
        }
      }
    }

    /// <summary>
    /// チェックボックスの表示の有無を取得または設定する
    /// </summary>
    [Browsable(false)]
    public new bool CheckBoxes
    {
      // Only hidden from the designer; the value still goes straight to TreeView.CheckBoxes, which
      // TreeViewEx reads when filtering double-clicks.
      get { return base.CheckBoxes; }
      set { base.CheckBoxes = value; }
    }

    /// <summary>
    /// CheckTreeViewクラスの新しいインスタンスを初期化します
    /// </summary>
    public CheckTreeView() : this(null)
    {
    }

    /// <summary>
    /// CheckTreeViewクラスの新しいインスタンスを初期化します
    /// </summary>
    public CheckTreeView(IContainer container)
    {
      if (container != null)
      {
        container.Add(this);
      }

      InitializeComponent();

      InitializeImages();
      // The base constructor runs first, so TreeViewEx's right-click MouseDown handler is
      // subscribed, and runs, before the handlers added here.
      InitializeEvemtHandlers();

      // デフォルトはTwoStateCheckChanger
      ChangeCheckMode = CheckChengerMode.TwoClick;
    }

    /// <summary>
    /// 使用する画像の初期化
    /// </summary>
    private void InitializeImages()
    {
      // StateImageの場所に配置する
      this.StateImageList = new ImageList();
      this.StateImageList.Images.Add(LoadBitmap("Valsano.Controls.csunchec.bmp"));
      this.StateImageList.Images.Add(LoadBitmap("Valsano.Controls.cscheckd.bmp"));
      this.StateImageList.Images.Add(LoadBitmap("Valsano.Controls.csgrayed.bmp"));
      // 空のstateImage
      this.StateImageList.Images.Add(LoadBitmap("Valsano.Controls.csnone.bmp"));
    }

    /// <summary>
    /// 画像の読み込み
    /// </summary>
    private System.Drawing.Bitmap LoadBitmap(string name)
    {
      Assembly assm = Assembly.GetExecutingAssembly();
      // A resource name that is not found gives a null stream, and the Bitmap constructor throws
      // on it, so a wrong name fails during construction.
      Bitmap image = new Bitmap(assm.GetManifestResourceStream(name));

      image.MakeTransparent();

      return image;
    }

    /// <summary>
    /// イベントハンドラの初期化
    /// </summary>
    private void InitializeEvemtHandlers()
    {
      // チェック状態を変更するために必要な処理
      this.MouseDown += new MouseEventHandler(CheckTreeView_MouseDown);
      this.MouseUp += new MouseEventHandler(CheckTreeView_MouseUp);
    }

    /// <summary>
    /// MouseDownのイベントハンドラです。
    /// </summary>
    private void CheckTreeView_MouseDown(object sender, MouseEventArgs e)
    {
      mCheckArea = false;

      if (e.Button == MouseButtons.Left)
      {
        // クリックされた位置にあるノードを取得する
        TreeViewHitTestInfo info = this.HitTest(e.X, e.Y);

        // 状態の位置がクリックされた場合はチェック状態を変えるだけで終わる
        if (info.Location == TreeViewHitTestLocations.StateImage)
        {
          // クリック位置がチェックボックスの位置の場合
          mCheckArea = true;
          mCheckNode = info.Node;
        }
      }
    }

    /// <summary>
    /// MouseUpのイベントハンドラです。
    /// </summary>
    private void CheckTreeView_MouseUp(object sender, MouseEventArgs e)
    {
      if (mCheckArea && e.Button == MouseButtons.Left)
      {
        // クリックされた位置にあるノードを取得する
        TreeViewHitTestInfo info = this.HitTest(e.X, e.Y);

        // 状態の位置がクリックされた場合はチェック状態を変えるだけで終わる
        if (info.Location == TreeViewHitTestLocations.StateImage)
        {
          // クリック位置がチェックボックスの位置の場合
          if (info.Node == mCheckNode)
          {
            // The args carry Cancel false and the ByMouse action, so BeforeCheck handlers see a
            // mouse-driven change and can veto it by setting Cancel.
            TreeViewCancelEventArgs eventArg = new TreeViewCancelEventArgs(info.Node, false, TreeViewAction.ByMouse);

            OnBeforeCheck(eventArg);

            if (!eventArg.Cancel)
            {
              // イベントがキャンセルされていないときのみ
              // チェック状態を変更する
              mStateChecker.ChangeCheckState(info.Node);

              // BeforeCheckと対応するAfterCheckを発生させる
              OnAfterCheck(new TreeViewEventArgs(info.Node, TreeViewAction.ByMouse));
            }
          }
        }
      }

      // Reset for any button and any outcome so the next click starts from a clean state.
      mCheckArea = false;
      mCheckNode = null;
    }

    /// <summary>
    /// Nodeの状態を更新します
    /// </summary>
    public void UpdateCheckState(TreeNode node)
    {
      mStateChecker.UpdateCheckState(node);
    }

    /// <summary>
    /// Nodeの状態を変更します
    /// </summary>
    public void ChangeCheckState(TreeNode node)
    {
      mStateChecker.ChangeCheckState(node);
    }

    /// <summary>
    /// Nodeの状態を取得します
    /// </summary>
    public static CheckState GetCheckState(TreeNode node)
    {
      // Index 1 maps to Checked and 2 to Indeterminate. Everything else counts as Unchecked,
      // including -1 for no image and 3 for the empty image.
      switch (node.StateImageIndex)
      {
        case CheckTreeView.CheckedID:
          return CheckState.Checked;
        case CheckTreeView.IndeterminateID:
          return CheckState.Indeterminate;
        default:
          return CheckState.Unchecked;
      }
    }

    /// <summary>
    /// リソースを後片付けします。
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region コンポーネント デザイナで生成されたコード
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion
  }
}
