/*
 * Keeps tree node check marks consistent through StateImageIndex. A subclass decides how a click
 * cycles one node and how ancestors are recomputed, and the base pushes the node's state down to
 * every descendant. ChangeCheckState switches the node first, so that parents and children are
 * derived from its new index; UpdateCheckState skips the switch.
 */
using System.Windows.Forms;


// ############################################################################
//　条件によって CheckState を切り替えるためのクラスです。  
//   TwoStateCheckChanger : ２状態のチェックボックスを処理します
//   ThreeStateCheckChanger : ３状態のチェックボックスを処理します
//  
// 　UpdateCheckState() はその CheckState ＝ image の状態に応じて
//     子の状態を更新し親の状態を更新します。
//   CheckBox の場合は呼び出し元でイベント処理の Handled を処理してください。
// ############################################################################

namespace Valsano.Controls {
    public abstract class AbstractCheckStateChanger {
        protected abstract void SwitchCheckState(TreeNode node);
        protected abstract void UpdateParentState(TreeNode node);

        public void ChangeCheckState(TreeNode node) {
            SwitchCheckState(node);
            UpdateParentState(node);
            UpdateChildState(node);
        }

        public void UpdateCheckState(TreeNode node) {
            UpdateParentState(node);
            UpdateChildState(node);
        }

        /// <summary>
        /// Index 1 copies 1 down and any other index copies 0. A child at 3 keeps its index, but
        /// its own children are still visited.
        /// </summary>
        protected void UpdateChildState(TreeNode node) {
            int ind = (node.StateImageIndex == 1) ? 1 : 0;
            for (int i = 0; i < node.GetNodeCount(false); i++) {
                if (node.Nodes[i].StateImageIndex != 3) {
                    node.Nodes[i].StateImageIndex = ind;
                }
                UpdateChildState(node.Nodes[i]);
            }
        }
    }
}
