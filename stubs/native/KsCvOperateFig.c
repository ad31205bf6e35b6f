/* Stand-in for KsCvOperateFig.dll (002 Valsano.DekiSpart.Drawing.KsCvOperateFigDLL), the figure part-select
 * dialogs. Plain: no dialog here, so a selection is cancelled (0); its protect check refuses (no key). */
#include "standin.h"

EXPORT int OPRATEFIG_ShowModalPartSelectDlg(void *owner, void *param) { (void)owner; (void)param; return 0; }
EXPORT int OPRATEFIG_ShowModalPartSelectDlg_KeyCheck(void *owner, void *param) { (void)owner; (void)param; return 0; }
EXPORT int OPRATEFIG_CheckProtect(void) { return 0; }
