// Stand-in for Windows Installer's DTF assembly (Microsoft.Deployment.WindowsInstaller),
// which needs msi.dll and an installer session. It holds only what Radius.CustomActions calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Deployment.WindowsInstaller
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CustomActionAttribute : Attribute
    {
    }

    public enum ActionResult
    {
        Success,
        Failure
    }

    public enum InstallMessage
    {
        ActionStart,
        Progress
    }

    public enum MessageResult
    {
        None,
        OK
    }

    public class CustomActionData : Dictionary<string, string>
    {
        public CustomActionData(string keyValueList)
        {
            foreach (var pair in keyValueList.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                this[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
            }
        }
    }

    public class Record
    {
        private readonly object[] fields;

        public Record(int fieldCount)
        {
            fields = new object[fieldCount + 1];
        }

        public object this[int fieldNumber]
        {
            get { return fields[fieldNumber]; }
            set { fields[fieldNumber] = value; }
        }

        public override string ToString()
        {
            return string.Join(" | ", fields.Skip(1));
        }
    }

    public class Session
    {
        public Session(string customActionData)
        {
            CustomActionData = new CustomActionData(customActionData);
        }

        public CustomActionData CustomActionData { get; private set; }

        /// <summary>
        /// This stub writes the message to the console, where the real Session writes it to the
        /// installer log.
        /// </summary>
        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }

        /// <summary>
        /// This stub prints the record and always returns OK, where the real Session passes the
        /// message to the installer.
        /// </summary>
        public MessageResult Message(InstallMessage messageType, Record record)
        {
            Console.WriteLine(messageType + ": " + record);
            return MessageResult.OK;
        }
    }
}
