internal partial class TextFields
{
    /// <summary>
    /// Four independent string slots; each one stays null until assigned, and the constructor sets
    /// none of them.
    /// </summary>
    internal string FirstPart;
    internal string SecondPart;
    internal string ThirdPart;
    internal string FourthPart;

    public TextFields()
    {
    }
}
