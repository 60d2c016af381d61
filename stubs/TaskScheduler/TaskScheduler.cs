// Stand-in for the Windows Task Scheduler COM types that LordaRix's TaskCreator uses: written
// from TaskCreator's calls, not the interop library. Folders and tasks are kept in memory for
// the process; running a task starts its programs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace TaskScheduler
{
    public enum TaskRunLevel { LUA, Highest }

    public enum TaskActionType { Execute }

    public enum TaskTriggerType { Time = 1, Logon = 9 }

    public enum TaskCreation { CreateOrUpdate = 6 }

    public enum TaskLogonType { Group = 4 }

    public interface IAction
    {
        string Id { get; set; }
    }

    public interface IExecAction : IAction
    {
        string Path { get; set; }
        string Arguments { get; set; }
    }

    public interface ITrigger
    {
        string Id { get; set; }
        string StartBoundary { get; set; }
        string EndBoundary { get; set; }
    }

    public interface ILogonTrigger : ITrigger
    {
    }

    public interface ITimeTrigger : ITrigger
    {
    }

    public interface ITaskDefinition
    {
        RegistrationInfo RegistrationInfo { get; }
        Principal Principal { get; }
        TaskSettings Settings { get; }
        ActionCollection Actions { get; }
        TriggerCollection Triggers { get; }
    }

    public interface IRegisteredTask
    {
        ITaskDefinition Definition { get; }
        void Run(object parameters);
    }

    public interface ITaskFolder
    {
        ITaskFolder CreateFolder(string name, object sddl);
        IRegisteredTask RegisterTaskDefinition(string name, ITaskDefinition definition, int flags, object userId, object password, TaskLogonType logonType, object sddl);
        IRegisteredTask GetTask(string name);
        void DeleteTask(string name, int flags);
    }

    public class RegistrationInfo
    {
        public string Author { get; set; }
        public string Description { get; set; }
    }

    public class Principal
    {
        public TaskRunLevel RunLevel { get; set; }
    }

    public class IdleSettings
    {
        public bool RestartOnIdle { get; set; }
        public bool StopOnIdleEnd { get; set; }
        public string WaitTimeout { get; set; }
    }

    /// <summary>
    /// In this stub every flag starts false and every string null, while a new definition from the
    /// real Task Scheduler starts with defaults such as Enabled and AllowDemandStart set to true.
    /// </summary>
    public class TaskSettings
    {
        public bool AllowDemandStart { get; set; }
        public bool StartWhenAvailable { get; set; }
        public bool DisallowStartIfOnBatteries { get; set; }
        public bool StopIfGoingOnBatteries { get; set; }
        public bool RunOnlyIfIdle { get; set; }
        public IdleSettings IdleSettings { get; } = new IdleSettings();
        public bool AllowHardTerminate { get; set; }
        public string ExecutionTimeLimit { get; set; }
        public bool Enabled { get; set; }
    }

    public class ExecAction : IExecAction
    {
        public string Id { get; set; }
        public string Path { get; set; }
        public string Arguments { get; set; }
    }

    public class ActionCollection : List<IAction>
    {
        public IAction Create(TaskActionType type)
        {
            IAction action = new ExecAction();
            Add(action);
            return action;
        }
    }

    public class Trigger : ITrigger
    {
        public string Id { get; set; }
        public string StartBoundary { get; set; }
        public string EndBoundary { get; set; }
    }

    public class LogonTrigger : Trigger, ILogonTrigger
    {
    }

    public class TimeTrigger : Trigger, ITimeTrigger
    {
    }

    public class TriggerCollection : List<ITrigger>
    {
        public ITrigger Create(TaskTriggerType type)
        {
            ITrigger trigger = type == TaskTriggerType.Logon ? new LogonTrigger() : (ITrigger)new TimeTrigger();
            Add(trigger);
            return trigger;
        }
    }

    public class TaskDefinition : ITaskDefinition
    {
        public RegistrationInfo RegistrationInfo { get; } = new RegistrationInfo();
        public Principal Principal { get; } = new Principal();
        public TaskSettings Settings { get; } = new TaskSettings();
        public ActionCollection Actions { get; } = new ActionCollection();
        public TriggerCollection Triggers { get; } = new TriggerCollection();
    }

    public class RegisteredTask : IRegisteredTask
    {
        public RegisteredTask(ITaskDefinition definition)
        {
            Definition = definition;
        }

        public ITaskDefinition Definition { get; }

        /// <summary>
        /// Starts the program of each exec action with its arguments.
        /// </summary>
        public void Run(object parameters)
        {
            // This stub starts the programs straight from the calling process and ignores
            // parameters, Principal.RunLevel and Settings such as Enabled. The real Run hands the
            // task to the Task Scheduler service, which starts it under the registered principal.
            foreach (IExecAction action in Definition.Actions)
            {
                Process.Start(action.Path, action.Arguments);
            }
        }
    }

    public class TaskFolder : ITaskFolder
    {
        private readonly Dictionary<string, TaskFolder> folders = new Dictionary<string, TaskFolder>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, IRegisteredTask> tasks = new Dictionary<string, IRegisteredTask>(StringComparer.OrdinalIgnoreCase);

        public TaskFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }

        internal TaskFolder GetFolder(string name)
        {
            TaskFolder folder;
            if (!folders.TryGetValue(name, out folder))
            {
                throw new FileNotFoundException("The folder does not exist.", Path.TrimEnd('\\') + "\\" + name);
            }
            return folder;
        }

        public ITaskFolder CreateFolder(string name, object sddl)
        {
            if (folders.ContainsKey(name))
            {
                throw new IOException("The folder already exists: " + name);
            }
            return folders[name] = new TaskFolder(Path.TrimEnd('\\') + "\\" + name);
        }

        /// <summary>
        /// This stub ignores flags, user, password, logon type and security descriptor, and always
        /// replaces a task of the same name. The real call validates the definition, and with the
        /// create-only flag it fails when the task already exists.
        /// </summary>
        public IRegisteredTask RegisterTaskDefinition(string name, ITaskDefinition definition, int flags, object userId, object password, TaskLogonType logonType, object sddl)
        {
            return tasks[name] = new RegisteredTask(definition);
        }

        public IRegisteredTask GetTask(string name)
        {
            IRegisteredTask task;
            if (!tasks.TryGetValue(name, out task))
            {
                throw new FileNotFoundException("The task does not exist.", name);
            }
            return task;
        }

        public void DeleteTask(string name, int flags)
        {
            GetTask(name);
            tasks.Remove(name);
        }
    }

    public class TaskSchedulerClass
    {
        private static readonly TaskFolder root = new TaskFolder("\\");

        /// <summary>
        /// This stub connects to nothing and never fails. The real Connect attaches to the Task
        /// Scheduler service, of the named computer when one is given, and throws when it cannot.
        /// </summary>
        public void Connect(object serverName, object user, object domain, object password)
        {
        }

        public ITaskDefinition NewTask(int flags)
        {
            return new TaskDefinition();
        }

        /// <summary>
        /// Finds a folder by its path from the root, e.g. "\Vendor\Helper"; throws when a part of
        /// it does not exist.
        /// </summary>
        public ITaskFolder GetFolder(string path)
        {
            TaskFolder folder = root;
            foreach (string name in path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                folder = folder.GetFolder(name);
            }
            return folder;
        }
    }
}
