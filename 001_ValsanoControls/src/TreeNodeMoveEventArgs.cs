using System;
using System.Windows.Forms;

namespace Valsano.Controls {
    /// <summary>
    /// ドラッグ＆ドロップでNodeが移動する直前のイベントデータ
    /// </summary>
    public class TreeNodeMoveEventArgs : EventArgs {
        /// <summary>
        /// TreeNodeMoveEventArgsクラスの新しいインスタンスを初期化する
        /// </summary>
        /// <param name="dragNode">移動するNode</param>
        /// <param name="dropNode">ドロップ先のNode</param>
        /// <param name="effect">ドロップの効果</param>
        public TreeNodeMoveEventArgs(TreeNode dragNode, TreeNode dropNode, DragDropEffects effect) {
            DragNode = dragNode;
            DropNode = dropNode;
            Effect = effect;
        }

        /// <summary>
        /// 移動するNode
        /// </summary>
        public TreeNode DragNode { get; private set; }

        /// <summary>
        /// ドロップ先のNode
        /// </summary>
        public TreeNode DropNode { get; private set; }

        /// <summary>
        /// ドロップの効果。None にすると移動を取り消します
        /// </summary>
        public DragDropEffects Effect { get; set; }
    }
}
