/*
 * Moves qualifying top-level windows that sit on a non-primary monitor into the primary monitor's
 * work area, tiled in a grid. RecallAllToPrimary enumerates monitors and picks the primary. It
 * then gathers candidates through EnumWindows and TryEvaluateWindow, builds a GridLayout sized for
 * their count, and places window i into cell i. It returns how many windows it placed and their
 * titles for reporting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
namespace WindowRescue;
internal static class RecallEngine
{
    public readonly record struct RecallResult(
        int WindowsMoved,
        IReadOnlyList<string> MovedTitles);

    public static RecallResult RecallAllToPrimary()
    {
        List<MonitorInfoResult> monitors = GetMonitors();
        // With no monitor data there is no target area, so nothing moves.
        if (monitors.Count == 0)
            return new RecallResult(0, Array.Empty<string>());

        // Falls back to the first enumerated monitor if none carries the primary flag.
        MonitorInfoResult primary = monitors.FirstOrDefault(m => m.IsPrimary)
                                    ?? monitors[0];

        List<CandidateWindow> movable = FindOffPrimaryWindows(primary);
        GridLayout grid = GridLayout.For(movable.Count, primary.Work);

        List<string> movedTitles = new List<string>();
        for (int i = 0; i < movable.Count; i++)
        {
            CandidateWindow candidate = movable[i];
            // A title is recorded for every placement attempt, whatever SetWindowPos returns.
            MoveIntoCell(candidate, grid.CellFor(i));
            movedTitles.Add(candidate.Title);
        }

        return new RecallResult(movedTitles.Count, movedTitles);
    }

    private static List<CandidateWindow> FindOffPrimaryWindows(MonitorInfoResult primary)
    {
        List<CandidateWindow> candidates = new List<CandidateWindow>();
        NativeMethods.EnumWindows((nint hWnd, nint _) =>
        {
            if (TryEvaluateWindow(hWnd, primary, out CandidateWindow candidate))
                candidates.Add(candidate);
            // Returning true lets EnumWindows visit every top-level window, and a candidate is
            // added only when the filter passes.
            return true;
        }, IntPtr.Zero);
        return candidates;
    }

    private static bool TryEvaluateWindow(nint hWnd, MonitorInfoResult primary, out CandidateWindow candidate)
    {
        // Set so the out parameter is assigned on every early false return.
        candidate = null!;

        // Only visible, non-minimized, unowned, non-tool windows with a non-blank title and a
        // readable rectangle qualify.
        if (!NativeMethods.IsWindowVisible(hWnd)) return false;
        if (NativeMethods.IsIconic(hWnd)) return false;
        if (NativeMethods.GetWindow(hWnd, NativeMethods.GW_OWNER) != IntPtr.Zero) return false;
        if ((NativeMethods.GetWindowLong(hWnd, NativeMethods.GWL_EXSTYLE) & NativeMethods.WS_EX_TOOLWINDOW) != 0) return false;

        int titleLength = NativeMethods.GetWindowTextLength(hWnd);
        if (titleLength == 0) return false;

        // Length plus one leaves room for the terminating null that GetWindowText writes.
        StringBuilder titleBuilder = new StringBuilder(titleLength + 1);
        NativeMethods.GetWindowText(hWnd, titleBuilder, titleBuilder.Capacity);
        string title = titleBuilder.ToString();
        if (string.IsNullOrWhiteSpace(title)) return false;

        if (!NativeMethods.GetWindowRect(hWnd, out RECT rect)) return false;

        nint windowMonitor = NativeMethods.MonitorFromWindow(hWnd, NativeMethods.MONITOR_DEFAULTTONEAREST);
        // A window stays put when the monitor MonitorFromWindow returns for it is the primary.
        if (windowMonitor == primary.Handle) return false;

        NativeMethods.GetWindowThreadProcessId(hWnd, out uint processId);
        // Stays "unknown" whenever process lookup throws, since every exception is swallowed.
        string processName = "unknown";
        try
        {
            processName = Process.GetProcessById((int)processId).ProcessName;
        }
        catch
        {
        }

        candidate = new CandidateWindow(
            hWnd,
            title,
            processName,
            rect,
            NativeMethods.IsZoomed(hWnd));
        return true;
    }

    private static List<MonitorInfoResult> GetMonitors()
    {
        List<MonitorInfoResult> results = new List<MonitorInfoResult>();

        NativeMethods.MonitorEnumProc proc = (nint hMonitor, nint _, ref RECT _, nint _) =>
        {
            MONITORINFO info = new MONITORINFO
            {
                cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf<MONITORINFO>()
            };

            if (NativeMethods.GetMonitorInfo(hMonitor, ref info))
            {
                bool isPrimary = (info.dwFlags & NativeMethods.MONITORINFOF_PRIMARY) != 0;
                results.Add(new MonitorInfoResult(hMonitor, info.rcWork, info.rcMonitor, isPrimary));
            }

            return true;
        };

        // A zero hdc and clip rectangle enumerate every display monitor.
        NativeMethods.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, proc, IntPtr.Zero);
        return results;
    }

    private static void MoveIntoCell(CandidateWindow w, GridLayout.Cell cell)
    {
        // Restores first so the new bounds apply to the normal window rather than the maximized
        // state.
        if (w.Maximized)
            NativeMethods.ShowWindow(w.Handle, NativeMethods.SW_RESTORE);

        // Keeps the window's size capped to the cell, and a non-positive dimension takes the full
        // cell. For example, an 800-wide window in a 600 cell becomes 600 wide, while a 400-wide
        // one stays 400.
        int width = w.Rect.Width > 0 ? Math.Min(w.Rect.Width, cell.Width) : cell.Width;
        int height = w.Rect.Height > 0 ? Math.Min(w.Rect.Height, cell.Height) : cell.Height;

        // Centers within the cell: a 400-wide window in a 600 cell is offset by 100.
        int x = cell.X + Math.Max(0, (cell.Width - width) / 2);
        int y = cell.Y + Math.Max(0, (cell.Height - height) / 2);

        NativeMethods.SetWindowPos(
            w.Handle,
            IntPtr.Zero,
            x,
            y,
            width,
            height,
            NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOACTIVATE);
    }

    private readonly struct GridLayout
    {
        private const int Gap = 20;
        private const int MinCellWidth = 300;
        private const int MinCellHeight = 200;

        private readonly int _columns;
        private readonly int _cellWidth;
        private readonly int _cellHeight;
        private readonly RECT _work;

        private GridLayout(int columns, int cellWidth, int cellHeight, RECT work)
        {
            _columns = columns;
            _cellWidth = cellWidth;
            _cellHeight = cellHeight;
            _work = work;
        }

        public static GridLayout For(int windowCount, RECT work)
        {
            // Treats zero windows as one, so the column count and both divisions stay nonzero.
            int count = Math.Max(windowCount, 1);
            // Gives a near-square grid: 5 windows yield ceil(sqrt 5) = 3 columns and ceil(5/3) = 2
            // rows.
            int columns = (int)Math.Ceiling(Math.Sqrt(count));
            int rows = (int)Math.Ceiling((double)count / columns);

            // Gaps surround and separate cells, so there are columns + 1 gaps across. For example,
            // a work area 1920 wide with 3 columns leaves 1920 - 80 = 1840, giving cells 613 wide.
            int availableWidth = work.Width - (Gap * (columns + 1));
            int availableHeight = work.Height - (Gap * (rows + 1));

            // Minimums win on small work areas, so the grid may then extend past the work area.
            int cellWidth = Math.Max(availableWidth / columns, MinCellWidth);
            int cellHeight = Math.Max(availableHeight / rows, MinCellHeight);

            return new GridLayout(columns, cellWidth, cellHeight, work);
        }

        public Cell CellFor(int index)
        {
            // Fills row-major: index 4 with 3 columns is column 1, row 1, so x = Left + 20 + 633
            // for 613-wide cells.
            int col = index % _columns;
            int row = index / _columns;

            int x = _work.Left + Gap + (col * (_cellWidth + Gap));
            int y = _work.Top + Gap + (row * (_cellHeight + Gap));

            return new Cell(x, y, _cellWidth, _cellHeight);
        }

        public readonly record struct Cell(int X, int Y, int Width, int Height);
    }
}
