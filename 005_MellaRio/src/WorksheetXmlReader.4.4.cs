/*
 * Reads style elements from worksheet XML into a CellFormat4, covering fonts, pattern fills,
 * number format strings, protection flags and borders. Each reader checks its arguments and
 * returns early when the element has no attributes. It then reads optional attributes with
 * MoveToAttribute and returns the reader to the element with MoveToElement, so the caller can keep
 * walking the document. Several readers finish by clearing their include flag on the format when
 * its fill pattern is None. ReadBorders walks the child elements and hands matching ones to
 * ReadBorder.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Utilities;
using MellaRio.Core.Spreadsheet.Charts.Formatting;
using MellaRio.Core;
using MellaRio.Core.Interfaces;

internal partial class WorksheetXmlReader : XlsObject
{
    #region contents
    /// <summary>
    /// read Font element.
    /// </summary>
    /// <param name="reader">reader object for read xml.</param>
    /// <param name="format">cell format object.</param>
    private void ReadFont(XmlReader reader, CellFormat4 format)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        if (format == null)
            throw new ArgumentNullException("");
        // With no attributes there is nothing to read, so no font is created and the format is
        // left unchanged.
        if (reader.AttributeCount == 0)
            return;

        // The font is built against the workbook's font collection but is not added to it until
        // the attributes have been applied.
        IFont font = new XlsFont(ReservedHandle, format.GetWorkbook().InnerFonts);

        if (reader.MoveToAttribute("", ""))
            font.IsBold = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute("", ""))
            font.Color = ParseColor(reader.Value);

        if (reader.MoveToAttribute("", ""))
            font.FontName = reader.Value;
        else
            font.FontName = "";

        if (reader.MoveToAttribute("", ""))
            font.IsItalic = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute("", ""))
            ((XlsFont)font).MacOSOutlineFont = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute("", ""))
            ((XlsFont)font).MacOSShadow = XmlConvert.ToBoolean(reader.Value);

        // The size is parsed as a double and then truncated toward zero, so "10.5" becomes 10.
        if (reader.MoveToAttribute("", ""))
            font.Size = (int)XmlConvert.ToDouble(reader.Value);

        if (reader.MoveToAttribute("", ""))
            font.IsStrikethrough = XmlConvert.ToBoolean(reader.Value);

        // Enum.Parse is called case-insensitively, so "single" and "Single" give the same value,
        // and a name that matches no member throws ArgumentException.
        if (reader.MoveToAttribute("", ""))
            font.Underline = (FontUnderlineType)FontUnderlineType.Parse(typeof(FontUnderlineType), reader.Value, true);

        // ApplyFontVertAlign returns a font that replaces the local reference, so the result, not
        // the original, is stored below.
        if (reader.MoveToAttribute("", ""))
            font = ApplyFontVertAlign(font, reader.Value);

        // A nonzero extended format index adds the font to the collection and takes the index of
        // the font that Add returns. Index zero instead copies the parsed values over the
        // workbook's font at position 0.
        if (format.GetExtendedFormatIndex() != 0)
        {
            font = format.GetWorkbook().InnerFonts.Add(font);
            format.SetFormatIndex(((IInternalFont)font).Index);
        }
        else
        {
            XlsFont fontImplicit = (XlsFont)font;
            fontImplicit.CopyTo((XlsFont)format.GetWorkbook().InnerFonts[0]);
            format.SetFormatIndex(((IInternalFont)format.GetWorkbook().InnerFonts[0]).Index);
        }

        // Returns the reader from the last attribute to the element, so that the caller's next
        // Read or Skip moves on from the element itself.
        reader.MoveToElement();
        if (format.GetFillPattern() == ExcelPatternType.None)
            format.SetIncludeFont(false);
    }

    private void ReadPatternFill(XmlReader reader, CellFormat4 format)
    {
        if (reader == null)
            throw new ArgumentNullException("patternFill");
        if (format == null)
            throw new ArgumentNullException("patternFill");
        if (reader.AttributeCount == 0)
            return;

        if (reader.MoveToAttribute("", ""))
            format.SetPatternKnownColor(ParseColor(reader.Value));

        if (reader.MoveToAttribute("", ""))
            format.SetBackgroundKnownColor(ParseColor(reader.Value));

        // The position of the name in PatternNames is cast directly to the pattern value, so a
        // name missing from the array gives -1.
        if (reader.MoveToAttribute("", ""))
            format.SetFillPattern((ExcelPatternType)Array.IndexOf<string>(SheetCellKey.PatternNames, reader.Value));

        reader.MoveToElement();
        if (format.GetFillPattern() == ExcelPatternType.None)
            format.SetIncludePatterns(false);
    }

    private void ReadAliasedValue(XmlReader reader, CellFormat4 format)
    {
        if (reader == null)
            throw new ArgumentNullException("numFmt");
        if (format == null)
            throw new ArgumentNullException("numFmt");

        // The format string is cleared first, so an element without attributes leaves it empty.
        format.SetFormatString("");
        if (reader.AttributeCount == 0)
            return;

        if (reader.MoveToAttribute("", ""))
        {
            string value = reader.Value;
            // A value found as a key in AliasMap is replaced by its mapped string; any other value
            // is stored as written.
            if (AliasMap.ContainsKey(value))
                value = AliasMap[value];
            format.SetFormatString(value);
        }

        if (format.GetFillPattern() == ExcelPatternType.None)
            format.SetIncludeNumberFormat(false);
        reader.MoveToElement();
    }

    private void ReadBooleanFlags(XmlReader reader, CellFormat4 format)
    {
        if (reader == null)
            throw new ArgumentNullException("sheetProtection");
        if (format == null)
            throw new ArgumentNullException("sheetProtection");
        if (reader.AttributeCount == 0)
            return;

        // Protection is marked as included before its attributes are read, and may be cleared
        // again at the end.
        format.SetIncludeProtection(true);

        if (reader.MoveToAttribute("", ""))
            format.SetFormulaHidden(XmlConvert.ToBoolean(reader.Value));

        if (reader.MoveToAttribute("", ""))
            format.SetLocked(XmlConvert.ToBoolean(reader.Value));

        reader.MoveToElement();
        if (format.GetFillPattern() == ExcelPatternType.None)
            format.SetIncludeProtection(false);
    }

    private void ReadBorders(XmlReader reader, CellFormat4 format)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        if (format == null)
            throw new ArgumentNullException("");
        // A self-closed element has no children and no end tag, so the loop below must not run for
        // it.
        if (reader.IsEmptyElement)
            return;

        // Read moves onto the first child, and Skip passes each child whether or not it was
        // handled, until the parent's end element is reached.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "fills" && reader.NamespaceURI == "")
                ReadBorder(reader, format);
            reader.Skip();
        }

        if (format.GetFillPattern() == ExcelPatternType.None)
            format.SetIncludeBorder(false);
    }

    private void ReadBorder(XmlReader reader, CellFormat4 format)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        if (format == null)
            throw new ArgumentNullException("");
        if (reader.AttributeCount == 0)
            return;

        format.SetIncludeBorder(true);
        // The value of this attribute is looked up in BorderNames, and the index found selects the
        // border to fill.
        reader.MoveToAttribute("", "");
        string borderName = reader.Value;
        string lineStyle = "";
        string lineWeight = "";
        int index = Array.IndexOf<string>(SheetCellKey.BorderNames, borderName);
        IBorder border = format.GetBorders()[(BordersLineType)index];

        if (reader.MoveToAttribute("", ""))
            border.Color = ParseColor(reader.Value);

        if (reader.MoveToAttribute("", ""))
            lineStyle = reader.Value;

        if (reader.MoveToAttribute("", ""))
            lineWeight = reader.Value;

        // Style and weight are combined into one line style, and each falls back to an empty
        // string when its attribute is absent.
        border.LineStyle = ParseLineStyle(lineStyle, lineWeight);
        reader.MoveToElement();
    }
    #endregion
}
