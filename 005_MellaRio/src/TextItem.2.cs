internal partial class TextItem
{
    internal string Label;
    internal FontInfo2 Details;

    /// <summary>
    /// Empty constructor leaves every field at its default, so Label starts null.
    /// </summary>
    public TextItem()
    {
    }
}
