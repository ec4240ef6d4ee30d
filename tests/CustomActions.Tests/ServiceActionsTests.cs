/*
 * Xunit tests of the service actions of CustomActions, run against the file-backed
 * ServiceController. Install writes a file under services/ in the working directory holding a
 * status word, and SystemHelper reads the status back.
 */
using System;
using System.IO;
using System.ServiceProcess;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace Radius.CustomActions.Tests
{
    public class ServiceActionsTests
    {
        private static string Install(string status)
        {
            // A GUID in the name keeps tests that share the services/ folder apart, since the
            // files are never removed.
            var name = "Radius" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory("services");
            File.WriteAllText(Path.Combine("services", name), status);
            return name;
        }

        [Fact]
        public void StartServiceStartsAStoppedServiceAndRestartsARunningOne()
        {
            var name = Install("Stopped");

            Assert.Equal(ActionResult.Success, CustomActions.StartService(new Session("serviceName=" + name)));
            Assert.Equal(ServiceControllerStatus.Running, SystemHelper.GetServiceStatus(name));
            // A second call on a service that is already running must still succeed and leave it
            // Running.
            Assert.Equal(ActionResult.Success, CustomActions.StartService(new Session("serviceName=" + name)));
            Assert.Equal(ServiceControllerStatus.Running, SystemHelper.GetServiceStatus(name));
        }

        [Fact]
        public void StopServiceStopsARunningServiceAndLeavesAMissingOneAlone()
        {
            var name = Install("Running");
            var missing = "Radius" + Guid.NewGuid().ToString("N");

            Assert.Equal(ActionResult.Success, CustomActions.StopService(new Session("serviceName=" + name)));
            Assert.Equal(ServiceControllerStatus.Stopped, SystemHelper.GetServiceStatus(name));
            // A service that is not installed gives Success and is not created.
            Assert.Equal(ActionResult.Success, CustomActions.StopService(new Session("serviceName=" + missing)));
            Assert.False(SystemHelper.ServiceExists(missing));
        }

        [Fact]
        public void ServiceActionsFailWithoutAServiceName()
        {
            Assert.Equal(ActionResult.Failure, CustomActions.StartService(new Session("serviceName=")));
            // A missing serviceName key fails here, just as the empty value does above.
            Assert.Equal(ActionResult.Failure, CustomActions.StopService(new Session("processName=radius")));
        }

        [Fact]
        public void GetServiceStatusThrowsForAServiceThatIsNotInstalled()
        {
            // The stub's Status throws InvalidOperationException when no file exists under
            // services/ for the name.
            Assert.Throws<InvalidOperationException>(() => SystemHelper.GetServiceStatus("Radius" + Guid.NewGuid().ToString("N")));
        }
    }
}
