/*
 * Stand-in for a device and the Windows hosts that reach it: one smart card in a reader, seen
 * through the advapi32 CSP "SecureStoreCSP", the ncrypt smart-card key storage provider,
 * winscard, scarddlg and the vendor card minidriver. It is no driver: the card is a folder
 * ($SCARD_STANDIN_DIR, else $HOME/.scard-standin) holding card.txt and the card's blobs:
 *   card.txt   lines key=value: csp=<type>:<name>, ksp=<name>, reader=<name>, card=<reader
 *              holding the card>, number=, name=, atr=<hex>, container=<key specs>:<name>
 *   c<i>.cert<spec>, c<i>.req, c<i>.proof   certificate, request and key-origin proof of
 *              container i (its line order); root: the imported issuer; sigkeytype: 1 byte.
 * A missing card.txt is written with one card. Errors are returned as the hosts do; the CSP
 * calls leave theirs in errno, which Mono hands on as the last Win32 error.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef uint32_t DWORD;
typedef uint16_t WCHAR;
#define N 16
#define L 256

#define ERROR_NO_MORE_ITEMS 259
#define ERROR_MORE_DATA 234
#define ERROR_NOT_FOUND 1168
#define NTE_BAD_KEY 0x80090003u
#define NTE_BAD_TYPE 0x8009000Au
#define NTE_NO_KEY 0x8009000Du
#define NTE_NOT_FOUND 0x80090011u
#define NTE_BAD_PROVIDER 0x80090013u
#define NTE_BAD_KEYSET 0x80090016u
#define NTE_KEYSET_NOT_DEF 0x80090019u
#define NTE_BUFFER_TOO_SMALL 0x80090028u
#define NTE_NOT_SUPPORTED 0x80090029u
#define NTE_NO_MORE_ITEMS 0x8009002Au
#define SCARD_E_INVALID_HANDLE 0x80100003u
#define SCARD_E_INVALID_PARAMETER 0x80100004u
#define SCARD_E_INSUFFICIENT_BUFFER 0x80100008u
#define SCARD_E_UNKNOWN_READER 0x80100009u
#define SCARD_E_NO_SMARTCARD 0x8010000Cu
#define SCARD_E_FILE_NOT_FOUND 0x80100024u
#define SCARD_E_NO_READERS_AVAILABLE 0x8010002Eu
#define SCARD_E_NO_KEY_CONTAINER 0x80100030u
#define SCARD_W_CANCELLED_BY_USER 0x8010006Eu

/* CSP parameters, as the calling code numbers them */
#define PP_ENUMCONTAINERS 2
#define PP_SMARTCARD_READER 43
#define PP_CARDNUMBER 0x10000021u
#define PP_IMPORTROOTCERT 0x10000005u
#define KP_REQUEST 0x10000020u
#define KP_CERTIFICATE 0x1Au
#define KP_PROOF 0x10000000u
#define CRYPT_FIRST 1

#define MD "DORTELOR SecureStore Minidriver "

typedef struct {
    char csp[N][L]; int cspType[N]; int ncsp;
    char ksp[N][L]; int nksp;
    char readers[N][L]; int nreaders;
    char card[L], number[64], name[64];
    unsigned char atr[36]; int atrLen;
    char cont[N][L]; char keys[N][8]; int ncont;
} Card;

static char dirBuf[1024];

static const char *dir(void)
{
    const char *d = getenv("SCARD_STANDIN_DIR");
    if (d && *d) snprintf(dirBuf, sizeof dirBuf, "%s", d);
    else snprintf(dirBuf, sizeof dirBuf, "%s/.scard-standin", getenv("HOME") ? getenv("HOME") : ".");
    mkdir(dirBuf, 0700);
    return dirBuf;
}

static FILE *openFile(const char *name, const char *mode)
{
    char p[1400];
    snprintf(p, sizeof p, "%s/%s", dir(), name);
    return fopen(p, mode);
}

static int readBlob(const char *name, unsigned char **data, DWORD *len)
{
    FILE *f = openFile(name, "rb");
    if (!f) return 0;
    fseek(f, 0, SEEK_END);
    *len = (DWORD)ftell(f);
    fseek(f, 0, SEEK_SET);
    *data = malloc(*len + 1);
    *len = (DWORD)fread(*data, 1, *len, f);
    fclose(f);
    return 1;
}

static void writeBlob(const char *name, const unsigned char *data, DWORD len)
{
    FILE *f = openFile(name, "wb");
    if (!f) return;
    fwrite(data, 1, len, f);
    fclose(f);
}

static void seed(void)
{
    FILE *f = openFile("card.txt", "r");
    if (f) { fclose(f); return; }
    f = openFile("card.txt", "w");
    if (!f) return;
    fputs("csp=1:SecureStoreCSP\ncsp=1:Microsoft Base Smart Card Crypto Provider\n"
          "ksp=Microsoft Software Key Storage Provider\nksp=Microsoft Smart Card Key Storage Provider\n"
          "reader=Stand-in Reader 0\ncard=Stand-in Reader 0\nnumber=SC00000000000001\nname=Stand-in card\n"
          "atr=3BDB960080B1FE451F830012233F536549440F9000F1\ncontainer=12:Stand-in key\n", f);
    fclose(f);
    /* key-origin proof of a 3.5 card: 42 2, name[24], application, number[16], cryptogram */
    unsigned char proof[75] = {42, 2};
    memcpy(proof + 2, "Stand-in card", 13);
    proof[26] = 1;
    memcpy(proof + 27, "SC00000000000001", 16);
    for (int i = 43; i < 75; i++) proof[i] = (unsigned char)(i * 7);
    writeBlob("c0.proof", proof, sizeof proof);
}

static void load(Card *c)
{
    char line[600];
    memset(c, 0, sizeof *c);
    seed();
    FILE *f = openFile("card.txt", "r");
    if (!f) return;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *v = strchr(line, '=');
        if (!v) continue;
        *v++ = 0;
        if (!strcmp(line, "csp") && c->ncsp < N && strchr(v, ':')) {
            c->cspType[c->ncsp] = atoi(v);
            snprintf(c->csp[c->ncsp++], L, "%s", strchr(v, ':') + 1);
        } else if (!strcmp(line, "ksp") && c->nksp < N) snprintf(c->ksp[c->nksp++], L, "%s", v);
        else if (!strcmp(line, "reader") && c->nreaders < N) snprintf(c->readers[c->nreaders++], L, "%s", v);
        else if (!strcmp(line, "card")) snprintf(c->card, L, "%s", v);
        else if (!strcmp(line, "number")) snprintf(c->number, 64, "%s", v);
        else if (!strcmp(line, "name")) snprintf(c->name, 64, "%s", v);
        else if (!strcmp(line, "atr"))
            for (c->atrLen = 0; c->atrLen < 36 && sscanf(v + 2 * c->atrLen, "%2hhx", &c->atr[c->atrLen]) == 1; c->atrLen++);
        else if (!strcmp(line, "container") && c->ncont < N && strchr(v, ':')) {
            snprintf(c->keys[c->ncont], 8, "%.*s", (int)(strchr(v, ':') - v), v);
            snprintf(c->cont[c->ncont++], L, "%s", strchr(v, ':') + 1);
        }
    }
    fclose(f);
}

static int findReader(Card *c, const char *r)
{
    for (int i = 0; i < c->nreaders; i++) if (!strcmp(c->readers[i], r)) return i;
    return -1;
}

static int findCont(Card *c, const char *n)
{
    for (int i = 0; i < c->ncont; i++) if (!strcmp(c->cont[i], n)) return i;
    return -1;
}

static int hasKey(Card *c, int cont, DWORD spec)
{
    return cont >= 0 && spec > 0 && spec < 10 && strchr(c->keys[cont], '0' + (int)spec) != NULL;
}

/* The card must sit in the named reader (NULL or empty: the reader holding it). */
static DWORD checkReader(Card *c, const char *r)
{
    if (r && *r && findReader(c, r) < 0) return SCARD_E_UNKNOWN_READER;
    if (!*c->card || (r && *r && strcmp(r, c->card))) return SCARD_E_NO_SMARTCARD;
    return 0;
}

/* Splits "\\.\reader\container", "\\.\reader\" or "container". */
static void splitName(const char *s, char *reader, char *cont)
{
    *reader = *cont = 0;
    if (!s) return;
    if (!strncmp(s, "\\\\.\\", 4)) {
        const char *e = strchr(s + 4, '\\');
        if (!e) { snprintf(reader, L, "%s", s + 4); return; }
        snprintf(reader, L, "%.*s", (int)(e - s - 4), s + 4);
        snprintf(cont, L, "%s", e + 1);
    } else snprintf(cont, L, "%s", s);
}

static void fromWide(const WCHAR *w, DWORD count, char *out)
{
    DWORD i = 0;
    for (; w && i < count && i < L - 1 && w[i]; i++) out[i] = (char)w[i];
    out[i] = 0;
}

static int fail(DWORD code) { errno = (int)code; return 0; }

/* Copy-out protocol of the CSP: no buffer asks for the size. */
static int giveBytes(const void *src, DWORD need, unsigned char *data, DWORD *len)
{
    if (!data) { *len = need; return 1; }
    if (*len < need) { *len = need; return fail(ERROR_MORE_DATA); }
    memcpy(data, src, need);
    *len = need;
    return 1;
}

static unsigned char *contBlob(int cont, const char *what, DWORD *len)
{
    char n[64];
    unsigned char *d = NULL;
    snprintf(n, sizeof n, "c%d.%s", cont, what);
    return readBlob(n, &d, len) ? d : NULL;
}

static void setContBlob(int cont, const char *what, const unsigned char *data, DWORD len)
{
    char n[64];
    snprintf(n, sizeof n, "c%d.%s", cont, what);
    writeBlob(n, data, len);
}

static int hasRoot(void)
{
    FILE *f = openFile("root", "rb");
    if (f) fclose(f);
    return f != NULL;
}

static DWORD derLength(const unsigned char *d)
{
    if (d[1] < 0x80) return 2u + d[1];
    DWORD n = d[1] & 0x7F, len = 0;
    for (DWORD i = 0; i < n; i++) len = (len << 8) | d[2 + i];
    return 2 + n + len;
}

/* ---- advapi32: the SecureStoreCSP ---- */

typedef struct { int cont; DWORD spec; int enumPos; } Ctx;

int CryptAcquireContextA(Ctx **ph, const char *container, const char *provider, DWORD type, DWORD flags)
{
    Card c; char reader[L], cont[L]; int i;
    load(&c);
    for (i = 0; i < c.ncsp && strcmp(c.csp[i], provider ? provider : ""); i++);
    if (i == c.ncsp) return fail(NTE_KEYSET_NOT_DEF);
    splitName(container, reader, cont);
    DWORD r = (*reader || *cont) ? checkReader(&c, reader) : 0;
    if (r) return fail(r);
    int idx = *cont ? findCont(&c, cont) : -1;
    if (*cont && idx < 0) return fail(NTE_BAD_KEYSET);
    *ph = calloc(1, sizeof(Ctx));
    (*ph)->cont = idx;
    return 1;
}

int CryptReleaseContext(Ctx *h, DWORD flags) { free(h); return 1; }

int CryptEnumProvidersA(int index, void *reserved, int flags, int *type, char *name, int *len)
{
    Card c;
    load(&c);
    if (index < 0 || index >= c.ncsp) return fail(ERROR_NO_MORE_ITEMS);
    *type = c.cspType[index];
    return giveBytes(c.csp[index], (DWORD)strlen(c.csp[index]) + 1, (unsigned char *)name, (DWORD *)len);
}

int CryptGetProvParam(Ctx *h, DWORD param, char *data, DWORD *len, DWORD flags)
{
    Card c;
    const char *s;
    load(&c);
    if (param == PP_CARDNUMBER) s = *c.card ? c.number : "";
    else if (param == PP_SMARTCARD_READER) s = c.card;
    else if (param == PP_ENUMCONTAINERS) {
        /* a size query names the next container without moving on */
        if (flags == CRYPT_FIRST) h->enumPos = 0;
        if (!*c.card || h->enumPos >= c.ncont) return fail(ERROR_NO_MORE_ITEMS);
        s = c.cont[h->enumPos];
        if (data) h->enumPos++;
    } else return fail(NTE_BAD_TYPE);
    return giveBytes(s, (DWORD)strlen(s) + 1, (unsigned char *)data, len);
}

int CryptSetProvParam(Ctx *h, DWORD param, const unsigned char *data, DWORD flags)
{
    if (param != PP_IMPORTROOTCERT) return fail(NTE_BAD_TYPE);
    writeBlob("root", data, flags); /* the caller gives the issuer's length in dwFlags */
    return 1;
}

int CryptGetUserKey(Ctx *h, DWORD spec, Ctx **key)
{
    Card c;
    load(&c);
    if (!hasKey(&c, h->cont, spec)) return fail(NTE_NO_KEY);
    *key = calloc(1, sizeof(Ctx));
    (*key)->cont = h->cont;
    (*key)->spec = spec;
    return 1;
}

int CryptDestroyKey(Ctx *key) { free(key); return 1; }

int CryptGetKeyParam(Ctx *key, DWORD param, unsigned char *data, DWORD *len, DWORD flags)
{
    char what[16];
    DWORD n;
    unsigned char *b;
    if (!key) return fail(NTE_BAD_KEY);
    if (param == KP_CERTIFICATE) snprintf(what, sizeof what, "cert%u", key->spec);
    else if (param == KP_REQUEST) snprintf(what, sizeof what, "req");
    else if (param == KP_PROOF) snprintf(what, sizeof what, "proof");
    else return fail(NTE_BAD_TYPE);
    if (!(b = contBlob(key->cont, what, &n))) return fail(NTE_NOT_FOUND);
    if (param == KP_REQUEST) { /* handed out behind its format byte 0 */
        memmove(b + 1, b, n);
        b[0] = 0;
        n++;
    }
    int ok = giveBytes(b, n, data, len);
    free(b);
    return ok;
}

int CryptSetKeyParam(Ctx *key, DWORD param, const unsigned char *data, DWORD flags)
{
    char what[16];
    if (!key) return fail(NTE_BAD_KEY);
    if (param == KP_CERTIFICATE) {
        if (!hasRoot()) return fail(NTE_NOT_FOUND); /* the card does not know the issuer */
        snprintf(what, sizeof what, "cert%u", key->spec);
        setContBlob(key->cont, what, data, derLength(data));
    } else if (param == KP_REQUEST) { /* [format byte][Int32 length][request] */
        DWORD n = data[1] | data[2] << 8 | data[3] << 16 | (DWORD)data[4] << 24;
        setContBlob(key->cont, "req", data + 5, n);
    } else return fail(NTE_BAD_TYPE);
    return 1;
}

/* ---- ncrypt: the smart-card key storage provider ---- */

typedef struct { char reader[L]; int cont; DWORD spec; } KspObj;
static int storeMarker;

int NCryptOpenStorageProvider(KspObj **ph, const WCHAR *name, DWORD flags)
{
    Card c; char n[L]; int i;
    load(&c);
    fromWide(name, L, n);
    for (i = 0; i < c.nksp && strcmp(c.ksp[i], n); i++);
    if (i == c.nksp) return (int)NTE_BAD_PROVIDER;
    *ph = calloc(1, sizeof(KspObj));
    snprintf((*ph)->reader, L, "%s", c.card);
    (*ph)->cont = -1;
    return 0;
}

int NCryptFreeObject(KspObj *h) { free(h); return 0; }

int NCryptFreeBuffer(void *p) { free(p); return 0; }

int NCryptSetProperty(KspObj *h, const WCHAR *prop, const unsigned char *in, DWORD cb, DWORD flags)
{
    char p[L];
    fromWide(prop, L, p);
    if (strcmp(p, "SmartCardReader")) return (int)NTE_NOT_SUPPORTED;
    fromWide((const WCHAR *)in, cb / 2, h->reader);
    return 0;
}

int NCryptGetProperty(KspObj *h, const WCHAR *prop, unsigned char *out, DWORD cb, DWORD *pcb, DWORD flags)
{
    Card c; char p[L], what[16];
    unsigned char *b = NULL;
    DWORD n = 0, r;
    load(&c);
    fromWide(prop, L, p);
    if (!strcmp(p, "SmartCardKeyCertificate") && h->cont >= 0) {
        snprintf(what, sizeof what, "cert%u", h->spec);
        if (!(b = contBlob(h->cont, what, &n))) return (int)NTE_NOT_FOUND;
    } else if (h->cont >= 0) return (int)NTE_NOT_SUPPORTED;
    else if ((r = checkReader(&c, h->reader))) return (int)r;
    else if (!strcmp(p, "SmartCardGuid")) b = (unsigned char *)strdup(c.number), n = (DWORD)strlen(c.number);
    else if (!strcmp(p, "SmartCardUserCertStore")) {
        /* an opaque store handle: no CryptoAPI store stands behind it */
        void *store = &storeMarker;
        b = malloc(sizeof store), n = sizeof store;
        memcpy(b, &store, n);
    } else return (int)NTE_NOT_SUPPORTED;
    *pcb = n;
    int st = !out ? 0 : cb < n ? (int)NTE_BUFFER_TOO_SMALL : (memcpy(out, b, n), 0);
    free(b);
    return st;
}

int NCryptEnumStorageProviders(DWORD *count, void **list, DWORD flags)
{
    Card c;
    load(&c);
    size_t size = (size_t)c.nksp * 2 * sizeof(void *);
    for (int i = 0; i < c.nksp; i++) size += (strlen(c.ksp[i]) + 1) * 2;
    void **names = calloc(1, size);
    WCHAR *w = (WCHAR *)(names + c.nksp * 2);
    for (int i = 0; i < c.nksp; i++) {
        names[i * 2] = w;
        for (const char *s = c.ksp[i]; ; s++) { *w++ = (unsigned char)*s; if (!*s) break; }
    }
    *count = (DWORD)c.nksp;
    *list = names;
    return 0;
}

typedef struct { WCHAR *pszName, *pszAlgid; DWORD dwLegacyKeySpec, dwFlags; } KeyName;

int NCryptEnumKeys(KspObj *h, const WCHAR *scope, KeyName **keyName, int **state, DWORD flags)
{
    Card c; char s[L], reader[L], cont[L];
    DWORD r;
    load(&c);
    fromWide(scope, L, s);
    splitName(s, reader, cont);
    if ((r = checkReader(&c, *reader ? reader : h->reader))) return (int)r;
    if (!*state) *state = calloc(1, sizeof(int));
    int i = (**state)++;
    if (i >= c.ncont) return (int)NTE_NO_MORE_ITEMS;
    size_t n = strlen(c.cont[i]) + 1;
    *keyName = calloc(1, sizeof(KeyName) + (n + 4) * 2);
    WCHAR *w = (WCHAR *)(*keyName + 1);
    (*keyName)->pszName = w;
    for (size_t k = 0; k < n; k++) w[k] = (unsigned char)c.cont[i][k];
    (*keyName)->pszAlgid = w + n;
    memcpy(w + n, (WCHAR[]){'R', 'S', 'A', 0}, 8);
    (*keyName)->dwLegacyKeySpec = (DWORD)(c.keys[i][0] - '0');
    return 0;
}

int NCryptOpenKey(KspObj *h, KspObj **key, const WCHAR *name, DWORD spec, DWORD flags)
{
    Card c; char s[L], reader[L], cont[L];
    DWORD r;
    load(&c);
    fromWide(name, L, s);
    splitName(s, reader, cont);
    if ((r = checkReader(&c, *reader ? reader : h->reader))) return (int)r;
    int i = findCont(&c, cont);
    if (i < 0) return (int)NTE_BAD_KEYSET;
    if (!hasKey(&c, i, spec)) return (int)NTE_NO_KEY;
    *key = calloc(1, sizeof(KspObj));
    (*key)->cont = i;
    (*key)->spec = spec;
    return 0;
}

/* ---- winscard and scarddlg: the readers ---- */

typedef struct { const char *szReader; void *pvUserData; DWORD dwCurrentState, dwEventState, cbAtr; unsigned char rgbAtr[36]; } ReaderState;

typedef struct {
    DWORD dwStructSize; intptr_t hSCardContext; void *hwndOwner; DWORD dwFlags;
    WCHAR *lpstrTitle, *lpstrSearchDesc; void *hIcon, *pOpenCardSearchCriteria, *lpfnConnect, *pvUserData;
    DWORD dwShareMode, dwPreferredProtocols; WCHAR *lpstrRdr; DWORD nMaxRdr; WCHAR *lpstrCard; DWORD nMaxCard;
    DWORD dwActiveProtocol; intptr_t hCardHandle;
} OpenCardNameExW;

int SCardEstablishContext(DWORD scope, void *r1, void *r2, intptr_t *ctx)
{
    if (scope > 2) return (int)SCARD_E_INVALID_PARAMETER;
    *ctx = (intptr_t)malloc(1);
    return 0;
}

int SCardReleaseContext(intptr_t ctx)
{
    if (!ctx) return (int)SCARD_E_INVALID_HANDLE;
    free((void *)ctx);
    return 0;
}

static int giveMultiString(char names[][L], int count, char *buf, DWORD *len)
{
    DWORD need = 1;
    for (int i = 0; i < count; i++) need += (DWORD)strlen(names[i]) + 1;
    if (buf && *len < need) { *len = need; return (int)SCARD_E_INSUFFICIENT_BUFFER; }
    if (buf) {
        char *p = buf;
        for (int i = 0; i < count; i++) p += strlen(strcpy(p, names[i])) + 1;
        *p = 0;
    }
    *len = need;
    return 0;
}

int SCardListReadersA(intptr_t ctx, const char *groups, char *buf, DWORD *len)
{
    Card c;
    load(&c);
    if (!ctx) return (int)SCARD_E_INVALID_HANDLE;
    if (!c.nreaders) return (int)SCARD_E_NO_READERS_AVAILABLE;
    return giveMultiString(c.readers, c.nreaders, buf, len);
}

int SCardListCardsA(intptr_t ctx, const unsigned char *atr, void *guids, DWORD nguids, char *buf, DWORD *len)
{
    Card c;
    char names[1][L];
    load(&c);
    snprintf(names[0], L, "%s", c.name);
    int known = *c.name && (!atr || !memcmp(atr, c.atr, c.atrLen));
    return giveMultiString(names, known, buf, len);
}

int SCardGetStatusChangeA(intptr_t ctx, DWORD timeout, ReaderState *states, DWORD count)
{
    Card c;
    load(&c);
    if (!ctx) return (int)SCARD_E_INVALID_HANDLE;
    for (DWORD i = 0; i < count; i++) {
        ReaderState *s = &states[i];
        s->dwEventState = 0x2; /* SCARD_STATE_CHANGED */
        s->cbAtr = 0;
        if (!s->szReader || findReader(&c, s->szReader) < 0) s->dwEventState |= 0x4; /* UNKNOWN */
        else if (strcmp(s->szReader, c.card)) s->dwEventState |= 0x10; /* EMPTY */
        else {
            s->dwEventState |= 0x20; /* PRESENT */
            memcpy(s->rgbAtr, c.atr, c.atrLen);
            s->cbAtr = (DWORD)c.atrLen;
        }
    }
    return 0;
}

/* Nobody sits at this dialog: it picks the reader that holds the card. */
int SCardUIDlgSelectCardW(OpenCardNameExW *o)
{
    Card c;
    load(&c);
    if (!*c.card) return (int)SCARD_W_CANCELLED_BY_USER;
    DWORD i;
    for (i = 0; i + 1 < o->nMaxRdr && c.card[i]; i++) o->lpstrRdr[i] = (unsigned char)c.card[i];
    o->lpstrRdr[i] = 0;
    for (i = 0; i + 1 < o->nMaxCard && c.name[i]; i++) o->lpstrCard[i] = (unsigned char)c.name[i];
    o->lpstrCard[i] = 0;
    return 0;
}

/* ---- the vendor card minidriver ---- */

typedef struct {
    DWORD dwVersion; unsigned char *pbAtr; DWORD cbAtr; WCHAR *pwszCardName;
    void *before[10];  /* pfnCspAlloc .. hScard */
    char *pvVendorSpecific;
    void *middle[33];  /* pfnCardDeleteContext .. pfnCardDeauthenticateEx */
    void *pfnCardGetContainerProperty, *pfnCardSetContainerProperty, *pfnCardGetProperty, *pfnCardSetProperty;
    void *after[11];   /* pfnCspUnpadData .. pfnCardCreateContainerEx */
} CardData;

static unsigned char atrCopy[36];

static int isProp(const WCHAR *w, const char *name)
{
    char p[L];
    fromWide(w, L, p);
    return !strcmp(p, name);
}

static DWORD CardGetProperty(CardData *cd, const WCHAR *prop, unsigned char *data, DWORD cb, DWORD *read, DWORD flags)
{
    Card c; char n[L];
    load(&c);
    if (!isProp(prop, MD "container index")) return SCARD_E_INVALID_PARAMETER;
    fromWide((const WCHAR *)data, cb / 2, n); /* in: the container's name, out: its index */
    int i = findCont(&c, n);
    if (i < 0) return SCARD_E_NO_KEY_CONTAINER;
    data[0] = (unsigned char)i;
    *read = 1;
    return 0;
}

static DWORD CardGetContainerProperty(CardData *cd, unsigned char idx, const WCHAR *prop, unsigned char *data, DWORD cb, DWORD *read, DWORD flags)
{
    Card c;
    DWORD n;
    unsigned char *b;
    load(&c);
    if (idx >= c.ncont) return SCARD_E_NO_KEY_CONTAINER;
    if (isProp(prop, MD "cert request")) b = contBlob(idx, "req", &n);
    else if (isProp(prop, MD "Key origin proof")) b = contBlob(idx, "proof", &n);
    else return SCARD_E_INVALID_PARAMETER;
    if (!b) return SCARD_E_FILE_NOT_FOUND;
    *read = n;
    DWORD st = cb < n ? SCARD_E_INSUFFICIENT_BUFFER : (memcpy(data, b, n), 0);
    free(b);
    return st;
}

static DWORD CardSetContainerProperty(CardData *cd, unsigned char idx, const WCHAR *prop, const unsigned char *data, DWORD cb, DWORD flags)
{
    Card c; char what[16];
    load(&c);
    if (idx >= c.ncont) return SCARD_E_NO_KEY_CONTAINER;
    if (isProp(prop, "SmartCardKeyCertificate")) { /* dwFlags names the key spec */
        if (!hasKey(&c, idx, flags)) return NTE_NO_KEY;
        if (!hasRoot()) return ERROR_NOT_FOUND; /* the card does not know the issuer */
        snprintf(what, sizeof what, "cert%u", flags);
        setContBlob(idx, what, data, cb);
    } else if (isProp(prop, MD "cert request")) setContBlob(idx, "req", data, cb);
    else return SCARD_E_INVALID_PARAMETER;
    return 0;
}

static DWORD CardSetProperty(CardData *cd, const WCHAR *prop, const unsigned char *data, DWORD cb, DWORD flags)
{
    if (isProp(prop, MD "import root cert DORTELOR format")) writeBlob("root", data, cb);
    else if (isProp(prop, MD "default signature key type") && cb == 1) writeBlob("sigkeytype", data, cb);
    else return SCARD_E_INVALID_PARAMETER;
    return 0;
}

DWORD DORTELORSecureStoreMinidriver_GetCardContext(const char *reader, CardData *cd)
{
    Card c;
    load(&c);
    DWORD r = checkReader(&c, reader);
    if (r) return r;
    memset(cd, 0, sizeof *cd);
    memcpy(atrCopy, c.atr, sizeof atrCopy);
    cd->dwVersion = 7;
    cd->pbAtr = atrCopy;
    cd->cbAtr = (DWORD)c.atrLen;
    cd->pvVendorSpecific = strdup(c.card);
    cd->pfnCardGetContainerProperty = (void *)CardGetContainerProperty;
    cd->pfnCardSetContainerProperty = (void *)CardSetContainerProperty;
    cd->pfnCardGetProperty = (void *)CardGetProperty;
    cd->pfnCardSetProperty = (void *)CardSetProperty;
    return 0;
}

void DORTELORSecureStoreMinidriver_DestoryContext(CardData *cd)
{
    free(cd->pvVendorSpecific);
    cd->pvVendorSpecific = NULL;
}
