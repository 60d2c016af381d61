using System;
using System.Management;
using System.Collections.Generic;
using HP.SupportFramework.Common.Utilities;

namespace BrisaZa.Models
{
    public class OfficeStatus
    {
        public OfficeStatus()
        { }

        /// <summary>
        /// A single free-text details holder, not filled by any code in this class.
        /// </summary>
        public class OfficeDetailsInfo
        {
            /// <summary>
            /// Default constructor.
            /// </summary>
            public OfficeDetailsInfo()
            { }

            /// <summary>
            /// OfficeDetails in string
            /// </summary>
            public string OfficeDetails { get; set; }
        }


        /// <summary>
        /// Collect the installed Office versions and their license status.
        /// </summary>
        public void CheckOfficeStatus()
        {
            try
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Enter CheckOfficeStatus()", DebugLog.IndentType.None);
                }

                // Cleared first so that calling this again does not keep versions from an earlier
                // run.
                _installedOfficeVersions.Clear();
                ManagementObjectCollection items = null;
                try
                {
                    items = (new ManagementObjectSearcher("SELECT Description, LicenseStatus FROM OfficeSoftwareProtectionProduct WHERE Description LIKE '%office%'")).Get();
                    // Reading Count runs the query right away, so a missing
                    // OfficeSoftwareProtectionProduct class throws inside this try and the
                    // SoftwareLicensingProduct query is used instead.
                    int count = items.Count;
                }
                catch
                {
                    items = (new ManagementObjectSearcher("SELECT Description, LicenseStatus FROM SoftwareLicensingProduct WHERE Description LIKE '%office%'")).Get();
                }
                foreach (ManagementObject item in items)
                {
                    if (item["Description"].ToString().ToLower().Contains("office"))
                    {
                        OfficeInfo info = new OfficeInfo();
                        // For example, "Office 15, OfficeProPlus edition" becomes
                        // "15,officeproplusedition" and then "15" after the cut below. A
                        // description with no comma is kept whole.
                        string ver = item["Description"].ToString().ToLower().Replace("office", "").Replace(" ", "");

                        // Keep only the version number before the first comma.
                        ver = ver.Split(',')[0];

                        info.Version = ver;
                        // A LicenseStatus of 1 is the only value treated as licensed.
                        info.Licensed = (item["LicenseStatus"].ToString() == "1");

                        // If the same version is reported more than once, prefer a licensed entry.
                        if (!_installedOfficeVersions.ContainsKey(ver))
                        {
                            _installedOfficeVersions[ver] = info;
                        }
                        else
                        {
                            // Once a licensed entry is stored it is never replaced, so the first
                            // licensed report for each version wins.
                            if (!_installedOfficeVersions[ver].Licensed)
                            {
                                _installedOfficeVersions[ver] = info;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in CheckOfficeStatus(): " + ex.Message, DebugLog.IndentType.None);
                }
            }
        }

        /// <summary>
        /// View information for all installed Office versions.
        /// InstalledVersions() must be called after CheckOfficeStatus() call, because installed version information is
        /// not known until CheckOfficeStatus() is called.
        /// </summary>
        /// <returns>An array of Office installed version information.</returns>
        public OfficeInfo[] InstalledVersions
        {
            get
            {
                // Returns null rather than an empty array when no versions were found or
                // CheckOfficeStatus has not run.
                OfficeInfo[] officeInfo = null;
                try
                {
                    if (DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage("Enter InstalledVersions()", DebugLog.IndentType.None);
                    }

                    if (_installedOfficeVersions.Count > 0)
                    {
                        // Instantiate result.
                        officeInfo = new OfficeInfo[_installedOfficeVersions.Count];

                        // Copy the office information into returned result.
                        int i = 0;
                        // The order follows the dictionary's enumeration, not a sort by version.
                        foreach (OfficeInfo item in _installedOfficeVersions.Values)
                        {
                            officeInfo[i++] = item;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage("Exception in InstalledVersions(): " + ex.Message, DebugLog.IndentType.None);
                    }
                }
                return officeInfo;
            }
        }

        private Dictionary<string, OfficeInfo> _installedOfficeVersions = new Dictionary<string, OfficeInfo>();
    }
}
