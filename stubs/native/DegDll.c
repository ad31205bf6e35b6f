/* Stand-in for DegDll.dll (002 DegDllBridge.DegDllNative), the DEG quality-control data engine. Plain:
 * it keeps instances (create / make active / free) but holds no DEG data, so a data command leaves the
 * caller's record as it was, and text and title requests answer an empty text. */
#include "standin.h"

typedef struct { int clsNo, cmdNo, cmdSubNo, kmkNoF; const char *text; } KmkText;
typedef struct { int cmdNo, kikakuType; const char *title; } KikTitle;

static void *active;

EXPORT void *CreateDegDllData(void) { return calloc(1, 16); }
EXPORT void FreeDegDllData(void *h) { if (h == active) active = NULL; free(h); }
EXPORT void *SetActiveDegDllData(void *h) { void *old = active; active = h; return old; }
EXPORT int GetDegDllData(void *command) { (void)command; return 0; }
EXPORT int GetDegDllKmkTextData(KmkText *p) { p->text = ""; return 0; }
EXPORT int GetDegDllKikTitleData(KikTitle *p) { if (p->cmdNo != 7) p->title = ""; return 0; }
