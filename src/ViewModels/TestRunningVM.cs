/*
 * Drives the screen shown while the operating system check runs. A one-shot dispatcher timer fires
 * right after construction and starts a BackgroundWorker that runs the shared OperatingSystemDiag
 * scan off the UI thread. On completion, the view model navigates to the results page. The scan
 * object lives in CommonUtils, is reused across runs, and is reset before each new scan. The scan
 * object is handed this view model, whose ten Visibility properties start Hidden and raise
 * PropertyChanged on every set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using HP.SupportFramework.UI.ViewModel;
using HP.SupportFramework.UI.Navigation;
using HP.SupportFramework.Common.Utilities;

using System.Management.Automation;
using Microsoft.PowerShell.Commands;

using System.Windows.Media.Animation;
using BrisaZa.Models;
using System.Windows.Threading;

using System.Management;

namespace BrisaZa.ViewModels
{
    public class TestRunningVM : ViewModelBase
    {
        /// <summary>
        /// Used only to defer the start of the scan to the dispatcher; it stops itself on its first
        /// tick.
        /// </summary>
        DispatcherTimer testTimer = new DispatcherTimer();

        public TestRunningVM()
        {
            try
            {
                // One millisecond queues the tick almost at once, so the scan begins after the
                // constructor has returned rather than inside it.
                testTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
                testTimer.Tick += new EventHandler(OnTestTimer);

                // In the designer the timer is never started, so no scan runs there.
                if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    testTimer.Start();
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in TestRunningVM(): " + e.Message);
                }
            }
        }

        private void OnTestTimer(object sender, EventArgs e)
        {
            // Stopping first makes this a single run; otherwise the timer would start a new worker
            // on every tick.
            testTimer.Stop();

            BackgroundWorker operatingSystemCheckRunner = new BackgroundWorker();
            operatingSystemCheckRunner.DoWork += new DoWorkEventHandler(runOperatingSystemCheck);
            operatingSystemCheckRunner.WorkerReportsProgress = true;
            // The worker is started from this UI-thread tick handler, so RunWorkerCompleted is
            // raised back on the UI thread.
            operatingSystemCheckRunner.RunWorkerCompleted += new RunWorkerCompletedEventHandler(operatingSystemCheckRunner_RunWorkerCompleted);
            operatingSystemCheckRunner.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread. The first run creates a new OperatingSystemDiag, and later runs
        /// reset the existing one so earlier results are cleared before the new scan.
        /// </summary>
        private void runOperatingSystemCheck(object sender, DoWorkEventArgs e)
        {
            if (DebugLog.IsDebug)
            {
                DebugLog.LogDebugMessage("runOperatingSystemCheck");
            }

            try
            {
                CommonUtils.ReportingAgent.AddTracking(0);
                Application.Current.Properties["testRunning"] = true;
                if (CommonUtils.OperatingSystemCheckObj == null)
                {
                    CommonUtils.OperatingSystemCheckObj = new OperatingSystemDiag();
                }
                else
                {
                    CommonUtils.OperatingSystemCheckObj.ResetInternalData();
                }

                CommonUtils.OperatingSystemCheckObj.TestRunningVMInstance = this;
                // RunScan blocks this worker until the scan ends; StopAnimation is reached only if
                // RunScan does not throw.
                CommonUtils.OperatingSystemCheckObj.RunScan();

                BrisaZa.Views.Controls.TestRunning.StopAnimation();
            }
            catch (Exception e2)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("runOperatingSystemCheck exception: " + e2.Message);
                }
            }
        }

        /// <summary>
        /// Raised after runOperatingSystemCheck returns. Because that method catches its own
        /// exceptions, this handler navigates to the results page whether or not the scan
        /// succeeded.
        /// </summary>
        private void operatingSystemCheckRunner_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (DebugLog.IsDebug)
            {
                DebugLog.LogDebugMessage("OnFinishTest");
            }

            try
            {
                // After the check is done, jump to results screen
                Navigator.NavigateToUserControl(CommonUtils.GetOperatingSystemInfoPage());
            }
            catch (Exception e2)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in operatingSystemCheckRunner_RunWorkerCompleted(): " + e2.Message);
                }
            }
        }

        /// <summary>
        /// Each Visibility property below follows one pattern: the backing field starts Hidden, and
        /// the setter raises PropertyChanged with the property's own name, which must match exactly
        /// for bindings to refresh.
        /// </summary>
        private Visibility _BITSDiagnosticFinished = Visibility.Hidden;
        public Visibility BITSDiagnosticFinished
        {
            get
            {
                return _BITSDiagnosticFinished;
            }
            set
            {
                _BITSDiagnosticFinished = value;
                OnPropertyChanged("BITSDiagnosticFinished");
            }
        }

        private Visibility _DeviceDiagnosticFinished = Visibility.Hidden;
        public Visibility DeviceDiagnosticFinished
        {
            get
            {
                return _DeviceDiagnosticFinished;
            }
            set
            {
                _DeviceDiagnosticFinished = value;
                OnPropertyChanged("DeviceDiagnosticFinished");
            }
        }

        private Visibility _MaintenanceDiagnosticFinished = Visibility.Hidden;
        public Visibility MaintenanceDiagnosticFinished
        {
            get
            {
                return _MaintenanceDiagnosticFinished;
            }
            set
            {
                _MaintenanceDiagnosticFinished = value;
                OnPropertyChanged("MaintenanceDiagnosticFinished");
            }
        }

        private Visibility _DeviceCenterDiagnosticFinished = Visibility.Hidden;
        public Visibility DeviceCenterDiagnosticFinished
        {
            get
            {
                return _DeviceCenterDiagnosticFinished;
            }
            set
            {
                _DeviceCenterDiagnosticFinished = value;
                OnPropertyChanged("DeviceCenterDiagnosticFinished");
            }
        }

        private Visibility _WindowsUpdateDiagnosticFinished = Visibility.Hidden;
        public Visibility WindowsUpdateDiagnosticFinished
        {
            get
            {
                return _WindowsUpdateDiagnosticFinished;
            }
            set
            {
                _WindowsUpdateDiagnosticFinished = value;
                OnPropertyChanged("WindowsUpdateDiagnosticFinished");
            }
        }

        /// <summary>
        /// The Running flags mirror the Finished flags above, one per diagnostic, with the same
        /// Hidden start and notification rule.
        /// </summary>
        private Visibility _BITSDiagnosticRunning = Visibility.Hidden;
        public Visibility BITSDiagnosticRunning
        {
            get
            {
                return _BITSDiagnosticRunning;
            }
            set
            {
                _BITSDiagnosticRunning = value;
                OnPropertyChanged("BITSDiagnosticRunning");
            }
        }

        private Visibility _DeviceDiagnosticRunning = Visibility.Hidden;
        public Visibility DeviceDiagnosticRunning
        {
            get
            {
                return _DeviceDiagnosticRunning;
            }
            set
            {
                _DeviceDiagnosticRunning = value;
                OnPropertyChanged("DeviceDiagnosticRunning");
            }
        }

        private Visibility _MaintenanceDiagnosticRunning = Visibility.Hidden;
        public Visibility MaintenanceDiagnosticRunning
        {
            get
            {
                return _MaintenanceDiagnosticRunning;
            }
            set
            {
                _MaintenanceDiagnosticRunning = value;
                OnPropertyChanged("MaintenanceDiagnosticRunning");
            }
        }

        private Visibility _DeviceCenterDiagnosticRunning = Visibility.Hidden;
        public Visibility DeviceCenterDiagnosticRunning
        {
            get
            {
                return _DeviceCenterDiagnosticRunning;
            }
            set
            {
                _DeviceCenterDiagnosticRunning = value;
                OnPropertyChanged("DeviceCenterDiagnosticRunning");
            }
        }

        /// <summary>
        /// Last of the ten flags. Nothing in this class sets any of them, so only code holding this
        /// view model changes them.
        /// </summary>
        private Visibility _WindowsUpdateDiagnosticRunning = Visibility.Hidden;
        public Visibility WindowsUpdateDiagnosticRunning
        {
            get
            {
                return _WindowsUpdateDiagnosticRunning;
            }
            set
            {
                _WindowsUpdateDiagnosticRunning = value;
                OnPropertyChanged("WindowsUpdateDiagnosticRunning");
            }
        }
    }
}
