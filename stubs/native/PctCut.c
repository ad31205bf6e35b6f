/* Stand-in for PctCut.dll (002 PctCut.PctCutNative), the part cut-out dialog for figures. Plain: no dialog
 * here, so the selection is cancelled (0) and no file name is returned. */
#include "standin.h"

EXPORT int ShowModalPartSelectDlg(const char *orgFileName, char *fileName)
{ (void)orgFileName; (void)fileName; return 0; }
