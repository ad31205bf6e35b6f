/* Stand-in for shlwapi.dll, only IsOS (007 Valsano.Install.Utils.Common.WindowsServerUtils imports it by
 * the ordinal "#437"; the dllmap names IsOS for it): this host is not a Windows server, so IsOS answers
 * FALSE to the server question the installer asks. */
#include "standin.h"

EXPORT int IsOS(int os) { (void)os; return 0; }
