/*
 * Shows a login and password dialog prefilled with a login. On OK, it replaces the login with the
 * one the user confirmed and stores the password.
 */
using System;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class AuthenticateUsernamePassword : Command
    {
        private CommandResult result;
        private string login;
        private string password;
        private readonly string userMessage;
        private readonly string job;
        private readonly TimeSpan timeout;

        public override CommandResult Result
        {
            get { return result; }
        }

        public string Login
        {
            get { return login; }
        }

        public string Password
        {
            get { return password; }
        }

        /// <summary>
        /// Login is the only value this class rejects when null, and the check happens in Execute,
        /// not here.
        /// </summary>
        public AuthenticateUsernamePassword(string login, string job, string userMessage, TimeSpan timeout)
        {
            this.login = login;
            this.job = job;
            this.userMessage = userMessage;
            this.timeout = timeout;
        }

        public override void Execute()
        {
            if (login == null)
                throw new ArgumentNullException("Login");

            // A null message is passed to the dialog as empty; job is passed as is.
            using (UsernamePasswordDialog userPasswordDialog = new UsernamePasswordDialog(job, login, userMessage ?? string.Empty, timeout))
            {
                result = ConvertFromDialogToCommandResult(userPasswordDialog.ShowDialog());
                // On cancel, Login keeps its initial value and Password stays null.
                if (result != CommandResult.OK)
                    return;

                login = userPasswordDialog.Login;
                password = userPasswordDialog.Password;
            }
        }
    }
}
