/// <summary>
/// Holds a mode, an untyped payload and three optional strings, each read and written through its
/// own accessor. Assign sets the mode and payload together but leaves the strings alone. Reset sets
/// the mode to Alignment.Error and the payload and all three strings to null. Before either call,
/// the mode holds the enum's default value.
/// </summary>
internal class SessionInfo
{
    private object payload;
    private string firstText;
    private string secondText;
    private string thirdText;
    private Alignment mode;

    internal void Reset()
    {
        mode = Alignment.Error;
        payload = null;
        firstText = null;
        secondText = null;
        thirdText = null;
    }

    internal void Assign(Alignment newMode, object newPayload)
    {
        mode = newMode;
        payload = newPayload;
    }

    public object GetPayload()
    {
        return payload;
    }

    public Alignment GetMode()
    {
        return mode;
    }

    internal void SetFirstText(string value)
    {
        firstText = value;
    }

    public string GetFirstText()
    {
        return firstText;
    }

    internal void SetSecondText(string value)
    {
        secondText = value;
    }

    public string GetSecondText()
    {
        return secondText;
    }

    internal void SetThirdText(string value)
    {
        thirdText = value;
    }

    public string GetThirdText()
    {
        return thirdText;
    }

    public SessionInfo()
    {
    }
}
