/* Stand-in for UserSetting.dll, the product's user settings store (013 LorbeTra.Common.Library.UserSettingDLL,
 * 002 Native.UserSettingNative). It keeps the protect ID, the support ID and the HTTP and FTP proxy values
 * as "Key=Value" lines in UserSetting.dat in the folder SetPath names (the file 013's UserSettingProxy looks
 * for); without SetPath, in Lormedor/Common under the user's local application data folder. Values are read
 * once and kept until ReleaseProxy; every Set writes the file. String getters follow the two-call protocol:
 * a NULL buffer returns the size, a buffer of that size is filled.
 * IsValidHTTPProxy / GetValidFTPProxyType can only check that the proxy accepts a connection. */
#include "standin.h"
#include <pthread.h>

enum { PROTECT_ID, SUPPORT_ID, HTTP_TYPE, HTTP_HOST, HTTP_PORT, HTTP_USER, HTTP_PASS,
	FTP_USED, FTP_PROXY_USED, FTP_TYPE, FTP_HOST, FTP_PORT, FTP_USER, FTP_PASS, KEY_COUNT };
static const char *keys[KEY_COUNT] = { "ProtectID", "SupportID", "HttpProxyType", "HttpProxyHost",
	"HttpProxyPort", "HttpProxyUsername", "HttpProxyPassword", "FtpUsed", "FtpProxyUsed", "FtpProxyType",
	"FtpProxyHost", "FtpProxyPort", "FtpProxyUsername", "FtpProxyPassword" };
static char *values[KEY_COUNT];
static char folder[4096];
static int loaded;
static pthread_mutex_t mutex = PTHREAD_MUTEX_INITIALIZER;

static void file_name(char *out, size_t n)
{
	const char *base;
	if (!folder[0]) {
		base = getenv("XDG_DATA_HOME");
		if (base && *base)
			snprintf(folder, sizeof folder, "%s/Lormedor/Common/", base);
		else
			snprintf(folder, sizeof folder, "%s/.local/share/Lormedor/Common/", getenv("HOME") ? getenv("HOME") : ".");
	}
	snprintf(out, n, "%s%sUserSetting.dat", folder, folder[strlen(folder) - 1] == '/' ? "" : "/");
}

static void load(void)
{
	char path[4200], *data, *line, *next, *eq;
	int i;
	if (loaded) return;
	for (i = 0; i < KEY_COUNT; i++) { free(values[i]); values[i] = NULL; }
	file_name(path, sizeof path);
	data = read_file(path, NULL);
	for (line = data; line && *line; line = next) {
		next = line + strcspn(line, "\r\n");
		if (*next) *next++ = 0;
		if (!(eq = strchr(line, '='))) continue;
		*eq = 0;
		for (i = 0; i < KEY_COUNT; i++)
			if (strcmp(line, keys[i]) == 0) { free(values[i]); values[i] = strdup(eq + 1); }
	}
	free(data);
	loaded = 1;
}

/* Getters and setters hold the lock: the store is shared by every caller in the process. */
static int get_str(int key, char *buf)
{
	int n;
	pthread_mutex_lock(&mutex);
	load();
	n = out_str(values[key], buf);
	pthread_mutex_unlock(&mutex);
	return n;
}

static int get_int(int key)
{
	int n;
	pthread_mutex_lock(&mutex);
	load();
	n = values[key] ? atoi(values[key]) : 0;
	pthread_mutex_unlock(&mutex);
	return n;
}

static void set(int key, const char *value)
{
	char path[4200];
	FILE *f;
	int i;
	pthread_mutex_lock(&mutex);
	load();
	free(values[key]);
	values[key] = strdup(value ? value : "");
	for (i = 0; values[key][i]; i++)
		if (values[key][i] == '\r' || values[key][i] == '\n') values[key][i] = ' ';
	file_name(path, sizeof path);
	make_dirs(path);
	if ((f = fopen(path, "w"))) {
		for (i = 0; i < KEY_COUNT; i++)
			if (values[i]) fprintf(f, "%s=%s\n", keys[i], values[i]);
		fclose(f);
	}
	pthread_mutex_unlock(&mutex);
}

static void set_int(int key, int value)
{
	char text[16];
	snprintf(text, sizeof text, "%d", value);
	set(key, text);
}

EXPORT void SetPath(const char *common, const char *user)
{
	(void)user;
	pthread_mutex_lock(&mutex);
	fix_path(common, folder, sizeof folder);
	loaded = 0;
	pthread_mutex_unlock(&mutex);
}

EXPORT int GetProtectID(char *data) { return get_str(PROTECT_ID, data); }
EXPORT void SetProtectID(const char *data) { set(PROTECT_ID, data); }
EXPORT int GetSupportID(char *data) { return get_str(SUPPORT_ID, data); }
EXPORT void SetSupportID(const char *data) { set(SUPPORT_ID, data); }

EXPORT int GetHttpProxyType(void) { return get_int(HTTP_TYPE); }
EXPORT int GetHttpProxyHost(char *data) { return get_str(HTTP_HOST, data); }
EXPORT int GetHttpProxyPort(void) { return get_int(HTTP_PORT); }
EXPORT int GetHttpProxyUsername(char *data) { return get_str(HTTP_USER, data); }
EXPORT int GetHttpProxyPassword(char *data) { return get_str(HTTP_PASS, data); }
EXPORT void SetHttpProxyType(int value) { set_int(HTTP_TYPE, value); }
EXPORT void SetHttpProxyHost(const char *data) { set(HTTP_HOST, data); }
EXPORT void SetHttpProxyPort(int value) { set_int(HTTP_PORT, value); }
EXPORT void SetHttpProxyUsername(const char *data) { set(HTTP_USER, data); }
EXPORT void SetHttpProxyPassword(const char *data) { set(HTTP_PASS, data); }

EXPORT int GetFtpUsed(void) { return get_int(FTP_USED) != 0; }
EXPORT int GetFtpProxyUsed(void) { return get_int(FTP_PROXY_USED) != 0; }
EXPORT int GetFtpProxyType(void) { return get_int(FTP_TYPE); }
EXPORT int GetFtpProxyHost(char *data) { return get_str(FTP_HOST, data); }
EXPORT int GetFtpProxyPort(void) { return get_int(FTP_PORT); }
EXPORT int GetFtpProxyUsername(char *data) { return get_str(FTP_USER, data); }
EXPORT int GetFtpProxyPassword(char *data) { return get_str(FTP_PASS, data); }
EXPORT void SetFtpUsed(int value) { set_int(FTP_USED, value != 0); }
EXPORT void SetFtpProxyUsed(int value) { set_int(FTP_PROXY_USED, value != 0); }
EXPORT void SetFtpProxyType(int value) { set_int(FTP_TYPE, value); }
EXPORT void SetFtpProxyHost(const char *data) { set(FTP_HOST, data); }
EXPORT void SetFtpProxyPort(int value) { set_int(FTP_PORT, value); }
EXPORT void SetFtpProxyUsername(const char *data) { set(FTP_USER, data); }
EXPORT void SetFtpProxyPassword(const char *data) { set(FTP_PASS, data); }

/* Whether the proxy accepts a connection: 1 yes, 0 no. A direct connection (no proxy) is valid. */
static int proxy_reachable(int useproxy, const char *host, int port)
{
	int fd;
	if (!useproxy) return 1;
	if ((fd = tcp_connect(host, port)) < 0) return 0;
	close(fd);
	return 1;
}

EXPORT int IsValidHTTPProxy(int useproxy, const char *host, int port, const char *username, const char *password)
{
	(void)username; (void)password;
	return proxy_reachable(useproxy, host, port);
}

/* 0: no proxy, 1: the FTP proxy accepts a connection, -1: it does not. */
EXPORT int GetValidFTPProxyType(int useproxy, const char *host, int port, const char *username, const char *password)
{
	(void)username; (void)password;
	if (!useproxy) return 0;
	return proxy_reachable(useproxy, host, port) ? 1 : -1;
}

/* Drops the values read so far; the next getter reads the file again. */
EXPORT void ReleaseProxy(void) { pthread_mutex_lock(&mutex); loaded = 0; pthread_mutex_unlock(&mutex); }
