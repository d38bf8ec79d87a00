/* Stand-in for the three user32.dll entries PinEntryForm calls when it is shown
 * (FindWindow, ShowWindowAsync, SetForegroundWindow), which Mono does not provide on Linux.
 * They do the same on the X display the form runs on, through libX11 loaded at run time:
 * find the window by its title, map it and raise it above the others. */
#include <dlfcn.h>
#include <string.h>
#include <stdlib.h>

typedef unsigned long XWindow;
static void *x11;
static void *display;
static void *(*pXOpenDisplay)(const char *);
static XWindow (*pXDefaultRootWindow)(void *);
static int (*pXQueryTree)(void *, XWindow, XWindow *, XWindow *, XWindow **, unsigned int *);
static int (*pXFetchName)(void *, XWindow, char **);
static int (*pXFree)(void *);
static int (*pXMapWindow)(void *, XWindow);
static int (*pXRaiseWindow)(void *, XWindow);
static int (*pXFlush)(void *);

static int OpenX(void)
{
    if (display != NULL)
        return 1;
    if (x11 == NULL && (x11 = dlopen("libX11.so.6", RTLD_NOW)) == NULL)
        return 0;
    pXOpenDisplay = dlsym(x11, "XOpenDisplay");
    pXDefaultRootWindow = dlsym(x11, "XDefaultRootWindow");
    pXQueryTree = dlsym(x11, "XQueryTree");
    pXFetchName = dlsym(x11, "XFetchName");
    pXFree = dlsym(x11, "XFree");
    pXMapWindow = dlsym(x11, "XMapWindow");
    pXRaiseWindow = dlsym(x11, "XRaiseWindow");
    pXFlush = dlsym(x11, "XFlush");
    if (pXOpenDisplay == NULL || pXRaiseWindow == NULL || pXFlush == NULL)
        return 0;
    display = pXOpenDisplay(NULL);
    return display != NULL;
}

static XWindow FindIn(XWindow parent, const char *title)
{
    XWindow root, up, *children = NULL, found = 0;
    unsigned int count = 0, i;
    char *name = NULL;
    if (pXFetchName(display, parent, &name) && name != NULL)
    {
        int same = strcmp(name, title) == 0;
        pXFree(name);
        if (same)
            return parent;
    }
    if (!pXQueryTree(display, parent, &root, &up, &children, &count))
        return 0;
    for (i = 0; i < count && found == 0; i++)
        found = FindIn(children[i], title);
    if (children != NULL)
        pXFree(children);
    return found;
}

void *FindWindow(const char *className, const char *windowName)
{
    if (windowName == NULL || !OpenX())
        return NULL;
    return (void *)FindIn(pXDefaultRootWindow(display), windowName);
}

int ShowWindowAsync(void *hWnd, int cmdShow)
{
    if (hWnd == NULL || !OpenX())
        return 0;
    if (cmdShow != 0)
        pXMapWindow(display, (XWindow)hWnd);
    pXFlush(display);
    return 1;
}

int SetForegroundWindow(void *hWnd)
{
    if (hWnd == NULL || !OpenX())
        return 0;
    pXRaiseWindow(display, (XWindow)hWnd);
    pXFlush(display);
    return 1;
}
