/*
 * Registers or unregisters the app's custom URL protocol when the command line asks for it, and
 * alongside that adds or removes the StateDataSupport values under the app's HKLM resources key.
 * The constructor parses the command line first, and only when parsing succeeds are the executable
 * paths filled in. Callers should check ParsingError before calling the action methods, which then
 * read the parsed Register and Unregister flags.
 */
using HP.SupportFramework.Common.Utilities;
using Microsoft.Win32;
using System;
using System.Reflection;

namespace BrisaZa.Models
{
	class CustomProtocolManager
	{
		#region Data

		/// <summary>
		/// Computed once at type initialization; this is the same key path RegisterLastRun writes
		/// to.
		/// </summary>
		private static string _hpPath = HPSACommon.Set64BitPath() + CommonUtils.GetHPPath();
		private static string _keyName = @"SOFTWARE\" + _hpPath + @"\HPActiveSupport\Resources\BrisaZa";

		private string appProcessFile;
		private string appProcess;
		private string appPath;

		public bool ParsingError { get; set; }

		#endregion Data

		#region Constructor

		public CustomProtocolManager()
		{
			if (!CommandLineParser.ParseCommandLine(Environment.GetCommandLineArgs()))
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Parse command line failed. Exit.", DebugLog.IndentType.None);
				// The path fields stay null on this branch.
				ParsingError = true;
				return;
			}

			appProcessFile = Assembly.GetExecutingAssembly().Location;
			// File name only, e.g. "BrisaZa.exe"; appPath keeps the folder with its trailing
			// backslash.
			appProcess = appProcessFile.Substring(appProcessFile.LastIndexOf("\\") + 1);
			appPath = appProcessFile.Substring(0, appProcessFile.Length - appProcess.Length);
			// Drops the four-character extension, so "BrisaZa.exe" becomes "BrisaZa".
			appProcess = appProcess.Substring(0, appProcess.Length - 4);
			ParsingError = false;
		}

		#endregion Constructor

		#region Methods

		/// <summary>
		/// Returns true once the protocol is registered, even if the state data values that follow
		/// fail to write, since that step logs and swallows its own errors.
		/// </summary>
		public bool RegisteringActionRequested()
		{
			bool retVal = false;
			try
			{
				if (CommandLineParser.Register)
				{
					CustomProtocol.RegisterUrlProtocol(CommandLineParser.AppProtocolPrefix, appProcessFile);
					if (DebugLog.IsDebug) DebugLog.LogDebugMessage(CustomProtocol.DebugLog, DebugLog.IndentType.None);
					retVal = true;

					RegisterStateDataSuppport();
				}
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Exception caught on RegisteringActionRequested(): " + ex.Message, DebugLog.IndentType.None);
			}
			return retVal;
		}

		public bool UnregisteringActionRequested()
		{
			bool retVal = false;
			try
			{
				if (CommandLineParser.Unregister)
				{
					CustomProtocol.UnregisterUrlProtocol(CommandLineParser.AppProtocolPrefix, appProcessFile);
					if (DebugLog.IsDebug) DebugLog.LogDebugMessage(CustomProtocol.DebugLog, DebugLog.IndentType.None);

					retVal = true;
					UnregisterStateDataSuppport();
				}
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Exception caught on UnregisteringActionRequested(): " + ex.Message, DebugLog.IndentType.None);
			}
			return retVal;
		}

		private void RegisterStateDataSuppport()
		{
			try
			{
				// CreateSubKey creates the key when it is missing; the bool is stored in its
				// string form.
				using (RegistryKey appRegistryKey = Registry.LocalMachine.CreateSubKey(_keyName, RegistryKeyPermissionCheck.ReadWriteSubTree))
				{
					appRegistryKey.SetValue("StateDataSupport", true);
					appRegistryKey.SetValue("StateDataSupportVersion", "1.0.0.0");
				}
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Exception in RegisterStateDataSuppport(): " + ex.Message, DebugLog.IndentType.None);
			}
		}
		private void UnregisterStateDataSuppport()
		{
			try
			{
				using (RegistryKey appRegistryKey = Registry.LocalMachine.OpenSubKey(_keyName, true))
				{
					// DeleteValue throws when a value is absent, so a missing first value leaves
					// the second in place; the catch only logs it.
					appRegistryKey.DeleteValue("StateDataSupport");
					appRegistryKey.DeleteValue("StateDataSupportVersion");
				}
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Exception in UnregisterStateDataSuppport(): " + ex.Message, DebugLog.IndentType.None);
			}
		}

		#endregion Methods
	}
}
