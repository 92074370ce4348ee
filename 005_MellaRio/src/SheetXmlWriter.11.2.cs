/*
 * Writes parts of the workbook's spreadsheet XML through an XmlWriter: the sheets list, defined
 * names, the fonts list and an xfs list of format entries. WriteSheets walks aido.TabSheets and
 * passes each tab whose bra context is set to WriteTabInfo, which takes a sheet id from that
 * context or makes one with GetUniqueRelationsId and stores it back. WriteName, WriteFonts and
 * WriteNumberFormats read their data from aido and hand each item to a per-item writer (WriteFont,
 * WriteExtendedFormat). WriteFont also serves run properties when called with the tag "rPr". Each
 * writer opens and closes its own elements at the writer's current position.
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

internal partial class SheetXmlWriter
{
    #region Methods

    #region Private methods

    #region methods which write markup

    #region TabSheet section

    private void WriteSheets(XmlWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        // Tabs whose bra context is null are skipped, so the sheets element can hold fewer entries
        // than tabs.Count.
        ITabSheets tabs = aido.TabSheets;
        int i = 0;
        int len = tabs.Count;

        writer.WriteStartElement("sheets");

        while (i < len)
        {
            // The cast throws InvalidCastException for any tab that is not an XlsWorksheetBase.
            if (((XlsWorksheetBase)tabs[i]).bra != null)
            {
                WriteTabInfo(writer, tabs[i]);
            }

            i++;
        }

        writer.WriteEndElement();

    }

    private void WriteTabInfo(XmlWriter writer, ITabSheet tab)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (tab == null)
        {
            throw new ArgumentNullException("tab");
        }

        // The id attribute below reads sheetInfo without a null check, so callers must pass only
        // tabs whose context is set, as WriteSheets does.
        WriteContext sheetInfo = ((XlsWorksheetBase)tab).bra;
        MellaRio.XLSXVisibility visibility;
        string sheetId = null;

        if (sheetInfo != null)
        {
            sheetId = sheetInfo.uor();
        }

        // When the context yields no id, a new one from GetUniqueRelationsId is used and handed
        // back through uos if a context exists.
        if (sheetId == null)
        {
            sheetId = GetUniqueRelationsId();
            if (sheetInfo != null)
            {
                sheetInfo.uos(sheetId);
            }
        }

        writer.WriteStartElement("sheet");
        writer.WriteAttributeString("name", tab.Name);
        writer.WriteAttributeString("sheetId", sheetId);
        writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", sheetInfo.uop());
        visibility = (MellaRio.XLSXVisibility)tab.Visibility;
        // The state attribute is written only for non-visible tabs, using the enum name run
        // through ToCamelCase.
        if (visibility != MellaRio.XLSXVisibility.Visible)
        {
            String visibStr = visibility.ToString();
            visibStr = ToCamelCase(visibStr);
            writer.WriteAttributeString("state", visibStr);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Adds one to each of the four values read from r and formats the start and end pairs with
    /// CellAddressFormatter.iw. For example, values 0, 0, 2, 3 give iw(1, 1) + ":" + iw(3, 4).
    /// </summary>
    private string GetHashValue(RangeHelper2.CellRange2 r)
    {
        if (r == null)
        {
            throw new ArgumentNullException("r");
        }

        int iRow = r.avkj() + 1;
        int iCol = r.avkg() + 1;

        string start = CellAddressFormatter.iw(iRow, iCol);

        iRow = r.avkk() + 1;
        iCol = r.avkh() + 1;

        string end = CellAddressFormatter.iw(iRow, iCol);

        return start + ":" + end;
    }

    #endregion

    #region Names section

    private void WriteName(XmlWriter writer, MellaRio.Core.INamedRange name)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (name == null)
        {
            throw new ArgumentNullException("name");
        }

        String value = null;
        XlsName workbookName;
        XlsWorksheet sheet;
        int index;
        string indexStr;

        value = ((XlsName)name).GetValue(aidp);
        // A name whose value is null or empty produces no definedName element at all.
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        writer.WriteStartElement("definedName");
        writer.WriteAttributeString("name", name.Name);

        if (name.IsLocal)
        {
            workbookName = (XlsName)name;
            sheet = workbookName.Worksheet;
            // The index counts every tab in TabSheets, including tabs that WriteSheets skips, so
            // it is a position in the full tab list.
            index = GetWorksheetIndex(sheet);
            indexStr = index.ToString();
            writer.WriteAttributeString("localSheetId", indexStr);
        }

        WriteNameFlags(writer, null, !name.Visible, false);

        // IsAlphanumeric returns true when any character is not a letter or digit, and then every
        // '=' is removed, not only a leading one. Any value that starts with '=' contains such a
        // character, so without HasApostrophe "=Sheet1!A1" becomes "Sheet1!A1".
        if (!aido.HasApostrophe && !IsAlphanumeric(value))
        {
            value = value.Replace("=", "");
        }

        // A leading '=' can only survive the step above when HasApostrophe is set, and then the
        // element text is written empty.
        if (value.StartsWith("="))
        {
            value = string.Empty;
        }

        writer.WriteString(value);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the index of the tab sheet that has the name of the given worksheet
    /// </summary>
    private int GetWorksheetIndex(XlsWorksheet sheet)
    {
        ITabSheets sheets;
        int index, len;

        index = -1;
        sheets = aido.TabSheets;
        len = sheets.Count;

        for (int i = 0; i < len; i++)
        {
            if (sheets[i].Name == sheet.Name)
            {
                index = i;
                break;
            }
        }

        if (index == -1)
        {
            throw new ArgumentException("");
        }

        return index;
    }

    /// <summary>
    /// Checks whether the value contains a character that is not a letter or digit
    /// </summary>
    private bool IsAlphanumeric(string value)
    {
        char[] arr = value.ToCharArray();
        int i = 0;
        int len = arr.Length;

        while (i < len)
        {
            if (!char.IsLetterOrDigit(arr[i]))
            {
                return true;
            }
            i++;
        }

        return false;
    }

    #endregion

    #region Font section

    private void WriteFonts(XmlWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection coll;
        int count;
        int i;
        MellaRio.Core.IFont font;

        coll = aido.InnerFonts;
        count = coll.Count;
        writer.WriteStartElement("fonts");
        // The count attribute equals InnerFonts.Count, and every font in the collection is written
        // in order as a "font" element.
        writer.WriteAttributeString("count", count.ToString());

        i = 0;
        while (i < count)
        {
            font = coll[i];
            WriteFont(writer, font, "font");
            i++;
        }

        writer.WriteEndElement();
    }

    private void WriteFont(XmlWriter writer, MellaRio.Core.IFont font, string tagName)
    {
        FontUnderlineType underline;
        string s;
        int charSet;
        string scheme;
        string nameTag;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (font == null)
        {
            throw new ArgumentNullException("font");
        }

        writer.WriteStartElement(tagName);

        if (font.IsBold)
        {
            writer.WriteElementString("b", string.Empty);
        }

        if (font.IsItalic)
        {
            writer.WriteElementString("i", string.Empty);
        }

        underline = font.Underline;
        if (underline != FontUnderlineType.None)
        {
            writer.WriteStartElement("u");
            s = underline.ToString();
            // The underline enum name is written with its first character lowercased, followed by
            // the result of UtilityMethods.bxb.
            s = char.ToLower(s[0]) + UtilityMethods.bxb(s);
            writer.WriteAttributeString("val", s);
            writer.WriteEndElement();
        }

        if (font.IsStrikethrough)
        {
            writer.WriteElementString("strike", font.StrikethroughType);
        }

        writer.WriteStartElement("sz");
        // XmlConvert formats the size culture-invariantly, so 10.5 is written as "10.5" regardless
        // of the current locale.
        writer.WriteAttributeString("val", XmlConvert.ToString(font.Size));
        writer.WriteEndElement();

        nameTag = "name";
        // Rich-text run properties ("rPr") name the font element rFont, and all other tags use
        // name.
        if (tagName == "rPr")
        {
            nameTag = "rFont";
        }

        writer.WriteStartElement(nameTag);
        writer.WriteAttributeString("val", font.FontName);
        writer.WriteEndElement();

        charSet = ((XlsFont)font).CharSet;
        // A charset of 1 is left out, and any other value is written as an integer.
        if (charSet != 1)
        {
            writer.WriteStartElement("charset");
            writer.WriteAttributeString("val", charSet.ToString());
            writer.WriteEndElement();
        }

        if (font.KnownColor != MellaRio.ExcelColors.Automatic)
        {
            // If the font does not implement IInternalFont, the as-cast yields null and this line
            // throws NullReferenceException.
            WriteFontColor(writer, "color", (font as IInternalFont).Font.OColor);
        }

        if (font.VerticalAlignment != FontVerticalAlignmentType.Baseline)
        {
            writer.WriteStartElement("vertAlign");
            // Lowercasing uses the invariant culture, so locale casing rules such as the Turkish
            // dotted i cannot change the enum name.
            writer.WriteAttributeString("val", font.VerticalAlignment.ToString().ToLower(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        scheme = ((XlsFont)font).Scheme;
        if (string.IsNullOrEmpty(scheme) == false)
        {
            writer.WriteStartElement("scheme");
            writer.WriteAttributeString("val", scheme.ToLower(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    private void WriteFontColor(XmlWriter writer, string tagName, MellaRio.OColor color)
    {
        ColorType type;
        int value;

        writer.WriteStartElement(tagName);

        type = color.ColorType;

        switch (type)
        {
            case ColorType.RGB:
                // "X8" gives eight uppercase hex digits padded with zeros, for example 0xFF0000FF
                // becomes "FF0000FF".
                writer.WriteAttributeString("rgb", color.Value.ToString("X8"));
                break;

            case MellaRio.ColorType.Known:
                value = color.Value;
                writer.WriteAttributeString("indexed", value.ToString());
                break;

            case MellaRio.ColorType.Theme:
                value = color.Value;
                writer.WriteAttributeString("theme", value.ToString());
                break;
        }

        WriteAttributeDouble(writer, "tint", color.Tint, 0.0);

        writer.WriteEndElement();
    }

    #endregion

    #region Serialize styles

    private void WriteNumberFormats(XmlWriter writer)
    {
        List<NumberFormatEntry> xffs;
        int i;
        int count;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        xffs = aido.InnerFormats.auma(ExcelVersion.Version2007);
        count = xffs.Count;

        // An empty list writes nothing, not even an empty xfs element.
        if (count == 0)
        {
            return;
        }

        writer.WriteStartElement("xfs");
        writer.WriteAttributeString("count", count.ToString());

        i = 0;
        while (i < count)
        {
            WriteExtendedFormat(writer, xffs[i]);
            i++;
        }

        writer.WriteEndElement();
    }
    private void WriteExtendedFormat(XmlWriter writer, NumberFormatEntry xf)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (xf == null)
        {
            throw new ArgumentNullException("xf");
        }

        writer.WriteStartElement("xf");
        writer.WriteAttributeString("numFmtId", xf.avkx().ToString());
        // When avky returns exactly "xf", the xfId attribute is written as an empty string. A null
        // result would throw NullReferenceException at Equals.
        string tag = xf.avky();
        if (tag.Equals("xf"))
            tag = "";
        writer.WriteAttributeString("xfId", tag);

        writer.WriteEndElement();
    }

    #endregion

    #endregion

    #endregion

    #endregion

}
