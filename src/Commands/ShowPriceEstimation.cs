/*
 * Shows a price estimation dialog for a job and turns the way it closed into a print choice: black
 * and white, colour, or cancel.
 */
using SafeQUIClient.Dialogs;
using System.Windows.Forms;

namespace SafeQUIClient.Commands
{
    public class ShowPriceEstimation : Command
    {
        private CommandResult result;

        private readonly string jobName;
        private readonly string priceValues;
        private readonly int color;
        private readonly int colorPages;
        private readonly int monoPages;
        private readonly string windowTitle;

        public override CommandResult Result
        {
            get { return result; }
        }

        /// <summary>
        /// Arguments are stored unchanged; color, colorPages and monoPages are only forwarded to
        /// the dialog.
        /// </summary>
        public ShowPriceEstimation(string jobName, string priceValues, int color, int colorPages, int monoPages, string windowTitle)
        {
            this.jobName = jobName;
            this.priceValues = priceValues;
            this.color = color;
            this.colorPages = colorPages;
            this.monoPages = monoPages;
            this.windowTitle = windowTitle;
        }

        public override void Execute()
        {
            using (PriceEstimationDialog pricedialog = new PriceEstimationDialog(jobName, priceValues, color, colorPages, monoPages, windowTitle))
            {
                // OK from the dialog means black and white and Retry means colour; any other
                // close, including Cancel, yields Cancel.
                switch (pricedialog.ShowDialog())
                {
                    case DialogResult.OK:
                        {
                            result = CommandResult.BW;
                            break;
                        }
                    case DialogResult.Retry:
                        {
                            result = CommandResult.Color;
                            break;
                        }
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
