/*
 * Shows a standard message box with a caption, text and an icon chosen by name, and maps the
 * pressed button to a command result.
 */
using SafeQUIClient.Dialogs;
using System.Windows.Forms;

namespace SafeQUIClient.Commands
{
    public class ShowMessage : Command
    {
        private CommandResult result;

        public override CommandResult Result
        {
            get { return result; }
        }

        public string DialogIcon
        {
            get { return dialogIcon; }
            set { dialogIcon = value; }
        }
        private string dialogIcon;

        public string DialogCaption
        {
            get { return dialogCaption; }
            set { dialogCaption = value; }
        }
        private string dialogCaption;

        public string DialogMessage
        {
            get { return dialogMessage; }
            set { dialogMessage = value; }
        }
        private string dialogMessage;

        public override void Execute()
        {
            // Error is the fallback, so a null or unrecognised name such as "info" still shows the
            // error icon.
            MessageBoxIcon mbIcon = MessageBoxIcon.Error;
            if (DialogIcon == "error")
                mbIcon = MessageBoxIcon.Error;
            if (DialogIcon == "warning")
                mbIcon = MessageBoxIcon.Warning;
            if (DialogIcon == "question")
                mbIcon = MessageBoxIcon.Question;

            // Only "question" gives Yes and No buttons; every other name shows a single OK button.
            MessageBoxButtons buttons = dialogIcon == "question" ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;

            // OK, Yes and No each map to their own result; any other DialogResult becomes Cancel.
            switch (Program.MessageBoxShow(null, DialogMessage, DialogCaption, buttons, mbIcon))
            {
                case DialogResult.OK:
                    result = CommandResult.OK;
                    break;

                case DialogResult.Yes:
                    result = CommandResult.Yes;
                    break;

                case DialogResult.No:
                    result = CommandResult.No;
                    break;

                default:
                    result = CommandResult.Cancel;
                    break;
            }
        }
    }
}
