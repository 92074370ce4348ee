/*
 * Pairs a SmartArt style type with two strings; the constructor stores relId in Name and
 * styleTitle in Category, leaving Label unset.
 */
using Spire.Presentation.Diagrams;

internal class SmartArtStyleInfo
{
    internal string Label, Name, Category;
    internal SmartArtStyleType StyleKind;

    internal SmartArtStyleInfo(SmartArtStyleType type, string relId, string styleTitle)
    {
        this.StyleKind = type;
        this.Category = styleTitle;
        this.Name = relId;
    }

    public SmartArtStyleType Style
    {
        get { return StyleKind; }
    }
}
