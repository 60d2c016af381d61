/*
 * Loads a troubleshooting ResultReport.xml into properties: run time and admin flag from the
 * header, package name, version, publisher and description, and each root cause with an optional
 * resolution. A missing element, a missing attribute, or a Data id that is absent or repeated
 * makes the constructor catch the exception and set HasErrors, keeping the fields and root causes
 * read so far. The parameterless constructor builds an empty report used only to carry a version
 * or timeout message.
 */
using HP.SupportFramework.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BrisaZa.Models
{
    public class EasyFixResultReport
    {
        /// <summary>
        /// Stays null until a root cause is added, so RootCauseInformation returns null, not an
        /// empty list, when none were kept.
        /// </summary>
        private List<RootCauseInformation> _rootCauseInformation;
        public DateTime RunDate { get; set; }

        public bool RunAsAdmin { get; set; }

        public string PackageName { get; set; }

        public string PackageVersion { get; set; }

        public string PackagePublisher { get; set; }

        public string PackageDescription { get; set; }

        public bool HasErrors { get; set; }

        public bool IsWindowsVersionSupported { get; set; }
        
        public string WindowsVersionError { get; set; }
        
        public string TimeoutError { get; set; }
        
        public List<RootCauseInformation> RootCauseInformation
        {
            get
            {
                return _rootCauseInformation;
            }
        }

        private void AddRooCauseInformation(RootCauseInformation rootCauseInformation)
        {
            if(_rootCauseInformation == null)
            {
                _rootCauseInformation = new List<RootCauseInformation>();
            }
            _rootCauseInformation.Add(rootCauseInformation);
        }

        /// <summary>
        /// HasErrors stays false here; callers fill WindowsVersionError or TimeoutError themselves.
        /// </summary>
        public EasyFixResultReport()
        {
            IsWindowsVersionSupported = false;
        }

        public EasyFixResultReport(string xmlFilename)
        {
            HasErrors = false;
            IsWindowsVersionSupported = true;
            WindowsVersionError = null;
            try
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Enter EasyFixResultReport()");
                }
                // Element returns null for an absent child, so a missing ResultReport, Header,
                // Package, Problem or RootCauseInformation element throws at the next call and
                // ends in HasErrors.
                XDocument xdocument = XDocument.Load(xmlFilename);
                XElement xHeader = xdocument.Element("ResultReport").Element("Header");
                XElement[] headerData = xHeader.Elements("Data").ToArray();
                XElement xPackageInformation = xHeader.Element("PackageInformation");
                XElement[] packageInformationData = xPackageInformation.Elements("Data").ToArray();
                XElement[] rootCauses = xdocument.Element("ResultReport").Element("Package").Element("Problem").Element("RootCauseInformation").Elements("RootCause").ToArray();
                try
                {
                    // Only the date has a fallback; an unparseable or missing Time entry gives
                    // DateTime.Now, while the other header fields below throw to the outer catch.
                    RunDate = Convert.ToDateTime(headerData.Single(x => x.Attribute("id").Value == "Time").Value);
                }
                catch (Exception ex2)
                {
                    if (DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage($"Exception: {ex2.Message}");
                        DebugLog.LogDebugMessage("Error parsing execution date and time. Taking DateTime.Now as default.");
                    }
                    RunDate = DateTime.Now;
                }
                // Single throws when no Data element or more than one has the requested id.
                RunAsAdmin = Convert.ToBoolean(headerData.Single(x => x.Attribute("id").Value == "RunningAsAdmin").Value);
                PackageName = xPackageInformation.Attribute("name").Value;
                PackageVersion = packageInformationData.Single(x => x.Attribute("id").Value == "Version").Value;
                PackagePublisher = packageInformationData.Single(x => x.Attribute("id").Value == "Publisher").Value;
                PackageDescription = packageInformationData.Single(x => x.Attribute("id").Value == "Description").Value;

                foreach (XElement rootCause in rootCauses)
                {
                    XElement[] dataElements = rootCause.Elements("Data").ToArray();
                    // ResolutionInformation is required, but Resolution may be absent, in which
                    // case the three resolution fields become empty strings.
                    XElement resolution = rootCause.Element("ResolutionInformation").Element("Resolution");
                    XElement[] resolutionDataElements = resolution?.Elements("Data").ToArray();
                    RootCauseInformation rci = new RootCauseInformation()
                    {
                        ID = rootCause.Attribute("id").Value,
                        RootCauseName = rootCause.Attribute("name").Value,
                        RootCauseDescription = dataElements.Single(x => x.Attribute("id").Value == "Description").Value,
                        RootCauseStatus = dataElements.Single(x => x.Attribute("id").Value == "Status").Value,
                        ResolutionName = resolution == null ? "" : resolution.Attribute("name").Value,
                        ResolutionDescription = resolutionDataElements == null ? "" : resolutionDataElements.Single(x => x.Attribute("id").Value == "Description").Value,
                        ResolutionStatus = resolutionDataElements == null ? "" : resolutionDataElements.Single(x => x.Attribute("id").Value == "Status").Value
                    };

                    // Remove rootcauses which should remain hidden
                    if (rci.ID.Contains("RC_InaccurateSystemTime") || rci.ID.Contains("RC_DateTime"))
                    {
                        // Back out
                        continue;
                    }

                    // Remove long format for root cause ids, keeping only the first entry.
                    int index = rci.ID.IndexOf('/');
                    // Example: an id of "RC_Foo/1/2" is cut at the first slash to "RC_Foo".
                    if (index >= 0)
                    {
                        rci.ID = rci.ID.Remove(index);
                    }

                    // Root causes added before a later parse failure remain in the list even
                    // though HasErrors becomes true.
                    AddRooCauseInformation(rci);
                }
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage($"Exception in EasyFixResultReport(): {ex.Message}");
                }
                HasErrors = true;
            }
        }
    }
}
