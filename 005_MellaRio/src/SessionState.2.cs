internal partial class SessionState
{
    /// <summary>
    /// Fields start as null or false, and the empty constructor keeps these defaults until the
    /// properties set them.
    /// </summary>
    private string key = null;
    private string value = null;
    private bool isEnabled = false;
    private Account owner = null;
    internal string Key
    {
        get
        {
            return key;
        }
        set
        {
            key = value;
        }
    }
    internal string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            // In a setter the bare name value is the implicit parameter, so this.value is needed
            // to reach the field.
            this.value = value;
        }
    }
    internal bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }
    internal Account Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }
    internal SessionState()
    {
    }
}
