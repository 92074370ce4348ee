/// <summary>
/// Holds a connection's kind, timeout, lifetime and lazily created options, with timeout and
/// lifetime stored as integer milliseconds. A new instance starts with the Default kind, a 100000
/// ms (100 s) timeout and a zero lifetime. CopyFrom gives the copy its own ConnectionOptions filled
/// by Assign; when the source has none, the target keeps its existing options. The seconds and
/// minutes properties convert and truncate, so 1.5 minutes is stored as 90000 ms.
/// </summary>
internal class ConnectionSettings
{
    private ConnectionKind _type;
    internal int timeoutMs;
    internal int lifetimeMs;
    internal ConnectionOptions options;

    internal ConnectionSettings()
    {
        _type = ConnectionKind.Default;
        timeoutMs = 100000;
    }

    internal void CopyFrom(ConnectionSettings items)
    {
        if(items.options != null)
        {
            options = new ConnectionOptions();
            options.Assign(items.options);
        }
        _type = items._type;
        timeoutMs = items.timeoutMs;
        lifetimeMs = items.lifetimeMs;
    }

    internal ConnectionKind ConnectionKind
    {
        get{ return _type; }
        set{ _type = value; }
    }

    public double TimeoutSeconds
    {
        get { return timeoutMs / 1000f; }
        set { timeoutMs = (int)(value* 1000);}
    }

    internal ConnectionOptions Options
    {
        get
        {
            if(options == null)
                options = new ConnectionOptions();

            return options;
        }
        set
        {
            options = value;
        }
    }

    public double LifetimeMinutes
    {
        get{ return lifetimeMs / 60000f; }
        set{ lifetimeMs = (int)(value * 60000.0);}
    }
}
