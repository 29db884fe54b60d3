/*
 * Looks up a stored property by name and returns it in the reply under the "password" key, with an
 * empty string when nothing is stored.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class GetProperty : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return parameters.ContainsKey("name");
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            return new global::SafeQUIClient.Commands.GetProperty { Name = parameters["name"] };
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            var response = new Dictionary<string, string>();

            // Reads the shared store directly with the command's name instead of the command's
            // Value or Result, so a missing property does not throw here.
            string value = global::SafeQUIClient.Commands.Properties.GetProperty((command as global::SafeQUIClient.Commands.GetProperty).Name);
            response.Add("password", value ?? "");

            return response;
        }
    }
}
