/*
 * Serializes an in-memory pivot table into a SpreadsheetML pivotTableDefinition element through an
 * XmlWriter. WritePivotTable is the entry point: it either replays a preserved XML stream kept on
 * the worksheet, or writes the root attributes and then calls the child writers in a fixed order.
 * The child writers cover location, pivot fields with their items, row and column axes, page
 * fields, data fields, conditional formats, style info and the extension list. Elements loaded
 * from the source file, such as conditional formats, hierarchies and auto-sort nodes, are kept as
 * streams; each is rewound and copied back in place. Axis writers share the DataFieldPlaceholder
 * marker, and item lists are ordered through the nested SortKey comparer.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.PivotTables;
using System.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PivotTableWriter
{
    /// <summary>
    /// Marker that the axis writers insert into a list of pivot-field indexes where the data
    /// (values) field belongs. It is written out as the field index itself. It cannot clash with a
    /// real entry, because List.IndexOf and PivotTableFields.IndexOf give zero or more, or -1 when
    /// nothing is found.
    /// </summary>
    private const int DataFieldPlaceholder = -2;

    #region pivotTableDefinition

    /// <summary>
    /// Entry point for one pivot table. The worksheet's preserved pivot streams act as a queue:
    /// while any remain, each call consumes the first one instead of generating XML. Only after
    /// they run out does the code build the definition from the model. The child writers at the end
    /// run in a fixed order, and that order is the order of the child elements in the output.
    /// </summary>
    public static void WritePivotTable(XmlWriter writer, XlsPivotTable pivotTable)
    {
        // Both arguments are checked before anything reaches the writer, so a null argument leaves
        // the output untouched.
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));

        XlsWorksheet worksheet = pivotTable.Worksheet;
        // Replay path: the first preserved stream is rewound so the whole node is copied even if
        // it was read earlier. It is then removed, so the next call replays the next one, and the
        // method returns without looking at the model at all.
        if (worksheet.PreservePivotTables.Count > 0)
        {
            Stream preserved = worksheet.PreservePivotTables[0];
            preserved.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, preserved);
            worksheet.PreservePivotTables.RemoveAt(0);
            return;
        }

        // From here on the code requires pivotTable.Options to be a PivotTableOptions. The as-cast
        // gives null for any other type, and the first extension call would then throw
        // NullReferenceException.
        PivotTableOptions extension = pivotTable.Options as PivotTableOptions;

        writer.WriteStartElement(OfficeKeys.pivotTableDefinition, OfficeKeys.NameSpace);

        writer.WriteAttributeString(OfficeKeys.name, pivotTable.Name);

        // The cache index is written with one added, so CacheIndex 0 becomes "1" and CacheIndex 4
        // becomes "5".
        writer.WriteAttributeString(OfficeKeys.cacheId, (pivotTable.CacheIndex + 1).ToString());

        // Each formatting flag goes to the shared boolean helper together with the default value
        // the code pairs with it. Whether an attribute actually appears therefore depends on how
        // that helper compares the value with the default.
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ApplyNumberFormats(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ApplyBorderFormats(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ApplyFontFormats(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ApplyPatternFormats(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ApplyAlignmentFormats(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ApplyWidthHeightFormats(), false);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), pivotTable.IsColumnGrand, true);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), pivotTable.IsRowGrand, true);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), extension.MergeItem(), false);

        // The grand-total caption and the tag are optional: a null or empty string writes no
        // attribute at all, so the writer never emits an empty value here.
        string grandTotalCaption = extension.GetGrandTotalCaption();
        if (grandTotalCaption != null && grandTotalCaption.Length > 0)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), grandTotalCaption);

        string tag = extension.GetTag();
        if (tag != null && tag.Length > 0)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), tag);

        // The layout picks a fixed group of attribute pairs. Compact writes two pairs and Outline
        // writes four. Every other layout value, Tabular included, falls into the middle branch,
        // which writes two pairs.
        PivotTableLayoutType layout = extension.GetLayout();
        if (layout == PivotTableLayoutType.Compact)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
        }
        else if (layout != PivotTableLayoutType.Outline)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
        }

        // The three version numbers are always written through XmlConvert, with no default check,
        // so even a zero version appears in the output.
        WriteIntAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.GetUpdatedVersion());
        WriteIntAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.GetMinRefreshableVersion());
        WriteIntAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.GetCreatedVersion());
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ShowCalculatedMembers(), true);
        // Unlike the grand-total caption, the data caption is written with no null or empty check.
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), extension.GetDataCaption());
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), pivotTable.ShowDataFieldInRow, false);
        // A negative data position means none is set, and then the attribute is left out. For
        // example, -1 writes nothing and 0 writes "0".
        if (extension.GetDataPosition() >= 0)
            WriteIntAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.GetDataPosition());

        // The field-list flag is inverted before it is written: ShowFieldList() returning false
        // sends true to the helper.
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), !extension.ShowFieldList(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.AsteriskTotals(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), pivotTable.EnableDrilldown, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.EditData(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), pivotTable.EnableWizard, false);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), extension.FieldPrintTitles(), false);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), extension.SubtotalHiddenItems(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ShowEmptyRow(), false);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), pivotTable.ShowDrillIndicators, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ShowEmptyColumn(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.EnableFieldProperties(), true);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), pivotTable.RepeatItemsOnEachPrintedPage, false);
        WriteIntAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.GetIndent());
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), pivotTable.DisplayFieldCaptions, true);
        WorksheetXmlWriter.WriteIntAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), extension.GetChartFormat(), 0);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ShowMemberPropertyTips(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.GridDropZones(), false);

        // A true value is sent only for the OverThenDown order. Any other page-field order writes
        // nothing for this attribute.
        if (extension.GetPageFieldsOrder() == PivotPageAreaFieldsOrderType.OverThenDown)
            WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), true, false);

        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ShowMissing(), true);
        // GetMissingCaption() and GetErrorCaption() must not return null, because Length is read
        // with no null check. An empty caption writes no attribute.
        if (extension.GetMissingCaption().Length > 0)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), extension.GetMissingCaption());

        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 13), extension.ShowError(), false);
        if (extension.GetErrorCaption().Length > 0)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), extension.GetErrorCaption());

        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 13), extension.ShowDataTips(), true);
        // The sort-ascending flag is written as a fixed attribute value only when it is true. When
        // it is false the attribute is left out entirely.
        if (extension.FieldListSortAscending())
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));

        // Each child writer emits its own element or elements, and some emit nothing when the
        // model has no content. Moving a call changes where its element appears inside
        // pivotTableDefinition. SpreadsheetML defines those children as an ordered sequence, so
        // the order matters.
        WriteLocation(writer, pivotTable);
        WritePivotFields(writer, pivotTable);
        WriteRowFields(writer, pivotTable);
        WriteColumnFields(writer, pivotTable);
        WritePageFields(writer, pivotTable);
        WriteDataFields(writer, pivotTable);
        WritePreservedConditionalFormats(writer, pivotTable);
        WriteConditionalFormats(writer, pivotTable);
        WritePreservedHorizontalScroll(writer, pivotTable);
        WritePreservedDataFields(writer, pivotTable);
        WriteStyleInfo(writer, pivotTable);
        WritePreservedPivotHierarchies(writer, pivotTable);
        WritePreservedCacheDefinition(writer, pivotTable);
        WriteExtensionList(writer, pivotTable);
        writer.WriteEndElement();
    }

    #region inner

    /// <summary>
    /// Writes the extension list only when IsHideValueRow is set. In that case the extLst element
    /// is always opened, even if no key matches, so the output can be an empty extLst. Only the
    /// entry keyed by the pivot-table-definition extension URI is written, as an ext element. That
    /// entry is itself a dictionary: its Namespace key becomes a nested pivotTableDefinition
    /// element with string attributes, and every other key becomes an attribute on ext.
    /// </summary>
    private static void WriteExtensionList(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        if (!pivotTable.IsHideValueRow)
            return;

        Dictionary<string, object> extLst = pivotTable.ExtLst;
        writer.WriteStartElement(OfficeKeys.extLst);
        foreach (string a in extLst.Keys)
        {
            if (a != null && a == PivotExtensionList.PivotTableDefinition.uri)
            {
                var extdict = extLst[PivotExtensionList.PivotTableDefinition.uri] as Dictionary<string, object>;
                writer.WriteStartElement(OfficeKeys.ext);
                foreach (string extdictkey in extdict.Keys)
                {
                    if (extdictkey.Equals(PivotExtensionList.Namespace))
                    {
                        var namespacedict = extdict[PivotExtensionList.Namespace] as Dictionary<string, string>;
                        writer.WriteStartElement(OfficeKeys.pivotTableDefinition);
                        foreach (string namespacedictkey in namespacedict.Keys)
                        {
                            writer.WriteAttributeString(namespacedictkey, namespacedict[namespacedictkey]);
                        }
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteAttributeString(extdictkey, extdict[extdictkey] as string);
                    }
                }
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Copies the preserved horizontal-scroll node back unchanged, or does nothing when none was
    /// kept. Rewinding to position 0 matters because the same stream is reused every time the
    /// workbook is saved.
    /// </summary>
    private static void WritePreservedHorizontalScroll(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream preservedStream;
        if (writer == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable.PreservedElements.ContainsKey(OfficeKeys.horizontalScroll) == false)
            return;
        preservedStream = pivotTable.PreservedElements[OfficeKeys.horizontalScroll];
        preservedStream.Position = 0L;
        ShapeParser.WriteNodeFromStream(writer, preservedStream);
    }

    /// <summary>
    /// Replays the conditional-formats node captured when the file was loaded. It runs before
    /// WriteConditionalFormats, so a preserved node comes ahead of any generated one.
    /// </summary>
    private static void WritePreservedConditionalFormats(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream preservedStream;
        if (writer == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable.PreservedElements.ContainsKey(OfficeKeys.conditionalFormats) == false)
            return;
        preservedStream = pivotTable.PreservedElements[OfficeKeys.conditionalFormats];
        preservedStream.Position = 0L;
        ShapeParser.WriteNodeFromStream(writer, preservedStream);
    }

    /// <summary>
    /// Replays the preserved pivot-hierarchies node if one was captured, rewinding first so
    /// repeated saves copy the whole node.
    /// </summary>
    private static void WritePreservedPivotHierarchies(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream preservedStream;
        if (writer == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable.PreservedElements.ContainsKey(OfficeKeys.pivotHierarchies) == false)
            return;
        preservedStream = pivotTable.PreservedElements[OfficeKeys.pivotHierarchies];
        preservedStream.Position = 0L;
        ShapeParser.WriteNodeFromStream(writer, preservedStream);
    }

    /// <summary>
    /// Writes the generated conditional formats. A null or empty collection writes nothing.
    /// Otherwise the container carries the count and then one child per format, in collection
    /// order.
    /// </summary>
    private static void WriteConditionalFormats(XmlWriter writer, XlsPivotTable pivotTable)
    {
        PivotConditionalFormatCollection formats;
        if (writer == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable == null)
            throw new ArgumentNullException(OfficeKeys.s);

        formats = pivotTable.PivotConditionalFormats;
        if (formats == null)
            return;
        if (formats.Count <= 0)
            return;
        writer.WriteStartElement(OfficeKeys.ConditionalFormats);
        writer.WriteAttributeString(OfficeKeys.count, formats.Count.ToString());
        int count = formats.Count;
        for (int i = 0; i < count; i++)
        {
            PivotConditionalFormat cf = formats[i];
            WriteConditionalFormat(writer, cf, pivotTable);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one conditional format. The scope enum maps to a fixed string, and any value not
    /// listed, including future ones, falls back to the default branch. The rule type is written as
    /// its enum name in lower case.
    /// </summary>
    private static void WriteConditionalFormat(XmlWriter writer, PivotConditionalFormat format, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 1));
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 1));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 1));

        writer.WriteStartElement(OfficeKeys.ConditionalFormat);
        // The priority goes to the int helper with a default of 0.
        WorksheetXmlWriter.WriteIntAttributeIfChanged(writer, OfficeKeys.count, format.Priority, 0);
        switch (format.Scope)
        {
            case ConditionalFormatScope.DataFields:
                writer.WriteAttributeString(OfficeKeys.scope, OfficeKeys.CacheField);
                break;
            case ConditionalFormatScope.Intersections:
                writer.WriteAttributeString(OfficeKeys.scope, OfficeKeys.ValuesField);
                break;
            case ConditionalFormatScope.Selections:
                writer.WriteAttributeString(OfficeKeys.scope, OfficeKeys.textSelection);
                break;
            default:
                writer.WriteAttributeString(OfficeKeys.scope, OfficeKeys.textField);
                break;
        }
        writer.WriteAttributeString(OfficeKeys.rules, format.Type.ToString().ToLower());
        if (format.Rules != null)
            WriteConditionalFormatRules(writer, format, pivotTable);
        // Area definitions are not rebuilt from the model. They are copied from the stream kept on
        // the format, after rewinding it to the start.
        if (format.PivotAreasStream != null)
        {
            format.PivotAreasStream.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, format.PivotAreasStream);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a count attribute and then hands every rule, in order, to
    /// ConditionalFormatRuleWriter.WriteRule. A null or empty rule collection writes nothing.
    /// </summary>
    private static void WriteConditionalFormatRules(XmlWriter writer, PivotConditionalFormat format, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (format == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable == null)
            throw new ArgumentNullException(OfficeKeys.s);

        ConditionalFormatRuleCollection rules = format.Rules;
        if (rules == null)
            return;
        if (rules.Count <= 0)
            return;
        writer.WriteStartElement(OfficeKeys.pivotAreas);
        writer.WriteAttributeString(OfficeKeys.count, rules.Count.ToString());
        int count = rules.Count;
        for (int i = 0; i < count; i++)
        {
            PivotFieldSettings cf = rules[i];
            ConditionalFormatRuleWriter.WriteRule(writer, cf);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the page (filter) fields. The container element is opened lazily at the first field
    /// on the page axis and closed only if it was opened, so a table with no page fields writes no
    /// container.
    /// </summary>
    private static void WritePageFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        bool has_no_start = true;
        bool use_page_fields = false;
        int field_count = pivotTable.PageFields.Count;
        // For formats other than 97-2003, when the number of page-axis fields equals
        // PageFields.Count, the ordered PivotPageFields collection is walked instead. Otherwise
        // the code checks the first PageFields.Count entries of PivotFields by position and skips
        // any entry whose axis is not Page.
        if (pivotTable.Workbook.Version != ExcelVersion.Version97to2003
            && pivotTable.GetFieldsByAxis(AxisTypes.Page).Count == pivotTable.PageFields.Count)
        {
            use_page_fields = true;
            field_count = pivotTable.PivotPageFields.Count;
        }

        XlsPivotField page_field;
        for (int index = 0; index < field_count; index++)
        {
            if (use_page_fields)
                page_field = pivotTable.PivotPageFields[index] as XlsPivotField;
            else
                page_field = (XlsPivotField)pivotTable.PivotFields[index];
            if (page_field.Axis != AxisTypes.Page)
                continue;

            if (has_no_start)
            {
                writer.WriteStartElement(OfficeKeys.PageFields);
                has_no_start = false;
            }
            writer.WriteStartElement(OfficeKeys.pageField);
            writer.WriteAttributeString(OfficeKeys.field, page_field.FieldIndex.ToString());
            // The selected-item index is written only for a single selection: an index of -1 or
            // below, or a multi-selected field, writes no item attribute.
            if (page_field.ItemIndex > -1 && !page_field.IsMultiSelected)
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), page_field.ItemIndex.ToString());
            if (page_field.Hierarchy != 0)
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), page_field.Hierarchy.ToString());
            // Name and caption are written only when they contain something other than whitespace.
            // For example, a name of "  " is left out.
            if (page_field.Name != null && !"".Equals(page_field.Name.Trim()))
                writer.WriteAttributeString(OfficeKeys.name, page_field.Name);
            if (page_field.Cap != null && !"".Equals(page_field.Cap.Trim()))
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), page_field.Cap.ToString());
            writer.WriteEndElement();
        }

        if (!has_no_start)
            writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the style-info element. A non-empty custom style name wins over the built-in style.
    /// With an empty custom name, the built-in style is written as its enum name only when it has a
    /// value, and otherwise no name attribute is written.
    /// </summary>
    private static void WriteStyleInfo(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 1));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 1));

        writer.WriteStartElement(RecordTableEnumerator.GetString("", 1));
        PivotBuiltInStyles? builtInStyle = pivotTable.BuiltInStyle;
        if (pivotTable.CustomTableStyleName == string.Empty && builtInStyle.HasValue)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 1), builtInStyle.ToString());
        else if (pivotTable.CustomTableStyleName != string.Empty)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 1), pivotTable.CustomTableStyleName);

        // The row and column header flags are paired with default false, and the stripe flags with
        // default true.
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 1), pivotTable.ShowRowHeaderStyle, false);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 1), pivotTable.ShowColHeaderStyle, false);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 1), pivotTable.ShowRowStripes, true);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 1), pivotTable.ShowColStripes, true);
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.GetString("", 1), pivotTable.ShowLastCol, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The data field joins the row axis only when ShowDataFieldInRow is set. WriteColumnFields
    /// passes the opposite flag, so the placeholder lands on exactly one of the two axes.
    /// </summary>
    private static void WriteRowFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        WriteAxisFields(writer, pivotTable, AxisTypes.Row, OfficeKeys.RowFields, OfficeKeys.field, pivotTable.ShowDataFieldInRow);
    }

    private static void WriteColumnFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        WriteAxisFields(writer, pivotTable, AxisTypes.Column, OfficeKeys.ColumnFields, OfficeKeys.field, !pivotTable.ShowDataFieldInRow);
    }

    /// <summary>
    /// Builds the list of field indexes for one axis, then writes it as a fields element and its
    /// matching items element. The index list can pass through up to three steps before writing: it
    /// is reordered by ColFieldsOrder, the data-field marker is inserted, and for newer formats the
    /// list is rebuilt from PivotRowFields. Only the elementName values that match the lookup
    /// strings trigger the reorder and rebuild steps.
    /// </summary>
    private static void WriteAxisFields(XmlWriter writer, XlsPivotTable pivotTable, AxisTypes axis, string elementName, string itemsName, bool includeDataField)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 10));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 10));

        List<int> indexes = new List<int>();
        PivotTableFields fields = pivotTable.PivotFields;
        // Each field on the axis is turned into its position in the pivot table's field
        // collection.
        List<XlsPivotField> axisFields = pivotTable.GetFieldsByAxis(axis);
        for (int i = 0; i < axisFields.Count; i++)
        {
            indexes.Add(fields.IndexOf((PivotField)axisFields[i]));
        }

        // Reorder step. Every entry of ColFieldsOrder found in the list is removed once, and those
        // entries are then put back at the front in ColFieldsOrder's sequence. Entries not in the
        // list are skipped. Example: list [3,1,5] with order [5,7,3] gives [1] after removal, then
        // [5,3,1].
        if (RecordTableEnumerator.GetString("", 10).Equals(elementName))
        {
            List<int> skipped = new List<int>();
            List<int> order = pivotTable.ColFieldsOrder;
            for (int i = 0; i < order.Count; i++)
            {
                if (!indexes.Contains(order[i]))
                {
                    skipped.Add(i);
                    continue;
                }
                for (int j = 0; j < indexes.Count; j++)
                {
                    if (order[i] == indexes[j])
                    {
                        indexes.RemoveAt(j);
                        break;
                    }
                }
            }
            // Walking the order backwards and inserting each entry at 0 leaves the kept entries in
            // their forward order at the front.
            for (int i = order.Count - 1; i >= 0; i--)
            {
                if (!skipped.Contains(i))
                    indexes.Insert(0, order[i]);
            }
        }

        // The marker is added only when there are two or more data fields. It goes at the data
        // position when that is within 0 up to Count−1, and is appended otherwise. Example:
        // [5,3,1] with position 1 gives [5,-2,3,1]. Position 3 or -1 gives [5,3,1,-2].
        if (includeDataField && pivotTable.DataFields.Count > 1)
        {
            int position = (pivotTable.Options as PivotTableOptions).GetDataPosition();
            if (position < indexes.Count && position >= 0)
                indexes.Insert(position, DataFieldPlaceholder);
            else
                indexes.Add(DataFieldPlaceholder);
        }

        // For newer formats, the list for the matching element is replaced by the indexes of
        // PivotRowFields in that collection's order. A copy of the previous list is kept so the
        // data-field marker can be put back.
        if (elementName == RecordTableEnumerator.GetString("", 10)
            && pivotTable.Workbook.Version != ExcelVersion.Version97to2003
            && indexes.Count > 0)
        {
            int[] previous = new int[indexes.Count];
            indexes.CopyTo(previous, 0);
            indexes.Clear();
            foreach (IPivotField rowField in pivotTable.PivotRowFields)
            {
                indexes.Add(fields.IndexOf((XlsPivotField)rowField as PivotField));
            }
            RestoreDataFieldPlaceholder(indexes, previous);
        }

        // Each index, including -2 for the data field, becomes one child element with the index as
        // text. An empty list writes no fields element, but WriteAxisItems still runs.
        int count = indexes.Count;
        if (count > 0)
        {
            writer.WriteStartElement(elementName);
            for (int i = 0; i < count; i++)
            {
                int index = indexes[i];
                writer.WriteStartElement(RecordTableEnumerator.GetString("", 10));
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 10), index.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        WriteAxisItems(writer, indexes, itemsName, pivotTable);
    }

    /// <summary>
    /// Puts the data-field marker back into a rebuilt list. When both lists have the same length,
    /// nothing changes. An empty rebuilt list takes the previous list whole. Otherwise the first
    /// marker in the previous list is inserted at the same position, or appended if that position
    /// lies past the end. Example: previous [5,-2,3] and rebuilt [5,3] give [5,-2,3].
    /// </summary>
    private static void RestoreDataFieldPlaceholder(List<int> indexes, int[] previous)
    {
        if (indexes.Count == previous.Length)
            return;
        if (indexes.Count == 0 && previous.Length != 0)
            indexes.AddRange(previous);
        for (int i = 0; i < previous.Length; i++)
        {
            // The Contains check stops a second marker from being added, so the list holds at most
            // one marker even if the previous list had several.
            if (previous[i] != DataFieldPlaceholder || indexes.Contains(DataFieldPlaceholder))
                continue;
            if (i >= indexes.Count)
                indexes.Add(DataFieldPlaceholder);
            else
                indexes.Insert(i, DataFieldPlaceholder);
        }
    }

    /// <summary>
    /// Writes the items element for an axis. When a matching preserved items stream exists on the
    /// table, it is rewound and copied instead, and the method returns without using the indexes.
    /// Otherwise an empty index list writes one attribute and a single empty child. A non-empty
    /// list writes one nested pair of elements per index, so three indexes give three entries.
    /// </summary>
    private static void WriteAxisItems(XmlWriter writer, List<int> indexes, string itemsName, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 15));
        if (indexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 15));

        if (itemsName == RecordTableEnumerator.GetString("", 15) && pivotTable.ColumnItemsStream != null)
        {
            pivotTable.ColumnItemsStream.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, pivotTable.ColumnItemsStream);
            return;
        }
        if (itemsName == RecordTableEnumerator.GetString("", 15) && pivotTable.RowItemsStream != null)
        {
            pivotTable.RowItemsStream.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, pivotTable.RowItemsStream);
            return;
        }

        writer.WriteStartElement(itemsName);
        if (indexes.Count <= 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15));
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 15));
            writer.WriteEndElement();
        }
        else
        {
            int count = indexes.Count;
            for (int i = 0; i < count; i++)
            {
                writer.WriteStartElement(RecordTableEnumerator.GetString("", 15));
                writer.WriteStartElement(RecordTableEnumerator.GetString("", 15));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Pairs every data-field slot with a pivot field. Each pivot field flagged as a data field is
    /// added once, plus once more for each additional DataFields entry whose cache-field index
    /// equals that field's position. For example, field 2 used by three data fields appears three
    /// times. Slot i is then written together with DataFields[i].
    /// </summary>
    private static void WriteDataFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        List<XlsPivotField> pivotPageIndex = new List<XlsPivotField>();
        for (int j = 0; j < pivotTable.PivotFields.Count; j++)
        {
            if (!pivotTable.PivotFields[j].DataField)
                continue;
            pivotPageIndex.Add((XlsPivotField)pivotTable.PivotFields[j]);
            int usage_count = 0;
            for (int i = 0; i < pivotTable.DataFields.Count; i++)
            {
                if (pivotTable.DataFields[i].Field.CacheField.Index == j)
                    usage_count++;
            }
            for (int i = 1; i < usage_count; i++)
            {
                pivotPageIndex.Add((XlsPivotField)pivotTable.PivotFields[j]);
            }
        }

        int num1 = pivotPageIndex.Count;
        // With no flagged data fields nothing is written, not even an empty dataFields element.
        if (num1 <= 0)
            return;

        writer.WriteStartElement(OfficeKeys.dataFields);
        writer.WriteAttributeString(OfficeKeys.count, num1.ToString());
        for (int i = 0; i < num1; i++)
        {
            writer.WriteStartElement(OfficeKeys.dataField);
            XlsPivotField field = pivotPageIndex[i];
            string attribute_name = field.Name;
            int attribute_cache_id = field.CacheField.Index;
            // When the pivot field's name differs from the data field in the same slot, both the
            // name and the cache index are taken from the data field. So a renamed data field, for
            // example a sum with a custom caption, keeps its own name.
            if (field.Name != pivotTable.DataFields[i].Name)
            {
                attribute_name = pivotTable.DataFields[i].Name;
                attribute_cache_id = pivotTable.DataFields[i].Field.CacheField.Index;
            }
            writer.WriteAttributeString(OfficeKeys.name, attribute_name);
            writer.WriteAttributeString(OfficeKeys.fld, attribute_cache_id.ToString());
            WriteSubtotalType(writer, pivotTable.DataFields[i].Subtotal);

            // Show-as modes that need the extended form are not written here. They go into the
            // extension block further down, so each mode appears in only one of the two places.
            if (pivotTable.DataFields[i].ShowDataAs != PivotFieldFormatType.Normal
                && !pivotTable.DataFields[i].RequiresExtendedShowAs())
            {
                writer.WriteAttributeString(OfficeKeys.showDataAs, pivotTable.DataFields[i].GetShowDataAsName(pivotTable.DataFields[i].ShowDataAs));
                // For show-as modes whose enum name contains "Running", the field's number format
                // index is set to 10 before numFmtId is written. The change stays on the model
                // after the save.
                if (pivotTable.DataFields[i].ShowDataAs.ToString().Contains("Running"))
                    pivotTable.DataFields[i].Field.NumberFormatIndex = 10;
            }

            writer.WriteAttributeString(OfficeKeys.baseField, pivotTable.DataFields[i].BaseField.ToString());
            writer.WriteAttributeString(OfficeKeys.baseItem, pivotTable.DataFields[i].BaseItem.ToString());
            writer.WriteAttributeString(OfficeKeys.numFmtId, pivotTable.DataFields[i].Field.NumberFormatIndex.ToString());

            // Extended show-as modes go into an extLst/ext element carrying the data-field
            // extension URI, with an x14-prefixed dataField child in the X14 namespace that holds
            // the show-as name.
            if (pivotTable.DataFields[i].RequiresExtendedShowAs())
            {
                writer.WriteStartElement(OfficeKeys.extLst);
                writer.WriteStartElement(OfficeKeys.ext, OfficeKeys.NameSpace);
                writer.WriteAttributeString(OfficeKeys.uri, PivotExtensionList.DataField.uri);
                writer.WriteStartElement("x14", OfficeKeys.dataField, PivotExtensionList.X14Namespace);
                writer.WriteAttributeString(OfficeKeys.pivotShowAs, pivotTable.DataFields[i].GetShowDataAsName(pivotTable.DataFields[i].ShowDataAs));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the subtotal function of a data field. Default and None both write nothing. Any other
    /// value is cast to PivotSubtotalTypes2007 by its number and written as that enum's name, so
    /// the two enums must share numeric values. If PivotSubtotalTypes2007 has no member with that
    /// value, Enum.ToString yields the number.
    /// </summary>
    internal static void WriteSubtotalType(XmlWriter writer, SubtotalTypes subtotal)
    {
        if (subtotal == SubtotalTypes.Default)
            return;
        if (subtotal == SubtotalTypes.None)
            return;
        PivotSubtotalTypes2007 subtype = (PivotSubtotalTypes2007)subtotal;
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", 10), subtype.ToString());
    }

    /// <summary>
    /// Writes one pivotField element for each field in collection order, so output position i
    /// matches field index i as used by the axis writers. It also returns the fields on the page
    /// axis. A null or empty collection writes nothing and returns an empty list.
    /// </summary>
    private static List<XlsPivotField> WritePivotFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable == null)
            throw new ArgumentNullException(OfficeKeys.s);

        PivotTableFields fields = pivotTable.PivotFields;
        List<XlsPivotField> addFields = new List<XlsPivotField>();
        if (fields == null || fields.Count == 0)
            return addFields;

        writer.WriteStartElement(OfficeKeys.PivotFields);
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            XlsPivotField field = (XlsPivotField)fields[i];
            if (field.Axis == AxisTypes.Page)
                addFields.Add(field);
            WritePivotField(writer, field, pivotTable);
        }
        writer.WriteEndElement();
        return addFields;
    }

    /// <summary>
    /// Writes one pivotField element. Its attributes come from the field's flags, its subtotals
    /// and, for fields on a row, column or page axis, its items.
    /// </summary>
    private static void WritePivotField(XmlWriter writer, XlsPivotField field, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 7));
        if (field == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 7));

        writer.WriteStartElement(RecordTableEnumerator.GetString("", 7));
        // The name is written only when it differs from the cache field's name, so an unchanged
        // source column name is not repeated.
        if (field.Name != field.CacheField.Name)
            writer.WriteAttributeString(OfficeKeys.name, field.Name);
        if (!string.IsNullOrEmpty(field.SubtotalCaption))
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 7), field.SubtotalCaption);

        // None and Data write no axis attribute. Every other axis value is cast by number to
        // PivotAxisTypes2007 and written as that member's name.
        AxisTypes attribute_axis = field.Axis;
        if (attribute_axis != AxisTypes.None && attribute_axis != AxisTypes.Data)
        {
            PivotAxisTypes2007 axis2007 = (PivotAxisTypes2007)attribute_axis;
            writer.WriteAttributeString(OfficeKeys.axis, axis2007.ToString());
        }

        WriteBooleanAttribute(writer, OfficeKeys.defaultSubtotal, field.IsAutoShow, false);
        // This switch reads Options.RowLayout, not the extension's layout used in WritePivotTable.
        // Outline writes one attribute and Tabular writes two. Compact and any other value write
        // neither.
        PivotTableLayoutType layout = pivotTable.Options.RowLayout;
        switch (layout)
        {
            case PivotTableLayoutType.Outline:
                writer.WriteAttributeString(OfficeKeys.outline, OfficeKeys.ConstNumF);
                break;
            case PivotTableLayoutType.Tabular:
                writer.WriteAttributeString(OfficeKeys.outline, OfficeKeys.ConstNumF);
                writer.WriteAttributeString(OfficeKeys.compact, OfficeKeys.ConstNumF);
                break;
        }
        // The subtotal-top attribute is written with a fixed value only when SubtotalTop is false.
        // True leaves it out.
        if (!field.SubtotalTop)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7));

        WriteBooleanAttribute(writer, OfficeKeys.multipleItemSelectionAllowed, field.CanDragOff, true);
        WriteBooleanAttribute(writer, OfficeKeys.showAll, field.CanDragToColumn, true);
        WriteBooleanAttribute(writer, OfficeKeys.showEmptyRow, field.CanDragToData, true);
        WriteBooleanAttribute(writer, OfficeKeys.showEmptyCol, field.CanDragToPage, true);
        WriteBooleanAttribute(writer, "showheaders", field.CanDragToRow, true);
        WriteBooleanAttribute(writer, "ShowNewItemsOnRefresh", !field.ShowNewItemsOnRefresh, true);
        WriteBooleanAttribute(writer, "ShowRemovedItems", field.ShowNewItemsInFilter, false);
        WriteBooleanAttribute(writer, "insertBlankRow", field.ShowBlankRow, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 7), field.ShowPageBreak, false);
        // The item page count is paired with default 10, while every flag in this block is paired
        // with its own boolean default.
        WorksheetXmlWriter.WriteIntAttributeIfChanged(writer, OfficeKeys.itemPageCount, field.ItemsPerPage, 10);
        WriteBooleanAttribute(writer, OfficeKeys.measureFilter, field.IsMeasureField, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 7), field.IsMultiSelected, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.GetString("", 7), field.IsShowAllItems, true);
        WriteBooleanAttribute(writer, "showDropDowns", field.ShowDropDown, false);
        WriteBooleanAttribute(writer, "showPropTip", field.ShowPropAsCaption, false);
        WriteBooleanAttribute(writer, "showMemberPropertyTips", field.ShowToolTip, false);
        WriteBooleanAttribute(writer, OfficeKeys.dragOverlap, field.IsDefaultDrill, false);
        WriteBooleanAttribute(writer, OfficeKeys.onlyCacheIndex, field.IsDataSourceSorted, false);
        WriteBooleanAttribute(writer, OfficeKeys.allDrilled, field.IsAllDrilled, false);

        // A sort type is written as its lower-cased enum name only when one is set. A null sort
        // type writes no attribute.
        PivotFieldSortType? new_var = field.SortType;
        if (new_var.HasValue)
        {
            writer.WriteAttributeString(OfficeKeys.sortType, new_var.ToString().ToLower());
        }

        string caption_VAR = field.Caption;
        if (caption_VAR != null && caption_VAR.Length > 0)
            writer.WriteAttributeString(OfficeKeys.caption, caption_VAR);

        WorksheetXmlWriter.WriteIntAttributeIfChanged(writer, OfficeKeys.numFmtId, field.NumberFormatIndex, 0);
        if (field.DataField)
            WriteDataFieldFlag(writer, field);
        WriteSubtotalFlags(writer, field.Subtotals);
        // Items are written only for fields placed on a row, column or page axis.
        if (attribute_axis != AxisTypes.Data && attribute_axis != AxisTypes.None)
            WriteItems(writer, field);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Subtotal flags. Default writes nothing, and None writes defaultSubtotal as false. Otherwise
    /// each function is tested separately against the bit mask. For example, Sum|Count sends true
    /// for sum and count and false for the other nine, each paired with default false.
    /// </summary>
    private static void WriteSubtotalFlags(XmlWriter writer, SubtotalTypes subtotals)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 2));
        if (subtotals == SubtotalTypes.Default)
            return;
        if (subtotals == SubtotalTypes.None)
        {
            WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, "defaultSubtotal", false, true);
            return;
        }
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Sum, false, OfficeKeys.sum);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Counta, false, OfficeKeys.countA);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Average, false, OfficeKeys.average);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Max, false, OfficeKeys.max);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Min, false, OfficeKeys.min);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Product, false, OfficeKeys.product);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Count, false, OfficeKeys.count);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Stdev, false, OfficeKeys.stdDev);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Stdevp, false, OfficeKeys.stdDevP);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Var, false, OfficeKeys.var);
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Varp, false, OfficeKeys.varP);
    }

    /// <summary>
    /// A flag is set when its bits overlap the mask. For a single-bit flag, that means the bit is
    /// present.
    /// </summary>
    private static void WriteSubtotalFlag(XmlWriter writer, SubtotalTypes subtotals, SubtotalTypes subtotal, bool defaultValue, string attributeName)
    {
        bool isFlag = (subtotals & subtotal) != 0;
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, attributeName, isFlag, defaultValue);
    }

    private static void WriteDataFieldFlag(XmlWriter writer, XlsPivotField field)
    {
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, OfficeKeys.avgSubtotal, field.DataField, false);
    }

    /// <summary>
    /// Writes the items element for an axis field. Item options keyed by cache item index take
    /// precedence. If there are none, every cache item is listed in sorted value order instead.
    /// Subtotal items and the preserved auto-sort node follow the items inside the same element.
    /// </summary>
    private static void WriteItems(XmlWriter writer, XlsPivotField field)
    {
        SortedList<SortKey, object> sortedItems = GetSortedItems(field.CacheField);
        Dictionary<int, PivotItemOptions> itemOptions = field.ItemOptions;
        if (itemOptions == null)
        {
            for (int i = 0; i < sortedItems.Count; i++)
            {
                field.ItemOptions.Add(sortedItems.Keys[i].Index, null);
            }
            PivotItemOptions options_globalVar = new PivotItemOptions();
            options_globalVar.SetItemType(PivotItemType.Default);
            field.ItemOptions.Add(-1, options_globalVar);
        }

        // When there are no options, no cache items, no preserved auto-sort node, and the
        // subtotals are None, the field writes no items element.
        if (itemOptions.Count <= 0
            && sortedItems.Count <= 0
            && field.PreservedAutoSort == null
            && field.Subtotals == SubtotalTypes.None)
            return;

        writer.WriteStartElement(OfficeKeys.items);
        if (itemOptions.Count > 0)
        {
            foreach (KeyValuePair<int, PivotItemOptions> itemOption in itemOptions)
            {
                // The -1 entry holds the field-wide default item type, not a real item, so no item
                // element is written for it.
                if (itemOption.Key == -1)
                    continue;
                writer.WriteStartElement(OfficeKeys.item);
                writer.WriteAttributeString(OfficeKeys.x, itemOption.Key.ToString());
                if (itemOption.Value != null)
                {
                    WriteItemAttributes(writer, itemOption.Key, itemOption.Value);
                }
                writer.WriteEndElement();
            }
        }
        else
        {
            // Fallback path: items come out in sorted value order, and each one carries its
            // original cache index. Example: cache values "b" at 0 and "a" at 1 write x=1 first,
            // then x=0.
            int count = sortedItems.Count;
            for (int i = 0; i < count; i++)
            {
                writer.WriteStartElement(OfficeKeys.item);
                writer.WriteAttributeString(OfficeKeys.x, sortedItems.Keys[i].Index.ToString());
                writer.WriteEndElement();
            }
        }
        // Subtotal items are written after the regular items, and the auto-sort node comes last,
        // inside the same items element.
        WriteSubtotalItems(writer, field.Subtotals);
        WriteAutoSort(writer, field);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Copies the field's preserved auto-sort node back after rewinding it. When none was kept,
    /// nothing is written.
    /// </summary>
    private static void WriteAutoSort(XmlWriter writer, XlsPivotField field)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 18));
        if (field == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 18));
        Stream preserved = field.PreservedAutoSort;
        if (preserved != null)
        {
            preserved.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, preserved);
        }
    }

    /// <summary>
    /// For the -1 entry, only the item type is written. For a real item, each option set to true
    /// adds one fixed attribute. The name is added when it is non-null, and a fixed attribute is
    /// added when details are not shown.
    /// </summary>
    private static void WriteItemAttributes(XmlWriter writer, int index, PivotItemOptions options)
    {
        if (index == -1)
        {
            WritePivotItemType(writer, options.GetItemType());
            return;
        }

        if (options.IsHidden())
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));

        if (options.IsCalculated())
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));

        if (options.IsMissing())
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));

        if (options.HasChildItems())
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));

        if (options.IsExpanded())
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));

        if (options.HasStringValue())
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));

        if (options.GetName() != null)
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 8), options.GetName());

        if (options.IsDrillAcross())
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));

        if (!options.ShowDetails())
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));
    }

    /// <summary>
    /// The item type is cast by number to XLSXPivotItemType. The defaults member is written as the
    /// ConstNumF key, and every other member as its enum name.
    /// </summary>
    private static void WritePivotItemType(XmlWriter writer, PivotItemType itemType)
    {
        XLSXPivotItemType item = (XLSXPivotItemType)itemType;

        if (item == XLSXPivotItemType.defaults)
        {
            writer.WriteAttributeString(OfficeKeys.t, OfficeKeys.ConstNumF);
            return;
        }

        writer.WriteAttributeString(OfficeKeys.t, item.ToString());
    }

    /// <summary>
    /// Writes subtotal item entries. None writes nothing, and Default writes a single fixed entry.
    /// Otherwise the code writes one i element for each non-zero PivotSubtotalItems2007 member
    /// whose bits overlap the mask. The entries come in the order Enum.GetValues returns, which is
    /// sorted by value, so the output order does not depend on the order of the flags in the mask.
    /// </summary>
    private static void WriteSubtotalItems(XmlWriter writer, SubtotalTypes subtotals)
    {
        if (subtotals == SubtotalTypes.None)
            return;
        if (subtotals == SubtotalTypes.Default)
        {
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 11));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11));
            writer.WriteEndElement();
            return;
        }

        PivotSubtotalItems2007[] subTotalItems = (PivotSubtotalItems2007[])Enum.GetValues(typeof(PivotSubtotalItems2007));
        PivotSubtotalItems2007 itemtype = (PivotSubtotalItems2007)subtotals;
        int count = subTotalItems.Length;
        for (int i = 0; i < count; i++)
        {
            PivotSubtotalItems2007 siItem = subTotalItems[i];
            if (siItem == 0)
                continue;
            if ((itemtype & siItem) == 0)
                continue;
            writer.WriteStartElement(OfficeKeys.i);
            writer.WriteAttributeString(OfficeKeys.t, siItem.ToString());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Builds a sorted list of the cache field's items. Every key holds the item value and its
    /// cache index. Because SortKey breaks ties on the index, two equal values never collide, and
    /// each of the ItemCount items gets its own entry. The values are unused; only the keys matter.
    /// </summary>
    private static SortedList<SortKey, object> GetSortedItems(XlsPivotCacheField cacheField)
    {
        SortedList<SortKey, object> list = new SortedList<SortKey, object>();
        int count = cacheField.ItemCount;
        for (int i = 0; i < count; i++)
        {
            object item = cacheField.GetValue(i);
            SortKey keyValue = new SortKey();
            keyValue.Key = item;
            keyValue.Index = i;
            list[keyValue] = null;
        }
        return list;
    }

    /// <summary>
    /// Writes the location element. The range reference is written only when a location exists. The
    /// page counts are paired with default 0 and the header and data offsets with -1.
    /// </summary>
    private static void WriteLocation(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable == null)
            throw new ArgumentNullException(OfficeKeys.s);

        writer.WriteStartElement(OfficeKeys.Location);
        if (pivotTable.Location != null)
            writer.WriteAttributeString(OfficeKeys.ref_sign, pivotTable.Location.RangeAddressLocal);
        WorksheetXmlWriter.WriteIntAttributeIfChanged(writer, OfficeKeys.colPageCount, pivotTable.ColumnsPerPage, 0);
        WorksheetXmlWriter.WriteIntAttributeIfChanged(writer, OfficeKeys.rowPageCount, pivotTable.RowsPerPage, 0);
        WorksheetXmlWriter.WriteIntAttributeIfChanged(writer, OfficeKeys.firstHeaderRow, pivotTable.FirstHeaderRow, -1);
        WorksheetXmlWriter.WriteIntAttributeIfChanged(writer, OfficeKeys.firstDataRow, pivotTable.FirstDataRow, -1);
        WorksheetXmlWriter.WriteIntAttributeIfChanged(writer, OfficeKeys.firstDataCol, pivotTable.FirstDataCol, -1);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Replays the preserved dataFields node after rewinding it. It runs after WriteDataFields, so
    /// a table can write both a generated and a preserved element.
    /// </summary>
    private static void WritePreservedDataFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream preservedStream;
        if (writer == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable.PreservedElements.ContainsKey(OfficeKeys.dataFields) == false)
            return;
        preservedStream = pivotTable.PreservedElements[OfficeKeys.dataFields];
        preservedStream.Position = 0L;
        ShapeParser.WriteNodeFromStream(writer, preservedStream);
    }

    /// <summary>
    /// Replays the preserved cache-definition node if one was captured, rewinding first so repeated
    /// saves copy the whole node.
    /// </summary>
    private static void WritePreservedCacheDefinition(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream preservedStream;
        if (writer == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable == null)
            throw new ArgumentNullException(OfficeKeys.s);
        if (pivotTable.PreservedElements.ContainsKey(OfficeKeys.pivotCacheDefinition) == false)
            return;
        preservedStream = pivotTable.PreservedElements[OfficeKeys.pivotCacheDefinition];
        preservedStream.Position = 0L;
        ShapeParser.WriteNodeFromStream(writer, preservedStream);
    }

    /// <summary>
    /// Boolean attributes in this class all go through here to the worksheet writer's helper,
    /// together with the given default.
    /// </summary>
    internal static void WriteBooleanAttribute(XmlWriter writer, string name, bool value, bool defaultValue)
    {
        WorksheetXmlWriter.WriteBoolAttributeIfChanged(writer, name, value, defaultValue);
    }

    internal static void WriteByteAttribute(XmlWriter writer, string name, byte value)
    {
        // The numeric writers format with XmlConvert, which gives culture-invariant text. For
        // example, 1500 is always written "1500", with no grouping separators.
        writer.WriteAttributeString(name, XmlConvert.ToString(value));
    }

    internal static void WriteUShortAttribute(XmlWriter writer, string name, ushort value)
    {
        writer.WriteAttributeString(name, XmlConvert.ToString(value));
    }

    internal static void WriteUIntAttribute(XmlWriter writer, string name, uint value)
    {
        writer.WriteAttributeString(name, XmlConvert.ToString(value));
    }

    internal static void WriteIntAttribute(XmlWriter writer, string name, int value)
    {
        writer.WriteAttributeString(name, XmlConvert.ToString(value));
    }

    /// <summary>
    /// Returns true as soon as any pivot field is flagged as a data field. For a table with no
    /// fields the loop does not run and the result is false.
    /// </summary>
    internal static bool HasDataFields(XlsPivotTable pivotTable)
    {
        XlsPivotField pt;
        int count = pivotTable.PivotFields.Count;
        int num2 = 0;
        while (num2 < count)
        {
            pt = (XlsPivotField)pivotTable.PivotFields[num2];
            if (pt.DataField)
            {
                return true;
            }
            num2++;
        }
        return false;
    }

    #endregion
    #endregion

    /// <summary>
    /// Sort key for cache items: it orders by value first and then by cache index. Comparing with
    /// anything that is not a SortKey returns 1, so a SortKey always sorts after such objects.
    /// </summary>
    private class SortKey : IComparable
    {
        public object Key;
        public int Index;
        public IComparer Comparer = new SafeKeyComparer();

        public int CompareTo(object obj)
        {
            SortKey other = obj as SortKey;
            int result = 1;
            if (other != null)
            {
                result = Comparer.Compare(Key, other.Key);
                // When two values compare equal, the cache index breaks the tie. Two keys from
                // different items therefore never compare equal, and each item keeps its own entry
                // in the sorted list.
                if (result == 0)
                    result = Comparer.Compare(Index, other.Index);
            }
            return result;
        }

        /// <summary>
        /// Comparer for mixed item values. Comparer&lt;object&gt;.Default throws when values cannot
        /// be compared, for example a string against a number. In that case the difference of the
        /// two hash codes decides the order.
        /// </summary>
        internal class SafeKeyComparer : IComparer
        {
            private IComparer innerComparer = System.Collections.Generic.Comparer<object>.Default;

            public int Compare(object x, object y)
            {
                int result;
                try
                {
                    result = innerComparer.Compare(x, y);
                }
                catch
                {
                    // This fallback is reached only when the default comparer throws. It orders
                    // incomparable values by hash code rather than by meaning, so that order has
                    // no relation to the values themselves.
                    result = x.GetHashCode() - y.GetHashCode();
                }

                return result;
            }
        }
    }
}
