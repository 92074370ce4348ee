/*
 * Holds an optional fill, font, border collection and number-format helper, and transfers the
 * fill, font and border settings onto a conditional format entry through ApplyTo. Each part is
 * checked on its own, so a null part leaves the entry's matching settings as they were. CloneFor
 * makes a copy tied to another workbook by cloning each part separately.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BorderSet
{
    private XlsBordersCollection borders;
    private XlsFill fill;
    private XlsFont font;
    private NumberFormatHelper supplement;

    public BorderSet()
    {
    }

    public XlsFill Fill
    {
        get { return fill; }
        set { fill = value; }
    }

    public XlsFont Font
    {
        get { return font; }
        set { font = value; }
    }

    public XlsBordersCollection Borders
    {
        get { return borders; }
        set { borders = value; }
    }

    public NumberFormatHelper Supplement
    {
        get { return supplement; }
        set { supplement = value; }
    }

    /// <summary>
    /// Writes the fill, then the font, then the borders onto the entry; the Supplement helper is
    /// not used here.
    /// </summary>
    internal void ApplyTo(ConditionalFormatEntry entry)
    {
        if (fill != null)
        {
            entry.FillPattern = fill.Pattern;
            entry.BackColorObject.CopyFrom(fill.PatternColorObject, true);
            entry.OColor.CopyFrom(fill.OColor, true);
            // Setting both flags marks the copied pattern as present and modified on the entry.
            entry.IsPatternFormatPresent = true;
            entry.IsPatternStyleModified = true;
        }

        if (font != null)
        {
            // The font colour is copied only when the font has a known colour, but the style flags
            // below are copied either way.
            if (font.KnownColor != ExcelColors.None)
            {
                entry.FontColorObject.CopyFrom(font.OColor, true);
            }

            entry.IsBold = font.IsBold;
            entry.IsItalic = font.IsItalic;
            entry.IsStrikeThrough = font.IsStrikethrough;
            entry.IsSubScript = font.IsSubscript;
            entry.IsSuperScript = font.IsSuperscript;
            entry.Underline = font.Underline;
        }

        // Returning here still leaves the fill and font changes already written to the entry.
        if (borders == null)
        {
            return;
        }

        // An edge that comes back null leaves that side's border colour and style on the entry
        // unchanged.
        BorderEdge2 edge = (BorderEdge2)borders[BordersLineType.EdgeBottom];
        if (edge != null)
        {
            entry.BottomBorderColorObject.CopyFrom(edge.GetColorObject(), true);
            entry.BottomBorderStyle = edge.GetLineStyle();
        }

        edge = (BorderEdge2)borders[BordersLineType.EdgeLeft];
        if (edge != null)
        {
            entry.LeftBorderColorObject.CopyFrom(edge.GetColorObject(), true);
            entry.LeftBorderStyle = edge.GetLineStyle();
        }

        edge = (BorderEdge2)borders[BordersLineType.EdgeRight];
        if (edge != null)
        {
            entry.RightBorderColorObject.CopyFrom(edge.GetColorObject(), true);
            entry.RightBorderStyle = edge.GetLineStyle();
        }

        edge = (BorderEdge2)borders[BordersLineType.EdgeTop];
        if (edge != null)
        {
            entry.TopBorderColorObject.CopyFrom(edge.GetColorObject(), true);
            entry.TopBorderStyle = edge.GetLineStyle();
        }
    }

    public BorderSet CloneFor(XlsWorkbook workbook)
    {
        // MemberwiseClone copies only the references; each part is then replaced by its own clone,
        // so the copy shares no part object with the original.
        BorderSet copy = (BorderSet)MemberwiseClone();
        copy.borders = (XlsBordersCollection)borders.Clone(workbook);
        copy.fill = fill.Clone();
        copy.font = font.Clone(workbook);
        copy.supplement = (NumberFormatHelper)supplement.Clone(workbook);
        return copy;
    }
}
