namespace SafeQUIClient.Commands
{
    /// <summary>
    /// The outcome of a command, sent back as text under the key "result".
    /// </summary>
    public enum CommandResult
    {
        OK,
        Cancel,
        Error,
        Yes,
        No,
        B1,
        B2,
        B3,
        BW,
        Color
    }
}
