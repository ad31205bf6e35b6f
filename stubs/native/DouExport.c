/* Stand-in for DouExport.DLL (002 DouExport.DouExportNative), the bridge to the road-works data
 * management program. Plain: that program is not installed here, so GetAppInstalled answers 0 and
 * GetAppData leaves the request file as written. */
#include "standin.h"

EXPORT const char *GetAppName(void) { return "工事データ管理システム"; }
EXPORT unsigned char GetAppInstalled(const char *path) { (void)path; return 0; }
EXPORT unsigned char GetAppData(const char *fileName, int type) { (void)fileName; (void)type; return 0; }
