/*
 * Holds the fill, font, borders and a format reference that make up one cell style, and copies the
 * first three onto a CellFormat record. ApplyTo writes only the parts that are set and leaves the
 * record's other values as they were. CopyForWorkbook makes an independent copy for a given
 * workbook by cloning each part.
 */
using System.Drawing;

using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal partial class CellStyle4
{
    #region Fields

    private XlsBordersCollection m_borders;
    private XlsFill m_fill;
    private XlsFont m_font;
    private FormatReference m_styleExtension;

    #endregion

    #region Properties
    public XlsFill Fill
    {
        get { return m_fill; }
        set { m_fill = value; }
    }

    public XlsFont Font
    {
        get { return m_font; }
        set { m_font = value; }
    }

    public XlsBordersCollection Borders
    {
        get { return m_borders; }
        set { m_borders = value; }
    }

    public FormatReference StyleExtension
    {
        get { return m_styleExtension; }
        set { m_styleExtension = value; }
    }

    #endregion

    /// <summary>
    /// Fill, Font and Borders are each applied on their own when non-null, so a style with only a
    /// font changes only font values on the record. StyleExtension is never read here.
    /// </summary>
    internal void ApplyTo(CellFormat recordData)
    {
        if (Fill != null)
        {
            recordData.FillPattern = Fill.Pattern;
            // The fill's pattern colour goes into the record's back colour, and the fill's OColor
            // into the record's OColor.
            recordData.BackColorObject.SetColor(Fill.PatternColorObject, true);
            recordData.OColor.SetColor(Fill.OColor, true);

            // Both flags are set whenever a fill exists, whatever its pattern value.
            recordData.IsPatternFormatPresent = true;
            recordData.IsPatternStyleModified = true;
        }

        if (Font != null)
        {
            // An automatic font colour leaves the record's font colour as it was. Bold, italic,
            // strikethrough, script and underline are still copied.
            if (Font.KnownColor != ExcelColors.Automatic)
                recordData.FontColorObject.SetColor(Font.OColor, true);

            recordData.IsBold = Font.IsBold;
            recordData.IsItalic = Font.IsItalic;
            recordData.IsStrikeThrough = Font.IsStrikethrough;
            recordData.IsSubScript = Font.IsSubscript;
            recordData.IsSuperScript = Font.IsSuperscript;
            recordData.Underline = Font.Underline;
        }

        if (Borders != null)
        {
            // Each of the four edges is copied only when its entry is a BorderLine3. Any other
            // entry, and any line type other than these four edges, leaves the record's border
            // values unchanged.
            if (Borders[BordersLineType.EdgeBottom] is BorderLine3)
            {
                recordData.BottomBorderColorObject.SetColor(
                    ((BorderLine3)
                    Borders[BordersLineType.EdgeBottom]).Color, true);
                recordData.BottomBorderStyle =
                    ((BorderLine3)
                    Borders[BordersLineType.EdgeBottom]).Style;
            }
            if (Borders[BordersLineType.EdgeLeft] is BorderLine3)
            {
                recordData.LeftBorderColorObject.SetColor(
                    ((BorderLine3)
                    Borders[BordersLineType.EdgeLeft]).Color, true);
                recordData.LeftBorderStyle =
                    ((BorderLine3)
                    Borders[BordersLineType.EdgeLeft]).Style;
            }
            if (Borders[BordersLineType.EdgeRight] is BorderLine3)
            {
                recordData.RightBorderColorObject.SetColor(
                    ((BorderLine3)
                    Borders[BordersLineType.EdgeRight]).Color, true);
                recordData.RightBorderStyle =
                    ((BorderLine3)
                    Borders[BordersLineType.EdgeRight]).Style;
            }
            if (Borders[BordersLineType.EdgeTop] is BorderLine3)
            {
                recordData.TopBorderColorObject.SetColor(
                    ((BorderLine3)
                    Borders[BordersLineType.EdgeTop]).Color, true);
                recordData.TopBorderStyle =
                    ((BorderLine3)
                    Borders[BordersLineType.EdgeTop]).Style;
            }
        }
    }

    /// <summary>
    /// MemberwiseClone copies the object shallowly, and each of the four reference fields is then
    /// replaced by its own clone. All four must be non-null, since each is cloned without a check.
    /// Only the fill is cloned without the workbook.
    /// </summary>
    public CellStyle4 CopyForWorkbook(XlsWorkbook book)
    {
        CellStyle4 record = (CellStyle4) MemberwiseClone();

        record.m_borders = (XlsBordersCollection) m_borders.Clone(book);
        record.m_fill = m_fill.Clone();
        record.m_font = (XlsFont) m_font.Clone(book);
        record.m_styleExtension = (FormatReference) m_styleExtension.Clone(book);

        return record;
    }
}
