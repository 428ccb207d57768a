/*
 * Builds scripted desktop files for the tests and reads window positions back through
 * NativeMethods, finding windows by their title.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization = true)]
namespace WindowRescue.Tests;
// Writes the desktop file that the user32 stand-in reads; its state is global, so tests run one at a time.
internal static class TestDesktop
{
    public const string Primary = "monitor 0 0 1920 1080 0 0 1920 1040 primary";
    /// <summary>
    /// The second monitor lies right of the primary from x 1920, and both work areas end at y 1040.
    /// </summary>
    public const string Second = "monitor 1920 0 3840 1080 1920 0 3840 1040";

    public static string Write(params string[] lines)
    {
        // Each call overwrites the same desktop.txt beside the test binaries.
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "desktop.txt");
        File.WriteAllLines(path, lines);
        return path;
    }

    public static void Use(params string[] lines)
    {
        // Tests in this process read the file through USER32_DESKTOP, while ProgramTests sets the
        // variable only on the child's start info.
        Environment.SetEnvironmentVariable("USER32_DESKTOP", Write(lines));
    }

    /// <summary>
    /// Visits every top-level window and keeps the last one whose text matches the title exactly,
    /// returning zero when none matches; the text buffer holds at most 255 characters.
    /// </summary>
    public static nint HandleOf(string title)
    {
        nint found = IntPtr.Zero;
        NativeMethods.EnumWindows((nint hWnd, nint _) =>
        {
            StringBuilder text = new StringBuilder(256);
            NativeMethods.GetWindowText(hWnd, text, text.Capacity);
            if (text.ToString() == title)
                found = hWnd;
            return true;
        }, IntPtr.Zero);
        return found;
    }

    public static RECT RectOf(string title)
    {
        NativeMethods.GetWindowRect(HandleOf(title), out RECT rect);
        return rect;
    }
}
