/// <summary>
/// Holds enabled, visible and level values plus a tag object, read and written through paired get
/// and set methods. CopyFrom takes all four from another instance, the tag by reference, while
/// Assign and the three-argument constructor set only the first three and leave the tag as it was.
/// Accepts returns true for any column, including null.
/// </summary>
internal class FlagState
{
    private bool enabled;
    private bool visible;
    private int level;
    private object tag;

    internal void CopyFrom(FlagState other)
    {
        this.enabled = other.enabled;
        this.visible = other.visible;
        this.level = other.level;
        this.tag = other.tag;
    }

    internal FlagState()
    {
    }

    internal FlagState(bool enabled, bool visible, int level)
    {
        this.enabled = enabled;
        this.visible = visible;
        this.level = level;
    }

    public bool GetEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public bool GetVisible()
    {
        return this.visible;
    }

    public void SetVisible(bool value)
    {
        this.visible = value;
    }

    public int GetLevel()
    {
        return this.level;
    }

    public void SetLevel(int value)
    {
        this.level = value;
    }

    internal void Assign(bool enabled, bool visible, int level)
    {
        this.enabled = enabled;
        this.visible = visible;
        this.level = level;
    }

    public object GetTag()
    {
        return this.tag;
    }

    public void SetTag(object value)
    {
        this.tag = value;
    }

    internal bool Accepts(ColumnInfo column)
    {
        return true;
    }
}
