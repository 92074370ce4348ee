/// <summary>
/// Holds seven text fields, two flags and a byte payload, and has no behavior of its own.
/// </summary>
internal class ConfigRecord {
    internal string Title;
    internal string Subtitle;
    internal string Description;
    internal string Author;
    internal string Category;
    internal string Tag;
    internal string Note;
    internal bool IsEnabled;
    internal bool IsHidden;
    internal byte[] Payload;
}
