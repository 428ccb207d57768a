/*
 * Sequential layout matching the Win32 monitor info structure that GetMonitorInfo fills.
 */
using System.Runtime.InteropServices;
namespace WindowRescue;
[StructLayout(LayoutKind.Sequential)]
internal struct MONITORINFO
{
    public uint cbSize;
    public RECT rcMonitor;
    public RECT rcWork;
    public uint dwFlags;
}
