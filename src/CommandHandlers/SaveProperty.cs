/*
 * Stores a named value in the process-wide property store. Both "name" and "value" must be
 * present, and the reply carries no entries because GetResultParameters is inherited.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class SaveProperty : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return parameters.ContainsKey("name") && parameters.ContainsKey("value");
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            return new global::SafeQUIClient.Commands.SetProperty { Name = parameters["name"], Value = parameters["value"] };
        }
    }
}
