/*
 * Turns a request into a card-authentication command and, after it has run, returns the card code
 * the dialog read under the "cardnumber" key; any result other than OK throws instead.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class AuthenticateCard : CommandHandler
    {
        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            return new global::SafeQUIClient.Commands.AuthenticateCard { Timeout = GetTimeout(parameters) };
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            var cmd = command as global::SafeQUIClient.Commands.AuthenticateCard;
            CheckResult(cmd.Result);

            return new Dictionary<string, string> { { "cardnumber", cmd.CardCode } };
        }
    }
}
