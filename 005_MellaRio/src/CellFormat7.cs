/// <summary>
/// One cell format (XF) of a book, as the styles readers fill it (SpreadsheetXmlReader.2: a named style
/// format, or a cell format over its parent style), a cell applies another format onto it (Cell3.5,
/// FormatMerger) and the styles writer reads it (Excel2007Serializer.3): its style name, whether it is a
/// cell format, the parent style's index, the number format (index and text), protection, vertical
/// alignment, wrap, shrink to fit, rotation and indent. The book (RowCollection), font, borders, fill and alignment members its
/// callers also call name types no built file declares yet and are left out.
/// </summary>
internal class CellFormat7
{
    private string name;
    private bool isCellFormat = true;
    private int parentIndex;
    private int numberFormatIndex;
    private string numberFormat;
    private bool locked = true;
    private MellaRio.VerticalAlignType verticalAlignment = MellaRio.VerticalAlignType.Bottom;
    private bool wrapText;
    private bool shrinkToFit;
    private int rotation;
    private int indent;

    internal CellFormat7()
    {
    }

    internal string anvl()
    {
        return name;
    }

    internal void anvl(string value)
    {
        name = value;
    }

    internal bool IsCellFormat()
    {
        return isCellFormat;
    }

    internal void anvl(bool value)
    {
        isCellFormat = value;
    }

    internal int anvu()
    {
        return parentIndex;
    }

    internal int GetParentIndex()
    {
        return parentIndex;
    }

    internal void anvv(int value)
    {
        parentIndex = value;
    }

    internal int anwp()
    {
        return numberFormatIndex;
    }

    internal int GetNumberFormatIndex()
    {
        return numberFormatIndex;
    }

    internal void SetNumberFormatIndex(int value)
    {
        numberFormatIndex = value;
    }

    internal string anwr()
    {
        return numberFormat;
    }

    internal string GetNumberFormat()
    {
        return numberFormat;
    }

    internal void anvs(string value)
    {
        numberFormat = value;
    }

    internal void SetNumberFormat(string value)
    {
        numberFormat = value;
    }

    internal bool anwq()
    {
        return locked;
    }

    internal bool IsLocked()
    {
        return locked;
    }

    internal void anwl(bool value)
    {
        locked = value;
    }

    internal MellaRio.VerticalAlignType GetVerticalAlignment()
    {
        return verticalAlignment;
    }

    internal void SetVerticalAlignment(MellaRio.VerticalAlignType value)
    {
        verticalAlignment = value;
    }

    internal bool anwo()
    {
        return wrapText;
    }

    internal bool IsWrapText()
    {
        return wrapText;
    }

    internal bool GetWrapText()
    {
        return wrapText;
    }

    internal void anwa(bool value)
    {
        wrapText = value;
    }

    internal void SetWrapText(bool value)
    {
        wrapText = value;
    }

    internal bool anwu()
    {
        return shrinkToFit;
    }

    internal bool IsShrinkToFit()
    {
        return shrinkToFit;
    }

    internal void anvv(bool value)
    {
        shrinkToFit = value;
    }

    /// <summary>The text rotation in degrees, 255 for vertical text as the readers set it.</summary>
    internal int anwk()
    {
        return rotation;
    }

    internal int GetRotation()
    {
        return rotation;
    }

    internal void anvs(int value)
    {
        rotation = value;
    }

    internal int anwh()
    {
        return indent;
    }

    internal int GetIndent()
    {
        return indent;
    }

    internal void anvl(int value)
    {
        indent = value;
    }

    /// <summary>Copies the other format's settings and parent; the name stays.</summary>
    internal void anvj(CellFormat7 source)
    {
        isCellFormat = source.isCellFormat;
        parentIndex = source.parentIndex;
        numberFormatIndex = source.numberFormatIndex;
        numberFormat = source.numberFormat;
        locked = source.locked;
        verticalAlignment = source.verticalAlignment;
        wrapText = source.wrapText;
        shrinkToFit = source.shrinkToFit;
        rotation = source.rotation;
        indent = source.indent;
    }

    internal void CopyFrom(CellFormat7 source)
    {
        anvj(source);
    }
}
