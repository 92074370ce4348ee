internal partial class PropertyEntry
{
    /// <summary>
    /// Plain string fields with no defaults, so each starts null.
    /// </summary>
    internal string Key;
    internal string Value;
    internal string Title;
}
