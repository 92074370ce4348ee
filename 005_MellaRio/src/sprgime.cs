/*
 * Writes pieces of a spreadsheet workbook's XML through a caller-supplied XmlWriter: sheet
 * entries, defined names, the font table and custom number formats. Each writer method opens and
 * closes its own element, so the caller decides where in the document it lands. Fonts flow from
 * WriteFonts into WriteFont and then WriteColor2, and number formats flow from WriteNumberFormats
 * into WriteNumberFormat. WriteDefinedName relies on GetSheetIndex for local names and on
 * IsAlphanumericName to decide whether "=" is stripped. All of them read the shared workbook
 * field, and defined names also use formulaUtil.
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

internal partial class sprᶅ
{
    // Methods
    private void WriteSheet(XmlWriter writer, ITabSheet sheet)
    {
        sprᶄ part;
        string sheetId;
        XLSXVisibility visibility;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        // The sheet's part holds the relation id, so an id created here is kept for every later
        // write of the same sheet.
        part = ((XlsWorksheetBase)sheet).ᜠ;
        sheetId = part != null ? part.RelationType : null;
        if (sheetId == null)
        {
            // No id is stored yet, so a new one comes from ᜂ() and is saved back on the part when
            // there is one.
            sheetId = ᜂ();
            if (part != null)
            {
                part.RelationType = sheetId;
            }
        }
        writer.WriteStartElement("sheet");
        writer.WriteAttributeString("name", sheet.Name);
        writer.WriteAttributeString("sheetId", sheetId);
        // The third attribute carries the part's LocalPath, which links this sheet entry to its
        // part.
        writer.WriteAttributeString("r", "id", part.LocalPath);
        visibility = (XLSXVisibility)sheet.Visibility;
        // A visibility of 0 writes no state attribute; any other value writes its enum name passed
        // through ToCamelCase.
        if (visibility != 0)
        {
            string state = visibility.ToString();
            state = ToCamelCase(state);
            writer.WriteAttributeString("state", state);
        }
        writer.WriteEndElement();
    }

    private string GetRangeAddress(sprῼ.CellRange range)
    {
        string start;
        string end;
        if (range == null)
        {
            throw new ArgumentNullException("range");
        }
        // Each of the four range values is shifted up by one before being turned into an address,
        // so a value of 0 is passed as 1. The two addresses are then joined with a colon.
        start = CellAddressHelper.ᜂ(range.ᜅ() + 1, range.ᜂ() + 1);
        end = CellAddressHelper.ᜂ(range.ᜃ() + 1, range.ᜇ() + 1);
        return start + ":" + end;
    }

    private void WriteDefinedName(XmlWriter writer, INamedRange name)
    {
        string value;
        XlsName xlsName;
        XlsWorksheet worksheet;
        int sheetIndex;
        string sheetIndexText;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (name == null)
        {
            throw new ArgumentNullException("name");
        }

        // A name whose value is null or empty produces no definedName element at all.
        value = (name as XlsName).GetValue(formulaUtil);
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        writer.WriteStartElement("definedName");
        writer.WriteAttributeString("name", name.Name);

        if (name.IsLocal)
        {
            xlsName = name as XlsName;
            worksheet = xlsName.Worksheet;
            // localSheetId is the zero-based position of the owning sheet in TabSheets, as found
            // by GetSheetIndex.
            sheetIndex = GetSheetIndex(worksheet);
            sheetIndexText = sheetIndex.ToString();
            writer.WriteAttributeString("localSheetId", sheetIndexText);
        }
        WriteBoolAttribute(writer, "hidden", !name.Visible, false);

        // "=" is removed only when the workbook's HasApostrophe flag is false and
        // IsAlphanumericName returns true for the value.
        if (!workbook.HasApostrophe && !IsAlphanumericName(value))
        {
            value = value.Replace("=", "");
        }
        // Any value that starts with "!" is replaced outright by "Sheet1!".
        if (value.StartsWith("!"))
        {
            value = "Sheet1!";
        }
        writer.WriteString(value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Sheets are matched by name, and the first match wins. For example, if the owning sheet is
    /// third in TabSheets, the result is 2. If no sheet matches, an ArgumentException is thrown.
    /// </summary>
    private int GetSheetIndex(XlsWorksheet worksheet)
    {
        int index;
        ITabSheets sheets;
        int i;
        index = -1;
        sheets = workbook.TabSheets;
        for (i = 0; i < sheets.Count; i++)
        {
            if (sheets[i].Name == worksheet.Name)
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            throw new ArgumentException("Destination worksheet can't be empty");
        }
        return index;
    }

    /// <summary>
    /// Returns true as soon as any character is not a letter or digit. For example, "A1" gives
    /// false and "A 1" gives true; an empty string gives false.
    /// </summary>
    private bool IsAlphanumericName(string text)
    {
        char[] chars;
        int i;
        int length;
        chars = text.ToCharArray();
        for (i = 0, length = chars.Length; i < length; i = i + 1)
        {
            if (!char.IsLetterOrDigit(chars[i]))
            {
                return true;
            }
        }
        return false;
    }

    private void WriteFonts(XmlWriter writer)
    {
        XlsFontsCollection fonts;
        int count;
        int i;
        IFont font;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        fonts = workbook.InnerFonts;
        count = fonts.Count;
        writer.WriteStartElement("fonts");
        // The count attribute equals the number of font elements written below it.
        writer.WriteAttributeString("count", count.ToString());
        for (i = 0; i < count; i = i + 1)
        {
            font = fonts[i];
            WriteFont(writer, font, "font");
        }
        writer.WriteEndElement();
    }

    private void WriteFont(XmlWriter writer, IFont font, string elementName)
    {
        string scheme;
        FontUnderlineType underline;
        string underlineText;
        string nameElement;
        int charSet;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        // elementName lets the same method write both table fonts ("font") and run properties. Any
        // other element name makes the font name go out as rFont instead of name.
        writer.WriteStartElement(elementName);
        if (font.IsBold)
        {
            writer.WriteElementString("b", string.Empty);
        }
        if (font.IsItalic)
        {
            writer.WriteElementString("i", string.Empty);
        }
        underline = font.Underline;
        if (underline != 0)
        {
            writer.WriteStartElement("u");
            underlineText = underline.ToString();
            // The enum name's first character is lowercased and combined with UtilityMethods.ᜀ of
            // the same text.
            underlineText = char.ToLower(underlineText[0]) + UtilityMethods.ᜀ(underlineText);
            writer.WriteAttributeString("val", underlineText);
            writer.WriteEndElement();
        }
        if (font.IsStrikethrough)
        {
            writer.WriteElementString("strike", font.StrikethroughType);
        }
        writer.WriteStartElement("sz");
        // XmlConvert formats the size without culture, so 10.5 is written as "10.5" even under a
        // comma-decimal locale.
        writer.WriteAttributeString("val", System.Xml.XmlConvert.ToString(font.Size));
        writer.WriteEndElement();
        nameElement = "rFont";
        if (elementName == "font")
        {
            nameElement = "name";
        }
        writer.WriteStartElement(nameElement);
        writer.WriteAttributeString("val", font.FontName);
        writer.WriteEndElement();
        charSet = (font as XlsFont).CharSet;
        // A charset element is written only when the value differs from 1.
        if (charSet != 1)
        {
            writer.WriteStartElement("charset");
            writer.WriteAttributeString("val", charSet.ToString());
            writer.WriteEndElement();
        }
        if (font.KnownColor != ExcelColors.Automatic)
        {
            // Automatic colour writes no color element; any other colour is written from the
            // font's OColor.
            WriteColor2(writer, "color", (font as IInternalFont).Font.OColor);
        }
        if (font.VerticalAlignment != FontSuperSubscriptStyle.Normal)
        {
            writer.WriteStartElement("vertAlign");
            // The enum name is lowercased with the invariant culture, so the value does not depend
            // on the current locale.
            writer.WriteAttributeString("val", font.VerticalAlignment.ToString().ToLower(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
        scheme = (font as XlsFont).Scheme;
        if (!string.IsNullOrEmpty(scheme))
        {
            writer.WriteStartElement("scheme");
            writer.WriteAttributeString("val", scheme.ToLower(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteColor2(XmlWriter writer, string elementName, OColor color)
    {
        writer.WriteStartElement(elementName);
        // Only Known, RGB and Theme colours get an indexed, rgb or theme attribute; any other
        // ColorType leaves the element with tint at most.
        switch (color.ColorType)
        {
            case ColorType.Known:
                writer.WriteAttributeString("indexed", color.Value.ToString());
                break;
            case ColorType.RGB:
                // "X8" pads the value to eight uppercase hex digits, so 255 becomes "000000FF".
                writer.WriteAttributeString("rgb", color.Value.ToString("X8"));
                break;
            case ColorType.Theme:
                writer.WriteAttributeString("theme", color.Value.ToString());
                break;
        }
        WriteDoubleAttribute(writer, "tint", color.Tint, 0d);
        writer.WriteEndElement();
    }

    private void WriteNumberFormats(XmlWriter writer)
    {
        List<NumberFormat3> formats;
        int count;
        int i;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        // Only the formats returned for Version2007 are written.
        formats = workbook.InnerFormats.ᜀ(ExcelVersion.Version2007);
        count = formats.Count;
        // With no formats, the numFmts element is left out entirely instead of being written
        // empty.
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement("numFmts");
        writer.WriteAttributeString("count", count.ToString());
        for (i = 0; i < count; i = i + 1)
        {
            this.WriteNumberFormat(writer, formats[i]);
        }
        writer.WriteEndElement();
    }

    private void WriteNumberFormat(XmlWriter writer, NumberFormat3 format)
    {
        string formatCode;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        writer.WriteStartElement("numFmt");
        writer.WriteAttributeString("numFmtId", format.ᜀ().ToString());
        formatCode = format.ᜁ();
        // A bare "@" text format is written as "@_ " instead.
        if (formatCode.Equals("@"))
        {
            formatCode = "@_ ";
        }
        writer.WriteAttributeString("formatCode", formatCode);
        writer.WriteEndElement();
    }
}
