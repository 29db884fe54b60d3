/*
 * Keeps a process-wide name-to-value store in Properties and exposes it through a command that
 * looks up one name.
 */
namespace SafeQUIClient.Commands
{
    static class Properties
    {
        /// <summary>
        /// Created on first use by either accessor and shared by all commands for the life of the
        /// process.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> properties;

        public static void SetProperty(string name, string value)
        {
            if (properties == null)
                properties = new System.Collections.Generic.Dictionary<string, string>();

            // The indexer overwrites an existing name, so the last save wins.
            properties[name] = value;
        }

        public static string GetProperty(string name)
        {
            if (properties == null)
                properties = new System.Collections.Generic.Dictionary<string, string>();

            // Unknown names give null, which Execute turns into an Error result.
            if (!properties.ContainsKey(name))
                return null;

            return properties[name];
        }
    }

    public class GetProperty : Command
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
        /// <summary>
        /// The initial empty string is replaced on Execute, possibly by null.
        /// </summary>
        private string strvalue = "";

        public override void Execute()
        {
            Value = Properties.GetProperty(Name);
            result = Value == null ? CommandResult.Error : CommandResult.OK;
        }
    }
}
