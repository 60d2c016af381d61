/*
 * OnStartup picks between an early exit, a silent run and the visible window; OnExit runs the exit
 * tasks before the base shutdown, and both mark the session in the debug log when debugging is on.
 */
using System.Windows;
using HP.SupportFramework.Common.Utilities;
using BrisaZa.Models;
using BrisaZa.ViewModels;
using BrisaZa.Views;

namespace BrisaZa
{
    /// <summary>
    /// Reads the command line, registers or unregisters the URL protocol when asked to, and
    /// otherwise opens the main window, or runs the scan without it in silent mode.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (DebugLog.IsDebug) DebugLog.LogDebugMessage("============Start session============ " + CommonUtils.AppName + " " + CommonUtils.AppVersion, DebugLog.IndentType.None);

            CustomProtocolManager customProtocolManager = new CustomProtocolManager();
            // A protocol parsing error exits with code 0, just like a register or unregister
            // request, and in these cases no window is ever created.
            if (customProtocolManager.ParsingError || customProtocolManager.RegisteringActionRequested() || customProtocolManager.UnregisteringActionRequested()
                || CommandLineParser.Register || CommandLineParser.Unregister)
            {
                Shutdown(0);
                return;
            }

            // The window and its view model are built even in silent mode, where the window is
            // never shown.
            MainWindow = new MainWindow { DataContext = new MainWindowVM() };
            if (CommandLineParser.IsSilentMode)
            {
                CommonUtils.MainVMInstance.RunSilentMode();
            }
            else
            {
                MainWindow.Show();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (CommonUtils.ReportingAgent != null)
            {
                CommonUtils.onBeforeExitTasks();
            }
            if (DebugLog.IsDebug) DebugLog.LogDebugMessage("============End session============", DebugLog.IndentType.None);
            base.OnExit(e);
        }
    }
}
