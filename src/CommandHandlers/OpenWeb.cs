/*
 * Builds a browser-window command from six required request entries and returns the text the page
 * produced as "webResponse".
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class OpenWeb : CommandHandler
    {
        /// <summary>
        /// All six keys must be present, though their values may still fail to parse; numeric ones
        /// then become 0 in CreateCommand.
        /// </summary>
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return    parameters.ContainsKey("link")
                   && parameters.ContainsKey("browserPath")
                   && parameters.ContainsKey("timeout")
                   && parameters.ContainsKey("windowWidth")
                   && parameters.ContainsKey("windowHeight")
                   && parameters.ContainsKey("blockingWindow");
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            // "timeout" stays in the units given, and the command compares it against elapsed
            // milliseconds; 0 replaces the command's default. Any nonzero "blockingWindow", such
            // as "1" or "-1", makes the window blocking, while "0" or non-numeric text does not.
            return new global::SafeQUIClient.Commands.OpenWeb
            {
                Link = GetStringValue(parameters, "link"),
                BrowserPath = GetStringValue(parameters, "browserPath"),
                Timeout = GetIntValue(parameters, "timeout"),
                WindowWidth = GetIntValue(parameters, "windowWidth"),
                WindowHeight = GetIntValue(parameters, "windowHeight"),
                BlockingWindow = (GetIntValue(parameters, "blockingWindow") != 0)
            };
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            var openWeb = command as global::SafeQUIClient.Commands.OpenWeb;

            var response = new Dictionary<string, string>();
            // Stays empty unless the window was blocking, since only then does Execute fill
            // WebResponse.
            response["webResponse"] = openWeb.WebResponse;
            return response;
        }
    }
}
