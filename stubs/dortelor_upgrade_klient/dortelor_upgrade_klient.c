/*
 * Stand-in for the native dortelor_upgrade_klient module (a Windows DLL that cannot be had here), with
 * only the exports ZalreTo calls. It keeps the loaded configuration and a log buffer, logs through the
 * DORTELOR_LogInterface record it is handed, asks the update server over HTTP whether a newer version
 * is published (GET <url>?action=check|download&app=&distrib=&version=; the answer is "update a.b.c.d"
 * or "none", and for download the URL of versions.xml), writes that URL to
 * <downloadPath>/update/._DORTELOR_UPGRADE_url, and "runs" the installer by recording its command
 * line in <downloadPath>/installer_runs.txt instead of starting msiexec.
 * Strings from the caller are UTF-16; the log is handed back as UTF-8.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <netdb.h>
#include <sys/socket.h>
#include <sys/stat.h>

enum {
    OK = 0, TERMINATE_APP = 7999, ERR_BAD_LOG_LEVEL = 8001, ERR_NO_CONFIG = 8002, ERR_BAD_CONFIG = 8003,
    ERR_NOT_INITIALIZED = 8004, ERR_CHECK_UPDATES_FAILED = 8010, ERR_DOWNLOAD_UPDATES_FAILED = 8011,
    ERR_RUN_UPDATE_PROCCESS_FAILED = 8033
};
enum { LOG_NONE, LOG_FATAL, LOG_ERROR, LOG_WARNING, LOG_INFO, LOG_DEBUG };

typedef uint16_t wchar16;
typedef struct { uint32_t major, minor, build, revision; } version_t;
typedef struct {
    const wchar16 *app_name, *distrib_id, *upgrade_url, *upgrade_dir, *lib_path, *log_path, *download_path,
        *log_file, *app_dir, *xml_model_path;
    version_t app_version;
    int language;
    int debug_log;
} config_t;

/* The logger record: CreateLogger, DestroyLogger, IsFatal..IsDebug (slots 2-6), Fatal..Debug (7-11), Handle. */
typedef unsigned char (*is_fn)(void *);
typedef void (*log_fn)(void *, const wchar16 *);
typedef struct { void *fn[12]; void *handle; } log_record_t;

static log_record_t logger;
static int has_logger, initialized, loaded, log_level = LOG_INFO;
static char *cfg_app, *cfg_distrib, *cfg_url, *cfg_download;
static version_t cfg_version;
static char *log_buf;
static size_t log_len;

static char *to_utf8(const wchar16 *s, int path)
{
    size_t n = 0, i = 0;
    if (!s) return NULL;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (; i < n; i++) {
        unsigned c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c == '\\' && path) c = '/';
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 0x3F); *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

static wchar16 *to_utf16(const char *s)
{
    const unsigned char *u = (const unsigned char *)s;
    wchar16 *out = malloc((strlen(s) + 1) * sizeof(wchar16)), *p = out;
    while (*u) {
        unsigned c = *u++;
        if (c >= 0xF0) { c = (c & 7) << 18 | (u[0] & 0x3F) << 12 | (u[1] & 0x3F) << 6 | (u[2] & 0x3F); u += 3; }
        else if (c >= 0xE0) { c = (c & 0xF) << 12 | (u[0] & 0x3F) << 6 | (u[1] & 0x3F); u += 2; }
        else if (c >= 0xC0) { c = (c & 0x1F) << 6 | (u[0] & 0x3F); u += 1; }
        if (c >= 0x10000) { c -= 0x10000; *p++ = 0xD800 + (c >> 10); c = 0xDC00 + (c & 0x3FF); }
        *p++ = (wchar16)c;
    }
    *p = 0;
    return out;
}

static void logmsg(int level, const char *fmt, ...)
{
    static const char *names[] = { "", "FATAL", "ERROR", "WARNING", "INFO", "DEBUG" };
    char msg[2048];
    va_list ap;
    if (level > log_level) return;
    va_start(ap, fmt);
    vsnprintf(msg, sizeof msg, fmt, ap);
    va_end(ap);
    size_t add = strlen(names[level]) + strlen(msg) + 4;
    log_buf = realloc(log_buf, log_len + add + 1);
    log_len += sprintf(log_buf + log_len, "[%s] %s\n", names[level], msg);
    if (has_logger && ((is_fn)logger.fn[1 + level])(logger.handle)) {
        wchar16 *w = to_utf16(msg);
        ((log_fn)logger.fn[6 + level])(logger.handle, w);
        free(w);
    }
}

static void append_escaped(char *dst, const char *s)
{
    dst += strlen(dst);
    for (; *s; s++) {
        unsigned char c = (unsigned char)*s;
        if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || strchr("-_.~", c)) *dst++ = c;
        else dst += sprintf(dst, "%%%02X", c);
    }
    *dst = 0;
}

/* HTTP/1.0 GET of an http:// URL; returns the body of a 200 answer (caller frees) or NULL. */
static char *http_get(const char *url)
{
    char host[256], port[16] = "80", req[4096];
    const char *p, *path;
    struct addrinfo hints = { 0 }, *ai;
    if (strncmp(url, "http://", 7)) return NULL;
    p = url + 7;
    path = strchr(p, '/');
    if (!path) path = p + strlen(p);
    size_t hl = strcspn(p, ":/");
    if (hl >= sizeof host) return NULL;
    memcpy(host, p, hl);
    host[hl] = 0;
    if (p[hl] == ':') snprintf(port, sizeof port, "%.*s", (int)(path - p - hl - 1), p + hl + 1);
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &ai)) return NULL;
    int fd = socket(ai->ai_family, ai->ai_socktype, ai->ai_protocol);
    if (fd < 0 || connect(fd, ai->ai_addr, ai->ai_addrlen)) {
        if (fd >= 0) close(fd);
        freeaddrinfo(ai);
        return NULL;
    }
    freeaddrinfo(ai);
    int n = snprintf(req, sizeof req, "GET %s HTTP/1.0\r\nHost: %s\r\nConnection: close\r\n\r\n", *path ? path : "/", host);
    if (write(fd, req, n) != n) { close(fd); return NULL; }
    size_t len = 0, cap = 4096;
    char *resp = malloc(cap);
    ssize_t r;
    while ((r = read(fd, resp + len, cap - len - 1)) > 0)
        if ((len += r) + 1 >= cap) resp = realloc(resp, cap *= 2);
    close(fd);
    resp[len] = 0;
    char *body = strstr(resp, "\r\n\r\n");
    if (strncmp(resp, "HTTP/1.", 7) || strncmp(resp + 8, " 200", 4) || !body) { free(resp); return NULL; }
    memmove(resp, body + 4, strlen(body + 4) + 1);
    return resp;
}

static char *ask_server(const char *action)
{
    char url[4096], ver[64];
    snprintf(url, sizeof url, "%s%saction=%s&app=", cfg_url, strchr(cfg_url, '?') ? "&" : "?", action);
    append_escaped(url, cfg_app);
    strcat(url, "&distrib=");
    append_escaped(url, cfg_distrib ? cfg_distrib : "");
    snprintf(ver, sizeof ver, "&version=%u.%u.%u.%u", cfg_version.major, cfg_version.minor, cfg_version.build, cfg_version.revision);
    strcat(url, ver);
    logmsg(LOG_DEBUG, "GET %s", url);
    char *body = http_get(url);
    if (!body) logmsg(LOG_ERROR, "Upgrade server did not answer: %s", url);
    return body;
}

unsigned char dortelor_upgrade_klient_InitializeLogging(void *pfn, int initSupportLibs)
{
    if (!pfn) return 0;
    memcpy(&logger, pfn, sizeof logger);
    has_logger = 1;
    return sizeof logger;
}

int ICAUPGR_Init(int initXmlParser)
{
    initialized = 1;
    return OK;
}

int ICAUPGR_SetLogLevel(int level)
{
    if (level < LOG_NONE || level > LOG_DEBUG) return ERR_BAD_LOG_LEVEL;
    log_level = level;
    return OK;
}

int ICAUPGR_LoadConfiguration_C(config_t config)
{
    if (!initialized) return ERR_NOT_INITIALIZED;
    char *app = to_utf8(config.app_name, 0), *url = to_utf8(config.upgrade_url, 0), *dl = to_utf8(config.download_path, 1);
    if (!app || !*app || !url || strncmp(url, "http://", 7) || !dl || !*dl) {
        logmsg(LOG_ERROR, "Bad configuration: application '%s', upgrade URL '%s', download path '%s'",
               app ? app : "", url ? url : "", dl ? dl : "");
        free(app); free(url); free(dl);
        loaded = 0;
        return ERR_BAD_CONFIG;
    }
    free(cfg_app); free(cfg_distrib); free(cfg_url); free(cfg_download);
    cfg_app = app; cfg_url = url; cfg_download = dl;
    cfg_distrib = to_utf8(config.distrib_id, 0);
    cfg_version = config.app_version;
    loaded = 1;
    logmsg(LOG_INFO, "Configuration loaded: %s %u.%u.%u.%u, distribution %s, server %s",
           cfg_app, cfg_version.major, cfg_version.minor, cfg_version.build, cfg_version.revision,
           cfg_distrib ? cfg_distrib : "(none)", cfg_url);
    return OK;
}

int ICAUPGR_CheckUpdates_C(version_t *remoteVersion, int *needToUpdate)
{
    version_t v;
    if (!loaded) return ERR_NO_CONFIG;
    char *body = ask_server("check");
    if (!body) return ERR_CHECK_UPDATES_FAILED;
    int res = OK;
    if (sscanf(body, "update %u.%u.%u.%u", &v.major, &v.minor, &v.build, &v.revision) == 4) {
        *needToUpdate = 1;
        if (remoteVersion) *remoteVersion = v;
        logmsg(LOG_INFO, "New version %u.%u.%u.%u is available", v.major, v.minor, v.build, v.revision);
    } else if (!strncmp(body, "none", 4)) {
        *needToUpdate = 0;
        logmsg(LOG_INFO, "No new version is available");
    } else {
        logmsg(LOG_ERROR, "Unexpected answer of the upgrade server: %s", body);
        res = ERR_CHECK_UPDATES_FAILED;
    }
    free(body);
    return res;
}

int ICAUPGR_DownloadUpdates_C(void)
{
    char path[4096];
    if (!loaded) return ERR_NO_CONFIG;
    char *body = ask_server("download");
    if (!body) return ERR_DOWNLOAD_UPDATES_FAILED;
    body[strcspn(body, "\r\n")] = 0;
    snprintf(path, sizeof path, "%supdate", cfg_download);
    mkdir(cfg_download, 0755);
    mkdir(path, 0755);
    strcat(path, "/._DORTELOR_UPGRADE_url");
    FILE *f = fopen(path, "w");
    if (!f) {
        logmsg(LOG_ERROR, "Cannot write %s", path);
        free(body);
        return ERR_DOWNLOAD_UPDATES_FAILED;
    }
    fprintf(f, "%s\n", body);
    fclose(f);
    logmsg(LOG_INFO, "Update description %s stored in %s", body, path);
    free(body);
    return OK;
}

int ICAUPGR_RunExternalInstallerUsingIM(int environment, const wchar16 *installer_file, const wchar16 *msi_method,
                                        const wchar16 *msi_parameters, int msitimeout)
{
    char path[4096];
    struct stat st;
    if (!loaded) return ERR_NO_CONFIG;
    char *file = to_utf8(installer_file, 1), *method = to_utf8(msi_method, 0), *params = to_utf8(msi_parameters, 0);
    int res = ERR_RUN_UPDATE_PROCCESS_FAILED;
    if (!file || stat(file, &st)) {
        logmsg(LOG_ERROR, "Installer file not found: %s", file ? file : "(null)");
    } else {
        snprintf(path, sizeof path, "%sinstaller_runs.txt", cfg_download);
        FILE *f = fopen(path, "a");
        if (f) {
            fprintf(f, "environment=%d timeout=%d: msiexec %s \"%s\" %s\n", environment, msitimeout,
                    method && *method ? method : "/i", file, params ? params : "");
            fclose(f);
            logmsg(LOG_INFO, "Installer started: msiexec %s \"%s\" %s", method && *method ? method : "/i", file, params ? params : "");
            res = OK;
        }
    }
    free(file); free(method); free(params);
    return res;
}

int ICAUPGR_GetLog_C(char **pOutBuffer, int clearAfterRead)
{
    *pOutBuffer = strdup(log_buf ? log_buf : "");
    if (clearAfterRead && log_buf) log_len = 0, log_buf[0] = 0;
    return OK;
}

int ICAUPGR_FreeLogBuffer(char *buffer)
{
    free(buffer);
    return OK;
}
