/*
 * Creates a message box command from caption, text and icon name, all three required. The reply is
 * empty, so the button pressed is reflected only in the command's Result.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class ShowMessage : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return parameters.ContainsKey("text") && parameters.ContainsKey("captionText") && parameters.ContainsKey("icon");
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            return (new global::SafeQUIClient.Commands.ShowMessage
            {
                DialogCaption = GetStringValue(parameters, "captionText"),
                DialogMessage = GetStringValue(parameters, "text"),
                DialogIcon = GetStringValue(parameters, "icon")
            });
        }
    }
}
