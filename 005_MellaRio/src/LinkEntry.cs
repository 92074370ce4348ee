/// <summary>
/// Plain data holder pairing a CommentShape with title, description and reference strings; all four
/// fields start null.
/// </summary>
internal class LinkEntry
{
    internal CommentShape Details;
    internal string Title;
    internal string Description;
    internal string Reference;
}
