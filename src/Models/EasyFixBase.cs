/*
 * Wraps each Windows troubleshooting package as an EasyFixCab whose subclasses only fill the
 * protected fields: package name, folder under the Windows diagnostics system or scheduled
 * directory, minimum Windows version and build, a translated error message, and the cancellation
 * token, timeout and posting interval. IsSupported reads the product name and build number from
 * the registry and compares them with those minimums. Run hands the object to a PowerShellScript
 * and takes the script's working folder. While the script runs, a timer posts a pseudo-random
 * RUNNING progress every StateDataPostingInterval seconds. Afterwards Run loads ResultReport.xml
 * from that folder into an EasyFixResultReport, which GetResults returns, and deletes the result
 * files.
 */
using HP.OCF.StateData;
using HP.SupportFramework.Common.Utilities;
using BrisaZa.Models;
using BrisaZa.Views;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Win32;
using System.Timers;

namespace BrisaZa.Models
{
    /// <summary>
    /// Shared behaviour for all packages; subclasses differ only in the values their constructors
    /// assign, and Run, IsSupported and the result cleanup are common.
    /// </summary>
    internal class EasyFixCab : IEasyFixCab
    {
        protected EasyFixType _easyFixType;
        protected string _cabName;
        protected string _cabPath;
        protected string _cabAnswerFile;
        protected bool _cabUserInteractionRequired;
		protected SupportedWindowsVersion _cabSupportedWindowsVersion;
        protected WindowsSpecificBuildRequired _cabSupportedWindowsBuild;
        protected EasyFixResultReport _cabResultReport;
        /// <summary>
        /// Passed to PowerShellScript.Run on every run; the same token is shared by all packages
        /// built by one EasyFixManager.
        /// </summary>
        protected CancellationToken _cancellationToken;
        
        /// <summary>
        /// Seconds, as supplied by EasyFixManager; this class never reads it itself, but the whole
        /// object is handed to PowerShellScript.
        /// </summary>
        public double Timeout { get; set; }

        /// <summary>
        /// Seconds between progress posts; Run multiplies it by 1000 for the timer and also uses it
        /// as the first progress percentage.
        /// </summary>
        public double StateDataPostingInterval { get; set; }

        /// <summary>
        /// Copied from the script after each Run; if Run throws before that point, the value from
        /// the previous run remains.
        /// </summary>
        public bool TimeoutOccurred { get; set; }

        public EasyFixResultReport GetResults()
        {
            return _cabResultReport;
        }

        public EasyFixType Type
        {
            get
            {
                return _easyFixType;
            }
            set
            {
                _easyFixType = value;
            }
        }

        public string Name
        {
            get
            {
                return _cabName;
            }
        }

        public string Path
        {
            get
            {
                return _cabPath;
            }
        }

        public string AnswerFile
        {
            get
            {
                return _cabAnswerFile;
            }
        }

        /// <summary>
        /// Set from PowerShellScript at the start of Run; file names are appended directly to it,
        /// so it has to end with a path separator.
        /// </summary>
        private string _WorkingFolder;
        public string WorkingFolder
        {
            get
            {
                return _WorkingFolder;
            }
            set
            {
                _WorkingFolder = value;
            }
        }

        protected bool ParseResults()
        {
           return true;
        }

        public SupportedWindowsVersion GetSupportedWindowsVersion { get { return _cabSupportedWindowsVersion; } }

        public WindowsSpecificBuildRequired GetSupportedWindowsBuild { get { return _cabSupportedWindowsBuild; } }

        /// <summary>
        /// Ends with a backslash so that the system and scheduled subfolders, and then the package
        /// names, can be appended by plain concatenation.
        /// </summary>
        protected static string _diagnosticsPath = @"" + System.Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\diagnostics\\";
        protected static string _systemDiagnosticsPath = _diagnosticsPath + @"system\";
        protected static string _scheduledDiagnosticsPath = _diagnosticsPath + @"scheduled\";
        /// <summary>
        /// Subclasses prefix it with the package name, e.g. "BITS" gives "BITSAnswerFile.xml".
        /// </summary>
        protected static string _answerFile = "AnswerFile.xml";
        protected string _windowsVersionErrorMessage = "";
        /// <summary>
        /// Looked up once per instance, when the object is constructed.
        /// </summary>
        protected string _timeoutErrorMessage = CommonUtils.GetTranslationFor("OSC_Timeout");
        
        public string WindowsVersionErrorMessage { get { return _windowsVersionErrorMessage; } }

        public string TimeoutErrorMessage { get { return _timeoutErrorMessage; } }

        /// <summary>
        /// Get the version of Windows.
        /// </summary>
        /// <param name="WindowsVersion">Version index. (e.g. 7 => Windows 7, 8 => Windows 8, etc...)</param>
        /// <param name="BuildNumber">Windows build revision. (e.g. 19043 => 21H1)</param>
        protected void GetWindowsVersion(out uint WindowsVersion, out uint BuildNumber)
        {
            // Example: ProductName "Windows 10 Pro" splits into "Windows", "10", "Pro"; the first
            // two words are rejoined and split on space, dot and dash, and "10" becomes
            // WindowsVersion 10, while CurrentBuildNumber "19043" becomes 19043. A missing key or
            // value, a one-word product name, or a non-numeric second word throws; IsSupported
            // catches it.
            string strBuildNumber;
            string[] strVersion;
            using (RegistryKey currentVersion = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                strBuildNumber = currentVersion.GetValue("CurrentBuildNumber").ToString();
                strVersion = currentVersion.GetValue("ProductName").ToString().Split(" ".ToCharArray());
            }
            string strVersionVerification = strVersion[0] + " " + strVersion[1];
            string[] strWindows = strVersionVerification.Split(" .-".ToCharArray());
            BuildNumber = UInt32.Parse(strBuildNumber);
            WindowsVersion = UInt32.Parse(strWindows[1]);
        }

        /// <summary>
        /// Check if OS version is a Build that supports Easyfix for an easyfix type. 
        /// </summary>
        /// <returns>return true if the easyfix is supported, of false if not.</returns>
        public bool IsSupported
        {
            get
            {
                // Starts false so that any registry or parsing exception below reports the package
                // as unsupported.
                bool bSupported = false;
                try
                {
                    uint nWindowsVersion;
                    uint nBuildNumber;
                    GetWindowsVersion(out nWindowsVersion, out nBuildNumber);

                    // Both minimums must hold; the enum members are cast to uint, so their
                    // underlying numbers are compared directly with the version index and build
                    // number.
                    if (nWindowsVersion >= (uint)GetSupportedWindowsVersion && nBuildNumber >= (uint)GetSupportedWindowsBuild)
                    {
                        bSupported = true;
                    }
                }
                catch (Exception e)
                {
                    if (DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage($"Exception in bool IsEasyfixSupported(): {e.Message}");
                    }
                }
                return (bSupported);
            }
        }

        /// <summary>
        /// File.Delete ignores files that do not exist but throws when the folder itself is
        /// missing. The zip is removed only for the Windows Update package, and ResultReport.xml is
        /// deleted after Run has already parsed it.
        /// </summary>
        protected void ClearResultFiles()
        {
            File.Delete(WorkingFolder + @"DebugReport.xml");
            File.Delete(WorkingFolder + @"results.xsl");
            File.Delete(WorkingFolder + @"Registry log.txt");
            if (Type == EasyFixType.WindowsUpdateDiagnostic)
            {
                File.Delete(WorkingFolder + @"DataStoreAndWULogFiles.zip");
            }
            File.Delete(WorkingFolder + @"ResultReport.xml");
        }

        public virtual bool Run()
        {
            bool bRunOk = false;
            System.Timers.Timer updateStatusTimer = null;
            try
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage($"Enter virtual bool Run() => {_easyFixType.ToString()}");
                }

                // The script receives this whole object, so the package fields and properties must
                // be set before Run.
                PowerShellScript psScript = new PowerShellScript(this);
                WorkingFolder = psScript.WorkingFolder;

                updateStatusTimer = new System.Timers.Timer();
                // Example: an interval of 5 gives a 5000 ms timer. An interval of zero or less
                // makes the Timer throw, which the catch below turns into a failed run.
                updateStatusTimer.Interval = StateDataPostingInterval * 1000;
                updateStatusTimer.Elapsed += OnStatusUpdate;
                // Progress restarts at the interval value on every Run, e.g. 5 means the first
                // post shows 5%.
                _individualProgress = (int)StateDataPostingInterval;
                updateStatusTimer.Enabled = true;
                updateStatusTimer.Start();

                // Blocks until the script finishes or is cancelled; meanwhile OnStatusUpdate runs
                // on thread-pool threads.
                bRunOk = psScript.Run(_cancellationToken);

                // Stopped before the report is read, so no further RUNNING posts follow the final
                // status.
                updateStatusTimer.Stop();
                TimeoutOccurred = psScript.TimeoutOccurred;
                if (bRunOk)
                {
                    // The report constructor catches its own parse errors and sets HasErrors,
                    // which turns a completed script into a failed run here.
                    _cabResultReport = new EasyFixResultReport(WorkingFolder + @"ResultReport.xml");
                    bRunOk = !_cabResultReport.HasErrors;
                }

                // Runs whether or not the script succeeded; if a deletion throws, the catch keeps
                // the bRunOk value already computed.
                ClearResultFiles();

            }
            catch (Exception ex)
            {
                // The timer is null if the exception happened before it was created.
                updateStatusTimer?.Stop();
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage($"Exception in virual bool Run(): {ex.Message}");
                }
            }
            return (bRunOk);
        }

        /// <summary>
        /// Written by Run and by the timer callback; it holds the percentage posted on the next
        /// tick.
        /// </summary>
        private int _individualProgress;

        private void OnStatusUpdate(object sender, System.EventArgs e)
        {
            var r = new Random();
            // Random.Next excludes the upper bound, so an interval above 15 draws 1 to 14 and any
            // other interval draws 1 to 4.
            int incrementForProgress = r.Next(1, (int)StateDataPostingInterval > 15 ? 15 : 5);
            // Posts only while the current value plus the new draw stays below 98. Example: at 96
            // a draw of 2 skips the post, but a later draw of 1 still posts 96 and moves to 97.
            // The value posted is the one before the increment.
            if(_individualProgress + incrementForProgress < 98)
            {
                StateDataHelper.StateDataHandlerObject?.PostUpdateActionStatus((int)Type, StateData_ActionStatus.RUNNING, null, _individualProgress, StateDataHelper.StateDataOverallProgress.OverallProgress);
                _individualProgress += incrementForProgress;
            }
        }
    }

    /// <summary>
    /// The only package given an answer file name; it needs Windows 10 plus a specific build.
    /// </summary>
    internal class BITSDiagnostic : EasyFixCab
    {
        public BITSDiagnostic(CancellationToken cancellationToken, double timeout, double stateDataPostingInterval) : base()
        {
            _easyFixType = EasyFixType.BITSDiagnostic;
            _cabName = "BITS";
            _cabPath = _systemDiagnosticsPath + _cabName;
            _cabAnswerFile = _cabName + _answerFile;
            _cabUserInteractionRequired = false;
            _cabSupportedWindowsVersion = SupportedWindowsVersion.Windows10;
            _cabSupportedWindowsBuild = WindowsSpecificBuildRequired.EasyFixBITS;
            _windowsVersionErrorMessage = CommonUtils.GetTranslationFor("OSC_Easy_Fix_Windows_10_Higher_Required");
            _cabResultReport = null;
            _cancellationToken = cancellationToken;
            Timeout = timeout;
            StateDataPostingInterval = stateDataPostingInterval;
        }
    }

    /// <summary>
    /// Needs Windows 7 or later and no particular build.
    /// </summary>
    internal class DeviceCenterDiagnostic : EasyFixCab
    {
        public DeviceCenterDiagnostic(CancellationToken cancellationToken, double timeout, double stateDataPostingInterval) : base()
        {
            _easyFixType = EasyFixType.DeviceCenterDiagnostic;
            _cabName = "DeviceCenter";
            _cabPath = _systemDiagnosticsPath + _cabName;
            _cabAnswerFile = null;
            _cabUserInteractionRequired = false;
            _cabSupportedWindowsVersion = SupportedWindowsVersion.Windows7;
            _cabSupportedWindowsBuild = WindowsSpecificBuildRequired.NotRequired;
            _windowsVersionErrorMessage = CommonUtils.GetTranslationFor("OSC_Easy_Fix_Windows_7_Higher_Required");
            _cabResultReport = null;
            _cancellationToken = cancellationToken;
            Timeout = timeout;
            StateDataPostingInterval = stateDataPostingInterval;
        }
    }

    internal class DeviceDiagnostic : EasyFixCab
    {
        public DeviceDiagnostic(CancellationToken cancellationToken, double timeout, double stateDataPostingInterval) : base()
        {
            _easyFixType = EasyFixType.DeviceDiagnostic;
            _cabName = "Device";
            _cabPath = _systemDiagnosticsPath + _cabName;
            _cabAnswerFile = null;
            _cabUserInteractionRequired = false;
            _cabSupportedWindowsVersion = SupportedWindowsVersion.Windows7;
            _cabSupportedWindowsBuild = WindowsSpecificBuildRequired.NotRequired;
            _windowsVersionErrorMessage = CommonUtils.GetTranslationFor("OSC_Easy_Fix_Windows_7_Higher_Required");
            _cabResultReport = null;
            _cancellationToken = cancellationToken;
            Timeout = timeout;
            StateDataPostingInterval = stateDataPostingInterval;
        }
    }

    /// <summary>
    /// The only package taken from the scheduled diagnostics folder instead of the system one.
    /// </summary>
    internal class MaintenanceDiagnostic : EasyFixCab
    {
        public MaintenanceDiagnostic(CancellationToken cancellationToken, double timeout, double stateDataPostingInterval) : base()
        {
            _easyFixType = EasyFixType.MaintenanceDiagnostic;
            _cabName = "Maintenance";
            _cabPath = _scheduledDiagnosticsPath + _cabName;
            _cabAnswerFile = null;
            _cabUserInteractionRequired = false;
            _cabSupportedWindowsVersion = SupportedWindowsVersion.Windows7;
            _cabSupportedWindowsBuild = WindowsSpecificBuildRequired.NotRequired;
            _windowsVersionErrorMessage = CommonUtils.GetTranslationFor("OSC_Easy_Fix_Windows_7_Higher_Required");
            _cabResultReport = null;
            _cancellationToken = cancellationToken;
            Timeout = timeout;
            StateDataPostingInterval = stateDataPostingInterval;
        }
    }

    /// <summary>
    /// Its type is the one for which ClearResultFiles also deletes the log zip.
    /// </summary>
    internal class WindowsUpdateDiagnostic : EasyFixCab
    {
        public WindowsUpdateDiagnostic(CancellationToken cancellationToken, double timeout, double stateDataPostingInterval) : base()
        {
            _easyFixType = EasyFixType.WindowsUpdateDiagnostic;
            _cabName = "WindowsUpdate";
            _cabPath = _systemDiagnosticsPath + _cabName;
            _cabAnswerFile = null;
            _cabUserInteractionRequired = false;
            _cabSupportedWindowsVersion = SupportedWindowsVersion.Windows7;
            _cabSupportedWindowsBuild = WindowsSpecificBuildRequired.NotRequired;
            _windowsVersionErrorMessage = CommonUtils.GetTranslationFor("OSC_Easy_Fix_Windows_7_Higher_Required");
            _cabResultReport = null;
            _cancellationToken = cancellationToken;
            Timeout = timeout;
            StateDataPostingInterval = stateDataPostingInterval;
        }
    }
}
