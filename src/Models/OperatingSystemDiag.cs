/*
 * Collects operating-system, memory, disk, software, login, activation, antivirus and
 * repair-diagnostic data for one scan, and reports progress and results through the shared
 * state-data handler in StateDataHelper. The constructor registers the state-data actions, splits
 * 100 progress points among them and calls ResetInternalData. ResetInternalData reads the OS
 * details, checks Windows activation at once and queues unstarted tasks for the slower collectors
 * and five EasyFix diagnostics. RunScan starts every queued task, waits for all of them, gathers
 * the EasyFix reports and hands off to SendStateDataResults, which turns each action into a status
 * and posts an overall result. The tasks share one cancellation token and the static
 * OverallProgress counter, and most properties show data only after the task that fills it has
 * run.
 */
#pragma warning disable CSE0003
using HP.OCF.StateData;
using HP.SupportFramework.Common.Utilities;
using BrisaZa.ViewModels;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using static BrisaZa.Models.StateDataHelper;

namespace BrisaZa.Models
{
    class OperatingSystemDiag
    {
        /// <summary>
        /// Sentinel text wrapped in '#', built once when the type is first used.
        /// GetWindowsActivationStatus starts from it and compares against it to tell "no matching
        /// product found" apart from a translated status.
        /// </summary>
        private static string _Error = "#" + CommonUtils.GetTranslationFor("OSC_Error") + "#";

        #region Fields

        /// <summary>
        /// Read only by ComputerName, while _myComputerInfo supplies available physical memory.
        /// Either field stays null if its constructor threw, and the properties that read it then
        /// throw.
        /// </summary>
        private Microsoft.VisualBasic.Devices.Computer _myComputer;
        private ComputerInfo _myComputerInfo;

        /// <summary>
        /// Created in ResetInternalData. Memory is read at creation, while the other collectors are
        /// filled by queued tasks, so their getters return unfilled data until RunScan has waited
        /// for those tasks.
        /// </summary>
        private SystemMemoryConfiguration _myMemoryConfiguration;
        private OfficeStatus _myOfficeStatus;
        private AntivirusStatus _myAntivirusStatus;
        private HPSoftware _myHPSoftware;
        private LoginInformation _myLoginInformation;
        private PhysicalDiskDriveManager _myPhysicalDriveManager;
        
        /// <summary>
        /// Holds the unstarted tasks that ResetInternalData queues and UpdateStatus starts
        /// together. A Task can be started only once, so ResetInternalData must rebuild this list
        /// before RunScan runs again.
        /// </summary>
        List<Task> updateTasks ;
        /// <summary>
        /// The one source whose token goes to every queued task and to the EasyFixManager.
        /// ClearPendingTasks cancels it.
        /// </summary>
        CancellationTokenSource cancellationTokenSource;
        CancellationToken cancellationToken;
        /// <summary>
        /// One report per EasyFix diagnostic, each written by its own task and passed to
        /// _easyFixDiagnosticResults after all tasks finish. A report is null when RunEasyFix
        /// failed or its task threw before the assignment.
        /// </summary>
        private EasyFixResultReport _easyFixBITSResultReport;
        private EasyFixResultReport _easyFixDeviceResultReport;
        private EasyFixResultReport _easyFixMaintenanceResultReport;
        private EasyFixResultReport _easyFixDeviceCenterResultReport;
        private EasyFixResultReport _easyFixWindowsUpdateResultReport;
        private EasyFixManager _easyFixManager;
        private EasyFixDiagnosticResults _easyFixDiagnosticResults;
        
        /// <summary>
        /// View model whose Running and Finished visibility flags the EasyFix tasks switch as each
        /// diagnostic starts and ends. It is set through TestRunningVMInstance.
        /// </summary>
        private TestRunningVM _testRunningVM;
        private bool _errorsReported = false;

        //OSDetails
        
        private string _OSBasicName;
        /// <summary>
        /// Filled from the CurrentVersion registry key in ResetInternalData. A field keeps its
        /// earlier value, null on a first run, when both its read and its fallback fail.
        /// </summary>
        private string _OSFullName;
        private string _OSVersion;
        private string _OSStatus;
        private string _osUBR;
        private string _OSBuildNumber;
        #endregion

        #region ctors

        /// <summary>
        /// Assigns the process-wide StateDataHandlerObject, which every later post in this class
        /// goes through, so any handler set before is replaced. The locale parts feed the handler's
        /// region and language.
        /// </summary>
        public OperatingSystemDiag()
        {
            // The locale must hold a '-', as in "en-US"; the part before it becomes the language
            // and the part after it the region. A locale without '-' makes localeParts[1] throw
            // here in the constructor.
            string[] localeParts = CommonUtils.CurrentLocale.Split('-');
            string lang = localeParts[0];
            string region = localeParts[1];
            
            StateDataHelper.StateDataHandlerObject = new StateDataHandler(CommandLineParser.SessionId,
                                                                                    CommandLineParser.IsStateDataEnabled,
                                                                                    CommandLineParser.IsVerboseMode,
                                                                                    CommandLineParser.Source, 
                                                                                    region, 
                                                                                    lang,
                                                                                    CommonUtils.AppVersion,
                                                                                    CommandLineParser.Context);
            // In silent mode with a nonblank session id, the user must accept the agreement
            // dialog. On cancel the last run is registered as ERROR, the exit tasks run and the
            // process ends with code 0, so no actions are ever registered.
            if (CommandLineParser.IsSilentMode && !string.IsNullOrEmpty(CommandLineParser.SessionId) && !string.IsNullOrWhiteSpace(CommandLineParser.SessionId))
            {
                if (StateDataHandlerObject.ShowAgreementDialog(CommonUtils.GetTranslationFor("OSC_AppTitle")))
                {

                }
                else //if user cancels the security diaglog
                {
                    CommonUtils.RegisterLastRun(StateData_StatusResult.ERROR);
                    CommonUtils.onBeforeExitTasks();
                    if (DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage("Security dialog cancelled by the user. ", DebugLog.IndentType.None);
                        DebugLog.LogDebugMessage("============End session============", DebugLog.IndentType.None);
                    }
                    Environment.Exit(0);
                    return;
                }
            }
            //Step 1: add actions for State Data
            StateDataHelper.StateDataHandlerObject.AddAction((int)ActionsIDs.BITSDiagnostic, CommonUtils.GetTranslationFor("OSC_State_Data_BITS_Action"), StateData_ActionType.TEST, null);
            // Each action is registered as a TEST under its ActionsIDs value with a translated
            // label. Statuses, results and condensed or verbose posts later use the same integer
            // IDs.
            StateDataHelper.StateDataHandlerObject.AddAction((int)ActionsIDs.DeviceCenterDiagnostic, CommonUtils.GetTranslationFor("OSC_State_Data_Device_Center_Action"), StateData_ActionType.TEST, null);
            StateDataHelper.StateDataHandlerObject.AddAction((int)ActionsIDs.DeviceDiagnostic, CommonUtils.GetTranslationFor("OSC_State_Data_Device_Action"), StateData_ActionType.TEST, null);
            StateDataHelper.StateDataHandlerObject.AddAction((int)ActionsIDs.MaintenanceDiagnostic, CommonUtils.GetTranslationFor("OSC_State_Data_Maintenance_Action"), StateData_ActionType.TEST, null);
            StateDataHelper.StateDataHandlerObject.AddAction((int)ActionsIDs.WindowsUpdateDiagnostic, CommonUtils.GetTranslationFor("OSC_State_Data_Windows_Update_Action"), StateData_ActionType.TEST, null);
            StateDataHelper.StateDataHandlerObject.AddAction((int)ActionsIDs.WindowsActivationStatus, CommonUtils.GetTranslationFor("OSC_State_Data_Windows_Activation_Status"), StateData_ActionType.TEST, null);
            StateDataHelper.StateDataHandlerObject.AddAction((int)ActionsIDs.OfficeActivationStatus, CommonUtils.GetTranslationFor("OSC_State_Data_Office_Activation_Status"), StateData_ActionType.TEST, null);
            StateDataHelper.StateDataHandlerObject.AddAction((int)ActionsIDs.AntivirusStatus, CommonUtils.GetTranslationFor("OSC_State_Data_Antivirus_Status"), StateData_ActionType.TEST, null);

            //Step 2 : Initialize status of the test (In percentage)
            int actionNumber = (int)ActionsIDs.NumActions;

            // Splits 100 points so the parts add back to 100: one per action for its final result,
            // one for custom messages, an equal whole share per action while it runs, and the rest
            // for the overall result. With NumActions at 8: 100−1−8 = 91, ActionPercentage =
            // (91−1)/8 = 11, 91−88 = 3 left. NumActions must be nonzero or the division throws.
            int remainingStatusValues = 100;
            StateDataOverallProgress.ActionResultsPercentage = 1;
            StateDataOverallProgress.CustomMessagesPercentage = 1;
            remainingStatusValues -= StateDataOverallProgress.CustomMessagesPercentage;//Then we remove any wiggle room for the custom messages.
            remainingStatusValues -= (StateDataOverallProgress.ActionResultsPercentage * actionNumber); //We first take out the value of the final action percentage results.
            // Subtracting 1 before the integer division keeps at least one point for the overall
            // result. With 88 left and 8 actions, 87/8 = 10 leaves 8 points, whereas 88/8 = 11
            // would leave 0.
            StateDataOverallProgress.ActionPercentage = (remainingStatusValues - 1) / actionNumber;
            remainingStatusValues -= (StateDataOverallProgress.ActionPercentage * actionNumber); //Then we calculate the actions progress percentage
            StateDataOverallProgress.OverallResultPercentage = remainingStatusValues; //Then we put the rest in the final result
            StateDataOverallProgress.OverallProgress = 0;

            // Must come after every AddAction and after the percentage split, because it posts the
            // registered actions with progress 0.
            StateDataHelper.StateDataHandlerObject.PostInitialStateData();

            // Runs last, so the handler and the percentages it posts with are already set.
            ResetInternalData();
        }
        #endregion ctors

        #region Public Methods

        /// <summary>
        /// Rebuilds the task list and token, the collectors and the OS details. It runs the Windows
        /// activation check inline and queues the remaining collectors and the five EasyFix
        /// diagnostics as unstarted tasks. Each step has its own try, so a failing step only leaves
        /// its own fields null or as before while later steps still run. A later call gives fresh
        /// unstarted tasks but does not cancel the earlier token source.
        /// </summary>
        public void ResetInternalData()
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage("OperatingSystemDiag inititalization", DebugLog.IndentType.None);
            //List of tasks to be run
            //List of tasks to be run to update the status
            try
            {
                updateTasks = new List<Task>();
                cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;
            }
            catch(Exception e)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception creating Task list" + e.Message, DebugLog.IndentType.None);
            }
                
            try
            {
                _myComputer = new Microsoft.VisualBasic.Devices.Computer();

            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating Computer(): " + ex.Message, DebugLog.IndentType.None);
                
            }

            try
            {
                _myComputerInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating ComputerInfo(): " + ex.Message, DebugLog.IndentType.None);
                
            }

            //Physical Disk Drive Manager
            try
            {
                // The disk search is queued rather than run here. Any exception inside it is
                // swallowed without logging, leaving PhysicalDiskDrives however
                // SearchPhysicalDiskDrives left it.
                _myPhysicalDriveManager = new PhysicalDiskDriveManager();
                Action action = () =>
                {
                    try
                    {
                        _myPhysicalDriveManager.SearchPhysicalDiskDrives();
                    }
                    catch(Exception)
                    {

                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating PhysicalDiskDriveManager(): " + ex.Message, DebugLog.IndentType.None);
                
            }

                       


            
            
            //OSDetails
            //Microsoft\Windows NT\CurrentVersion
            // Opened once for all the reads below, and disposed when they are done.
            RegistryKey currentVersionKey = null;
            try
            {
                // OpenSubKey returns null for a missing key. Then every GetValue below throws,
                // each fallback throws too, and the outer catch logs once, so the version, name,
                // build and UBR fields stay unset.
                currentVersionKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
                
                
                try
                {
                    // GetValue returns null for a missing value, so ToString throws a
                    // NullReferenceException and the catch falls back to the CurrentVersion value.
                    _OSVersion = currentVersionKey.GetValue("ReleaseId").ToString();
                }
                catch
                {

                    _OSVersion = currentVersionKey.GetValue("CurrentVersion").ToString();
                }

                string[] OSSplit = null;
                try
                {                  
                    // _OSFullName is assigned before the ProductName read so the fallback below
                    // can split it. If this framework call itself throws, _OSFullName keeps its
                    // earlier value (null on a first run), the fallback's Split throws to the
                    // outer catch, and the build and UBR reads are skipped.
                    _OSFullName = CommonUtils.InvokeHPFrameworkCommon<string>("SystemInformation.OSInformation", "OSVersion", null);
                    OSSplit = currentVersionKey.GetValue("ProductName").ToString().Split(" ".ToCharArray());
                    // The basic name is the first two space-separated words, as "Windows 10 Pro"
                    // gives "Windows 10". A one-word ProductName throws IndexOutOfRangeException
                    // here and switches to the full-name fallback.
                    _OSBasicName = OSSplit[0] + " " + OSSplit[1];
                }
                catch
                {                    
                    OSSplit = _OSFullName.Split(" ".ToCharArray());
                    _OSBasicName = OSSplit[0] + " " + OSSplit[1];
                }
                
                
                try
                {
                    _OSBuildNumber = currentVersionKey.GetValue("CurrentBuildNumber").ToString();
                }
                catch
                {
                    // The fallback takes the first dot-separated field of BuildLabEx. For a value
                    // shaped "A.B.rest" the build number becomes A, and the UBR fallback below
                    // takes B.
                    OSSplit = currentVersionKey.GetValue("BuildLabEx").ToString().Split(".".ToCharArray());
                    _OSBuildNumber = OSSplit[0];
                }
                
                try
                {
                    _osUBR = currentVersionKey.GetValue("UBR").ToString();
                }
                catch
                {
                    OSSplit = currentVersionKey.GetValue("BuildLabEx").ToString().Split(".".ToCharArray());
                    _osUBR = OSSplit[1];
                }
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating Action for OS Details: " + ex.Message, DebugLog.IndentType.None);
                
            }
            finally
            {
                // Runs on every path, including a null key and any exception, so the registry
                // handle is released once all reads are done.
                currentVersionKey?.Dispose();
            }

            
            try
            {
                // The activation check runs synchronously between a STARTED post at 0 and a
                // FINISHED post at 100. Its progress add takes no lock, since none of the tasks
                // queued by this call has started yet.
                StateDataHelper.StateDataHandlerObject?.PostUpdateActionStatus((int)StateDataHelper.ActionsIDs.WindowsActivationStatus, StateData_ActionStatus.STARTED, null, 0, StateDataHelper.StateDataOverallProgress.OverallProgress);
#pragma warning disable CSE0003 // Use expression-bodied members

                _OSStatus = GetWindowsActivationStatus();
#pragma warning restore CSE0003 // Use expression-bodied members
                StateDataHelper.StateDataOverallProgress.OverallProgress += StateDataHelper.StateDataOverallProgress.ActionPercentage;
                StateDataHelper.StateDataHandlerObject?.PostUpdateActionStatus((int)StateDataHelper.ActionsIDs.WindowsActivationStatus, StateData_ActionStatus.FINISHED, null, 100, StateDataHelper.StateDataOverallProgress.OverallProgress);

                // Builds text shaped "FullName (Version V - Build B.U)" with translated labels.
                // OSBuild supplies the build number and UBR joined by a dot.
                string description = $"{OSFullName} ({CommonUtils.GetTranslationFor("OSC_Version")} {OSVersion} - {CommonUtils.GetTranslationFor("OSC_Build")} {OSBuild})";

                // Only the translated "Licensed" text maps to PASSED. "Unlicensed" and "Not
                // available" both map to FAILED here.
                StateData_ResultId stateDataResultId = GetStatusIdFromStatus(_OSStatus);

                StateDataHelper.StateDataHandlerObject?.AddActionResult((int)StateDataHelper.ActionsIDs.WindowsActivationStatus, "BrisaZa_WindowsActivation", description, stateDataResultId, _OSStatus);

            }
            catch (Exception ex)
            {
                // Reached when a post, the description or the result mapping throws. In that case
                // no action result is added for Windows activation, and the FINISHED post may be
                // missing.
                _OSStatus = CommonUtils.GetTranslationFor("OSC_Not_Available");
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception in GetWindowsActivationStatus(): " + ex.Message, DebugLog.IndentType.None);
            }



            try
            {
                // Built synchronously, unlike the collectors below. If it throws, every memory
                // property that reads _myMemoryConfiguration throws a NullReferenceException.
                _myMemoryConfiguration = new SystemMemoryConfiguration();
                
            }
            catch (Exception ex)
            {
                
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating SystemMemoryConfiguration(): " + ex.Message, DebugLog.IndentType.None);
                
            }


            try
            {
                _myOfficeStatus = new OfficeStatus();

                // offload some data collections to task to speedup GUI render
                Action action = () =>
                {
                    try
                    {
                        // Office progress is posted from a worker thread while other tasks update
                        // the same OverallProgress, so each update holds its lock.
                        StateDataHelper.StateDataHandlerObject?.PostUpdateActionStatus((int)StateDataHelper.ActionsIDs.OfficeActivationStatus, StateData_ActionStatus.STARTED, null, 0, StateDataHelper.StateDataOverallProgress.OverallProgress);
                        // An exception from CheckOfficeStatus lands in the empty catch below, so
                        // neither the progress add, the FINISHED post nor any result is posted for
                        // this action.
                        _myOfficeStatus.CheckOfficeStatus();
                        lock (StateDataHelper.StateDataOverallProgress)
                        {
                            StateDataHelper.StateDataOverallProgress.OverallProgress += StateDataHelper.StateDataOverallProgress.ActionPercentage;
                        }
                        StateDataHelper.StateDataHandlerObject?.PostUpdateActionStatus((int)StateDataHelper.ActionsIDs.OfficeActivationStatus, StateData_ActionStatus.FINISHED, null, 100, StateDataHelper.StateDataOverallProgress.OverallProgress);

                        // Each installed version yields one result, PASSED when licensed and
                        // FAILED otherwise through GetStatusIdFromStatus. A null list gives a
                        // single PASSED "not installed" result.
                        if (_myOfficeStatus.InstalledVersions != null)
                        {
                            foreach (var OfficeApp in _myOfficeStatus.InstalledVersions)
                            {
                                string currentStatus = OfficeApp.Licensed ? CommonUtils.GetTranslationFor("OSC_Licensed") : CommonUtils.GetTranslationFor("OSC_Unlicensed");
                                StateData_ResultId stateDataResultId = GetStatusIdFromStatus(currentStatus);
                                StateDataHelper.StateDataHandlerObject?.AddActionResult((int)StateDataHelper.ActionsIDs.OfficeActivationStatus, "BrisaZa_OfficeActivation", OfficeApp.Name, stateDataResultId, currentStatus);
                            }
                        }
                        else
                        {
                            StateDataHelper.StateDataHandlerObject?.AddActionResult((int)StateDataHelper.ActionsIDs.OfficeActivationStatus, "BrisaZa_OfficeActivation", CommonUtils.GetTranslationFor("OSC_Office_Status_List"), StateData_ResultId.PASSED, CommonUtils.GetTranslationFor("OSC_Not_Installed"));
                        }
                    }
                    catch (Exception)
                    {

                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));

                
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating OfficeStatus(): " + ex.Message, DebugLog.IndentType.None);
                
            }


            try
            {
                _myHPSoftware = new HPSoftware();

                // offload some data collections to task to speedup GUI render
                Action action = () =>
                {
                    try
                    {
                        _myHPSoftware.LoadHPSoftwareList();
                    }
                    catch(Exception)
                    {

                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating HPSoftware(): " + ex.Message, DebugLog.IndentType.None);
                
            }
            
            try
            {
                _myAntivirusStatus = new AntivirusStatus();

                // offload some data collections to task to speedup GUI render
                Action action = () =>
                {
                    try
                    {
                        StateDataHelper.StateDataHandlerObject?.PostUpdateActionStatus((int)StateDataHelper.ActionsIDs.AntivirusStatus, StateData_ActionStatus.STARTED, null, 0, StateDataHelper.StateDataOverallProgress.OverallProgress);
                        // Follows the same pattern as the Office task: STARTED post, check, locked
                        // progress add, FINISHED post, then results. A failure in the check skips
                        // everything after it but is logged.
                        _myAntivirusStatus.CheckAntivirusStatus();
                        lock (StateDataHelper.StateDataOverallProgress)
                        {
                            StateDataHelper.StateDataOverallProgress.OverallProgress += StateDataHelper.StateDataOverallProgress.ActionPercentage;
                        }
                        StateDataHelper.StateDataHandlerObject?.PostUpdateActionStatus((int)StateDataHelper.ActionsIDs.AntivirusStatus, StateData_ActionStatus.FINISHED, null, 100, StateDataHelper.StateDataOverallProgress.OverallProgress);

                        // An empty list yields a single FAILED result without a status text. A
                        // null list throws here and is logged, so no result is added.
                        if (_myAntivirusStatus.InstalledVersions.Count() == 0)
                        {
                            string currentStatus = CommonUtils.GetTranslationFor("OSC_Not_Installed");                            
                            StateDataHelper.StateDataHandlerObject?.AddActionResult((int)StateDataHelper.ActionsIDs.AntivirusStatus, "BrisaZa_AntivirusStatus", currentStatus, StateData_ResultId.FAILED, null);
                        }
                        else
                        {
                            // Shared by each app's first result: FAILED when no installed app is
                            // enabled, otherwise PASSED for every app, even a disabled one. With
                            // one disabled and one enabled app, both enabled-state results are
                            // PASSED.
                            StateData_ResultId stateDataResultIdInit = (_myAntivirusStatus.InstalledVersions.Count(av => av.isEnabled) == 0) ? StateData_ResultId.FAILED : StateData_ResultId.PASSED;
                            foreach (var antivirusApp in _myAntivirusStatus.InstalledVersions)
                            {
                                string fileDescriptor = $"{antivirusApp.Name} ({CommonUtils.GetTranslationFor("OSC_Version")} {antivirusApp.Version})";
                                string fileStatus = antivirusApp.isEnabled ? CommonUtils.GetTranslationFor("OSC_Enabled") : CommonUtils.GetTranslationFor("OSC_Disabled");
                                string defStatus = antivirusApp.isUpdated ? CommonUtils.GetTranslationFor("OSC_Updated") : CommonUtils.GetTranslationFor("OSC_Outdated");
                                StateData_ResultId stateDataResultId = StateData_ResultId.PASSED;
                                // The definitions result fails only for an app that is enabled and
                                // outdated. A disabled, outdated app gets "Outdated" with PASSED.
                                if(antivirusApp.isEnabled && !antivirusApp.isUpdated)
                                {
                                    stateDataResultId = StateData_ResultId.FAILED;
                                }
                                StateDataHelper.StateDataHandlerObject?.AddActionResult((int)StateDataHelper.ActionsIDs.AntivirusStatus, "BrisaZa_AntivirusStatus", fileDescriptor, stateDataResultIdInit, fileStatus);
                                StateDataHelper.StateDataHandlerObject?.AddActionResult((int)StateDataHelper.ActionsIDs.AntivirusStatus, "BrisaZa_AntivirusStatus", fileDescriptor, stateDataResultId, defStatus);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Exception in antivirus status task: " + ex.Message, DebugLog.IndentType.None);
                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating AntivirusStatus(): " + ex.Message, DebugLog.IndentType.None);
                
            }


            try
            {
                _myLoginInformation = new LoginInformation();

                // offload some data collections to task to speedup GUI render
                Action action = () =>
                {
                    try
                    {
                        _myLoginInformation.GetLoginInformation();
                    }
                    catch (Exception)
                    {

                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating LoginInformation(): " + ex.Message, DebugLog.IndentType.None);
                
            }



            try
            {
                // The manager gets the shared token. _easyFixDiagnosticResults is created empty
                // here and receives the reports only in UpdateStatus after every task has
                // finished.
                _easyFixManager = new EasyFixManager(cancellationToken);
                _easyFixDiagnosticResults = new EasyFixDiagnosticResults();
                // offload some data collections to task to speedup GUI render
                Action action = () =>
                {
                    try
                    {
                        // TestRunningVMInstance must be assigned before RunScan. Otherwise this
                        // line throws, the catch logs it, and the report stays null.
                        _testRunningVM.BITSDiagnosticRunning = Visibility.Visible;
                        // The five EasyFix tasks can run at the same time, each switching only its
                        // own flags. Since RunEasyFix catches its own exceptions, Finished still
                        // becomes Visible when a diagnostic fails, and the report is then null.
                        _easyFixBITSResultReport = RunEasyFix(EasyFixType.BITSDiagnostic);
                        _testRunningVM.BITSDiagnosticRunning = Visibility.Hidden;
                        _testRunningVM.BITSDiagnosticFinished = Visibility.Visible;
                    } catch (Exception Ex)
                    {
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Exception in EasyFix task: " + Ex.Message, DebugLog.IndentType.None);
                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));

                // Reassigning action is harmless because each Task already holds the delegate it
                // was given.
                action = () =>
                {
                    try
                    {
                        _testRunningVM.DeviceDiagnosticRunning = Visibility.Visible;
                        _easyFixDeviceResultReport = RunEasyFix(EasyFixType.DeviceDiagnostic);
                        _testRunningVM.DeviceDiagnosticRunning = Visibility.Hidden;
                        _testRunningVM.DeviceDiagnosticFinished = Visibility.Visible;
                    }
                    catch (Exception Ex)
                    {
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Exception in EasyFix task: " + Ex.Message, DebugLog.IndentType.None);
                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));

                action = () =>
                {
                    try
                    {
                        _testRunningVM.MaintenanceDiagnosticRunning = Visibility.Visible;
                        _easyFixMaintenanceResultReport = RunEasyFix(EasyFixType.MaintenanceDiagnostic);
                        _testRunningVM.MaintenanceDiagnosticRunning = Visibility.Hidden;
                        _testRunningVM.MaintenanceDiagnosticFinished = Visibility.Visible;
                    }
                    catch (Exception Ex)
                    {
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Exception in EasyFix task: " + Ex.Message, DebugLog.IndentType.None);
                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));


                action = () =>
                {
                    try
                    {
                        _testRunningVM.DeviceCenterDiagnosticRunning = Visibility.Visible;
                        _easyFixDeviceCenterResultReport = RunEasyFix(EasyFixType.DeviceCenterDiagnostic);
                        _testRunningVM.DeviceCenterDiagnosticRunning = Visibility.Hidden;
                        _testRunningVM.DeviceCenterDiagnosticFinished = Visibility.Visible;
                    }
                    catch (Exception Ex)
                    {
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Exception in EasyFix task: " + Ex.Message, DebugLog.IndentType.None);
                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));

                action = () =>
                {
                    try
                    {
                        _testRunningVM.WindowsUpdateDiagnosticRunning = Visibility.Visible;
                        _easyFixWindowsUpdateResultReport = RunEasyFix(EasyFixType.WindowsUpdateDiagnostic);
                        _testRunningVM.WindowsUpdateDiagnosticRunning = Visibility.Hidden;
                        _testRunningVM.WindowsUpdateDiagnosticFinished = Visibility.Visible;
                    }
                    catch (Exception Ex)
                    {
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Exception in EasyFix task: " + Ex.Message, DebugLog.IndentType.None);
                    }
                };
                updateTasks.Add(new Task(action, cancellationToken));
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception instantiating EasyFixManager()" + ex.Message, DebugLog.IndentType.None);

            }

        }

        /// <summary>
        /// Returns PASSED only for an exact match with the translated "Licensed" text. Anything
        /// else returns FAILED, including "Unlicensed", "Not available" and null, so the
        /// NOT_APPLICABLE start value is never returned.
        /// </summary>
        StateData_ResultId GetStatusIdFromStatus(string status)
        {
            StateData_ResultId stateDataResultId = StateData_ResultId.NOT_APPLICABLE;            
            if (status == CommonUtils.GetTranslationFor("OSC_Licensed"))
            {
                stateDataResultId = StateData_ResultId.PASSED;
            }
            else
            {
                stateDataResultId = StateData_ResultId.FAILED;
            }
            return stateDataResultId;
        }
        #endregion Public Methods

        #region Public Props

        /// <summary>
        /// The EasyFix tasks read _testRunningVM when they run, not when they are queued, so a
        /// value set after ResetInternalData but before RunScan is the one they use.
        /// </summary>
        public TestRunningVM TestRunningVMInstance
        {
            get { return _testRunningVM; }
            set { _testRunningVM = value; }
        }
        public bool ErrorsReported
        {
            get { return _errorsReported; }
            set { _errorsReported = value; }
        }
        public string ComputerName
        {
            // Throws a NullReferenceException if the Computer constructor failed in
            // ResetInternalData.
            get { return _myComputer.Name; }
        }

        public string OSBasicName
        {
            get { return _OSBasicName; }
        }
        public string OSFullName
        {
            get { return _OSFullName;}
        }

        public string OSVersion
        {
            get { return _OSVersion; }
        }

        public string OSStatus
        {
            get { return _OSStatus; }
        }

        public string OSBuild
        {
            // Joins the build number and UBR with a dot, as "19041" and "1" give "19041.1". If
            // both reads failed the result is just ".".
            get { return _OSBuildNumber + "." + _osUBR;}
        }

        public string OSBuildNumber
        {
            get { return _OSBuildNumber; }
        }


        public string OSSystemMemory
        {            
            get { return CommonUtils.FormatBytes(_myMemoryConfiguration.InstalledMemory); }
        }

        public string OSSystemUsedMemory
        {
            // Installed memory minus currently available memory. For example, 16 GiB installed
            // with 6 GiB available passes 10 GiB in bytes to FormatBytes.
            get { return CommonUtils.FormatBytes(_myMemoryConfiguration.InstalledMemory - _myComputerInfo.AvailablePhysicalMemory); }
        }
        public string OSSystemAvailableMemory
        {
            get { return CommonUtils.FormatBytes(_myComputerInfo.AvailablePhysicalMemory);}
        }

        public string PhysicalMemoryArrayCaption
        {
            get { return _myMemoryConfiguration.PhysicalMemoryArray.Caption; }
        }
        public string PhysicalMemoryArrayMaxCapacity
        {
            // MaxCapacity is multiplied by 1024 before formatting. A value of 16777216 passes
            // 17179869184, which is 16 GiB.
            get { return CommonUtils.FormatBytes(_myMemoryConfiguration.PhysicalMemoryArray.MaxCapacity * 1024UL);}
        }
        public string PhysicalMemoryArrayMemoryDevices
        {
            get{ return _myMemoryConfiguration.PhysicalMemoryArray.MemoryDevices.ToString(); }
        }

        /// <summary>
        /// These getters pass the collectors' current data straight through and throw if the
        /// collector itself was never created.
        /// </summary>
        public MemoryBank[] GetMemoryBanks { get { return _myMemoryConfiguration.MemoryBanks; } }

        public OfficeInfo[] GetOfficeStatus { get { return _myOfficeStatus.InstalledVersions; } }

        public AntivirusInfo[] GetAntivirusStatus { get { return _myAntivirusStatus.InstalledVersions; } }

        public ReadOnlyCollection<SoftwareItem> GetHPDriverList { get { return _myHPSoftware.GetDriverList; } }

        public ReadOnlyCollection<SoftwareItem> GetHPSoftwareList { get { return _myHPSoftware.GetSoftwareList; } }

        public LoginInformation GetLoginInformation { get { return _myLoginInformation; } }

        public List<PhysicalDiskDrive> GetPhysicalHardDrivesInfo { get { return _myPhysicalDriveManager.PhysicalDiskDrives; } }
        
        /// <summary>
        /// Empty until UpdateStatus has added the five reports after all tasks finish.
        /// </summary>
        public EasyFixDiagnosticResults GetDiagnosticResults() { return _easyFixDiagnosticResults; }

        /// <summary>
        /// Starts every queued task, blocks until all finish, then adds the five reports in a fixed
        /// order and sends the state data. If the token was cancelled, WaitAll or Start throws, as
        /// does Start on a task that already ran. The catch then logs, and no reports are added and
        /// nothing is sent.
        /// </summary>
        private void UpdateStatus()
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage("entered updateStatus", DebugLog.IndentType.None);
                        

            // wait for the tasks to complete
            try
            {
                foreach (Task t in updateTasks)
                {
                    t.Start();
                }

                Task.WaitAll(updateTasks.ToArray());
                // Runs only after WaitAll, because the report fields are written by the tasks and
                // are complete only once they finish.
                _easyFixDiagnosticResults.AddResultReport(EasyFixType.BITSDiagnostic, _easyFixBITSResultReport);
                _easyFixDiagnosticResults.AddResultReport(EasyFixType.DeviceDiagnostic, _easyFixDeviceResultReport);
                _easyFixDiagnosticResults.AddResultReport(EasyFixType.MaintenanceDiagnostic, _easyFixMaintenanceResultReport);
                _easyFixDiagnosticResults.AddResultReport(EasyFixType.DeviceCenterDiagnostic, _easyFixDeviceCenterResultReport);
                _easyFixDiagnosticResults.AddResultReport(EasyFixType.WindowsUpdateDiagnostic, _easyFixWindowsUpdateResultReport);
                SendStateDataResults();
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in UpdateStatus(): " + ex.Message, DebugLog.IndentType.None);
                }
            }
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage("exiting updateStatus", DebugLog.IndentType.None);
        }

        /// <summary>
        /// Computes and posts every action status and the overall result on a new task. Outside
        /// silent mode the caller returns at once and the posts and RegisterLastRun happen in the
        /// background.
        /// </summary>
        private void SendStateDataResults()
        {
            Task managerTask = new Task(() =>
            {
                Dictionary<int, StateData_StatusResult> allActionResults = new Dictionary<int, StateData_StatusResult>();
                StateData_StatusResult actionResult;
                List<StateData_StatusResult> listActionResults;
                int ActionValue;

                //First we read the EasyFix_Results
                for (StateDataHelper.ActionsIDs testCounter = StateDataHelper.ActionsIDs.BITSDiagnostic; testCounter <= StateDataHelper.ActionsIDs.AntivirusStatus; ++testCounter) //The EasyFix actionIDs are 0 to 4, the status checks follow.
                {
                    ActionValue = (int)testCounter;
                    // The first five IDs are treated as EasyFix diagnostics. Casting the ID to
                    // EasyFixType only finds the right results if both enums give that diagnostic
                    // the same integer value.
                    if (testCounter <= StateDataHelper.ActionsIDs.WindowsUpdateDiagnostic) //We process the EasyFix results separately
                    {
                        List<EasyFixDiagnosticResult> fixResult = _easyFixDiagnosticResults.GetEasyFixDiagnosticResults((EasyFixType)ActionValue);
                        // The counts start at −1. A null list gives −1 + −1 = −2, which is neither
                        // 0 nor the total of 0, so the result is PARTIAL_FAILURE. An empty list
                        // gives 0 and FAILED. With three results, two fixed and one with no
                        // issues, 3 equals the total and gives PASSED; with only one fixed, the
                        // result is PARTIAL_FAILURE.
                        int fixedCounter = -1, fixedNotNeeded = -1, totalCount = 0;
                        if (fixResult != null)
                        {
                            fixedCounter = fixResult.Count(result => result.HPInternalStatus == CommonUtils.GetTranslationFor("OSC_Easy_Fix_Fixed"));
                            fixedNotNeeded = fixResult.Count(result => result.HPInternalStatus == CommonUtils.GetTranslationFor("OSC_Easy_Fix_No_Issues_Found"));
                            totalCount = fixResult.Count();
                        }

                        if ((fixedCounter + fixedNotNeeded) == 0)
                        {
                            actionResult = StateData_StatusResult.FAILED;
                        }
                        else if ((fixedCounter + fixedNotNeeded) == totalCount)
                        {
                            actionResult = StateData_StatusResult.PASSED;
                        }
                        else
                        {
                            actionResult = StateData_StatusResult.PARTIAL_FAILURE;
                        }
                    }
                    else //Now we process everything else
                    {
                        actionResult = GetStatusResult(testCounter);
                    }
                    allActionResults.Add(ActionValue, actionResult);
                    // Each action adds ActionResultsPercentage before its post. Verbose mode posts
                    // that action's detailed results, while condensed mode posts only the computed
                    // status.
                    StateDataHelper.StateDataOverallProgress.OverallProgress += StateDataHelper.StateDataOverallProgress.ActionResultsPercentage;
                    if (CommandLineParser.IsVerboseMode)
                    {
                        StateDataHelper.StateDataHandlerObject?.PostVerboseActionResults(ActionValue, StateDataHelper.StateDataOverallProgress.OverallProgress);
                    }
                    else
                    {
                        StateDataHelper.StateDataHandlerObject?.PostCondensedActionResults(ActionValue, actionResult, null, StateDataHelper.StateDataOverallProgress.OverallProgress);
                    }
                }

                //Here we post the custom messages
                StateDataHelper.StateDataOverallProgress.OverallProgress += StateDataHelper.StateDataOverallProgress.CustomMessagesPercentage;
                StateDataHelper.StateDataHandlerObject?.PostCustomMessages(StateDataHelper.StateDataOverallProgress.OverallProgress);


                //Here we get the overall result
                listActionResults = allActionResults.Values.ToList<StateData_StatusResult>();

                // PASSED when every action passed and FAILED when every action failed; any mix
                // gives PARTIAL_FAILURE. For example, PASSED plus FAILED gives PARTIAL_FAILURE,
                // and so does a single PARTIAL_FAILURE.
                if (listActionResults.Count(result => result == StateData_StatusResult.PASSED) == listActionResults.Count())
                {
                    actionResult = StateData_StatusResult.PASSED;
                }
                else if (listActionResults.Count(result => result == StateData_StatusResult.FAILED) == listActionResults.Count())
                {
                    actionResult = StateData_StatusResult.FAILED;
                }
                else//For anything else
                {
                    actionResult = StateData_StatusResult.PARTIAL_FAILURE;
                }

                StateDataHelper.StateDataOverallProgress.OverallProgress += StateDataHelper.StateDataOverallProgress.OverallResultPercentage;
                // The overall share is added last, then the result is posted and written by
                // RegisterLastRun.
                StateDataHelper.StateDataHandlerObject?.PostOverallStatusResult(actionResult, null, StateDataHelper.StateDataOverallProgress.OverallProgress);
                //And we close with the registry
                CommonUtils.RegisterLastRun(actionResult);
            });

            managerTask.Start();

            // In silent mode the caller blocks here, so the posts finish before the method
            // returns.
            if (CommandLineParser.IsSilentMode) //Only wait in silent mode
            {
                managerTask.Wait();
            }
        }

        /// <summary>
        /// Maps the status-check IDs to their own rules. Any ID without a case keeps the PASSED
        /// start value.
        /// </summary>
        private StateData_StatusResult GetStatusResult(StateDataHelper.ActionsIDs actionID)
        {
            StateData_StatusResult result = StateData_StatusResult.PASSED;
            switch (actionID)
            {
                case StateDataHelper.ActionsIDs.WindowsActivationStatus:
                    result = GetWindowsActivationStatusResult();
                    break;
                case StateDataHelper.ActionsIDs.OfficeActivationStatus:
                    result = GetOfficeActivationStatusResult();
                    break;
                case StateDataHelper.ActionsIDs.AntivirusStatus:
                    result = GetAntivirusStatusResult();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Stays FAILED only when reading the list throws, for example on a null list. No enabled
        /// app, or any app not updated, gives PARTIAL_FAILURE. An empty list has no enabled app and
        /// so also gives PARTIAL_FAILURE.
        /// </summary>
        private StateData_StatusResult GetAntivirusStatusResult()
        {
            StateData_StatusResult result = StateData_StatusResult.FAILED;
            try
            {
                AntivirusInfo[] avs =  _myAntivirusStatus.InstalledVersions;

                int updatedAvsCount = avs.Count(avInstance => avInstance.isUpdated == true);
                int enabledAvsCount = avs.Count(avInstance => avInstance.isEnabled == true);

                int totalAVCount = avs.Count();
                // Two apps with one updated: 1 ≠ 2, so PARTIAL_FAILURE. Two enabled, updated apps:
                // PASSED. The else-if is always true once the first test fails.
                if ((enabledAvsCount == 0) || (updatedAvsCount != totalAVCount)) {
                    result = StateData_StatusResult.PARTIAL_FAILURE;
                } else if (updatedAvsCount == totalAVCount) {
                    result = StateData_StatusResult.PASSED;
                }
            }
            catch
            {
            }
            return result;
        }

        private StateData_StatusResult GetOfficeActivationStatusResult()
        {
            // Returns PASSED when every listed version is licensed and PARTIAL_FAILURE otherwise,
            // as one licensed out of two gives PARTIAL_FAILURE. FAILED remains only if reading the
            // list throws.
            StateData_StatusResult result = StateData_StatusResult.FAILED;
            try
            {
                OfficeInfo[] offices = _myOfficeStatus.InstalledVersions ?? new OfficeInfo[0];

                // An empty list gives 0 == 0 and therefore PASSED. A null list, Office not
                // installed, counts as empty, as the Office task reports it.
                int licensedOfficeCount = offices.Count(officeInstance => officeInstance.Licensed == true);

                int totalOfficeCount = offices.Count();
                if (licensedOfficeCount == totalOfficeCount) {
                    result = StateData_StatusResult.PASSED;
                } else if (licensedOfficeCount != totalOfficeCount) {
                    result = StateData_StatusResult.PARTIAL_FAILURE;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Uses a different mapping from the per-result one: "Licensed" gives PASSED, "Unlicensed"
        /// gives PARTIAL_FAILURE, and "Not available" or any other text gives FAILED.
        /// </summary>
        private StateData_StatusResult GetWindowsActivationStatusResult()
        {
            StateData_StatusResult result = StateData_StatusResult.FAILED;
            if (_OSStatus ==CommonUtils.GetTranslationFor("OSC_Licensed")) {
                result = StateData_StatusResult.PASSED;
            } else if (_OSStatus == CommonUtils.GetTranslationFor("OSC_Unlicensed")) {
                result = StateData_StatusResult.PARTIAL_FAILURE;
            }
            return result;
        }

        /// <summary>
        /// Cancels the token shared by all queued tasks and the EasyFixManager. Tasks not yet
        /// started are then cancelled and make UpdateStatus stop before sending results. The shown
        /// task bodies never check the token themselves.
        /// </summary>
        public void ClearPendingTasks()
        {
            cancellationTokenSource.Cancel();
        }
        
        /// <summary>
        /// Returns the report the manager puts in the out parameter. It stays null if Run throws
        /// before assigning it, and the exception is only logged.
        /// </summary>
        public EasyFixResultReport RunEasyFix(EasyFixType easyFixType)
        {
            EasyFixResultReport resultReport = null;
            if (DebugLog.IsDebug)
            {
                DebugLog.LogDebugMessage("Enter RunEasyFix() => " + easyFixType.ToString(), DebugLog.IndentType.None);
            }
            try
            {
                _easyFixManager.Run(easyFixType, out resultReport);                            
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in RunEasyFix(): " + ex.Message, DebugLog.IndentType.None);
                }
            }
            
            return (resultReport);
        }
        #endregion Public Props 

        #region Public Functions

        public void RunScan()
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage("Entered RunScan", DebugLog.IndentType.None);

            try
            {

                // The UpdateStatus call shares this line but sits outside the unbraced if, so it
                // runs whether or not debug logging is on.
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Updating OS status", DebugLog.IndentType.None); UpdateStatus();
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception in RunScan: (" + Directory.GetCurrentDirectory() + ") " + ex.Message, DebugLog.IndentType.None);
            }
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage("Exiting RunScan", DebugLog.IndentType.None);
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns one of three translated texts: "Licensed" when a product in licensed state has a
        /// description naming both Windows and the operating system, "Unlicensed" when none does,
        /// and "Not available" when the query or a read throws.
        /// </summary>
        private string GetWindowsActivationStatus()
        {
            string result = _Error;

            try
            {
                // Queries WMI only for products whose LicenseStatus is 1, so every row already
                // returned is in licensed state and only the description decides the match.
                using (ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(
                "SELECT Description, LicenseStatus FROM SoftwareLicensingProduct WHERE LicenseStatus = 1"))
                using (ManagementObjectCollection licensingProducts = objSearcher.Get())
                {
                    foreach (ManagementObject obj in licensingProducts)
                    {
                        // The match ignores case because both checks run on the lowercased
                        // description. A null Description makes ToString throw, which ends in "Not
                        // available".
                        if (obj["Description"].ToString().ToLower().Contains("windows") && obj["Description"].ToString().ToLower().Contains("operating system"))
                        {
                            result = CommonUtils.GetTranslationFor("OSC_Licensed");
                            break;
                        }
                    }
                }
                // The result still equals the sentinel only when no row matched, which is the case
                // reported as "Unlicensed".
                if(result == _Error)
                {
                    result = CommonUtils.GetTranslationFor("OSC_Unlicensed");
                }
                    
            }
            catch (Exception ex)
            {
                result = CommonUtils.GetTranslationFor("OSC_Not_Available");
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Exception in GetWindowsActivationStatus(): " + ex.Message, DebugLog.IndentType.None);
            }

            return result;
        }
        #endregion Private Methods

        #region Public Props

        /// <summary>
        /// Gives callers the manager built in ResetInternalData. It is null if that step threw.
        /// </summary>
        public EasyFixManager GetEasyFixManager()
        {
            return _easyFixManager;
        }
        #endregion
    }
}
