/* Stand-in for KeyDlr.dll (005 Valsano.Install.Dss.DLLImport.KeyDlr), the product-key download from the
 * licence server. No protector exists here and the licence server refuses: IsProtectExists is FALSE and
 * ProductKeyDownload always answers KCD_AUTHENTICATION (3); no key is made or stored. */
#include "standin.h"

EXPORT int IsProtectExists(const char *lormedorPath) { (void)lormedorPath; return 0; }

EXPORT int ProductKeyDownload(const char *lormedorPath, const char *hostName)
{
	(void)lormedorPath; (void)hostName;
	return 3;
}
