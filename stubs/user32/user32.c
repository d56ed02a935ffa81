/*
 * Stand-in for the Windows window manager calls (user32.dll) that ScannerUIEnabler imports, answered
 * from the X server named by DISPLAY through Xlib. Only the calls that the title-file path and
 * getTopWindow make are here. A window handle is the X window id; BOOL is int.
 */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <stdint.h>
#include <string.h>

typedef int (*EnumDelegate)(Window hWnd, int lParam);

static Display *dpy;
static int x_error;
static XErrorHandler previous_handler;

/* Errors on this connection (a window closed meanwhile, say) only mark the call as failed;
   errors on other connections of the process go to the handler that was there before. */
static int on_error(Display *d, XErrorEvent *e)
{
    if (d == dpy) {
        x_error = 1;
        return 0;
    }
    return previous_handler ? previous_handler(d, e) : 0;
}

static Display *display(void)
{
    if (!dpy && (dpy = XOpenDisplay(NULL)))
        previous_handler = XSetErrorHandler(on_error);
    return dpy;
}

static unsigned char *property(Window w, const char *name, Atom type, unsigned long *count)
{
    Atom actual;
    int format;
    unsigned long after;
    unsigned char *data = NULL;
    if (XGetWindowProperty(dpy, w, XInternAtom(dpy, name, False), 0, 1024, False, type,
                           &actual, &format, count, &after, &data) != Success || actual != type) {
        if (data)
            XFree(data);
        return NULL;
    }
    return data;
}

/* The window's name, UTF-8 from _NET_WM_NAME, else WM_NAME; free it with XFree. */
static char *window_name(Window w)
{
    unsigned long count;
    char *name = (char *)property(w, "_NET_WM_NAME", XInternAtom(dpy, "UTF8_STRING", False), &count);
    if (!name && !XFetchName(dpy, w, &name))
        name = NULL;
    return name;
}

static int raise_window(Window w)
{
    x_error = 0;
    XRaiseWindow(dpy, w);
    XSync(dpy, False);
    return !x_error;
}

static int viewable(Window w)
{
    XWindowAttributes attributes;
    x_error = 0;
    return XGetWindowAttributes(dpy, w, &attributes) && !x_error && attributes.map_state == IsViewable;
}

int EnumDesktopWindows(void *hDesktop, EnumDelegate lpEnumCallbackFunction, intptr_t lParam)
{
    Window root, parent, *children;
    unsigned int count, i;
    if (!display() || !XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &children, &count))
        return 0;
    for (i = 0; i < count; i++)
        if (!lpEnumCallbackFunction(children[i], (int)lParam))
            break;
    if (children)
        XFree(children);
    return 1;
}

int GetWindowText(Window hWnd, char *lpString, int nMaxCount)
{
    char *name;
    int length = 0;
    if (nMaxCount <= 0 || !display())
        return 0;
    if ((name = window_name(hWnd))) {
        length = strlen(name);
        if (length > nMaxCount - 1)
            length = nMaxCount - 1;
        memcpy(lpString, name, length);
        XFree(name);
    }
    lpString[length] = 0;
    return length;
}

int GetWindowTextLength(Window hWnd)
{
    char *name;
    int length = 0;
    if (display() && (name = window_name(hWnd))) {
        length = strlen(name);
        XFree(name);
    }
    return length;
}

int IsWindowVisible(Window hWnd)
{
    return display() && viewable(hWnd);
}

int IsIconic(Window hWnd)
{
    unsigned long count;
    Atom wm_state;
    unsigned char *state;
    int iconic;
    if (!display())
        return 0;
    wm_state = XInternAtom(dpy, "WM_STATE", False);
    if (!(state = property(hWnd, "WM_STATE", wm_state, &count)))
        return 0;
    iconic = count > 0 && ((long *)state)[0] == IconicState;
    XFree(state);
    return iconic;
}

int ShowWindow(Window hWnd, int nCmdShow)
{
    if (!display())
        return 0;
    XMapRaised(dpy, hWnd);
    XSync(dpy, False);
    return 1;
}

int ShowWindowAsync(Window hWnd, int nCmdShow)
{
    return ShowWindow(hWnd, nCmdShow);
}

int SetForegroundWindow(Window hWnd)
{
    if (!display() || !raise_window(hWnd) || !viewable(hWnd))
        return 0;
    XSetInputFocus(dpy, hWnd, RevertToParent, CurrentTime);
    XSync(dpy, False);
    return !x_error;
}

void SwitchToThisWindow(Window hWnd, int fAltTab)
{
    SetForegroundWindow(hWnd);
}

int BringWindowToTop(Window hWnd)
{
    return display() && raise_window(hWnd);
}

int SetWindowPos(Window hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags)
{
    return BringWindowToTop(hWnd);
}

/* The top-level window (a child of the root) that holds the input focus, else 0. */
Window GetForegroundWindow(void)
{
    Window focus, root, parent, *children;
    unsigned int count;
    int revert;
    if (!display())
        return 0;
    XGetInputFocus(dpy, &focus, &revert);
    if (focus == None || focus == PointerRoot)
        return 0;
    while (XQueryTree(dpy, focus, &root, &parent, &children, &count)) {
        if (children)
            XFree(children);
        if (parent == root || parent == None)
            return focus;
        focus = parent;
    }
    return 0;
}

int GetWindowThreadProcessId(Window hWnd, int lpdwProcessId)
{
    unsigned long count;
    unsigned char *pid;
    int id = 0;
    if (display() && (pid = property(hWnd, "_NET_WM_PID", XA_CARDINAL, &count))) {
        if (count > 0)
            id = (int)((long *)pid)[0];
        XFree(pid);
    }
    return id;
}

/* X has no input queues to join. */
int AttachThreadInput(int idAttach, int idAttachTo, int fAttach)
{
    return 1;
}
