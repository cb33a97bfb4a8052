/* Stand-in for kernel32.dll (Windows): GetConsoleWindow, which the desktop's USB program (005) calls to hide its console
   window. A console here is a terminal, not a window: like Windows for a process without a console window, it returns NULL. */
void *GetConsoleWindow(void)
{
    return 0;
}
