/*
 * Scripts desktops for RecallEngine.RecallAllToPrimary and checks which windows it moves and the
 * grid rectangles it gives them, using a 20 px margin and gap inside the primary work area.
 */
using Xunit;
namespace WindowRescue.Tests;
public class RecallEngineTests
{
    [Fact]
    public void RecallsOnlyMovableOffPrimaryWindowsIntoTheGrid()
    {
        // Only Editor and Browser should move; the window on the primary keeps its place, and the
        // Hidden, Minimized, Owned, Tool and untitled windows are skipped.
        TestDesktop.Use(
            TestDesktop.Primary,
            TestDesktop.Second,
            "window 100 100 900 700 1 - On primary",
            "window 2000 100 2800 700 2 - Editor",
            "window 2000 100 2800 700 3 h Hidden",
            "window 2000 100 2800 700 4 i Minimized",
            "window 2000 100 2800 700 5 o Owned",
            "window 2000 100 2800 700 6 t Tool",
            "window 2000 100 2800 700 7 -",
            "window 1920 0 3840 1040 8 z Browser");

        RecallEngine.RecallResult result = RecallEngine.RecallAllToPrimary();

        Assert.Equal(2, result.WindowsMoved);
        Assert.Equal(new[] { "Editor", "Browser" }, result.MovedTitles);
        // Two cells of 930x1000: the smaller window is centred in the first, the maximized one shrunk to the second.
        Assert.Equal(new RECT { Left = 85, Top = 220, Right = 885, Bottom = 820 }, TestDesktop.RectOf("Editor"));
        // Browser is 1920x1040, larger than its cell, so it fills the second cell: Left 20+930+20
        // = 970, Right 970+930 = 1900.
        Assert.Equal(new RECT { Left = 970, Top = 20, Right = 1900, Bottom = 1020 }, TestDesktop.RectOf("Browser"));
        // The moved Browser must also no longer be maximized.
        Assert.False(NativeMethods.IsZoomed(TestDesktop.HandleOf("Browser")));
        Assert.Equal(new RECT { Left = 100, Top = 100, Right = 900, Bottom = 700 }, TestDesktop.RectOf("On primary"));
    }

    [Fact]
    public void RowWrapsAfterCeilingOfSquareRootColumns()
    {
        TestDesktop.Use(
            TestDesktop.Primary,
            TestDesktop.Second,
            "window 1920 0 3840 1040 1 - W1",
            "window 1920 0 3840 1040 2 - W2",
            "window 1920 0 3840 1040 3 - W3",
            "window 1920 0 3840 1040 4 - W4",
            "window 1920 0 3840 1040 5 - W5");

        RecallEngine.RecallAllToPrimary();

        // Five windows: three columns of 613x490 cells, so the fourth starts the second row.
        Assert.Equal(new RECT { Left = 1286, Top = 20, Right = 1899, Bottom = 510 }, TestDesktop.RectOf("W3"));
        // Cells are (1920-4*20)/3 = 613 wide after truncation and (1040-3*20)/2 = 490 high, so W3
        // starts at 20+2*633 = 1286 and W4 wraps to Top 20+490+20 = 530.
        Assert.Equal(new RECT { Left = 20, Top = 530, Right = 633, Bottom = 1020 }, TestDesktop.RectOf("W4"));
    }

    [Fact]
    public void DesktopWithoutPrimaryMonitorFallsBackToTheFirst()
    {
        // No monitor carries the primary flag, so the first monitor listed is the target.
        TestDesktop.Use(
            "monitor 0 0 1920 1080 0 40 1920 1080",
            TestDesktop.Second,
            "window 2000 100 2800 700 1 - Editor");

        RecallEngine.RecallResult result = RecallEngine.RecallAllToPrimary();

        Assert.Equal(1, result.WindowsMoved);
        // The first monitor's work area starts at y 40, so the single cell is 1880x1000: Left
        // 20+(1880-800)/2 = 560, Top 60+(1000-600)/2 = 260.
        Assert.Equal(new RECT { Left = 560, Top = 260, Right = 1360, Bottom = 860 }, TestDesktop.RectOf("Editor"));
    }
}
