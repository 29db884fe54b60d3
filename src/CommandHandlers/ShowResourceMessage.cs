/*
 * Builds a message command whose caption, text, buttons and icon are numeric ids handed to the
 * command's setters.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class ShowResourceMessage : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            // Both keys must exist, yet a non-numeric value is still accepted and read as 0.
            return parameters.ContainsKey("text") && parameters.ContainsKey("captionText");
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            var command = new global::SafeQUIClient.Commands.ShowResourceMessage();
            command.SetCaption(GetUintValue(parameters, "captionText"));
            command.SetText(GetUintValue(parameters, "text"));
            command.SetButtons(GetUintValue(parameters, "buttons"));
            // The icon falls back to 16 when absent or unparsable; buttons fall back to 0.
            command.SetIcon(GetUintValue(parameters, "icon", 16));

            return command;
        }
    }
}
