/* Stand-in for user32.dll, only the functions whose calls stop the project's jobs here (010
 * Valsano.Win32.User32DLL). SystemParametersInfo answers SPI_GETKEYBOARDCUES: on (Mono's Windows Forms
 * always underlines access keys) and nothing else. GetKeyState: no key is held. LoadIconA: no icon (0);
 * DestroyIcon has none to destroy. IsWindowEnabled / EnableWindow keep the windows the caller disabled
 * in a small list; every other window is enabled (they do not reach Mono's own windows). GetDC / ReleaseDC:
 * the project asks a DC only for the screen's DPI (gdi32 GetDeviceCaps), so GetDC gives a token for it.
 * GetForegroundWindow / ShowWindow / SetForegroundWindow: Mono's windows have no Windows handle (a process's
 * MainWindowHandle is 0), so no window is in front and none is shown or brought forward (FALSE). */
#include "standin.h"

#define SPI_GETKEYBOARDCUES 0x100A

EXPORT int SystemParametersInfo(unsigned int action, unsigned int param, int *value, unsigned int winIni)
{
	(void)param; (void)winIni;
	if (action != SPI_GETKEYBOARDCUES || !value) return 0;
	*value = 1;
	return 1;
}

EXPORT short GetKeyState(int virtKey) { (void)virtKey; return 0; }

EXPORT void *LoadIconA(void *instance, void *iconName) { (void)instance; (void)iconName; return NULL; }

EXPORT int DestroyIcon(void *icon) { (void)icon; return 0; }

static void *disabled[256];

EXPORT int IsWindowEnabled(void *wnd)
{
	int i;
	for (i = 0; i < 256; i++)
		if (wnd && disabled[i] == wnd) return 0;
	return 1;
}

/* Returns nonzero when the window was disabled before the call. */
EXPORT int EnableWindow(void *wnd, int enable)
{
	int i, was = !IsWindowEnabled(wnd);
	for (i = 0; i < 256 && wnd; i++) {
		if (enable && disabled[i] == wnd) disabled[i] = NULL;
		if (!enable && !was && !disabled[i]) { disabled[i] = wnd; break; }
	}
	return was;
}

static char screenDC;

EXPORT void *GetDC(void *wnd) { (void)wnd; return &screenDC; }

EXPORT int ReleaseDC(void *wnd, void *dc) { (void)wnd; return dc == &screenDC; }

EXPORT void *GetForegroundWindow(void) { return NULL; }

EXPORT int ShowWindow(void *wnd, int cmdShow) { (void)wnd; (void)cmdShow; return 0; }

EXPORT int SetForegroundWindow(void *wnd) { (void)wnd; return 0; }
