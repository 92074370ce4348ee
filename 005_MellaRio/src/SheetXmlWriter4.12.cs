/*
 * Writes workbook parts as XML through a caller-supplied XmlWriter: one sheet entry, named ranges,
 * the font list with each font's properties and color, and the number-format list. Every element
 * and attribute name comes from RecordTableEnumerator.b lookups, so the code here sets only the
 * order of output and when each part is written. WriteFonts calls WriteFont once per font, and
 * WriteFont calls WriteColor for any font whose color is not automatic. WriteNumberFormats calls
 * WriteNumberFormat per entry, and WriteDefinedName relies on GetSheetIndex and IsAlphanumeric.
 * The methods share the workbook and formulaUtil fields and hold no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core;
using spr = MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Constants;
using MellaRio.Charts;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.HybridShapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet.AutoFilters;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.Shapes.Forms;
using MellaRio.Core.Exceptions;
using MellaRio.Core.Spreadsheet.Formatting.MetroColor;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.RichText;

internal partial class SheetXmlWriter4
{
    /// <summary>
    /// The writer is checked before the sheet, and the sheet must be an XlsWorksheetBase or the
    /// cast throws. The relation id is reused from the sheet's data holder when it has one.
    /// Otherwise a new id is generated and stored back on the holder, so later writes of the same
    /// sheet get the same id.
    /// </summary>
    private void WriteSheetEntry(XmlWriter writer, MellaRio.Core.ITabSheet sheet)
    {
        WorksheetDataHolder dataHolder;
        string relationId;
        MellaRio.XLSXVisibility visibility;

        if (writer == null) throw new System.ArgumentNullException("writer");
        if (sheet != null)
        {
            dataHolder = ((MellaRio.Core.Spreadsheet.XlsWorksheetBase)sheet).bom;
            relationId = dataHolder != null ? dataHolder.uxz() : null;
            // Reached both when the holder returns no id and when there is no holder; in the
            // second case the new id is used once and kept nowhere.
            if (relationId == null)
            {
                relationId = GenerateRelationId();
                if (dataHolder != null)
                {
                    dataHolder.uya(relationId);
                }
            }
        }
        else throw new System.ArgumentNullException("sheet");
        writer.WriteStartElement(RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), sheet.Name);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), relationId);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), dataHolder.uxx());
        visibility = (MellaRio.XLSXVisibility)sheet.Visibility;
        // Visibility 0 writes no attribute; any other value writes its enum member name after
        // ToCamelCase.
        if (visibility != 0)
        {
            string visibilityName = visibility.ToString();
            visibilityName = ToCamelCase(visibilityName);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), visibilityName);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Row and column indexes are stored zero-based, and CellReference.kp is given them one-based.
    /// For example, first column 0 and row 0 become kp(1, 1), and the two cell strings are joined
    /// by a looked-up separator.
    /// </summary>
    private string GetRangeAddress(MergeCellsRecord.CellRange2 range)
    {
        if (range == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        else
        {
            string firstCell = CellReference.kp(range.GetFirstCol() + 1, range.GetFirstRow() + 1);
            string lastCell = CellReference.kp(range.GetLastCol() + 1, range.GetLastRow() + 1);
            return (firstCell + RecordTableEnumerator.b("", 13) + lastCell);
        }
    }

    /// <summary>
    /// The value is computed through formulaUtil before anything is written, so a null or empty
    /// value produces no element at all. The item must be an XlsName for the cast to succeed.
    /// </summary>
    private void WriteDefinedName(XmlWriter writer, MellaRio.Core.INamedRange item)
    {
        string value;
        MellaRio.Core.Spreadsheet.XlsName name;
        MellaRio.Core.Spreadsheet.XlsWorksheet sheet;
        int sheetIndex;
        string sheetIndexText;

        if (writer == null) throw new System.ArgumentNullException("writer");
        else if (item != null)
        {
            value = ((MellaRio.Core.Spreadsheet.XlsName)item).GetValue(formulaUtil);
            if (string.IsNullOrEmpty(value)) return;
        }
        else throw new System.ArgumentNullException("item");
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), item.Name);
        // Local names also record the position of their worksheet in the workbook's tab-sheet
        // list.
        if (item.IsLocal)
        {
            name = (MellaRio.Core.Spreadsheet.XlsName)item;
            sheet = name.Worksheet;
            sheetIndex = GetSheetIndex(sheet);
            sheetIndexText = sheetIndex.ToString();
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), sheetIndexText);
        }
        // The hidden flag is passed as the inverse of Visible, with false as the default given to
        // WriteBoolAttribute.
        WriteBoolAttribute(writer, RecordTableEnumerator.b("", 5), !item.Visible, false);
        // Removal is done only when the workbook's HasApostrophe flag is off and the value
        // contains at least one character that is not a letter or digit.
        if (!workbook.HasApostrophe && !IsAlphanumeric(value))
        {
            value = value.Replace(RecordTableEnumerator.b("", 5), "");
        }
        // A value starting with the looked-up prefix is replaced entirely by a fixed string, not
        // just trimmed.
        if (value.StartsWith(RecordTableEnumerator.b("", 5)))
        {
            value = RecordTableEnumerator.b("", 5);
        }
        writer.WriteString(value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Sheets are matched by Name, not by reference. The first match wins, so duplicate names
    /// resolve to the lowest index. No match throws ArgumentException rather than returning -1.
    /// </summary>
    private int GetSheetIndex(MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        int index = -1;
        MellaRio.Core.ITabSheets sheets = workbook.TabSheets;

        for (int i = 0; i < sheets.Count; i++)
        {
            if (sheets[i].Name == sheet.Name)
            {
                index = i;
                break;
            }
        }
        if (index == -1) throw new System.ArgumentException(RecordTableEnumerator.b("", 3));
        return index;
    }

    /// <summary>
    /// Uses char.IsLetterOrDigit, so non-Latin letters and digits count. An empty string returns
    /// true.
    /// </summary>
    private bool IsAlphanumeric(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            if (!(char.IsLetterOrDigit(text[i])))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The count attribute is taken from the collection before the loop and matches the number of
    /// child elements written. Each font receives the same tag name, which WriteFont uses to choose
    /// its font-name element.
    /// </summary>
    private void WriteFonts(XmlWriter writer)
    {
        MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection fonts;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        else
        {
            fonts = workbook.InnerFonts;
            int count = fonts.Count;
            writer.WriteStartElement(RecordTableEnumerator.b("", 18));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), count.ToString());
            for (int i = 0; i < count; i++)
            {
                MellaRio.Core.IFont font = fonts[i];
                this.WriteFont(writer, font, RecordTableEnumerator.b("", 18));
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Child elements are written in a fixed order: bold, italic, underline, strikethrough, size,
    /// name, charset, color, vertical alignment, scheme. Only size and name are written every time.
    /// The font must be an XlsFont and an IInternalFont for the casts to succeed.
    /// </summary>
    private void WriteFont(XmlWriter writer, MellaRio.Core.IFont font, string tagName)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        else if (font == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        else
        {
            writer.WriteStartElement(tagName);

            string underlineName;
            if (font.IsBold)
            {
                writer.WriteElementString(RecordTableEnumerator.b("", 15), string.Empty);
            }
            if (font.IsItalic)
            {
                writer.WriteElementString(RecordTableEnumerator.b("", 15), string.Empty);
            }

            MellaRio.FontUnderlineType underline = font.Underline;
            // Underline 0 is skipped. Otherwise the attribute is the enum name with its first
            // letter lowered, joined to UtilityMethods.bur applied to that name.
            if (underline != 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 15));
                underlineName = underline.ToString();
                underlineName = char.ToLower(underlineName[0]) + MellaRio.Core.Spreadsheet.UtilityMethods.bur(underlineName);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 15), underlineName);
                writer.WriteEndElement();
            }

            if (font.IsStrikethrough)
            {
                writer.WriteElementString(RecordTableEnumerator.b("", 15), font.StrikethroughType);
            }

            writer.WriteStartElement(RecordTableEnumerator.b("", 15));
            // XmlConvert writes the size culture-invariantly, so the decimal separator does not
            // depend on the current culture.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), XmlConvert.ToString(font.Size));
            writer.WriteEndElement();

            string nameTag = RecordTableEnumerator.b("", 15);
            // The element holding the font name depends on the tag name the caller passed in.
            if (tagName == RecordTableEnumerator.b("", 15))
            {
                nameTag = RecordTableEnumerator.b("", 15);
            }
            writer.WriteStartElement(nameTag);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), font.FontName);
            writer.WriteEndElement();

            int charSet = ((MellaRio.Core.Spreadsheet.XlsFont)font).CharSet;
            // A charset of 1 writes nothing; any other value is written as a decimal integer.
            if (charSet != 1)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 15));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 15), charSet.ToString());
                writer.WriteEndElement();
            }

            // Automatic colors write no color element; any other color is read from the internal
            // font's OColor.
            if (font.KnownColor != MellaRio.ExcelColors.Automatic)
            {
                this.WriteColor(writer, RecordTableEnumerator.b("", 15), (font as MellaRio.Core.Interfaces.IInternalFont).Font.OColor);
            }

            // Nonzero vertical alignment writes the enum name lower-cased with the invariant
            // culture.
            if (font.VerticalAlignment != 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 15));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 15), font.VerticalAlignment.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }

            // Null or empty scheme strings write nothing.
            string scheme = ((MellaRio.Core.Spreadsheet.XlsFont)font).Scheme;
            if (!string.IsNullOrEmpty(scheme))
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 15));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 15), scheme.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one value attribute chosen by ColorType. Known and Theme colors write Value as a
    /// plain number, while RGB formats it with a looked-up format string. Any other type writes
    /// only the tint, which goes through WriteDoubleAttribute with 0 as the default.
    /// </summary>
    private void WriteColor(XmlWriter writer, string tagName, MellaRio.OColor color)
    {
        writer.WriteStartElement(tagName);

        MellaRio.ColorType colorType = color.ColorType;
        switch (colorType)
        {
            case MellaRio.ColorType.Known:
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 1), color.Value.ToString());
                    break;
                }
            case MellaRio.ColorType.RGB:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), color.Value.ToString(RecordTableEnumerator.b("", 1)));
                break;
            case MellaRio.ColorType.Theme:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), color.Value.ToString());
                break;
        }
        WriteDoubleAttribute(writer, RecordTableEnumerator.b("", 1), color.Tint, 0d);

        writer.WriteEndElement();
    }

    /// <summary>
    /// The formats come from InnerFormats.avsq for Version2007. An empty list writes no element at
    /// all, not an empty container.
    /// </summary>
    private void WriteNumberFormats(XmlWriter writer)
    {
        System.Collections.Generic.List<NumberFormatEntry> formats;

        if (writer == null) throw new System.ArgumentNullException("writer");
        formats = workbook.InnerFormats.avsq(MellaRio.ExcelVersion.Version2007);
        int count = formats.Count;
        if (count == 0) return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), count.ToString());
        for (int i = 0; i < count; i++)
        {
            WriteNumberFormat(writer, formats[i]);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the number returned by awrn as the first attribute, followed by the format string.
    /// </summary>
    private void WriteNumberFormat(XmlWriter writer, NumberFormatEntry format)
    {
        string formatString;

        if (writer == null) throw new System.ArgumentNullException("writer");
        if (format == null) throw new System.ArgumentNullException("format");
        writer.WriteStartElement(RecordTableEnumerator.b("", 13));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), format.awrn().ToString());
        // When awrp equals one particular looked-up string, a different looked-up string is
        // written in its place; every other format string is written unchanged.
        if (!format.awrp().Equals(RecordTableEnumerator.b("", 13)))
        {
            formatString = format.awrp();
        }
        else
        {
            formatString = RecordTableEnumerator.b("", 13);
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), formatString);

        writer.WriteEndElement();
    }
}
