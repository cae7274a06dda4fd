/*
 * Stand-in for Windows' gdi32 GetDeviceCaps, which Mono lacks (its own map sends gdi32 to
 * libgdiplus, which has no such entry); braleLix.dll.config maps gdi32.dll here.
 * Under Mono a printer HDC is the libgdiplus graphics drawing on a cairo PostScript page:
 * the page size is that page's clip, in points, and a device unit is one dot at the graphics'
 * resolution. A PostScript page has no hard margins, so the printable area is the whole page.
 */
typedef struct _cairo cairo_t;
extern void cairo_clip_extents(cairo_t *ct, double *x1, double *y1, double *x2, double *y2);
extern void cairo_user_to_device_distance(cairo_t *ct, double *dx, double *dy);
extern int GdipGetDC(void *graphics, void **hdc);
extern int GdipReleaseDC(void *graphics, void *hdc);
extern int GdipGetDpiX(void *graphics, float *dpi);
extern int GdipGetDpiY(void *graphics, float *dpi);

enum { HORZRES = 8, VERTRES = 10, PHYSICALWIDTH = 110, PHYSICALHEIGHT = 111,
       PHYSICALOFFSETX = 112, PHYSICALOFFSETY = 113 };

int GetDeviceCaps(void *hdc, int index)
{
    /* libgdiplus's graphics holds its cairo context right after the backend kind. */
    cairo_t *ct = *(cairo_t **)((char *)hdc + sizeof(void *));
    double x1, y1, x2, y2, width, height;
    float dpiX = 0, dpiY = 0;
    void *again;

    if (index == PHYSICALOFFSETX || index == PHYSICALOFFSETY)
        return 0;
    cairo_clip_extents(ct, &x1, &y1, &x2, &y2);
    width = x2 - x1;
    height = y2 - y1;
    cairo_user_to_device_distance(ct, &width, &height);
    /* While the HDC is out the graphics answers nothing: give it back, ask, and take it again. */
    GdipReleaseDC(hdc, hdc);
    GdipGetDpiX(hdc, &dpiX);
    GdipGetDpiY(hdc, &dpiY);
    GdipGetDC(hdc, &again);
    switch (index) {
    case HORZRES: case PHYSICALWIDTH: return (int)(width * dpiX / 72 + 0.5);
    case VERTRES: case PHYSICALHEIGHT: return (int)(height * dpiY / 72 + 0.5);
    }
    return 0;
}
