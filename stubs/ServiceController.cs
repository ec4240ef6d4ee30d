// Stand-in for the Windows service control manager behind System.ServiceProcess.ServiceController.
// A service is a file named after it in services/ under the working directory, holding its status word.
using System.IO;
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController : IDisposable
    {
        private const string Folder = "services";

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; private set; }

        private string FilePath
        {
            get { return Path.Combine(Folder, ServiceName); }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (!File.Exists(FilePath))
                    throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
                return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(FilePath).Trim());
            }
        }

        public static ServiceController[] GetServices()
        {
            if (!Directory.Exists(Folder))
                return new ServiceController[0];
            return Directory.GetFiles(Folder).Select(f => new ServiceController(Path.GetFileName(f))).ToArray();
        }

        /// <summary>
        /// Starting a running service does nothing here; the real ServiceController throws
        /// InvalidOperationException.
        /// </summary>
        public void Start()
        {
            SetStatus(ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            SetStatus(ServiceControllerStatus.Stopped);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(100);
            }
        }

        // Status reads the file each time, so there is nothing to refresh.
        public void Refresh()
        {
        }

        public void Dispose()
        {
        }

        private void SetStatus(ServiceControllerStatus status)
        {
            // Reading Status first throws, as the real class does, for a service that is not installed.
            if (Status != status)
                File.WriteAllText(FilePath, status.ToString());
        }
    }
}
