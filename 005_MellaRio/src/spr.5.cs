/// <summary>
/// Groups one flag with seven Hashtable fields but holds no logic of its own, and passes a single
/// string through events in an EventArgs whose text handlers can read or replace.
/// </summary>
internal class TableSet
{
    internal bool IsEnabled;
    public System.Collections.Hashtable Entries;
    internal System.Collections.Hashtable Aliases;
    internal System.Collections.Hashtable Handlers;
    internal System.Collections.Hashtable Cache;
    public System.Collections.Hashtable Keys;
    public System.Collections.Hashtable Values;
    public System.Collections.Hashtable Tags;
    /// <summary>
    /// Assigns nothing, so every table stays null until a caller sets it.
    /// </summary>
    public TableSet()
    {
    }
}
internal class TextEventArgs : System.EventArgs
{
    private string text;
    public TextEventArgs(string text)
    {
        this.text = text;
    }
    /// <summary>
    /// Leaves Text null until the setter runs.
    /// </summary>
    public TextEventArgs()
    {
    }
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }
}
