// Plays Windows Installer's part: calls one [CustomAction] method with a Session made from
// its CustomActionData text, e.g. Host.exe StopProcessByName "processName=sleep".
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Radius.CustomActions
{
    public class Host
    {
        public static int Main(string[] args)
        {
            // Only methods marked [CustomAction] may run, so a helper method cannot be called by
            // name.
            var method = typeof(CustomActions).GetMethod(args[0]);
            if (method == null || !method.IsDefined(typeof(CustomActionAttribute), false))
            {
                Console.WriteLine("No custom action named " + args[0]);
                return 2;
            }

            var result = (ActionResult)method.Invoke(null, new object[] { new Session(args.Length > 1 ? args[1] : string.Empty) });
            Console.WriteLine(result);
            // Exit code 0 means Success, 1 any other result, 2 an unknown action name.
            return result == ActionResult.Success ? 0 : 1;
        }
    }
}
