/*
 * Shows a dialog with a caption, body and list of buttons, and reports which of the first three
 * buttons closed it as B1 to B3.
 */
using SafeQUIClient.Dialogs;
using System.Collections.Generic;

namespace SafeQUIClient.Commands
{
    public class ShowGenericDialog : Command
    {
        private CommandResult result;

        public override CommandResult Result
        {
            get { return result; }
        }

        /// <summary>
        /// These initialisers are always replaced, since the only constructor assigns all four
        /// fields.
        /// </summary>
        private readonly string title = "TorleTec SafeQ Client";
        private readonly string body = "Generic dialog";
        private readonly List<string> buttons = new List<string>();
        private readonly int buttonDefault = 1;

        public ShowGenericDialog(string title, string body, List<string> buttons, int buttonDefault)
        {
            this.title = title;
            this.body = body;
            this.buttons = buttons;
            this.buttonDefault = buttonDefault;
        }

        public override void Execute()
        {
            using (GenericDialog dialogForm = new GenericDialog(title, body, buttons, buttonDefault))
            {
                // The returned DialogResult is ignored; only the button number reported by the
                // dialog decides the result.
                dialogForm.ShowDialog();

                switch (dialogForm.GetResultButton())
                {
                    case 1:
                        {
                            result = CommandResult.B1;
                            break;
                        }

                    case 2:
                        {
                            result = CommandResult.B2;
                            break;
                        }

                    case 3:
                        {
                            result = CommandResult.B3;
                            break;
                        }

                    // Any number other than 1 to 3, e.g. 0 or 4, becomes Cancel.
                    default:
                        {
                            result = CommandResult.Cancel;
                            break;
                        }
                }
            }
        }
    }
}
