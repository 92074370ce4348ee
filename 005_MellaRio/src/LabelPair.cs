/// <summary>
/// Plain holder for two text values, with no logic of its own.
/// </summary>
internal class LabelPair
{
    internal string PrimaryText;
    internal string SecondaryText;
}
