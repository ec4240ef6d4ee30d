/*
 * Windows Installer custom actions that start or restart a Windows service, stop a service, stop a
 * process or launch a program, each reading its argument from the session's CustomActionData. Each
 * action shows status text through InstallerHelper.StatusMessage, does the work through
 * SystemHelper and writes the outcome to the installer log. A false result from a SystemHelper
 * call is only logged, and the action still returns Success. Failure comes from an empty service
 * name, a missing key in StopService, or an exception thrown inside the try blocks. The actions
 * share no state and need no set order of calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Deployment.WindowsInstaller;

namespace Radius.CustomActions
{
    public class CustomActions
    {
        /// <summary>
        /// Returns Failure when serviceName is empty. Otherwise it calls SystemHelper.StartService,
        /// which stops a running service before starting it again, so on a running service this
        /// action restarts it.
        /// </summary>
        [CustomAction]
        public static ActionResult StartService(Session session)
        {
            string serviceName = session.CustomActionData["serviceName"];

            if (string.IsNullOrEmpty(serviceName))
            {
                session.Log("Service name was empty");
                return ActionResult.Failure;
            }

            try
            {
                InstallerHelper.StatusMessage(session, "Starting " + serviceName + " service");
                session.Log("Trying to start " + serviceName);
                // If this comes back false, the log records Failed but the action still returns
                // Success.
                bool started = SystemHelper.StartService(serviceName);
                // Holds the installer for a fixed two seconds after the start attempt, on top of
                // SystemHelper's own waits for the service to change status.
                Thread.Sleep(2000);
                session.Log("Trying to start " + serviceName + " completed: Status=" + (started ? "Running" : "Failed"));
            }
            catch (Exception ex)
            {
                session.Log("Failed to start " + serviceName + ": Reason: " + ex.Message);
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        /// <summary>
        /// Checks for the key before reading it, so a missing or empty serviceName returns Failure.
        /// A name with no installed service returns Success without showing status text or writing
        /// to the log.
        /// </summary>
        [CustomAction]
        public static ActionResult StopService(Session session)
        {
            if (!session.CustomActionData.ContainsKey("serviceName"))
                return ActionResult.Failure;

            string serviceName = session.CustomActionData["serviceName"];

            if (string.IsNullOrEmpty(serviceName))
                return ActionResult.Failure;

            try
            {
                if (!SystemHelper.ServiceExists(serviceName))
                    return ActionResult.Success;

                session.Log("Trying to stop " + serviceName);
                InstallerHelper.StatusMessage(session, "Stopping " + serviceName + " service");
                // As in StartService, a false result only changes the log line, not the Success
                // return.
                bool stopped = SystemHelper.StopService(serviceName);
                session.Log("Trying to stop " + serviceName + " completed: Status=" + (stopped ? "Stopped" : "Failed"));
            }
            catch (Exception ex)
            {
                session.Log("Failed to stop " + serviceName + ": Reason: " + ex.Message);
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        /// <summary>
        /// Returns Success without killing anything when processName is empty or no running process
        /// has that name. Otherwise it kills every process with that name, and only an exception
        /// turns the result into Failure.
        /// </summary>
        [CustomAction]
        public static ActionResult StopProcessByName(Session session)
        {
            string processName = session.CustomActionData["processName"];

            try
            {
                session.Log("trying to stop process:" + processName);
                if (!string.IsNullOrEmpty(processName))
                {
                    if (!SystemHelper.ProcessExists(processName))
                    {
                        return ActionResult.Success;
                    }
                    InstallerHelper.StatusMessage(session, "Stopping " + processName + " process");
                    var stopped = SystemHelper.StopProcess(processName);
                    if (stopped)
                    {
                        session.Log("Process:" + processName + " stopped");
                    }
                    else
                    {
                        session.Log("Process:" + processName + " failed");
                    }
                }
            }
            catch (Exception ex)
            {
                session.Log("Failed to stop process " + processName + ": Reason: " + ex.Message);
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        /// <summary>
        /// Uses the file's own folder as the working directory, so relative paths the launched
        /// program opens resolve beside it. An empty path or a file that does not exist is skipped
        /// and still returns Success.
        /// </summary>
        [CustomAction]
        public static ActionResult StartProcess(Session session)
        {
            string processFilePath = session.CustomActionData["processFilePath"];

            try
            {
                session.Log("trying to start process:" + processFilePath);
                if (!string.IsNullOrEmpty(processFilePath) && File.Exists(processFilePath))
                {
                    var psi = new ProcessStartInfo();
                    psi.FileName = processFilePath;
                    psi.WorkingDirectory = new FileInfo(processFilePath).Directory.FullName;
                    // Process.Start returns without waiting for the launched program to exit.
                    Process.Start(psi);
                }
            }
            catch (Exception ex)
            {
                session.Log("Failed to start process " + processFilePath + ": Reason: " + ex.Message);
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }
    }
}
