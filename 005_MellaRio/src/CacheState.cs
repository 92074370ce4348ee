internal partial class CacheState
{
    public int[] Offsets;
    public string[] Names;

    private bool dirty;

    private bool enabled = true;

    /// <summary>
    /// Gets or sets a value indicating whether enabled.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    /// <summary>
    /// Gets or sets the same flag as <see cref="Enabled"/>.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    public bool Enabled2
    {
        get { return enabled; }
        set { enabled = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether dirty.
    /// </summary>
    /// <value><c>true</c> if dirty; otherwise, <c>false</c>.</value>
    public bool Dirty
    {
        get { return dirty; }
        set { dirty = value; }
    }
}
