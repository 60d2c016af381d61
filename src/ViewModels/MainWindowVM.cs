/*
 * Runs the main window's state: it holds the current page and the overlay, exposes the window's
 * commands, and reacts to Navigator events. The constructor wires up the commands and subscribes
 * to Navigator's navigation and overlay events. It also stores itself in
 * CommonUtils.MainVMInstance and makes sure a registry key exists. Page changes arrive through
 * HandleNavigationEvent into the AppContent setter, which raises change notifications for the
 * properties that depend on the page. Overlays arrive through the OverlayContent setter, which
 * also makes the overlay visible. The About and Feedback commands start external processes, and
 * closing the app may first offer a feedback prompt.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HP.SupportFramework;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.Localization;
using HP.SupportFramework.UI.Controls;
using HP.SupportFramework.UI.Navigation;
using HP.SupportFramework.UI.ViewModel;
using BrisaZa.Models;
using BrisaZa.Views.Overlays;
using Microsoft.Win32;

namespace BrisaZa.ViewModels
{
    public class MainWindowVM : ViewModelBase
    {
        private ICommand m_BackCommand;
        private ICommand m_RecheckCommand;
        /// <summary>
        /// Set straight from the welcome setting in the constructor, so no change notification
        /// fires for the first value.
        /// </summary>
        private Visibility _overlayvisible;
        /// <summary>
        /// Compared by reference with CommonUtils.TestRunningPage, so IsTestRunning is true only
        /// for that exact page instance.
        /// </summary>
        private UserControl _currentusercontrol;
        private UserControl _currentoverlaycontrol;
        private ICommand m_CloseApp;
        private ICommand m_DispAboutCommand;
        private ICommand m_FeedbackCommand;
        private int m_FeedbackContext;
        /// <summary>
        /// Becomes true once the exit prompt has been shown, so a re-entered HandleAppExit skips
        /// the prompt and goes straight to shutdown.
        /// </summary>
        private bool feedbackGiven;

        public ICommand BackCommand
        {
            get { return m_BackCommand; }
            set { m_BackCommand = value; }
        }

        public ICommand RecheckCommand
        {
            get { return m_RecheckCommand; }
            set { m_RecheckCommand = value; }
        }

        public Visibility IsOverlayVisible
        {
            get { return _overlayvisible; }
            set
            {
                _overlayvisible = value;
                OnPropertyChanged("IsOverlayVisible");
            }
        }

        /// <summary>
        /// Not stored: it is read again from CommonUtils.PreviousPage each time, so bound controls
        /// only refresh when the AppContent setter raises its change.
        /// </summary>
        public bool BackNavigatable
        {
            get { return CommonUtils.PreviousPage != null; }
        }

        public bool IsTestRunning
        {
            get { return _currentusercontrol == CommonUtils.TestRunningPage; }
        }

        public UserControl AppContent
        {
            get
            {
                // The first read starts navigation lazily instead of the constructor doing it.
                if (_currentusercontrol == null)
                {
                    try
                    {
                        // In the designer the operating system info page is shown, so the design
                        // surface has content.
                        if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                        {
                            Navigator.NavigateToUserControl(CommonUtils.GetOperatingSystemInfoPage());
                        }
                        else if (_overlayvisible == Visibility.Collapsed)
                        {
                            Navigator.NavigateToUserControl(CommonUtils.GetTestRunningPage());
                        }
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception.Message + "\r\n\r\n" + exception.StackTrace);
                    }
                }
                // Returns the field as it stands. The navigation above only fills it if Navigator
                // calls back into HandleNavigationEvent before this line; otherwise the result is
                // still null.
                return _currentusercontrol;
            }
            set
            {
                _currentusercontrol = value;
                // IsTestRunning and BackNavigatable depend on the current page, so their changes
                // are raised here as well.
                OnPropertyChanged("AppContent");
                OnPropertyChanged("IsTestRunning");
                OnPropertyChanged("BackNavigatable");
            }
        }

        public UserControl OverlayContent
        {
            get
            {
                // A WelcomeOverlay is created on the first read and reused after that.
                if (_currentoverlaycontrol == null)
                {
                    _currentoverlaycontrol = new WelcomeOverlay();
                }
                return _currentoverlaycontrol;
            }
            set
            {
                _currentoverlaycontrol = value;
                // Assigning any overlay also makes it visible. The visibility change is raised
                // before the content change.
                IsOverlayVisible = Visibility.Visible;
                OnPropertyChanged("OverlayContent");
            }
        }

        public ICommand CloseApp
        {
            get { return m_CloseApp; }
            set { m_CloseApp = value; }
        }

        public ICommand DispAboutCommand
        {
            get { return m_DispAboutCommand; }
            set { m_DispAboutCommand = value; }
        }

        public ICommand FeedbackCommand
        {
            get { return m_FeedbackCommand; }
            set { m_FeedbackCommand = value; }
        }

        public int FeedbackContext
        {
            get { return m_FeedbackContext; }
            set
            {
                m_FeedbackContext = value;
                OnPropertyChanged("FeedbackContext");
            }
        }

        public MainWindowVM()
        {
            // The reporting agent is set up before anything else in the constructor.
            CommonUtils.ReportingAgent = new DataReporting();
            // If the welcome screen is set to hide, the overlay starts collapsed, so the first
            // AppContent read goes straight to the test running page.
            _overlayvisible = new WelcomeVM().IsHideWelcome ? Visibility.Collapsed : Visibility.Visible;
            CloseApp = new RelayCommand(HandleAppExit);
            DispAboutCommand = new RelayCommand(HandleAboutCommand);
            FeedbackCommand = new RelayCommand(HandleFeedbackCommand);
            BackCommand = new RelayCommand(HandleBackButton);
            RecheckCommand = new RelayCommand(HandleRecheckButton);
            Navigator.NavigationUpdated += HandleNavigationEvent;
            Navigator.OverlayVisibilityChanged += HandleOverlayVisibilityChanged;
            Navigator.OverlayContentChanged += HandleOverlayContentChanged;
            // Registered globally so other code can reach this instance through CommonUtils.
            CommonUtils.MainVMInstance = this;
            CreateRegistryEntry();
        }

        private void CreateRegistryEntry()
        {
            try
            {
                string keyPath = "SOFTWARE\\" + HPSACommon.Set64BitPath() + CommonUtils.GetHPPath() + "\\HPActiveSupport\\Resources\\BrisaZa";
                // Opened writable, and created only when it is missing. It is disposed at once
                // because only its existence matters here. Any failure is logged, and only in
                // debug mode.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, true);
                if (key == null)
                {
                    key = Registry.LocalMachine.CreateSubKey(keyPath);
                }
                key.Dispose();
            }
            catch (Exception exception)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in CreateRegistryEntry(): " + exception.Message, DebugLog.IndentType.None);
                }
            }
        }

        internal void RunSilentMode()
        {
            // Navigates directly, without the overlay check that the AppContent getter makes.
            Navigator.NavigateToUserControl(CommonUtils.GetTestRunningPage());
        }

        public void ShowDetailsOverlay(UserControl innerContent, string headerText)
        {
            // The DetailsOverlay's content is cast to OverlayWindow, and its DataContext to
            // DetailsOverlayVM. The header and inner content are filled in before the overlay is
            // assigned, because that assignment shows it.
            DetailsOverlay detailsOverlay = new DetailsOverlay();
            OverlayWindow overlayWindow = detailsOverlay.Content as OverlayWindow;
            (overlayWindow.DataContext as DetailsOverlayVM).OverlayHeaderText = headerText;
            overlayWindow.OverlayContent = innerContent;
            OverlayContent = detailsOverlay;
        }

        private void HandleOverlayContentChanged(object sender, EventArgs args)
        {
            // The sender carries the new overlay control. Senders of any other type are ignored.
            if (sender is UserControl)
            {
                OverlayContent = (UserControl)sender;
            }
        }

        private void HandleOverlayVisibilityChanged(object sender, EventArgs args)
        {
            // The sender carries the desired visibility as a bool. Non-bool senders change
            // nothing.
            if (sender is bool)
            {
                if (Convert.ToBoolean(sender))
                {
                    IsOverlayVisible = Visibility.Visible;
                    return;
                }
                IsOverlayVisible = Visibility.Collapsed;
            }
        }

        public void HandleAboutCommand(object sender)
        {
            string viewerPath = HPSACommon.HPSFViewerPath;
            string locale = CommonUtils.CurrentLocale;
            // For example, with locale "en-US" this gives: BrisaZa_FAQ
            // "<AppPath>\Resources\HTML\en-US" ResourceName=<AppName> version=<AppVersion>. The
            // quotes keep a path that contains spaces as one argument.
            string arguments = "BrisaZa_FAQ \"" + CommonUtils.AppPath + "\\Resources\\HTML\\" + locale + "\" ResourceName=" + CommonUtils.AppName + " version=" + CommonUtils.AppVersion;
            if (DebugLog.IsDebug)
            {
                DebugLog.LogDebugMessage("Launching xml viewer: " + viewerPath + " " + arguments, DebugLog.IndentType.None);
            }
            try
            {
                // A failed launch is swallowed and logged only in debug mode.
                Process.Start(viewerPath, arguments);
            }
            catch (Exception exception)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception when click About :" + Environment.NewLine + exception.ToString(), DebugLog.IndentType.None);
                }
            }
        }

        public void HandleFeedbackCommand(object sender)
        {
            try
            {
                // An empty path means no feedback executable was found, and nothing is launched.
                string feedbackPath = RetrieveCustomerFeedbackPath();
                if (!string.IsNullOrEmpty(feedbackPath))
                {
                    string appIdentity = Assembly.GetEntryAssembly().GetName().Name + "_" + Assembly.GetEntryAssembly().GetName().Version.ToString();
                    if (!string.IsNullOrEmpty(appIdentity))
                    {
                        string arguments = "HPTCE 2 HPSF SysConfig " + appIdentity + " " + FeedbackContext.ToString();
                        LaunchCustomerFeedbackExecutable(feedbackPath, arguments);
                    }
                }
            }
            catch (Exception exception)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception when click Feedback :" + Environment.NewLine + exception.ToString(), DebugLog.IndentType.None);
                }
            }
        }

        private void LaunchCustomerFeedbackExecutable(string path, string arguments)
        {
            // The executable's signature is checked through a framework call. A null or false
            // result stops the launch.
            bool? verified = CommonUtils.InvokeHPFrameworkCommon<bool?>("Security.Validation", "VerifyHPSignature", path);
            if (verified != true)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("LaunchCustomerFeedbackExecutable(): Couldn't verify HPSignature", DebugLog.IndentType.None);
                }
                return;
            }

            try
            {
                Process.Start(new ProcessStartInfo { FileName = path, Arguments = arguments });
            }
            catch (Exception exception)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in LaunchCustomerFeedbackExecutable(): " + exception.Message, DebugLog.IndentType.None);
                }
            }
        }

        private string RetrieveCustomerFeedbackPath()
        {
            // Four candidates are tried in a fixed order, and the first that exists wins. The
            // order is the framework's Resources copy under the x86 Program Files folder, then
            // under Program Files, then the standalone feedback folder under x86, then under
            // Program Files.
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            string hpFolder = "\\" + CommonUtils.GetHPPath();
            string customerFeedbackPath = hpFolder + "\\HP Customer Feedback\\HPCF.exe";
            string supportFrameworkPath = hpFolder + "\\HP Support Framework\\Resources\\HPCF.exe";
            if (File.Exists(programFilesX86 + supportFrameworkPath))
            {
                return programFilesX86 + supportFrameworkPath;
            }
            if (File.Exists(programFiles + supportFrameworkPath))
            {
                return programFiles + supportFrameworkPath;
            }
            if (File.Exists(programFilesX86 + customerFeedbackPath))
            {
                return programFilesX86 + customerFeedbackPath;
            }
            if (File.Exists(programFiles + customerFeedbackPath))
            {
                return programFiles + customerFeedbackPath;
            }
            return string.Empty;
        }

        private void HandleAppExit(object sender)
        {
            // The prompt appears only if it was not shown already, the feedback service allows it,
            // a page is showing, and that page is not the test running page.
            if (!feedbackGiven && new CustomerFeedback().ShowFeedbackPrompt(CommonUtils.AppName) && _currentusercontrol != null && _currentusercontrol != CommonUtils.TestRunningPage)
            {
                feedbackGiven = true;
                // OK starts feedback through LaunchCustomerFeedback. The last callback re-enters
                // HandleAppExit, where feedbackGiven is now true, so that call goes straight to
                // shutdown.
                HP.SupportFramework.UI.Utilities.MessageBox.Show(
                    Translations.Instance.GetTranslationFromKey("GLB_FeedbackPrompt"),
                    Translations.Instance.GetTranslationFromKey("OSC_AppTitle"),
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Asterisk,
                    okSender => LaunchCustomerFeedback(),
                    null,
                    null,
                    senderOut => HandleAppExit(senderOut),
                    Translations.Instance.GetTranslationFromKey("GLB_FeedbackProvideFeedback"),
                    "",
                    "",
                    Translations.Instance.GetTranslationFromKey("GLB_FeedbackNoThanks"));
            }
            // Runs after the if block in every case, whether or not the prompt was shown.
            Application.Current.Shutdown(0);
        }

        private void LaunchCustomerFeedback()
        {
            // Feedback is started with the current FeedbackContext, and then the app exits.
            new CustomerFeedback().LaunchCustomerFeedback(FeedbackContext);
            Application.Current.Shutdown(0);
        }

        private void HandleBackButton(object sender)
        {
            // Navigates to whatever CommonUtils reports as the previous page. BackNavigatable
            // tells the UI whether one exists.
            Navigator.NavigateToUserControl(CommonUtils.GetPreviousPage());
        }

        private void HandleRecheckButton(object sender)
        {
            // Re-entering the test running page starts the checks over.
            Navigator.NavigateToUserControl(CommonUtils.GetTestRunningPage());
        }

        public void HandleNavigationEvent(object sender, EventArgs args)
        {
            // The cast throws if the sender is not a UserControl. The new page then flows through
            // the AppContent setter's notifications.
            AppContent = (UserControl)sender;
        }
    }
}
