using System;

/// <summary>
/// One cell format (XF) of a book, as the book's style list (RowWriter2) builds, merges and looks it up,
/// the BIFF XF writer (HeaderPacket2.2) and the differential format writers (HandleRecord, RecordBlock4)
/// read it, and the XF readers fill it: the book it belongs to, its style name, whether it is a cell
/// format or a style format, the parent style's index (4095 for none), the attribute-used flags, the number
/// format (index and text), protection, horizontal and vertical alignment, wrap, shrink to fit and rotation.
/// The font, borders, fill and reading order members its callers also call name types no built file
/// declares yet and are left out.
/// </summary>
internal class CellStyle5
{
    private readonly SheetContext3 book;
    private string name;
    private bool isCellFormat = true;
    private int parentIndex;
    private byte usedAttributes;
    private int numberFormatIndex;
    private string numberFormat;
    private bool locked = true;
    private bool hidden;
    private TextAlignment3 horizontalAlignment = TextAlignment3.General;
    private TextAlignment3 verticalAlignment = TextAlignment3.Bottom;
    private bool wrapText;
    private bool shrinkToFit;
    private int rotation;

    internal CellStyle5(SheetContext3 book)
    {
        this.book = book;
    }

    internal SheetContext3 Book
    {
        get { return book; }
    }

    internal SheetContext3 apbr()
    {
        return book;
    }

    internal string apbl()
    {
        return name;
    }

    internal void apbj(string value)
    {
        name = value;
    }

    internal void apbm(string value)
    {
        name = value;
    }

    internal string GetStyleName()
    {
        return name;
    }

    internal void SetName(string value)
    {
        name = value;
    }

    internal bool apbu()
    {
        return isCellFormat;
    }

    internal void apbv(bool value)
    {
        isCellFormat = value;
    }

    internal void SetIsCellFormat(bool value)
    {
        isCellFormat = value;
    }

    internal int apbw()
    {
        return parentIndex;
    }

    internal void apbs(int value)
    {
        parentIndex = value;
    }

    internal void SetParentIndex(int value)
    {
        parentIndex = value;
    }

    /// <summary>The attribute-used flags, XF byte 9 as the XF writer stores it.</summary>
    internal byte apcb()
    {
        return usedAttributes;
    }

    internal void apbj(int value)
    {
        usedAttributes = (byte)value;
    }

    internal int apcs()
    {
        return numberFormatIndex;
    }

    internal void apcb(int value)
    {
        numberFormatIndex = value;
    }

    internal int GetFormatIndex()
    {
        return numberFormatIndex;
    }

    internal void SetFormatIndex(int value)
    {
        numberFormatIndex = value;
    }

    internal void SetNumberFormatIndex(int value)
    {
        numberFormatIndex = value;
    }

    internal string apcu()
    {
        return numberFormat;
    }

    internal void apcw(string value)
    {
        numberFormat = value;
    }

    internal void apbg(string value)
    {
        numberFormat = value;
    }

    internal string GetFormatString()
    {
        return numberFormat;
    }

    internal void SetNumberFormat(string value)
    {
        numberFormat = value;
    }

    internal bool apct()
    {
        return locked;
    }

    internal void apbq(bool value)
    {
        locked = value;
    }

    internal bool GetLocked()
    {
        return locked;
    }

    internal void SetLocked(bool value)
    {
        locked = value;
    }

    internal bool apbg()
    {
        return hidden;
    }

    internal void apcx(bool value)
    {
        hidden = value;
    }

    internal bool GetHidden()
    {
        return hidden;
    }

    internal void SetFormulaHidden(bool value)
    {
        hidden = value;
    }

    internal TextAlignment3 apcp()
    {
        return horizontalAlignment;
    }

    internal void apbg(TextAlignment3 value)
    {
        horizontalAlignment = value;
    }

    internal TextAlignment3 GetHorizontalAlignment()
    {
        return horizontalAlignment;
    }

    internal void SetHorizontalAlignment(TextAlignment3 value)
    {
        horizontalAlignment = value;
    }

    internal TextAlignment3 apco()
    {
        return verticalAlignment;
    }

    internal void apbj(TextAlignment3 value)
    {
        verticalAlignment = value;
    }

    internal TextAlignment3 GetVerticalAlignment()
    {
        return verticalAlignment;
    }

    internal void SetVerticalAlignment(TextAlignment3 value)
    {
        verticalAlignment = value;
    }

    internal bool apcq()
    {
        return wrapText;
    }

    internal void apbg(bool value)
    {
        wrapText = value;
    }

    internal void SetWrapText(bool value)
    {
        wrapText = value;
    }

    internal bool apbz()
    {
        return shrinkToFit;
    }

    internal void apcb(bool value)
    {
        shrinkToFit = value;
    }

    internal void SetShrinkToFit(bool value)
    {
        shrinkToFit = value;
    }

    /// <summary>The text rotation in degrees; the XF writer stores a negative angle as 90 minus it.</summary>
    internal int apcm()
    {
        return rotation;
    }

    internal void apcd(int value)
    {
        rotation = value;
    }

    /// <summary>
    /// Whether the other format has the same settings (the style list compares formats under the same
    /// parent this way); the name and the parent are compared by the callers themselves.
    /// </summary>
    internal bool apbs(CellStyle5 other)
    {
        if (other == null)
        {
            return false;
        }
        return isCellFormat == other.isCellFormat
            && usedAttributes == other.usedAttributes
            && numberFormatIndex == other.numberFormatIndex
            && string.Equals(numberFormat, other.numberFormat, StringComparison.Ordinal)
            && locked == other.locked
            && hidden == other.hidden
            && horizontalAlignment == other.horizontalAlignment
            && verticalAlignment == other.verticalAlignment
            && wrapText == other.wrapText
            && shrinkToFit == other.shrinkToFit
            && rotation == other.rotation;
    }

    /// <summary>Copies the other format's settings and parent; the name and the book stay.</summary>
    internal void apbm(CellStyle5 source)
    {
        isCellFormat = source.isCellFormat;
        parentIndex = source.parentIndex;
        usedAttributes = source.usedAttributes;
        numberFormatIndex = source.numberFormatIndex;
        numberFormat = source.numberFormat;
        locked = source.locked;
        hidden = source.hidden;
        horizontalAlignment = source.horizontalAlignment;
        verticalAlignment = source.verticalAlignment;
        wrapText = source.wrapText;
        shrinkToFit = source.shrinkToFit;
        rotation = source.rotation;
    }

    internal void CopyFrom(CellStyle5 source)
    {
        apbm(source);
    }
}
