/* Shared helpers for the native stand-ins in this folder (not a stand-in itself):
 * Windows paths from the callers, the two-call length/fill string protocol, small files,
 * and a plain HTTP/1.0 GET over POSIX sockets (http:// only). */
#ifndef STANDIN_H
#define STANDIN_H
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <errno.h>
#include <unistd.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <sys/socket.h>
#include <netdb.h>

#define EXPORT __attribute__((visibility("default")))

/* Copies a caller's path, turning the Windows separators into '/'. */
static inline void fix_path(const char *in, char *out, size_t n)
{
	size_t i;
	for (i = 0; in && in[i] && i + 1 < n; i++)
		out[i] = in[i] == '\\' ? '/' : in[i];
	out[i] = 0;
}

/* Creates every folder of the path up to its last '/'. */
static inline void make_dirs(const char *path)
{
	char tmp[8192];
	char *p;
	snprintf(tmp, sizeof tmp, "%s", path);
	for (p = tmp + 1; *p; p++)
		if (*p == '/') { *p = 0; mkdir(tmp, 0777); *p = '/'; }
}

/* Two-call protocol: buf == NULL asks for the size (bytes with the closing NUL);
 * otherwise the value is copied into a buffer the caller sized by the first call. */
static inline int out_str(const char *s, char *buf)
{
	int n = (int)strlen(s ? s : "") + 1;
	if (buf)
		memcpy(buf, s ? s : "", n);
	return n;
}

/* Reads a whole file into a NUL-terminated heap buffer (NULL when it cannot be read). */
static inline char *read_file(const char *path, long *len)
{
	FILE *f = fopen(path, "rb");
	char *data;
	long n;
	if (!f) return NULL;
	fseek(f, 0, SEEK_END);
	n = ftell(f);
	fseek(f, 0, SEEK_SET);
	data = malloc(n + 1);
	if (data && fread(data, 1, n, f) != (size_t)n) { free(data); data = NULL; }
	fclose(f);
	if (data) data[n] = 0;
	if (len) *len = n;
	return data;
}

/* Connects to host:port with a bounded wait; returns the socket or -1. */
static inline int tcp_connect(const char *host, int port)
{
	struct addrinfo hints, *res, *ai;
	struct timeval tv = { 10, 0 };
	char sport[16];
	int fd = -1;
	memset(&hints, 0, sizeof hints);
	hints.ai_socktype = SOCK_STREAM;
	snprintf(sport, sizeof sport, "%d", port);
	if (!host || !*host || getaddrinfo(host, sport, &hints, &res) != 0)
		return -1;
	for (ai = res; ai && fd < 0; ai = ai->ai_next) {
		fd = socket(ai->ai_family, ai->ai_socktype, ai->ai_protocol);
		if (fd < 0) continue;
		setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
		setsockopt(fd, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof tv);
		if (connect(fd, ai->ai_addr, ai->ai_addrlen) != 0) { close(fd); fd = -1; }
	}
	freeaddrinfo(res);
	return fd;
}

/* GETs an http:// URL and stores the body of a 200 reply in the file; returns 1 on success. */
static inline int http_get_file(const char *url, const char *file)
{
	char host[256], req[4608], *buf = NULL, *body;
	const char *p, *path;
	size_t len = 0, cap = 0;
	ssize_t r;
	int port = 80, fd, ok = 0;
	FILE *f;
	if (strncasecmp(url, "http://", 7) != 0) return 0;
	p = url + 7;
	path = strchr(p, '/');
	if (!path) path = p + strlen(p);
	snprintf(host, sizeof host, "%.*s", (int)(path - p), p);
	if (strchr(host, ':')) { port = atoi(strchr(host, ':') + 1); *strchr(host, ':') = 0; }
	if ((fd = tcp_connect(host, port)) < 0) return 0;
	snprintf(req, sizeof req, "GET %s HTTP/1.0\r\nHost: %s\r\nConnection: close\r\n\r\n", *path ? path : "/", host);
	if (send(fd, req, strlen(req), 0) == (ssize_t)strlen(req)) {
		for (;;) {
			if (len + 4096 > cap && !(buf = realloc(buf, cap = cap * 2 + 8192))) break;
			if ((r = recv(fd, buf + len, 4096, 0)) <= 0) break;
			len += r;
		}
	}
	close(fd);
	if (buf && len > 12 && strncmp(buf + 9, "200", 3) == 0 && (buf[len] = 0, body = strstr(buf, "\r\n\r\n"))) {
		body += 4;
		make_dirs(file);
		if ((f = fopen(file, "wb"))) {
			ok = fwrite(body, 1, len - (body - buf), f) == len - (size_t)(body - buf);
			ok = (fclose(f) == 0) && ok;
		}
	}
	free(buf);
	return ok;
}
#endif
