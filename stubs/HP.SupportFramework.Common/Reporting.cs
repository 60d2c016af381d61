// Stand-in for the host's usage reporting (HP.SupportFramework.HPSFReporting): written for
// BrisaZa from its calls, not the host's code. Reports go to a file, not to a server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HP.SupportFramework.HPSFReporting
{
    public struct _Property
    {
        public int Index { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
    }

    public class ApplicationData
    {
        internal readonly List<_Property> Properties = new List<_Property>();

        public void addProperty(_Property property)
        {
            Properties.Add(property);
        }
    }

    /// <summary>
    /// Usage reporting is opted in when the environment variable HPSF_USAGE_REPORTING is 1; off by
    /// default. A sent report is written to %TEMP%\HPSF_UsageReport.txt, one property a line.
    /// </summary>
    public class Reporting
    {
        private string sendError = string.Empty;

        public int getCIP()
        {
            return Environment.GetEnvironmentVariable("HPSF_USAGE_REPORTING") == "1" ? 1 : 0;
        }

        public void sendReport(ApplicationData data, int reportType)
        {
            try
            {
                IEnumerable<string> lines = data.Properties.Select(p => p.Type + " " + p.Index + " " + p.Value);
                File.WriteAllLines(Path.Combine(Path.GetTempPath(), "HPSF_UsageReport.txt"), new[] { "report type " + reportType }.Concat(lines));
                sendError = string.Empty;
            }
            catch (Exception e)
            {
                sendError = e.Message;
            }
        }

        public string getSendError()
        {
            return sendError;
        }
    }
}
