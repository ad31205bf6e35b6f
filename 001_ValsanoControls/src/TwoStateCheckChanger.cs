/*
 * Two-state rule: switching flips the index's parity, so 0 and 2 become 1 while 1 and 3 become 0,
 * and ancestors are then recomputed up to the root.
 */
using System.Windows.Forms;

namespace Valsano.Controls {
    public class TwoStateCheckChanger : AbstractCheckStateChanger {

        protected override void SwitchCheckState(TreeNode node) {
            int ind = node.StateImageIndex;
            ind = (ind + 1) % 2;
            node.StateImageIndex = ind;
        }

        protected override void UpdateParentState(TreeNode node) {
            if (node.Parent != null) {
                int ind = node.StateImageIndex;
                if (ind == 3) {     // 親を更新したくない時は隠し状態にする
                    return;
                }
                // Children at 3 are ignored. The parent takes the node's index if every other
                // child agrees, e.g. [1, 3, 1] gives 1; otherwise it gets 2.
                if (ind != 2) {
                    for (int i = 0; i < node.Parent.GetNodeCount(false); i++) {
                        int ps = node.Parent.Nodes[i].StateImageIndex;
                        if (ps != 3 && ind != ps) {
                            ind = 2;
                            break;
                        }
                    }
                }
                node.Parent.StateImageIndex = ind;
                UpdateParentState(node.Parent);
            }
        }

    }
}
