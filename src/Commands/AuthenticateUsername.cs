/*
 * Prompts for a code for a job, showing a message and using a timeout, and keeps the entered code
 * when the dialog ends with OK.
 */
using System;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class AuthenticateUsername : Command
    {
        private CommandResult result;
        private string code;
        private readonly string job;
        private readonly string userMessage;
        private readonly TimeSpan timeout;

        public override CommandResult Result
        {
            get { return result; }
        }

        public string Code
        {
            get { return code; }
        }

        /// <summary>
        /// The constructor takes job before the message, while the dialog receives the message
        /// first.
        /// </summary>
        public AuthenticateUsername(string job, string userMessage, TimeSpan timeout)
        {
            this.userMessage = userMessage;
            this.job = job;
            this.timeout = timeout;
        }

        public override void Execute()
        {
            using (UsernameDialog userNameDialog = new UsernameDialog(userMessage, job, timeout))
            {
                result = ConvertFromDialogToCommandResult(userNameDialog.ShowDialog());
                // Cancel or any other non-OK close leaves Code null, and Result records Cancel.
                if (result != CommandResult.OK)
                    return;

                code = userNameDialog.Code;                    
            }
        }
    }
}
