/* Stand-in for KshMaster.dll (002 Valsano.DekiSpart.KshMasterDLL), the machine-master pick dialogs.
 * Plain: no master data and no dialog here, so every pick is cancelled (FALSE) and nothing is written. */
#include "standin.h"

typedef int (*MakeTree)(void *);
typedef int (*Running)(void);

EXPORT int KshMasterOpen(const char *folder, const char *file, const char *module, const char *help, int context)
{ (void)folder; (void)file; (void)module; (void)help; (void)context; return 0; }
EXPORT int KshMasterOpen_FromMasterID(const char *infos, int context, char *masterId, MakeTree m, Running r)
{ (void)infos; (void)context; (void)masterId; (void)m; (void)r; return 0; }
EXPORT int KshMasterToCSV(const char *folder, const char *file, const char *masterId)
{ (void)folder; (void)file; (void)masterId; return 0; }
EXPORT int GetKshMasterIndexToName(const char *folder, const char *module, char *index, char *name)
{ (void)folder; (void)module; (void)index; (void)name; return 0; }
