/*
 * Builds two alphabetically sorted lists of HP-made items on the local Windows machine: signed
 * device drivers read through WMI, and installed programs read from the registry uninstall keys.
 * Both scans send each candidate through isHPSoftware, which judges by publisher when one is
 * recorded and by name otherwise. Callers must run LoadHPSoftwareList before reading GetDriverList
 * or GetSoftwareList, since both lists start empty. Neither scan clears its list, so each call to
 * LoadHPSoftwareList appends to the results of earlier calls.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Microsoft.Win32;
using HP.SupportFramework.Common.Utilities;

namespace BrisaZa.Models
{
    public class HPSoftware
    {
        public HPSoftware()
        {
            _hpDriverList = new List<SoftwareItem>();
            _hpSoftwareList = new List<SoftwareItem>();
        }

        /// <summary>
        /// Drivers are scanned before programs, but the two scans share no state and each catches
        /// its own errors, so a failed driver query still leaves the program list to be built.
        /// </summary>
        public void LoadHPSoftwareList()
        {
            CreateDriverList();
            CreateSoftwareList();
        }

        /// <summary>
        /// The returned collection wraps the live list rather than copying it, so entries added by
        /// a later load show through an instance obtained earlier.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<SoftwareItem> GetDriverList
        {
            get
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<SoftwareItem>(_hpDriverList);
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<SoftwareItem> GetSoftwareList
        {
            get
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<SoftwareItem>(_hpSoftwareList);
            }
        }

        /// <summary>
        /// Create HP Driver list
        /// </summary>
        private void CreateDriverList()
        {
            try
            {
                // Every signed driver on the machine is returned and filtered here in code, not in
                // the WMI query.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPSignedDriver"))
                using (ManagementObjectCollection drivers = searcher.Get())
                {
                    foreach (ManagementObject driver in drivers)
                    {

                        // A missing or blank DeviceName skips the driver, so Name is never null
                        // when the list is sorted.
                        string displayName = (driver.GetPropertyValue("DeviceName") != null ? driver.GetPropertyValue("DeviceName").ToString().Trim() : null);
                        if (!string.IsNullOrEmpty(displayName))
                        {
                            // A null Manufacturer makes isHPSoftware fall back to matching on the
                            // device name.
                            string publisher = (driver.GetPropertyValue("Manufacturer") != null ? driver.GetPropertyValue("Manufacturer").ToString().Trim() : null);
                            if (isHPSoftware(displayName, publisher))
                            {
                                SoftwareItem hpDriver = new SoftwareItem();
                                hpDriver.Name = displayName;
                                // Every kept item gets the same publisher string, whichever
                                // spelling matched.
                                hpDriver.Publisher = "HP Inc.";
                                // Convert.ToString turns a missing DriverVersion into an empty
                                // string rather than null.
                                hpDriver.Version = Convert.ToString(driver.GetPropertyValue("DriverVersion"));
                                _hpDriverList.Add(hpDriver);
                            }
                        }
                    }
                }
                // If the scan throws, control jumps to the catch and skips this sort, leaving any
                // drivers already added in their discovery order.
                _hpDriverList.Sort(
                    delegate (SoftwareItem x, SoftwareItem y)
                    {
                        return x.Name.CompareTo(y.Name);
                    }
                );

            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in CreateDriverList(): " + ex.Message, DebugLog.IndentType.None);
                };
            }
        }

        /// <summary>
        /// Create HP Software list
        /// </summary>
        private void CreateSoftwareList()
        {
            try
            {
                string[] registrySubkeys = { "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall", "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall" };

                // Only the first path is read on 32-bit systems; 64-bit systems also read the
                // Wow6432Node path, which lists 32-bit programs. Results from both paths go into
                // one list without merging, so a product listed under both appears twice.
                int registrySubkeyCount = 1;
                // Check to see if this is a 64 bit system.
                if (HPSACommon.Is64BitSystem)
                {
                    registrySubkeyCount++;
                }

                for (int i = 0; i < registrySubkeyCount; i++)
                {
                    using (RegistryKey uninstallKey = Registry.LocalMachine.OpenSubKey(registrySubkeys[i]))
                    {
                        foreach (string keyName in uninstallKey.GetSubKeyNames())
                        {
                            using (RegistryKey software = uninstallKey.OpenSubKey(keyName))
                            {
                                string displayName = software.GetValue("DisplayName", "").ToString().Trim();
                                // Any program whose name contains "driver" in any letter case is
                                // left out, so driver packages appear only in the driver list.
                                if (string.IsNullOrEmpty(displayName) || displayName.ToLower().Contains("driver"))
                                {
                                    continue;
                                }
                                // A missing Publisher becomes an empty string, which sends
                                // isHPSoftware to its name-based branch.
                                string publisher = software.GetValue("Publisher", "").ToString().Trim();
                                if (isHPSoftware(displayName, publisher))
                                {
                                    SoftwareItem hpSoftware = new SoftwareItem();
                                    hpSoftware.Name = displayName;
                                    hpSoftware.Publisher = "HP Inc.";
                                    hpSoftware.Version = Convert.ToString(software.GetValue("DisplayVersion"));
                                    _hpSoftwareList.Add(hpSoftware);
                                }
                            }
                        }
                    }
                }

                _hpSoftwareList.Sort(
                    delegate (SoftwareItem x, SoftwareItem y)
                    {
                        return x.Name.CompareTo(y.Name);
                    }
                );

            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in CreateSoftwareList(): " + ex.Message, DebugLog.IndentType.None);
                };
            }
        }

        /// <summary>
        /// Check if this is an HP software.
        /// </summary>
        /// <param name="displayName">Name attribute of this software</param>
        /// <param name="publisher">Publisher attribute of this software</param>
        /// <returns>True if this is HP software, false otherwise</returns>
        private bool isHPSoftware(string displayName, string publisher)
        {
            bool result = false;

            // A publisher, when present, decides on its own; the display name is then never looked
            // at.
            if (!string.IsNullOrEmpty(publisher))
            {
                string lowCasePublisher = publisher.ToLower();
                // Any HP pattern matches unless the publisher contains " enterprise", and the
                // exact text "hp" always matches. For example, "Hewlett Packard Enterprise" is
                // rejected while "HP Inc." is accepted.
                if (((lowCasePublisher.IndexOf(" hp ", 0, lowCasePublisher.Length) > 0
                || lowCasePublisher.IndexOf("hewlett-packard") > -1
                || lowCasePublisher.IndexOf("hewlett packard") > -1
                || lowCasePublisher.StartsWith("hp ")
                || lowCasePublisher.IndexOf("hp inc.") > -1)
                && !lowCasePublisher.Contains(" enterprise"))
                || lowCasePublisher == "hp")
                {
                    result = true;
                }
            }
            else
            {
                string lowCaseName = displayName.ToLower();
                // Each name pattern carries its own enterprise exclusion except "hp inc.". For
                // example, "HP Support Assistant" passes on its "hp " prefix, while "HP Enterprise
                // Tools" fails that clause and matches no other. The " hp " test counts only
                // matches after index 0.
                if ((lowCaseName.IndexOf(" hp ", 0, lowCaseName.Length) > 0 && lowCaseName.IndexOf(" hp enterprise", 0, lowCaseName.Length) <= 0)
                || (lowCaseName.IndexOf("hewlett-packard") > -1 && lowCaseName.IndexOf("hewlett-packard enterprise") <= -1)
                || (lowCaseName.IndexOf("hewlett packard") > -1 && lowCaseName.IndexOf("hewlett packard enterprise") <= -1)
                || (lowCaseName.StartsWith("hp ") && !lowCaseName.StartsWith("hp enterprise"))
                || lowCaseName.IndexOf("hp inc.") > -1)
                {
                    result = true;
                }
            }

            return result;
        }

        private List<SoftwareItem> _hpDriverList;
        private List<SoftwareItem> _hpSoftwareList;
    }
}
