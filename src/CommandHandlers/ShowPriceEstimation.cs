/*
 * Passes the job name, price text, window title, and colour and page counts to a price estimation
 * command. No key is required, so missing strings become empty and missing numbers become 0.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class ShowPriceEstimation : CommandHandler
    {
        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            string _jobName = GetStringValue(parameters, "JobName");
            string _priceValues = GetStringValue(parameters, "PriceValues");
            string _windowTitle = GetStringValue(parameters, "DialogTitle");
            int _color = GetIntValue(parameters, "Color");
            int _colorPages = GetIntValue(parameters, "ColorPages");
            int _monoPages = GetIntValue(parameters, "MonoPages");

            return new global::SafeQUIClient.Commands.ShowPriceEstimation(_jobName, _priceValues, _color, _colorPages, _monoPages, _windowTitle);
        }
    }
}
