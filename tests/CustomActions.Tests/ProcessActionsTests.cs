/*
 * Xunit tests that call the process actions of CustomActions directly, each with a Session built
 * from CustomActionData text, and check both the returned ActionResult and the effect on real
 * processes and files. They need a Unix host with /bin/sleep, sh and chmod. Each test works in its
 * own new temporary folder, so tests never share files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace Radius.CustomActions.Tests
{
    public class ProcessActionsTests
    {
        private static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void StopProcessByNameKillsEveryProcessOfThatName()
        {
            // The random suffix makes it unlikely that any process already running has this name,
            // so the two processes started below are the expected targets.
            var name = "rsleep" + new Random().Next(100000);
            var program = Path.Combine(NewFolder(), name);
            // Copying sleep under a new name, such as rsleep4821, gives processes that carry that
            // name.
            File.Copy("/bin/sleep", program);
            var first = Process.Start(program, "60");
            var second = Process.Start(program, "60");

            var result = CustomActions.StopProcessByName(new Session("processName=" + name));

            Assert.Equal(ActionResult.Success, result);
            // WaitForExit gives false if a process is still alive after 5000 ms, and the test then
            // fails.
            Assert.True(first.WaitForExit(5000));
            Assert.True(second.WaitForExit(5000));
        }

        [Fact]
        public void StartProcessRunsTheProgramInItsOwnFolder()
        {
            var folder = NewFolder();
            var script = Path.Combine(folder, "setup.sh");
            // The script touches a relative path, so "started" appears in the script's folder only
            // if the process runs with that folder as its working directory.
            File.WriteAllText(script, "#!/bin/sh\ntouch started\n");
            Process.Start("chmod", "+x " + script).WaitForExit();

            var result = CustomActions.StartProcess(new Session("processFilePath=" + script));

            Assert.Equal(ActionResult.Success, result);
            var started = Path.Combine(folder, "started");
            // The action may return before the script has run, so this polls up to 50 times, 100
            // ms apart, about 5 seconds in all.
            for (var i = 0; i < 50 && !File.Exists(started); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(started));
        }

        [Fact]
        public void MissingTargetsAreLeftAloneWithSuccess()
        {
            var folder = NewFolder();
            var missing = Path.Combine(folder, "missing.sh");

            Assert.Equal(ActionResult.Success, CustomActions.StopProcessByName(new Session("processName=no-such-process-" + Guid.NewGuid().ToString("N"))));
            // An empty process name must also give Success.
            Assert.Equal(ActionResult.Success, CustomActions.StopProcessByName(new Session("processName=")));
            Assert.Equal(ActionResult.Success, CustomActions.StartProcess(new Session("processFilePath=" + missing)));
            // The folder stays empty, so StartProcess created nothing at the missing path.
            Assert.Empty(Directory.GetFiles(folder));
        }
    }
}
