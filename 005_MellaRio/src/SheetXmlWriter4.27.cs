/*
 * Writes workbook parts as XML through an XmlWriter: custom document properties, workbook view
 * attributes, links to external workbooks, and page breaks. Each serializer opens an element,
 * writes its attributes or children, and closes it again, so callers must invoke them at the right
 * point in the surrounding document. SerializeDictionaries merges the workbook's active sheet and
 * displayed tab into the first view dictionary through UpdateDictionary, then turns each
 * dictionary into one view element with SerializeAttributes. External links register a new
 * relation in the supplied RelationsCollection and write its generated id. Horizontal page breaks
 * are grouped by row in a SortedList so they are emitted in ascending row order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Spire.CompoundFile.XLS;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter4
{
    #region Methods

    /// <summary>
    /// Emits one custom property element carrying the format id, the given property id and the
    /// name, followed by a single child element that holds the typed value.
    /// </summary>
    private void SerializeProperty(XmlWriter writer,
        XlsDocumentProperty property, int pid)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (property == null)
            throw new ArgumentNullException("property");

        writer.WriteStartElement(CustomPropertiesConsts.CustomPropertyNode);
        WriteStringAttribute(writer, CustomPropertiesConsts.FormatIdAttribute,
            CustomPropertiesConsts.FormatIdAttributeValue, string.Empty);
        WriteIntAttribute(writer, CustomPropertiesConsts.PropertyIdAttribute,
            pid, int.MinValue);
        WriteStringAttribute(writer, CustomPropertiesConsts.NameAttribute, property.Name, string.Empty);

        PropertyType type = property.PropertyType;
        // Both string kinds map to the same lpwstr element, and any type not listed here falls to
        // default, which leaves the property element without a value child.
        switch (type)
        {
            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
                writer.WriteElementString(PropertyTypes.LpwstrElement, PropertyTypes.LpwstrElement, null, property.Text);
                break;
            case Spire.CompoundFile.XLS.PropertyType.String:
                writer.WriteElementString(PropertyTypes.LpwstrElement, PropertyTypes.LpwstrElement, null, property.Text);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Int32:
                int intVal = property.Int32;
                string intValA = intVal.ToString();
                writer.WriteElementString(PropertyTypes.I4Element, PropertyTypes.I4Element, null, intValA);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Bool:
                bool boolVal = property.Boolean;
                string boolValA = boolVal.ToString();
                // bool.ToString yields "True" or "False", so it is lowercased with the invariant
                // culture to give "true" or "false".
                boolValA = boolValA.ToLower(CultureInfo.InvariantCulture);
                writer.WriteElementString(PropertyTypes.BoolElement, PropertyTypes.BoolElement, null, boolValA);
                break;
            case Spire.CompoundFile.XLS.PropertyType.DateTime:
                System.DateTime val = property.DateTime;
                // The value is converted to UTC before it is formatted with
                // PropertyTypes.DateTimeFormat, so the written time does not depend on the
                // machine's time zone.
                System.DateTime valA = val.ToUniversalTime();
                string valB = valA.ToString(PropertyTypes.DateTimeFormat);
                writer.WriteElementString(PropertyTypes.FiletimeElement, PropertyTypes.FiletimeElement, null, valB);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Int:
                int intValB = property.Integer;
                string intValC = intValB.ToString();
                writer.WriteElementString(PropertyTypes.IntElement, PropertyTypes.IntElement, null, intValC);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Double:
                double doubleVal = property.Double;
                // Invariant culture keeps the decimal separator a dot, so 1.5 is written as "1.5"
                // under every culture rather than "1,5".
                string doubleValA = doubleVal.ToString(CultureInfo.InvariantCulture);
                writer.WriteElementString(PropertyTypes.R8Element, PropertyTypes.R8Element, null, doubleValA);
                break;
            default:
                break;
        }


        writer.WriteEndElement();
    }

    private void SerializeDictionaries(XmlWriter writer,
        List<Dictionary<string, string>> properties)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // A non-null list must hold at least one dictionary, because its first entry is taken and
        // then changed in place by the updates below.
        Dictionary<string, string> settings = properties != null
            ? properties[0]
            : new Dictionary<string, string>();

        UpdateDictionary(settings, ActiveSheetIndex, this.workbook.ActiveSheetIndex);
        UpdateDictionary(settings, DisplayedTab, this.workbook.DisplayedTab);

        // Without a given list, a new one is built only when the active sheet or displayed tab is
        // nonzero; if both are zero, the check below returns and no book views element is written.
        if (properties == null && settings.Count != 0)
        {
            properties = new List<Dictionary<string, string>>();
            properties.Add(settings);
        }

        if (properties == null)
            return;

        writer.WriteStartElement(XlsxWorkbook.BookViews);

        foreach (Dictionary<string, string> dic in properties)
            SerializeAttributes(writer, dic);

        writer.WriteEndElement();
    }

    private void SerializeAttributes(XmlWriter writer, Dictionary<string, string> dic)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (dic == null)
            throw new ArgumentNullException("dic");

        writer.WriteStartElement(XlsxWorkbook.workbookView);

        foreach (KeyValuePair<string, string> pair in dic)
        {
            // A value of the form "a=b" is written as attribute value "a" in namespace "b", since
            // this overload takes the namespace before the value; for example "1=urn:x" gives
            // value 1 in namespace urn:x, and text after a second '=' is dropped.
            string[] parts = pair.Value.Split('=');
            if (parts.Length > 1)
                writer.WriteAttributeString(pair.Key, parts[1], parts[0]);
            else WriteStringAttribute(writer, pair.Key, pair.Value, string.Empty);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Update dictionary.
    /// </summary>
    private void UpdateDictionary(Dictionary<string, string> dicToChange, string key, int value)
    {
        // Zero is treated as the default, so it removes an existing entry or is never added; any
        // other number is stored as its decimal text, e.g. active sheet 2 becomes "2".
        if (dicToChange.ContainsKey(key))
        {
            if (value == 0)
                dicToChange.Remove(key);
            else
                dicToChange[key] = value.ToString();
        }
        else
        {
            if (value != 0)
                dicToChange.Add(key, value.ToString());
        }
    }

    /// <summary>
    /// Internal references, books with no URL and add-in function books are skipped, and only the
    /// remaining books are written.
    /// </summary>
    private void SerializeExternalReferences(XmlWriter writer, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        XlsExternBookCollection exernBooks = workbook.ExternWorkbooks;
        XlsWorksheetCollection worksheets = workbook.Worksheets;
        bool isFirst = true;

        for (int i = 0; i < exernBooks.Count; i++)
        {
            XlsExternWorkbook book = exernBooks[i];
            if (book.IsInternalReference)
                continue;

            if (string.IsNullOrEmpty(book.URL))
                continue;

            if (book.IsAddInFunctions)
                continue;

            // The external references wrapper is opened on the first book that is written, so no
            // empty wrapper appears; it is closed below only if it was opened.
            if (isFirst)
            {
                isFirst = false;
                writer.WriteStartElement(XlsxWorkbook.ExternalReferences);
            }

            SerializeWorkbookRef(book, writer, relations);
        }

        if (!isFirst)
            writer.WriteEndElement();
    }

    private void SerializeWorkbookRef(XlsExternWorkbook book, XmlWriter writer, RelationsCollection relations)
    {
        if (book == null)
            throw new ArgumentNullException("book");
        if (writer == null)
            throw new ArgumentNullException("writer");

        // The relation target is '/' followed by the parent path that the data holder returns for
        // this book, recorded with the link relation type.
        string placeHolder = workbook.DataHolder.GetParentPath(book);

        writer.WriteStartElement(XlsxWorkbook.ExternalReference);

        string id = relations.GenerateRelationId();
        relations[id] = new RelationEntry('/' + placeHolder, XlsxWorkbook.link);
        // The generated relation id is written as an id attribute in the relationships namespace,
        // which ties this element to the entry just added to relations.
        writer.WriteAttributeString(XlsxWorkbook.Id, XlsxWorkbook.RelationNamespace, id);

        writer.WriteEndElement();
    }

    private void SerializePageBreaks(XmlWriter writer, IWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // A null horizontal or vertical collection is simply skipped, so a sheet can have either
        // kind of break without the other.
        XlsHPageBreaksCollection hCollection = (XlsHPageBreaksCollection)sheet.HPageBreaks;

        if (hCollection != null)
            SerializeHPageBreaks(writer, hCollection);

        XlsVPageBreaksCollection vCollection = (XlsVPageBreaksCollection)sheet.VPageBreaks;

        if (vCollection != null)
            SerializeVPageBreaks(writer, vCollection);
    }

    private void SerializeHPageBreaks(XmlWriter writer, XlsHPageBreaksCollection collection)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (collection == null)
            throw new ArgumentNullException("collection");

        int cnt = collection.Count;
        // An empty collection writes nothing at all, not even the row breaks element.
        if (cnt != 0)
        {
            writer.WriteStartElement(XlsxWorkbook.RowBreaks);

            WriteIntAttribute(writer, XlsxWorkbook.KeyCount, cnt, 0);
            WriteIntAttribute(writer, XlsxWorkbook.ManualBreakCount, collection.ManualBreakCount, 0);

            // Breaks are grouped by row and the SortedList keeps the row keys ascending; for
            // example breaks added at rows 10, 3 and 10 are written as 3, 10, 10, and breaks on
            // the same row keep their collection order.
            SortedList<int, List<XlsHPageBreak>> tempList =
                new SortedList<int, List<XlsHPageBreak>>();

            for (int i = 0; i < cnt; i++)
            {
                XlsHPageBreak break_ = (XlsHPageBreak)collection[i];
                int row = break_.HPageBreak.IRow();

                List<XlsHPageBreak> rowBreaks;
                if (!tempList.TryGetValue(row, out rowBreaks))
                {
                    rowBreaks = new List<XlsHPageBreak>();
                    tempList.Add(row, rowBreaks);
                }

                rowBreaks.Add(break_);
            }

            for (int i = 0; i < tempList.Count; i++)
            {
                List<XlsHPageBreak> breaks = tempList.Values[i];

                for (int j = 0, jcnt = breaks.Count; j < jcnt; j++)
                {
                    XlsHPageBreak current = breaks[j];
                    PageBreakInfo pageBreak = current.HPageBreak;

                    // Each break is written with its row, its start and end columns, and its type.
                    SerializeHPageBreak(writer, (int)pageBreak.IRow(),
                        (int)pageBreak.IColumnStart(), (int)pageBreak.IColumnEnd(), current.Type);
                }
            }

            writer.WriteEndElement();
        }
    }
    #endregion
}
