/*
 * Writes parts of a workbook as XML through an XmlWriter: one sheet entry, defined names, the font
 * list and the number format list, with each element and attribute name taken from
 * RecordTableEnumerator.b. The list writers loop over workbook collections and hand each item to a
 * single-item writer (WriteFonts to WriteFont, WriteNumberFormats to WriteNumberFormat), and
 * WriteFont calls WriteColor2 for its colour. WriteSheet may generate a sheet id and store it back
 * on the sheet's data holder, so later writes of that sheet reuse the same id. WriteDefinedName
 * uses FindSheetIndex to turn a local name's worksheet into its position in the tab sheet list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SaveUtils
{
    /// <summary>
    /// Colour value compared with font.KnownColor in WriteFont; a font whose colour equals it gets
    /// no colour element.
    /// </summary>
    private const int AutomaticFontColor = 0x7FFF;

    /// <summary>
    /// Emits one empty element per sheet, holding the sheet name, its id and the data holder's
    /// target name, plus visibility only when the sheet is not visible.
    /// </summary>
    private void WriteSheet(XmlWriter writer, ITabSheet tabsheet)
    {
        WorksheetDataHolder dataHolder = null;
        string tabName = null;
        XLSXVisibility visibility = XLSXVisibility.Visible;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ᜊ", 9));
        }

        if (tabsheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ᜋ", 9));
        }

        // The cast throws InvalidCastException if the sheet does not derive from XlsWorksheetBase.
        dataHolder = ((XlsWorksheetBase)tabsheet).DataHolder;
        tabName = dataHolder != null ? dataHolder.ContentType : null;
        // With no stored id, a new one is generated and written back to the data holder, so a
        // repeat call for this sheet emits the same id and does not create another.
        if (tabName == null)
        {
            tabName = this.GenerateSheetId();
            if (dataHolder != null)
            {
                dataHolder.ContentType = tabName;
            }
        }

        writer.WriteStartElement(RecordTableEnumerator.b("ᜌ", 9));
        // Attribute order is sheet name, then id, then the two-part attribute that carries the
        // target name.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), tabsheet.Name);

        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), tabName);
        
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), dataHolder.TargetName);

        visibility = (XLSXVisibility)tabsheet.Visibility;
        // The default visible state writes no attribute, so a visible sheet's element carries only
        // its name, id and target.
        if (visibility != XLSXVisibility.Visible)
        {
            string value = visibility.ToString();
            value = FormatVisibility(value);
            writer.WriteAttributeString(RecordTableEnumerator.b("ᜎ", 9), value);
        }
        writer.WriteEndElement();
    }   

    /// <summary>
    /// Parses to string this RangeEx object.
    /// </summary>
    private string FormatCellRange(NameRecordParser.RangeEx rangeEx)
    {
        if (rangeEx == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ᜏ", 6));
        }

        string getStringA1FirstPart = CellAddress.GetCellName(rangeEx.GetFirstRow() + 1, rangeEx.GetFirstColumn() + 1);
        string getStringA1LastPart = CellAddress.GetCellName(rangeEx.GetLastRow() + 1, rangeEx.GetLastColumn() + 1);

        return getStringA1FirstPart + RecordTableEnumerator.b("ᜐ", 6) + getStringA1LastPart;
    }

    /// <summary>
    /// Save defined name to xml.
    /// </summary>
    private void WriteDefinedName(XmlWriter writer, INamedRange name)
    {
        string localExtRefFormulaValue = null;
        XlsName tname;
        XlsWorksheet worksheet;
        int index;
        string stindex;
        int nfff = 7;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ᜑ", nfff));
        }

        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", nfff));
        }

        localExtRefFormulaValue = ((XlsName)name).GetValue(formulaUtil);
        if (string.IsNullOrEmpty(localExtRefFormulaValue))
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("ᜒ", nfff));
        writer.WriteAttributeString(RecordTableEnumerator.b("", nfff), name.Name);
        // Only sheet-scoped names get the sheet index attribute; workbook-scoped names omit it.
        if (name.IsLocal)
        {
            tname = (XlsName)name;
            worksheet = tname.Worksheet;
            index = FindSheetIndex(worksheet);
            stindex = index.ToString();
            writer.WriteAttributeString(RecordTableEnumerator.b("ᜓ", nfff), stindex);
        }
        // Hidden is written as the inverse of Visible, with false passed as the default value.
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", nfff), !name.Visible, false);

        // IsAlphanumeric returns true when the value holds any character that is not a letter or
        // digit, so the removal below runs only when the workbook has no apostrophe flag and the
        // value has such a character.
        if (!workbook.HasApostrophe && !IsAlphanumeric(localExtRefFormulaValue))
        {
            localExtRefFormulaValue = localExtRefFormulaValue.Replace(RecordTableEnumerator.b("", nfff), "");
        }
        // A value starting with this prefix is replaced entirely by a fixed string, not just
        // trimmed.
        if (localExtRefFormulaValue.StartsWith(RecordTableEnumerator.b("", nfff)))
        {
            localExtRefFormulaValue = RecordTableEnumerator.b("", nfff);
        }
        writer.WriteString(localExtRefFormulaValue);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Get the index of specified worksheet.
    /// </summary>
    private int FindSheetIndex(XlsWorksheet worksheet)
    {
        int result = -1;
        ITabSheets tabsheets = workbook.TabSheets;
        for (int i = 0; i < tabsheets.Count; i++)
        {
            if (tabsheets[i].Name == worksheet.Name)
            {
                result = i;
                break;
            }
        }
        // No match throws ArgumentException, so a local name whose worksheet is absent from the
        // tab sheet list stops the write.
        if (result == -1)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 6));
        }
        return result;
    }

    /// <summary>
    /// Checks whether the string contains a character that is not a letter or digit.
    /// </summary>
    private bool IsAlphanumeric(string str)
    {
        char[] chars = str.ToCharArray();
        int aaa = chars.Length;
        for (int index = 0; index < aaa; index++)
        {
            if (!char.IsLetterOrDigit(chars[index]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Save font record.
    /// </summary>
    /// <param name="writer">
    /// Xml writer.
    /// </param>
    private void WriteFonts(XmlWriter writer)
    {
        XlsFontsCollection fonts = null;
        int fontsCount = 0;
        int count2 = 0;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ᜓ", 4));
        }

        fonts = workbook.InnerFonts;
        fontsCount = fonts.Count;
        writer.WriteStartElement(RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), fontsCount.ToString());
        for (count2 = 0; count2 < fontsCount; count2++)
        {
            IFont font = fonts[count2];
            this.WriteFont(writer, font, RecordTableEnumerator.b("", 4));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one font element under the given element name; optional children appear only when
    /// they differ from a default (bold, italic, underline, strikethrough, charset, colour,
    /// vertical alignment, scheme), while size and font name are always written.
    /// </summary>
    private void WriteFont(XmlWriter writer, IFont font, string elementName)
    {
        FontUnderlineType underline;
        string fontNameTag;
        int charSet;
        string scheme;
        string underlineName;
        int key = 10;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (font == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(elementName);
        if (font.IsBold)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", key), string.Empty);
        }
        if (font.IsItalic)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", key), string.Empty);
        }

        underline = font.Underline;
        if (underline != FontUnderlineType.None)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            underlineName = underline.ToString();
            // Lowercases only the first letter of the enum name, so a name such as
            // SingleAccounting would become singleAccounting; this needs a non-empty name.
            underlineName = string.Concat(char.ToLower(underlineName[0]), UtilityMethods.SkipFirstChar(underlineName));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), underlineName);
            writer.WriteEndElement();
        }

        if (font.IsStrikethrough)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", key), font.StrikethroughType);
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), XmlConvert.ToString(font.Size));
        writer.WriteEndElement();

        fontNameTag = RecordTableEnumerator.b("", key);
        // The tag that carries the font name depends on the element name the caller passed, so the
        // same routine serves more than one font context.
        if (elementName == RecordTableEnumerator.b("", key))
        {
            fontNameTag = RecordTableEnumerator.b("", key);
        }
        writer.WriteStartElement(fontNameTag);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), font.FontName);
        writer.WriteEndElement();

        charSet = ((XlsFont)font).CharSet;
        // A charset of 1 is left out; any other value is written as its decimal string.
        if (charSet != 1)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), charSet.ToString());
            writer.WriteEndElement();
        }

        if ((int)font.KnownColor != AutomaticFontColor)
        {
            // Takes the colour from the inner font's OColor rather than from KnownColor, and
            // assumes the font implements IInternalFont.
            this.WriteColor2(writer, RecordTableEnumerator.b("", key), (font as IInternalFont).Font.OColor);
        }

        if (font.VerticalAlignment != FontVertialAlignmentType.None)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), font.VerticalAlignment.ToString().ToLower(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        scheme = ((XlsFont)font).Scheme;
        if (!string.IsNullOrEmpty(scheme))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), scheme.ToLower(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Picks the attribute and number formatting by colour type: known and theme colours write the
    /// plain decimal value, RGB uses a format string, and any other type writes no value attribute
    /// but still reaches the tint.
    /// </summary>
    private void WriteColor2(XmlWriter writer, string elementName, OColor color)
    {
        int key = 9;
        writer.WriteStartElement(elementName);
        switch (color.ColorType)
        {
            case ColorType.Known:
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), color.Value.ToString());
                break;
            case ColorType.RGB:
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), color.Value.ToString(RecordTableEnumerator.b("", key)));
                break;
            case ColorType.Theme:
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), color.Value.ToString());
                break;
        }
        // Tint is passed with 0 as its default value.
        WriteDoubleAttribute(writer, RecordTableEnumerator.b("", key), color.Tint, 0d);
        writer.WriteEndElement();
    }

    private void WriteNumberFormats(XmlWriter writer)
    {
        List<BiffRecord1054> formats;
        int count;
        int key = 5;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        // Only formats the collection reports as used for the 2007 version are written, and an
        // empty result leaves out the whole container element.
        formats = workbook.InnerFormats.GetUsedFormats(ExcelVersion.Version2007);
        count = formats.Count;
        if (count == 0)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), count.ToString());
        for (int i = 0; i < count; i++)
        {
            this.WriteNumberFormat(writer, formats[i]);
        }
        writer.WriteEndElement();
    }

    private void WriteNumberFormat(XmlWriter writer, BiffRecord1054 format)
    {
        string formatString;
        int key = 15;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), format.GetIndex().ToString());
        formatString = format.GetFormatString();
        // One exact format string is swapped for another before writing; all others are written
        // unchanged with the format's index as the id attribute.
        if (formatString.Equals(RecordTableEnumerator.b("", key)))
        {
            formatString = RecordTableEnumerator.b("", key);
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), formatString);
        writer.WriteEndElement();
    }
}
