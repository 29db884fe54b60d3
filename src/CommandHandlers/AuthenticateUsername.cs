/*
 * Builds a username prompt command from the request and maps the code the user entered back to a
 * "code" reply entry.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class AuthenticateUsername : CommandHandler
    {
        /// <summary>
        /// Only "jobname" is required; "usermessage" falls back to an empty string and "timeout" to
        /// 60 seconds in CreateCommand.
        /// </summary>
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return parameters.ContainsKey("jobname");
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            return new global::SafeQUIClient.Commands.AuthenticateUsername(GetStringValue(parameters, "jobname"), GetStringValue(parameters, "usermessage"), GetTimeout(parameters));
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            var cmd = command as global::SafeQUIClient.Commands.AuthenticateUsername;
            // Throws unless the dialog closed with OK, so a cancelled prompt produces an exception
            // rather than a reply.
            CheckResult(cmd.Result);

            var response = new Dictionary<string, string>();
            response["code"] = cmd.Code;
            return response;
        }
    }
}
