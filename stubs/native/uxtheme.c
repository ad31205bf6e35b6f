/* Stand-in for uxtheme.dll, only IsAppThemed (010 Valsano.Win32.UxTheme.DrawBackground, from BitButton's
 * paint): no visual style is active here, so the callers draw their classic look with Windows Forms. */
#include "standin.h"

EXPORT int IsAppThemed(void) { return 0; }
