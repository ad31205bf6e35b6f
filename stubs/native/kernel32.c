/* Stand-in for kernel32.dll, only the functions the project declares (010 Valsano.Win32.Kernel32DLL and
 * 008 FileSystemInterop.NativeFileMethods), as Mono marshals them here (CharSet.Auto: UTF-8 strings).
 * FindFirstFile / FindClose: the first entry of the folder that matches the pattern (* and ?, any case),
 * filled into WIN32_FIND_DATA (1-byte chars: MAX_PATH 260, 8.3 name 14).
 * GetModuleHandle / LoadLibrary: a DLL's file name, with or without a folder in front, is the stand-in
 * lib<Name>.so beside this library, opened with dlopen; GetModuleHandle answers only for one already loaded.
 * GetPrivateProfileString: reads a value from an INI file ([section], key=value, any case, ';' comments). */
#define _GNU_SOURCE
#include "standin.h"
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>

typedef struct {
	unsigned int attributes, creationLow, creationHigh, accessLow, accessHigh, writeLow, writeHigh;
	unsigned int sizeHigh, sizeLow, reserved0, reserved1;
	char fileName[260], alternateFileName[14];
} FindData;

#define INVALID_HANDLE ((void *)-1)

/* Windows wildcard match: '*' any run, '?' one character, letters in any case. */
static int wild_match(const char *p, const char *s)
{
	if (!*p) return !*s;
	if (*p == '*') {
		for (;; s++) {
			if (wild_match(p + 1, s)) return 1;
			if (!*s) return 0;
		}
	}
	return *s && (*p == '?' || tolower((unsigned char)*p) == tolower((unsigned char)*s)) && wild_match(p + 1, s + 1);
}

/* Seconds and nanoseconds since 1970 as a FILETIME (100 ns since 1601). */
static void file_time(struct timespec t, unsigned int *low, unsigned int *high)
{
	unsigned long long v = ((unsigned long long)t.tv_sec + 11644473600ULL) * 10000000ULL + t.tv_nsec / 100;
	*low = (unsigned int)v;
	*high = (unsigned int)(v >> 32);
}

EXPORT void *FindFirstFile(const char *fileName, FindData *data)
{
	char path[4096], full[8192], *pattern;
	DIR *dir;
	struct dirent *e;
	struct stat st;
	fix_path(fileName, path, sizeof path);
	pattern = strrchr(path, '/');
	if (pattern) *pattern++ = 0; else pattern = path;
	if (!*pattern || !(dir = opendir(pattern == path ? "." : (*path ? path : "/")))) {
		errno = ENOENT;
		return INVALID_HANDLE;
	}
	while ((e = readdir(dir)) && !wild_match(pattern, e->d_name))
		;
	if (!e || strlen(e->d_name) >= sizeof data->fileName) {
		closedir(dir);
		errno = ENOENT;
		return INVALID_HANDLE;
	}
	snprintf(full, sizeof full, "%s/%s", pattern == path ? "." : path, e->d_name);
	memset(data, 0, sizeof *data);
	strcpy(data->fileName, e->d_name);
	closedir(dir);
	if (stat(full, &st) == 0) {
		data->attributes = S_ISDIR(st.st_mode) ? 0x10 : (st.st_mode & S_IWUSR) ? 0x80 : 0x01;
		file_time(st.st_ctim, &data->creationLow, &data->creationHigh);
		file_time(st.st_atim, &data->accessLow, &data->accessHigh);
		file_time(st.st_mtim, &data->writeLow, &data->writeHigh);
		if (!S_ISDIR(st.st_mode)) {
			data->sizeHigh = (unsigned int)((unsigned long long)st.st_size >> 32);
			data->sizeLow = (unsigned int)st.st_size;
		}
	}
	return malloc(1);
}

EXPORT int FindClose(void *handle)
{
	if (!handle || handle == INVALID_HANDLE) return 0;
	free(handle);
	return 1;
}

/* The stand-in file for a DLL name: <folder of this library>/lib<Name>.so. */
static void standin_path(const char *dllName, char *out, size_t n)
{
	Dl_info info;
	char dir[4096] = ".", name[512], *p;
	size_t l;
	if (dladdr((void *)standin_path, &info) && info.dli_fname && strrchr(info.dli_fname, '/'))
		snprintf(dir, sizeof dir, "%.*s", (int)(strrchr(info.dli_fname, '/') - info.dli_fname), info.dli_fname);
	fix_path(dllName, name, sizeof name);
	p = strrchr(name, '/') ? strrchr(name, '/') + 1 : name;
	l = strlen(p);
	if (l > 4 && !strcasecmp(p + l - 4, ".dll")) p[l - 4] = 0;
	snprintf(out, n, "%s/lib%s.so", dir, p);
}

EXPORT void *GetModuleHandle(const char *moduleName)
{
	char path[4096];
	void *h;
	if (!moduleName) return NULL;
	standin_path(moduleName, path, sizeof path);
	/* no reference is kept: the library stays loaded by whoever loaded it */
	if ((h = dlopen(path, RTLD_NOW | RTLD_NOLOAD))) dlclose(h);
	return h;
}

EXPORT void *LoadLibrary(const char *fileName)
{
	char path[4096];
	if (!fileName) return NULL;
	standin_path(fileName, path, sizeof path);
	return dlopen(path, RTLD_NOW);
}

/* Trims spaces and tabs at both ends, in place. */
static char *trim(char *s)
{
	char *e;
	while (*s == ' ' || *s == '\t') s++;
	e = s + strlen(s);
	while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r')) *--e = 0;
	return s;
}

EXPORT unsigned int GetPrivateProfileString(const char *appName, const char *keyName, const char *defaultValue,
	char *returned, unsigned int size, const char *fileName)
{
	char path[4096], *data, *line, *next, *eq, *value = NULL, def[4096];
	int inSection = 0;
	size_t l;
	if (!returned || !size) return 0;
	fix_path(fileName, path, sizeof path);
	data = read_file(path, NULL);
	line = data && !strncmp(data, "\xEF\xBB\xBF", 3) ? data + 3 : data;
	for (; line && *line && !value; line = next) {
		next = line + strcspn(line, "\n");
		if (*next) *next++ = 0;
		line = trim(line);
		if (*line == '[') {
			eq = strchr(line, ']');
			if (eq) *eq = 0;
			inSection = appName && !strcasecmp(trim(line + 1), appName);
		} else if (inSection && *line != ';' && (eq = strchr(line, '='))) {
			*eq = 0;
			if (keyName && !strcasecmp(trim(line), keyName)) value = trim(eq + 1);
		}
	}
	if (value) {
		/* a value in matching quotes is given without them */
		l = strlen(value);
		if (l >= 2 && (value[0] == '"' || value[0] == '\'') && value[l - 1] == value[0]) { value[l - 1] = 0; value++; }
	} else {
		snprintf(def, sizeof def, "%s", defaultValue ? defaultValue : "");
		value = trim(def);
	}
	l = strlen(value);
	if (l > size - 1) l = size - 1;
	memcpy(returned, value, l);
	returned[l] = 0;
	free(data);
	return (unsigned int)l;
}
