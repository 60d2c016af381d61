/*
 * Collects the antivirus products that Windows Security Center reports through WMI and pairs each
 * with a version read from the registry's uninstall entries. CheckAntivirusStatus fills a private
 * list by querying SecurityCenter2 for names and product states and calling getAntivirusVersion
 * for each name. The lookup tries the WOW6432Node branch first and then the native branch.
 * AntivirusInfo derives enabled and updated flags when its State is set. InstalledVersions only
 * exposes what the last CheckAntivirusStatus call stored, so that method must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using HP.SupportFramework.Common.Utilities;

namespace BrisaZa.Models
{
    /// <summary>
    /// One antivirus product. isEnabled and isUpdated are only set when State is assigned, and they
    /// stay false until then.
    /// </summary>
    public class AntivirusInfo
    {

        string _displayName = "";
        uint _productState = 0;
        string _version = string.Empty;

        bool _isEnabled;
        bool _isUpdated;

        public string Name
        {
            get
            {
                return _displayName;
            }

            set
            {
                _displayName = value;
            }
        }

        public uint State
        {
            get
            {
                return _productState;
            }

            set
            {
                _productState = value; // Format is 0xXXYYZZ

                // Six hex digits, zero padded. For example, 0x061000 gives "061000", so flags is
                // "10" and sigs is "00", and the product counts as enabled and updated. A value
                // above 0xFFFFFF yields seven or more digits, and the two pairs then no longer sit
                // at the end of the string.
                string hex = value.ToString("X6");
                string flags = hex.Substring(2, 2);
                string sigs = hex.Substring(4, 2);

                // Only the pairs "10" and "11" mark the product enabled; any other middle pair,
                // such as "01", leaves it disabled.
                _isEnabled = (flags == "10" || flags == "11");
                _isUpdated = (sigs == "00");
            }
        }

        public bool isEnabled
        {
            get { return _isEnabled; }
        }

        public bool isUpdated
        {
            get { return _isUpdated; }
        }

        public string Version
        {
            get
            {
                return _version;
            }

            set
            {
                _version = value;
            }
        }
    }

    public class AntivirusStatus
    {
        /// <summary>
        /// Written by CheckAntivirusStatus and read by InstalledVersions; it holds the result of
        /// the most recent scan only.
        /// </summary>
        private List<AntivirusInfo> _installedAntivirus = new List<AntivirusInfo>();

        public AntivirusStatus()
        {
        }

        public void CheckAntivirusStatus()
        {
            if (DebugLog.IsDebug)
            {
                DebugLog.LogDebugMessage("Enter CheckAntivirusStatus()");
            }

            try
            {
                // Clearing first makes a repeated scan replace earlier results rather than append
                // to them. If an exception stops the loop, the list keeps the products added
                // before it.
                _installedAntivirus.Clear();
                // Only displayName and productState are selected, so obj carries no other
                // AntivirusProduct properties.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"\\" + System.Environment.MachineName + "\\root\\SecurityCenter2", "SELECT displayName, productState FROM AntivirusProduct"))
                using (ManagementObjectCollection antivirusProducts = searcher.Get())
                {
                    foreach (ManagementObject obj in antivirusProducts)
                    {
                        AntivirusInfo info = new AntivirusInfo();
                        info.Name = obj["displayName"].ToString();
                        info.State = UInt32.Parse(obj["productState"].ToString());
                        info.Version = getAntivirusVersion(info.Name);
                        // The default lookup searches the WOW6432Node branch. When it yields the
                        // localized not-available text, the search is repeated with a null path,
                        // which getAntivirusVersion turns into the native Uninstall branch.
                        if (info.Version == CommonUtils.GetTranslationFor("OSC_Not_Available"))
                        {
                            info.Version = getAntivirusVersion(info.Name,null);
                        }
                        _installedAntivirus.Add(info);
                    }
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in CheckAntivirusStatus(): " + e.Message);
                }
            }
        }

        /// <summary>
        /// Returns the DisplayVersion of an uninstall entry whose DisplayName contains
        /// antivirusName, or the localized not-available text when nothing matches or any WMI call
        /// fails. alternativePath is placed between Software\ and Microsoft\, so it must end with a
        /// backslash or be empty.
        /// </summary>
        private string getAntivirusVersion(string antivirusName, string alternativePath = @"WOW6432Node\")
        {
            if (DebugLog.IsDebug)
            {
                DebugLog.LogDebugMessage("Enter getAntivirusVersion(" + antivirusName + ", " + alternativePath + ")");
            }

            string res = CommonUtils.GetTranslationFor("OSC_Not_Available");

            try
            {
                if (alternativePath == null) {
                    alternativePath = "";
                }
                ManagementScope oManagementScope = new ManagementScope(@"\\.\root\CIMV2");
                oManagementScope.Connect();

                string sRegLocation = @"Software\" + alternativePath + @"Microsoft\Windows\CurrentVersion\Uninstall";

                ManagementClass oRegistry = new ManagementClass(oManagementScope, new ManagementPath("StdRegProv"), null);
                ManagementBaseObject InputParams = oRegistry.GetMethodParameters("EnumKey");
                InputParams["hDefKey"] = 0x80000002; // for Hk Local Machine
                InputParams["sSubKeyName"] = sRegLocation;
                ManagementBaseObject ReturnVal = oRegistry.InvokeMethod("EnumKey", InputParams, null);
                // If EnumKey returns no sNames array, the cast yields null and foreach throws. The
                // catch then leaves res at the not-available text.
                foreach (string SubKey in (ReturnVal["sNames"] as string[]))
                {
                    InputParams = oRegistry.GetMethodParameters("GetStringValue");
                    InputParams["sSubKeyName"] = sRegLocation + "\\" + SubKey;
                    InputParams["sValueName"] = "DisplayName";
                    ReturnVal = oRegistry.InvokeMethod("GetStringValue", InputParams, null);
                    if (ReturnVal.Properties["sValue"].Value != null)
                    {
                        // Contains already covers the exact match, so any DisplayName that
                        // includes the name counts; for example, "Foo" matches "Foo Security
                        // Suite".
                        if ((ReturnVal.Properties["sValue"].Value.ToString().Equals(antivirusName) || ReturnVal.Properties["sValue"].Value.ToString().Contains(antivirusName)))
                        {
                            // InputParams still holds this subkey path, so only the value name
                            // changes to read the version from the same entry.
                            InputParams["sValueName"] = "DisplayVersion";
                            ReturnVal = oRegistry.InvokeMethod("GetStringValue", InputParams, null);
                            if (ReturnVal.Properties["sValue"].Value != null)
                            {
                                // The loop does not stop on a match, so when several entries
                                // match, the version of the last one enumerated wins.
                                res = ReturnVal.Properties["sValue"].Value.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in getAntivirusVersion(" + antivirusName + ", " + alternativePath + ") : " + e.Message);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns null, not an empty array, when the last scan found nothing or never ran.
        /// Otherwise it returns a new array holding the same AntivirusInfo objects as the list.
        /// </summary>
        public AntivirusInfo[] InstalledVersions
        {
            get
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Enter InstalledVersions");
                }


                AntivirusInfo[] res = null;

                try
                {
                    if (_installedAntivirus.Count > 0)
                    {
                        res = new AntivirusInfo[_installedAntivirus.Count];
                        int i = 0;

                        foreach (AntivirusInfo info in _installedAntivirus)
                        {
                            res[i++] = info;
                        }
                    }
                }
                catch (Exception e)
                {
                    if (DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage("Exception in InstalledVersions: " + e.Message);
                    }
                }

                return res;
            }
        }
    }
}
