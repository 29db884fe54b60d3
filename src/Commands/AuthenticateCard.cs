/*
 * Shows a card dialog with the given timeout and, when it closes with OK, keeps the card code it
 * read.
 */
using SafeQUIClient.Dialogs;
using System;

namespace SafeQUIClient.Commands
{
    public class AuthenticateCard : Command
    {
        private CommandResult result;
        /// <summary>
        /// Write-only. If it is not set before Execute, the dialog gets a zero TimeSpan.
        /// </summary>
        private TimeSpan timeout;
        private string cardCode;

        public override CommandResult Result
        {
            get { return result; }
        }

        public TimeSpan Timeout
        {
            set { timeout = value; }
        }

        public string CardCode
        {
            get { return cardCode; }
        }

        public override void Execute()
        {
            using (CardDialog carddialog = new CardDialog(timeout))
            {
                result = ConvertFromDialogToCommandResult(carddialog.ShowDialog());
                // On any other dialog result, CardCode stays null.
                if (result != CommandResult.OK)
                    return;

                cardCode = carddialog.CardCode;
            }
        }
    }
}
