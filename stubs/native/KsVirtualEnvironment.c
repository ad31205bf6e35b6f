/* Stand-in for KsVirtualEnvironment.dll (002 Valsano.DekiSpart.KsVirtualEnvironmentDLL), the
 * virtual-machine probe: no Virtual PC or VMware machine is reported. */
#include "standin.h"

EXPORT int IsVPC(void) { return 0; }
EXPORT int IsVMWare(void) { return 0; }
