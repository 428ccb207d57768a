/*
 * Declares the user32 entry points and constants used to enumerate top-level windows and display
 * monitors, filter windows by visibility, owner and extended style, and restore and reposition
 * them. RecallEngine calls these directly, and nothing here holds state.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace WindowRescue;
internal static class NativeMethods
{
    /// <summary>
    /// Combined as SetWindowPos flags so a moved window keeps its z-order and is not activated.
    /// </summary>
    public const int SWP_NOZORDER = 0x0004;
    public const int SWP_NOACTIVATE = 0x0010;
    /// <summary>
    /// ShowWindow command that returns a maximized window to normal size before it is sized into a
    /// grid cell.
    /// </summary>
    public const int SW_RESTORE = 9;
    public const int GW_OWNER = 4;
    /// <summary>
    /// Negative index that makes GetWindowLong read extended styles, which are tested against
    /// WS_EX_TOOLWINDOW to skip tool windows.
    /// </summary>
    public const int GWL_EXSTYLE = -20;
    public const int WS_EX_TOOLWINDOW = 0x00000080;
    /// <summary>
    /// Makes MonitorFromWindow return the closest monitor instead of none when a window lies
    /// outside every display.
    /// </summary>
    public const uint MONITOR_DEFAULTTONEAREST = 2;
    /// <summary>
    /// Bit in MONITORINFO.dwFlags that marks the primary display.
    /// </summary>
    public const uint MONITORINFOF_PRIMARY = 1;

    /// <summary>
    /// Both callbacks return true to continue enumeration and false to stop it.
    /// </summary>
    public delegate bool EnumWindowsProc(nint hWnd, nint lParam);
    public delegate bool MonitorEnumProc(nint hMonitor, nint hdcMonitor, ref RECT lprcMonitor, nint lParam);

    [DllImport("user32.dll")]
    public static extern bool EnumWindows(EnumWindowsProc callback, nint lParam);

    [DllImport("user32.dll")]
    public static extern bool IsWindowVisible(nint hWnd);

    [DllImport("user32.dll")]
    public static extern bool IsIconic(nint hWnd);

    [DllImport("user32.dll")]
    public static extern bool IsZoomed(nint hWnd);

    [DllImport("user32.dll")]
    public static extern nint GetWindow(nint hWnd, uint uCmd);

    [DllImport("user32.dll")]
    public static extern int GetWindowLong(nint hWnd, int nIndex);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool GetWindowRect(nint hWnd, out RECT rect);

    /// <summary>
    /// Copies at most maxCount characters including the terminating null, so callers size the
    /// buffer as length plus one.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern int GetWindowText(nint hWnd, StringBuilder text, int maxCount);

    [DllImport("user32.dll")]
    public static extern int GetWindowTextLength(nint hWnd);

    [DllImport("user32.dll")]
    public static extern bool SetWindowPos(
        nint hWnd,
        nint hWndInsertAfter,
        int X,
        int Y,
        int cx,
        int cy,
        uint uFlags);

    [DllImport("user32.dll")]
    public static extern bool ShowWindow(nint hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    public static extern bool EnumDisplayMonitors(
        nint hdc,
        nint lprcClip,
        MonitorEnumProc lpfnEnum,
        nint dwData);

    [DllImport("user32.dll")]
    public static extern nint MonitorFromWindow(nint hwnd, uint dwFlags);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern bool GetMonitorInfo(nint hMonitor, ref MONITORINFO lpmi);

    /// <summary>
    /// Only the out process id is used by callers; the returned thread id is ignored.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    public static extern uint GetWindowThreadProcessId(nint hWnd, out uint lpdwProcessId);
}
