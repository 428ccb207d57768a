/*
 * Runs a Windows Forms message loop on an STA thread until the OneShotContext ends it.
 */
using System;
using System.Windows.Forms;
namespace WindowRescue;
internal static class Program
{
    [STAThread]
    private static void Main()
    {
        Application.Run(new OneShotContext());
    }
}
