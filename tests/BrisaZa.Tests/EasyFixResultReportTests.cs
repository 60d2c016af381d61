/*
 * Checks how a result report is read from an XML file built in the test: the header's run time,
 * admin flag and package details, and each root cause with its resolution. Read writes the XML to
 * a temporary file, builds the report and then deletes the file, so the constructor must read
 * everything before it returns. Bad or missing input shows up as HasErrors rather than as an
 * exception.
 */
using System;
using System.IO;
using System.Threading;
using BrisaZa.Models;
using Xunit;

namespace BrisaZa.Tests
{
    public class EasyFixResultReportTests
    {
        private const string Header = @"<Header>
    <Data id=""Time"">2024-03-05 10:20:30</Data>
    <Data id=""RunningAsAdmin"">true</Data>
    <PackageInformation name=""BITS"">
      <Data id=""Version"">3.5</Data>
      <Data id=""Publisher"">Microsoft</Data>
      <Data id=""Description"">Background transfers</Data>
    </PackageInformation>
  </Header>";

        private static EasyFixResultReport Read(string header, string rootCauses)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<ResultReport>" + header + "<Package><Problem><RootCauseInformation>" + rootCauses + "</RootCauseInformation></Problem></Package></ResultReport>");
            try
            {
                return new EasyFixResultReport(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Builds a root cause with the Description and Status data the report expects. An empty
        /// resolution leaves ResolutionInformation with no Resolution inside.
        /// </summary>
        private static string RootCause(string id, string name, string status, string resolution)
        {
            return $@"<RootCause id=""{id}"" name=""{name}""><Data id=""Description"">{name} text</Data><Data id=""Status"">{status}</Data>
                <ResolutionInformation>{resolution}</ResolutionInformation></RootCause>";
        }

        [Fact]
        public void ReadsHeaderPackageAndRootCauses()
        {
            string resolution = @"<Resolution name=""Restart service""><Data id=""Description"">Restarts it</Data><Data id=""Status"">Succeeded</Data></Resolution>";
            EasyFixResultReport report = Read(Header, RootCause("RC_Service/Detail/1", "Service stopped", "Fixed", resolution) + RootCause("RC_Queue", "Queue full", "Not Detected", ""));

            Assert.False(report.HasErrors);
            Assert.True(report.IsWindowsVersionSupported);
            Assert.Equal(new DateTime(2024, 3, 5, 10, 20, 30), report.RunDate);
            Assert.True(report.RunAsAdmin);
            Assert.Equal(new[] { "BITS", "3.5", "Microsoft", "Background transfers" }, new[] { report.PackageName, report.PackageVersion, report.PackagePublisher, report.PackageDescription });
            Assert.Equal(2, report.RootCauseInformation.Count);
            RootCauseInformation first = report.RootCauseInformation[0];
            // The id is cut at its first slash, so RC_Service/Detail/1 reads as RC_Service.
            Assert.Equal(new[] { "RC_Service", "Service stopped", "Fixed", "Restart service", "Restarts it", "Succeeded" },
                new[] { first.ID, first.RootCauseName, first.RootCauseStatus, first.ResolutionName, first.ResolutionDescription, first.ResolutionStatus });
            // A root cause with no resolution gets empty strings, not null, in its resolution
            // fields.
            Assert.Equal(new[] { "RC_Queue", "", "", "" }, new[] { report.RootCauseInformation[1].ID, report.RootCauseInformation[1].ResolutionName, report.RootCauseInformation[1].ResolutionDescription, report.RootCauseInformation[1].ResolutionStatus });
        }

        [Fact]
        public void HidesTimeRootCauses()
        {
            EasyFixResultReport report = Read(Header, RootCause("RC_InaccurateSystemTime/1", "Clock", "Fixed", "") + RootCause("RC_DateTime", "Date", "Fixed", ""));

            Assert.False(report.HasErrors);
            // Both time-related root causes are dropped, and with none left the list is null
            // rather than empty.
            Assert.Null(report.RootCauseInformation);
        }

        [Fact]
        public void UnreadableTimeFallsBackToNow()
        {
            // A Time value that can't be parsed is not an error; RunDate takes the current time
            // instead.
            EasyFixResultReport report = Read(Header.Replace("2024-03-05 10:20:30", "soon"), "");

            Assert.False(report.HasErrors);
            Assert.True((DateTime.Now - report.RunDate).Duration() < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void ManagerRunOfAMissingPackageFails()
        {
            // Under Mono the packages can't be built (the views' assemblies are Windows-only), so
            // the manager holds none and a run finds no package.
            EasyFixResultReport report;

            Assert.False(new EasyFixManager(CancellationToken.None).Run(EasyFixType.BITSDiagnostic, out report));
            Assert.Null(report);
        }

        [Fact]
        public void MalformedReportSetsHasErrors()
        {
            // Renaming the RunningAsAdmin data leaves the header without it, and that alone sets
            // HasErrors.
            Assert.True(Read(Header.Replace("RunningAsAdmin", "Elevated"), "").HasErrors);
            // This root cause lacks its Description data, which is enough to cause an error.
            Assert.True(Read(Header, @"<RootCause id=""RC_X"" name=""X""><Data id=""Status"">Fixed</Data><ResolutionInformation /></RootCause>").HasErrors);
            // A file named by a new GUID doesn't exist, yet the report still comes back, with
            // HasErrors set.
            Assert.True(new EasyFixResultReport(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")).HasErrors);
        }
    }
}
