/*
 * Checks that the usage report is sent only while the HPSF_USAGE_REPORTING variable is set, and
 * what the report file holds after tracked uses. The variable is process-wide, so each test sets
 * or clears it itself, and the second test restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrisaZa.Models;
using Xunit;

namespace BrisaZa.Tests
{
    public class DataReportingTests
    {
        [Fact]
        public void NothingIsSentWhileReportingIsOff()
        {
            Environment.SetEnvironmentVariable("HPSF_USAGE_REPORTING", null);

            Assert.Equal("Reporting Data not enabled", new DataReporting().SendReportData("BrisaZa"));
        }

        [Fact]
        public void ReportCountsEachTrackedUse()
        {
            string reportFile = Path.Combine(Path.GetTempPath(), "HPSF_UsageReport.txt");
            File.Delete(reportFile);
            CommandLineParser.LaunchPoint = "4";
            DataReporting reporting = new DataReporting();
            reporting.AddTracking(3);
            reporting.AddTracking(5);
            reporting.AddTracking(3);
            Assert.Throws<KeyNotFoundException>(() => reporting.AddTracking(18));

            Environment.SetEnvironmentVariable("HPSF_USAGE_REPORTING", "1");
            try
            {
                Assert.Equal("", reporting.SendReportData("BrisaZa", "2"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HPSF_USAGE_REPORTING", null);
            }

            string[] lines = File.ReadAllLines(reportFile);
            // The b lines list each AddTracking id in call order, 18 included, followed by the
            // application name passed to SendReportData.
            Assert.Equal(new[] { "b 0 3", "b 1 5", "b 2 3", "b 3 18", "a 0 BrisaZa" }, lines.Skip(1).Take(5));
            // The a lines echo the launch point 4 and the second argument 2. The p lines count
            // uses per id: 3 twice, 5 once, and the untouched ids 0 and 22 as zero.
            Assert.Contains("a 3 4", lines);
            Assert.Contains("a 5 2", lines);
            Assert.Contains("p 3 2", lines);
            Assert.Contains("p 5 1", lines);
            Assert.Contains("p 0 0", lines);
            Assert.Contains("p 22 0", lines);
            // The total of 34 lines is fixed, so any extra or missing line fails the test.
            Assert.Equal(1 + 4 + 6 + 18 + 5, lines.Length);
        }
    }
}
