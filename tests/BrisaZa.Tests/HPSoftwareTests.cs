/*
 * Checks which uninstall entries in the machine registry count as the vendor's programs, under
 * both the 64-bit and the Wow6432Node uninstall keys. The test writes its own entries under
 * HKEY_LOCAL_MACHINE, which needs write access there. It tags each name with a fresh GUID so the
 * check can pick them out from real installed software, and the finally block removes them again.
 */
using System;
using System.Linq;
using BrisaZa.Models;
using Microsoft.Win32;
using Xunit;

namespace BrisaZa.Tests
{
    public class HPSoftwareTests
    {
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string Uninstall32 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        private static void AddEntry(string uninstallKey, string keyName, string displayName, string publisher, string version)
        {
            using (RegistryKey entry = Registry.LocalMachine.CreateSubKey(uninstallKey + "\\" + keyName))
            {
                entry.SetValue("DisplayName", displayName);
                if (publisher != null) entry.SetValue("Publisher", publisher);
                entry.SetValue("DisplayVersion", version);
            }
        }

        [Fact]
        public void ListsTheVendorsProgramsFromTheUninstallEntries()
        {
            string tag = Guid.NewGuid().ToString("N");
            string[] entries = { "a", "b", "c", "d", "e", "f" };
            AddEntry(Uninstall, tag + "a", "Support Assistant " + tag, "HP Inc.", "9.1");
            AddEntry(Uninstall, tag + "b", "HP Audio Driver " + tag, "HP Inc.", "1.0");
            AddEntry(Uninstall, tag + "c", "Server Tools " + tag, "Hewlett Packard Enterprise", "2.0");
            AddEntry(Uninstall, tag + "d", "HP Smart " + tag, null, "3.0");
            AddEntry(Uninstall, tag + "e", "Paint " + tag, "Contoso", "4.0");
            AddEntry(Uninstall32, tag + "f", "Documentation " + tag, "Hewlett-Packard", "5.0");
            try
            {
                HPSoftware software = new HPSoftware();
                software.LoadHPSoftwareList();

                var found = software.GetSoftwareList.Where(item => item.Name.EndsWith(tag)).Select(item => item.Name + "|" + item.Version + "|" + item.Publisher);
                // Only a, d and f pass. Entry d has no publisher value and f sits in the 32-bit
                // key under an older spelling, yet both report the vendor's current name. The
                // driver, the enterprise publisher and the unrelated publisher are left out. The
                // comparison is order-sensitive, and the expected order here is by name.
                Assert.Equal(new[] { "Documentation " + tag + "|5.0|HP Inc.", "HP Smart " + tag + "|3.0|HP Inc.", "Support Assistant " + tag + "|9.1|HP Inc." }, found);
            }
            finally
            {
                foreach (string entry in entries)
                {
                    // Each entry exists under only one of the two keys, so deletion passes false
                    // to skip the missing one without throwing.
                    Registry.LocalMachine.DeleteSubKeyTree(Uninstall + "\\" + tag + entry, false);
                    Registry.LocalMachine.DeleteSubKeyTree(Uninstall32 + "\\" + tag + entry, false);
                }
            }
        }
    }
}
