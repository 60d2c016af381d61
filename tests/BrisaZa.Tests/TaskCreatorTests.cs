/*
 * Creates, starts and removes real scheduled tasks through the Task Scheduler COM interface. It
 * then reads them back by folder path to check where they live, their run level and their trigger.
 * The tasks exist on the machine between assertions, and each test removes its task as its last
 * step.
 */
using System;
using System.IO;
using System.Threading;
using LordaRix.ScheduleTask;
using TaskScheduler;
using Xunit;

namespace BrisaZa.Tests
{
    public class TaskCreatorTests
    {
        private static ITaskFolder Folder(string path)
        {
            return new TaskSchedulerClass().GetFolder(path);
        }

        [Fact]
        public void InstantTaskIsCreatedStartedAndRemoved()
        {
            string marker = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ran");

            Assert.True(TaskCreator.CreateInstantTask("Instant", "Runs once", "touch", marker));
            ITaskDefinition task = Folder(@"\Velvito-Calmelix\Example Helper").GetTask("Instant").Definition;
            Assert.Equal(TaskRunLevel.LUA, task.Principal.RunLevel);
            Assert.IsAssignableFrom<ITimeTrigger>(task.Triggers[0]);
            Assert.Equal("Time", task.Triggers[0].Id);

            TaskCreator.StartTask("Instant");
            // Polls up to 100 times at 50 ms, about five seconds, for the task's command to create
            // the marker file.
            for (int i = 0; i < 100 && !File.Exists(marker); i++) Thread.Sleep(50);
            Assert.True(File.Exists(marker));
            File.Delete(marker);

            Assert.True(TaskCreator.RemoveTask("Instant"));
            // A second removal returns false because the task is already gone.
            Assert.False(TaskCreator.RemoveTask("Instant"));
        }

        [Fact]
        public void LogonTaskLivesInTheVendorFolder()
        {
            Assert.True(TaskCreator.CreateLogonTask("AtLogon", "Runs at logon", "true", ""));

            ITaskDefinition task = Folder(@"\Velvito-Calmelix").GetTask("AtLogon").Definition;
            Assert.Equal(TaskRunLevel.Highest, task.Principal.RunLevel);
            Assert.IsAssignableFrom<ILogonTrigger>(task.Triggers[0]);
            // RemoveTask returns false for the logon task; only RemoveLogonTask deletes it, after
            // which the lookup throws.
            Assert.False(TaskCreator.RemoveTask("AtLogon"));
            Assert.True(TaskCreator.RemoveLogonTask("AtLogon"));
            Assert.Throws<FileNotFoundException>(() => Folder(@"\Velvito-Calmelix").GetTask("AtLogon"));
        }
    }
}
