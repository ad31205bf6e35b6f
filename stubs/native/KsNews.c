/* Stand-in for KsNews.dll (005 Valsano.Install.Dss.DLLImport.KsNews), the online news / area index.
 * DownloadLocalNewsInfo fetches the news index "NewsIndex.txt" and the navigate file it names (a line
 * "Navigate=<file>") into the given folder, from the LorbeTra stand-in server: the news root is the caller's
 * host when that is a loopback http:// URL, else <WebServiceUrl>/blob/News/ from LorbeTraConfig.TestSetting.xml
 * beside the running program (the file the LorbeTra client reads). No other address is contacted.
 * LoadLocalNewsInfo loads an index from a path; a file that names no navigate file is itself the navigate
 * file. GetLocalNewsNavigateFile returns the navigate file's full path; GetLocalNewsItemNameFromAddress returns the
 * name that a line "Item=<address>|<name>" of the last loaded index (a file with such lines) gives the address, "" for none (two-call protocol). */
#include "standin.h"

static char navigate[4096], loaded[4096];

/* The stand-in server's news root from LorbeTraConfig.TestSetting.xml next to the program's .exe. */
static int config_root(char *root, size_t n)
{
	char args[8192], path[4096], *a, *xml, *v, *e;
	long len;
	FILE *f = fopen("/proc/self/cmdline", "rb");
	if (!f) return 0;
	len = (long)fread(args, 1, sizeof args - 1, f);
	fclose(f);
	args[len] = 0;
	for (a = args; a < args + len; a += strlen(a) + 1) {
		size_t l = strlen(a);
		if (l > 4 && !strcasecmp(a + l - 4, ".exe")) break;
	}
	if (a >= args + len) return 0;
	snprintf(path, sizeof path, "%s", a);
	if ((v = strrchr(path, '/'))) v[1] = 0; else snprintf(path, sizeof path, "./");
	strncat(path, "LorbeTraConfig.TestSetting.xml", sizeof path - strlen(path) - 1);
	if (!(xml = read_file(path, NULL))) return 0;
	v = strstr(xml, "<WebServiceUrl>");
	e = v ? strstr(v, "</WebServiceUrl>") : NULL;
	if (e) snprintf(root, n, "%.*s/blob/News/", (int)(e - v - 15) - (e[-1] == '/'), v + 15);
	free(xml);
	return e != NULL;
}

/* Reads the index at path and sets the navigate file (relative names are taken from the index's folder). */
static int load_index(const char *path)
{
	char *data = read_file(path, NULL), *line, *next, *slash;
	if (!data) return 0;
	if (strstr(data, "Item=") || strstr(data, "Navigate=")) snprintf(loaded, sizeof loaded, "%s", path);
	snprintf(navigate, sizeof navigate, "%s", path);
	for (line = data; *line; line = next) {
		next = line + strcspn(line, "\r\n");
		if (*next) *next++ = 0;
		if (strncmp(line, "Navigate=", 9) != 0 || !line[9]) continue;
		if (line[9] == '/') { snprintf(navigate, sizeof navigate, "%s", line + 9); continue; }
		slash = strrchr(path, '/');
		snprintf(navigate, sizeof navigate, "%.*s%s", slash ? (int)(slash - path + 1) : 0, path, line + 9);
	}
	free(data);
	return 1;
}

EXPORT int DownloadLocalNewsInfo(const char *host, const char *filePath)
{
	char root[2048], dir[4096], url[4096], file[4096 + 64];
	if (host && (!strncmp(host, "http://127.0.0.1", 16) || !strncmp(host, "http://localhost", 16)))
		snprintf(root, sizeof root, "%s%s", host, host[strlen(host) - 1] == '/' ? "" : "/");
	else if (!config_root(root, sizeof root))
		return 0;
	fix_path(filePath, dir, sizeof dir);
	if (dir[0] && dir[strlen(dir) - 1] != '/') strncat(dir, "/", sizeof dir - strlen(dir) - 1);
	snprintf(url, sizeof url, "%sNewsIndex.txt", root);
	snprintf(file, sizeof file, "%sNewsIndex.txt", dir);
	if (!http_get_file(url, file) || !load_index(file) || !strcmp(navigate, file)) return 0;
	snprintf(url, sizeof url, "%s%s", root, strrchr(navigate, '/') + 1);
	return http_get_file(url, navigate);
}

EXPORT int LoadLocalNewsInfo(const char *filePath)
{
	char path[4096];
	fix_path(filePath, path, sizeof path);
	return load_index(path);
}

EXPORT int GetLocalNewsNavigateFile(char *navigateFile) { return out_str(navigate, navigateFile); }

EXPORT int GetLocalNewsItemNameFromAddress(const char *address, char *itemName)
{
	char *data = loaded[0] ? read_file(loaded, NULL) : NULL, *line, *next, *name = NULL;
	const char *a = address ? address : "";
	size_t n = strlen(a);
	int r;
	for (line = data; line && *line && !name; line = next) {
		next = line + strcspn(line, "\r\n");
		if (*next) *next++ = 0;
		if (!strncmp(line, "Item=", 5) && !strncmp(line + 5, a, n) && line[5 + n] == '|') name = line + 6 + n;
	}
	r = out_str(name, itemName);
	free(data);
	return r;
}
