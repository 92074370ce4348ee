/// <summary>
/// Holds two strings, the constructor's first argument read back by First and its second by Second;
/// both can be replaced later, and nothing is checked, so nulls stay.
/// </summary>
class NamePair2
{
    private string FName;
    private string LName;

    internal string First
    {
        get
        {
            return FName;
        }
        set
        {
            FName = value;
        }
    }

    internal string Second
    {
        get
        {
            return LName;
        }
        set
        {
            LName = value;
        }
    }

    internal NamePair2(string n, string ln)
    {
        FName = n;
        LName = ln;
    }
}
