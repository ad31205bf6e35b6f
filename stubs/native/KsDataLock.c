/* Stand-in for KsDataLock.dll (002 Valsano.DekiSpart.KsDataLockInterop.KsDataLockNative), the project
 * (koji) locks of the optional programs. Locks are kept in "<koji file>.lock", one line per lock:
 * "<exe>\t<title>\t<computer name>". A lock conflicts with the locks other computers hold on the same
 * project (except those of the exe named by specialIgnore); the same computer may lock again.
 * KsOptionExecutable accepts an option program that exists (there is no version resource to compare here). */
#include "standin.h"

enum { LI_SUCCESS, LI_EXISTS, LI_TIMEOUT, LI_DEFFERENTVERSION };
enum { UL_SUCCESS, UL_NOTEXISTS, UL_TIMEOUT };

typedef struct { char exe[512], title[512], pc[256]; } Lock;

static int lock_path(const char *koji, char *out, size_t n)
{
	char path[4096];
	size_t l;
	fix_path(koji, path, sizeof path);
	l = strlen(path);
	while (l > 1 && path[l - 1] == '/') path[--l] = 0;
	if (!l) return 0;
	snprintf(out, n, "%s.lock", path);
	return 1;
}

/* Reads the locks of the file; returns their count (at most max). */
static int read_locks(const char *file, Lock *locks, int max)
{
	char *data = read_file(file, NULL), *line, *next;
	int n = 0;
	for (line = data; line && *line && n < max; line = next) {
		next = line + strcspn(line, "\n");
		if (*next) *next++ = 0;
		memset(&locks[n], 0, sizeof(Lock));
		if (sscanf(line, "%511[^\t]\t%511[^\t]\t%255[^\t\r]", locks[n].exe, locks[n].title, locks[n].pc) == 3)
			n++;
	}
	free(data);
	return n;
}

static void write_locks(const char *file, const Lock *locks, int n)
{
	FILE *f;
	int i;
	if (n == 0) { unlink(file); return; }
	if (!(f = fopen(file, "w"))) return;
	for (i = 0; i < n; i++)
		fprintf(f, "%s\t%s\t%s\n", locks[i].exe, locks[i].title, locks[i].pc);
	fclose(f);
}

static int other_pc(const Lock *l, const char *ignore)
{
	char me[256] = "";
	gethostname(me, sizeof me - 1);
	return strcmp(l->pc, me) != 0 && !(ignore && *ignore && !strcasecmp(l->exe, ignore));
}

static Lock locks[256];

EXPORT unsigned char LockKojiData(const char *kojiFile, const char *exeName, const char *title, const char *specialIgnore)
{
	char file[4200];
	int n, i, k;
	if (!lock_path(kojiFile, file, sizeof file) || !exeName || !*exeName) return LI_EXISTS;
	n = read_locks(file, locks, 255);
	for (i = 0; i < n; i++)
		if (other_pc(&locks[i], specialIgnore)) return LI_EXISTS;
	for (i = k = 0; i < n; i++)
		if (strcasecmp(locks[i].exe, exeName) != 0) locks[k++] = locks[i];
	memset(&locks[k], 0, sizeof(Lock));
	snprintf(locks[k].exe, sizeof locks[k].exe, "%s", exeName);
	snprintf(locks[k].title, sizeof locks[k].title, "%s", title && *title ? title : exeName);
	gethostname(locks[k].pc, sizeof locks[k].pc - 1);
	write_locks(file, locks, k + 1);
	return LI_SUCCESS;
}

EXPORT unsigned char UnLockKojiData(const char *kojiFile, const char *exeName)
{
	char file[4200];
	int n, i, k;
	if (!lock_path(kojiFile, file, sizeof file) || !exeName) return UL_NOTEXISTS;
	n = read_locks(file, locks, 256);
	for (i = k = 0; i < n; i++)
		if (strcasecmp(locks[i].exe, exeName) != 0 || other_pc(&locks[i], NULL)) locks[k++] = locks[i];
	if (k == n) return UL_NOTEXISTS;
	write_locks(file, locks, k);
	return UL_SUCCESS;
}

/* 1 when another computer holds a lock on the project, so that locking would be refused. */
EXPORT unsigned char IsLocked(const char *kojiFile, const char *exeName)
{
	char file[4200];
	int n, i;
	(void)exeName;
	if (!lock_path(kojiFile, file, sizeof file)) return 0;
	n = read_locks(file, locks, 256);
	for (i = 0; i < n; i++)
		if (other_pc(&locks[i], NULL)) return 1;
	return 0;
}

/* The other computers' locks: exe names (mode 0), titles (1) or computer names (2), each line ending in
 * CRLF. Returns the text's length; a NULL buffer only asks for it (the caller allocates one more). */
EXPORT int GetLockOptionList(const char *kojiFile, const char *exeName, unsigned char mode, char *buffer)
{
	char file[4200];
	const char *v;
	int n, i, len = 0;
	(void)exeName;
	if (mode > 2) return -1;
	if (!lock_path(kojiFile, file, sizeof file)) return 0;
	n = read_locks(file, locks, 256);
	if (buffer) buffer[0] = 0;
	for (i = 0; i < n; i++) {
		if (!other_pc(&locks[i], NULL)) continue;
		v = mode == 0 ? locks[i].exe : mode == 1 ? locks[i].title : locks[i].pc;
		if (buffer) { strcpy(buffer + len, v); strcpy(buffer + len + strlen(v), "\r\n"); }
		len += (int)strlen(v) + 2;
	}
	return len;
}

EXPORT int KsOptionExecutable(const char *exeFileName)
{
	char path[4096];
	fix_path(exeFileName, path, sizeof path);
	return access(path, F_OK) == 0;
}
