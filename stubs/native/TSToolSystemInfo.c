/* Stand-in for TSToolSystemInfo.dll (002 Valsano.DekiSpart.TSDeg.TSDegPlugIn), the key-code check of
 * the TSDeg tools: no key code is entered here, so it always refuses. */
#include "standin.h"

EXPORT int IsInputKeyCode(int product, char *lormedorPath) { (void)product; (void)lormedorPath; return 0; }
