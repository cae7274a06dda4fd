/*
 * Stand-in for Windows' user32 GetDesktopWindow, which Mono lacks; braleLix.dll.config maps
 * user32.dll here. Mono's Windows Forms has no desktop window of its own, so the desktop is
 * the null handle: a dialog given it as owner opens with no owner window.
 */
void *GetDesktopWindow(void)
{
    return 0;
}
