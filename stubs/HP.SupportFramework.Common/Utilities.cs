// Stand-in for the host support framework's utilities (HP.SupportFramework.Common.Utilities):
// written for BrisaZa from its calls, not the host's code. Only the members BrisaZa calls.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace HP.SupportFramework.Common.Utilities
{
    /// <summary>
    /// Debug log, on when the environment variable HPSF_DEBUG is 1; lines go to
    /// %TEMP%\HPSF_Debug.log with a timestamp.
    /// </summary>
    public static class DebugLog
    {
        public enum IndentType { None }

        private static readonly object fileLock = new object();

        public static bool IsDebug
        {
            get { return Environment.GetEnvironmentVariable("HPSF_DEBUG") == "1"; }
        }

        public static void LogDebugMessage(string message, IndentType indentType = IndentType.None)
        {
            lock (fileLock)
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "HPSF_Debug.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
        }
    }

    /// <summary>
    /// Facts about the host installation. The app is installed in a folder of the host's folder.
    /// </summary>
    public static class HPSACommon
    {
        public static string ParentPath
        {
            get { return Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/')).FullName; }
        }

        /// <summary>
        /// This stand-in plays a host of generation 9, whose keys live under SOFTWARE\HP.
        /// </summary>
        public static bool IsHPSA9OrHigher
        {
            get { return true; }
        }

        public static bool Is64BitSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        /// <summary>
        /// The host's keys are 32-bit: a 64-bit process on 64-bit Windows finds them under
        /// Wow6432Node.
        /// </summary>
        public static string Set64BitPath()
        {
            return Environment.Is64BitOperatingSystem && Environment.Is64BitProcess ? @"Wow6432Node\" : string.Empty;
        }

        public static string HPSFViewerPath
        {
            get { return Path.Combine(ParentPath, "HPSFViewer.exe"); }
        }
    }

    public static class DynamicInvoke
    {
        /// <summary>
        /// Calls the public static method of a type in the named assembly, without an argument
        /// when argument is null. Null when the type or method is missing or the call throws.
        /// The host's further options are not used by this stand-in.
        /// </summary>
        public static object Invoke(string assemblyName, string typeName, string methodName, object argument, params object[] hostOptions)
        {
            try
            {
                Type type = Assembly.Load(assemblyName).GetType(typeName);
                MethodInfo method = type?.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
                return method?.Invoke(null, argument == null ? null : new[] { argument });
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug) DebugLog.LogDebugMessage("DynamicInvoke " + typeName + "." + methodName + ": " + e.Message);
                return null;
            }
        }
    }

    /// <summary>
    /// Registers a URL protocol under HKEY_CLASSES_ROOT so that links of that scheme start the
    /// program. DebugLog tells what the last call did.
    /// </summary>
    public static class CustomProtocol
    {
        public static string DebugLog = string.Empty;

        public static void RegisterUrlProtocol(string protocol, string exePath)
        {
            using (RegistryKey protocolKey = Registry.ClassesRoot.CreateSubKey(protocol))
            using (RegistryKey commandKey = protocolKey.CreateSubKey(@"shell\open\command"))
            {
                protocolKey.SetValue(string.Empty, "URL:" + protocol + " Protocol");
                protocolKey.SetValue("URL Protocol", string.Empty);
                commandKey.SetValue(string.Empty, "\"" + exePath + "\" \"%1\"");
            }
            DebugLog = "URL protocol " + protocol + " registered for " + exePath;
        }

        public static void UnregisterUrlProtocol(string protocol, string exePath)
        {
            Registry.ClassesRoot.DeleteSubKeyTree(protocol, false);
            DebugLog = "URL protocol " + protocol + " of " + exePath + " unregistered";
        }
    }

    /// <summary>
    /// Where the feedback was asked for.
    /// </summary>
    public static class FeedbackContextEnum
    {
        public const int OperatingSystemDiag = 1;
    }
}
