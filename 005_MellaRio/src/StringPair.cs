internal partial class StringPair
{
    private string _key;

    internal string Key
    {
        get { return _key; }
        set { _key = value; }
    }
    private string _value;

    internal string Value
    {
        get { return _value; }
        set { _value = value; }
    }

    /// <summary>
    /// Stores both strings as given, nulls included; Key and Value stay writable afterward.
    /// </summary>
    internal StringPair(string key, string value)
    {
        _key = key;
        _value = value;
    }
}
