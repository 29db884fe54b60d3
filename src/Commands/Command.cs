/*
 * Subclasses do their work in Execute and expose the outcome through Result;
 * ConvertFromDialogToCommandResult maps only DialogResult.OK to OK and every other result to
 * Cancel.
 */
using System.Windows.Forms;

namespace SafeQUIClient.Commands
{
    public abstract class Command
    {
        public abstract CommandResult Result { get; }
        public abstract void Execute();

        protected CommandResult ConvertFromDialogToCommandResult(DialogResult dialogResult)
        {
            return dialogResult == DialogResult.OK ? CommandResult.OK : CommandResult.Cancel;
        }
    }
}
