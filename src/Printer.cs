namespace SafeQUIClient
{
    /// <summary>
    /// Values the server sends for a printer's settings.
    /// </summary>
    public static class Printer
    {
        /// <summary>
        /// The "Color" value of a price estimation.
        /// </summary>
        public enum ColorSetting
        {
            ColorSupported = 1
        }

        /// <summary>
        /// The "NoProjectOption" value of a project choice.
        /// </summary>
        public enum NoProjectOption
        {
            NoProjectSupported = 1
        }
    }
}
