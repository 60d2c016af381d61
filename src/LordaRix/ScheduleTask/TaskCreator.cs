/*
 * Registers, starts and deletes Windows Task Scheduler tasks through the TaskScheduler COM
 * interop. Tasks are kept in a top-level folder named by VelvitoCalmelix and in a subfolder of it
 * named by dordalioName. Each operation opens its own scheduler connection, and the two folder
 * helpers create any folder they cannot open. Logon tasks go in the top folder and are deleted
 * with RemoveLogonTask. One-shot timed tasks go in the subfolder, where StartTask and RemoveTask
 * look them up. The internal methods catch all exceptions, so callers get only a Boolean or
 * nothing back.
 */
using System;
using System.Security.Principal;
using HP.SupportFramework.Common.Utilities;
using System.Globalization;
using TaskScheduler;

namespace LordaRix.ScheduleTask
{
    public class TaskCreator
    {
        /// <summary>
        /// Name of the subfolder that holds the timed tasks; it is joined under the top folder path
        /// with a backslash.
        /// </summary>
        private static String dordalioName = "Example Helper";
        public static Boolean disableIdleSetting = false;
        /// <summary>
        /// Name of the top-level task folder, placed directly under the scheduler root.
        /// </summary>
        private static readonly String VelvitoCalmelix = "Velvito-Calmelix";

        /// <summary>
        /// Returns the subfolder under the top folder, creating either level that GetFolder fails
        /// to open. Connect with four nulls targets the local machine under the current user's
        /// credentials.
        /// </summary>
        private static ITaskFolder GetDORDALIOFolder()
        {
            TaskSchedulerClass schedular = new TaskSchedulerClass();
            schedular.Connect(null, null, null, null);

            ITaskFolder hpFolder = null;
            ITaskFolder dordalioFolder = null;

            try
            {
                hpFolder = schedular.GetFolder(@"\" + VelvitoCalmelix);
            }
            catch (Exception)
            {
                // Any failure to open the folder, not only its absence, leads to a create attempt;
                // if creating also throws, the exception leaves this method for the caller's
                // catch.
                hpFolder = schedular.GetFolder(@"\").CreateFolder(VelvitoCalmelix, null);
            }

            // A null top folder skips the subfolder step, so the method returns null and callers
            // do nothing.
            if (hpFolder != null)
            {
                try
                {
                    dordalioFolder = schedular.GetFolder(@"\" + VelvitoCalmelix + "\\" + dordalioName);
                }
                catch (Exception)
                {
                    dordalioFolder = hpFolder.CreateFolder(dordalioName, null);
                }
            }
            return dordalioFolder;
        }

        /// <summary>
        /// Same top-folder lookup as the first half of GetDORDALIOFolder, used for the logon tasks
        /// that sit directly in the top folder.
        /// </summary>
        private static ITaskFolder GetHPFolder()
        {
            TaskSchedulerClass schedular = new TaskSchedulerClass();
            schedular.Connect(null, null, null, null);

            ITaskFolder hpFolder = null;

            try
            {
                hpFolder = schedular.GetFolder(@"\" + VelvitoCalmelix);
            }
            catch (Exception)
            {
                hpFolder = schedular.GetFolder(@"\").CreateFolder(VelvitoCalmelix, null);
            }

            return hpFolder;
        }

        /// <summary>
        /// Defines a task that runs strExePath with commandLineSwitch at each user logon and
        /// registers it as taskName in the top folder. Returns false, after a debug-mode log entry,
        /// on any exception, and true otherwise, including when no folder was obtained and nothing
        /// was registered.
        /// </summary>
        internal static Boolean CreateLogonTask(String taskName, String description, String strExePath, String commandLineSwitch)
        {
            try
            {
                TaskSchedulerClass schedular = new TaskSchedulerClass();
                schedular.Connect(null, null, null, null);

                ITaskDefinition task = schedular.NewTask(0);

                task.RegistrationInfo.Author = "Example Corp.";
                task.RegistrationInfo.Description = description;

                // Task principal. We need always run as Admin, otherwise will stop if changed to ask Admin privilege in UAC mode, when on demand start.
                task.Principal.RunLevel = TaskRunLevel.Highest;

                //Settings 
                task.Settings.AllowDemandStart = true;
                // Missed starts run as soon as possible, battery state neither blocks nor stops
                // the task, and the idle conditions are off, so only the trigger decides when it
                // runs.
                task.Settings.StartWhenAvailable = true;
                task.Settings.DisallowStartIfOnBatteries = false;
                task.Settings.StopIfGoingOnBatteries = false;
                task.Settings.RunOnlyIfIdle = false;
                task.Settings.IdleSettings.RestartOnIdle = false;
                task.Settings.IdleSettings.StopOnIdleEnd = false;
                task.Settings.IdleSettings.WaitTimeout = "PT0S";
                // AllowHardTerminate false stops the scheduler from killing the process with
                // TerminateProcess; ExecutionTimeLimit takes an ISO 8601 duration, PT1H being one
                // hour and PT0S above being zero.
                task.Settings.AllowHardTerminate = false;
                task.Settings.ExecutionTimeLimit = "PT1H"; //1 hour
                task.Settings.Enabled = true;

                // Task action
                IExecAction action = (IExecAction)task.Actions.Create(TaskActionType.Execute);
                action.Id = "Action";
                action.Path = strExePath;
                action.Arguments = commandLineSwitch;

                // Task LoginTrigger
                ILogonTrigger loginTrigger = (ILogonTrigger)task.Triggers.Create(TaskTriggerType.Logon);
                // Boundaries are local times without an offset, formatted with en-US so the
                // separators stay fixed whatever the machine culture; a task created at 09:15
                // stops triggering at 09:15 on the same day one year later.
                loginTrigger.StartBoundary = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", new CultureInfo("en-US"));
                loginTrigger.EndBoundary = DateTime.Now.AddYears(1).ToString("yyyy-MM-ddTHH:mm:ss", new CultureInfo("en-US"));

                // Save schedule task for the built-in Users group
                ITaskFolder hpFolder = GetHPFolder();
                if (hpFolder != null)
                {
                    // The Users group name is localized, so it is obtained by translating the
                    // well-known SID rather than written as a literal.
                    String userId = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null).Translate(typeof(NTAccount)).Value;
                    // CreateOrUpdate replaces any task with the same name; TaskLogonType.Group
                    // with no password lets the task run for any member of the Users group.
                    hpFolder.RegisterTaskDefinition(taskName, task, Convert.ToInt32(TaskCreation.CreateOrUpdate), userId, null, TaskLogonType.Group, string.Empty);
                }
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("TaskCreator - CreateLogonTask() - Exception: " + taskName + ": " + ex.Message, DebugLog.IndentType.None);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a one-shot task that runs strExePath with commandLineSwitch at limited privileges
        /// (LUA) and registers it in the subfolder for the Users group. Error handling and return
        /// values match CreateLogonTask.
        /// </summary>
        internal static Boolean CreateInstantTask(String taskName, String description, String strExePath, String commandLineSwitch)
        {
            try
            {
                TaskSchedulerClass schedular = new TaskSchedulerClass();
                schedular.Connect(null, null, null, null);

                ITaskDefinition task = schedular.NewTask(0);

                task.RegistrationInfo.Author = "Example Corp.";
                task.RegistrationInfo.Description = description;

                // Task principal
                task.Principal.RunLevel = TaskRunLevel.LUA;

                task.Settings.AllowDemandStart = true;
                task.Settings.StartWhenAvailable = true;
                task.Settings.DisallowStartIfOnBatteries = false;
                task.Settings.StopIfGoingOnBatteries = false;
                task.Settings.RunOnlyIfIdle = false;
                task.Settings.IdleSettings.RestartOnIdle = false;
                task.Settings.IdleSettings.StopOnIdleEnd = false;
                task.Settings.IdleSettings.WaitTimeout = "PT0S";
                task.Settings.AllowHardTerminate = false;
                task.Settings.ExecutionTimeLimit = "PT1H"; //1 hour
                task.Settings.Enabled = true;

                // Task action
                IExecAction action = (IExecAction)task.Actions.Create(TaskActionType.Execute);
                action.Id = "Action";
                action.Path = strExePath;
                action.Arguments = commandLineSwitch;

                // Task timeTrigger
                ITimeTrigger timeTrigger = (ITimeTrigger)task.Triggers.Create(TaskTriggerType.Time);
                timeTrigger.Id = "Time";
                // The time trigger fires once at StartBoundary, the moment of creation; with
                // StartWhenAvailable a missed start may still happen while the trigger is valid,
                // so a task created at 14:00 can start no later than 15:00.
                timeTrigger.StartBoundary = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", new CultureInfo("en-US"));
                timeTrigger.EndBoundary = DateTime.Now.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ss", new CultureInfo("en-US"));

                // Save schedule task
                ITaskFolder dordalioFolder = GetDORDALIOFolder();
                if (dordalioFolder != null)
                {
                    String userId = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null).Translate(typeof(NTAccount)).Value;
                    dordalioFolder.RegisterTaskDefinition(taskName, task, Convert.ToInt32(TaskCreation.CreateOrUpdate), userId, null, TaskLogonType.Group, string.Empty);
                }
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("LordaRix.Task.TaskCreator - RegisterInstantTask() - Error creating " + taskName + ": " + ex.Message, DebugLog.IndentType.None);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the named task from the subfolder on demand with no parameters; every error,
        /// including a failed folder lookup, is swallowed without any signal to the caller.
        /// </summary>
        internal static void StartTask(String strName)
        {
            try
            {
                ITaskFolder taskFolder = GetDORDALIOFolder();
                if (taskFolder != null)
                {
                    IRegisteredTask iRegisteredTask = taskFolder.GetTask(strName);
                    if (iRegisteredTask != null)
                    {
                        iRegisteredTask.Run(null);
                    }
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Deletes taskName from the subfolder when GetTask returns it; false comes only from an
        /// exception, so a null folder also yields true.
        /// </summary>
        internal static Boolean RemoveTask(String taskName)
        {
            try
            {
                ITaskFolder taskFolder = GetDORDALIOFolder();
                if (taskFolder != null)
                {
                    if (taskFolder.GetTask(taskName) != null)
                    {
                        taskFolder.DeleteTask(taskName, 0);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counterpart of CreateLogonTask, deleting from the top folder. The debug message is
        /// written before DeleteTask, so it appears even when the deletion then throws and false is
        /// returned.
        /// </summary>
        internal static Boolean RemoveLogonTask(String taskName)
        {
            try
            {
                ITaskFolder taskFolder = GetHPFolder();
                if (taskFolder != null)
                {
                    if (taskFolder.GetTask(taskName) != null)
                    {
                        if (DebugLog.IsDebug)
                        {
                            DebugLog.LogDebugMessage("TaskCreator - RemoveLogonTask() - Logon task was removed: " + taskName, DebugLog.IndentType.None);
                        }
                        taskFolder.DeleteTask(taskName, 0);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
