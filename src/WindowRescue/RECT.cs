/*
 * Lays out four ints in Win32 RECT order so the struct can be passed through interop calls.
 */
using System.Runtime.InteropServices;
namespace WindowRescue;
[StructLayout(LayoutKind.Sequential)]
internal struct RECT
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    /// <summary>
    /// Width and Height come out negative when Right or Bottom is smaller than Left or Top.
    /// </summary>
    public int Width => Right - Left;
    public int Height => Bottom - Top;
}
