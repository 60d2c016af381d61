/*
 * Builds one instance of each of the five packages, keyed by type. Before that it reads the script
 * timeout and the posting interval from an HP-specific registry key, writing defaults back when a
 * value is missing or invalid. Run(type) posts RUNNING at 0, checks support, runs the package and
 * picks the report to return. It then advances the shared overall progress and posts the final
 * status.
 */
using HP.OCF.StateData;
using HP.SupportFramework.Common.Utilities;
using BrisaZa.Views;
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;

namespace BrisaZa.Models
{
    public class EasyFixManager
    {
        /// <summary>
        /// Seconds; written to the registry and used when the stored value is missing or not a
        /// DWORD.
        /// </summary>
        const double _defaultTimeout = 180;
        public double Timeout { get; set; }

        /// <summary>
        /// Seconds; also the lowest interval accepted from the registry.
        /// </summary>
        const double _defaultStateDataPostingInterval = 5;
        public double StateDataPostingInterval { get; set; }

        /// <summary>
        /// Keyed by each package's own Type property, so a lookup by EasyFixType finds the package
        /// that reports that type.
        /// </summary>
        private Dictionary<EasyFixType, IEasyFixCab> _easyFixCabs = new Dictionary<EasyFixType, IEasyFixCab>();
      

        public EasyFixManager(CancellationToken cancellationToken)
        {
            IEasyFixCab easyFixCab = null;
            try
            {
                // Must run before the constructors, because each package copies Timeout and
                // StateDataPostingInterval when it is built and does not see later changes.
                GetTimeoutDefinition();
                GetStateDataPostingInterval();
                // If any constructor throws, the catch leaves the dictionary partly filled, and a
                // later Run for an absent type throws KeyNotFoundException, which Run catches and
                // reports as a failed run.
                _easyFixCabs.Clear();
                easyFixCab = new BITSDiagnostic(cancellationToken,Timeout, StateDataPostingInterval);
                _easyFixCabs[easyFixCab.Type] = easyFixCab;

                easyFixCab = new DeviceCenterDiagnostic(cancellationToken,Timeout, StateDataPostingInterval);
                _easyFixCabs[easyFixCab.Type] = easyFixCab;

                easyFixCab = new DeviceDiagnostic(cancellationToken,Timeout, StateDataPostingInterval);
                _easyFixCabs[easyFixCab.Type] = easyFixCab;

                easyFixCab = new MaintenanceDiagnostic(cancellationToken,Timeout, StateDataPostingInterval);
                _easyFixCabs[easyFixCab.Type] = easyFixCab;

                easyFixCab = new WindowsUpdateDiagnostic(cancellationToken, Timeout, StateDataPostingInterval);
                _easyFixCabs[easyFixCab.Type] = easyFixCab;
                
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage($"Exception in EasyFixManager(): {e.Message}");
                }
            }
        }

        private void GetTimeoutDefinition()
        {
            try
            {
                string hpPath = HPSACommon.Set64BitPath() + CommonUtils.GetHPPath();
                object Val = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\" + hpPath + @"\HPActiveSupport\Resources\BrisaZa", "EasyfixScriptsTimeoutInSeconds", null);

                // Only a DWORD comes back as Int32; a string or other kind is replaced with the
                // default. If the key cannot be opened for writing, key is null and the catch
                // falls back to the default.
                if (Val == null || Val.GetType() != typeof(System.Int32))
                {
                    var nkey = @"SOFTWARE\" + hpPath + @"\HPActiveSupport\Resources\BrisaZa";
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(nkey, true))
                    {
                        key.SetValue("EasyfixScriptsTimeoutInSeconds", _defaultTimeout, RegistryValueKind.DWord);
                    }
                    Val = _defaultTimeout;
                }

                Timeout = Convert.ToDouble(Val);
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage($"Exception in GetTimeoutDefinition(): {e.Message}");
                }
                Timeout = _defaultTimeout;
            }
        }

        private void GetStateDataPostingInterval()
        {
            try
            {
                string hpPath = HPSACommon.Set64BitPath() + CommonUtils.GetHPPath();
                object Val = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\" + hpPath + @"\HPActiveSupport\Resources\BrisaZa", "StateDataPostingIntervalInSeconds", null);

                // Values below 5 are also reset, e.g. 2 becomes 5, which keeps the package timers
                // at a positive interval. Timeout has no such lower bound.
                if (Val == null || Val.GetType() != typeof(System.Int32) || Convert.ToDouble(Val) < _defaultStateDataPostingInterval)
                {
                    var nkey = @"SOFTWARE\" + hpPath + @"\HPActiveSupport\Resources\BrisaZa";
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(nkey, true))
                    {
                        key.SetValue("StateDataPostingIntervalInSeconds", _defaultStateDataPostingInterval, RegistryValueKind.DWord);
                    }
                    Val = _defaultStateDataPostingInterval;
                }

                StateDataPostingInterval = Convert.ToDouble(Val);
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage($"Exception in GetTimeoutDefinition(): {e.Message}");
                }
                StateDataPostingInterval = _defaultStateDataPostingInterval;
            }
           
        }

        /// <summary>
        /// Run easyfix script para type
        /// </summary>
        /// <returns>true only when the package is supported and its run succeeded</returns>
        public bool Run(EasyFixType easyFixType, out EasyFixResultReport easyFixResultReport)
        {
            bool result = false;
            easyFixResultReport = null;
            try
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage($"Enter bool Run() => {easyFixType.ToString()}");
                }
                StateDataHelper.StateDataHandlerObject?.PostUpdateActionStatus((int)easyFixType,StateData_ActionStatus.RUNNING,null, 0, StateDataHelper.StateDataOverallProgress.OverallProgress);
                // IsSupported reads the registry again on each call, so the four lookups here are
                // independent of earlier runs.
                if (_easyFixCabs[easyFixType].IsSupported)
                {
                    if (_easyFixCabs[easyFixType].Run())
                    {
                        easyFixResultReport = _easyFixCabs[easyFixType].GetResults();
                        result = true;
                    }
                    else if (_easyFixCabs[easyFixType].TimeoutOccurred && CommandLineParser.IsSilentMode)
                    {
                        easyFixResultReport = new EasyFixResultReport();
                        easyFixResultReport.TimeoutError = _easyFixCabs[easyFixType].TimeoutErrorMessage;
                    }
                }
                else
                {
                    // The default constructor leaves IsWindowsVersionSupported false, which marks
                    // this report as a version rejection rather than a parsed result.
                    easyFixResultReport = new EasyFixResultReport();
                    easyFixResultReport.WindowsVersionError = _easyFixCabs[easyFixType].WindowsVersionErrorMessage ;
                }
                // Overall progress advances by one action's share even when the run failed or was
                // unsupported; the action is posted at 100 as SUCCESS only when the run succeeded,
                // and as FINISHED otherwise.
                lock (StateDataHelper.StateDataOverallProgress)
                {
                    StateDataHelper.StateDataOverallProgress.OverallProgress = StateDataHelper.StateDataOverallProgress.OverallProgress + StateDataHelper.StateDataOverallProgress.ActionPercentage;
                }
                StateDataHelper.StateDataHandlerObject?.PostUpdateActionStatus((int)easyFixType, result ? StateData_ActionStatus.SUCCESS : StateData_ActionStatus.FINISHED, null, 100, StateDataHelper.StateDataOverallProgress.OverallProgress);
            }
            catch(Exception e)
            {
               if(DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage($"Exception in bool Run(): {e.Message}");
                    }

            }
            // False after any exception, with easyFixResultReport possibly still null.
            return (result);
        }

    }
}
