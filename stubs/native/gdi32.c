/* Stand-in for gdi32.dll: GetDeviceCaps (010 Valsano.Win32.GDI32DLL), which the project calls for the
 * screen's logical DPI: 96 across and down, the resolution Mono's Windows Forms draws at here; other
 * capabilities are 0 (not asked). EnumFontFamiliesEx (008 FontEnumeration.FontEnumerator) lists the
 * installed families with fontconfig, the library that Mono's libgdiplus lists its fonts with. */
#include "standin.h"
#include <fontconfig/fontconfig.h>

#define LOGPIXELSX 88
#define LOGPIXELSY 90
#define SHIFTJIS_CHARSET 128
#define FIXED_PITCH 1
#define TRUETYPE_FONTTYPE 4

typedef struct {
	int lfHeight, lfWidth, lfEscapement, lfOrientation, lfWeight;
	unsigned char lfItalic, lfUnderline, lfStrikeOut, lfCharSet, lfOutPrecision, lfClipPrecision, lfQuality, lfPitchAndFamily;
	char lfFaceName[32];
} LOGFONTA;

typedef struct {
	LOGFONTA elfLogFont;
	char elfFullName[64], elfStyle[32], elfScript[32];
} ENUMLOGFONTEXA;

typedef int (*FONTENUMPROC)(ENUMLOGFONTEXA *font, void *metric, int fontType, long param);

EXPORT int GetDeviceCaps(void *dc, int index)
{
	(void)dc;
	return index == LOGPIXELSX || index == LOGPIXELSY ? 96 : 0;
}

/* Whether a listed font has the asked pitch: FIXED_PITCH takes monospaced ones (dual width included), any other takes all. */
static int has_pitch(FcPattern *font, const LOGFONTA *want)
{
	int spacing;
	return (want->lfPitchAndFamily & 3) != FIXED_PITCH
		|| (FcPatternGetInteger(font, FC_SPACING, 0, &spacing) == FcResultMatch && spacing >= FC_DUAL);
}

/* Calls proc once for each installed family (its first name as the face name) that has the asked charset
 * (Shift-JIS: families that support Japanese; any other: all) and pitch; stops when proc returns 0.
 * Returns proc's last answer (1 when none). */
EXPORT int EnumFontFamiliesEx(void *dc, LOGFONTA *want, FONTENUMPROC proc, long param, unsigned int flags)
{
	FcPattern *pattern = FcPatternCreate();
	FcObjectSet *objects = FcObjectSetBuild(FC_FAMILY, FC_SPACING, (char *)NULL);
	FcFontSet *fonts;
	int i, j, result = 1;
	(void)dc;
	(void)flags;
	if (want->lfCharSet == SHIFTJIS_CHARSET)
	{
		FcLangSet *langs = FcLangSetCreate();
		FcLangSetAdd(langs, (const FcChar8 *)"ja");
		FcPatternAddLangSet(pattern, FC_LANG, langs);
		FcLangSetDestroy(langs);
	}
	fonts = FcFontList(NULL, pattern, objects);
	for (i = 0; fonts && i < fonts->nfont && result; i++)
	{
		FcChar8 *family, *other;
		ENUMLOGFONTEXA font;
		if (FcPatternGetString(fonts->fonts[i], FC_FAMILY, 0, &family) != FcResultMatch || !has_pitch(fonts->fonts[i], want))
			continue;
		/* a family is listed once for each spacing its faces have: report it once */
		for (j = 0; j < i; j++)
			if (has_pitch(fonts->fonts[j], want) && FcPatternGetString(fonts->fonts[j], FC_FAMILY, 0, &other) == FcResultMatch
				&& !strcmp((char *)other, (char *)family))
				break;
		if (j < i)
			continue;
		memset(&font, 0, sizeof font);
		font.elfLogFont = *want;
		snprintf(font.elfLogFont.lfFaceName, sizeof font.elfLogFont.lfFaceName, "%s", (char *)family);
		snprintf(font.elfFullName, sizeof font.elfFullName, "%s", (char *)family);
		result = proc(&font, NULL, TRUETYPE_FONTTYPE, param);
	}
	if (fonts)
		FcFontSetDestroy(fonts);
	FcObjectSetDestroy(objects);
	FcPatternDestroy(pattern);
	return result;
}
