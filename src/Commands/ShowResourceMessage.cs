using System.Windows.Forms;

 

namespace SafeQUIClient.Commands

{

    public class ShowResourceMessage : Command

    {

        public override CommandResult Result

        {

            get 

            { 

                return result;

            }

        }
        
        private CommandResult result;
        
        /// <summary>
        /// The properties and the Set methods write the same fields, so whichever is called last
        /// decides the text shown.
        /// </summary>
        private string dialogCaption, dialogMessage;
        private MessageBoxButtons buttons;
        private MessageBoxIcon icon;
        private DialogResult dialogResult;

        public string DialogCaption
        {
            get
            {
                return dialogCaption;
            }

            set
            {
                dialogCaption = value;
            }
        }

        public override void  Execute()
        {

            dialogResult = Program.MessageBoxShow(null, DialogMessage, DialogCaption, buttons, icon);
            // Until Execute runs, Result returns the field's default value.
            result = ConvertFromDialogToCommandResult(dialogResult);

        }

        /// <summary>
        /// Sets the caption (title of the dialog usually), using the native resources: no need anymore to fetch the text before calling this method
        /// </summary>
        public void SetCaption(uint caption)
        {
            dialogCaption = new Win32Resources.Resources().GetString(caption);
        }

        /// <summary>
        /// Defines button on the dialog
        /// </summary>
        public void SetButtons(uint buttons)
        {
            // The cast does no range check, so the code must already be a MessageBoxButtons value.
            this.buttons = (MessageBoxButtons)buttons;
        }

        /// <summary>
        /// Sets the dialog text : no need to fetch it before using this method
        /// </summary>
        public void SetText(uint text)
        {
            dialogMessage = new Win32Resources.Resources().GetString(text);
        }

        public string DialogMessage
        {
            get
            {
                return dialogMessage;
            }

            set
            {
                dialogMessage = value;
            }
        }

        /// <summary>
        /// Sets the icon of the dialog
        /// </summary>
        public void SetIcon(uint uintIcon)
        {
            // No range check here either, so the code must match a MessageBoxIcon value.
            this.icon = (MessageBoxIcon)uintIcon;
        }

    }
}
