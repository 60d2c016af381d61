// Stand-in for the host's state data service (HP.OCF.StateData), through which a silent run
// reports its progress and results: written for BrisaZa from its calls, not the host's code.
// Posts go to a file, not to the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace HP.OCF.StateData
{
    public enum StateData_StatusResult { PASSED, FAILED, PARTIAL_FAILURE, ERROR }

    public enum StateData_ActionType { TEST }

    public enum StateData_ActionStatus { STARTED, RUNNING, FINISHED, SUCCESS }

    public enum StateData_ResultId { _Unknown, PASSED, FAILED, NOT_APPLICABLE, Pass, Skip }

    /// <summary>
    /// When enabled, each post appends one tab-separated line (time, what, action, status or
    /// result, progress) to %TEMP%\StateData_&lt;session id&gt;.txt.
    /// </summary>
    public class StateDataHandler
    {
        private readonly string sessionId;
        private readonly bool enabled;
        private readonly bool verbose;
        private readonly object fileLock = new object();
        private readonly Dictionary<int, string> actions = new Dictionary<int, string>();
        private readonly Dictionary<int, List<string>> results = new Dictionary<int, List<string>>();

        public StateDataHandler(string sessionId, bool enabled, bool verbose, string source, string region, string language, string appVersion, string context)
        {
            this.sessionId = sessionId;
            this.enabled = enabled;
            this.verbose = verbose;
            Post("session", source + " " + context, language + "-" + region + " " + appVersion, 0);
        }

        /// <summary>
        /// Asks the user to let the run report to the host; true on OK.
        /// </summary>
        public bool ShowAgreementDialog(string title)
        {
            return MessageBox.Show("The support framework asks to run this check and receive its results. Continue?", title, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK;
        }

        public void AddAction(int actionId, string name, StateData_ActionType type, string details)
        {
            lock (fileLock)
            {
                actions[actionId] = name;
                results[actionId] = new List<string>();
            }
        }

        public void PostInitialStateData()
        {
            Post("initial", string.Join(", ", actions.Values), verbose ? "verbose" : "condensed", 0);
        }

        public void PostUpdateActionStatus(int actionId, StateData_ActionStatus status, string message, int actionProgress, int overallProgress)
        {
            Post("status", ActionName(actionId), status + " " + actionProgress + "%", overallProgress);
        }

        public void AddActionResult(int actionId, string resultName, string description, StateData_ResultId resultId, string status)
        {
            lock (fileLock)
            {
                results[actionId].Add(resultName + ": " + description + " = " + resultId + (status == null ? "" : " (" + status + ")"));
            }
        }

        public void PostVerboseActionResults(int actionId, int overallProgress)
        {
            lock (fileLock)
            {
                Post("results", actions[actionId], string.Join("; ", results[actionId]), overallProgress);
            }
        }

        public void PostCondensedActionResults(int actionId, StateData_StatusResult result, string message, int overallProgress)
        {
            Post("result", ActionName(actionId), result.ToString(), overallProgress);
        }

        public void PostCustomMessages(int overallProgress)
        {
            Post("messages", "", "", overallProgress);
        }

        public void PostOverallStatusResult(StateData_StatusResult result, string message, int overallProgress)
        {
            Post("overall", "", result.ToString(), overallProgress);
        }

        private string ActionName(int actionId)
        {
            lock (fileLock)
            {
                return actions[actionId];
            }
        }

        private void Post(string what, string action, string detail, int overallProgress)
        {
            if (!enabled)
            {
                return;
            }
            lock (fileLock)
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "StateData_" + sessionId + ".txt"),
                    string.Join("\t", DateTime.Now.ToString("s"), what, action, detail, overallProgress + "%") + Environment.NewLine);
            }
        }
    }
}
