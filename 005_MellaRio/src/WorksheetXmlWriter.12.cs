/*
 * Serializes workbook parts into SpreadsheetML XML: the sheets list, defined names, fonts with
 * their colors, and custom number formats. Each Write method opens a container element, loops over
 * one of the workbook's collections held in aibg, and hands each item to a Prepare method that
 * writes one child element. The methods only write to the XmlWriter they are given. The caller
 * must position that writer inside the right parent element and close the document. Sheet ids are
 * generated on first write and stored back in the sheet's view options, so they stay the same
 * across writes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter
{
    #region WritingXML

    /// <summary>
    /// Writes tab sheets list
    /// </summary>
    /// <param name="writer">Opened XML writer</param>
    private void WriteTabSheets(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement("sheets");

        ITabSheets sheets = aibg.TabSheets;
               
        // Sheets whose ViewOptions is null are skipped entirely, so the number of sheet elements
        // can be lower than sheets.Count. Every tab sheet must be an XlsWorksheetBase, or the cast
        // throws InvalidCastException.
        for (int i = 0, count = sheets.Count; i < count; i++)
        {
            if (((XlsWorksheetBase)sheets[i]).ViewOptions != null)
            {
                PrepareSheetViewOptions(writer, sheets[i]);
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the sheet entry of a tab sheet
    /// </summary>
    /// <param name="writer">Xml writer</param>
    /// <param name="sheet">Tabsheet to write</param>
    private void PrepareSheetViewOptions(XmlWriter writer, ITabSheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        ChartDataHolder sheetViewOptions = ((XlsWorksheetBase)sheet).ViewOptions;

        // An id already stored on the view options is reused. Otherwise a new one is generated and
        // saved back, so the next write emits the same sheetId for this sheet.
        string sheetId = sheetViewOptions != null ? sheetViewOptions.GetSheetId() : null;

        if (sheetId == null)
        {
            sheetId = GenerateSheetId();

            if (sheetViewOptions != null)
                sheetViewOptions.SetSheetId(sheetId);
        }

        writer.WriteStartElement("sheet");
        writer.WriteAttributeString("name", sheet.Name);
        writer.WriteAttributeString("sheetId", sheetId);
        // The relationship id is written in the relationships namespace, so it links this sheet
        // entry to the sheet's part.
        writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", sheetViewOptions.GetRelationId());

        XLSXVisibility visibility = (XLSXVisibility)sheet.Visibility;

        // Visible sheets get no state attribute. Other visibility values write their enum name
        // converted by ToCamelCase.
        if (visibility != XLSXVisibility.Visible)
        {
            string state = visibility.ToString();
            state = ToCamelCase(state);
            writer.WriteAttributeString("state", state);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the address of a cell range (e.g. A1:A1)
    /// </summary>
    /// <param name="range">Cell range.</param>
    /// <returns>string</returns>
    private string ProcessExcelColumnRowInformation(MergeCellsRecord.CellRange2 range)
    {
        if(range==null)
            throw new ArgumentNullException("Input Arguments are Null");

        // Range bounds are zero-based and GetCellName takes one-based values. For example, Left 0,
        // Top 0, Right 2, Bottom 4 passes (1, 1) and (3, 5), and the two names are joined with a
        // colon.
        string firstAddress = CellAddressFormatter.GetCellName(range.Left() + 1, range.Top() + 1);
        string lastAddress = CellAddressFormatter.GetCellName(range.Right() + 1, range.Bottom() + 1);

        return firstAddress + ":" + lastAddress;
    }

    /// <summary>
    /// Writes a defined name.
    /// </summary>
    /// <param name="writer">Xml writer</param>
    /// <param name="range">Named Range to write</param>
    private void PrepareWriteDefinedName(XmlWriter writer, INamedRange range)
    {
        #region Argument Check

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (range == null)
            throw new ArgumentNullException("range");

        #endregion
      
        string value = null;

        // Find The Value
        XlsName name = (XlsName)range;
        // The value is the name's formula text as built by formulaUtil. When it is null or empty,
        // the method returns before opening any element, so no empty definedName is left in the
        // output.
        value = name.GetValue(this.formulaUtil);

        if (string.IsNullOrEmpty(value))
            return;

        writer.WriteStartElement("definedName");

        writer.WriteAttributeString("name", range.Name);

        //Local/Global
        if(range.IsLocal)
        {
            XlsWorksheet worksheet = name.Worksheet;
            // localSheetId is the zero-based position of the name's worksheet among all tab
            // sheets, matched by name. A name whose worksheet is not in TabSheets makes
            // GetWorksheetIndexByName throw.
            int localSheetID  = GetWorksheetIndexByName(worksheet);
           
            writer.WriteAttributeString("localSheetId", localSheetID.ToString());
        }

        // The hidden attribute is derived from the inverse of Visible, with false as the default
        // argument.
        SerializeAttribute(writer, "hidden", !range.Visible, false);

        if (!aibg.HasApostrophe && !IsAlphanumeric(value))
            value = value.Replace("'", "");

        // Any value beginning with #REF is replaced as a whole. For example, "#REF!$A$1" is
        // written as "#REF!".
        if (value.StartsWith("#REF"))
            value = "#REF!";

        writer.WriteString(value);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the index of worksheet
    /// </summary>
    /// <param name="sheet">worksheet to get the index</param>
    /// <returns>index of sheet; throws if the sheet is not found</returns>
    private int GetWorksheetIndexByName(XlsWorksheet sheet)
    {
        int index = -1;

        ITabSheets sheets = aibg.TabSheets;
        for (int i = 0; i < sheets.Count; i++)
        {   
            // Names are compared with ==, which is ordinal and case-sensitive. The first sheet
            // with a matching name wins.
            if (sheets[i].Name == sheet.Name)
            {
                index = i;
                break;
            }
        }

        if (index == -1)
            throw new ArgumentException("Worksheet not found");
    
        return index;
    }

    /// <summary>
    /// Returns true if the value holds a character that is neither a letter nor a digit
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private bool IsAlphanumeric(string value)
    {
        // The method returns true at the first character that is not a letter or digit. It returns
        // false for strings made only of letters and digits, and also for an empty string.
        foreach (Char ch in value.ToCharArray())
        {
            if (Char.IsLetterOrDigit(ch) == false)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Writes style fonts collection.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    private void WriteFonts(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
                   
        XlsFontsCollection fonts = aibg.InnerFonts;
        int fontsCount = fonts.Count;

        writer.WriteStartElement("fonts");
        // The count attribute always equals the number of font elements written, because the loop
        // writes every font in InnerFonts.
        writer.WriteAttributeString("count", fontsCount.ToString());

        for (int i = 0; i < fontsCount; i++)
        {
            IFont font = fonts[i];
            PrepareWriteFont(writer, font, "font");
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes font to the style fonts collection by the given XML writer.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="font">Font.</param>
    /// <param name="fontName">Font name.</param>
    private void PrepareWriteFont(XmlWriter writer, IFont font, string fontName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (font == null)
            throw new ArgumentNullException("font");

        // fontName is used as the element name. WriteFonts passes "font". The value "rPr" switches
        // the name child to rFont below, matching the run-properties form used for rich text.
        writer.WriteStartElement(fontName);

        if (font.IsBold)
            writer.WriteElementString("b", string.Empty);

        if (font.IsItalic)
            writer.WriteElementString("i", string.Empty);

        // The underline enum name is written with only its first character lower-cased, using the
        // rest as returned by RemoveFirstChar.
        if (font.Underline != FontUnderlineType.None)
        {
            writer.WriteStartElement("u");
            string strUnderline = font.Underline.ToString();
            strUnderline = char.ToLower(strUnderline[0]) + UtilityMethods.RemoveFirstChar(strUnderline);
            writer.WriteAttributeString("val", strUnderline);
            writer.WriteEndElement();
        }

        if(font.IsStrikethrough)
            writer.WriteElementString("strike", font.StrikethroughType);

        writer.WriteStartElement("sz");
        // XmlConvert formats the size culture-invariantly, so a decimal size such as 10.5 keeps a
        // dot as separator regardless of the current culture.
        writer.WriteAttributeString("val", XmlConvert.ToString(font.Size));
        writer.WriteEndElement();

        string elementName = "name";
        if (fontName == "rPr")
            elementName = "rFont";

        writer.WriteStartElement(elementName);
        writer.WriteAttributeString("val", font.FontName);
        writer.WriteEndElement();

        int charSet = ((XlsFont)font).CharSet;
        // The charset element is written only when CharSet differs from 1.
        if (charSet != 1)
        {
            writer.WriteStartElement("charset");
            writer.WriteAttributeString("val", charSet.ToString());
            writer.WriteEndElement();
        }

        if ((int)font.KnownColor != 32767) // 32767 means unsupported color index
            this.WriteColor(writer, "color", ((font as IInternalFont).Font).OColor);

        if (font.VerticalAlignment != FontSuperscriptSubscriptStyle.None)
        {
            writer.WriteStartElement("vertAlign");
            // The vertical alignment enum name is lower-cased with the invariant culture. For
            // example, a member named Superscript gives "superscript".
            writer.WriteAttributeString("val", font.VerticalAlignment.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        string strValue = ((XlsFont)font).Scheme;
        if (!string.IsNullOrEmpty(strValue))
        {
            writer.WriteStartElement("scheme");
            writer.WriteAttributeString("val", strValue.ToLower(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }   

    /// <summary>
    /// Writes the color to the style fonts collection by the given XML writer.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="elementName">Element name.</param>
    /// <param name="color">Color.</param>
    private void WriteColor(XmlWriter writer, string elementName, OColor color)
    {
        writer.WriteStartElement(elementName);

        // Only one of rgb, indexed or theme is written. A color type outside these three leaves
        // the element with no color attribute, and possibly only a tint.
        switch (color.ColorType)
        {
            case ColorType.RGB:
                // The "X" format writes uppercase hex with no padding. For example, a value of 255
                // gives "FF".
                writer.WriteAttributeString("rgb", color.Value.ToString("X"));
                break;

            case ColorType.Known:
                writer.WriteAttributeString("indexed", color.Value.ToString());
                break;

            case ColorType.Theme:
                writer.WriteAttributeString("theme", color.Value.ToString());
                break;
        }
        this.SerializeAttribute(writer, "tint", color.Tint, 0.0);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes number formats collection.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    private void WriteFormats(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // Only formats reported as used for the 2007 format are written. When none are used, the
        // method returns before opening numFmts, so no empty collection element appears.
        List<StringRecord7> formats = aibg.InnerFormats.GetUsedFormats(ExcelVersion.Version2007);
        int formatCount = formats.Count;

        if (formatCount == 0)
            return;

        writer.WriteStartElement("numFmts");
        writer.WriteAttributeString("count", formatCount.ToString());

        for (int i = 0; i < formatCount; i++)
        {
            PrepareWriteNumberFormat(writer, formats[i]);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes number format.
    ///         <numFmt numFmtId="180" formatCode="0.000_);[Red]\(0.000\)"/>
    /// </summary>
    /// <param name="writer">Xml writer</param>
    /// <param name="format">Number format.</param>
    private void PrepareWriteNumberFormat(XmlWriter writer, StringRecord7 format)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (format == null)
            throw new ArgumentNullException("format");

        writer.WriteStartElement("numFmt");
        // The record's Flags value serves as the numFmtId that cell styles refer to.
        writer.WriteAttributeString("numFmtId", format.Flags().ToString());

        string formatStr = format.Text();

        // The comparison is exact and case-sensitive. Only the text "Standard" becomes "General",
        // and any other code is written unchanged.
        if (formatStr.Equals("Standard"))
            formatStr = "General";

        writer.WriteAttributeString("formatCode", formatStr);
        writer.WriteEndElement();
    }
    #endregion
}
