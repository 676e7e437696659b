/* Stand-in for the Windows API the forms P/Invoke (gdi32: CreateRoundRectRgn, DeleteObject;
 * user32: ReleaseCapture, SendMessage; dwmapi: DwmExtendFrameIntoClientArea, DwmSetWindowAttribute,
 * DwmIsCompositionEnabled), mapped in under Mono only (app.config dllmap -> libwinapi.so).
 * Under Mono Region.FromHrgn(h) calls libgdiplus GdipCreateRegionHrgn, which CLONES the GpRegion h:
 * so the "HRGN" made here is a libgdiplus GpRegion and DeleteObject frees it with GdipDeleteRegion.
 * Also vlc_log_set_fwd, put in place of libvlc_log_set by LibVLCSharp.dll.config (see there). */
#include <dlfcn.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

typedef struct { int X, Y, Width, Height; } GpRectI;
typedef int (*CreatePathFn)(int fillMode, void **path);
typedef int (*AddArcFn)(void *path, float x, float y, float w, float h, float start, float sweep);
typedef int (*PathFn)(void *path);
typedef int (*RegionPathFn)(void *path, void **region);
typedef int (*RegionRectFn)(const GpRectI *rect, void **region);
typedef int (*DeleteRegionFn)(void *region);

static void *gdip(const char *name)
{
    static void *lib;
    if (!lib) lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
    if (!lib) lib = dlopen("libgdiplus.so", RTLD_LAZY);
    return lib ? dlsym(lib, name) : NULL;
}

/* Retângulo [l,r) x [t,b) com cantos de elipse w x h, como o GDI */
void *CreateRoundRectRgn(int l, int t, int r, int b, int w, int h)
{
    void *path = NULL, *region = NULL;
    if (r < l) { int s = l; l = r; r = s; }
    if (b < t) { int s = t; t = b; b = s; }
    if (w > r - l) w = r - l;
    if (h > b - t) h = b - t;
    if (w <= 1 || h <= 1) {
        GpRectI rc = { l, t, r - l, b - t };
        RegionRectFn rect = (RegionRectFn)gdip("GdipCreateRegionRectI");
        return rect && rect(&rc, &region) == 0 ? region : NULL;
    }
    CreatePathFn create = (CreatePathFn)gdip("GdipCreatePath");
    AddArcFn arc = (AddArcFn)gdip("GdipAddPathArc");
    PathFn close = (PathFn)gdip("GdipClosePathFigure"), del = (PathFn)gdip("GdipDeletePath");
    RegionPathFn fromPath = (RegionPathFn)gdip("GdipCreateRegionPath");
    if (!create || !arc || !close || !del || !fromPath || create(0, &path) != 0) return NULL;
    arc(path, l, t, w, h, 180, 90);
    arc(path, r - w, t, w, h, 270, 90);
    arc(path, r - w, b - h, w, h, 0, 90);
    arc(path, l, b - h, w, h, 90, 90);
    close(path);
    if (fromPath(path, &region) != 0) region = NULL;
    del(path);
    return region;
}

/* Só regiões saem daqui, então só regiões entram */
int DeleteObject(void *obj)
{
    DeleteRegionFn del = (DeleteRegionFn)gdip("GdipDeleteRegion");
    return obj && del && del(obj) == 0;
}

/* O driver X11 do Mono cuida da captura e do arraste: nada a fazer */
int ReleaseCapture(void) { return 1; }
intptr_t SendMessage(void *hwnd, int msg, intptr_t wparam, intptr_t lparam) { return 0; }

/* Sem compositor DWM: S_OK e "composição desligada" (o form usa então CS_DROPSHADOW) */
int DwmExtendFrameIntoClientArea(void *hwnd, const void *margins) { return 0; }
int DwmSetWindowAttribute(void *hwnd, unsigned attr, const void *value, unsigned size) { return 0; }
int DwmIsCompositionEnabled(int *enabled) { if (enabled) *enabled = 0; return 0; }

/* LibVLCSharp (LibVLC.Log) formata as mensagens do libvlc copiando o va_list com o layout do x86-64;
 * no aarch64 o va_list é outro e o Mono cai. Aqui o libvlc_log_set real recebe log_fwd, que formata
 * a mensagem em C e a entrega ao callback gerenciado como um formato sem argumentos ('%' dobrado). */
typedef void (*log_cb)(void *data, int level, const void *ctx, const char *fmt, va_list args);
typedef void (*log_set_fn)(void *instance, log_cb cb, void *data);
struct log_hook { void *instance; log_cb cb; void *data; struct log_hook *next; };
static struct log_hook *hooks;

static void log_fwd(void *data, int level, const void *ctx, const char *fmt, va_list args)
{
    struct log_hook *h = data;
    char msg[1024], esc[2048];
    size_t j = 0;
    va_list copy;
    va_copy(copy, args);
    vsnprintf(msg, sizeof msg, fmt, copy);
    va_end(copy);
    for (const char *p = msg; *p && j < sizeof esc - 2; p++) {
        if (*p == '%') esc[j++] = '%';
        esc[j++] = *p;
    }
    esc[j] = 0;
    h->cb(h->data, level, ctx, esc, args);
}

void vlc_log_set_fwd(void *instance, log_cb cb, void *data)
{
    static log_set_fn real;
    struct log_hook *h = hooks;
    if (!real) {
        void *vlc = dlopen("libvlc.so.5", RTLD_LAZY);
        real = vlc ? (log_set_fn)dlsym(vlc, "libvlc_log_set") : NULL;
        if (!real) return;
    }
    while (h && h->instance != instance) h = h->next;
    if (!h) {
        if (!(h = calloc(1, sizeof *h))) return;
        h->instance = instance;
        h->next = hooks;
        hooks = h;
    }
    h->cb = cb;
    h->data = data;
    real(instance, log_fwd, h);
}
