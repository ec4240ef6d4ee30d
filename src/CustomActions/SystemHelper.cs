/*
 * Wraps Process and ServiceController so that each outcome becomes a bool. The process helpers and
 * ServiceExists catch every exception and return false. StartService and StopService wait up to 30
 * seconds for each status change and report whether the refreshed status matches the target.
 * GetServiceStatus has no catch, so its errors reach the caller.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;

namespace Radius.CustomActions
{
    public class SystemHelper
    {
        /// <summary>
        /// Takes the process name without its extension, as GetProcessesByName expects. True only
        /// means nothing threw, including when no process matched. Kill does not wait for the
        /// process to exit, and an error partway through leaves the processes already killed dead.
        /// </summary>
        public static bool StopProcess(string processName)
        {
            try
            {
                var processes = Process.GetProcessesByName(processName);

                foreach (var process in processes)
                {
                    process.Kill();
                }
                return true;
            }
            catch (Exception)
            {
                //ignored
            }

            return false;
        }

        /// <summary>
        /// An exception during the lookup reads as no such process, which makes StopProcessByName
        /// return Success.
        /// </summary>
        public static bool ProcessExists(string processName)
        {
            try
            {
                var processes = Process.GetProcessesByName(processName);

                if (processes.Any())
                {
                    return true;
                }
            }
            catch (Exception)
            {
                //ignored
            }
            return false;
        }

        /// <summary>
        /// A running service is stopped and then started again. A service that is not running is
        /// only started. Only the final Running check decides the result.
        /// </summary>
        public static bool StartService(string serviceName)
        {
            var result = false;
            
            using (var controller = new ServiceController(serviceName))
            {
                try
                {
                    if (controller.Status == ServiceControllerStatus.Running)
                    {
                        controller.Stop();
                        // When 30 seconds pass without reaching the status, WaitForStatus throws
                        // System.ServiceProcess.TimeoutException, which lands in the catch and
                        // makes the result false.
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                        // The controller caches Status until Refresh is called, so the check below
                        // reads the current state.
                        controller.Refresh();
                        result = controller.Status == ServiceControllerStatus.Stopped;
                    }

                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    controller.Refresh();
                    result = controller.Status == ServiceControllerStatus.Running;
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Any state other than Stopped, including the pending states, leads to a Stop call. A
        /// service that is already stopped returns true without any call.
        /// </summary>
        public static bool StopService(string serviceName)
        {
            var result = false;

            using (var controller = new ServiceController(serviceName))
            {
                try
                {
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                        controller.Refresh();
                        result = controller.Status == ServiceControllerStatus.Stopped;
                    }
                    else
                    {
                        result = true;
                    }
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Compares ServiceName with ==, which is exact and case-sensitive, so a display name or a
        /// name in different casing gives false.
        /// </summary>
        public static bool ServiceExists(string serviceName)
        {
            try
            {
                var services = ServiceController.GetServices();
                var service = services.FirstOrDefault(s => s.ServiceName == serviceName);

                return service != null;
            }
            catch (Exception)
            {
                //ignored
            }

            return false;
        }

        /// <summary>
        /// Unlike the other helpers, this one catches nothing, so a service that does not exist
        /// makes reading Status throw to the caller.
        /// </summary>
        public static ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            using (var controller = new ServiceController(serviceName))
            {
                return controller.Status;
            }
        }
    }
}
