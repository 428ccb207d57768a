/* Stand-in for Windows' user32.dll, the host WindowRescue runs on: not Windows, only the 15 calls that
 * NativeMethods declares, answered from a desktop file. Built as libuser32.dll.so, which Mono loads for
 * "user32.dll". The file named by USER32_DESKTOP is read anew on each EnumDisplayMonitors; a line is
 *   monitor LEFT TOP RIGHT BOTTOM WLEFT WTOP WRIGHT WBOTTOM [primary]
 *   window LEFT TOP RIGHT BOTTOM PID FLAGS TITLE...   (FLAGS: - or h hidden, i minimized, z maximized,
 *                                                      o owned by the window before, t tool window)
 * and a line starting with # is a comment. SetWindowPos and ShowWindow change the windows in memory
 * and print what they did. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_MONITORS 16
#define MAX_WINDOWS 256
#define MAX_TITLE 256
#define MONITOR_BASE 0x10
#define WINDOW_BASE 0x1000

typedef struct { int left, top, right, bottom; } Rect;
typedef struct { uint32_t cbSize; Rect monitor, work; uint32_t flags; } MonitorInfo;
typedef struct { Rect full, work; int primary; } Monitor;
typedef struct { Rect rect; uint32_t pid; char flags[8]; intptr_t owner; uint16_t title[MAX_TITLE]; int titleLength; } Window;

static Monitor monitors[MAX_MONITORS];
static Window windows[MAX_WINDOWS];
static int monitorCount, windowCount;

static void load_desktop(void)
{
    monitorCount = windowCount = 0;
    const char *path = getenv("USER32_DESKTOP");
    FILE *file = path ? fopen(path, "r") : NULL;
    if (!file) return;
    iconv_t toUtf16 = iconv_open("UTF-16LE", "UTF-8");
    char line[1024];
    while (fgets(line, sizeof line, file)) {
        line[strcspn(line, "\r\n")] = '\0';
        Monitor m;
        Window w = {0};
        int rest = 0;
        if (line[0] == '#') continue;
        if (monitorCount < MAX_MONITORS && sscanf(line, "monitor %d %d %d %d %d %d %d %d %n",
                &m.full.left, &m.full.top, &m.full.right, &m.full.bottom,
                &m.work.left, &m.work.top, &m.work.right, &m.work.bottom, &rest) == 8) {
            m.primary = strncmp(line + rest, "primary", 7) == 0;
            monitors[monitorCount++] = m;
        } else if (windowCount < MAX_WINDOWS && sscanf(line, "window %d %d %d %d %u %7s %n",
                &w.rect.left, &w.rect.top, &w.rect.right, &w.rect.bottom, &w.pid, w.flags, &rest) == 6) {
            if (strchr(w.flags, 'o') && windowCount > 0) w.owner = WINDOW_BASE + windowCount - 1;
            char *in = line + rest, *out = (char *)w.title;
            size_t inLeft = strlen(in), outLeft = sizeof w.title - sizeof w.title[0];
            iconv(toUtf16, &in, &inLeft, &out, &outLeft);
            w.titleLength = (int)((out - (char *)w.title) / 2);
            windows[windowCount++] = w;
        }
    }
    iconv_close(toUtf16);
    fclose(file);
}

static Window *window_of(intptr_t hWnd)
{
    intptr_t i = hWnd - WINDOW_BASE;
    return i >= 0 && i < windowCount ? &windows[i] : NULL;
}

static int has_flag(intptr_t hWnd, char flag)
{
    Window *w = window_of(hWnd);
    return w && strchr(w->flags, flag) != NULL;
}

int EnumWindows(int (*callback)(intptr_t, intptr_t), intptr_t lParam)
{
    for (int i = 0; i < windowCount && callback(WINDOW_BASE + i, lParam); i++) {}
    return 1;
}

int IsWindowVisible(intptr_t hWnd) { return window_of(hWnd) && !has_flag(hWnd, 'h'); }
int IsIconic(intptr_t hWnd) { return has_flag(hWnd, 'i'); }
int IsZoomed(intptr_t hWnd) { return has_flag(hWnd, 'z'); }

intptr_t GetWindow(intptr_t hWnd, uint32_t cmd)
{
    Window *w = window_of(hWnd);
    return w && cmd == 4 /* GW_OWNER */ ? w->owner : 0;
}

int GetWindowLong(intptr_t hWnd, int index)
{
    return index == -20 /* GWL_EXSTYLE */ && has_flag(hWnd, 't') ? 0x80 /* WS_EX_TOOLWINDOW */ : 0;
}

int GetWindowRect(intptr_t hWnd, Rect *rect)
{
    Window *w = window_of(hWnd);
    if (!w) return 0;
    *rect = w->rect;
    return 1;
}

int GetWindowText(intptr_t hWnd, uint16_t *text, int maxCount)
{
    Window *w = window_of(hWnd);
    if (!w || maxCount <= 0) return 0;
    int count = w->titleLength < maxCount - 1 ? w->titleLength : maxCount - 1;
    memcpy(text, w->title, count * sizeof text[0]);
    text[count] = 0;
    return count;
}

int GetWindowTextLength(intptr_t hWnd)
{
    Window *w = window_of(hWnd);
    return w ? w->titleLength : 0;
}

int SetWindowPos(intptr_t hWnd, intptr_t insertAfter, int x, int y, int cx, int cy, uint32_t flags)
{
    Window *w = window_of(hWnd);
    if (!w) return 0;
    w->rect = (Rect){x, y, x + cx, y + cy};
    printf("SetWindowPos %ld %d %d %d %d\n", (long)hWnd, x, y, cx, cy);
    fflush(stdout);
    return 1;
}

int ShowWindow(intptr_t hWnd, int cmd)
{
    Window *w = window_of(hWnd);
    if (!w) return 0;
    char *maximized = strchr(w->flags, 'z');
    if (cmd == 9 /* SW_RESTORE */ && maximized) *maximized = '-';
    printf("ShowWindow %ld %d\n", (long)hWnd, cmd);
    fflush(stdout);
    return 1;
}

int EnumDisplayMonitors(intptr_t hdc, intptr_t clip, int (*callback)(intptr_t, intptr_t, Rect *, intptr_t), intptr_t data)
{
    load_desktop();
    for (int i = 0; i < monitorCount && callback(MONITOR_BASE + i, 0, &monitors[i].full, data); i++) {}
    return 1;
}

/* How well a window's rect fits a monitor's: the area they share, else minus the squared gap between them. */
static long long fit(Rect w, Rect m)
{
    long long width = (long long)(w.right < m.right ? w.right : m.right) - (w.left > m.left ? w.left : m.left);
    long long height = (long long)(w.bottom < m.bottom ? w.bottom : m.bottom) - (w.top > m.top ? w.top : m.top);
    if (width > 0 && height > 0) return width * height;
    long long gapX = width < 0 ? -width : 0, gapY = height < 0 ? -height : 0;
    return -(gapX * gapX + gapY * gapY);
}

intptr_t MonitorFromWindow(intptr_t hWnd, uint32_t flags)
{
    Window *w = window_of(hWnd);
    int best = -1;
    for (int i = 0; w && i < monitorCount; i++)
        if (best < 0 || fit(w->rect, monitors[i].full) > fit(w->rect, monitors[best].full)) best = i;
    return best < 0 ? 0 : MONITOR_BASE + best;
}

int GetMonitorInfo(intptr_t hMonitor, MonitorInfo *info)
{
    intptr_t i = hMonitor - MONITOR_BASE;
    if (i < 0 || i >= monitorCount) return 0;
    info->monitor = monitors[i].full;
    info->work = monitors[i].work;
    info->flags = monitors[i].primary ? 1 /* MONITORINFOF_PRIMARY */ : 0;
    return 1;
}

uint32_t GetWindowThreadProcessId(intptr_t hWnd, uint32_t *processId)
{
    Window *w = window_of(hWnd);
    *processId = w ? w->pid : 0;
    return w ? 1 : 0;
}
