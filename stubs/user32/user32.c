/* Stand-in for the two calls the program makes into Windows' user32.dll, over X11. Mono loads
   it as libuser32.so for "user32.dll". A window handle is an X11 window id. */
#include <X11/Xlib.h>
#include <string.h>

typedef struct { int Left, Top, Right, Bottom; } RECT;

static Display *display;

static Display *open_display(void)
{
    if (!display) display = XOpenDisplay(NULL);
    return display;
}

/* Looks at the windows depth levels below w: top-level windows are the root's children, or its
   grandchildren under a window manager that frames them. */
static Window find_by_title(Display *d, Window w, const char *title, int depth)
{
    Window root, parent, *children, found = 0;
    unsigned int count, i;
    char *name = NULL;

    if (depth == 0) {
        if (XFetchName(d, w, &name) && name) {
            found = strcmp(name, title) == 0 ? w : 0;
            XFree(name);
        }
        return found;
    }
    if (!XQueryTree(d, w, &root, &parent, &children, &count)) return 0;
    for (i = 0; i < count && !found; i++) found = find_by_title(d, children[i], title, depth - 1);
    if (children) XFree(children);
    return found;
}

/* FindWindow(className, windowName): the first top-level window whose title is windowName, or 0. */
void *FindWindow(const char *className, const char *windowName)
{
    Display *d = open_display();
    Window found = 0;
    int depth;

    if (!d || !windowName) return 0;
    for (depth = 1; depth <= 2 && !found; depth++)
        found = find_by_title(d, DefaultRootWindow(d), windowName, depth);
    return (void *)found;
}

/* GetWindowRect(hWnd, out rect): the window's bounds in screen coordinates; 0 on failure. */
int GetWindowRect(void *hWnd, RECT *rect)
{
    Display *d = open_display();
    XWindowAttributes attributes;
    Window child;
    int x, y;

    if (!d || !XGetWindowAttributes(d, (Window)hWnd, &attributes)) return 0;
    XTranslateCoordinates(d, (Window)hWnd, attributes.root, 0, 0, &x, &y, &child);
    rect->Left = x;
    rect->Top = y;
    rect->Right = x + attributes.width;
    rect->Bottom = y + attributes.height;
    return 1;
}
