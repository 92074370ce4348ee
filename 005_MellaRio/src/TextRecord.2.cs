/// <summary>
/// Holds five string fields with no behavior; each stays null until assigned.
/// </summary>
internal class TextRecord
{
    internal string FirstText;
    internal string SecondText;
    internal string ThirdText;
    internal string FourthText;
    internal string FifthText;
}
