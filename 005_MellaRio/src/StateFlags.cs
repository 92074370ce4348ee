internal partial class StateFlags
{
    public bool Primary
    {
        get
        {
            return primary;
        }
        set
        {
            primary = value;
        }
    }
    
    /// <summary>
    /// PrimaryAlias reads and writes the same field as Primary, so changing either one changes
    /// both.
    /// </summary>
    public bool PrimaryAlias
    {
        get
        {
            return primary;
        }
        set
        {
            primary = value;
        }
    }
    
    public bool Secondary
    {
        get
        {
            return secondary;
        }
        set
        {
            secondary = value;
        }
    }
    
    /// <summary>
    /// Both flags start as true until a setter changes them.
    /// </summary>
    private bool primary = true;
    
    private bool secondary = true;
}
