/*
 * Runs one recall as soon as it is constructed, shows the outcome in a tray balloon, and then ends
 * the message loop once the balloon's display time has elapsed. The constructor creates the icon
 * and timer, and ExitNow tears both down together.
 */
using System.Linq;
using System.Windows.Forms;
namespace WindowRescue;
internal sealed class OneShotContext : ApplicationContext
{
    /// <summary>
    /// Used as both the balloon timeout and the exit timer interval, so the process lives about
    /// this long.
    /// </summary>
    private const int ConfirmationDisplayMs = 3000;

    private readonly NotifyIcon _icon;
    private readonly System.Windows.Forms.Timer _exitTimer;

    public OneShotContext()
    {
        RecallEngine.RecallResult result = RecallEngine.RecallAllToPrimary();

        _icon = new NotifyIcon
        {
            Icon = System.Drawing.SystemIcons.Application,
            Visible = true,
        };

        if (result.WindowsMoved == 0)
        {
            _icon.ShowBalloonTip(
                ConfirmationDisplayMs,
                "WindowRescue",
                "Nothing to recall -- everything's already on the primary display.",
                ToolTipIcon.Info);
        }
        else
        {
            // Lists at most five titles. For example, with eight moved, five titles are followed
            // by ", +3 more".
            string preview = string.Join(", ", result.MovedTitles.Take(5));
            if (result.MovedTitles.Count > 5)
                preview += $", +{result.MovedTitles.Count - 5} more";

            _icon.ShowBalloonTip(
                ConfirmationDisplayMs,
                $"WindowRescue - recalled {result.WindowsMoved} window(s)",
                preview,
                ToolTipIcon.Info);
        }

        _exitTimer = new System.Windows.Forms.Timer { Interval = ConfirmationDisplayMs };
        _exitTimer.Tick += (_, _) => ExitNow();
        _exitTimer.Start();
    }

    private void ExitNow()
    {
        // Stopping first keeps a later tick from running the teardown a second time.
        _exitTimer.Stop();
        // Hiding before disposing takes the icon out of the tray.
        _icon.Visible = false;
        _icon.Dispose();
        Application.Exit();
    }
}
