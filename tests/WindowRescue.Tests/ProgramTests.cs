/*
 * Starts the built executable under mono against a desktop of two monitors and one window. It then
 * checks that the process exits on its own with code 0, takes at least three seconds, and prints
 * the expected number of SetWindowPos lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
namespace WindowRescue.Tests;
public class ProgramTests
{
    [Theory]
    [InlineData("window 2000 100 2800 700 1 - Editor", 1)]
    [InlineData("window 100 100 900 700 1 - Notes", 0)]
    public async Task StartsRecallsAndExitsByItselfAfterTheConfirmation(string window, int expectedMoves)
    {
        ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WindowRescue.exe"))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        start.EnvironmentVariables["USER32_DESKTOP"] = TestDesktop.Write(
            TestDesktop.Primary,
            TestDesktop.Second,
            window);

        Stopwatch clock = Stopwatch.StartNew();
        using Process process = Process.Start(start)!;
        // Output is read asynchronously before waiting, so a full output pipe cannot stall the
        // child before it exits.
        Task<string> output = process.StandardOutput.ReadToEndAsync();

        Assert.True(process.WaitForExit(15000), "WindowRescue did not exit by itself");
        Assert.Equal(0, process.ExitCode);
        // The 3000 ms lower bound fails a process that quits at once instead of pausing after its
        // run.
        Assert.InRange(clock.ElapsedMilliseconds, 3000, 15000);
        Assert.Equal(expectedMoves, (await output).Split('\n').Count(line => line.StartsWith("SetWindowPos ")));
    }
}
