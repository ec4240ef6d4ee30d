/*
 * Shows one status line in the installer UI by sending an ActionStart message that carries the
 * text. It then sends two Progress messages that reset the bar to four ticks and advance it by
 * one.
 */
using Microsoft.Deployment.WindowsInstaller;

namespace Radius.CustomActions
{
    public class InstallerHelper
    {
        internal static void StatusMessage(Session session, string status)
        {
            // The ActionStart fields are the action name, the description shown to the user and a
            // template for the action's data lines.
            Record record = new Record(3);
            record[1] = "callAddProgressInfo";
            record[2] = status;
            record[3] = "Incrementing tick [1] of [2]";

            session.Message(InstallMessage.ActionStart, record);
            // Pumps pending Windows messages on this thread before the progress records are sent.
            System.Windows.Forms.Application.DoEvents();
            ResetProgressBar(session, 4);
            IncrementProgressBar(session, 1);
        }

        /// <summary>
        /// A Progress record with field 1 = 0 resets the bar. Field 2 is the total tick count, and
        /// field 3 = 0 makes the bar fill forward.
        /// </summary>
        private static MessageResult ResetProgressBar(Session session, int totalStatements)
        {
            Record record = new Record(3);
            record[1] = 0;
            record[2] = totalStatements;
            record[3] = 0;
            return session.Message(InstallMessage.Progress, record);
        }

        /// <summary>
        /// Field 1 = 2 advances the bar by the number of ticks in field 2, so the argument counts
        /// ticks. With the total of 4 set by the reset, 1 tick fills a quarter of the bar.
        /// </summary>
        private static MessageResult IncrementProgressBar(Session session, int progressPercentage)
        {
            Record record = new Record(3);
            record[1] = 2;
            record[2] = progressPercentage;
            record[3] = 0;
            return session.Message(InstallMessage.Progress, record);
        }
    }
}
