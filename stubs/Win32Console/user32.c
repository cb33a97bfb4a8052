/* Stand-in for user32.dll (Windows): ShowWindow, which the desktop's USB program (005) calls to hide its console window.
   There are no windows here: like Windows for a handle that is no window, nothing is shown or hidden and it returns FALSE. */
int ShowWindow(void *window, int command)
{
    return 0;
}
