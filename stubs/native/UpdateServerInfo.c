/* Stand-in for UpdateServerInfo.dll (005 Valsano.Install.Dss.DLLImport.UpdateServerInfo), the installer's
 * product/update list. DownLoad_XMLFile loads the decoded UpdateInfo.XML that the installer fetched from the
 * LorbeTra stand-in server; the getters hand its fields out by index (two-call protocol for strings).
 * The file layout it reads (the product's own layout is not in the code):
 *   <UpdateInfo InstallCheck="0|1">
 *     <UpdateItem SoftCode="" Name="" Version="" PreconditionID="" InstallID="">
 *       <DownloadItem Name="" FileName="" Size="bytes" Hash="md5, lowercase hex" />
 *     </UpdateItem>
 *   </UpdateInfo>
 * Downloads and their hash checks are done by the managed callers through the server, not here. */
#include "standin.h"

typedef struct { char *name, *file, *hash; int size; } Download;
typedef struct { char *soft, *name, *version, *precondition, *install; Download *dl; int dl_count; } Item;

static Item *items;
static int item_count, install_check;
static char work_dir[4096];

/* Value of attribute name in the tag text [tag, end), entities decoded (empty when absent). */
static char *attr(const char *tag, const char *end, const char *name)
{
	size_t n = strlen(name);
	const char *p, *q;
	char quote, *out, *o;
	for (p = tag; (p = strstr(p, name)) && p < end; p += n) {
		if ((p[-1] != ' ' && p[-1] != '\t' && p[-1] != '\r' && p[-1] != '\n') || p[n] != '=' || (p[n + 1] != '"' && p[n + 1] != '\''))
			continue;
		quote = p[n + 1];
		p += n + 2;
		q = strchr(p, quote);
		if (!q || q > end) break;
		o = out = malloc(q - p + 1);
		while (p < q) {
			if (*p != '&') { *o++ = *p++; continue; }
			if (!strncmp(p, "&amp;", 5)) { *o++ = '&'; p += 5; }
			else if (!strncmp(p, "&lt;", 4)) { *o++ = '<'; p += 4; }
			else if (!strncmp(p, "&gt;", 4)) { *o++ = '>'; p += 4; }
			else if (!strncmp(p, "&quot;", 6)) { *o++ = '"'; p += 6; }
			else if (!strncmp(p, "&apos;", 6)) { *o++ = '\''; p += 6; }
			else if (p[1] == '#') {
				/* numeric reference, written out as UTF-8 */
				unsigned long c = p[2] == 'x' ? strtoul(p + 3, NULL, 16) : strtoul(p + 2, NULL, 10);
				if (c < 0x80) *o++ = (char)c;
				else if (c < 0x800) { *o++ = 0xC0 | (c >> 6); *o++ = 0x80 | (c & 0x3F); }
				else { *o++ = 0xE0 | (c >> 12); *o++ = 0x80 | ((c >> 6) & 0x3F); *o++ = 0x80 | (c & 0x3F); }
				p = strchr(p, ';') ? strchr(p, ';') + 1 : q;
			}
			else *o++ = *p++;
		}
		*o = 0;
		return out;
	}
	return strdup("");
}

static int is_tag(const char *p, const char *name)
{
	size_t n = strlen(name);
	return !strncmp(p + 1, name, n) && strchr(" \t\r\n/>", p[n + 1]);
}

static void clear(void)
{
	int i, j;
	for (i = 0; i < item_count; i++) {
		for (j = 0; j < items[i].dl_count; j++) {
			free(items[i].dl[j].name); free(items[i].dl[j].file); free(items[i].dl[j].hash);
		}
		free(items[i].dl); free(items[i].soft); free(items[i].name); free(items[i].version);
		free(items[i].precondition); free(items[i].install);
	}
	free(items);
	items = NULL;
	item_count = install_check = 0;
}

EXPORT int DownLoad_XMLFile(const char *xmlFile, const char *userId, const char *supportId, const char *systemVer)
{
	char path[4096], *xml, *p, *end, *text;
	int found = 0;
	Item *it;
	Download *d;
	(void)userId; (void)supportId; (void)systemVer;
	fix_path(xmlFile, path, sizeof path);
	if (!(xml = read_file(path, NULL))) return 0;
	clear();
	for (p = strchr(xml, '<'); p; p = strchr(end, '<')) {
		if (!(end = strchr(p, '>'))) break;
		if (is_tag(p, "UpdateInfo")) {
			text = attr(p, end, "InstallCheck");
			install_check = atoi(text);
			free(text);
			found = 1;
		} else if (is_tag(p, "UpdateItem")) {
			items = realloc(items, sizeof(Item) * (item_count + 1));
			it = &items[item_count++];
			memset(it, 0, sizeof *it);
			it->soft = attr(p, end, "SoftCode");
			it->name = attr(p, end, "Name");
			it->version = attr(p, end, "Version");
			it->precondition = attr(p, end, "PreconditionID");
			it->install = attr(p, end, "InstallID");
		} else if (is_tag(p, "DownloadItem") && item_count > 0) {
			it = &items[item_count - 1];
			it->dl = realloc(it->dl, sizeof(Download) * (it->dl_count + 1));
			d = &it->dl[it->dl_count++];
			d->name = attr(p, end, "Name");
			d->file = attr(p, end, "FileName");
			d->hash = attr(p, end, "Hash");
			text = attr(p, end, "Size");
			d->size = atoi(text);
			free(text);
		}
	}
	free(xml);
	return found;
}

EXPORT void SetWorkDirectory(const char *directory) { fix_path(directory, work_dir, sizeof work_dir); }
EXPORT int GetIsInstallCheck(void) { return install_check; }
EXPORT int GetUpdateItemCount(void) { return item_count; }

static Item *item(int i) { return i >= 0 && i < item_count ? &items[i] : NULL; }
static Download *dl(int i, int j) { Item *it = item(i); return it && j >= 0 && j < it->dl_count ? &it->dl[j] : NULL; }

EXPORT int GetUpdateSoftCode(int i, char *v) { return out_str(item(i) ? item(i)->soft : "", v); }
EXPORT int GetUpdateName(int i, char *v) { return out_str(item(i) ? item(i)->name : "", v); }
EXPORT int GetUpdateVersion(int i, char *v) { return out_str(item(i) ? item(i)->version : "", v); }
EXPORT int GetUpdateInfoEnvPreconditionID(int i, char *v) { return out_str(item(i) ? item(i)->precondition : "", v); }
EXPORT int GetUpdateInfoEnvInstallID(int i, char *v) { return out_str(item(i) ? item(i)->install : "", v); }
EXPORT int GetDownloadItemCount(int i) { return item(i) ? item(i)->dl_count : 0; }
EXPORT int GetDownloadName(int i, int j, char *v) { return out_str(dl(i, j) ? dl(i, j)->name : "", v); }
EXPORT int GetDownloadFileNameFull(int i, int j, char *v) { return out_str(dl(i, j) ? dl(i, j)->file : "", v); }
EXPORT int GetDownloadFileSizeFull(int i, int j) { return dl(i, j) ? dl(i, j)->size : 0; }
EXPORT int GetDownloadHashFull(int i, int j, char *v) { return out_str(dl(i, j) ? dl(i, j)->hash : "", v); }
