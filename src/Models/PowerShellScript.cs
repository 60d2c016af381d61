/*
 * Runs a troubleshooting pack unattended through an in-process PowerShell pipeline. The
 * constructor builds the script once from the cab's path, name and optional answer file. Run
 * raises the process execution policy to Unrestricted, starts the script asynchronously, and polls
 * it until it finishes, times out or is cancelled. It then restores the previous policy. The two
 * static policy helpers each use their own PowerShell instance and work as a pair, with Enable's
 * return value passed to Restore.
 */
using System;
using System.Text;
using System.Threading;
using System.Management.Automation;
using System.Management.Automation.Remoting;
namespace BrisaZa.Models
{
    internal class PowerShellScript
    {
        private string _scriptCode;
        private string _workingFolder;
        /// <summary>
        /// Supplies the pack path, name, optional answer file name, type and timeout in seconds
        /// that the constructor and Run use.
        /// </summary>
        private IEasyFixCab _iEasyFixCab;

        public PowerShellScript(IEasyFixCab iEasyFixCab)
        {
            _iEasyFixCab = iEasyFixCab;
            // Results go to BaseDirectory\Resources\xml\<Name>\, and the answer file is looked up
            // in the same folder.
            WorkingFolder = AppDomain.CurrentDomain.BaseDirectory + @"Resources\xml\" + iEasyFixCab.Name + @"\";
            // _scriptCode starts as null, and += treats null as an empty string, so the script
            // begins with this line.
            _scriptCode += @"Import-Module TroubleshootingPack" + "\n";
            _scriptCode += @"$packToRun = Get-TroubleshootingPack -Path " + QuoteLiteral(iEasyFixCab.Path) + "\n";
            // -unattend runs the pack without prompts, and -result names the folder where
            // Invoke-TroubleshootingPack stores its output.
            _scriptCode += @"Invoke-TroubleshootingPack -pack $packToRun -result " + QuoteLiteral(WorkingFolder) + @" -unattend";
            // With no answer file the line simply ends. Otherwise the answer file path is built
            // from WorkingFolder as it is at this moment, so changing WorkingFolder later does not
            // change the script.
            _scriptCode += (iEasyFixCab.AnswerFile == null) ? "\n" : @" -AnswerFile " + QuoteLiteral(WorkingFolder + iEasyFixCab.AnswerFile) + "\n";
        }

        /// <summary>
        /// Builds a PowerShell single-quoted literal, in which only quote characters are special.
        /// PowerShell treats the ASCII apostrophe and the four typographic single quotes alike, so
        /// each one is doubled; for example, it's becomes 'it''s', and null becomes ''.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            StringBuilder quoted = new StringBuilder("'");
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\'' || c == '\u2018' || c == '\u2019' || c == '\u201A' || c == '\u201B')
                {
                    quoted.Append(c);
                }
                quoted.Append(c);
            }
            return quoted.Append('\'').ToString();
        }

        public string ScriptCode
        {
            get { return _scriptCode; }
        }

        /// <summary>
        /// Returns true whenever the script was started or skipped, and false when creating or
        /// running the pipeline threw; callers learn about a timeout or cancellation only through
        /// TimeoutOccurred.
        /// </summary>
        public bool Run(CancellationToken cancellationToken)
        {
            int retVal = 0;
            try
            {
                if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                {
                    HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage("Enter PowerShell Run() => " + _iEasyFixCab.Type.ToString(), HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                }
                if (ScriptCode != null)
                {
                    using (PowerShell ps = PowerShell.Create())
                    {
                        ps.AddScript(ScriptCode);
                        string sPolicyScope = "Process";
                        // Process scope covers the whole current process, so the Unrestricted
                        // policy that the helper sets in its own runspace also covers this
                        // pipeline. It is set before BeginInvoke starts the script.
                        string currentProcessExecutionPolicy = EnableCurrentExecutionPolicy(sPolicyScope);
                        IAsyncResult async = ps.BeginInvoke();

                        if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                        {
                            HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage(_iEasyFixCab.Name + " script has started.", HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                        }

                        // Timeout is counted in seconds from the start of the script; for example,
                        // a Timeout of 300 ends the wait five minutes after BeginInvoke.
                        DateTime endTime = DateTime.Now.AddSeconds(_iEasyFixCab.Timeout);
                        // Polls every 100 ms instead of blocking, so a cancellation or a passed
                        // deadline is noticed within about a tenth of a second.
                        while (!async.IsCompleted)
                        {
                            if (cancellationToken.IsCancellationRequested || DateTime.Now > endTime)
                            {
                                // Stop halts the pipeline, and the loop keeps running until
                                // IsCompleted reports true.
                                ps.Stop();
                                if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                                {
                                    HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage(_iEasyFixCab.Name + " stop running because of " + (cancellationToken.IsCancellationRequested ? "cancellation was requested." : "timeout ocurred"), HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                                }
                                // Set on cancellation as well as on timeout, and never reset, so
                                // it stays true for any later Run on the same instance.
                                TimeoutOccurred = true;
                            }
                            Thread.Sleep(100);
                        }
                        if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                        {
                            HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage(_iEasyFixCab.Name + " script has finished.", HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                        }
                        // The previous policy is restored only after the script has finished or
                        // been stopped, so the script runs under Unrestricted for its whole run.
                        RestoreCurrentExecutionPolicy(sPolicyScope, currentProcessExecutionPolicy);

                    }
                }
            }
            catch (Exception e)
            {
                retVal = 1;
                if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                {
                    HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage("Exception in PowerShell Run(): " + e.Message, HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                }
            }
            return (retVal == 0);
        }

        public string WorkingFolder { get => _workingFolder; set => _workingFolder = value; }

        public bool TimeoutOccurred { get; private set; }

        /// <summary>
        /// Runs Set-ExecutionPolicy with the given scope and policy, passing both as script
        /// parameters rather than splicing them into the script text. Failures are logged when
        /// debugging and otherwise ignored.
        /// </summary>
        public static void RestoreCurrentExecutionPolicy(string sPolicyScope, string currentProcessExecutionPolicy)
        {
            try
            {
                if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                {
                    HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage("RestoreCurrentExecutionPolicy() powershell script started.", HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                }
                using (PowerShell ps = PowerShell.Create())
                {
                    string script = "";
                    script += @"param($PolicyScope, $ExecutionPolicy)" + "\n";
                    script += @"Set-ExecutionPolicy -ExecutionPolicy $ExecutionPolicy -Scope $PolicyScope -Force" + "\n";
                    ps.AddScript(script);
                    ps.AddParameter("PolicyScope", sPolicyScope);
                    ps.AddParameter("ExecutionPolicy", currentProcessExecutionPolicy);
                    ps.Invoke();
                    if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                    {
                        HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage("RestoreCurrentExecutionPolicy() powershell script has finished.", HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                    }
                }
            }
            catch (Exception e)
            {
                if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                {
                    HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage("Exception in PowerShell RestoreCurrentExecutionPolicy() => " + e.Message, HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                }
            }
        }

        /// <summary>
        /// Reads the scope's current policy, writes it to the output, and then sets Unrestricted at
        /// that scope. The first output object is the old policy, returned as text for
        /// RestoreCurrentExecutionPolicy. If anything throws, the method returns the initial ""
        /// value.
        /// </summary>
        public static string EnableCurrentExecutionPolicy(string sPolicyScope)
        {
            string currentProcessExecutionPolicy = "";
            try
            {
                if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                {
                    HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage("EnableCurrentExecutionPolicy() powershell script started.", HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                }
                using (PowerShell ps = PowerShell.Create())
                {
                    string script = "";
                    script += @"param($PolicyScope)" + "\n";
                    script += @"$ExecutionPolicy = Get-ExecutionPolicy -Scope $PolicyScope" + "\n";
                    script += @"Write-Output $ExecutionPolicy" + "\n";
                    script += @"Set-ExecutionPolicy -ExecutionPolicy Unrestricted -Scope $PolicyScope -Force" + "\n";
                    ps.AddScript(script);
                    ps.AddParameter("PolicyScope", sPolicyScope);
                    // The script stores the Get-ExecutionPolicy result in a variable, so the first
                    // output object is the one Write-Output emits.
                    currentProcessExecutionPolicy = ps.Invoke()[0].ToString();
                    if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                    {
                        HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage("EnableCurrentExecutionPolicy() powershell script has finished.", HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                    }
                }
            }
            catch (Exception e)
            {
                if (HP.SupportFramework.Common.Utilities.DebugLog.IsDebug)
                {
                    HP.SupportFramework.Common.Utilities.DebugLog.LogDebugMessage("Exception in PowerShell EnableCurrentExecutionPolicy() => " + e.Message, HP.SupportFramework.Common.Utilities.DebugLog.IndentType.None);
                }
            }
            return currentProcessExecutionPolicy;
        }
    }
}
