/*
 * Creates a login and password prompt for a named job and returns both values the user confirmed
 * as "login" and "password" entries.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class AuthenticateUsernamePassword : CommandHandler
    {
        /// <summary>
        /// Requires only "jobname". GetStringValue never returns null for a missing key, so the
        /// command's null check on login does not fire for requests built here.
        /// </summary>
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return parameters.ContainsKey("jobname");
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            string jobname = GetStringValue(parameters, "jobname");
            string login = GetStringValue(parameters, "login");
            string userMessage = GetStringValue(parameters, "usermessage");
            TimeSpan timeout = GetTimeout(parameters);
            
            // The argument order differs from the order of the locals above: login comes before
            // jobname.
            return new global::SafeQUIClient.Commands.AuthenticateUsernamePassword(login, jobname, userMessage, timeout);
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            var cmd = command as global::SafeQUIClient.Commands.AuthenticateUsernamePassword;
            CheckResult(cmd.Result);

            var response = new Dictionary<string, string>();
            response["login"] = cmd.Login;
            response["password"] = cmd.Password;
            return response;
        }
    }
}
