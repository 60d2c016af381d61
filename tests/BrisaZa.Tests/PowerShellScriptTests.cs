/*
 * Checks the PowerShell script built to run a troubleshooting pack unattended, using a stub cab
 * whose properties the test fills in. The working folder is the application's Resources\xml folder
 * plus the cab name. It serves as both the result folder and the answer file's folder.
 */
using System;
using BrisaZa.Models;
using Xunit;

namespace BrisaZa.Tests
{
    public class PowerShellScriptTests
    {
        private class Cab : IEasyFixCab
        {
            public EasyFixType Type { get; set; }
            public string Name { get; set; }
            public string Path { get; set; }
            public string AnswerFile { get; set; }
            public double Timeout { get; set; }
            public bool IsSupported { get; set; }
            public bool TimeoutOccurred { get; set; }
            public string TimeoutErrorMessage { get; set; }
            public string WindowsVersionErrorMessage { get; set; }
            public bool Run() { return false; }
            public EasyFixResultReport GetResults() { return null; }
        }

        [Fact]
        public void ScriptRunsThePackWithItsAnswerFile()
        {
            PowerShellScript script = new PowerShellScript(new Cab { Name = "BITS", Path = @"C:\Windows\diagnostics\system\BITS", AnswerFile = "BITSAnswerFile.xml" });
            string folder = AppDomain.CurrentDomain.BaseDirectory + @"Resources\xml\BITS\";

            Assert.Equal(folder, script.WorkingFolder);
            // Each script line ends in a bare \n, and every path sits in single quotes.
            Assert.Equal("Import-Module TroubleshootingPack\n"
                + @"$packToRun = Get-TroubleshootingPack -Path 'C:\Windows\diagnostics\system\BITS'" + "\n"
                + "Invoke-TroubleshootingPack -pack $packToRun -result '" + folder + "' -unattend -AnswerFile '" + folder + "BITSAnswerFile.xml'\n",
                script.ScriptCode);
        }

        [Fact]
        public void ScriptQuotesPathsAndLeavesOutAMissingAnswerFile()
        {
            PowerShellScript script = new PowerShellScript(new Cab { Name = "Device", Path = "C:\\Bob's \u2019packs\\Device" });

            // Quotes are doubled to escape them, including the curly one, which PowerShell also
            // treats as a single quote.
            Assert.Contains("-Path 'C:\\Bob''s \u2019\u2019packs\\Device'\n", script.ScriptCode);
            Assert.EndsWith("\\Device\\' -unattend\n", script.ScriptCode);
            // With no answer file, the last line ends after -unattend.
            Assert.DoesNotContain("-AnswerFile", script.ScriptCode);
        }
    }
}
