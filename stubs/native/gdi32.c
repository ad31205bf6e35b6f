/* Stand-in for gdi32.dll, only GetDeviceCaps (010 Valsano.Win32.GDI32DLL), which the project calls for the
 * screen's logical DPI: 96 across and down, the resolution Mono's Windows Forms draws at here; other
 * capabilities are 0 (not asked). */
#include "standin.h"

#define LOGPIXELSX 88
#define LOGPIXELSY 90

EXPORT int GetDeviceCaps(void *dc, int index)
{
	(void)dc;
	return index == LOGPIXELSX || index == LOGPIXELSY ? 96 : 0;
}
