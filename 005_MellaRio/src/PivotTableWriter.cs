/*
 * Serializes an in-memory pivot table model as XML through an XmlWriter. WritePivotTable is the
 * entry point: it either replays a raw XML stream queued on the worksheet, or writes the root
 * element's attributes from the table and its options and then calls the section writers in a
 * fixed sequence. Several sections (formats, pivot areas, change lists, sorting, extension list,
 * axis items, auto-sort) are not rebuilt from the model but copied from stored streams, each
 * rewound to position zero before replay. Row and column field lists share one routine that can
 * reorder fields and insert a sentinel for the data-values position. Attribute helpers forward to
 * SheetXmlWriter4 or format numbers with XmlConvert, and a nested SortKey orders cache items by
 * value.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using Spire;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.CodeHelper;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet;

internal partial class PivotTableWriter
{
    /// <summary>
    /// Sentinel placed in a list of field indexes to mark where the data-values pseudo field sits
    /// among row or column fields. Real entries come from IndexOf, which yields -1 or higher, so -2
    /// cannot collide with them.
    /// </summary>
    private const int TabularValue = -2;

    /// <summary>
    /// Writes one pivot table definition. The section calls at the end run in a fixed sequence, and
    /// reordering them changes the order of child elements in the output.
    /// </summary>
    public static void WritePivotTable(XmlWriter xmlWrite, XlsPivotTable pivotTable)
    {
        if (xmlWrite == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        XlsWorksheet sheet = pivotTable.Worksheet;
        // PreservePivotTables is consumed front-first. When any stream is queued, the first one is
        // replayed in place of building the definition, then removed so the next call for this
        // worksheet takes the next stream. The stream used depends on call order, not on which
        // pivotTable is passed in.
        if (sheet.PreservePivotTables.Count > 0)
        {
            Stream stream = sheet.PreservePivotTables[0];
            // The replay reads from the stream's current position, so it is rewound first in case
            // the stream was read before.
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(xmlWrite, stream);
            sheet.PreservePivotTables.RemoveAt(0);
            return;
        }
        // Options must be a PivotTableOptions; otherwise the as-cast yields null and the first
        // member access below throws NullReferenceException.
        PivotTableOptions options = pivotTable.Options as PivotTableOptions;

        xmlWrite.WriteStartElement(String.Empty, String.Empty);
        xmlWrite.WriteAttributeString(String.Empty, pivotTable.Name);
        // CacheIndex is zero-based and is written one-based, so a CacheIndex of 0 is written as
        // "1".
        xmlWrite.WriteAttributeString(String.Empty, (pivotTable.CacheIndex + 1).ToString());

        // The fourth argument of each flag write is passed unchanged to
        // SheetXmlWriter4.WriteBoolAttribute as isWriteDefaultZero, which decides how the flag is
        // emitted; it varies per attribute, for example true for ShowItems and false for
        // UseAutoFormattingOnRefresh.
        WriteBoolAttribute(xmlWrite, String.Empty, options.ShowItems, true);
        WriteBoolAttribute(xmlWrite, String.Empty, options.EnableEdit, true);
        WriteBoolAttribute(xmlWrite, String.Empty, options.MultipleFieldFilters, true);
        WriteBoolAttribute(xmlWrite, String.Empty, options.ShowDataTips, true);
        WriteBoolAttribute(xmlWrite, String.Empty, options.ShowMemberPropertyTips, true);
        WriteBoolAttribute(xmlWrite, String.Empty, options.UseAutoFormattingOnRefresh, false);
        // Calling SheetXmlWriter4 directly behaves the same as the local WriteBoolAttribute, which
        // only forwards its arguments.
        SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, pivotTable.IsColumnGrand, true);
        SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, pivotTable.IsRowGrand, true);
        SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, options.HasUniqueTag, false);

        string tag = options.CacheTag;
        // The cache tag is written only when it is non-null and non-empty; null and "" both leave
        // the attribute out.
        if (tag != null)
        {
            if (tag.Length > 0)
                xmlWrite.WriteAttributeString(String.Empty, options.CacheTag);

        }
        // Same rule as the cache tag: a null or empty DataField string writes nothing.
        if (options.DataField != null)
        {
            if(options.DataField.Length>0)
            xmlWrite.WriteAttributeString(String.Empty, options.DataField);
        }

        // The layout type chooses the group of layout attributes. Outline writes four, Compact
        // two, and any other value, Tabular included, falls to the default branch with two.
        switch (options.LayoutType)
        {
            case PivotTableLayoutType.Compact:
                xmlWrite.WriteAttributeString(String.Empty, String.Empty);
                xmlWrite.WriteAttributeString(String.Empty, String.Empty);
                break;
            case PivotTableLayoutType.Outline:
                xmlWrite.WriteAttributeString(String.Empty, String.Empty);
                xmlWrite.WriteAttributeString(String.Empty, String.Empty);
                xmlWrite.WriteAttributeString(String.Empty, String.Empty);
                xmlWrite.WriteAttributeString(String.Empty, String.Empty);
                break;
            default:
                xmlWrite.WriteAttributeString(String.Empty, String.Empty);
                xmlWrite.WriteAttributeString(String.Empty, String.Empty);
                break;
        }

        // Version numbers are bytes formatted with XmlConvert, which is culture-invariant, so 3 is
        // written as "3".
        WriteByteAttribute(xmlWrite, String.Empty, options.CreatedVersion);
        WriteByteAttribute(xmlWrite, String.Empty, options.UpdatedVersion);
        WriteByteAttribute(xmlWrite, String.Empty, options.MinRefreshableVersion);
        WriteBoolAttribute(xmlWrite, String.Empty, options.UseMulitpleLabels, true);
        xmlWrite.WriteAttributeString(String.Empty, options.ErrorString);
        WriteBoolAttribute(xmlWrite, String.Empty, pivotTable.ShowDataFieldInRow, false);
        // A negative DataPosition means no position is set and the attribute is omitted.
        // WriteAxisFields reads the same value to decide where the data-values sentinel goes.
        if (options.DataPosition >= 0)
            WriteIntAttribute(xmlWrite, String.Empty, options.DataPosition);

        // The flag is inverted before writing: DataOnRows false passes true.
        WriteBoolAttribute(xmlWrite, String.Empty, !options.DataOnRows, false);
        WriteBoolAttribute(xmlWrite, String.Empty, options.ApplyNumberFormats, false);
        WriteBoolAttribute(xmlWrite, String.Empty, pivotTable.EnableDrilldown, true);
        WriteBoolAttribute(xmlWrite, String.Empty, options.ApplyBorderFormats, false);
        WriteBoolAttribute(xmlWrite, String.Empty, pivotTable.EnableWizard, false);
        SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, options.ApplyFontFormats, false);
        SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, options.ApplyPatternFormats, false);
        WriteBoolAttribute(xmlWrite, String.Empty, options.ApplyAlignmentFormats, false);
        SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, pivotTable.ShowDrillIndicators, true);
        WriteBoolAttribute(xmlWrite, String.Empty, options.PrintDrillIndicators, false);
        WriteBoolAttribute(xmlWrite, String.Empty, options.ApplyWidthHeightFormats, true);
        SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, pivotTable.RepeatItemsOnEachPrintedPage, false);
        // PrintTitles is unsigned and is written as a plain integer without a default check.
        WriteUIntAttribute(xmlWrite, String.Empty, options.PrintTitles);
        SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, pivotTable.DisplayFieldCaptions, true);
        SheetXmlWriter4.WriteIntAttribute(xmlWrite, String.Empty, options.ShowError, 0);
        WriteBoolAttribute(xmlWrite, String.Empty, options.EnableFieldDialog, true);
        WriteBoolAttribute(xmlWrite, String.Empty, options.SubtotalHiddenItems, false);
        // The page-field order attribute is written only for orders other than OverThenDown, and
        // then always with the constant value true.
        if (options.PageFieldOrder != PivotPageAreaFieldsOrderType.OverThenDown)
            SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, true, false);
        WriteBoolAttribute(xmlWrite, String.Empty, options.ShowDropZones, true);
        // RowHeaderCaption and ColumnHeaderCaption must be non-null, because Length is read
        // directly; an empty caption omits the attribute.
        if (options.RowHeaderCaption.Length > 0)
            xmlWrite.WriteAttributeString(String.Empty, options.RowHeaderCaption);
        WriteBoolAttribute(xmlWrite, String.Empty, options.FieldListSortAscending, false);
        if (options.ColumnHeaderCaption.Length > 0)
            xmlWrite.WriteAttributeString(String.Empty, options.ColumnHeaderCaption);
        SheetXmlWriter4.WriteBoolAttribute(xmlWrite, String.Empty, options.ShowHeaders, true);
        if (options.IsOutlineData)
            xmlWrite.WriteAttributeString(String.Empty, String.Empty);

        // Location comes first, then field definitions, then the row, column, page and data field
        // lists that refer to them by index, then formatting, then replayed and extension
        // sections.
        WriteLocation(xmlWrite, pivotTable);
        WritePivotFields(xmlWrite, pivotTable);
        WriteRowFields(xmlWrite, pivotTable);
        WriteColFields(xmlWrite, pivotTable);
        WritePageFields(xmlWrite, pivotTable);
        WriteDataFields(xmlWrite, pivotTable);
        WritePivotFormats(xmlWrite, pivotTable);
        WritePivotConditionalFormats(xmlWrite, pivotTable);
        WritePivotAreas(xmlWrite, pivotTable);
        WriteChanageLists(xmlWrite, pivotTable);
        WritePivotTableStyleInfo(xmlWrite, pivotTable);
        WriteSorting(xmlWrite, pivotTable);
        WriteExtLst(xmlWrite, pivotTable);
        WriteExtraDataFields(xmlWrite, pivotTable);

        xmlWrite.WriteEndElement();
    }

    /// <summary>
    /// Writes an extension-list element built from the pivot table's ExtLst dictionary, but only
    /// when the value row is hidden. String-valued entries in the PivotExtraDataFields
    /// sub-dictionary become attributes. The entry holding a nested string dictionary becomes a
    /// child element whose attributes are that dictionary's pairs.
    /// </summary>
    private static void WriteExtraDataFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        // When the value row is not hidden, no element at all is written.
        if (!pivotTable.IsHideValueRow)
            return;
        Dictionary<string, object> extLst = pivotTable.ExtLst;
        // The enclosing element is written even if ExtLst has no PivotExtraDataFields entry, in
        // which case it is empty. Entries under any other key are skipped.
        writer.WriteStartElement(PivotTableKeyWords.ExtLst);
        foreach (string key in extLst.Keys)
        {
            if (key == PivotTableKeyWords.PivotExtraDataFields)
            {
                Dictionary<string, object> innerDict = extLst[PivotTableKeyWords.PivotExtraDataFields] as Dictionary<string, object>;
                writer.WriteStartElement(PivotTableKeyWords.PivotExtraDataFields);
                foreach (string tag in innerDict.Keys)
                {
                    if (!tag.Equals(String.Empty))
                    {
                        writer.WriteAttributeString(tag, innerDict[tag] as string);
                        continue;
                    }
                    Dictionary<string, string> attributeDict = innerDict[String.Empty] as Dictionary<string, string>;
                    writer.WriteStartElement(tag);
                    foreach (string attributeKey in attributeDict.Keys)
                    {
                        writer.WriteAttributeString(attributeKey, attributeDict[attributeKey]);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

            }

        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Pivot areas are not rebuilt from the model. When a stored stream exists for them it is
    /// rewound and replayed; otherwise nothing is written.
    /// </summary>
    private static void WritePivotAreas(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        if (pivotTable.PreservedElements.ContainsKey(PivotTableKeyWords.PivotAreas))
        {
            Stream pivotAreas = pivotTable.PreservedElements[PivotTableKeyWords.PivotAreas];
            pivotAreas.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, pivotAreas);
        }
    }

    /// <summary>
    /// Writes the style-info element. The name attribute uses the custom style name when one is
    /// set. Otherwise it uses the built-in style when there is one, and otherwise the element
    /// carries no name.
    /// </summary>
    private static void WritePivotTableStyleInfo(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");

        writer.WriteStartElement(PivotTableKeyWords.PivotTableStyleInfo);
        Nullable<PivotBuiltInStyles> style = pivotTable.BuiltInStyle;
        if (pivotTable.CustomTableStyleName == string.Empty && style.HasValue)
        {
            // ToString on a Nullable with a value returns the enum member's name.
            writer.WriteAttributeString(PivotTableKeyWords.Name, style.ToString());
        }
        else if (pivotTable.CustomTableStyleName != string.Empty)
        {
            writer.WriteAttributeString(PivotTableKeyWords.Name, pivotTable.CustomTableStyleName);
        }
        // Row and column header flags pass false, and the stripe flags pass true, as the default
        // argument to SheetXmlWriter4.
        SheetXmlWriter4.WriteBoolAttribute(writer, PivotTableKeyWords.ShowRowHeaders, pivotTable.ShowRowHeaderStyle, false);
        SheetXmlWriter4.WriteBoolAttribute(writer, PivotTableKeyWords.ShowColHeaders, pivotTable.ShowColHeaderStyle, false);
        SheetXmlWriter4.WriteBoolAttribute(writer, PivotTableKeyWords.ShowRowStripes, pivotTable.ShowRowStripes, true);
        SheetXmlWriter4.WriteBoolAttribute(writer, PivotTableKeyWords.ShowColStripes, pivotTable.ShowColStripes, true);
        SheetXmlWriter4.WriteBoolAttribute(writer, PivotTableKeyWords.ShowLastColumn, pivotTable.ShowLastCol, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the location element. The range reference is written only when Location is set.
    /// </summary>
    private static void WriteLocation(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        writer.WriteStartElement(PivotTableKeyWords.Location);
        if (pivotTable.Location != null)
            writer.WriteAttributeString(PivotTableKeyWords.Ref, pivotTable.Location.RangeAddressLocal);
        // Page counts pass 0, and the first header, data row and data column pass -1, as the
        // default value to SheetXmlWriter4.WriteIntAttribute.
        SheetXmlWriter4.WriteIntAttribute(writer, PivotTableKeyWords.ColPageCount, pivotTable.ColumnsPerPage, 0);
        SheetXmlWriter4.WriteIntAttribute(writer, PivotTableKeyWords.RowPageCount, pivotTable.RowsPerPage, 0);
        SheetXmlWriter4.WriteIntAttribute(writer, PivotTableKeyWords.FirstHeaderRow, pivotTable.FirstHeaderRow, -1);
        SheetXmlWriter4.WriteIntAttribute(writer, PivotTableKeyWords.FirstDataRow, pivotTable.FirstDataRow, -1);
        SheetXmlWriter4.WriteIntAttribute(writer, PivotTableKeyWords.FirstDataColumn, pivotTable.FirstDataCol, -1);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The extension list is replayed from its stored stream, rewound first; when no stream is
    /// stored, nothing is written.
    /// </summary>
    private static void WriteExtLst(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        string tag = PivotTableKeyWords.ExtLst;
        if (pivotTable.PreservedElements.ContainsKey(tag))
        {
            Stream extlst = pivotTable.PreservedElements[tag];
            extlst.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, extlst);
        }
    }

    /// <summary>
    /// Writes a wrapper element carrying the format count and one child per conditional format. A
    /// null or empty collection writes no wrapper at all.
    /// </summary>
    private static void WritePivotConditionalFormats(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");

        PivotConditionalFormatCollection formats = pivotTable.PivotConditionalFormats;
        if (formats != null)
        {
            if (formats.Count > 0)
            {
                writer.WriteStartElement(PivotTableKeyWords.PivotConditionalFormats);
                writer.WriteAttributeString(PivotTableKeyWords.Count, formats.Count.ToString());
                // The loop length is captured once, so the count attribute and the number of
                // children written come from the same Count read.
                for (int i = 0, len = formats.Count; i < len; i++)
                {
                    PivotConditionalFormat format = formats[i];
                    WritePivotConditionalFormat(writer, format, pivotTable);
                }
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Writes one conditional format: the FirstRow offset, the scope, the rule name, the pivot
    /// areas the rule applies to, and any stored extension list, in that order.
    /// </summary>
    private static void WritePivotConditionalFormat(XmlWriter writer, PivotConditionalFormat pcformat, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pcformat == null)
            throw new ArgumentNullException("format");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");

        writer.WriteStartElement(String.Empty);
        SheetXmlWriter4.WriteIntAttribute(writer, PivotTableKeyWords.Offset, pcformat.FirstRow, 0);

        ConditionalFormatScope scope = pcformat.Scope;

        // DataFields maps to "Data", Intersections to "Field", and Selections and any unrecognised
        // scope both map to "Selection".
        switch (scope)
        {
            case ConditionalFormatScope.DataFields:
                writer.WriteAttributeString(PivotTableKeyWords.Scope, "Data");
                break;
            case ConditionalFormatScope.Intersections:
                writer.WriteAttributeString(PivotTableKeyWords.Scope, "Field");
                break;
            case ConditionalFormatScope.Selections:
                writer.WriteAttributeString(PivotTableKeyWords.Scope, "Selection");
                break;
            default:
                writer.WriteAttributeString(PivotTableKeyWords.Scope, "Selection");
                break;
        }

        // The rule is written as its enum name in lower case.
        writer.WriteAttributeString(PivotTableKeyWords.ConditionalFormatTopN, pcformat.ConditionalFormatRule.ToString().ToLower());
        // WriteFormulaInPivot also returns early on null, so this outer check only avoids the
        // call.
        if (pcformat.PivotCFRules != null)
        {
            WriteFormulaInPivot(writer, pcformat, pivotTable);
        }
        if (pcformat.PivotCFRuleExtLst != null)
        {
            // The stored extension list is rewound so that the replay starts at its first byte.
            pcformat.PivotCFRuleExtLst.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, pcformat.PivotCFRuleExtLst);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the pivot areas that a conditional format applies to, as a wrapper with a count
    /// attribute. FormatRuleWriter.WritePivotArea renders each area. Nothing is written when the
    /// rules are null or empty.
    /// </summary>
    private static void WriteFormulaInPivot(XmlWriter writer, PivotConditionalFormat pcformat, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pcformat == null)
            throw new ArgumentNullException("format");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        ConditionalFormatStyle areas = pcformat.PivotCFRules;
        if (areas == null)
            return;
        if (areas.Count <= 0)
            return;
        writer.WriteStartElement(PivotTableKeyWords.PivotAreas);
        writer.WriteAttributeString(PivotTableKeyWords.Count, areas.Count.ToString());
        for (int i = 0, len = areas.Count; i < len; i++)
        {
            PivotAreaInfo area = areas[i];
            FormatRuleWriter.WritePivotArea(writer, area);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Pivot formats are replayed from a stored stream when present; otherwise no formats element
    /// is written.
    /// </summary>
    private static void WritePivotFormats(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        if (pivotTable.PreservedElements.ContainsKey(PivotTableKeyWords.Formats))
        {
            Stream pivotFormatStream = pivotTable.PreservedElements[PivotTableKeyWords.Formats];
            pivotFormatStream.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, pivotFormatStream);
        }
    }

    /// <summary>
    /// Writes the page-field list. The source list depends on the file format. For formats other
    /// than 97-2003, when the number of page-axis fields equals PageFields.Count, PivotPageFields
    /// is walked in its own order. Otherwise the first PageFields.Count entries of PivotFields are
    /// walked by position, keeping only those on the page axis.
    /// </summary>
    private static void WritePageFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        bool isFirst = true;
        bool usePivotPageFields = false;
        int count = pivotTable.PageFields.Count;
        if (pivotTable.Workbook.Version != ExcelVersion.Version97to2003)
        {
            // For example, with three page-axis fields and PageFields.Count of 3, the loop runs
            // over the three PivotPageFields entries in their stored order.
            if (pivotTable.GetFieldsByAxis(AxisTypes.Page).Count == pivotTable.PageFields.Count)
            {
                usePivotPageFields = true;
                count = pivotTable.PivotPageFields.Count;
            }
        }
        for (int i = 0; i < count; i++)
        {
            XlsPivotField pivotField;
            if (usePivotPageFields)
                pivotField = pivotTable.PivotPageFields[i] as XlsPivotField;
            else
                pivotField = pivotTable.PivotFields[i];
            if (pivotField.Axis != AxisTypes.Page)
                continue;
            // The wrapper element is opened lazily at the first page field, so a table without
            // page fields writes nothing. The isFirst flag also decides whether the wrapper is
            // closed at the end.
            if (isFirst)
            {
                writer.WriteStartElement(String.Empty);
                isFirst = false;
            }
            writer.WriteStartElement(PivotTableKeyWords.PageField);
            writer.WriteAttributeString(PivotTableKeyWords.Field, pivotField.FieldIndex.ToString());
            // The selected item is written only when an index is set (greater than -1) and the
            // field is not in multi-select mode.
            if (pivotField.ItemIndex > -1 && !pivotField.IsMultiSelected)
            {
                writer.WriteAttributeString(PivotTableKeyWords.Attribute_Item, pivotField.ItemIndex.ToString());
            }
            if (pivotField.Hierarchy != 0)
            {
                writer.WriteAttributeString(String.Empty, pivotField.Hierarchy.ToString());
            }
            // Name and Cap are written only when they are non-null and not all whitespace.
            if (pivotField.Name != null && pivotField.Name.Trim() != string.Empty)
            {
                writer.WriteAttributeString(PivotTableKeyWords.AttributeName, pivotField.Name);
            }
            if (pivotField.Cap != null && pivotField.Cap.Trim() != string.Empty)
            {
                writer.WriteAttributeString(String.Empty, pivotField.Cap.ToString());
            }
            writer.WriteEndElement();
        }
        if (!isFirst)
            writer.WriteEndElement();
    }

    /// <summary>
    /// The data-values sentinel can join the row list only when ShowDataFieldInRow is true.
    /// WriteColFields passes the negation, so at most one of the two axes ever gets it.
    /// </summary>
    private static void WriteRowFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        WriteAxisFields(writer, pivotTable, AxisTypes.Row, PivotTableKeyWords.RowFields, PivotTableKeyWords.PivotRowItems, pivotTable.ShowDataFieldInRow);
    }

    private static void WriteColFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        WriteAxisFields(writer, pivotTable, AxisTypes.Column, PivotTableKeyWords.ColFields, PivotTableKeyWords.PivotColItems, !pivotTable.ShowDataFieldInRow);
    }

    /// <summary>
    /// Builds the ordered list of field indexes for one axis, writes it as a fields element, then
    /// writes the matching items element. The steps run in order: collect the axis fields, reorder
    /// the column list by ColFieldsOrder, insert the data sentinel, then rebuild the row list from
    /// PivotRowFields.
    /// </summary>
    private static void WriteAxisFields(XmlWriter writer, XlsPivotTable pivotTable, AxisTypes axis, string fieldsTag, string itemsTag, bool includeDataField)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");

        List<int> fieldIndexes = new List<int>();
        PivotTableFields pivotFields = pivotTable.PivotFields;
        List<XlsPivotField> axisFields = pivotTable.GetFieldsByAxis(axis);
        for (int i = 0, len = axisFields.Count; i < len; i++)
        {
            PivotField field = (PivotField)axisFields[i];
            // Each axis field is mapped to its position in PivotFields; that position is the index
            // written out.
            fieldIndexes.Add(pivotFields.IndexOf(field));
        }

        // Column fields are reordered so that indexes named in ColFieldsOrder come first, in that
        // order, followed by the remaining ones in their original order. Trace with fields [2,5,7]
        // and order [7,9,2]: 7 and 2 are removed, leaving [5], and 9 is recorded as missing.
        // Inserting order[2] and then order[0] at the front gives [7,2,5].
        if (PivotTableKeyWords.ColFields.Equals(fieldsTag))
        {
            List<int> missing = new List<int>();
            List<int> order = pivotTable.ColFieldsOrder;
            for (int n = 0; n < order.Count; n++)
            {
                if (!fieldIndexes.Contains(order[n]))
                {
                    missing.Add(n);
                    continue;
                }
                for (int o = 0; o < fieldIndexes.Count; o++)
                {
                    if (order[n].Equals(fieldIndexes[o]))
                    {
                        fieldIndexes.RemoveAt(o);
                        break;
                    }
                }
            }
            // Walking backward and inserting at index 0 puts the entries back in forward order.
            // Positions recorded as missing are skipped, so indexes not on the axis are never
            // added.
            for (int r = order.Count - 1; r >= 0; r--)
            {
                if (!missing.Contains(r))
                    fieldIndexes.Insert(0, order[r]);
            }
        }

        // The sentinel is added only when there is more than one data field. It goes at
        // DataPosition when that value is within [0, Count) and is appended otherwise. With [4,6],
        // a DataPosition of 1 gives [4,-2,6], and 5 or -1 gives [4,6,-2].
        if (includeDataField)
        {
            PivotDataFields dataFields = pivotTable.DataFields;
            if (dataFields.Count > 1)
            {
                int position = (pivotTable.Options as PivotTableOptions).DataPosition;
                if (position < fieldIndexes.Count && position >= 0)
                    fieldIndexes.Insert(position, TabularValue);
                else
                    fieldIndexes.Add(TabularValue);
            }
        }

        // For row fields outside the 97-2003 format, the list is rebuilt from PivotRowFields
        // order. A copy is kept first so that RestoreDataFieldPosition can put the sentinel back,
        // since the rebuilt list contains only real indexes.
        if (fieldsTag == PivotTableKeyWords.RowFields && pivotTable.Workbook.Version != ExcelVersion.Version97to2003 && fieldIndexes.Count > 0)
        {
            int[] previous = new int[fieldIndexes.Count];
            fieldIndexes.CopyTo(previous, 0);
            fieldIndexes.Clear();
            foreach (IPivotField rowField in pivotTable.PivotRowFields)
            {
                XlsPivotField field = (XlsPivotField)rowField;
                fieldIndexes.Add(pivotFields.IndexOf(field as PivotField));
            }
            RestoreDataFieldPosition(fieldIndexes, previous);
        }

        // Each index, the -2 sentinel included, is written as its own child element; an empty list
        // writes no fields element.
        int count = fieldIndexes.Count;
        if (count > 0)
        {
            writer.WriteStartElement(fieldsTag);
            for (int i = 0; i < count; i++)
            {
                int index = fieldIndexes[i];
                writer.WriteStartElement(String.Empty);
                writer.WriteAttributeString(String.Empty, index.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        // The items element is written even when the fields list is empty.
        WriteAxisItems(writer, fieldIndexes, itemsTag, pivotTable);
    }

    /// <summary>
    /// Puts the data-values sentinel back into a rebuilt row list. When the rebuilt list has as
    /// many entries as previous, it is left unchanged. When the rebuilt list is empty, previous is
    /// copied in whole. Otherwise, a sentinel at position i in previous is inserted at i, or
    /// appended when i is past the end, and at most once. For example, previous [3,-2,8] with
    /// rebuilt [8,3] gives [8,-2,3].
    /// </summary>
    private static void RestoreDataFieldPosition(List<int> fieldIndexes, int[] previous)
    {
        if (fieldIndexes.Count == previous.Length)
            return;
        if (fieldIndexes.Count == 0 && previous.Length != 0)
            fieldIndexes.AddRange(previous);
        for (int i = 0; i < previous.Length; i++)
        {
            if (previous[i] != TabularValue)
                continue;
            if (fieldIndexes.Contains(TabularValue))
                continue;
            if (i >= fieldIndexes.Count)
                fieldIndexes.Add(TabularValue);
            else
                fieldIndexes.Insert(i, TabularValue);
        }
    }

    /// <summary>
    /// Writes the row or column items element. A stored stream for the matching axis is replayed
    /// instead when present, and the method returns without building anything.
    /// </summary>
    private static void WriteAxisItems(XmlWriter writer, List<int> fieldIndexes, string itemsTag, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (fieldIndexes == null)
            throw new ArgumentNullException("pivotFields");
        if (itemsTag == PivotTableKeyWords.PivotColItems && pivotTable.ColumnItemsStream != null)
        {
            pivotTable.ColumnItemsStream.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, pivotTable.ColumnItemsStream);
            return;
        }
        if (itemsTag == PivotTableKeyWords.PivotRowItems && pivotTable.RowItemsStream != null)
        {
            pivotTable.RowItemsStream.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, pivotTable.RowItemsStream);
            return;
        }
        writer.WriteStartElement(itemsTag);
        // For a non-empty list, one item containing one empty child is written per field index. An
        // empty list writes an attribute and a single empty child.
        if (fieldIndexes.Count > 0)
        {
            for (int i = 0, stop = fieldIndexes.Count; i < stop; i++)
            {
                writer.WriteStartElement(String.Empty);
                writer.WriteStartElement(String.Empty);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        else
        {
            writer.WriteAttributeString(String.Empty, String.Empty);
            writer.WriteStartElement(String.Empty);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the data-field list. It first collects the pivot fields marked DataField, repeating
    /// each once per DataFields entry that uses it, so a field used twice (for example for Sum and
    /// Count) appears twice. The match compares the cache-field index with the field's position b,
    /// so it assumes both are the same. Entry i of this list is then paired by position with
    /// DataFields[i], so DataFields must hold at least as many entries.
    /// </summary>
    private static void WriteDataFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        List<XlsPivotField> pivotFieldIndexs = new List<XlsPivotField>();

        for (int b = 0; b < pivotTable.PivotFields.Count; b++)
        {
            if (!pivotTable.PivotFields[b].DataField)
                continue;
            pivotFieldIndexs.Add((XlsPivotField)pivotTable.PivotFields[b]);
            int usage = 0;
            for (int d = 0; d < pivotTable.DataFields.Count; d++)
            {
                if (pivotTable.DataFields[d].Field.CacheField.Index == b)
                    usage++;
            }
            // The loop starts at 1 because the field was already added once above; a usage of 0 or
            // 1 adds nothing more.
            for (int e = 1; e < usage; e++)
            {
                pivotFieldIndexs.Add((XlsPivotField)pivotTable.PivotFields[b]);
            }
        }

        int count = pivotFieldIndexs.Count;
        // No data fields means no element at all.
        if (count <= 0)
            return;
        writer.WriteStartElement(String.Empty);
        writer.WriteAttributeString(PivotTableKeyWords.Count, count.ToString());
        for (int i = 0; i < count; i++)
        {
            writer.WriteStartElement(PivotTableKeyWords.dataField);
            XlsPivotField dataField = pivotFieldIndexs[i];
            string name = dataField.Name;
            int index = dataField.CacheField.Index;
            // When the collected field's name differs from the data field at the same position,
            // the data field's own name and cache index are used, so renamed or reordered data
            // fields are written as they appear in DataFields.
            if (dataField.Name != pivotTable.DataFields[i].Name)
            {
                name = pivotTable.DataFields[i].Name;
                index = pivotTable.DataFields[i].Field.CacheField.Index;
            }

            writer.WriteAttributeString(PivotTableKeyWords.Name, name);
            writer.WriteAttributeString(PivotTableKeyWords.Field, index.ToString());
            WriteSubtotalType(writer, pivotTable.DataFields[i].Subtotal);

            // Standard show-data-as modes go into this attribute. Extended modes skip it and are
            // written later as a nested extension element, so each mode is written in only one
            // place.
            if (pivotTable.DataFields[i].ShowDataAs != PivotFieldFormatType.Normal && !pivotTable.DataFields[i].IsExtendedShowDataAs())
            {
                writer.WriteAttributeString(PivotTableKeyWords.ShowDataAs, pivotTable.DataFields[i].GetShowDataAsName(pivotTable.DataFields[i].ShowDataAs));
                if (pivotTable.DataFields[i].ShowDataAs.ToString().Contains("Normal"))
                {
                    // This assignment changes the model's field itself and runs before the number
                    // format index is read for the attribute below, so it affects both the output
                    // and later writes.
                    pivotTable.DataFields[i].Field.NumberFormatIndex = 10;
                }
            }

            writer.WriteAttributeString(PivotTableKeyWords.BaseField, pivotTable.DataFields[i].BaseField.ToString());
            writer.WriteAttributeString(PivotTableKeyWords.BaseItem, pivotTable.DataFields[i].BaseItem.ToString());
            writer.WriteAttributeString(PivotTableKeyWords.NumberFormatId, pivotTable.DataFields[i].Field.NumberFormatIndex.ToString());
            // Extended show-data-as modes are written as three nested elements, with the mode name
            // on the innermost one.
            if (pivotTable.DataFields[i].IsExtendedShowDataAs())
            {
                writer.WriteStartElement(String.Empty);
                writer.WriteStartElement(String.Empty, String.Empty);
                writer.WriteAttributeString(String.Empty, String.Empty);
                writer.WriteStartElement(String.Empty, String.Empty, String.Empty);
                writer.WriteAttributeString(String.Empty, pivotTable.DataFields[i].GetShowDataAsName(pivotTable.DataFields[i].ShowDataAs));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the data field's subtotal function. Default and None write nothing. Any other value
    /// is cast to PivotSubtotalTypes2007 and written by name, which relies on the two enums sharing
    /// numeric values; a value with no named member is written as its number by Enum.ToString.
    /// </summary>
    internal static void WriteSubtotalType(XmlWriter writer, SubtotalTypes subtotal)
    {
        if (subtotal == SubtotalTypes.Default)
            return;
        if (subtotal == SubtotalTypes.None)
            return;
        PivotSubtotalTypes2007 subtotalType = (PivotSubtotalTypes2007)subtotal;
        writer.WriteAttributeString(String.Empty, subtotalType.ToString());
    }

    /// <summary>
    /// Writes one pivot-field element for every field in the collection, in collection order, and
    /// returns the page-axis fields found on the way. A null or empty collection writes no wrapper
    /// and returns an empty list.
    /// </summary>
    private static List<XlsPivotField> WritePivotFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        PivotTableFields fieldCollection = pivotTable.PivotFields;
        List<XlsPivotField> pageFields = new List<XlsPivotField>();
        if (fieldCollection == null)
            return pageFields;
        if (fieldCollection.Count == 0)
            return pageFields;
        writer.WriteStartElement(String.Empty);
        for (int i = 0, stop = fieldCollection.Count; i < stop; i++)
        {
            XlsPivotField field = fieldCollection[i];
            if (field.Axis == AxisTypes.Page)
                pageFields.Add(field);
            WritePivotItems(writer, field, pivotTable);
        }
        writer.WriteEndElement();
        return pageFields;
    }

    /// <summary>
    /// Writes one pivot field's attributes and, for fields on an axis, its item list. The field
    /// name is written only when it differs from the cache field's name, so unrenamed fields
    /// inherit the cache name.
    /// </summary>
    private static void WritePivotItems(XmlWriter writer, XlsPivotField pivotField, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotField == null)
            throw new ArgumentNullException("pivotField");
        writer.WriteStartElement(PivotTableKeyWords.PivotField);

        if (pivotField.Name != pivotField.CacheField.Name)
        {
            writer.WriteAttributeString(PivotTableKeyWords.AttributeName, pivotField.Name);
        }

        string subtotalCaption = pivotField.SubtotalCaption;
        if (!string.IsNullOrEmpty(subtotalCaption))
        {
            writer.WriteAttributeString(PivotTableKeyWords.SubtotalCaption, pivotField.SubtotalCaption);
        }

        AxisTypes axis = pivotField.Axis;
        // The axis attribute is written only for fields placed on an axis other than Data. The
        // value comes from casting to PivotAxisTypes2007 and taking its name, which relies on
        // matching numeric values.
        if (axis != AxisTypes.None && axis != AxisTypes.Data)
        {
            PivotAxisTypes2007 axisType = (PivotAxisTypes2007)axis;
            writer.WriteAttributeString(PivotTableKeyWords.AxisName, axisType.ToString());
        }

        WriteBoolAttribute(writer, PivotTableKeyWords.AttributeDataField, pivotField.IsAutoShow, false);
        // Field layout follows Options.RowLayout, not the LayoutType used for the root element.
        // Outline and Tabular add attributes; any other layout adds none.
        PivotTableLayoutType layoutType = pivotTable.Options.RowLayout;

        switch (layoutType)
        {
            case PivotTableLayoutType.Outline:
                writer.WriteAttributeString(PivotTableKeyWords.ShowAll, String.Empty);
                break;
            case PivotTableLayoutType.Tabular:
                writer.WriteAttributeString(PivotTableKeyWords.ShowAll, PivotTableKeyWords.Attribute_Item);
                writer.WriteAttributeString(PivotTableKeyWords.DefaultAttributeName, PivotTableKeyWords.Attribute_Item);
                break;
            default:
                break;
        }

        if (!pivotField.SubtotalTop)
        {
            writer.WriteAttributeString(String.Empty, String.Empty);
        }

        WriteBoolAttribute(writer, String.Empty, pivotField.CanDragOff, true);
        WriteBoolAttribute(writer, String.Empty, pivotField.CanDragToColumn, true);
        WriteBoolAttribute(writer, String.Empty, pivotField.CanDragToData, true);
        WriteBoolAttribute(writer, String.Empty, pivotField.CanDragToPage, true);
        WriteBoolAttribute(writer, String.Empty, pivotField.CanDragToRow, true);
        // The flag is inverted before writing: ShowNewItemsOnRefresh false passes true.
        WriteBoolAttribute(writer, String.Empty, !pivotField.ShowNewItemsOnRefresh, true);
        WriteBoolAttribute(writer, String.Empty, pivotField.ShowNewItemsInFilter, false);
        WriteBoolAttribute(writer, String.Empty, pivotField.ShowBlankRow, false);
        WriteBoolAttribute(writer, String.Empty, pivotField.ShowPageBreak, false);
        // Items per page passes 10 as the default value to SheetXmlWriter4.WriteIntAttribute.
        SheetXmlWriter4.WriteIntAttribute(writer, String.Empty, pivotField.ItemsPerPage, 10);
        WriteBoolAttribute(writer, String.Empty, pivotField.IsMeasureField, false);
        WriteBoolAttribute(writer, String.Empty, pivotField.IsMultiSelected, false);
        WriteBoolAttribute(writer, String.Empty, pivotField.IsShowAllItems, true);
        WriteBoolAttribute(writer, String.Empty, pivotField.ShowDropDown, false);
        WriteBoolAttribute(writer, String.Empty, pivotField.ShowPropAsCaption, false);
        WriteBoolAttribute(writer, String.Empty, pivotField.ShowToolTip, false);
        WriteBoolAttribute(writer, String.Empty, pivotField.IsDefaultDrill, false);
        WriteBoolAttribute(writer, String.Empty, pivotField.IsDataSourceSorted, false);
        WriteBoolAttribute(writer, String.Empty, pivotField.IsAllDrilled, false);

        // SortType is written lower-cased only when it has a value.
        Nullable<PivotFieldSortType> sortType = pivotField.SortType;
        if (sortType.HasValue)
        {
            writer.WriteAttributeString(PivotTableKeyWords.SortType, pivotField.SortType.ToString().ToLower());
        }

        string caption = pivotField.Caption;
        if (caption != null)
        {
            if (caption.Length > 0)
                writer.WriteAttributeString(String.Empty, caption);
        }

        SheetXmlWriter4.WriteIntAttribute(writer, String.Empty, pivotField.NumberFormatIndex, 0);
        if (pivotField.DataField)
        {
            WriteFunction(writer, pivotField);
        }
        // Subtotal flags are written for every field, whatever its axis.
        WriteFunction(writer, pivotField.Subtotals);

        // Only fields on an axis other than Data get an items element; fields on no axis or on the
        // data axis stop here.
        if (axis != AxisTypes.Data && axis != AxisTypes.None)
        {
            WritePivotFieldItemOptions(writer, pivotField);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Expands a subtotal flag set into one boolean write per function. Default writes nothing, and
    /// None writes a single false. For any other value, each of the eleven functions is tested
    /// against the set; Sum|Count, for example, passes true for Sum and Count and false for the
    /// other nine.
    /// </summary>
    private static void WriteFunction(XmlWriter writer, SubtotalTypes functionType)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (functionType == SubtotalTypes.Default)
        {
            return;
        }
        if (functionType == SubtotalTypes.None)
        {
            SheetXmlWriter4.WriteBoolAttribute(writer, PivotTableKeyWords.SubtotalName, false, true);
            return;
        }
        WriteFunction(writer, functionType, SubtotalTypes.Sum, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Counta, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Average, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Max, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Min, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Product, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Count, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Stdev, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Stdevp, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Var, false, PivotTableKeyWords.SubtotalName);
        WriteFunction(writer, functionType, SubtotalTypes.Varp, false, PivotTableKeyWords.SubtotalName);
    }

    /// <summary>
    /// Bitwise AND of the set with one function flag; a nonzero result means that function is
    /// included, so SubtotalTypes must hold flag values.
    /// </summary>
    private static void WriteFunction(XmlWriter writer, SubtotalTypes subtotalType, SubtotalTypes isTrue, bool isWriteDefaultZero, string key)
    {
        bool write = (subtotalType & isTrue) != 0;
        SheetXmlWriter4.WriteBoolAttribute(writer, key, write, isWriteDefaultZero);
    }

    /// <summary>
    /// Writes the field's DataField flag, passing false as the default to SheetXmlWriter4.
    /// </summary>
    private static void WriteFunction(XmlWriter writer, XlsPivotField pivotField)
    {
        SheetXmlWriter4.WriteBoolAttribute(writer, PivotTableKeyWords.DataFieldIsDataField, pivotField.DataField, false);
    }

    /// <summary>
    /// Writes the items element of an axis field. Cache items are collected in value order first.
    /// When the field has item options, those are written by their keys, skipping the -1 entry.
    /// When it has none, every cache item is written by its original cache index in sorted order.
    /// Subtotal items and any stored auto-sort follow.
    /// </summary>
    private static void WritePivotFieldItemOptions(XmlWriter writer, XlsPivotField pivotField)
    {
        SortedList<SortKey, object> items = GetItemSequence(pivotField.CacheField);
        Dictionary<int, PivotItemOptions> itemOptions = pivotField.ItemOptions;
        // When the field has no item options, one null entry per cache item is added to
        // pivotField.ItemOptions, plus a default-type entry under key -1.
        if (itemOptions == null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                pivotField.ItemOptions.Add(items.Keys[i].Index, null);
            }
            PivotItemOptions option = new PivotItemOptions();
            option.ItemType = PivotItemType.Default;
            pivotField.ItemOptions.Add(-1, option);
        }

        // The element is skipped only when there are no options, no cache items, no stored
        // auto-sort, and subtotals are None; any one of these is enough to write it.
        if (itemOptions.Count <= 0 && items.Count <= 0 && pivotField.PreservedAutoSort == null && pivotField.Subtotals == SubtotalTypes.None)
            return;

        writer.WriteStartElement(PivotTableKeyWords.PivotFieldItems);
        if (itemOptions.Count > 0)
        {
            foreach (KeyValuePair<int, PivotItemOptions> pair in itemOptions)
            {
                // Key -1 holds the field-level item type, not a cache item, so it gets no item
                // element here.
                if (pair.Key == -1)
                    continue;
                writer.WriteStartElement(PivotTableKeyWords.Item);
                writer.WriteAttributeString(PivotTableKeyWords.Attribute_Item, pair.Key.ToString());
                if (pair.Value != null)
                {
                    WriteItemOption(writer, pair.Key, pair.Value);
                }
                writer.WriteEndElement();
            }
        }
        else if (items.Count > 0)
        {
            // Items come from the SortedList, so they are ordered by cached value while the
            // original index is written. Cache values "b","a","c" give item indexes 1, 0, 2.
            for (int index = 0, t = items.Count; index < t; index++)
            {
                writer.WriteStartElement(PivotTableKeyWords.Item);
                writer.WriteAttributeString(PivotTableKeyWords.Attribute_Item, items.Keys[index].Index.ToString());
                writer.WriteEndElement();
            }
        }

        WriteItemOption(writer, pivotField.Subtotals);
        WriteUnusedFields(writer, pivotField);
        writer.WriteEndElement();
    }

    private static void WriteUnusedFields(XmlWriter writer, XlsPivotField pivotField)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotField == null)
            throw new ArgumentNullException("pivotField");
        Stream autoSort = pivotField.PreservedAutoSort;
        if (autoSort != null)
        {
            autoSort.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, autoSort);
        }
    }

    /// <summary>
    /// Writes attributes for one item's options. The -1 key writes only the item type. For other
    /// keys, each true flag adds an attribute, Caption is added when non-null, and ShowDetails adds
    /// one when it is false.
    /// </summary>
    private static void WriteItemOption(XmlWriter writer, int key, PivotItemOptions option)
    {
        if (key == -1)
        {
            WritePivotItemType(writer, option.ItemType);
            return;
        }
        if (option.IsHidden)
            writer.WriteAttributeString(PivotTableKeyWords.Hidden, String.Empty);
        if (option.HasChildItems)
            writer.WriteAttributeString(String.Empty, String.Empty);
        if (option.IsExpanded)
            writer.WriteAttributeString(String.Empty, String.Empty);
        if (option.IsDrillAcross)
            writer.WriteAttributeString(PivotTableKeyWords.AttributeDrillAcrossAttributes, String.Empty);
        if (option.IsCalculated)
            writer.WriteAttributeString(String.Empty, String.Empty);
        if (option.IsMissing)
            writer.WriteAttributeString(String.Empty, String.Empty);
        if (option.Caption != null)
            writer.WriteAttributeString(String.Empty, option.Caption);
        if (option.HasStringValue)
            writer.WriteAttributeString(String.Empty, String.Empty);
        if (!option.ShowDetails)
            writer.WriteAttributeString(String.Empty, String.Empty);
    }

    /// <summary>
    /// Writes an item type by name after casting to XLSXPivotItemType, which relies on matching
    /// numeric values. The defaults member is written as "data"; every other member is written by
    /// its enum name.
    /// </summary>
    private static void WritePivotItemType(XmlWriter writer, PivotItemType val)
    {
        XLSXPivotItemType pivotItemType = (XLSXPivotItemType)val;

        if (pivotItemType == XLSXPivotItemType.defaults)
        {
            writer.WriteAttributeString(PivotTableKeyWords.AttributeName, "data");
            return;
        }

        writer.WriteAttributeString(PivotTableKeyWords.AttributeName, pivotItemType.ToString());
    }

    /// <summary>
    /// Writes subtotal items. None writes nothing, and Default writes one default item. Otherwise
    /// one item element is written for every member of PivotSubtotalItems2007 except None whose
    /// bits overlap the set, in the order Enum.GetValues returns, which sorts members by value.
    /// </summary>
    private static void WriteItemOption(XmlWriter writer, SubtotalTypes itemOptions)
    {
        if (itemOptions == SubtotalTypes.None)
            return;
        if (itemOptions == SubtotalTypes.Default)
        {
            writer.WriteStartElement(PivotTableKeyWords.Default);
            writer.WriteAttributeString(PivotTableKeyWords.Default, PivotTableKeyWords.Default);
            writer.WriteEndElement();
            return;
        }
        PivotSubtotalItems2007[] lstPivotSubtotalType = (PivotSubtotalItems2007[])Enum.GetValues(typeof(PivotSubtotalItems2007));
        PivotSubtotalItems2007 optionType = (PivotSubtotalItems2007)itemOptions;
        for (int i = 0, stop = lstPivotSubtotalType.Length; i < stop; ++i)
        {
            PivotSubtotalItems2007 item = lstPivotSubtotalType[i];

            if (item == PivotSubtotalItems2007.None)
                continue;
            if ((optionType & item) == PivotSubtotalItems2007.None)
                continue;
            writer.WriteStartElement(PivotTableKeyWords.Item);
            writer.WriteAttributeString(PivotTableKeyWords.Attribute_Item, item.ToString());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns the cache field's items keyed by SortKey, so they are ordered by value and then by
    /// original index. Index breaks ties, so repeated values are not merged: values 5, 3, 5 give
    /// keys (3,1), (5,0), (5,2). The list's values are always null; only the keys are used.
    /// </summary>
    private static SortedList<SortKey, object> GetItemSequence(XlsPivotCacheField cache)
    {
        SortedList<SortKey, object> items = new SortedList<SortKey, object>();

        for (int i = 0, j = cache.ItemCount; i < j; i++)
        {
            object obj = cache.GetValue(i);

            SortKey record = new SortKey();
            record.Key = obj;
            record.Index = i;
            items[record] = null;
        }
        return items;
    }

    /// <summary>
    /// Change lists are replayed from a stored stream when present; otherwise nothing is written.
    /// </summary>
    private static void WriteChanageLists(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        if (pivotTable.PreservedElements.ContainsKey(PivotTableKeyWords.ChangeLists))
        {
            Stream RecordChangeLists = pivotTable.PreservedElements[PivotTableKeyWords.ChangeLists];
            RecordChangeLists.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, RecordChangeLists);
        }
    }

    /// <summary>
    /// Sorting is replayed from a stored stream when present; otherwise nothing is written.
    /// </summary>
    private static void WriteSorting(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pivotTable == null)
            throw new ArgumentNullException("pivotTable");
        if (pivotTable.PreservedElements.ContainsKey(PivotTableKeyWords.Sorting))
        {
            Stream sorting = pivotTable.PreservedElements[PivotTableKeyWords.Sorting];


            sorting.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, sorting);
        }
    }

    /// <summary>
    /// Forwards its arguments unchanged to SheetXmlWriter4.WriteBoolAttribute.
    /// </summary>
    internal static void WriteBoolAttribute(XmlWriter writer, string attributeKey, bool value, bool isWriteDefaultZero)
    {
        SheetXmlWriter4.WriteBoolAttribute(writer, attributeKey, value, isWriteDefaultZero);
    }


    /// <summary>
    /// XmlConvert formats numbers independent of the current culture, so output does not depend on
    /// regional settings.
    /// </summary>
    internal static void WriteByteAttribute(XmlWriter writer, string attributeKey, byte value)
    {
        writer.WriteAttributeString(attributeKey, XmlConvert.ToString(value));
    }

    internal static void WriteUShortAttribute(XmlWriter writer, string attributeKey, ushort value)
    {
        writer.WriteAttributeString(attributeKey, XmlConvert.ToString(value));
    }

    internal static void WriteUIntAttribute(XmlWriter writer, string attributeKey, uint value)
    {
        writer.WriteAttributeString(attributeKey, XmlConvert.ToString(value));
    }

    /// <summary>
    /// Unlike SheetXmlWriter4.WriteIntAttribute, this overload takes no default value and writes
    /// the attribute every time; -5 is written as "-5".
    /// </summary>
    internal static void WriteIntAttribute(XmlWriter writer, string attributeKey, int value)
    {
        writer.WriteAttributeString(attributeKey, XmlConvert.ToString(value));
    }

    /// <summary>
    /// Returns true at the first pivot field marked DataField and false when none is marked,
    /// including for an empty field collection.
    /// </summary>
    internal static bool HasDataField(XlsPivotTable pivotTable)
    {
        XlsPivotField field;
        int index = 0;
        int stop = pivotTable.PivotFields.Count;

        while (index < stop)
        {
            field = pivotTable.PivotFields[index];

            if (field.DataField)
                return true;
            else
                index++;
        }

        return false;
    }

    /// <summary>
    /// Orders cache items by their value and then by their original index. Comparing against an
    /// object that is not a SortKey returns 1.
    /// </summary>
    private class SortKey : IComparable
    {
        public object Key;
        public int Index;

        /// <summary>
        /// Each key holds its own comparer instance; a comparison uses the left-hand key's
        /// comparer.
        /// </summary>
        public IComparer Comparer = new SafeHashComparer();
        public int CompareTo(object obj)
        {
            int diff = 1;
            SortKey other = obj as SortKey;
            if (other != null)
            {
                diff = Comparer.Compare(Key, other.Key);
                if (diff != 0)
                    return diff;
                // Equal values fall back to the index, so two items with the same value never
                // compare as equal.
                return Comparer.Compare(Index, other.Index);
            }
            return diff;
        }

        /// <summary>
        /// Compares values with the default object comparer. When that throws, for example for a
        /// string against a number, where CompareTo rejects the other type, it falls back to the
        /// difference of the two hash codes so that mixed-type items still get an order.
        /// </summary>
        internal class SafeHashComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                int diff;
                try
                {
                    diff = defaultComparer.Compare(x, y);
                }
                catch
                {
                    diff = x.GetHashCode() - y.GetHashCode();
                }
                return diff;
            }

            /// <summary>
            /// Comparer&lt;object&gt;.Default handles nulls itself and otherwise calls IComparable
            /// on the left value.
            /// </summary>
            private IComparer defaultComparer = Comparer<object>.Default;
        }
    }
}
