/*
 * Base for the request handlers. Create checks the incoming key/value parameters with Validate
 * and, only if they pass, builds a Command through the subclass's CreateCommand. After the command
 * has run, GetResultParameters turns its outcome into key/value reply pairs, usually after
 * CheckResult. The static helpers read typed values with fallbacks, so absent or unparsable
 * entries do not throw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public abstract class CommandHandler
    {
        protected System.Text.Encoding encoding = System.Text.Encoding.Unicode;

        /// <summary>
        /// The internal constructor limits subclassing to this assembly.
        /// </summary>
        internal CommandHandler()
        {
        }

        /// <summary>
        /// Throws ApplicationException when Validate rejects the parameters, so CreateCommand can
        /// rely on the keys its subclass requires.
        /// </summary>
        public Command Create(Dictionary<string, string> parameters)
        {
            if (!Validate(parameters))
                throw new ApplicationException("The message is invalid!");
            return CreateCommand(parameters);
        }
        protected abstract Command CreateCommand(Dictionary<string, string> parameters);


        protected virtual bool Validate(Dictionary<string, string> parameters)
        {
            return true;
        }

        /// <summary>
        /// The default reply has no entries; handlers whose commands return nothing keep it.
        /// </summary>
        public virtual Dictionary<string, string> GetResultParameters(Command command) {
            return new Dictionary<string, string>();
        }

        protected static void CheckResult(CommandResult result)
        {
            if (result != CommandResult.OK)
                throw new ApplicationException("Command not executed with result OK");
        }

        /// <summary>
        /// Reads "timeout" as whole seconds: "30" gives 30 s, while a missing key or text like
        /// "abc" gives 60 s. Negative numbers parse and pass through unchanged.
        /// </summary>
        protected TimeSpan GetTimeout(Dictionary<string, string> parameters)
        {
            int DEFAULT_TIMEOUT_IN_SECONDS = 60;
            int timeoutInSeconds;
            if (!parameters.ContainsKey("timeout") || !int.TryParse(parameters["timeout"], out timeoutInSeconds))
                return TimeSpan.FromSeconds(DEFAULT_TIMEOUT_IN_SECONDS);

            return TimeSpan.FromSeconds(timeoutInSeconds);
        }

        /// <summary>
        /// A negative or non-numeric value fails uint parsing and yields the default, e.g. "-1"
        /// gives 0.
        /// </summary>
        protected static uint GetUintValue(Dictionary<string, string> parameters, string valueName, uint defaultValue = 0)
        {
            string valueString;
            uint valueInt;
            if (parameters.TryGetValue(valueName, out valueString) && uint.TryParse(valueString, out valueInt))
                return valueInt;
            return defaultValue;
        }

        /// <summary>
        /// A null default becomes an empty string, so a missing key never yields null.
        /// </summary>
        protected static string GetStringValue(Dictionary<string, string> parameters, string valueName, string defaultValue = null)
        {
            string valueString;
            if (parameters.TryGetValue(valueName, out valueString))
                return valueString;
            return defaultValue ?? string.Empty;
        }

        protected static int GetIntValue(Dictionary<string, string> parameters, string valueName, int defaultValue = 0)
        {
            string valueString;
            int valueInt;
            if (parameters.TryGetValue(valueName, out valueString) && int.TryParse(valueString, out valueInt))
                return valueInt;
            return defaultValue;
        }
    }
}
