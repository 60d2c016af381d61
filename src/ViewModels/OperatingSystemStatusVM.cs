/*
 * Builds the read-only status page for the operating system, Office, antivirus, drivers and
 * software, login, memory, drives and diagnostic fixes. Every value is read from the shared
 * CommonUtils.OperatingSystemCheckObj each time a property is read, and nothing is cached here.
 * When that object is null, text properties fall back to the static _Error placeholder and most
 * list properties return a single placeholder entry. The constructor wires each ICommand to a
 * handler that records a numeric tracking code and then either opens a details popup through
 * CommonUtils.MainVMInstance or starts an external tool. The easy-fix section chains three layers:
 * a results getter, a visibility check on those results, and a bool flag combined with that check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using HP.OCF.StateData;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.UI.ViewModel;
using BrisaZa.Models;
using static BrisaZa.Models.OfficeStatus;
using BrisaZa.Views.UserControls;

namespace BrisaZa.ViewModels
{
    /// <summary>
    /// The base class supplies OnPropertyChanged, and only the five IsEasyFix... setters in this
    /// class raise it. Every other bound value is recomputed only when a binding reads it again.
    /// </summary>
    public class OperatingSystemStatusVM : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the command properties. The constructor fills all seventeen of them
        /// unless the application is in silent mode.
        /// </summary>
        private ICommand _ShowEasyFixDetailsOverlay;
        private ICommand _ShowOperatingSystemDetailsOverlay;
        private ICommand _ShowOfficeDetailsOverlay;
        private ICommand _ShowLoginInformationDetailsOverlay;
        private ICommand _ShowAntivirusDetailsOverlay;
        private ICommand _ShowDriversAndSoftwareDetailsOverlay;
        private ICommand _ShowSystemMemoryDetailsOverlay;
        private ICommand _ShowHDStatusDetailsOverlay;
        private ICommand _ChangeSystemPropertiesCommand;
        private ICommand _ChangeWindowsProductKeyCommand;
        private ICommand _ChangeOfficeProductKeyCommand;
        private ICommand _ChangeUserAccountCommand;
        private ICommand _OpenAntivirusConsoleCommand;
        private ICommand _OpenDORDALIODriverUpdateToolCommand;
        private ICommand _ShopHPMemoryCommand;
        private ICommand _ShopHPHardDriveCommand;
        private ICommand _OpenResourceMonitorCommand;

        /// <summary>
        /// The public setters raise no change notification, so a binding that has already read a
        /// command keeps using the old one after a replacement.
        /// </summary>
        public ICommand ShowEasyFixDetailsOverlay { get => _ShowEasyFixDetailsOverlay; set => _ShowEasyFixDetailsOverlay = value; }
        public ICommand ShowOperatingSystemDetailsOverlay { get => _ShowOperatingSystemDetailsOverlay; set => _ShowOperatingSystemDetailsOverlay = value; }
        public ICommand ShowOfficeDetailsOverlay { get => _ShowOfficeDetailsOverlay; set => _ShowOfficeDetailsOverlay = value; }
        public ICommand ShowLoginInformationDetailsOverlay { get => _ShowLoginInformationDetailsOverlay; set => _ShowLoginInformationDetailsOverlay = value; }
        public ICommand ShowAntivirusDetailsOverlay { get => _ShowAntivirusDetailsOverlay; set => _ShowAntivirusDetailsOverlay = value; }
        public ICommand ShowDriversAndSoftwareDetailsOverlay { get => _ShowDriversAndSoftwareDetailsOverlay; set => _ShowDriversAndSoftwareDetailsOverlay = value; }
        public ICommand ShowSystemMemoryDetailsOverlay { get => _ShowSystemMemoryDetailsOverlay; set => _ShowSystemMemoryDetailsOverlay = value; }
        public ICommand ShowHDStatusDetailsOverlay { get => _ShowHDStatusDetailsOverlay; set => _ShowHDStatusDetailsOverlay = value; }
        public ICommand ChangeSystemPropertiesCommand { get => _ChangeSystemPropertiesCommand; set => _ChangeSystemPropertiesCommand = value; }
        public ICommand ChangeWindowsProductKeyCommand { get => _ChangeWindowsProductKeyCommand; set => _ChangeWindowsProductKeyCommand = value; }
        public ICommand ChangeOfficeProductKeyCommand { get => _ChangeOfficeProductKeyCommand; set => _ChangeOfficeProductKeyCommand = value; }
        public ICommand ChangeUserAccountCommand { get => _ChangeUserAccountCommand; set => _ChangeUserAccountCommand = value; }
        public ICommand OpenAntivirusConsoleCommand { get => _OpenAntivirusConsoleCommand; set => _OpenAntivirusConsoleCommand = value; }
        public ICommand OpenDORDALIODriverUpdateToolCommand { get => _OpenDORDALIODriverUpdateToolCommand; set => _OpenDORDALIODriverUpdateToolCommand = value; }
        public ICommand ShopHPMemoryCommand { get => _ShopHPMemoryCommand; set => _ShopHPMemoryCommand = value; }
        public ICommand ShopHPHardDriveCommand { get => _ShopHPHardDriveCommand; set => _ShopHPHardDriveCommand = value; }
        public ICommand OpenResourceMonitorCommand { get => _OpenResourceMonitorCommand; set => _OpenResourceMonitorCommand = value; }

        /// <summary>
        /// Computed once when the type initializes by wrapping the translated error text in '#'
        /// characters. Because it is static, a later language change does not update it. Every
        /// fallback below returns this exact string, and GetVisibilityOnEasyFixError relies on
        /// equality with it.
        /// </summary>
        private static string _Error = $"#{CommonUtils.GetTranslationFor("OSC_Error")}#";

        /// <summary>
        /// Resolved once per instance from Environment.SpecialFolder. System is the native system
        /// directory; SystemX86 is the 32-bit one, which is SysWOW64 on 64-bit Windows and the same
        /// folder as System on 32-bit Windows. HandleChangeWindowsProductKeyCommand picks between
        /// these two paths.
        /// </summary>
        private string _SystemPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
        private string _SystemX86Path = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);

        #region Command Handlers

        public OperatingSystemStatusVM()
        {
            // In silent mode the constructor requests shutdown and returns before building any
            // RelayCommand, so all seventeen command properties stay null for this instance.
            if (CommandLineParser.IsSilentMode)
            {
                Application.Current.Shutdown(0);
                return;
            }

            // Each RelayCommand forwards the bound command parameter to its handler. No handler in
            // this class reads that parameter, so the view may pass anything or nothing.
            ChangeSystemPropertiesCommand = new RelayCommand(HandleChangeSystemPropertiesCommand);
            ChangeWindowsProductKeyCommand = new RelayCommand(HandleChangeWindowsProductKeyCommand);
            ChangeOfficeProductKeyCommand = new RelayCommand(HandleChangeOfficeProductKeyCommand);
            ChangeUserAccountCommand = new RelayCommand(HandleChangeUserAccountCommand);
            OpenAntivirusConsoleCommand = new RelayCommand(HandleOpenAntivirusConsoleCommand);
            OpenDORDALIODriverUpdateToolCommand = new RelayCommand(HandleOpenDORDALIODriverUpdateToolCommand);
            ShopHPMemoryCommand = new RelayCommand(HandleShopHPMemoryCommand);
            ShopHPHardDriveCommand = new RelayCommand(HandleShopHPHardDriveCommand);
            OpenResourceMonitorCommand = new RelayCommand(HandleOpenResourceMonitorCommand);
            // The details-overlay commands share one pattern: an optional debug log, a tracking
            // code, then ShowDetailsOverlay with a freshly created popup control and a translated
            // title.
            ShowEasyFixDetailsOverlay = new RelayCommand(HandleShowEasyFixDetailsOverlay);
            ShowOperatingSystemDetailsOverlay = new RelayCommand(HandleShowOperatingSystemDetailsOverlay);
            ShowOfficeDetailsOverlay = new RelayCommand(HandleShowOfficeDetailsOverlay);
            ShowLoginInformationDetailsOverlay = new RelayCommand(
            HandleShowLoginInformationDetailsOverlay);
            ShowAntivirusDetailsOverlay = new RelayCommand(HandleShowAntivirusDetailsOverlay);
            ShowDriversAndSoftwareDetailsOverlay = new RelayCommand(
            HandleShowDriversAndSoftwareDetailsOverlay);
            ShowSystemMemoryDetailsOverlay = new RelayCommand(HandleShowSystemMemoryDetailsOverlay);
            ShowHDStatusDetailsOverlay = new RelayCommand(HandleShowHDStatusDetailsOverlay);
        }

        /// <summary>
        /// A new EasyFixDetailsPopUpContent is built on every click, so no popup instance is reused
        /// between clicks. Tracking code 16 is recorded first. This handler has no try/catch, so if
        /// AddTracking throws, the overlay is not shown and the exception reaches the command's
        /// caller.
        /// </summary>
        public void HandleShowEasyFixDetailsOverlay(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Show Easy Fix Details Overlay clicked");
            CommonUtils.ReportingAgent.AddTracking(16);
            CommonUtils.MainVMInstance
            .ShowDetailsOverlay(new EasyFixDetailsPopUpContent(),
            CommonUtils.GetTranslationFor("OSC_Easy_Fix_Details"));
        }

        /// <summary>
        /// Tracking code 1 is recorded before the overlay opens. As in every overlay handler here,
        /// any exception from tracking, the popup constructor or ShowDetailsOverlay propagates out
        /// of the handler.
        /// </summary>
        public void HandleShowOperatingSystemDetailsOverlay(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Show Operating System Details Overlay clicked");
            CommonUtils.ReportingAgent.AddTracking(1);
            CommonUtils.MainVMInstance
            .ShowDetailsOverlay(new OperatingSystemDetailsPopUpContent(),
            CommonUtils.GetTranslationFor("OSC_Operating_System_Details"));
        }

        /// <summary>
        /// This handler is private, unlike the two above, so it is reachable only through the
        /// ShowOfficeDetailsOverlay command. It records tracking code 2 before opening the Office
        /// popup.
        /// </summary>
        private void HandleShowOfficeDetailsOverlay(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Show Office Details Overlay clicked");
            CommonUtils.ReportingAgent.AddTracking(2);
            CommonUtils.MainVMInstance
            .ShowDetailsOverlay(new MSOfficeStatusDetailsPopUpContent(),
            CommonUtils.GetTranslationFor("OSC_Office_Status_Details"));
        }

        private void HandleShowLoginInformationDetailsOverlay(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Show Login Information Details Overlay clicked");
            CommonUtils.ReportingAgent.AddTracking(3);
            CommonUtils.MainVMInstance
            .ShowDetailsOverlay(new LoginInformationDetailsPopUpContent(),
            CommonUtils.GetTranslationFor("OSC_Login_Info_Details"));
        }

        private void HandleShowAntivirusDetailsOverlay(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Show Antivirus Details Overlay clicked");
            CommonUtils.ReportingAgent.AddTracking(4);
            CommonUtils.MainVMInstance
            .ShowDetailsOverlay(new AntiVirusDetailsPopUpContent(),
            CommonUtils.GetTranslationFor("OSC_Antivirus_Status_Details"));
        }

        private void HandleShowDriversAndSoftwareDetailsOverlay(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Show Driver and Software Details Overlay clicked");
            CommonUtils.ReportingAgent.AddTracking(5);
            // The title uses the MPC_Soft translation key, which is the only overlay title in this
            // class outside the OSC_ key group.
            CommonUtils.MainVMInstance
            .ShowDetailsOverlay(new DriverAndSoftwareDetailsPopUpContent(),
            CommonUtils.GetTranslationFor("MPC_Soft"));
        }

        private void HandleShowSystemMemoryDetailsOverlay(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Show System Memory Details Overlay clicked");
            CommonUtils.ReportingAgent.AddTracking(6);
            CommonUtils.MainVMInstance
            .ShowDetailsOverlay(new SystemMemoryDetailsPopUpContent(),
            CommonUtils.GetTranslationFor("OSC_Memory_Status_Details"));
        }

        private void HandleShowHDStatusDetailsOverlay(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Show Hard Drive Status Details Overlay clicked");
            CommonUtils.ReportingAgent.AddTracking(7);
            CommonUtils.MainVMInstance
            .ShowDetailsOverlay(new HardDriveStatusDetailsPopUpContent(),
            CommonUtils.GetTranslationFor("OSC_HD_Status_Details"));
        }

        /// <summary>
        /// Records tracking code 8 and passes "/SysProps" to CommonUtils.LoadFromLordaRix inside a
        /// try. A launch failure is swallowed: it reaches the debug log only when debug logging is
        /// on, and the user sees no message.
        /// </summary>
        public void HandleChangeSystemPropertiesCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Change System Properties clicked");
            try
            {
                CommonUtils.ReportingAgent.AddTracking(8);
                CommonUtils.LoadFromLordaRix("/SysProps");
            }
            catch (Exception exc)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Exception in HandleChangeSystemPropertiesCommand(): {exc.Message}");
            }
        }

        /// <summary>
        /// Chooses which slui.exe to run. The 32-bit system directory is preferred, then the native
        /// one, and the System control panel applet started through control.exe is the final
        /// fallback.
        /// </summary>
        public void HandleChangeWindowsProductKeyCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Change Windows ProductKey clicked");
            try
            {
                CommonUtils.ReportingAgent.AddTracking(9);
                // The native system directory is the default. It is kept unless the SysWOW64 check
                // below finds the file.
                string filePathSlui = _SystemPath;
                string filenameSlui = "slui.exe";
                string slui3 = " 3";

                // Example: on 64-bit Windows with slui.exe present in SysWOW64, filePathSlui
                // becomes that folder and the arguments stay " 3". On 32-bit Windows both paths
                // name the same folder, so this branch is taken whenever the file exists there.
                if (File.Exists($@"{_SystemX86Path}\{filenameSlui}") == true)
                {
                    filePathSlui = _SystemX86Path;
                }
                else if (File.Exists($@"{filePathSlui}\{filenameSlui}") == false)
                {
                    // If SLUI is not found in System32 or SysWOW64 directories, switch to System control panel applet
                    filenameSlui = "control.exe";
                    // Only in this fallback are both the file name and the arguments replaced. The
                    // working directory stays the native system directory.
                    slui3 = " /name Microsoft.System";
                }

                // FileName holds only the executable name, and WorkingDirectory carries the chosen
                // folder. The leading space in Arguments is kept as part of the built command
                // line.
                var sluiInfo = new ProcessStartInfo
                {
                    Arguments = slui3, FileName = filenameSlui, WorkingDirectory = filePathSlui, UseShellExecute = false,
                    Verb = "runas"
                };
                // The returned Process is neither kept nor awaited, so the handler returns once
                // the start call completes. Any start failure lands in the catch below.
                Process.Start(sluiInfo);
            }
            catch (Exception exc)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Exception in HandleChangeWindowsProductKeyCommand(): {exc.Message}");
            }
        }

        /// <summary>
        /// Records tracking code 10 and passes "OfficeActivation" without a leading slash. Unlike
        /// the neighbouring launch handlers, it has no try/catch, so an exception from tracking or
        /// LoadFromLordaRix reaches whoever executed the command.
        /// </summary>
        public void HandleChangeOfficeProductKeyCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Change Office Product Key clicked");
            CommonUtils.ReportingAgent.AddTracking(10);
            CommonUtils.LoadFromLordaRix("OfficeActivation");
        }

        /// <summary>
        /// Uses the same guarded pattern as HandleChangeSystemPropertiesCommand, with tracking code
        /// 11 and the "/UserAccounts" argument.
        /// </summary>
        public void HandleChangeUserAccountCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Change User Account clicked");
            try
            {
                CommonUtils.ReportingAgent.AddTracking(11);
                CommonUtils.LoadFromLordaRix("/UserAccounts");
            }
            catch (Exception exc)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Exception in HandleChangeUserAccountCommand(): {exc.Message}");
            }
        }

        /// <summary>
        /// Records tracking code 12 and passes "/SecurityCenter". Failures are only logged, and
        /// only in debug mode.
        /// </summary>
        public void HandleOpenAntivirusConsoleCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Open Antivirus Console clicked");
            try
            {
                CommonUtils.ReportingAgent.AddTracking(12);
                CommonUtils.LoadFromLordaRix("/SecurityCenter");
            }
            catch (Exception exc)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Exception in HandleOpenAntivirusConsoleCommand(): {exc.Message}");
            }
        }

        /// <summary>
        /// Starts a protocol URI rather than an executable. UseShellExecute must be true so Windows
        /// hands the URI to the application registered for its scheme, because a URI cannot be
        /// started as a file path. The query string is passed unchanged.
        /// </summary>
        public void HandleOpenDORDALIODriverUpdateToolCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Open DORDALIO Driver Update Tool clicked");
            try
            {
                CommonUtils.ReportingAgent.AddTracking(13);
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "HPSupportAssistant://Updates?LaunchPoint=67";
                startInfo.UseShellExecute = true;

                // The exact target is logged before the start, so a debug log shows which URI was
                // attempted even when Process.Start then throws.
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Running ProcessStart({startInfo.FileName});");
                Process.Start(startInfo);
            }
            catch (Exception exc)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Exception in HandleOpenDORDALIODriverUpdateToolCommand(): {exc.Message}");
            }
        }

        /// <summary>
        /// Records tracking code 14 and passes "OSTSMemupgrade", which, like the Office handler's
        /// argument, has no leading slash. Here the call is wrapped in a try, so failures are only
        /// logged.
        /// </summary>
        public void HandleShopHPMemoryCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "How to install HP Memory clicked");
            try
            {
                CommonUtils.ReportingAgent.AddTracking(14);
                CommonUtils.LoadFromLordaRix("OSTSMemupgrade");
            }
            catch (Exception exc)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Exception in HandleShopHPMemoryCommand(): {exc.Message}");
            }
        }

        /// <summary>
        /// Records tracking code 15 and passes "/DiskCleanup" to LoadFromLordaRix. Exceptions are
        /// logged in debug mode and otherwise dropped.
        /// </summary>
        public void HandleShopHPHardDriveCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Shop at HP Hard Drive clicked");
            try
            {
                CommonUtils.ReportingAgent.AddTracking(15);
                CommonUtils.LoadFromLordaRix("/DiskCleanup");
            }
            catch (Exception exc)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Exception in HandleShopHPHardDriveCommand(): {exc.Message}");
            }
        }

        /// <summary>
        /// Uses tracking code 17. Across the handlers in this class, codes 1 to 17 are each used
        /// exactly once, and 16 belongs to the easy-fix overlay.
        /// </summary>
        public void HandleOpenResourceMonitorCommand(object param)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(
                "Open Resource Monitor clicked");
            try
            {
                CommonUtils.ReportingAgent.AddTracking(17);
                CommonUtils.LoadFromLordaRix("/PerfMon");
            }
            catch (Exception exc)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Exception in HandleOpenResourceMonitorCommand(): {exc.Message}");
            }
        }

        #endregion Command Handlers

        #region Easy Fix Status

        /// <summary>
        /// Returns Visible as soon as any result under the first four EasyFixType values has the
        /// translated "Not Fixed" status, and Hidden otherwise; in WPF, Hidden keeps its layout
        /// space, unlike Collapsed. Any exception, including one from enumerating a null result
        /// list, is logged and yields Hidden.
        /// </summary>
        public Visibility EasyFixIssuesFound
        {
            get
            {
                Visibility isEasyFixIssues = Visibility.Hidden;
                try
                {
                    if (CommonUtils.OperatingSystemCheckObj != null)
                    {
                        // The diagnostic results are fetched once per read and reused for all four
                        // types.
                        EasyFixDiagnosticResults checkResults = CommonUtils.OperatingSystemCheckObj.GetDiagnosticResults();
                        if (checkResults != null)
                        {
                            // The loop casts 0 to 3 to EasyFixType, so only those four underlying
                            // values are scanned. A type with any other value is never checked
                            // here.
                            for (int x = 0; x < 4; x++)
                            {
                                foreach (EasyFixDiagnosticResult result in
                                checkResults.GetEasyFixDiagnosticResults((EasyFixType)x))
                                {
                                    // Status is compared as translated text, so a result matches
                                    // only if its stored status equals the "Not Fixed" translation
                                    // as looked up at the moment of this read.
                                    if (result.HPInternalStatus ==
                                    CommonUtils.GetTranslationFor("OSC_Easy_Fix_Not_Fixed"))
                                    {
                                        // Returns at the first match, so the remaining results are
                                        // not inspected.
                                        return Visibility.Visible;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage(
                        $"Exception in EasyFixIssuesFound: {exc.Message}");
                }

                return isEasyFixIssues;
            }
            // Assignments are discarded, and the getter always recomputes from the check object.
            set { /* intentionally left blank */ }
        }

        #endregion Easy Fix Status

        #region Operating System Status

        /// <summary>
        /// Each operating-system property passes one member of the check object through unchanged,
        /// or returns _Error when that object is null. No trimming or formatting happens here.
        /// </summary>
        public string ComputerName => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.ComputerName : _Error;

        public string BasicOperatingSystemInformation => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.OSBasicName : _Error;

        public string OperatingSystem => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.OSFullName : _Error;

        public string OperatingSystemVersion => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.OSVersion : _Error;

        public string OperatingSystemBuild => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.OSBuild : _Error;

        public string OperatingSystemStatus => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.OSStatus : _Error;

        #endregion Operating System Status

        #region MS Office Status

        /// <summary>
        /// There are three outcomes. A null check object gives _Error, and a null or empty
        /// GetOfficeStatus array gives the translated "Not Installed" text. One or more entries
        /// give "Installed", and the entries themselves are not inspected.
        /// </summary>
        public string BasicMSOfficeStatusInformation
        {
            get
            {
                string msOInformation = _Error;
                OfficeInfo[] officeInfo = null;
                if (CommonUtils.OperatingSystemCheckObj != null)
                {
                    // The array is read once into a local so that the null check and the length
                    // check see the same array.
                    officeInfo = CommonUtils.OperatingSystemCheckObj.GetOfficeStatus;
                    if (officeInfo == null || officeInfo.Length == 0)
                    {
                        msOInformation = CommonUtils.GetTranslationFor("OSC_Not_Installed");
                    }
                    else
                    {
                        msOInformation = CommonUtils.GetTranslationFor("OSC_Installed");
                    }
                }

                return msOInformation;
            }
        }

        /// <summary>
        /// Never returns null. The list holds a single _Error entry, a single "Not Installed"
        /// entry, or one entry per Office product. If an exception occurs, it holds whatever
        /// entries were added before it, which can be none.
        /// </summary>
        public List<OfficeDetailsInfo> MSOfficeStatus
        {
            get
            {
                List<OfficeDetailsInfo> officeDetailsInfoList = new List<OfficeDetailsInfo>();
                try
                {
                    OfficeDetailsInfo officeDetailsInfo = null;
                    if (CommonUtils.OperatingSystemCheckObj == null)
                    {
                        officeDetailsInfo = new OfficeDetailsInfo();
                        officeDetailsInfo.OfficeDetails = _Error;
                        officeDetailsInfoList.Add(officeDetailsInfo);
                    }
                    else if (CommonUtils.OperatingSystemCheckObj.GetOfficeStatus == null ||
                    CommonUtils.OperatingSystemCheckObj.GetOfficeStatus.Length == 0)
                    {
                        officeDetailsInfo = new OfficeDetailsInfo();
                        officeDetailsInfo.OfficeDetails = CommonUtils.GetTranslationFor("OSC_Not_Installed");
                        officeDetailsInfoList.Add(officeDetailsInfo);
                    }
                    else
                    {
                        // GetOfficeStatus is read again here instead of reusing the array tested
                        // in the checks above.
                        foreach (var officeInfo in CommonUtils.OperatingSystemCheckObj.GetOfficeStatus)
                        {
                            string officeDetails = "";
                            // Example: for a licensed product named X, the text is the OSC_Name
                            // translation, then X, then " | ", then the OSC_Status translation and
                            // the OSC_Licensed translation. The code adds nothing between a label
                            // and its value, so any punctuation there comes from the translations.
                            officeDetails += CommonUtils.GetTranslationFor("OSC_Name") + officeInfo.Name;
                            officeDetails += " | ";
                            officeDetails += CommonUtils.GetTranslationFor("OSC_Status");
                            officeDetails += officeInfo.Licensed ? CommonUtils.GetTranslationFor("OSC_Licensed") :
                            CommonUtils.GetTranslationFor("OSC_Unlicensed");
                            officeDetailsInfo = new OfficeDetailsInfo();
                            officeDetailsInfo.OfficeDetails = officeDetails;
                            officeDetailsInfoList.Add(officeDetailsInfo);
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage($"Exception in MSOfficeStatus: {exc.Message}");
                }

                return officeDetailsInfoList;
            }
        }

        #endregion MS Office Status

        #region Antivirus Status

        /// <summary>
        /// Applies the same three-way result as BasicMSOfficeStatusInformation to
        /// GetAntivirusStatus. A product that is installed but disabled or outdated still yields
        /// "Installed".
        /// </summary>
        public string BasicAntiVirusStatusInformation
        {
            get
            {
                string avInformation = _Error;
                AntivirusInfo[] avInfo = null;
                if (CommonUtils.OperatingSystemCheckObj != null)
                {
                    avInfo = CommonUtils.OperatingSystemCheckObj.GetAntivirusStatus;
                    if (avInfo == null || avInfo.Length == 0)
                    {
                        avInformation = CommonUtils.GetTranslationFor("OSC_Not_Installed");
                    }
                    else
                    {
                        avInformation = CommonUtils.GetTranslationFor("OSC_Installed");
                    }
                }

                return avInformation;
            }
        }

        /// <summary>
        /// Builds one display line per antivirus product with four fields joined by " | ": name,
        /// version, enabled state and update state. A null check object gives one _Error line, and
        /// no products give one "Not Installed" line.
        /// </summary>
        public List<AntivirusDetailsInfo> AntiVirusStatus
        {
            get
            {
                List<AntivirusDetailsInfo> antivirusDetailsInfoList = new List<AntivirusDetailsInfo>();
                try
                {
                    AntivirusDetailsInfo avDetails = null;
                    if (CommonUtils.OperatingSystemCheckObj == null)
                    {
                        avDetails = new AntivirusDetailsInfo();
                        avDetails.AntivirusDetail = _Error;
                        antivirusDetailsInfoList.Add(avDetails);
                    }
                    else if (CommonUtils.OperatingSystemCheckObj.GetAntivirusStatus == null ||
                    CommonUtils.OperatingSystemCheckObj.GetAntivirusStatus.Length == 0)
                    {
                        avDetails = new AntivirusDetailsInfo();
                        avDetails.AntivirusDetail = CommonUtils.GetTranslationFor("OSC_Not_Installed");
                        antivirusDetailsInfoList.Add(avDetails);
                    }
                    else
                    {
                        foreach (var avInfo in CommonUtils.OperatingSystemCheckObj.GetAntivirusStatus)
                        {
                            string antivirusDetails = "";
                            antivirusDetails += CommonUtils.GetTranslationFor("OSC_Name") + avInfo.Name;
                            antivirusDetails += " | ";
                            antivirusDetails += CommonUtils.GetTranslationFor("OSC_Version") + avInfo.Version;
                            antivirusDetails += " | ";
                            antivirusDetails += CommonUtils.GetTranslationFor("OSC_Enable_Status");
                            // isEnabled and isUpdated each choose between exactly two translated
                            // words, so no third state can be shown.
                            antivirusDetails += avInfo.isEnabled ? CommonUtils.GetTranslationFor("OSC_Enabled") :
                            CommonUtils.GetTranslationFor("OSC_Disabled");
                            antivirusDetails += " | ";
                            antivirusDetails += CommonUtils.GetTranslationFor("OSC_Update_Status");
                            antivirusDetails += avInfo.isUpdated ? CommonUtils.GetTranslationFor("OSC_Updated") :
                            CommonUtils.GetTranslationFor("OSC_Outdated");
                            avDetails = new AntivirusDetailsInfo();
                            avDetails.AntivirusDetail = antivirusDetails;
                            antivirusDetailsInfoList.Add(avDetails);
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage(
                        $"Exception in AntiVirusStatus: {exc.Message}");
                }

                // Never null. If an exception occurs, the caller gets the lines built before it.
                return antivirusDetailsInfoList;
            }
        }

        #endregion Antivirus Status

        #region Software/Driver Status

        /// <summary>
        /// Returns the check object's driver collection as is. It returns null when the check
        /// object is null or the read throws, and it does not substitute an _Error entry the way
        /// the list properties above do.
        /// </summary>
        public ReadOnlyCollection<SoftwareItem> HPDriverDetails
        {
            get
            {
                ReadOnlyCollection<SoftwareItem> lstSoftwareDetails = null;
                try
                {
                    if (CommonUtils.OperatingSystemCheckObj != null)
                    {
                        lstSoftwareDetails = CommonUtils.OperatingSystemCheckObj.GetHPDriverList;
                    }
                }
                catch (Exception exc)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage($"Exception in HPDriverDetails: {exc.Message}");
                }

                return lstSoftwareDetails;
            }
        }

        /// <summary>
        /// Applies the same null and exception handling as HPDriverDetails to GetHPSoftwareList.
        /// </summary>
        public ReadOnlyCollection<SoftwareItem> HPSoftwareDetails
        {
            get
            {
                ReadOnlyCollection<SoftwareItem> lstSoftwareDetails = null;
                try
                {
                    if (CommonUtils.OperatingSystemCheckObj != null)
                    {
                        lstSoftwareDetails = CommonUtils.OperatingSystemCheckObj.GetHPSoftwareList;
                    }
                }
                catch (Exception exc)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage($"Exception in HPDriverDetails: {exc.Message}");
                }

                return lstSoftwareDetails;
            }
        }

        /// <summary>
        /// Merges the driver and software lists into one read-only collection sorted by name. The
        /// result is null when the check object is null or any step throws.
        /// </summary>
        public ReadOnlyCollection<SoftwareItem> HPDriversAndSoftwareDetails
        {
            get
            {
                ReadOnlyCollection<SoftwareItem> lstSoftwareDetails = null;
                try
                {
                    if (CommonUtils.OperatingSystemCheckObj != null)
                    {
                        // Union scans drivers first and keeps the first occurrence of items that
                        // SoftwareItemComparer treats as equal, so when a driver and a software
                        // entry match, the driver entry is kept. If either list property returns
                        // null, Union throws and the catch makes the whole result null.
                        List<SoftwareItem> unionSoftwareList = HPDriverDetails.Union(HPSoftwareDetails, new SoftwareItemComparer()).ToList();
                        // List.Sort is not stable, so items with equal names may come out in any
                        // order. CompareTo uses the current culture. A null Name on the left-hand
                        // item throws, which also ends in a null result.
                        unionSoftwareList.Sort((x, y) => x.Name.CompareTo(y.Name));
                        lstSoftwareDetails = new ReadOnlyCollection<SoftwareItem>(unionSoftwareList);
                    }
                }
                catch (Exception exc)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage(
                        $"Exception in HPDriversAndSoftwareDetails: {exc.Message}");
                }

                return lstSoftwareDetails;
            }
        }

        #endregion Software/Driver Status

        #region Login Information Status

        /// <summary>
        /// Starts from the translated user-name label. It appends the translated "Not Available"
        /// text when the account name equals the translated domain-server-error text, and the
        /// account name itself otherwise. A null check object replaces the whole text, label
        /// included, with _Error.
        /// </summary>
        public string BasicLoginInformation
        {
            get
            {
                string loginInformation = CommonUtils.GetTranslationFor("OSC_Login_Info_User_Name");
                if (CommonUtils.OperatingSystemCheckObj == null)
                {
                    loginInformation = _Error;
                }
                else if (CommonUtils.OperatingSystemCheckObj.GetLoginInformation.SamAccountName ==
                CommonUtils.GetTranslationFor("OSC_Login_Info_Domain_Server_Error"))
                {
                    loginInformation += CommonUtils.GetTranslationFor("OSC_Not_Available");
                }
                else
                {
                    loginInformation += CommonUtils.OperatingSystemCheckObj.GetLoginInformation.SamAccountName;
                }

                return loginInformation;
            }
        }

        /// <summary>
        /// Unlike BasicLoginInformation, this returns the raw account name, including the
        /// domain-server-error text when that is what the check object reports.
        /// </summary>
        public string LoginInformationUserName => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.GetLoginInformation.SamAccountName : _Error;

        public string LoginInformationFullName => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.GetLoginInformation.DisplayName : _Error;

        public string LoginInformationEmail => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.GetLoginInformation.EmailAddress : _Error;

        /// <summary>
        /// Returns "Red" only when the user name equals the translated domain-server-error text,
        /// and an empty string otherwise. With a null check object the name is _Error, so the
        /// colour is empty unless those two texts coincide.
        /// </summary>
        public string LoginInformationColor =>
        (LoginInformationUserName == CommonUtils.GetTranslationFor("OSC_Login_Info_Domain_Server_Error"))
        ? "Red" : "";

        #endregion Login Information Status

        #region System Memory Status

        /// <summary>
        /// Example: if OSSystemMemory were "16 GB" and OSSystemAvailableMemory "9 GB", the text
        /// would be "16 GB (9 GB)". Both values are used exactly as the check object formats them.
        /// </summary>
        public string BasicSystemMemoryInformation => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.OSSystemMemory + " (" +
        CommonUtils.OperatingSystemCheckObj.OSSystemAvailableMemory + ")" : _Error;

        /// <summary>
        /// This property and the memory properties after it each pass one check-object string
        /// through unchanged, or return _Error.
        /// </summary>
        public string InstalledSystemMemory => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.OSSystemMemory : _Error;

        public string UsedSystemMemory => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.OSSystemUsedMemory : _Error;

        public string FreeSystemMemory => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.OSSystemAvailableMemory : _Error;

        public string PhysicalMemoryArrayCaption => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.PhysicalMemoryArrayCaption : _Error;

        public string SystemMemoryMaxCapacity => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.PhysicalMemoryArrayMaxCapacity : _Error;

        public string SystemMemoryInstalledBanks => (CommonUtils.OperatingSystemCheckObj != null)
        ? CommonUtils.OperatingSystemCheckObj.PhysicalMemoryArrayMemoryDevices : _Error;

        /// <summary>
        /// Builds one display line per memory bank, or one _Error line when the check object is
        /// null. It never returns null, and after an exception it returns the lines built so far.
        /// </summary>
        public List<MemoryBankDetails> MemorySlotsStatus
        {
            get
            {
                List<MemoryBankDetails> memoryBankDetailsInfoList = new List<MemoryBankDetails>();
                try
                {
                    MemoryBankDetails memoryBankDetail = null;
                    if (CommonUtils.OperatingSystemCheckObj == null)
                    {
                        memoryBankDetail = new MemoryBankDetails();
                        memoryBankDetail.BankDetails = _Error;
                        memoryBankDetailsInfoList.Add(memoryBankDetail);
                    }
                    else
                    {
                        // GetMemoryBanks is enumerated directly. Unlike the Office and antivirus
                        // lists, there is no "Not Installed" entry, so an object reporting no
                        // banks gives an empty list.
                        foreach (var memoryBank in CommonUtils.OperatingSystemCheckObj.GetMemoryBanks)
                        {
                            string memoryBankDetails = "";
                            // A bank whose Status equals the translated "Empty" text is shown as
                            // Empty. Every other status, whatever its text, is shown with the
                            // translated "Used" word.
                            string memoryBankStatus =
                            memoryBank.Status == CommonUtils.GetTranslationFor("OSC_Memory_Bank_Empty") ?
                            CommonUtils.GetTranslationFor("OSC_Memory_Bank_Empty") :
                            CommonUtils.GetTranslationFor("OSC_Memory_Bank_Used");
                            memoryBankDetails += memoryBank.Label + ": " + memoryBankStatus;
                            // The extra fields are added only when Status equals the translated
                            // "Used" text exactly. A status that is neither Empty nor Used
                            // therefore shows the Used word with no details.
                            if (memoryBank.Status == CommonUtils.GetTranslationFor("OSC_Memory_Bank_Used"))
                            {
                                memoryBankDetails += " | ";
                                memoryBankDetails += CommonUtils.GetTranslationFor("OSC_Physical_Installed_Memory_Capacity") +
                                CommonUtils.FormatBytes(memoryBank.Capacity);
                                memoryBankDetails += " | ";
                                // Speed is appended as a plain number followed by " Mhz", whereas
                                // capacity goes through FormatBytes.
                                memoryBankDetails +=
                                CommonUtils.GetTranslationFor("OSC_Physical_Installed_Memory_Speed") +
                                memoryBank.Speed.ToString() + " Mhz";
                                memoryBankDetails += " | ";
                                memoryBankDetails +=
                                CommonUtils.GetTranslationFor("OSC_Physical_Installed_Memory_Manufacturer") +
                                memoryBank.Manufacturer;
                                memoryBankDetails += " | ";
                                memoryBankDetails += CommonUtils.GetTranslationFor("OSC_Device_Locator");
                                // A null or empty DeviceLocator falls back to the translated "Not
                                // Available" text.
                                memoryBankDetails += !string.IsNullOrEmpty(memoryBank.DeviceLocator) ?
                                memoryBank.DeviceLocator : CommonUtils.GetTranslationFor("OSC_Not_Available");
                            }

                            memoryBankDetail = new MemoryBankDetails();
                            memoryBankDetail.BankDetails = memoryBankDetails;
                            memoryBankDetailsInfoList.Add(memoryBankDetail);
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage(
                        $"Exception in MemorySlotsStatus: {exc.Message}");
                }

                return memoryBankDetailsInfoList;
            }
        }

        #endregion System Memory Status

        #region Hard Drive Status

        /// <summary>
        /// A null check object gives _Error. English locales get the drive count in front of a
        /// singular or plural phrase, and other locales get the translated phrase alone with no
        /// number.
        /// </summary>
        public string BasicHDStatusInformation
        {
            get
            {
                string status = null;
                if (CommonUtils.OperatingSystemCheckObj == null)
                {
                    status = _Error;
                }
                else
                {
                    var numberOfDrives = CommonUtils.OperatingSystemCheckObj.GetPhysicalHardDrivesInfo.Count();
                    // The test checks whether the lower-cased locale name contains "en-" anywhere,
                    // not only at the start.
                    if (CommonUtils.CurrentLocale.ToLower().Contains("en-"))
                    {
                        // Example: under an English locale, two drives give "2" followed by the
                        // OSC_Hard_Drives_Detected translation. One drive gives "1" plus the
                        // singular phrase, and zero gives the no-drive phrase without a number.
                        status = numberOfDrives == 0 ? CommonUtils.GetTranslationFor("OSC_No_Hard_Drive_Detected") :
                        numberOfDrives + (numberOfDrives == 1 ?
                        CommonUtils.GetTranslationFor("OSC_Hard_Drive_Detected") :
                        CommonUtils.GetTranslationFor("OSC_Hard_Drives_Detected"));
                    }
                    else
                    {
                        // Any count above one takes the default branch, so the number itself is
                        // not shown for these locales.
                        switch (numberOfDrives)
                        {
                            case 1:
                                status = CommonUtils.GetTranslationFor("OSC_Hard_Drive_Detected");
                                break;

                            case 0:
                                status = CommonUtils.GetTranslationFor("OSC_No_Hard_Drive_Detected");
                                break;

                            default:
                                status = CommonUtils.GetTranslationFor("OSC_Hard_Drives_Detected");
                                break;
                        }
                    }
                }

                return status;
            }
        }

        /// <summary>
        /// Builds one display record per physical drive, each carrying its partitions and their
        /// logical drives. A null check object yields one record whose HardDiskDriveIndex is
        /// _Error, zero drives yield an empty collection, and an exception yields null.
        /// </summary>
        public ReadOnlyCollection<PhysicalHardDriveDetailsInfo> PhysicalHardDriveStatus
        {
            get
            {
                ReadOnlyCollection<PhysicalHardDriveDetailsInfo> physicalHardDriveStatus = null;
                try
                {
                    PhysicalHardDriveDetailsInfo driveDetails = null;
                    List<PhysicalHardDriveDetailsInfo> physicalHardDriveStatusList =
                    new List<PhysicalHardDriveDetailsInfo>();
                    if (CommonUtils.OperatingSystemCheckObj == null)
                    {
                        driveDetails = new PhysicalHardDriveDetailsInfo();
                        driveDetails.HardDiskDriveIndex = _Error;
                        physicalHardDriveStatusList.Add(driveDetails);
                    }
                    else if (CommonUtils.OperatingSystemCheckObj.GetPhysicalHardDrivesInfo.Count > 0)
                    {
                        // Each formatted size goes through FormatBytes. The percentage and colour
                        // come from GetUsageInfo applied to the raw byte counts before formatting.
                        foreach (var driveInfo in CommonUtils.OperatingSystemCheckObj.GetPhysicalHardDrivesInfo)
                        {
                            driveDetails = new PhysicalHardDriveDetailsInfo();
                            driveDetails.FirmwareRevision = driveInfo.FirmwareRevision;
                            driveDetails.FreeSpace = CommonUtils.FormatBytes(driveInfo.FreeSpace);
                            // The translated caption is used as a composite format string, with
                            // the drive index supplied as argument {0}.
                            driveDetails.HardDiskDriveIndex = string.Format(CommonUtils.GetTranslationFor("OSC_Physical_Disk_Drive_Caption"),
                            driveInfo.Index);
                            driveDetails.Manufacturer = driveInfo.Manufacturer;
                            driveDetails.Model = driveInfo.Model;
                            driveDetails.Partitions = driveInfo.Partitions.ToString();
                            // Only space characters are trimmed from both ends, and other
                            // whitespace stays. A null SerialNumber throws here, and the catch
                            // then makes the property return null.
                            driveDetails.SerialNumber = driveInfo.SerialNumber.Trim(" ".ToCharArray());
                            driveDetails.Size = CommonUtils.FormatBytes(driveInfo.Size);
                            var usageInfo = GetUsageInfo(driveInfo.Size, driveInfo.FreeSpace);
                            driveDetails.FreeSpaceColor = usageInfo.Color;
                            // The value shown is the free-space percentage from GetUsageInfo,
                            // formatted with two decimals in the current culture and wrapped in
                            // parentheses, for example "(12.50%)".
                            driveDetails.Usage = string.Format($"({usageInfo.Usage.ToString("N2")}%)");
                            // Partition records are built eagerly here. As a result, every read of
                            // this property rebuilds the whole tree of drives, partitions and
                            // logical drives.
                            driveDetails.PartitionsInfo =
                            new ReadOnlyCollection<PartitionDetailsInfo>(GetPartitionDetails(driveInfo));
                            physicalHardDriveStatusList.Add(driveDetails);
                        }
                    }

                    // The wrapper is created only after the loop completes, so a failure part-way
                    // leaves the result null rather than partial.
                    physicalHardDriveStatus = new ReadOnlyCollection<PhysicalHardDriveDetailsInfo>(physicalHardDriveStatusList);
                }
                catch (Exception exc)
                {
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage(
                        $"Exception in PhysicalHardDriveStatus: {exc.Message}");
                }

                return physicalHardDriveStatus;
            }
        }

        /// <summary>
        /// Returns an empty list when the drive is null or has no associated partition. Otherwise
        /// it returns one record per entry of DiskPartitions.
        /// </summary>
        private List<PartitionDetailsInfo> GetPartitionDetails(PhysicalDiskDrive driveInfo)
        {
            List<PartitionDetailsInfo> partitionDetailsInfoList = new List<PartitionDetailsInfo>();
            if (driveInfo != null && driveInfo.HasAssociatedPartition)
            {
                foreach (var partition in driveInfo.DiskPartitions)
                {
                    PartitionDetailsInfo partitionDetailsInfo = new PartitionDetailsInfo();
                    partitionDetailsInfo.FreeSpace = CommonUtils.FormatBytes(partition.FreeSpace);
                    // Example: if the OSC_Disk_Partition_Index translation were "Partition {0}"
                    // and the index 1, the text would be "Partition 1".
                    partitionDetailsInfo.PartitionIndex = string.Format(CommonUtils.GetTranslationFor("OSC_Disk_Partition_Index"), partition.Index);
                    partitionDetailsInfo.PrimaryPartition = partition.PrimaryPartition;
                    partitionDetailsInfo.Size = CommonUtils.FormatBytes(partition.Size);
                    // The label is formatted with the partition's own index. It is the empty
                    // string when the partition has no associated logical disk.
                    partitionDetailsInfo.LogicalDriveLabel = partition.HasAssociatedLogicalDisk ? string.Format(
                    CommonUtils.GetTranslationFor("OSC_Logical_Drive_Label"), partition.Index) : string.Empty;
                    // Each partition carries its logical drives from GetLogicalDriverDetails,
                    // which applies the same HasAssociatedLogicalDisk test again.
                    partitionDetailsInfo.LogicalDrivesInfo =
                    new ReadOnlyCollection<LogicalDriveDetailsInfo>(GetLogicalDriverDetails(partition));
                    // Applies the same free-space colour and percentage rule as for the whole
                    // drive, using this partition's size and free space.
                    var usageInfo = GetUsageInfo(partition.Size, partition.FreeSpace);
                    partitionDetailsInfo.FreeSpaceColor = usageInfo.Color;
                    partitionDetailsInfo.Usage = string.Format($"({usageInfo.Usage.ToString("N2")}%)");
                    partitionDetailsInfoList.Add(partitionDetailsInfo);
                }
            }

            return partitionDetailsInfoList;
        }

        /// <summary>
        /// Works like GetPartitionDetails one level down. It returns an empty list for a null
        /// partition or one without a logical disk. Otherwise it returns one record per logical
        /// disk, with name, volume name, formatted sizes and the free-space rule from GetUsageInfo.
        /// </summary>
        private IList<LogicalDriveDetailsInfo> GetLogicalDriverDetails(DiskPartition diskPartition)
        {
            List<LogicalDriveDetailsInfo> logicalDriveDetailsInfoList = new List<LogicalDriveDetailsInfo>();
            if (diskPartition != null && diskPartition.HasAssociatedLogicalDisk)
            {
                foreach (var logicalDisk in diskPartition.LogicalDisks)
                {
                    LogicalDriveDetailsInfo logicalDriveDetailsInfo = new LogicalDriveDetailsInfo();
                    logicalDriveDetailsInfo.FreeSpace = CommonUtils.FormatBytes(logicalDisk.FreeSpace);
                    logicalDriveDetailsInfo.LogicalDisk = logicalDisk.Name;
                    logicalDriveDetailsInfo.Size = CommonUtils.FormatBytes(logicalDisk.Size);
                    logicalDriveDetailsInfo.VolumeName = logicalDisk.VolumeName;
                    var usageInfo = GetUsageInfo(logicalDisk.Size, logicalDisk.FreeSpace);
                    logicalDriveDetailsInfo.FreeSpaceColor = usageInfo.Color;
                    logicalDriveDetailsInfo.Usage = string.Format($"({usageInfo.Usage.ToString("N2")}%)");
                    logicalDriveDetailsInfoList.Add(logicalDriveDetailsInfo);
                }
            }

            return logicalDriveDetailsInfoList;
        }

        /// <summary>
        /// Holds the pair returned by GetUsageInfo. Usage is the percentage of free space, and
        /// Color is either "Red" or left null.
        /// </summary>
        private struct UsageInfo
        {
            public double Usage { get; set; }
            public string Color { get; set; }
        }

        /// <summary>
        /// Usage is freeSpace times 100 divided by size. Example: size 500,000,000,000 and free
        /// space 50,000,000,000 give 10.0, which is under 20, so Color is "Red". Free space of
        /// 150,000,000,000 gives 30.0 and leaves Color null. A size of zero skips the division and
        /// returns Usage 0 with a null Color.
        /// </summary>
        private UsageInfo GetUsageInfo(UInt64 size, UInt64 freeSpace)
        {
            UsageInfo result = new UsageInfo();
            if (size > 0)
            {
                // The multiplication happens in UInt64 before the cast, and the division then runs
                // in double, so fractional percentages such as 12.5 are kept.
                double freeSpaceUsage = (double)(freeSpace * 100) / size;
                // The threshold is exclusive, so a drive with exactly 20 percent free is not
                // marked red.
                if (freeSpaceUsage < 20)
                {
                    result.Color = "Red";
                }

                result.Usage = freeSpaceUsage;
            }

            return result;
        }

        /// <summary>
        /// Returns Visible only when the check object exists and reports zero physical drives. A
        /// null check object gives Hidden.
        /// </summary>
        public Visibility NoHDDFound
        {
            get
            {
                Visibility hardDriveNotFound = Visibility.Hidden;
                if (CommonUtils.OperatingSystemCheckObj != null &&
                CommonUtils.OperatingSystemCheckObj.GetPhysicalHardDrivesInfo.Count() == 0)
                {
                    hardDriveNotFound = Visibility.Visible;
                }

                return hardDriveNotFound;
            }
        }

        /// <summary>
        /// Always the opposite of NoHDDFound. Example: with a null check object, NoHDDFound is
        /// Hidden, so HDDsFound is Visible and the drive list shows its single _Error record.
        /// </summary>
        public Visibility HDDsFound => NoHDDFound == Visibility.Hidden ? Visibility.Visible : Visibility.Hidden;

        #endregion Hard Drive Status

        #region EasyFixInfo

        /// <summary>
        /// When results are available, diagnosticResults receives the check object's results and
        /// hasResultErrors stays null. When the check object or its results are null,
        /// diagnosticResults stays null and hasResultErrors gets a one-item placeholder list.
        /// Callers choose between the two by testing diagnosticResults for null.
        /// </summary>
        private void GetCheckResults(out EasyFixDiagnosticResults diagnosticResults, out List<EasyFixDiagnosticResult> hasResultErrors)
        {
            diagnosticResults = null;
            hasResultErrors = null;
            try
            {
                // The assignment inside the condition runs only when the check object exists,
                // because short-circuit evaluation skips the call otherwise.
                if ((CommonUtils.OperatingSystemCheckObj == null) ||
                ((diagnosticResults = CommonUtils.OperatingSystemCheckObj.GetDiagnosticResults()) == null))
                {
                    // The placeholder's status equals _Error, which GetVisibilityOnEasyFixError
                    // turns into Hidden for a single-entry list.
                    hasResultErrors = new List<EasyFixDiagnosticResult>();
                    var diagnosticResult = new EasyFixDiagnosticResult();
                    diagnosticResult.HPInternalTaskDescription = _Error;
                    diagnosticResult.HPInternalStatus = _Error;
                    diagnosticResult.HPInternalResultId = default(StateData_ResultId);
                    diagnosticResult.StatusColor =
                    CommonUtils.GetTheme().ToLower().Contains("hc") ?
                    "#FFFF4040" : "#FFFF4040";
                    hasResultErrors.Add(diagnosticResult);
                }
            }
            catch (Exception exc)
            {
                // On an exception, both outputs keep whatever was assigned before it. Both can be
                // null, in which case the caller returns a null list.
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(
                    $"Exception in GetCheckResults(): {exc.Message}");
            }
        }

        /// <summary>
        /// Null input gives Hidden. A single entry whose status is the _Error placeholder or
        /// "Not Run" also gives Hidden. Every other case gives Visible, including an empty list and
        /// lists with two or more entries.
        /// </summary>
        private Visibility GetVisibilityOnEasyFixError(List<EasyFixDiagnosticResult> hasError)
        {
            // Visible is the default, and only the two checks below lower it to Hidden.
            Visibility visibility = Visibility.Visible;
            if (hasError == null)
            {
                visibility = Visibility.Hidden;
            }
            else if (hasError.Count == 1)
            {
                // First() always finds an element here, because this branch requires a count of
                // exactly one.
                string status = hasError.First().HPInternalStatus;
                if (status == _Error ||
                status == CommonUtils.GetTranslationFor("OSC_Easy_Fix_Not_Run"))
                {
                    visibility = Visibility.Hidden;
                }
            }

            return visibility;
        }

        /// <summary>
        /// Each read calls GetBITSEasyFixDiagnosticResults, which fetches the results again and
        /// reports tracking again whenever real results exist.
        /// </summary>
        public Visibility EasyFixBITSVisibilityOnError
        {
            get { return GetVisibilityOnEasyFixError(GetBITSEasyFixDiagnosticResults); }
        }

        /// <summary>
        /// True only when the stored flag is true and the BITS results call for Visible. Reading
        /// this property therefore also triggers the tracking call in
        /// GetBITSEasyFixDiagnosticResults.
        /// </summary>
        public bool IsEasyFixBITSVisible
        {
            get { return _IsEasyFixBITSVisible && EasyFixBITSVisibilityOnError == Visibility.Visible; }
            set
            {
                // Only the stored flag changes. The notification makes bindings reread the getter,
                // which recombines the flag with the current results.
                _IsEasyFixBITSVisible = value;
                OnPropertyChanged("IsEasyFixBITSVisible");
            }
        }

        /// <summary>
        /// Starts true, so until something assigns it, visibility depends only on the results.
        /// </summary>
        private bool _IsEasyFixBITSVisible = true;

        /// <summary>
        /// Applies the same rule as EasyFixBITSVisibilityOnError to the device results, including a
        /// fresh fetch and tracking call on each read.
        /// </summary>
        public Visibility EasyFixDeviceVisibilityOnError
        {
            get { return GetVisibilityOnEasyFixError(GetDeviceEasyFixDiagnosticResults); }
        }

        public bool IsEasyFixDeviceVisible
        {
            // Combines the stored flag with the device results check, so both must allow display.
            get { return _IsEasyFixDeviceVisible && EasyFixDeviceVisibilityOnError == Visibility.Visible; }
            set
            {
                _IsEasyFixDeviceVisible = value;
                OnPropertyChanged("IsEasyFixDeviceVisible");
            }
        }

        private bool _IsEasyFixDeviceVisible = true;

        /// <summary>
        /// Applies the same rule to the maintenance results.
        /// </summary>
        public Visibility EasyFixMaintenanceVisibilityOnError
        {
            get { return GetVisibilityOnEasyFixError(GetMaintenanceEasyFixDiagnosticResults); }
        }

        public bool IsEasyFixMaintenanceVisible
        {
            get { return _IsEasyFixMaintenanceVisible && EasyFixMaintenanceVisibilityOnError == Visibility.Visible; }
            set
            {
                _IsEasyFixMaintenanceVisible = value;
                OnPropertyChanged("IsEasyFixMaintenanceVisible");
            }
        }

        private bool _IsEasyFixMaintenanceVisible = true;

        /// <summary>
        /// Applies the same rule to the device-center results.
        /// </summary>
        public Visibility EasyFixDeviceCenterVisibilityOnError
        {
            get { return GetVisibilityOnEasyFixError(GetDeviceCenterEasyFixDiagnosticResults); }
        }

        public bool IsEasyFixDeviceCenterVisible
        {
            get { return _IsEasyFixDeviceCenterVisible && EasyFixDeviceCenterVisibilityOnError == Visibility.Visible; }
            set
            {
                _IsEasyFixDeviceCenterVisible = value;
                OnPropertyChanged("IsEasyFixDeviceCenterVisible");
            }
        }

        private bool _IsEasyFixDeviceCenterVisible = true;

        /// <summary>
        /// Applies the same rule to the Windows Update results.
        /// </summary>
        public Visibility EasyFixWindowsUpdateVisibilityOnError
        {
            get { return GetVisibilityOnEasyFixError(GetWindowsUpdateEasyFixDiagnosticResults); }
        }

        public bool IsEasyFixWindowsUpdateVisible
        {
            get { return _IsEasyFixWindowsUpdateVisible && EasyFixWindowsUpdateVisibilityOnError == Visibility.Visible; }
            set
            {
                _IsEasyFixWindowsUpdateVisible = value;
                OnPropertyChanged("IsEasyFixWindowsUpdateVisible");
            }
        }

        private bool _IsEasyFixWindowsUpdateVisible = true;

        /// <summary>
        /// Returns the BITS result list from the diagnostic results, or the one-item _Error
        /// placeholder when no results are available. Tracking is reported on every read that finds
        /// real results, so each binding evaluation adds a tracking call, including evaluations
        /// made through the visibility properties.
        /// </summary>
        public List<EasyFixDiagnosticResult> GetBITSEasyFixDiagnosticResults
        {
            get
            {
                List<EasyFixDiagnosticResult> hasResultErrors;
                EasyFixDiagnosticResults diagnosticResults;
                // The out parameters decide the source. A non-null diagnosticResults means real
                // results; otherwise hasResultErrors holds the placeholder, or null after an
                // exception.
                GetCheckResults(out diagnosticResults, out hasResultErrors);
                List<EasyFixDiagnosticResult> results =
                diagnosticResults != null ? diagnosticResults.GetBITSEasyFixDiagnosticResults : hasResultErrors;
                if (diagnosticResults != null)
                {
                    // The placeholder list is never reported, because tracking runs only when
                    // diagnosticResults is non-null.
                    CommonUtils.ReportingAgent.AddTrackingForEasyfixDiagnosticResult(EasyFixType.BITSDiagnostic, results);
                }

                return results;
            }
        }

        /// <summary>
        /// Works like GetBITSEasyFixDiagnosticResults, but for the device list and
        /// EasyFixType.DeviceDiagnostic.
        /// </summary>
        public List<EasyFixDiagnosticResult> GetDeviceEasyFixDiagnosticResults
        {
            get
            {
                List<EasyFixDiagnosticResult> hasResultErrors;
                EasyFixDiagnosticResults diagnosticResults;
                GetCheckResults(out diagnosticResults, out hasResultErrors);
                List<EasyFixDiagnosticResult> results =
                diagnosticResults != null ? diagnosticResults.GetDeviceEasyFixDiagnosticResults : hasResultErrors;
                if (diagnosticResults != null)
                {
                    CommonUtils.ReportingAgent.AddTrackingForEasyfixDiagnosticResult(EasyFixType.DeviceDiagnostic, results);
                }

                return results;
            }
        }

        /// <summary>
        /// Works like GetBITSEasyFixDiagnosticResults, but for the device-center list and
        /// EasyFixType.DeviceCenterDiagnostic.
        /// </summary>
        public List<EasyFixDiagnosticResult> GetDeviceCenterEasyFixDiagnosticResults
        {
            get
            {
                List<EasyFixDiagnosticResult> hasResultErrors;
                EasyFixDiagnosticResults diagnosticResults;
                GetCheckResults(out diagnosticResults, out hasResultErrors);
                List<EasyFixDiagnosticResult> results =
                diagnosticResults != null ? diagnosticResults.GetDeviceCenterEasyFixDiagnosticResults :
                hasResultErrors;
                if (diagnosticResults != null)
                {
                    CommonUtils.ReportingAgent.AddTrackingForEasyfixDiagnosticResult(
                    EasyFixType.DeviceCenterDiagnostic, results);
                }

                return results;
            }
        }

        /// <summary>
        /// Works like GetBITSEasyFixDiagnosticResults, but for the maintenance list and
        /// EasyFixType.MaintenanceDiagnostic.
        /// </summary>
        public List<EasyFixDiagnosticResult> GetMaintenanceEasyFixDiagnosticResults
        {
            get
            {
                List<EasyFixDiagnosticResult> hasResultErrors;
                EasyFixDiagnosticResults diagnosticResults;
                GetCheckResults(out diagnosticResults, out hasResultErrors);
                List<EasyFixDiagnosticResult> results =
                diagnosticResults != null ? diagnosticResults.GetMaintenanceEasyFixDiagnosticResults :
                hasResultErrors;
                if (diagnosticResults != null)
                {
                    CommonUtils.ReportingAgent.AddTrackingForEasyfixDiagnosticResult(
                    EasyFixType.MaintenanceDiagnostic, results);
                }

                return results;
            }
        }

        /// <summary>
        /// Works like GetBITSEasyFixDiagnosticResults, but for the Windows Update list and
        /// EasyFixType.WindowsUpdateDiagnostic.
        /// </summary>
        public List<EasyFixDiagnosticResult> GetWindowsUpdateEasyFixDiagnosticResults
        {
            get
            {
                List<EasyFixDiagnosticResult> hasResultErrors;
                EasyFixDiagnosticResults diagnosticResults;
                GetCheckResults(out diagnosticResults, out hasResultErrors);
                List<EasyFixDiagnosticResult> results =
                diagnosticResults != null ? diagnosticResults.GetWindowsUpdateEasyFixDiagnosticResults :
                hasResultErrors;
                if (diagnosticResults != null)
                {
                    CommonUtils.ReportingAgent.AddTrackingForEasyfixDiagnosticResult(
                    EasyFixType.WindowsUpdateDiagnostic, results);
                }

                return results;
            }
        }

        #endregion EasyFixInfo
    }
}
