/// <summary>
/// Holds a title and five boolean flags, left null and false by the empty constructor.
/// </summary>
internal class SessionOptions {
    internal string Title;
    internal bool IsEnabled;
    internal bool IsVisible;
    internal bool IsReadOnly;
    internal bool IsHidden;
    internal bool IsDefault;
    public SessionOptions() {
    }
}
