internal partial class StateHolder
{
    // Fields
    internal object Payload;
    /// <summary>
    /// A plain flag kept next to Payload, with no logic of its own.
    /// </summary>
    internal bool IsLoaded;
}
