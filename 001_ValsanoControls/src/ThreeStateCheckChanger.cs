/*
 * Three-state rule: when switched, a node with descendants cycles its index 0, 1, 2, 0, while a
 * leaf toggles between 0 and 1. Each ancestor is then recomputed from its children, up to the
 * root.
 */
using System.Windows.Forms;

namespace Valsano.Controls {
    public class ThreeStateCheckChanger : AbstractCheckStateChanger {
        protected override void SwitchCheckState(TreeNode node) {

            int ind = node.StateImageIndex;
            
            if (0 < node.GetNodeCount(true)) {
                ind = (ind + 1) % 3;
            } else {
                ind = (ind + 1) % 2;
            }
            node.StateImageIndex = ind;
        }

        protected override void UpdateParentState(TreeNode node) {
            if (node.Parent != null) {
                int ind = node.StateImageIndex;
                // Index 2 passes straight up. Otherwise the parent gets 1 only if all children are
                // 1, else 2, so it never gets 0 here.
                if (ind != 2) {
                    ind = 1;
                    for (int i = 0; i < node.Parent.GetNodeCount(false); i++) {
                        if (ind != node.Parent.Nodes[i].StateImageIndex) {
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
