/*
 * Saves Name and Value into the shared Properties store and always reports OK; an existing name is
 * overwritten.
 */
namespace SafeQUIClient.Commands
{
    public class SetProperty : Command
    {
        private CommandResult result;

        public override CommandResult Result
        {
            get { return result; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string name = "";

        public string Value
        {
            get { return strvalue; }
            set { strvalue = value; }
        }
        private string strvalue = "";

        public override void Execute()
        {
            // A null Name makes the dictionary indexer throw ArgumentNullException before Result
            // is set.
            Properties.SetProperty(Name, Value);
            result = CommandResult.OK;
        }
    }
}
