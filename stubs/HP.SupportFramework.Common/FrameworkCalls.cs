// Stand-in for the host support framework's calls that BrisaZa makes by name through
// DynamicInvoke: written for BrisaZa from its calls, not the host's code.
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;

namespace HP.SupportFramework.Common.AppProperties
{
    public static class SupportAssistantCommon
    {
        /// <summary>
        /// The UI culture's name, en-US when it names no region.
        /// </summary>
        public static string UILanguage()
        {
            string name = CultureInfo.CurrentUICulture.Name;
            return name.Contains("-") ? name : "en-US";
        }

        public static bool IsBidirectionalLanguage()
        {
            return CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
        }
    }
}

namespace HP.SupportFramework.Common.SystemInformation
{
    public static class OSInformation
    {
        /// <summary>
        /// The product name and version of the operating system, e.g. "Windows 10 Pro 10.0.19045.0".
        /// </summary>
        public static string OSVersion()
        {
            object productName = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", null);
            return (productName ?? Environment.OSVersion.Platform) + " " + Environment.OSVersion.Version;
        }
    }
}

namespace HP.SupportFramework.Common.Security
{
    public static class Validation
    {
        /// <summary>
        /// True only when the file carries an Authenticode certificate whose chain validates;
        /// false for an unsigned file or on any error.
        /// </summary>
        public static bool VerifyHPSignature(string path)
        {
            try
            {
                using (X509Chain chain = new X509Chain())
                {
                    return chain.Build(new X509Certificate2(X509Certificate.CreateFromSignedFile(path)));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
