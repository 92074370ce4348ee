/*
 * Writes workbook data as XML through an XmlWriter: cell protection settings, the workbook's style
 * list, lists of key/value entries, and the rows of a sheet's cell collection. Most values go
 * through the static attribute and element helpers, which write nothing when a value equals its
 * given default, so only non-default settings appear in the output. The formatIndexes map is
 * shared by the style and row writers and turns an extended format index into the number that is
 * written. WriteRows walks the row range and passes each present row to WriteCell, which writes
 * the row's attributes and then its contents through WriteSheetData before closing the row
 * element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Guard;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Comments;
using MellaRio.Core.Spreadsheet.CondFormatting;
using MellaRio.Core.Spreadsheet.Drawings;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.HtmlExport;
using MellaRio.Core.Spreadsheet.Interface;
using MellaRio.Core.Spreadsheet.Pivot;
using MellaRio.Core.Spreadsheet.PivotCache;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.CollectionsUtil;
using MellaRio.LenConversions;


internal partial class sprᶅ
{
    /// <summary>
    /// Writes a protection element for a cell format, but only when the format carries protection
    /// and at least one flag differs from its default of not hidden and locked.
    /// </summary>
    private void WriteNodeTree(XmlWriter writer, CellFormat7 format)
    { 
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽琿私七嚅䡇嶉椋䟍䈏彑噓吕栗哙簛娝\x072f啟\x07a1䴣꾥ীả", 17));
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽琿私七嚅䡇嶉椋䟍䈏彑噓吕栗哙簛娝\x072f啟\x07a1䴣꾥ীả", 17));
        if (!format.IncludesProtection())
            return;
        bool hidden = format.IsFormulaHidden();
        bool locked = format.IsLocked();
        // Hidden false and locked true are the two defaults, so this case would produce an element
        // with no attributes and is skipped.
        if (!hidden && locked)
            return;
        // Each flag is written only when it differs from its default: hidden against false, locked
        // against true.
        writer.WriteStartElement(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b\u535d狯唱㕳缵椷璹㢻䭽㩿䕁㟃㱅嚇姉\u132f䘵㈷糹熻谽\u1a7f\x0007爉㯋鳍\u0967\u09e9௫೭ᘯᴱ₳❵鐷𘙹𠉻ꁽ\ue0bf΁؃ԅ܇このㄉ㈋㌍㘏㰑丳尵崷㲹劻垽奿㐁㒃㠅䀇伉䰋簍族吱唳卵墷娹大\\urecordᶍи", 17));
        WriteBoolAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b\u535d狯唱㕳缵椷璹㢻䭽㩿䕁㟃㱅嚇姉\u132f䘵㈷糹熻谽\u1a7f\x0007爉㯋鳍歏\u07d1\u08d3८\u0c57\u0d59ᐛᔝⅡ≣┥☧㕩㹫Ⴍ䕯䡱㱳趵\u06d7", 17), hidden, false);
        WriteBoolAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b\u535d狯唱㕳缵椷璹㢻䭽㩿䕁㟃㱅嚇姉\u132f䘵㈷糹熻谽\u1a7f\x0007爉㯋鳍歏\u07d1\u08d3८\u0c57\u0d59ᐛᔝⅡ≣┥☧㕩㹫Ⴍ䕯䡱㱳趵\u06d7", 17), locked, true);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one container element that holds a count attribute and one child per workbook style,
    /// in the collection's index order.
    /// </summary>
    private void WriteDictionaryElement(
      XmlWriter writer,
      Dictionary<int, int> formatIndexes)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽琿私七嚅䡇嶉椋䟍䈏彑噓吕栗哙簛娝\x072f啟\x07a1䴣꾥ীả", 13));
        if (formatIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽琿私七嚅䡇嶉椋䟍䈏彑噓吕栗哙簛娝\x072f啟\x07a1䴣꾥ীả", 13));
        XlsStylesCollection innerStyles = this.workbook.InnerStyles;
        int count = innerStyles.Count;
        writer.WriteStartElement(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b\u535d狯唱㕳缵椷璹㢻䭽㩿䕁㟃㱅嚇姉\u132f䘵㈷糹熻", 13));
        // The count is read once before the loop, so the attribute and the number of children
        // written always match.
        writer.WriteAttributeString(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b\u535d狯唱㕳缵椷璹㢻䭽㩿䕁㟃㱅嚇姉\u132f䘵㈷糹熻", 13), count.ToString());
        for (int index = 0; index < count; ++index)
        {
            // The cast throws InvalidCastException if the collection holds an entry of another
            // type.
            XlsStyle style = (XlsStyle)innerStyles[index];
            this.WriteStyle(writer, style, formatIndexes);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one style element with its name and mapped format index, plus the built-in id and
    /// outline level for built-in styles.
    /// </summary>
    private void WriteStyle(
      XmlWriter writer,
      XlsStyle style,
      Dictionary<int, int> formatIndexes)
    {
        if (writer == null)
            throw new ArgumentNullException();
        if (style == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        if (formatIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        writer.WriteStartElement(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b", 15), style.Name);
        // The indexer throws KeyNotFoundException if the style's extended format index has no
        // entry in the map, so the map must cover every style.
        int num = formatIndexes[style.ExtendedFormatIndex];
        writer.WriteAttributeString(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b", 15), num.ToString());
        if (style.BuiltIn)
        {
            var record = style.Record;
            XmlWriter xmlWriter = writer;
            string name = RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b", 15);
            byte builtInId = record.GetBuiltInId();
            string str = builtInId.ToString();
            xmlWriter.WriteAttributeString(name, str);
            // byte.MaxValue is treated as having no outline level, and the attribute is left out
            // for it.
            if (record.GetOutlineLevel() != byte.MaxValue)
            {
                string levelName = RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b", 15);
                byte level = record.GetOutlineLevel();
                xmlWriter.WriteAttributeString(levelName, level.ToString());
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one empty element per dictionary entry, with the key and the value as two attributes,
    /// in the dictionary's enumeration order.
    /// </summary>
    private void WriteEntries(
      XmlWriter writer,
      IDictionary<string, string> entries,
      string elementName,
      string keyAttributeName,
      string valueAttributeName,
      AttributeSet2 attributeSet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (entries == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        // Null or empty names throw ArgumentOutOfRangeException here, rather than
        // ArgumentNullException.
        if (elementName == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        if (elementName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        if (keyAttributeName == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        if (keyAttributeName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        if (valueAttributeName == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        if (valueAttributeName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        using (IEnumerator<KeyValuePair<string, string>> enumerator = entries.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> current = enumerator.Current;
                string key = current.Key;
                string id = current.Value;
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString(keyAttributeName, key);
                writer.WriteAttributeString(valueAttributeName, id);
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Lowercases only the first character, so "DashDot" becomes "dashDot"; an empty string throws
    /// IndexOutOfRangeException at text[0].
    /// </summary>
    internal static string ToCamelCase(string text)
    {
        return char.ToLowerInvariant(text[0]) + text.Remove(0, 1);
    }

    /// <summary>
    /// Writes a boolean attribute only when it differs from its default; for example, value true
    /// with default false writes it, and false with false writes nothing.
    /// </summary>
    internal static void WriteBoolAttribute(
      XmlWriter writer,
      string name,
      bool value,
      bool defaultValue)
    {
        if (value == defaultValue)
            return;
        string str = !value ? RecordTableEnumerator.b("", 19) : RecordTableEnumerator.b("", 19);
        writer.WriteAttributeString(name, str);
    }

    /// <summary>
    /// Writes the integer in the current culture's ToString form, and writes nothing when it equals
    /// the default.
    /// </summary>
    internal static void WriteIntAttribute(XmlWriter writer, string name, int value, int defaultValue)
    {
        if (value == defaultValue)
            return;
        string str = value.ToString();
        writer.WriteAttributeString(name, str);
    }

    internal static void WriteDoubleAttribute(
      XmlWriter writer,
      string name,
      double value,
      double defaultValue)
    {
        sprᶅ.WriteDoubleAttributeNs(writer, name, value, defaultValue, (string)null);
    }

    /// <summary>
    /// The comparison with the default is exact, so a NaN value never matches and is always
    /// written.
    /// </summary>
    internal static void WriteDoubleAttributeNs(
      XmlWriter writer,
      string name,
      double value,
      double defaultValue,
      string namespaceUri)
    {
        if (value == defaultValue)
            return;
        // XmlConvert gives a culture-invariant form, so 12.75 is written with a dot whatever the
        // thread culture is.
        string str = XmlConvert.ToString(value);
        writer.WriteAttributeString(name, namespaceUri, str);
    }

    /// <summary>
    /// String inequality compares by value, so null and an empty string count as different, and
    /// either one is written when the other is the default.
    /// </summary>
    internal static void WriteStringAttributeIfChanged(XmlWriter writer, string name, string value, string defaultValue)
    {
        if (!(value != defaultValue))
            return;
        writer.WriteAttributeString(name, value);
    }

    /// <summary>
    /// Equals(object, object) matches only when the boxed enums have the same type and value; the
    /// name from ToString is then lowercased by ToCamelCase.
    /// </summary>
    internal static void WriteEnumAttribute(
      XmlWriter writer,
      string name,
      Enum value,
      Enum defaultValue)
    {
        if (Equals(value, defaultValue))
            return;
        writer.WriteAttributeString(name, sprᶅ.ToCamelCase(value.ToString()));
    }

    /// <summary>
    /// Writes a text element only when the value differs from the default, using the same string
    /// comparison as the attribute variant.
    /// </summary>
    internal static void WriteStringElementIfChanged(XmlWriter writer, string name, string value, string defaultValue)
    {
        if (!(value != defaultValue))
            return;
        writer.WriteElementString(name, value);
    }

    private static void WriteNamespacedStringElement(
      XmlWriter writer,
      string name,
      string value,
      string defaultValue,
      string prefix)
    {
        if (!(value != defaultValue))
            return;
        // The null namespace makes the writer resolve the prefix against the namespace
        // declarations already in scope.
        writer.WriteElementString(prefix, name, (string)null, value);
    }

    /// <summary>
    /// Writes an integer text element only when it differs from the default.
    /// </summary>
    private static void WriteIntElement(XmlWriter writer, string name, int value, int defaultValue)
    {
        if (value == defaultValue)
            return;
        string text = value.ToString();
        writer.WriteElementString(name, text);
    }

    /// <summary>
    /// Writes the sheet's row container, with its optional extra attributes, and then one row
    /// element per row the collection holds.
    /// </summary>
    public void WriteRows(
      XmlWriter writer,
      XlsCellRecordCollection cells,
      Dictionary<int, int> formatIndexes,
      string name,
      Dictionary<string, string> sheetDataAttributes,
      bool writeSpans)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽琿私七嚅䡇嶉椋䟍䈏彑噓吕栗哙簛娝\x072f啟\x07a1䴣꾥ীả", 12));
        if (cells == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        writer.WriteStartElement(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹䡻吽", 12));
        this.WriteAttributes(writer, sheetDataAttributes);
        int firstRow = cells.FirstRow;
        int lastRow = cells.LastRow;
        // The loop counter is one-based and the collection is indexed from zero, so row 1 is
        // looked up as index 0; rows missing from the collection are skipped.
        for (int row = firstRow; row <= lastRow; ++row)
        {
            if (cells.ContainsRow(row - 1))
            {
                RowRecord rowRecord = cells.Table.GetRows().GetRow(row - 1);
                this.WriteCell(writer, rowRecord, cells, row - 1, formatIndexes, name, writeSpans);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Copies each dictionary pair onto the element the writer has open, so it must run before any
    /// child content is written.
    /// </summary>
    private void WriteAttributes(
      XmlWriter writer,
      Dictionary<string, string> attributes)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽琿私七嚅䡇嶉椋䟍䈏彑噓吕栗哙簛娝\x072f啟\x07a1䴣꾥ীả", 7));
        if (attributes == null || attributes.Count == 0)
            return;
        using (Dictionary<string, string>.Enumerator enumerator = attributes.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> current = enumerator.Current;
                writer.WriteAttributeString(current.Key, current.Value);
            }
        }
    }

    /// <summary>
    /// Writes one row element: its one-based number, optional spans, format, height and outline
    /// flags, and then the row's cells.
    /// </summary>
    private void WriteCell(
      XmlWriter writer,
      RowRecord row,
      XlsCellRecordCollection cells,
      int rowIndex,
      Dictionary<int, int> formatIndexes,
      string name,
      bool writeSpans)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (row == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        writer.WriteStartElement(RecordTableEnumerator.b("С罷籥輦䩹㞛䒽琵\x14b7秹推缻", 16));
        XmlWriter xmlWriter = writer;
        string attributeName = RecordTableEnumerator.b("С罷籥輦䩹㞛䒽琵\x14b7秹推缻", 16);
        // Turns the zero-based index back into a one-based number; index 0 becomes "1", which is
        // never empty, so the number is always written.
        int num = rowIndex + 1;
        string rowNumber = num.ToString();
        sprᶅ.WriteStringAttributeIfChanged(xmlWriter, attributeName, rowNumber, string.Empty);
        // A negative first column leaves the spans attribute out; otherwise both ends are written
        // one-based, so columns 0 to 4 give 1 and 5 around the separator.
        if (writeSpans && row.GetFirstColumn() >= 0)
        {
            string spans = (row.GetFirstColumn() + 1).ToString() + RecordTableEnumerator.b("С罷籥輦\x09d3", 16) + (row.GetLastColumn() + 1).ToString();
            sprᶅ.WriteStringAttributeIfChanged(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹", 16), spans, string.Empty);
        }
        // The format attributes are written only when a map is given and holds the row's format
        // index; a mapped index of 0 is still left out as the default.
        if (formatIndexes != null && formatIndexes.ContainsKey((int) row.GetExtendedFormatIndex()))
        {
            sprᶅ.WriteIntAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹", 16), formatIndexes[(int) row.GetExtendedFormatIndex()], 0);
            sprᶅ.WriteBoolAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹", 16), row.IsFormatted(), false);
        }
        // The stored height is divided by 20, so 300 is written as 15 and 255 gives 12.75, which
        // equals the default and is left out.
        sprᶅ.WriteDoubleAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣\u154b", 16), (double) row.GetHeight() / 20.0, 12.75);
        // This may set the custom height flag on the row record itself, so it must run before the
        // IsCustomHeight attribute below is read.
        if (row.GetHeight() != cells.AppImplementation.GetStandardHeight() && row.IsBadFontHeight())
            row.SetCustomHeight(true);
        sprᶅ.WriteBoolAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹", 16), row.IsCollapsed(), false);
        sprᶅ.WriteBoolAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹", 16), row.IsHidden(), false);
        sprᶅ.WriteBoolAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹", 16), row.IsCustomHeight(), false);
        sprᶅ.WriteIntAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹", 16), (int) row.GetOutlineLevel(), 0);
        sprᶅ.WriteBoolAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹", 16), row.IsThickTop(), false);
        sprᶅ.WriteBoolAttribute(writer, RecordTableEnumerator.b("С罷籥輦䩹㞛䒽\u764d佟寣琵\x14b7秹", 16), row.IsThickBottom(), false);
        // The row's cell contents are written inside the open row element, before it is closed on
        // the next line.
        this.WriteSheetData(writer, row, cells, formatIndexes, name);
        writer.WriteEndElement();
    }
}
