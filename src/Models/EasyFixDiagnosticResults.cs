/*
 * Holds the latest diagnostic report for each of five EasyFixType values and turns each report
 * into display rows with a status text, a result id and a status color. AddResultReport stores the
 * raw report, builds the rows, forwards each row to the state data handler and records first-time
 * fixes in a FixedResultLog. It saves that log after walking the root causes. The constructor
 * seeds both dictionaries with null entries for the five types, so lookups by those keys return
 * null instead of throwing until a report arrives. The other members only read the two
 * dictionaries; the methods check for a missing report, the per-type properties do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using HP.SupportFramework.Common.Utilities;
using HP.OCF.StateData;

namespace BrisaZa.Models
{
    public class EasyFixDiagnosticResults
    {
        /// <summary>
        /// Raw report per diagnostic type; null means no report has been added since the last
        /// clear.
        /// </summary>
        private Dictionary<EasyFixType, EasyFixResultReport> _allEasyFixResults;
        /// <summary>
        /// Display rows built from each report by AddResultReport; the list for a type is replaced
        /// whole on each successful call.
        /// </summary>
        private Dictionary<EasyFixType, List<EasyFixDiagnosticResult>> _allEasyFixDiagnosticResults;
        /// <summary>
        /// Root causes already shown as fixed, so that a fix is shown as Fixed only on the first
        /// run that reports it.
        /// </summary>
        private FixedResultLog _fixedResultLog;

        /// <summary>
        /// Sets rather than removes the five keys, so indexer reads for them return null; any other
        /// key still throws KeyNotFoundException until AddResultReport stores it.
        /// </summary>
        private void ClearReports()
        {
            _allEasyFixResults[EasyFixType.BITSDiagnostic] = null;
            _allEasyFixResults[EasyFixType.DeviceCenterDiagnostic] = null;
            _allEasyFixResults[EasyFixType.DeviceDiagnostic] = null;
            _allEasyFixResults[EasyFixType.MaintenanceDiagnostic] = null;
            _allEasyFixResults[EasyFixType.WindowsUpdateDiagnostic] = null;
        }

        /// <summary>
        /// Same seeding for the row lists, so GetEasyFixDiagnosticResults returns null for a type
        /// that has no report yet.
        /// </summary>
        private void ClearDiagnosticResults()
        {
            _allEasyFixDiagnosticResults[EasyFixType.BITSDiagnostic] = null;
            _allEasyFixDiagnosticResults[EasyFixType.DeviceCenterDiagnostic] = null;
            _allEasyFixDiagnosticResults[EasyFixType.DeviceDiagnostic] = null;
            _allEasyFixDiagnosticResults[EasyFixType.MaintenanceDiagnostic] = null;
            _allEasyFixDiagnosticResults[EasyFixType.WindowsUpdateDiagnostic] = null;
        }

        public EasyFixDiagnosticResults()
        {
            _allEasyFixResults = new Dictionary<EasyFixType, EasyFixResultReport>();
            _allEasyFixDiagnosticResults = new Dictionary<EasyFixType, List<EasyFixDiagnosticResult>>();
            _fixedResultLog = new FixedResultLog();
            // Seeding here makes the null checks in RunDate and the other per-type methods work
            // from the first call.
            ClearAllReportResults();
        }

        /// <summary>
        /// Resets both dictionaries to null entries; the fixed-result log is left untouched, so
        /// earlier fixes stay remembered.
        /// </summary>
        public void ClearAllReportResults()
        {
            ClearReports();
            ClearDiagnosticResults();
        }

        /// <summary>
        /// Stores the report and rebuilds the display rows for easyFixType. A timeout error or an
        /// unsupported Windows version gives a single not-run row. Otherwise each root cause may
        /// give a row, and an empty outcome gives one generic error row. Exceptions are logged in
        /// debug mode and swallowed, leaving the previous row list for this type in place.
        /// </summary>
        public void AddResultReport(EasyFixType easyFixType, EasyFixResultReport easyFixResultReport)
        {
            try
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Enter AddResultReport()", DebugLog.IndentType.None);
                }

                // Stored before any checks, so RunDate and the other readers see this report even
                // when building the rows fails.
                _allEasyFixResults[easyFixType] = easyFixResultReport;
                List<EasyFixDiagnosticResult> resultList = new List<EasyFixDiagnosticResult>();
                EasyFixDiagnosticResult result = null;
              
                // The null-conditional lets a null report pass this test; the next branch then
                // dereferences it, the exception goes to the catch, and this type's report slot is
                // left holding null.
                if (!String.IsNullOrEmpty(easyFixResultReport?.TimeoutError))
                {
                    result = new EasyFixDiagnosticResult();
                    result.HPInternalTaskDescription = easyFixResultReport.TimeoutError; 
                    result.HPInternalStatus = CommonUtils.GetTranslationFor("OSC_Easy_Fix_Not_Run");
                    result.HPInternalResultId = StateData_ResultId._Unknown;
                    // Throughout this method, a theme name containing hc selects the first color
                    // of each pair.
                    result.StatusColor = CommonUtils.GetTheme().ToLower().Contains("hc") ? "#FFFF4040" : "#FFFF4040";
                    resultList.Add(result);
                    // Each row is also sent to the state data handler, when one exists, with the
                    // type's integer value and an id; fixed ids mark the timeout, unsupported and
                    // error rows, and root-cause rows use the root cause's ID.
                    StateDataHelper.StateDataHandlerObject?.AddActionResult((int)easyFixType, "BrisaZa_Timeout", result.HPInternalTaskDescription, result.HPInternalResultId, null);
                }
                else
                {
                    // Reached only without a timeout error; an unsupported version still gives one
                    // row and no root-cause rows.
                    if (!easyFixResultReport.IsWindowsVersionSupported)
                    {
                        result = new EasyFixDiagnosticResult();
                        result.HPInternalTaskDescription = easyFixResultReport.WindowsVersionError;
                        result.HPInternalStatus = CommonUtils.GetTranslationFor("OSC_Easy_Fix_Not_Run");
                        result.HPInternalResultId = StateData_ResultId._Unknown;
                        result.StatusColor = CommonUtils.GetTheme().ToLower().Contains("hc") ? "#FFFF4040" : "#FFFF4040";
                        resultList.Add(result);
                        StateDataHelper.StateDataHandlerObject?.AddActionResult((int)easyFixType, "BrisaZa_ActionNotSupported", result.HPInternalTaskDescription, result.HPInternalResultId, null);
                    }
                    else if (easyFixResultReport.RootCauseInformation.Count > 0)
                    {
                        // Each root cause is classified by its status string, compared exactly and
                        // case-sensitively.
                        foreach (RootCauseInformation rootCauseInformation in easyFixResultReport.RootCauseInformation)
                        {
                            result = new EasyFixDiagnosticResult();
                            result.HPInternalTaskDescription = rootCauseInformation.RootCauseName;

                            // Not Checked and Not Detected mean no issue now; dropping the root
                            // cause from the fixed log lets a later fix of it show as Fixed again.
                            if ((rootCauseInformation.RootCauseStatus == "Not Checked") ||
                                (rootCauseInformation.RootCauseStatus == "Not Detected"))
                            {
                                if (_fixedResultLog.Find(easyFixType, rootCauseInformation.RootCauseName))
                                {
                                    _fixedResultLog.RemoveResult(easyFixType, rootCauseInformation.RootCauseName);
                                }
                                result.HPInternalStatus = CommonUtils.GetTranslationFor("OSC_Easy_Fix_No_Issues_Found");
                                result.HPInternalResultId = StateData_ResultId.Skip;
                                result.StatusColor = CommonUtils.GetTheme().ToLower().Contains("hc") ? "#FF006699" : "#FF0096d6";
                            }
                            else
                            {
                                // Detected and Not Fixed give no row at all; if every root cause
                                // is skipped this way, the empty-list fallback below adds the
                                // generic error row.
                                if ((rootCauseInformation.RootCauseStatus == "Detected") ||
                                    (rootCauseInformation.RootCauseStatus == "Not Fixed"))
                                {
                                    continue;
                                }

                                // Any other status counts as a fix. Traced for one root cause: the
                                // first such report shows Fixed (Pass) and logs it; the same
                                // report next run shows No issues found (Skip); a Not Detected run
                                // clears the entry; a later fix shows Fixed again.
                                if (_fixedResultLog.Find(easyFixType, rootCauseInformation.RootCauseName))
                                {
                                    result.HPInternalStatus = CommonUtils.GetTranslationFor("OSC_Easy_Fix_No_Issues_Found");
                                    result.HPInternalResultId = StateData_ResultId.Skip;
                                    result.StatusColor = CommonUtils.GetTheme().ToLower().Contains("hc") ? "#FF006699" : "#FF0096d6";
                                }
                                else
                                {
                                    result.HPInternalStatus = CommonUtils.GetTranslationFor("OSC_Easy_Fix_Fixed");
                                    result.HPInternalResultId = StateData_ResultId.Pass;
                                    result.StatusColor = CommonUtils.GetTheme().ToLower().Contains("hc") ? "#FF007700" : "#FF00c626";
                                    _fixedResultLog.AddResult(easyFixType, rootCauseInformation.RootCauseName);
                                }
                            }

                            if (DebugLog.IsDebug)
                            {
                                DebugLog.LogDebugMessage("EasyfixType = " + easyFixType.ToString() + 
                                    " | RootCauseName = " + rootCauseInformation.RootCauseName +
                                    " | RootCauseStatus = " + rootCauseInformation.RootCauseStatus + " (displayed as " + result.HPInternalStatus + ")", DebugLog.IndentType.None);
                            }

                            // Both placeholders are replaced by the same translated device word.
                            string deviceText = CommonUtils.GetTranslationFor("OSC_Device");
                            result.HPInternalTaskDescription = result.HPInternalTaskDescription.Replace("%DeviceType%", deviceText);
                            result.HPInternalTaskDescription = result.HPInternalTaskDescription.Replace("%DeviceName%", deviceText);
                            resultList.Add(result);
                            StateDataHelper.StateDataHandlerObject?.AddActionResult((int)easyFixType, rootCauseInformation.ID, result.HPInternalTaskDescription, result.HPInternalResultId, null);
                        }
                        // Saved once after the loop, and only in this branch, since only
                        // root-cause handling changes the log.
                        _fixedResultLog.SaveResults();
                    }
                }
                
                // No rows remain when the report lists no root causes or all were skipped; two
                // root causes that are both Detected, for example, end as one error row with id
                // _Unknown.
                if (resultList.Count() == 0)
                {
                    result = new EasyFixDiagnosticResult();
                    result.HPInternalTaskDescription = CommonUtils.GetTranslationFor("OSC_Diagnostic_Result_Errors");
                    result.HPInternalStatus = CommonUtils.GetTranslationFor("OSC_Easy_Fix_Not_Run");
                    result.HPInternalResultId = StateData_ResultId._Unknown;
                    result.StatusColor = CommonUtils.GetTheme().ToLower().Contains("hc") ? "#FFFF4040" : "#FFFF4040";
                    resultList.Add(result);
                    StateDataHelper.StateDataHandlerObject?.AddActionResult((int)easyFixType, "BrisaZa_ActionError", result.HPInternalTaskDescription, result.HPInternalResultId, null);
                }
                // Distinct uses EasyFixDiagnosticResult's default equality; the list is assigned
                // last, so a failure anywhere above leaves the previous list.
                _allEasyFixDiagnosticResults[easyFixType] = resultList.Distinct().ToList();
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in AddResultReport(): " + e.Message, DebugLog.IndentType.None);
                }
            }

        }

        /// <summary>
        /// Returns null when no report is stored for the type, as do the reader methods below; a
        /// type that was never seeded or added throws KeyNotFoundException from the indexer.
        /// </summary>
        public string RunDate(EasyFixType easyFixType)
        {
            if (_allEasyFixResults[easyFixType] == null)
            {
                return null;
            }
            return _allEasyFixResults[easyFixType].RunDate.ToString();
        }

        public string RunAsAdmin(EasyFixType easyFixType)
        {
            if (_allEasyFixResults[easyFixType] == null)
            {
                return null;
            }
            return _allEasyFixResults[easyFixType].RunAsAdmin.ToString();
        }

        public string PackageName(EasyFixType easyFixType)
        {
            if (_allEasyFixResults[easyFixType] == null)
            {
                return null;
            }
            return _allEasyFixResults[easyFixType].PackageName;
        }

        public string PackageVersion(EasyFixType easyFixType)
        {
            if (_allEasyFixResults[easyFixType] == null)
            {
                return null;
            }
            return _allEasyFixResults[easyFixType].PackageVersion;
        }

        public string PackagePublisher(EasyFixType easyFixType)
        {
            if (_allEasyFixResults[easyFixType] == null)
            {
                return null;
            }
            return _allEasyFixResults[easyFixType].PackagePublisher;
        }

        public string PackageDescription(EasyFixType easyFixType)
        {
            if (_allEasyFixResults[easyFixType] == null)
            {
                return null;
            }
            return _allEasyFixResults[easyFixType].PackageDescription;
        }

        public List<RootCauseInformation> RootCauseInformation(EasyFixType easyFixType)
        {
            if (_allEasyFixResults[easyFixType] == null)
            {
                return null;
            }
            return _allEasyFixResults[easyFixType].RootCauseInformation;
        }

        /// <summary>
        /// Returns the stored list itself, so callers that change it change this object's state;
        /// null until a report has been added for the type.
        /// </summary>
        public List<EasyFixDiagnosticResult> GetEasyFixDiagnosticResults(EasyFixType easyFixType)
        {
            return _allEasyFixDiagnosticResults[easyFixType];
        }

        /// <summary>
        /// These per-type properties skip the null check, so those that read the report throw
        /// NullReferenceException until a non-null report is stored for their type; the diagnostic
        /// result properties just return null.
        /// </summary>
        public string GetBITSRunDate
        {
            get { return _allEasyFixResults[EasyFixType.BITSDiagnostic].RunDate.ToString(); }
        }

        public string GetBITSRunAsAdmin
        {
            get { return _allEasyFixResults[EasyFixType.BITSDiagnostic].RunAsAdmin.ToString(); }
        }

        public string GetBITSPackageName
        {
            get { return _allEasyFixResults[EasyFixType.BITSDiagnostic].PackageName; }
        }

        public string GetBITSPackageVersion
        {
            get { return _allEasyFixResults[EasyFixType.BITSDiagnostic].PackageVersion; }
        }

        public string GetBITSPackagePublisher
        {
            get { return _allEasyFixResults[EasyFixType.BITSDiagnostic].PackagePublisher; }
        }

        public string GetBITSPackageDescription
        {
            get { return _allEasyFixResults[EasyFixType.BITSDiagnostic].PackageDescription; }
        }

        public List<RootCauseInformation> GetBITSRootCauseInformation
        {
            get { return _allEasyFixResults[EasyFixType.BITSDiagnostic].RootCauseInformation; }
        }

        public List<EasyFixDiagnosticResult> GetBITSEasyFixDiagnosticResults
        {
            get { return _allEasyFixDiagnosticResults[EasyFixType.BITSDiagnostic]; }
        }

        /// <summary>
        /// Same accessors keyed by DeviceDiagnostic, with the same need for a stored report.
        /// </summary>
        public string GetDeviceRunDate
        {
            get { return _allEasyFixResults[EasyFixType.DeviceDiagnostic].RunDate.ToString(); }
        }

        public string GetDeviceRunAsAdmin
        {
            get { return _allEasyFixResults[EasyFixType.DeviceDiagnostic].RunAsAdmin.ToString(); }
        }

        public string GetDevicePackageName
        {
            get { return _allEasyFixResults[EasyFixType.DeviceDiagnostic].PackageName; }
        }

        public string GetDevicePackageVersion
        {
            get { return _allEasyFixResults[EasyFixType.DeviceDiagnostic].PackageVersion; }
        }

        public string GetDevicePackagePublisher
        {
            get { return _allEasyFixResults[EasyFixType.DeviceDiagnostic].PackagePublisher; }
        }

        public string GetDevicePackageDescription
        {
            get { return _allEasyFixResults[EasyFixType.DeviceDiagnostic].PackageDescription; }
        }

        public List<RootCauseInformation> GetDeviceRootCauseInformation
        {
            get { return _allEasyFixResults[EasyFixType.DeviceDiagnostic].RootCauseInformation; }
        }

        public List<EasyFixDiagnosticResult> GetDeviceEasyFixDiagnosticResults
        {
            get { return _allEasyFixDiagnosticResults[EasyFixType.DeviceDiagnostic]; }
        }

        /// <summary>
        /// Same accessors keyed by DeviceCenterDiagnostic, with the same need for a stored report.
        /// </summary>
        public string GetDeviceCenterRunDate
        {
            get { return _allEasyFixResults[EasyFixType.DeviceCenterDiagnostic].RunDate.ToString(); }
        }

        public string GetDeviceCenterRunAsAdmin
        {
            get { return _allEasyFixResults[EasyFixType.DeviceCenterDiagnostic].RunAsAdmin.ToString(); }
        }

        public string GetDeviceCenterPackageName
        {
            get { return _allEasyFixResults[EasyFixType.DeviceCenterDiagnostic].PackageName; }
        }

        public string GetDeviceCenterPackageVersion
        {
            get { return _allEasyFixResults[EasyFixType.DeviceCenterDiagnostic].PackageVersion; }
        }

        public string GetDeviceCenterPackagePublisher
        {
            get { return _allEasyFixResults[EasyFixType.DeviceCenterDiagnostic].PackagePublisher; }
        }

        public string GetDeviceCenterPackageDescription
        {
            get { return _allEasyFixResults[EasyFixType.DeviceCenterDiagnostic].PackageDescription; }
        }

        public List<RootCauseInformation> GetDeviceCenterRootCauseInformation
        {
            get { return _allEasyFixResults[EasyFixType.DeviceCenterDiagnostic].RootCauseInformation; }
        }

        public List<EasyFixDiagnosticResult> GetDeviceCenterEasyFixDiagnosticResults
        {
            get { return _allEasyFixDiagnosticResults[EasyFixType.DeviceCenterDiagnostic]; }
        }

        /// <summary>
        /// Same accessors keyed by MaintenanceDiagnostic, with the same need for a stored report.
        /// </summary>
        public string GetMaintenanceRunDate
        {
            get { return _allEasyFixResults[EasyFixType.MaintenanceDiagnostic].RunDate.ToString(); }
        }

        public string GetMaintenanceRunAsAdmin
        {
            get { return _allEasyFixResults[EasyFixType.MaintenanceDiagnostic].RunAsAdmin.ToString(); }
        }

        public string GetMaintenancePackageName
        {
            get { return _allEasyFixResults[EasyFixType.MaintenanceDiagnostic].PackageName; }
        }

        public string GetMaintenancePackageVersion
        {
            get { return _allEasyFixResults[EasyFixType.MaintenanceDiagnostic].PackageVersion; }
        }

        public string GetMaintenancePackagePublisher
        {
            get { return _allEasyFixResults[EasyFixType.MaintenanceDiagnostic].PackagePublisher; }
        }

        public string GetMaintenancePackageDescription
        {
            get { return _allEasyFixResults[EasyFixType.MaintenanceDiagnostic].PackageDescription; }
        }

        public List<RootCauseInformation> GetMaintenanceRootCauseInformation
        {
            get { return _allEasyFixResults[EasyFixType.MaintenanceDiagnostic].RootCauseInformation; }
        }

        public List<EasyFixDiagnosticResult> GetMaintenanceEasyFixDiagnosticResults
        {
            get { return _allEasyFixDiagnosticResults[EasyFixType.MaintenanceDiagnostic]; }
        }

        /// <summary>
        /// Same accessors keyed by WindowsUpdateDiagnostic, with the same need for a stored report.
        /// </summary>
        public string GetWindowsUpdateRunDate
        {
            get { return _allEasyFixResults[EasyFixType.WindowsUpdateDiagnostic].RunDate.ToString(); }
        }

        public string GetWindowsUpdateRunAsAdmin
        {
            get { return _allEasyFixResults[EasyFixType.WindowsUpdateDiagnostic].RunAsAdmin.ToString(); }
        }

        public string GetWindowsUpdatePackageName
        {
            get { return _allEasyFixResults[EasyFixType.WindowsUpdateDiagnostic].PackageName; }
        }

        public string GetWindowsUpdatePackageVersion
        {
            get { return _allEasyFixResults[EasyFixType.WindowsUpdateDiagnostic].PackageVersion; }
        }

        public string GetWindowsUpdatePackagePublisher
        {
            get { return _allEasyFixResults[EasyFixType.WindowsUpdateDiagnostic].PackagePublisher; }
        }

        public string GetWindowsUpdatePackageDescription
        {
            get { return _allEasyFixResults[EasyFixType.WindowsUpdateDiagnostic].PackageDescription; }
        }

        public List<RootCauseInformation> GetWindowsUpdateRootCauseInformation
        {
            get { return _allEasyFixResults[EasyFixType.WindowsUpdateDiagnostic].RootCauseInformation; }
        }

        public List<EasyFixDiagnosticResult> GetWindowsUpdateEasyFixDiagnosticResults
        {
            get { return _allEasyFixDiagnosticResults[EasyFixType.WindowsUpdateDiagnostic]; }
        }

    }
}
