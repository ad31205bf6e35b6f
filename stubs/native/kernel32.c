/* Stand-in for kernel32.dll, only the functions the project declares (010 Valsano.Win32.Kernel32DLL and
 * 008 FileSystemInterop.NativeFileMethods), as Mono marshals them here (CharSet.Auto: UTF-8 strings).
 * FindFirstFile / FindClose: for PathString.FileExistsStatic, which gives one path (no wildcards) and reads
 * only the handle: a handle when the folder holds that name (any case, as Windows), else INVALID_HANDLE_VALUE.
 * No wildcard matching, and WIN32_FIND_DATA is not filled (no attributes, times or size: nothing reads them).
 * GetModuleHandle / LoadLibrary: a DLL's file name, with or without a folder in front, is the stand-in
 * lib<Name>.so beside this library, opened with dlopen; GetModuleHandle answers only for one already loaded.
 * GetPrivateProfileString: reads a value from an INI file ([section], key=value, any case, ';' comments). */
#define _GNU_SOURCE
#include "standin.h"
#include <dirent.h>
#include <dlfcn.h>

#define INVALID_HANDLE ((void *)-1)

EXPORT void *FindFirstFile(const char *fileName, void *data)
{
	char path[4096], *name;
	DIR *dir;
	struct dirent *e;
	int found;
	fix_path(fileName, path, sizeof path);
	name = strrchr(path, '/');
	if (name) *name++ = 0; else name = path;
	if (!*name || !(dir = opendir(name == path ? "." : (*path ? path : "/")))) {
		errno = ENOENT;
		return INVALID_HANDLE;
	}
	while ((e = readdir(dir)) && strcasecmp(name, e->d_name))
		;
	found = e != NULL;
	closedir(dir);
	if (!found) {
		errno = ENOENT;
		return INVALID_HANDLE;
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
