namespace Spire.Presentation
{
    /// <summary>
    /// What a text body does with text that runs past its shape's top and bottom (bodyPr vertOverflow); written from its
    /// callers (TextFrame2). The values are the indexes of the attribute's names; None: the attribute is not set.
    /// </summary>
    public enum TextVerticalOverflowType : sbyte
    {
        None = -1,
        Overflow = 0,
        Ellipsis = 1,
        Clip = 2
    }

    /// <summary>
    /// What a text body or a table cell does with text that runs past its sides (horzOverflow); written from its
    /// callers (TextFrame2, Cell, whose default is Clip). None: the attribute is not set.
    /// </summary>
    public enum TextHorizontalOverflowType : sbyte
    {
        None = -1,
        Overflow = 0,
        Clip = 1
    }
}
