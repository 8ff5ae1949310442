/* Stand-in, not the real thing: it replaces the native htmlsnap2 COM component and COM activation
 * (ole32's CoCreateInstance) on Linux, where neither exists. Built into stubs/libole32.so, which
 * Mono loads for "ole32.dll" when LD_LIBRARY_PATH names stubs/. It draws no page: a render is a
 * blank white image. The rest (reading the page, cookies, saving, converting images, events) it
 * does for real, from its input; shared/standin.md says what each call does. */
#define _GNU_SOURCE
#include <ctype.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <stb/stb_image.h>
#include <stb/stb_image_resize.h>
#include <stb/stb_image_write.h>

typedef int32_t HRESULT;
typedef uint16_t *BSTR;
typedef struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } GUID;

#define S_OK 0
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)

enum { ERR_FINISH = 1, ERR_NONE = 0, ERR_SNAPHTML = -1, ERR_SAVEFILE = -2, ERR_NAVIGATE = -3 };
enum { VT_EMPTY = 0, VT_BSTR = 8, VT_UI1 = 17, VT_ARRAY = 0x2000 };

static const GUID CLSID_HtmlSnap = {0xADF55FB4, 0xE4A0, 0x47C8, {0xA7, 0xB4, 0x89, 0xC7, 0x32, 0x8A, 0x9A, 0xB5}};
static const GUID IID_IHtmlSnap = {0x7EFF9499, 0x6361, 0x4B45, {0x8B, 0xAC, 0x41, 0xBB, 0xAB, 0xF5, 0xCA, 0x54}};
static const GUID IID_Events = {0x91B46E87, 0x4CBE, 0x4C1D, {0xBE, 0xAC, 0x51, 0x34, 0x2B, 0xE2, 0xB2, 0xE1}};
static const GUID IID_IUnknown = {0, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IDispatch = {0x00020400, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_ICPC = {0xB196B284, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID IID_ICP = {0xB196B286, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};

typedef struct { uint16_t vt, r1, r2, r3; void *val; void *pad; } VARIANT;
typedef struct { uint16_t cDims, fFeatures; uint32_t cbElements, cLocks; void *pvData; uint32_t cElements; int32_t lLbound; } SAFEARRAY;
typedef struct { int w, h; unsigned char *px; } Img;
typedef struct Cookie { char *host, *name, *value; struct Cookie *next; } Cookie;
typedef struct { uint32_t cookie; void *sink; } Sink;

typedef struct {
    void **vtbl, **cpcVtbl, **cpVtbl; /* IHtmlSnap, IConnectionPointContainer, IConnectionPoint */
    uint32_t refs, nextCookie;
    Sink *sinks;
    int nsinks;
    int async, timeout, delay, activex, java, script, cx, cy, quality, clip[4], sizeAsImage;
    int tiff, threshold, force, dither, dpi[2], err, handle;
    double zoom;
    char *post, *logon[3], *page, *url;
    Img img;
    Cookie *cookies;
} Snap;

typedef struct { void **vtbl; uint32_t refs; } Doc;

#define VT(p) (*(void ***)(p))
#define FROM(p, member) ((Snap *)((char *)(p) - offsetof(Snap, member)))

static int isguid(const GUID *a, const GUID *b) { return !memcmp(a, b, sizeof *a); }
static HRESULT notimpl(void) { return E_NOTIMPL; }
static HRESULT unkQI(void *p, const GUID *iid, void **ppv) { return ((HRESULT (*)(void *, const GUID *, void **))VT(p)[0])(p, iid, ppv); }
static uint32_t unkRelease(void *p) { return ((uint32_t (*)(void *))VT(p)[2])(p); }

/* ---- strings: BSTR (UTF-16) in, UTF-8 inside, BSTR out ---- */

static char *utf8(const uint16_t *w)
{
    char *out;
    size_t n;
    FILE *f = open_memstream(&out, &n);
    for (; *w; w++) {
        uint32_t c = *w;
        if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
        if (c < 0x80) fputc(c, f);
        else if (c < 0x800) fprintf(f, "%c%c", 0xC0 | c >> 6, 0x80 | (c & 63));
        else if (c < 0x10000) fprintf(f, "%c%c%c", 0xE0 | c >> 12, 0x80 | (c >> 6 & 63), 0x80 | (c & 63));
        else fprintf(f, "%c%c%c%c", 0xF0 | c >> 18, 0x80 | (c >> 12 & 63), 0x80 | (c >> 6 & 63), 0x80 | (c & 63));
    }
    fclose(f);
    return out;
}

/* A new BSTR: malloc'd block of a 4-byte length in bytes, the characters and a 0; Mono frees it. */
static BSTR bstr(const char *s)
{
    size_t n = 0;
    uint32_t *blk = malloc(4 + 2 * strlen(s) + 2);
    uint16_t *w = (uint16_t *)(blk + 1);
    for (const unsigned char *p = (const unsigned char *)s; *p;) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- && (*p & 0xC0) == 0x80) c = c << 6 | (*p++ & 63);
        if (c >= 0x10000) {
            c -= 0x10000;
            w[n++] = 0xD800 | c >> 10;
            c = 0xDC00 | (c & 0x3FF);
        }
        w[n++] = c;
    }
    w[n] = 0;
    *blk = n * 2;
    return w;
}

static HRESULT retstr(char *s, BSTR *out) /* takes s */
{
    *out = bstr(s);
    free(s);
    return S_OK;
}

static void keepstr(char **dst, BSTR b)
{
    free(*dst);
    *dst = b ? utf8(b) : NULL;
}

static char *readfile(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    char *s, buf[4096];
    size_t n, k;
    FILE *m = open_memstream(&s, &n);
    while ((k = fread(buf, 1, sizeof buf, f)) > 0) fwrite(buf, 1, k, m);
    int bad = ferror(f);
    fclose(f);
    fclose(m);
    if (bad) free(s);
    return bad ? NULL : s;
}

/* The page of a URL: a local path or a file:// URL; anything else fails navigation (NULL). */
static char *load(const char *url)
{
    if (!strncasecmp(url, "file://", 7)) url += 7;
    else if (strstr(url, "://")) return NULL;
    return readfile(url);
}

static char *host(const char *url)
{
    const char *p = strstr(url, "://");
    if (!p || !strncasecmp(url, "file:", 5)) return strdup("");
    p += 3;
    return strndup(p, strcspn(p, "/:?#"));
}

/* ---- the page ---- */

static int tagis(const char *p, const char *name) /* p at '<' */
{
    size_t n = strlen(name);
    return !strncasecmp(p + 1, name, n) && !isalnum((unsigned char)p[1 + n]);
}

/* The value of attribute name in the tag at p, or NULL. */
static char *attr(const char *p, const char *name)
{
    p += 1 + strcspn(p + 1, " \t\r\n/>");
    while (*p && *p != '>') {
        p += strspn(p, " \t\r\n/");
        size_t n = strcspn(p, " \t\r\n=/>");
        const char *a = p, *v = "";
        size_t vn = 0;
        p += n;
        p += strspn(p, " \t\r\n");
        if (*p == '=') {
            p += 1 + strspn(p + 1, " \t\r\n");
            if (*p == '"' || *p == '\'') {
                v = p + 1;
                vn = strcspn(v, *p == '"' ? "\"" : "'");
                p = v + vn + (v[vn] != 0);
            } else {
                v = p;
                vn = strcspn(p, " \t\r\n>");
                p += vn;
            }
        }
        if (n && n == strlen(name) && !strncasecmp(a, name, n)) return strndup(v, vn);
        if (!n && *p && *p != '>') p++;
    }
    return NULL;
}

/* kind 0: href of each a; 1: src of each frame and iframe; 2: name, a tab and src of each. One a line. */
static char *list(const char *page, int kind, int *count)
{
    char *out;
    size_t n;
    FILE *f = open_memstream(&out, &n);
    *count = 0;
    for (const char *p = page ? page : ""; (p = strchr(p, '<')); p++) {
        if (kind ? !tagis(p, "frame") && !tagis(p, "iframe") : !tagis(p, "a")) continue;
        char *v = attr(p, kind ? "src" : "href"), *name = kind == 2 ? attr(p, "name") : NULL;
        if (v || kind) {
            fprintf(f, "%s%s%s%s", (*count)++ ? "\n" : "", kind == 2 ? (name ? name : "") : "", kind == 2 ? "\t" : "", v ? v : "");
        }
        free(v);
        free(name);
    }
    fclose(f);
    return out;
}

static char *title(const char *page)
{
    const char *p = page ? strcasestr(page, "<title") : NULL, *e;
    if (!p || !(p = strchr(p, '>')) || !(e = strcasestr(++p, "</title"))) return strdup("");
    return strndup(p, e - p);
}

static char *text(const char *p)
{
    char *out;
    size_t n;
    FILE *f = open_memstream(&out, &n);
    int space = 0;
    while (p && *p) {
        if (*p == '<') {
            const char *end = tagis(p, "script") ? strcasestr(p, "</script") : tagis(p, "style") ? strcasestr(p, "</style") : NULL;
            if (!(p = strchr(end ? end : p, '>'))) break;
        } else if (isspace((unsigned char)*p)) {
            space = 1;
        } else {
            if (space) fputc(' ', f);
            space = 0;
            fputc(*p, f);
        }
        p++;
    }
    if (space) fputc(' ', f);
    fclose(f);
    return out;
}

/* ---- images ---- */

static void wr(void *ctx, void *data, int n) { fwrite(data, 1, n, ctx); }

static int known(const char *fmt)
{
    return !strcasecmp(fmt, "bmp") || !strcasecmp(fmt, "png") || !strcasecmp(fmt, "jpg") || !strcasecmp(fmt, "jpeg");
}

static int encode(Snap *s, const Img *im, const char *fmt, FILE *f)
{
    if (!strcasecmp(fmt, "bmp")) return stbi_write_bmp_to_func(wr, f, im->w, im->h, 3, im->px);
    if (!strcasecmp(fmt, "png")) return stbi_write_png_to_func(wr, f, im->w, im->h, 3, im->px, im->w * 3);
    return stbi_write_jpg_to_func(wr, f, im->w, im->h, 3, im->px, s->quality);
}

static int save(Snap *s, const Img *im, const char *path)
{
    const char *dot = strrchr(path, '.');
    FILE *f;
    if (!im->px || !dot || !known(dot + 1) || !(f = fopen(path, "wb"))) return 0;
    int ok = encode(s, im, dot + 1, f);
    return (fclose(f) == 0) & ok;
}

static Img thumb(const Img *in, int cx, int cy, int keep)
{
    Img o = {cx, cy, NULL};
    if (keep && (long long)in->w * cy > (long long)in->h * cx) o.h = in->h * cx / in->w ? in->h * cx / in->w : 1;
    else if (keep) o.w = in->w * cy / in->h ? in->w * cy / in->h : 1;
    o.px = malloc((size_t)o.w * o.h * 3);
    stbir_resize_uint8(in->px, in->w, in->h, 0, o.px, o.w, o.h, 0, 3);
    return o;
}

/* ---- events ---- */

static void progress(Snap *s, int pos)
{
    for (int i = 0; i < s->nsinks; i++)
        ((HRESULT (*)(void *, int))VT(s->sinks[i].sink)[8])(s->sinks[i].sink, pos);
}

static void status(Snap *s, const char *msg, int code)
{
    for (int i = 0; i < s->nsinks; i++)
        ((HRESULT (*)(void *, BSTR, int))VT(s->sinks[i].sink)[7])(s->sinks[i].sink, bstr(msg), code);
}

/* ---- snapping ---- */

/* html: the page, taken; NULL when navigation failed. file: where to save, or NULL. */
static HRESULT Clear(Snap *s);

static void snap(Snap *s, char *html, const char *file)
{
    Clear(s);
    s->page = html;
    if (!html && !s->force) {
        s->err = ERR_NAVIGATE;
        status(s, "Navigation failed", ERR_NAVIGATE);
        return;
    }
    progress(s, 0);
    if (s->delay > 0) usleep(s->delay * 1000L);
    Img im = {s->cx, s->cy, NULL};
    if (s->clip[2] > 0 && s->clip[3] > 0 && s->clip[0] < im.w && s->clip[1] < im.h) {
        im.w = s->clip[2] < im.w - s->clip[0] ? s->clip[2] : im.w - s->clip[0];
        im.h = s->clip[3] < im.h - s->clip[1] ? s->clip[3] : im.h - s->clip[1];
    }
    im.px = malloc((size_t)im.w * im.h * 3);
    memset(im.px, 255, (size_t)im.w * im.h * 3);
    s->img = im;
    s->handle++;
    progress(s, 100);
    s->err = html ? ERR_NONE : ERR_NAVIGATE;
    if (file && !save(s, &s->img, file)) s->err = ERR_SAVEFILE;
    status(s, s->err == ERR_SAVEFILE ? "Saving failed" : html ? "Finished" : "Navigation failed", s->err ? s->err : ERR_FINISH);
}

static HRESULT SnapUrl(Snap *s, BSTR url, BSTR file)
{
    if (!url || !file) return E_INVALIDARG;
    char *u = utf8(url), *f = utf8(file);
    free(s->url);
    s->url = u;
    snap(s, load(u), f);
    free(f);
    return S_OK;
}

static HRESULT SnapHtmlString(Snap *s, BSTR html, BSTR file)
{
    if (!html || !file) return E_INVALIDARG;
    char *f = utf8(file);
    free(s->url);
    s->url = strdup("");
    snap(s, utf8(html), f);
    free(f);
    return S_OK;
}

static HRESULT ReSnap(Snap *s)
{
    snap(s, s->page ? strdup(s->page) : NULL, NULL);
    return S_OK;
}

static HRESULT WaitUntilDone(Snap *s, int timeout) { return S_OK; }

#define SETTER(fn, field) static HRESULT fn(Snap *s, int v) { s->field = v; return S_OK; }
SETTER(SetAsync, async)
SETTER(SetTimeOut, timeout)
SETTER(SetDelayTime, delay)
SETTER(EnableActiveX, activex)
SETTER(EnableJava, java)
SETTER(EnableScript, script)
SETTER(SetJPEGQuality, quality)
SETTER(EnableSnapDimensionAsImageSize, sizeAsImage)
SETTER(SetTIFFEncoder, tiff)
SETTER(SetThreshold, threshold)
SETTER(SetForceSnap, force)
SETTER(SetDither, dither)

static HRESULT SetSnapDimension(Snap *s, int cx, int cy) { s->cx = cx; s->cy = cy; return S_OK; }
static HRESULT SetDPI(Snap *s, int x, int y) { s->dpi[0] = x; s->dpi[1] = y; return S_OK; }
static HRESULT SetZoom(Snap *s, double z) { s->zoom = z; return S_OK; }
static HRESULT SetClipRect(Snap *s, int x, int y, int w, int h)
{
    memcpy(s->clip, (int[4]){x, y, w, h}, sizeof s->clip);
    return S_OK;
}
static HRESULT SetCode(Snap *s, BSTR code) { return S_OK; } /* knows no valid code: unlocks nothing */
static HRESULT SetPostData(Snap *s, BSTR data) { keepstr(&s->post, data); return S_OK; }
static HRESULT SetLogonUser(Snap *s, BSTR user, BSTR domain, BSTR pass)
{
    keepstr(&s->logon[0], user);
    keepstr(&s->logon[1], domain);
    keepstr(&s->logon[2], pass);
    return S_OK;
}

/* ---- the page and the held image ---- */

static HRESULT GetSource(Snap *s, BSTR *out) { return retstr(strdup(s->page ? s->page : ""), out); }
static HRESULT GetTitle(Snap *s, BSTR *out) { return retstr(title(s->page), out); }
static HRESULT GetText(Snap *s, BSTR *out) { return retstr(text(s->page), out); }

static HRESULT retlist(Snap *s, int kind, VARIANT *v)
{
    int n;
    char *l = list(s->page, kind, &n);
    v->vt = VT_BSTR;
    v->val = bstr(l);
    free(l);
    return S_OK;
}
static HRESULT GetLinks(Snap *s, VARIANT *v) { return retlist(s, 0, v); }
static HRESULT GetFrames(Snap *s, VARIANT *v) { return retlist(s, 1, v); }
static HRESULT GetFramesEx(Snap *s, VARIANT *v) { return retlist(s, 2, v); }

static HRESULT docQI(Doc *d, const GUID *iid, void **ppv)
{
    *ppv = NULL;
    if (!isguid(iid, &IID_IUnknown) && !isguid(iid, &IID_IDispatch)) return E_NOINTERFACE;
    d->refs++;
    *ppv = d;
    return S_OK;
}
static uint32_t docAddRef(Doc *d) { return ++d->refs; }
static uint32_t docRelease(Doc *d)
{
    uint32_t r = --d->refs;
    if (!r) free(d);
    return r;
}
static void *docVtbl[] = {docQI, docAddRef, docRelease, notimpl, notimpl, notimpl, notimpl};

static Doc *newdoc(void)
{
    Doc *d = malloc(sizeof *d);
    d->vtbl = docVtbl;
    d->refs = 1;
    return d;
}

static HRESULT GetHtmlDocument(Snap *s, void **out)
{
    *out = s->page ? newdoc() : NULL;
    return S_OK;
}

static HRESULT GetFrameHtmlDocument(Snap *s, int i, void **out)
{
    int n;
    free(list(s->page, 1, &n));
    *out = NULL;
    if (i < 0 || i >= n) return E_INVALIDARG;
    *out = newdoc();
    return S_OK;
}

static HRESULT SetCookie(Snap *s, BSTR url, BSTR name, BSTR value)
{
    if (!url || !name || !value) return E_INVALIDARG;
    char *u = utf8(url), *h = host(u), *n = utf8(name);
    free(u);
    Cookie **c = &s->cookies;
    while (*c && (strcmp((*c)->host, h) || strcmp((*c)->name, n))) c = &(*c)->next;
    if (*c) {
        free(h);
        free(n);
        free((*c)->value);
    } else {
        *c = calloc(1, sizeof **c);
        (*c)->host = h;
        (*c)->name = n;
    }
    (*c)->value = utf8(value);
    return S_OK;
}

static char *cookies(Snap *s, const char *url)
{
    char *h = host(url ? url : ""), *out;
    size_t n;
    FILE *f = open_memstream(&out, &n);
    for (Cookie *c = s->cookies; c; c = c->next)
        if (!strcmp(c->host, h)) fprintf(f, "%s%s=%s", ftell(f) ? "; " : "", c->name, c->value);
    fclose(f);
    free(h);
    return out;
}

static HRESULT GetCookie(Snap *s, BSTR *out) { return retstr(cookies(s, s->url), out); }
static HRESULT GetCookie2(Snap *s, BSTR url, BSTR *out)
{
    if (!url) return E_INVALIDARG;
    char *u = utf8(url);
    HRESULT hr = retstr(cookies(s, u), out);
    free(u);
    return hr;
}

static HRESULT GetImageWidth(Snap *s, int *out) { *out = s->img.w; return S_OK; }
static HRESULT GetImageHeight(Snap *s, int *out) { *out = s->img.h; return S_OK; }
static HRESULT GetBitmapHandle(Snap *s, int *out) { *out = s->img.px ? s->handle : 0; return S_OK; }
static HRESULT GetErrorCode(Snap *s, int *out) { *out = s->err; return S_OK; }

static HRESULT SaveImage(Snap *s, BSTR file)
{
    if (!file) return E_INVALIDARG;
    char *f = utf8(file);
    s->err = save(s, &s->img, f) ? ERR_NONE : ERR_SAVEFILE;
    free(f);
    return S_OK;
}

static HRESULT Clear(Snap *s)
{
    free(s->page);
    free(s->img.px);
    s->page = NULL;
    s->img = (Img){0, 0, NULL};
    s->err = ERR_NONE;
    return S_OK;
}

/* The image encoded as format, in a VT_ARRAY | VT_UI1 VARIANT; VT_EMPTY when no image is held. */
static HRESULT imagebytes(Snap *s, const Img *im, BSTR format, VARIANT *v)
{
    char *fmt = format ? utf8(format) : NULL, *buf;
    size_t n;
    if (!fmt || !known(fmt)) {
        free(fmt);
        return E_INVALIDARG;
    }
    memset(v, 0, sizeof *v);
    if (im->px) {
        FILE *f = open_memstream(&buf, &n);
        encode(s, im, fmt, f);
        fclose(f);
        SAFEARRAY *sa = calloc(1, sizeof *sa);
        sa->cDims = 1;
        sa->cbElements = 1;
        sa->pvData = buf;
        sa->cElements = n;
        v->vt = VT_ARRAY | VT_UI1;
        v->val = sa;
    }
    free(fmt);
    return S_OK;
}

static HRESULT GetImageBytes(Snap *s, BSTR format, VARIANT *v) { return imagebytes(s, &s->img, format, v); }

static HRESULT GetThumbImageBytes(Snap *s, BSTR format, int cx, int cy, int keep, VARIANT *v)
{
    if (cx < 1 || cy < 1) return E_INVALIDARG;
    Img t = s->img.px ? thumb(&s->img, cx, cy, keep) : s->img;
    HRESULT hr = imagebytes(s, &t, format, v);
    free(t.px != s->img.px ? t.px : NULL);
    return hr;
}

static HRESULT SaveWebPageToMHT(Snap *s, BSTR url, BSTR file)
{
    if (!url || !file) return E_INVALIDARG;
    char *u = utf8(url), *path = utf8(file), *html = load(u), *t = title(html);
    FILE *f = html ? fopen(path, "wb") : NULL;
    s->err = !html ? ERR_NAVIGATE : !f ? ERR_SAVEFILE : ERR_NONE;
    if (f) {
        const char *b = "----=_NextPart_000_htmlsnap";
        fprintf(f, "MIME-Version: 1.0\r\nSubject: %s\r\nContent-Type: multipart/related; type=\"text/html\";\r\n"
                   "\tboundary=\"%s\"\r\n\r\n--%s\r\nContent-Type: text/html; charset=\"utf-8\"\r\n"
                   "Content-Location: %s\r\n\r\n%s\r\n--%s--\r\n", t, b, b, u, html, b);
        if (fclose(f)) s->err = ERR_SAVEFILE;
    }
    free(u), free(path), free(html), free(t);
    return S_OK;
}

static HRESULT GetPageRank(Snap *s, BSTR url, int *out) /* no rank service exists here */
{
    *out = -1;
    s->err = ERR_NAVIGATE;
    return S_OK;
}

/* ---- image files ---- */

enum { THUMB, GRAY, REDUCE };

static HRESULT convert(Snap *s, BSTR in, BSTR out, int op, int a, int b, int c)
{
    if (!in || !out || (op == REDUCE && a < 8) || (op == THUMB && (a < 1 || b < 1))) return E_INVALIDARG;
    char *pin = utf8(in), *pout = utf8(out);
    Img im;
    int k = 2, n;
    while (k < 256 && (long long)(k + 1) * (k + 1) * (k + 1) <= a) k++;
    im.px = stbi_load(pin, &im.w, &im.h, &n, 3);
    s->err = ERR_SNAPHTML;
    if (im.px && op == THUMB) {
        Img t = thumb(&im, a, b, c);
        free(im.px);
        im = t;
    }
    for (size_t i = 0; im.px && op != THUMB && i < (size_t)im.w * im.h * 3; i += 3) {
        unsigned char *p = im.px + i;
        double l = 0.299 * p[0] + 0.587 * p[1] + 0.114 * p[2];
        if (op == GRAY) p[0] = p[1] = p[2] = a ? (int)(l + 0.5) : l >= s->threshold ? 255 : 0;
        else for (int j = 0; j < 3; j++) p[j] = (p[j] * (k - 1) + 127) / 255 * 255 / (k - 1);
    }
    if (im.px) s->err = save(s, &im, pout) ? ERR_NONE : ERR_SAVEFILE;
    free(im.px);
    free(pin);
    free(pout);
    return S_OK;
}

static HRESULT GetThumbnailImage(Snap *s, BSTR in, BSTR out, int cx, int cy, int keep) { return convert(s, in, out, THUMB, cx, cy, keep); }
static HRESULT MakeGrayImage(Snap *s, BSTR in, BSTR out, int gray) { return convert(s, in, out, GRAY, gray, 0, 0); }
static HRESULT ReduceColor(Snap *s, BSTR in, BSTR out, int max) { return convert(s, in, out, REDUCE, max, 0, 0); }

/* ---- COM core ---- */

static HRESULT snapQI(Snap *s, const GUID *iid, void **ppv)
{
    *ppv = NULL;
    if (isguid(iid, &IID_IUnknown) || isguid(iid, &IID_IDispatch) || isguid(iid, &IID_IHtmlSnap)) *ppv = s;
    else if (isguid(iid, &IID_ICPC)) *ppv = &s->cpcVtbl;
    else return E_NOINTERFACE;
    s->refs++;
    return S_OK;
}

static uint32_t snapAddRef(Snap *s) { return ++s->refs; }

static uint32_t snapRelease(Snap *s)
{
    uint32_t r = --s->refs;
    if (r) return r;
    for (int i = 0; i < s->nsinks; i++) unkRelease(s->sinks[i].sink);
    for (Cookie *c = s->cookies, *next; c; c = next) {
        next = c->next;
        free(c->host), free(c->name), free(c->value), free(c);
    }
    free(s->sinks), free(s->post), free(s->logon[0]), free(s->logon[1]), free(s->logon[2]);
    free(s->page), free(s->url), free(s->img.px), free(s);
    return 0;
}

static HRESULT cpcQI(void *p, const GUID *iid, void **ppv) { return snapQI(FROM(p, cpcVtbl), iid, ppv); }
static uint32_t cpcAddRef(void *p) { return snapAddRef(FROM(p, cpcVtbl)); }
static uint32_t cpcRelease(void *p) { return snapRelease(FROM(p, cpcVtbl)); }

static HRESULT FindConnectionPoint(void *p, const GUID *iid, void **ppcp)
{
    Snap *s = FROM(p, cpcVtbl);
    *ppcp = NULL;
    if (!isguid(iid, &IID_Events)) return CONNECT_E_NOCONNECTION;
    s->refs++;
    *ppcp = &s->cpVtbl;
    return S_OK;
}

static HRESULT cpQI(void *p, const GUID *iid, void **ppv)
{
    *ppv = NULL;
    if (!isguid(iid, &IID_IUnknown) && !isguid(iid, &IID_ICP)) return E_NOINTERFACE;
    FROM(p, cpVtbl)->refs++;
    *ppv = p;
    return S_OK;
}
static uint32_t cpAddRef(void *p) { return snapAddRef(FROM(p, cpVtbl)); }
static uint32_t cpRelease(void *p) { return snapRelease(FROM(p, cpVtbl)); }

static HRESULT Advise(void *p, void *unk, uint32_t *cookie)
{
    Snap *s = FROM(p, cpVtbl);
    void *sink;
    HRESULT hr = unkQI(unk, &IID_Events, &sink);
    if (hr) return hr;
    s->sinks = realloc(s->sinks, (s->nsinks + 1) * sizeof *s->sinks);
    s->sinks[s->nsinks++] = (Sink){*cookie = ++s->nextCookie, sink};
    return S_OK;
}

static HRESULT Unadvise(void *p, uint32_t cookie)
{
    Snap *s = FROM(p, cpVtbl);
    for (int i = 0; i < s->nsinks; i++) {
        if (s->sinks[i].cookie != cookie) continue;
        unkRelease(s->sinks[i].sink);
        memmove(s->sinks + i, s->sinks + i + 1, (--s->nsinks - i) * sizeof *s->sinks);
        return S_OK;
    }
    return CONNECT_E_NOCONNECTION;
}

static void *cpcVtbl[] = {cpcQI, cpcAddRef, cpcRelease, notimpl, FindConnectionPoint};
static void *cpVtbl[] = {cpQI, cpAddRef, cpRelease, notimpl, notimpl, Advise, Unadvise, notimpl};

/* IUnknown, IDispatch, then IHtmlSnap in declaration order (DispId 1 to 19, then 21 to 48). */
static void *snapVtbl[] = {
    snapQI, snapAddRef, snapRelease, notimpl, notimpl, notimpl, notimpl,
    SnapUrl, GetThumbnailImage, SetCode, SetAsync, SetTimeOut, SetDelayTime, WaitUntilDone,
    EnableActiveX, EnableJava, EnableScript, GetLinks, GetTitle, GetSource, GetPageRank,
    SetSnapDimension, SetJPEGQuality, SnapHtmlString, GetFrames, GetBitmapHandle,
    GetImageWidth, GetImageHeight, SetClipRect, SaveImage, GetText, SetPostData, GetCookie,
    SetCookie, GetCookie2, GetHtmlDocument, ReSnap, EnableSnapDimensionAsImageSize, MakeGrayImage,
    Clear, GetErrorCode, SetTIFFEncoder, SetThreshold, ReduceColor, SetForceSnap, SetDither,
    SaveWebPageToMHT, SetZoom, GetImageBytes, GetThumbImageBytes, GetFramesEx,
    GetFrameHtmlDocument, SetDPI, SetLogonUser,
};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t ctx, const GUID *iid, void **ppv)
{
    *ppv = NULL;
    if (!isguid(clsid, &CLSID_HtmlSnap)) return REGDB_E_CLASSNOTREG;
    Snap *s = calloc(1, sizeof *s);
    s->vtbl = snapVtbl;
    s->cpcVtbl = cpcVtbl;
    s->cpVtbl = cpVtbl;
    s->refs = 1;
    s->cx = 1024;
    s->cy = 768;
    s->quality = 75;
    s->threshold = 128;
    HRESULT hr = snapQI(s, iid, ppv);
    snapRelease(s);
    return hr;
}
