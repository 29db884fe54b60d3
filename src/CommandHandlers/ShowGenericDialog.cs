/*
 * Gathers a title, body, default button index and every "button_" entry into a generic dialog
 * command; the reply has no entries.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class ShowGenericDialog : CommandHandler
    {
        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            string _title = GetStringValue(parameters, "title");
            string _body = GetStringValue(parameters, "body");
            int _buttonDefault = GetIntValue(parameters, "buttonDefault", 0);

            List<string> _buttons = new List<string>();
            foreach (string key in parameters.Keys)
            {
                // Buttons keep the dictionary's enumeration order, not any ordering by the number
                // in the key suffix.
                if (key.StartsWith("button_"))
                    _buttons.Add(parameters[key]);
            }

            return new global::SafeQUIClient.Commands.ShowGenericDialog(_title, _body, _buttons, _buttonDefault);
        }
    }
}
