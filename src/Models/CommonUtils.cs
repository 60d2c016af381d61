/*
 * Holds shared static state and helpers: cached page instances the main window switches between,
 * byte formatting, process launching, wheel scrolling passed to an enclosing ScrollViewerLight,
 * and calls into the HP support framework through DynamicInvoke, which may move the working
 * directory for the length of a call. Registry helpers record the last run under HKLM and read the
 * Windows theme. ReportingAgent and MainVMInstance are assigned elsewhere and must be set before
 * onBeforeExitTasks and GetTestRunningPage run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using HP.OCF.StateData;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.Localization;
using BrisaZa.ViewModels;
using BrisaZa.Views.Controls;
using System.Linq;

namespace BrisaZa.Models
{
	class CommonUtils
	{
		public const string UrlProtocol = "brisaza";

		public static string AppName = "BrisaZa";
		public static string AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		/// <summary>
		/// Assembly folder, cut at the last backslash so it has no trailing one.
		/// </summary>
		public static string AppPath = Assembly.GetExecutingAssembly().Location.Substring(0, Assembly.GetExecutingAssembly().Location.LastIndexOf("\\"));

		private static string _currentLocale = null;

		public static string CurrentLocale
		{
			get
			{
				// Cached after the first read; a null result is not kept, so the next read asks
				// the framework again.
				if (_currentLocale == null)
				{
					_currentLocale = InvokeHPFrameworkCommon<string>("AppProperties.SupportAssistantCommon", "UILanguage");
				}
				return _currentLocale;
			}
		}

		public static DataReporting ReportingAgent;

		public static OperatingSystemDiag OperatingSystemCheckObj;

		public static UserControl PreviousPage;
		public static TestRunning TestRunningPage;
		public static OperatingSystemInfo OperatingSystemInfoPage;

		public static MainWindowVM MainVMInstance;

		/// <summary>
		/// Drops the cached info and previous pages so the next GetOperatingSystemInfoPage call
		/// builds a new one.
		/// </summary>
		public static TestRunning GetTestRunningPage()
		{
			OperatingSystemInfoPage = null;
			PreviousPage = null;
			TestRunningPage = null;			
			TestRunningPage = new TestRunning();
			CommonUtils.MainVMInstance.FeedbackContext = FeedbackContextEnum.OperatingSystemDiag;
			return TestRunningPage;
		}

		public static OperatingSystemInfo GetOperatingSystemInfoPage()
		{
			if (OperatingSystemInfoPage == null)
			{
				OperatingSystemInfoPage = new OperatingSystemInfo();
			}
			return OperatingSystemInfoPage;
		}

		/// <summary>
		/// One-shot read: the stored page is cleared, so a second call returns null until
		/// PreviousPage is set again.
		/// </summary>
		public static UserControl GetPreviousPage()
		{
			UserControl tmpVar = PreviousPage;
			PreviousPage = null;
			return tmpVar;
		}

		public static String GetTranslationFor(String translationKey)
		{
			return Translations.Instance.GetTranslationFromKey(translationKey);
		}

		/// <summary>
		/// The unit comes from the base-1024 logarithm, capped at YB: 1536 bytes gives place 1 and
		/// "1.5 KB", and 0 gives "0 B".
		/// </summary>
		public static string FormatBytes(ulong bytes)
		{
			if (bytes <= 0)
			{
				return string.Format ("{0:0.##} {1}", 0, suffixes[0]);
			}
			double dBytes = System.Math.Abs((double)(bytes)); // Assure abs of long for close to zero values
			int place = (int)(Math.Log(dBytes, 1024));
			int suffixIndex = place >= suffixes.Length ? suffixes.Length - 1 : place;
			string numString = string.Format("{0:###.##} {1}", dBytes / Math.Pow(1024, suffixIndex), suffixes[suffixIndex]);
			return numString;
		}
		private static string[] suffixes = { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

		#region UI_control methods

		public static void LoadFromLordaRix(string launcherKey)
		{
			try
			{
				string launcher = "LordaRix.exe";

				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Running " + $"{launcher} {launcherKey});", DebugLog.IndentType.None);

				ProcessStartInfo psi = new ProcessStartInfo()
				{
					FileName = launcher,
					Arguments = launcherKey
				};

				// The launcher has no folder, so it is started from HPSACommon.ParentPath; finally
				// restores the old directory even when the start fails, and any error is only
				// logged, in debug mode.
				var currentDirectory = Directory.GetCurrentDirectory();
				Directory.SetCurrentDirectory(HPSACommon.ParentPath);
				try
				{
					Process.Start(psi);
				}
				finally
				{
					Directory.SetCurrentDirectory(currentDirectory);
				}
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Exception in LoadWebPages(): " + ex.Message, DebugLog.IndentType.None);
			}
		}

		/// <summary>
		/// systemPath is joined to programName with no separator, so it must end with one; start
		/// failures reach the caller.
		/// </summary>
		public static void StartProcess(string systemPath, string programName, string parameters = null)
		{
			if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Running " + $"Process.Start({systemPath + programName},{parameters});", DebugLog.IndentType.None);

			ProcessStartInfo psi = new ProcessStartInfo()
			{
				FileName = systemPath + programName,
				Arguments = parameters
			};
			Process.Start(psi);
		}

		/*
		 * This function is needed to make mouse wheeling working when using the mouse over inner controls included
		 * in a HP.ScrollViewer.
		*/
		public static void HandlePreviewMouseWheelForInnerControls(DependencyObject controlParent, MouseWheelEventArgs e)
		{
			FrameworkElement temp = controlParent as FrameworkElement;

			// Climbs the logical Parent chain to an element whose exact type is ScrollViewerLight;
			// subclasses do not match, and with no such ancestor the event is left untouched.
			while (temp != null && temp.GetType() != typeof(HP.SupportFramework.UI.Controls.ScrollViewerLight))
			{
				temp = temp.Parent as FrameworkElement;
			}
			if (temp != null && (temp.GetType() == typeof(HP.SupportFramework.UI.Controls.ScrollViewerLight)))
			{
				ScrollViewer sv = (ScrollViewer)(HP.SupportFramework.UI.Controls.ScrollViewerLight)temp;
				// A positive Delta scrolls up; marking the event handled keeps the inner control
				// from consuming it.
				sv.ScrollToVerticalOffset(sv.VerticalOffset - e.Delta);
				e.Handled = true;
			}
		}

		#endregion UI_control methods

		/*
		__ Adding utility methods to call HP common to assure implementation compatibility for HPSA 7.0 (HP common version 9.0.24.1) and HPSA 8.0 (HP common version  9.14.0.1)
		*/

		public static string GetHPPath()
		{
			return (HPSACommon.IsHPSA9OrHigher) ? "HP" : "MellaDor";
		}

		/*
		__ InvokeHPFrameworkCommon works to call HP common functions to resolve possible changes in the integration with HPSA
		__ actually "className" must be "AppProperties.SupportAssistantCommon"
		*/
		public static T InvokeHPFrameworkCommon<T>(string className, string methodName, object arguments = null)
		{
			// For example "AppProperties.SupportAssistantCommon" becomes
			// "HP.SupportFramework.Common.AppProperties.SupportAssistantCommon".
			string defaultNameSpace = "HP.SupportFramework.Common";
			className = defaultNameSpace + "." + className;

			var tmpDir = string.Empty;
			// On HPSA 9 or higher the call runs from the parent directory; finally restores the
			// old one even if the call throws.
			if (HPSACommon.IsHPSA9OrHigher)
			{
				tmpDir = Directory.GetCurrentDirectory();
				Directory.SetCurrentDirectory("..");
			}
			object retObj;
			try
			{
				retObj = DynamicInvoke.Invoke(defaultNameSpace, className, methodName, arguments, null, false, false);
			}
			finally
			{
				if (HPSACommon.IsHPSA9OrHigher)
				{
					Directory.SetCurrentDirectory(tmpDir);
				}
			}
			// A null result becomes null for a reference or nullable T but throws for a
			// non-nullable value type, hence bool? in IsBidirectionalLanguage.
			return (T)retObj;
		}

		public static bool IsBidirectionalLanguage()
		{
			bool? isBidirectional = CommonUtils.InvokeHPFrameworkCommon<bool?>("AppProperties.SupportAssistantCommon", "IsBidirectionalLanguage");
			if (isBidirectional.HasValue)
			{
				return isBidirectional == true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Stops pending diagnostic tasks first, then sends the usage report.
		/// </summary>
		public static void onBeforeExitTasks()
		{
			if (OperatingSystemCheckObj != null)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Stop pending taks.", DebugLog.IndentType.None);
				OperatingSystemCheckObj.ClearPendingTasks();
			}

			String sendError = ReportingAgent.SendReportData("BrisaZa");
			if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Data report sendError=" + sendError, DebugLog.IndentType.None);
			if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Sending data report.", DebugLog.IndentType.None);

		}

		public static void RegisterLastRun(StateData_StatusResult resultId)
		{
			try
			{
				string hpPath = HPSACommon.Set64BitPath() + GetHPPath();
				string keyName = @"SOFTWARE\" + hpPath + @"\HPActiveSupport\Resources\BrisaZa";

				// If the key is missing, OpenSubKey returns null, SetValue throws and the catch
				// only logs it.
				using (RegistryKey keyHPOSC = Registry.LocalMachine.OpenSubKey(keyName, true))
				{
					// Sortable UTC time with a Z suffix, yyyy-MM-ddTHH:mm:ssZ; the result is
					// stored as its integer value.
					string timeStamp = System.DateTime.UtcNow.ToString("s") + "Z";
					keyHPOSC.SetValue("LastRun", timeStamp);
					keyHPOSC.SetValue("OverallResult", (int)resultId);
				}
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Exception in RegisterLastRun(): " + ex.Message, DebugLog.IndentType.None);
			}
		}

		public static String GetTheme()
		{
			// Keeps the theme file name without folder or extension: a value ending in
			// \Themes\aero.theme gives "aero".
			string retVal = ((string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Themes", "CurrentTheme", string.Empty)).Split('\\').Last().Split('.').First();
			return retVal;
		}
	}
}
