/*
 * Serializes one pivot table definition to XML through an XmlWriter, emitting the root element
 * with its attributes and then each child section in a fixed order. WritePivotTable is the entry
 * point: it either replays the next stored XML fragment queued on the worksheet, or builds the
 * element from the table and its options object and calls the section writers for location,
 * fields, row and column axes, page fields, data fields, formats, style and extensions. Several
 * sections are copied verbatim from streams kept on the table or on individual fields, and each
 * stream is rewound to position 0 before copying. The row and column writers share a list of field
 * indexes in which -2 stands for the values pseudo-field. The nested CacheItemKey type orders
 * cache items by value and then by original index, so item lists come out sorted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class PivotTableWriter
{
    /// <summary>
    /// Marker stored in an axis field index list in place of a real field position to stand for the
    /// values pseudo-field. Real positions from IndexOf are 0 or more, or -1 when a field is not
    /// found, so -2 never collides with them.
    /// </summary>
    private const int ValuesFieldIndex = -2;

    /// <summary>
    /// Public entry point. Both arguments are checked for null before any output, so a failed check
    /// leaves the writer untouched.
    /// </summary>
    public static void WritePivotTable(XmlWriter writer, XlsPivotTable pivotTable)
    {
        XlsWorksheet worksheet;
        spr4197 options;
        string firstText;
        string secondText;
        Stream preserved;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        worksheet = pivotTable.Worksheet;
        // When the worksheet holds preserved pivot table XML, the first queued stream is written
        // as-is and then removed, and the table's own properties are not used at all. Each call
        // consumes one queued entry, so the nth call on a worksheet replays the nth stored stream,
        // and the order of calls across the worksheet's pivot tables must match the order in which
        // the streams were queued.
        if (worksheet.PreservePivotTables.Count > 0)
        {
            preserved = worksheet.PreservePivotTables[0];
            // Rewinds the stream so the copy starts at its beginning even if it was read before.
            preserved.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, preserved);
            worksheet.PreservePivotTables.RemoveAt(0);
            return;
        }
        // Options is cast with as, so it must be of this type. Otherwise options is null and the
        // first getter call below throws NullReferenceException after the start element has
        // already been written.
        options = pivotTable.Options as spr4197;
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), pivotTable.Name);
        // The stored cache index is written shifted up by one, so a CacheIndex of 0 is written as
        // "1".
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), (pivotTable.CacheIndex + 1).ToString());
        // Each boolean attribute goes through WriteBooleanAttribute with the value and the default
        // given as the last argument. The call order here fixes the attribute order in the output.
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.ayki(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.aykg(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.ayko(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.aykk(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.ayke(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.aykm(), false);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), pivotTable.IsColumnGrand, true);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), pivotTable.IsRowGrand, true);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), options.aykx(), false);
        // This text attribute and the one below are written only when the getter returns a
        // non-null, non-empty string. The getter is called a second time to supply the value.
        firstText = options.__n0b918943df0962bc7a1824c0();
        if (firstText != null && firstText.Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), options.__n0b918943df0962bc7a1824c0());
        }
        secondText = options.__n624b60c58c9d8bfb6ff1886c();
        if (secondText != null && secondText.Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), options.__n624b60c58c9d8bfb6ff1886c());
        }
        // The layout type decides a fixed set of literal attributes. Compact and the fallback
        // branch each write two, Outline writes four. The fallback covers every other layout
        // value.
        if (options.__nb17ef6d19c7a5b1ee83b907c() == PivotTableLayoutType.Compact)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        else if (options.__nb17ef6d19c7a5b1ee83b907c() == PivotTableLayoutType.Outline)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        // Unsigned counts are formatted with XmlConvert, which always uses invariant formatting
        // with no group separators.
        WriteUInt32Attribute(writer, RecordTableEnumerator.b("", 12), options.aykq());
        WriteUInt32Attribute(writer, RecordTableEnumerator.b("", 12), options.aykr());
        WriteUInt32Attribute(writer, RecordTableEnumerator.b("", 12), options.ayks());
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.__n7902699be42c8a8e46fbbb45(), true);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), options.aykl());
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), pivotTable.ShowDataFieldInRow, false);
        // A negative value means no position is stored, and the attribute is then left out.
        // WriteAxisFields reads the same getter to decide where the values marker goes in the axis
        // field list.
        if (options.__n5f9c4ab08cac7457e9111a30() >= 0)
        {
            WriteInt32Attribute(writer, RecordTableEnumerator.b("", 12), options.__n5f9c4ab08cac7457e9111a30());
        }
        // The getter's result is inverted before writing, so a true value from the options is
        // written as false against a default of false.
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), !options.__n6f4b6612125fb3a0daecd279(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.__n9400f1b21cb527d7fa3d3eab(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), pivotTable.EnableDrilldown, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.__nf5ca38f748a1d6eaf726b8a4(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), pivotTable.EnableWizard, false);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), options.aykn(), false);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), options.__n4523540f1504cd17100c4835(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.__n5feceb66ffc86f38d952786c(), false);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), pivotTable.ShowDrillIndicators, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.__nef2d127de37b942baad06145(), false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.__n35135aaa6cc23891b40cb3f3(), true);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), pivotTable.RepeatItemsOnEachPrintedPage, false);
        WriteUInt32Attribute(writer, RecordTableEnumerator.b("", 12), options.__n3fdba35f04dc8c462986c992());
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), pivotTable.DisplayFieldCaptions, true);
        SheetXmlTables.aiby(writer, RecordTableEnumerator.b("", 12), options.__nc6f3ac57944a531490cd3990(), 0);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.ayky(), true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.__n7a61b53701befdae0eeeffae(), false);
        // Only the OverThenDown order produces output, and then always as a literal true with
        // default false. Any other order writes nothing here.
        if (options.__n76a50887d8f1c2e930175542() == PivotPageAreaFieldsOrderType.OverThenDown)
        {
            SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), true, false);
        }
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.ayku(), true);
        // The getter must return a non-null string, because Length is read without a null check.
        // An empty string leaves the attribute out. The same rule applies to the getter checked
        // below.
        if (options.__naea92132c4cbeb263e6ac2bf().Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), options.__naea92132c4cbeb263e6ac2bf());
        }
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 12), options.aykf(), false);
        if (options.__n670671cd97404156226e5079().Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), options.__n670671cd97404156226e5079());
        }
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 12), options.aykj(), true);
        // When this flag is set, a fixed literal attribute is added. When it is clear, nothing is
        // written.
        if (options.aykt())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        // All attributes must be written before this point, because the section writers below add
        // child content and XmlWriter cannot add attributes to an element after its content has
        // started. The calls run in document order, so reordering them changes the element order
        // in the output.
        WriteLocation(writer, pivotTable);
        WritePivotFields(writer, pivotTable);
        WriteRowFields(writer, pivotTable);
        WriteColumnFields(writer, pivotTable);
        WritePageFields(writer, pivotTable);
        WriteDataFields(writer, pivotTable);
        WritePreservedFormats(writer, pivotTable);
        WriteConditionalFormats(writer, pivotTable);
        WritePreservedChartFormats(writer, pivotTable);
        WritePreservedHierarchies(writer, pivotTable);
        WriteStyleInfo(writer, pivotTable);
        WritePreservedFilters(writer, pivotTable);
        WritePreservedHierarchiesUsage(writer, pivotTable);
        WriteExtensionList(writer, pivotTable);
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes the extension list only when IsHideValueRow is set. It walks ExtLst and, for the one
    /// key that matches a fixed name, writes a child element. In that entry's nested dictionary,
    /// string values become attributes and one named entry holding a Dictionary&lt;string,
    /// string&gt; becomes a grandchild element, with its pairs written as attributes.
    /// </summary>
    private static void WriteExtensionList(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Dictionary<string, object> extensions;
        Dictionary<string, object> extension;
        Dictionary<string, string> childAttributes;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (!pivotTable.IsHideValueRow)
        {
            return;
        }
        extensions = pivotTable.ExtLst;
        // The wrapper element is opened before any key is checked, so it is written even when no
        // key in ExtLst matches, and then it comes out empty.
        writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        foreach (string key in extensions.Keys)
        {
            if (key != RecordTableEnumerator.b("", 0))
            {
                continue;
            }
            // The entry is looked up by the fixed name, which equals key at this point. It must
            // hold a Dictionary<string, object>, because with as any other type gives null and the
            // inner loop then throws.
            extension = extensions[RecordTableEnumerator.b("", 0)] as Dictionary<string, object>;
            writer.WriteStartElement(RecordTableEnumerator.b("", 0));
            // String entries are written as attributes on the current element. They must come
            // before the nested-dictionary entry in enumeration order, because XmlWriter cannot
            // add attributes after the grandchild element has been written.
            foreach (string name in extension.Keys)
            {
                if (name.Equals(RecordTableEnumerator.b("", 0)))
                {
                    childAttributes = extension[RecordTableEnumerator.b("", 0)] as Dictionary<string, string>;
                    writer.WriteStartElement(RecordTableEnumerator.b("", 0));
                    foreach (string attributeName in childAttributes.Keys)
                    {
                        writer.WriteAttributeString(attributeName, childAttributes[attributeName]);
                    }
                    writer.WriteEndElement();
                    continue;
                }
                writer.WriteAttributeString(name, extension[name] as string);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Replays a stored fragment from PreservedElements under a fixed key. When the key is absent,
    /// nothing is written. The stream is rewound first so repeated saves copy the whole fragment.
    /// </summary>
    private static void WritePreservedChartFormats(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream stream;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.b("", 3)))
        {
            return;
        }
        stream = pivotTable.PreservedElements[RecordTableEnumerator.b("", 3)];
        stream.Position = 0;
        ShapeParser.WriteNodeFromStream(writer, stream);
    }
    
    /// <summary>
    /// Replays the stored fragment for this section from PreservedElements, rewinding it first.
    /// When the key is absent, the section is left out.
    /// </summary>
    private static void WritePreservedFormats(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream stream;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.b("", 14)))
        {
            return;
        }
        stream = pivotTable.PreservedElements[RecordTableEnumerator.b("", 14)];
        stream.Position = 0;
        ShapeParser.WriteNodeFromStream(writer, stream);
    }
    
    /// <summary>
    /// Uses the same key-lookup-and-replay pattern as the other preserved sections. When no stream
    /// is stored under the key, nothing is written.
    /// </summary>
    private static void WritePreservedFilters(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream stream;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.b("", 14)))
        {
            return;
        }
        stream = pivotTable.PreservedElements[RecordTableEnumerator.b("", 14)];
        stream.Position = 0;
        ShapeParser.WriteNodeFromStream(writer, stream);
    }
    
    /// <summary>
    /// Leaves the section out entirely when the collection is null or empty. Otherwise the count
    /// attribute equals the number of child elements written, because each entry is written exactly
    /// once in index order.
    /// </summary>
    private static void WriteConditionalFormats(XmlWriter writer, XlsPivotTable pivotTable)
    {
        PivotConditionalFormatCollection formats;
        int index;
        int count;
        PivotConditionalFormat format;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        formats = pivotTable.PivotConditionalFormats;
        if (formats == null || formats.Count <= 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), formats.Count.ToString());
        index = 0;
        count = formats.Count;
        while (index < count)
        {
            format = formats[index];
            WriteConditionalFormat(writer, format, pivotTable);
            index++;
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes one conditional format entry. The numeric attribute passes 0 as the default to the
    /// shared helper, and the scope is mapped to a literal.
    /// </summary>
    private static void WriteConditionalFormat(XmlWriter writer, PivotConditionalFormat format, XlsPivotTable pivotTable)
    {
        ConditionalFormatScope scope;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        SheetXmlTables.aiby(writer, RecordTableEnumerator.b("", 5), format.epi, 0);
        scope = format.epk;
        // DataFields, Intersections and Selections each map to their own literal, and every other
        // scope value falls to the default literal.
        switch (scope)
        {
            case ConditionalFormatScope.DataFields: writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5)); break;
            case ConditionalFormatScope.Intersections: writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5)); break;
            case ConditionalFormatScope.Selections: writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5)); break;
            default: writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5)); break;
        }
        // This value is written as the lower-case form of its ToString text.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), format.epn.ToString().ToLower());
        // Pivot areas are written before the replayed stream epp, so any stored content always
        // follows the areas inside this element. The epp stream is rewound before copying.
        if (format.epo != null)
        {
            WritePivotAreas(writer, format, pivotTable);
        }
        if (format.epp != null)
        {
            format.epp.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, format.epp);
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes the pivot area list of one conditional format, with a count attribute matching the
    /// number of children. Each area's XML is produced by spr4602.akge. A null or empty list writes
    /// nothing, so the caller's null check is not the only guard.
    /// </summary>
    private static void WritePivotAreas(XmlWriter writer, PivotConditionalFormat format, XlsPivotTable pivotTable)
    {
        spr6304 areas;
        int index;
        int count;
        spr6530 area;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        areas = format.epo;
        if (areas == null || areas.Count <= 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), areas.Count.ToString());
        index = 0;
        count = areas.Count;
        while (index < count)
        {
            area = areas[index];
            spr4602.akge(writer, area);
            index++;
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes page field entries under a wrapper element. It has no null checks, so pivotTable must
    /// not be null. The source list depends on the workbook version and on the page field counts,
    /// and only fields whose Axis is Page produce an entry.
    /// </summary>
    private static void WritePageFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        bool isFirst;
        bool usePivotPageFields;
        int count;
        XlsPivotField field;
        isFirst = true;
        usePivotPageFields = false;
        count = pivotTable.PageFields.Count;
        // For workbooks other than Version97to2003, when the page-axis field list from asl has the
        // same count as PageFields, PivotPageFields is walked in its own order. Otherwise
        // positions 0 to PageFields.Count - 1 of PivotFields are walked.
        if (pivotTable.Workbook.Version != ExcelVersion.Version97to2003
            && pivotTable.asl(AxisTypes.Page).Count == pivotTable.PageFields.Count)
        {
            usePivotPageFields = true;
            count = pivotTable.PivotPageFields.Count;
        }
        for (int index = 0; index < count; index++)
        {
            if (usePivotPageFields)
            {
                // The entry is cast with as, so a PivotPageFields entry that is not an
                // XlsPivotField becomes null, and the Axis check then throws.
                field = pivotTable.PivotPageFields[index] as XlsPivotField;
            }
            else
            {
                field = pivotTable.PivotFields[index];
            }
            if (field.Axis != AxisTypes.Page)
            {
                continue;
            }
            // The wrapper is opened lazily at the first page-axis field, so no wrapper is written
            // when none qualify. isFirst still being true after the loop means there is nothing to
            // close.
            if (isFirst)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 16));
                isFirst = false;
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 16));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 16), field.FieldIndex.ToString());
            // The selected item index is written only for a single-selection field with an index
            // of 0 or more. When multiple items are selected, it is left out even if an index is
            // stored.
            if (field.ItemIndex > -1 && !field.IsMultiSelected)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 16), field.ItemIndex.ToString());
            }
            if (field.Hierarchy != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 16), field.Hierarchy.ToString());
            }
            // Name and Cap are each written only when they are non-null and not blank after
            // trimming, so a value of spaces alone is left out.
            if (field.Name != null && !"".Equals(field.Name.Trim()))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 16), field.Name);
            }
            if (field.Cap != null && !"".Equals(field.Cap.Trim()))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 16), field.Cap.ToString());
            }
            writer.WriteEndElement();
        }
        if (isFirst)
        {
            return;
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Always writes the style element. A non-empty custom style name takes precedence. The
    /// built-in style's enum name is used only when the custom name equals String.Empty and a
    /// built-in style is set. With neither, the element has no name attribute.
    /// </summary>
    private static void WriteStyleInfo(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Nullable<PivotBuiltInStyles> builtInStyle;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        builtInStyle = pivotTable.BuiltInStyle;
        if (pivotTable.CustomTableStyleName == String.Empty && builtInStyle.HasValue)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), builtInStyle.ToString());
        }
        else if (pivotTable.CustomTableStyleName != String.Empty)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), pivotTable.CustomTableStyleName);
        }
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 18), pivotTable.ShowRowHeaderStyle, false);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 18), pivotTable.ShowColHeaderStyle, false);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 18), pivotTable.ShowRowStripes, true);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 18), pivotTable.ShowColStripes, true);
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 18), pivotTable.ShowLastCol, false);
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Row axis writer. The values pseudo-field is allowed here only when ShowDataFieldInRow is
    /// true, and the column writer passes the inverse, so the marker can appear on at most one of
    /// the two axes.
    /// </summary>
    private static void WriteRowFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        WriteAxisFields(writer, pivotTable, AxisTypes.Row, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), pivotTable.ShowDataFieldInRow);
    }
    
    /// <summary>
    /// Column axis writer. It uses its own fixed element names, and it includes the values
    /// pseudo-field only when data fields are not shown in rows.
    /// </summary>
    private static void WriteColumnFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        WriteAxisFields(writer, pivotTable, AxisTypes.Column, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), !pivotTable.ShowDataFieldInRow);
    }
    
    /// <summary>
    /// Builds the ordered list of field positions for one axis, then writes a wrapper element with
    /// one child per position and finally the matching items section. The list starts from the
    /// asl(axis) fields in their order. It may then be reordered by ColFieldsOrder, gain the -2
    /// values marker, or be rebuilt from PivotRowFields, depending on fieldsElement and the
    /// workbook version.
    /// </summary>
    private static void WriteAxisFields(XmlWriter writer, XlsPivotTable pivotTable, AxisTypes axis, string fieldsElement, string itemsElement, bool includeValuesField)
    {
        List<int> fieldIndexes;
        PivotTableFields pivotFields;
        List<XlsPivotField> axisFields;
        List<int> missingPositions;
        List<int> fieldsOrder;
        int dataPosition;
        int[] originalIndexes;
        int count;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        fieldIndexes = new List<int>();
        pivotFields = pivotTable.PivotFields;
        axisFields = pivotTable.asl(axis);
        for (int index = 0; index < axisFields.Count; index++)
        {
            // Positions come from PivotFields.IndexOf, so a field that is not in PivotFields
            // contributes -1.
            fieldIndexes.Add(pivotFields.IndexOf((PivotField)axisFields[index]));
        }
        // Reordering by ColFieldsOrder runs only when fieldsElement equals the fixed name tested
        // here.
        if (RecordTableEnumerator.b("", 12).Equals(fieldsElement))
        {
            // Positions from ColFieldsOrder that the axis does not have are remembered and
            // skipped. Present ones are removed and then reinserted at the front, walking
            // backwards, so they lead in ColFieldsOrder order, followed by axis fields
            // ColFieldsOrder does not mention. For example, list [3,1,5] with order [1,4,3]
            // becomes [5] after removal and then [1,3,5].
            missingPositions = new List<int>();
            fieldsOrder = pivotTable.ColFieldsOrder;
            for (int position = 0; position < fieldsOrder.Count; position++)
            {
                if (!fieldIndexes.Contains(fieldsOrder[position]))
                {
                    missingPositions.Add(position);
                    continue;
                }
                fieldIndexes.Remove(fieldsOrder[position]);
            }
            for (int position = fieldsOrder.Count - 1; position >= 0; position--)
            {
                if (missingPositions.Contains(position))
                {
                    continue;
                }
                fieldIndexes.Insert(0, fieldsOrder[position]);
            }
        }
        // The values marker is added only when the table has more than one data field. A stored
        // position inside the list inserts it there, and any other position, including a negative
        // one, appends it. For example, [1,3] with position 1 becomes [1,-2,3], and with position
        // 5 it becomes [3 appended last] [1,3,-2].
        if (includeValuesField && pivotTable.DataFields.Count > 1)
        {
            dataPosition = (pivotTable.Options as spr4197).__n5f9c4ab08cac7457e9111a30();
            if (dataPosition >= 0 && dataPosition < fieldIndexes.Count)
            {
                fieldIndexes.Insert(dataPosition, ValuesFieldIndex);
            }
            else
            {
                fieldIndexes.Add(ValuesFieldIndex);
            }
        }
        // For workbooks other than Version97to2003, a non-empty list for this element name is
        // replaced with the positions of PivotRowFields. The earlier list is kept in
        // originalIndexes so the values marker can be restored by RestoreValuesFieldPosition.
        if (fieldsElement == RecordTableEnumerator.b("", 12)
            && pivotTable.Workbook.Version != ExcelVersion.Version97to2003
            && fieldIndexes.Count > 0)
        {
            originalIndexes = new int[fieldIndexes.Count];
            fieldIndexes.CopyTo(originalIndexes, 0);
            fieldIndexes.Clear();
            foreach (XlsPivotField field in pivotTable.PivotRowFields)
            {
                fieldIndexes.Add(pivotFields.IndexOf(field as PivotField));
            }
            RestoreValuesFieldPosition(fieldIndexes, originalIndexes);
        }
        // The wrapper element is left out when there are no positions, but WriteAxisItems still
        // runs, so an items section is written either way.
        count = fieldIndexes.Count;
        if (count > 0)
        {
            writer.WriteStartElement(fieldsElement);
            for (int index = 0; index < count; index++)
            {
                int fieldIndex = fieldIndexes[index];
                writer.WriteStartElement(RecordTableEnumerator.b("", 12));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), fieldIndex.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        WriteAxisItems(writer, fieldIndexes, itemsElement, pivotTable);
    }
    
    /// <summary>
    /// Puts the -2 values marker back into a rebuilt list at the same position it had in the
    /// original list. When both lists have the same length, nothing changes, even if the marker is
    /// missing. For example, original [2,-2,4] and rebuilt [2,4] give [2,-2,4].
    /// </summary>
    private static void RestoreValuesFieldPosition(List<int> fieldIndexes, int[] originalIndexes)
    {
        if (fieldIndexes.Count == originalIndexes.Length)
        {
            return;
        }
        // An empty rebuilt list is replaced by the whole original. The loop below then finds the
        // marker already present and adds nothing. For example, original [2,-2] gives [2,-2].
        if (fieldIndexes.Count == 0 && originalIndexes.Length != 0)
        {
            fieldIndexes.AddRange(originalIndexes);
        }
        for (int index = 0; index < originalIndexes.Length; index++)
        {
            if (originalIndexes[index] != ValuesFieldIndex)
            {
                continue;
            }
            if (fieldIndexes.Contains(ValuesFieldIndex))
            {
                continue;
            }
            // If the original position is past the end of the shorter rebuilt list, the marker is
            // appended instead of inserted, so Insert never receives an index out of range.
            if (index >= fieldIndexes.Count)
            {
                fieldIndexes.Add(ValuesFieldIndex);
            }
            else
            {
                fieldIndexes.Insert(index, ValuesFieldIndex);
            }
        }
    }
    
    /// <summary>
    /// Writes the items section for an axis. A stored items stream is replayed when itemsElement
    /// matches the fixed name. Otherwise a minimal section is synthesized from the number of field
    /// positions.
    /// </summary>
    private static void WriteAxisItems(XmlWriter writer, List<int> fieldIndexes, string itemsElement, XlsPivotTable pivotTable)
    {
        int index, count;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (fieldIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        // Both stored-stream checks compare against the same fixed name, and the column stream is
        // tested first. So when both streams exist, only the column stream is written, and the
        // method returns before any synthesized output.
        if (itemsElement == RecordTableEnumerator.b("", 10) && pivotTable.ColumnItemsStream != null)
        {
            pivotTable.ColumnItemsStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, pivotTable.ColumnItemsStream);
            return;
        }
        if (itemsElement == RecordTableEnumerator.b("", 10) && pivotTable.RowItemsStream != null)
        {
            pivotTable.RowItemsStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, pivotTable.RowItemsStream);
            return;
        }
        writer.WriteStartElement(itemsElement);
        // One entry is written per field position, each holding a single empty child. So the entry
        // count follows the number of axis fields, not the number of items. For three positions,
        // three identical entries are written.
        if (fieldIndexes.Count > 0)
        {
            index = 0;
            count = fieldIndexes.Count;
            while (index < count)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                writer.WriteEndElement();
                writer.WriteEndElement();
                index++;
            }
        }
        else
        {
            // With no field positions, the wrapper gets a fixed attribute and exactly one empty
            // child, so the section is never completely empty.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            writer.WriteStartElement(RecordTableEnumerator.b("", 10));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes the data field section. It first builds a list of pivot fields flagged DataField,
    /// repeating each one once per DataFields entry that refers to it. It then pairs list position
    /// i with DataFields[i] for names, cache indexes, subtotal, show-data-as and number format. A
    /// flagged field with no references still appears once.
    /// </summary>
    private static void WriteDataFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        List<XlsPivotField> dataFields = new List<XlsPivotField>();
        int referenceCount;
        int count;
        XlsPivotField field;
        string name;
        int cacheIndex;
        for (int fieldIndex = 0; fieldIndex < pivotTable.PivotFields.Count; fieldIndex++)
        {
            if (!pivotTable.PivotFields[fieldIndex].DataField)
            {
                continue;
            }
            dataFields.Add(pivotTable.PivotFields[fieldIndex]);
            referenceCount = 0;
            for (int index = 0; index < pivotTable.DataFields.Count; index++)
            {
                // A reference is counted when the data field's cache field index equals the pivot
                // field's position, so this relies on pivot field positions matching cache field
                // indexes. For example, a field at position 2 that is used by three data fields is
                // added three times.
                if (pivotTable.DataFields[index].Field.CacheField.Index == fieldIndex)
                {
                    referenceCount++;
                }
            }
            for (int index = 1; index < referenceCount; index++)
            {
                dataFields.Add(pivotTable.PivotFields[fieldIndex]);
            }
        }
        count = dataFields.Count;
        // Leaves the section out when no pivot field is flagged as a data field.
        if (count <= 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), count.ToString());
        for (int index = 0; index < count; index++)
        {
            // Each list entry is paired with the data field at the same index, so DataFields must
            // have at least as many entries as the built list.
            var dataField = pivotTable.DataFields[index];
            writer.WriteStartElement(RecordTableEnumerator.b("", 17));
            field = dataFields[index];
            name = field.Name;
            cacheIndex = field.CacheField.Index;
            // When the pivot field's name differs from the paired data field's name, both the
            // written name and the cache index come from the data field instead.
            if (field.Name != dataField.Name)
            {
                name = dataField.Name;
                cacheIndex = dataField.Field.CacheField.Index;
            }
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), name);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), cacheIndex.ToString());
            WriteSubtotalType(writer, dataField.Subtotal);
            // The show-data-as attribute is written directly only for non-Normal modes when eqs is
            // false. When eqs is true, the same text goes into the nested extension block further
            // down instead.
            if (dataField.ShowDataAs != PivotFieldFormatType.Normal && !dataField.eqs())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 17), dataField.eqq(dataField.ShowDataAs));
                // When the mode's enum name contains the fixed substring tested here, the field's
                // NumberFormatIndex is set to 10. This changes the model, and the new value is
                // what the number-format attribute below writes.
                if (dataField.ShowDataAs.ToString().Contains(RecordTableEnumerator.b("", 17)))
                {
                    dataField.Field.NumberFormatIndex = 10;
                }
            }
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), dataField.BaseField.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), dataField.BaseItem.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), dataField.Field.NumberFormatIndex.ToString());
            // Writes three nested elements, the inner two namespaced, carrying the show-data-as
            // text. They are closed in reverse order before the data field element itself is
            // closed.
            if (dataField.eqs())
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 17));
                writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
                writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 17), dataField.eqq(dataField.ShowDataAs));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Default and None write nothing. Any other value is cast by its numeric value to
    /// PivotSubtotalTypes2007 and written as that enum's ToString text. So the two enums must share
    /// numeric values for the written name to match.
    /// </summary>
    internal static void WriteSubtotalType(XmlWriter writer, SubtotalTypes subtotal)
    {
        PivotSubtotalTypes2007 subtotal2007;
        if (subtotal == SubtotalTypes.Default)
        {
            return;
        }
        if (subtotal == SubtotalTypes.None)
        {
            return;
        }
        subtotal2007 = (PivotSubtotalTypes2007)subtotal;
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), subtotal2007.ToString());
    }
    
    /// <summary>
    /// Writes every field in PivotFields order inside a wrapper element and returns the fields on
    /// the page axis. With a null or empty collection, no element is written and an empty list is
    /// returned.
    /// </summary>
    private static List<XlsPivotField> WritePivotFields(XmlWriter writer, XlsPivotTable pivotTable)
    {
        PivotTableFields fields;
        List<XlsPivotField> pageFields;
        int index, count;
        XlsPivotField field;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        fields = pivotTable.PivotFields;
        pageFields = new List<XlsPivotField>();
        if (fields == null || fields.Count == 0)
        {
            return pageFields;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        index = 0;
        count = fields.Count;
        while (index < count)
        {
            field = fields[index];
            if (field.Axis == AxisTypes.Page)
            {
                pageFields.Add(field);
            }
            WritePivotField(writer, field, pivotTable);
            index++;
        }
        writer.WriteEndElement();
        return pageFields;
    }
    
    /// <summary>
    /// Writes one field element. Its attributes come from the field, the layout attributes come
    /// from the table's RowLayout, and the items section is written only for fields on an axis.
    /// </summary>
    private static void WritePivotField(XmlWriter writer, XlsPivotField field, XlsPivotTable pivotTable)
    {
        AxisTypes axis;
        string caption;
        PivotTableLayoutType layout;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (field == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        // The name attribute is written only when the field's name differs from its cache field's
        // name.
        if (field.Name != field.CacheField.Name)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), field.Name);
        }
        if (!string.IsNullOrEmpty(field.SubtotalCaption))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), field.SubtotalCaption);
        }
        axis = field.Axis;
        // The axis attribute is left out for None and Data. Other axes are cast by numeric value
        // to PivotAxisTypes2007 and written by enum name.
        if (axis != AxisTypes.None && axis != AxisTypes.Data)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ((PivotAxisTypes2007)axis).ToString());
        }
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.IsAutoShow, false);
        // Layout attributes follow the table's row layout, not the field. Outline writes one
        // literal and Tabular writes two. Compact and any other value write none.
        layout = pivotTable.Options.RowLayout;
        if (layout == PivotTableLayoutType.Outline)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        else if (layout == PivotTableLayoutType.Tabular)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        // A fixed attribute is written only when subtotals are not at the top. When SubtotalTop is
        // true, nothing is written.
        if (!field.SubtotalTop)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.CanDragOff, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.CanDragToColumn, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.CanDragToData, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.CanDragToPage, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.CanDragToRow, true);
        // ShowNewItemsOnRefresh is inverted before writing, against a default of true.
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), !field.ShowNewItemsOnRefresh, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.ShowNewItemsInFilter, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.ShowBlankRow, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.ShowPageBreak, false);
        // Items per page uses 10 as its default, unlike the other numeric attributes here, which
        // default to 0.
        SheetXmlTables.aiby(writer, RecordTableEnumerator.b("", 10), field.ItemsPerPage, 10);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.IsMeasureField, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.IsMultiSelected, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.IsShowAllItems, true);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.ShowDropDown, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.ShowPropAsCaption, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.ShowToolTip, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.IsDefaultDrill, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.IsDataSourceSorted, false);
        WriteBooleanAttribute(writer, RecordTableEnumerator.b("", 10), field.IsAllDrilled, false);
        // The sort type, when set, is written as the lower-case form of its enum name.
        if (field.SortType.HasValue)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), field.SortType.ToString().ToLower());
        }
        caption = field.Caption;
        if (caption != null && caption.Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), caption);
        }
        SheetXmlTables.aiby(writer, RecordTableEnumerator.b("", 10), field.NumberFormatIndex, 0);
        // The data field flag is written only when DataField is true, and WriteDataFieldFlag
        // passes that value with a default of false.
        if (field.DataField)
        {
            WriteDataFieldFlag(writer, field);
        }
        WriteSubtotalFlags(writer, field.Subtotals);
        // The items section is written only for fields on an axis other than Data and None. This
        // is the same condition that controls the axis attribute above.
        if (axis != AxisTypes.Data && axis != AxisTypes.None)
        {
            WriteFieldItems(writer, field);
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Default writes nothing. None writes a single false boolean against a default of true. Any
    /// other mask produces one boolean for each of eleven subtotal kinds, each against a default of
    /// false.
    /// </summary>
    private static void WriteSubtotalFlags(XmlWriter writer, SubtotalTypes subtotals)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (subtotals == SubtotalTypes.Default)
        {
            return;
        }
        if (subtotals == SubtotalTypes.None)
        {
            SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 0), false, true);
            return;
        }
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Sum, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Counta, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Average, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Max, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Min, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Product, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Count, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Stdev, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Stdevp, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Var, false, RecordTableEnumerator.b("", 0));
        WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Varp, false, RecordTableEnumerator.b("", 0));
    }
    
    /// <summary>
    /// A flag is set when any of its bits is in the mask. For example, a mask of Sum|Max gives true
    /// for Sum and Max and false for the other nine.
    /// </summary>
    private static void WriteSubtotalFlag(XmlWriter writer, SubtotalTypes subtotals, SubtotalTypes flag, bool defaultValue, string attributeName)
    {
        bool isSet;
        isSet = (subtotals & flag) != 0;
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, attributeName, isSet, defaultValue);
    }
    
    private static void WriteDataFieldFlag(XmlWriter writer, XlsPivotField field)
    {
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", 7), field.DataField, false);
    }
    
    /// <summary>
    /// Writes the items section of one field. Explicit item options are used when present, and
    /// otherwise one item per cache value in sorted order. Subtotal items and any preserved
    /// auto-sort stream follow the items inside the same element.
    /// </summary>
    private static void WriteFieldItems(XmlWriter writer, XlsPivotField field)
    {
        SortedList<CacheItemKey, object> sortedItems;
        Dictionary<int, spr1988> itemOptions;
        spr1988 defaultItem;
        int count;
        sortedItems = GetSortedCacheItems(field.CacheField);
        itemOptions = field.ItemOptions;
        // When ItemOptions is null, field.ItemOptions is seeded with a null entry for each cache
        // item index in sorted order, plus a Default-type entry under key -1.
        if (itemOptions == null)
        {
            for (int index = 0; index < sortedItems.Count; index++)
            {
                field.ItemOptions.Add(sortedItems.Keys[index].Index, null);
            }
            defaultItem = new spr1988();
            defaultItem.ndv(PivotItemType.Default);
            field.ItemOptions.Add(-1, defaultItem);
        }
        // The section is left out only when all of these hold: there are no item options, the
        // cache field has no items, there is no preserved auto-sort, and subtotals are None.
        if (itemOptions.Count <= 0 && sortedItems.Count <= 0 && field.PreservedAutoSort == null && field.Subtotals == SubtotalTypes.None)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 12));
        if (itemOptions.Count > 0)
        {
            foreach (KeyValuePair<int, spr1988> entry in itemOptions)
            {
                // Key -1 holds the field-level default entry, not a real item, so it never
                // produces an item element here.
                if (entry.Key == -1)
                {
                    continue;
                }
                writer.WriteStartElement(RecordTableEnumerator.b("", 12));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), entry.Key.ToString());
                if (entry.Value != null)
                {
                    // Only non-null option entries add attributes. A null entry still produces an
                    // item element carrying just its index.
                    WriteItemOptions(writer, entry.Key, entry.Value);
                }
                writer.WriteEndElement();
            }
        }
        else if (sortedItems.Count > 0)
        {
            count = sortedItems.Count;
            for (int index = 0; index < count; index++)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 12));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), sortedItems.Keys[index].Index.ToString());
                writer.WriteEndElement();
            }
        }
        // Subtotal items are written after the regular items and before the replayed auto-sort
        // stream.
        WriteSubtotalItems(writer, field.Subtotals);
        WritePreservedAutoSort(writer, field);
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Copies the field's preserved auto-sort stream from its start. A null stream writes nothing.
    /// </summary>
    private static void WritePreservedAutoSort(XmlWriter writer, XlsPivotField field)
    {
        Stream stream;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (field == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        stream = field.PreservedAutoSort;
        if (stream == null)
        {
            return;
        }
        stream.Position = 0;
        ShapeParser.WriteNodeFromStream(writer, stream);
    }
    
    /// <summary>
    /// Key -1 gets only its type attribute. Any other key gets one fixed literal attribute for each
    /// set flag, a text attribute when ndw returns non-null, and a final literal when ndv returns
    /// false.
    /// </summary>
    private static void WriteItemOptions(XmlWriter writer, int itemIndex, spr1988 item)
    {
        if (itemIndex == -1)
        {
            WriteItemType(writer, item.ndq());
            return;
        }
        if (item.ndn())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        if (item.ndp())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        if (item.ndr())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        if (item.nds())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        if (item.ndt())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        if (item.ndu())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        if (item.ndw() != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), item.ndw());
        }
        if (item.ndo())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        if (!item.ndv())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
    }
    
    /// <summary>
    /// The item type is cast by numeric value to XLSXPivotItemType. The defaults member is written
    /// as a fixed literal, and any other member is written by its enum name.
    /// </summary>
    private static void WriteItemType(XmlWriter writer, PivotItemType itemType)
    {
        XLSXPivotItemType xmlItemType;
        xmlItemType = (XLSXPivotItemType)itemType;
        if (xmlItemType == XLSXPivotItemType.defaults)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            return;
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), xmlItemType.ToString());
    }
    
    /// <summary>
    /// None writes nothing, and Default writes one element with a fixed attribute. Any other mask
    /// is matched against each member of PivotSubtotalItems2007, skipping the zero member, and one
    /// element is written per member that shares a bit with the mask.
    /// </summary>
    private static void WriteSubtotalItems(XmlWriter writer, SubtotalTypes subtotals)
    {
        PivotSubtotalItems2007[] allItems;
        PivotSubtotalItems2007 selected;
        int index, count;
        PivotSubtotalItems2007 item;
        if (subtotals == SubtotalTypes.None)
        {
            return;
        }
        if (subtotals == SubtotalTypes.Default)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            writer.WriteEndElement();
            return;
        }
        // Enum.GetValues returns members in ascending order of their unsigned values, so the
        // elements are written in that order, not in the order the flags were set.
        allItems = (PivotSubtotalItems2007[])Enum.GetValues(typeof(PivotSubtotalItems2007));
        selected = (PivotSubtotalItems2007)subtotals;
        for (index = 0, count = allItems.Length; index < count; index++)
        {
            item = allItems[index];
            if (item == 0)
            {
                continue;
            }
            if ((selected & item) == 0)
            {
                continue;
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), item.ToString());
            writer.WriteEndElement();
        }
    }
    
    /// <summary>
    /// Builds a SortedList holding one key per cache item index, ordered by value and then by
    /// index. Because every key has a distinct index, no two keys compare equal, so the indexer
    /// never overwrites an earlier entry. A cache field with ItemCount 0 gives an empty list.
    /// </summary>
    private static SortedList<CacheItemKey, object> GetSortedCacheItems(XlsPivotCacheField cacheField)
    {
        SortedList<CacheItemKey, object> items = new SortedList<CacheItemKey, object>();
        int index;
        int count;
        CacheItemKey key;
        for (index = 0, count = cacheField.ItemCount; index < count; index++)
        {
            key = new CacheItemKey();
            key.Value = cacheField.GetValue(index);
            key.Index = index;
            items[key] = null;
        }
        return items;
    }
    
    /// <summary>
    /// Always writes the location element. The range reference is written only when Location is
    /// set. The page sizes use 0 as their default, and the first header row, data row and data
    /// column use -1.
    /// </summary>
    private static void WriteLocation(XmlWriter writer, XlsPivotTable pivotTable)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        if (pivotTable.Location != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), pivotTable.Location.RangeAddressLocal);
        }
        SheetXmlTables.aiby(writer, RecordTableEnumerator.b("", 9), pivotTable.ColumnsPerPage, 0);
        SheetXmlTables.aiby(writer, RecordTableEnumerator.b("", 9), pivotTable.RowsPerPage, 0);
        SheetXmlTables.aiby(writer, RecordTableEnumerator.b("", 9), pivotTable.FirstHeaderRow, -1);
        SheetXmlTables.aiby(writer, RecordTableEnumerator.b("", 9), pivotTable.FirstDataRow, -1);
        SheetXmlTables.aiby(writer, RecordTableEnumerator.b("", 9), pivotTable.FirstDataCol, -1);
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Replays the stored hierarchies fragment, rewound to its start, when PreservedElements has
    /// the key. Otherwise it writes nothing.
    /// </summary>
    private static void WritePreservedHierarchies(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream stream;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.b("", 16)))
        {
            return;
        }
        stream = pivotTable.PreservedElements[RecordTableEnumerator.b("", 16)];
        stream.Position = 0;
        ShapeParser.WriteNodeFromStream(writer, stream);
    }
    
    /// <summary>
    /// Replays the stored hierarchy-usage fragment after rewinding it. When the key is absent, the
    /// section is left out.
    /// </summary>
    private static void WritePreservedHierarchiesUsage(XmlWriter writer, XlsPivotTable pivotTable)
    {
        Stream stream;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (pivotTable == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.b("", 5)))
        {
            return;
        }
        stream = pivotTable.PreservedElements[RecordTableEnumerator.b("", 5)];
        stream.Position = 0;
        ShapeParser.WriteNodeFromStream(writer, stream);
    }
    
    /// <summary>
    /// Thin wrapper that passes the value and its default to the shared SheetXmlTables helper, so
    /// every boolean attribute here is handled the same way.
    /// </summary>
    internal static void WriteBooleanAttribute(XmlWriter writer, string name, bool value, bool defaultValue)
    {
        SheetXmlTables.__n5feceb66ffc86f38d952786c(writer, name, value, defaultValue);
    }
    
    /// <summary>
    /// This formatter and the three below use XmlConvert, which formats numbers with invariant
    /// culture regardless of the thread's culture.
    /// </summary>
    internal static void WriteByteAttribute(XmlWriter writer, string name, byte value)
    {
        writer.WriteAttributeString(name, XmlConvert.ToString(value));
    }
    
    internal static void WriteUInt16Attribute(XmlWriter writer, string name, ushort value)
    {
        writer.WriteAttributeString(name, XmlConvert.ToString(value));
    }
    
    internal static void WriteUInt32Attribute(XmlWriter writer, string name, uint value)
    {
        writer.WriteAttributeString(name, XmlConvert.ToString(value));
    }
    
    internal static void WriteInt32Attribute(XmlWriter writer, string name, int value)
    {
        writer.WriteAttributeString(name, XmlConvert.ToString(value));
    }
    
    /// <summary>
    /// Returns true as soon as any pivot field is flagged as a data field. It returns false when
    /// none is flagged, including when PivotFields is empty.
    /// </summary>
    internal static bool HasOnlyDataFields(XlsPivotTable pivotTable)
    {
        int index;
        int count;
        XlsPivotField field;
        index = 0;
        for (count = pivotTable.PivotFields.Count; index < count; index++)
        {
            field = pivotTable.PivotFields[index];
            if (!field.DataField)
            {
                continue;
            }
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Sort key for cache items: compares Value first and falls back to Index, so equal values keep
    /// their original cache order. Comparing against null or a non-CacheItemKey returns 1, placing
    /// this key after the other.
    /// </summary>
    private class CacheItemKey : IComparable
    {
        public object Value;
        public int Index;
        
        public int CompareTo(object obj)
        {
            CacheItemKey other = obj as CacheItemKey;
            int result = 1;
            if (other == null)
            {
                return result;
            }
            // Uses the instance's SafeComparer, so values of mismatched or non-comparable types
            // can still be ordered.
            result = Comparer.Compare(Value, other.Value);
            if (result != 0)
            {
                return result;
            }
            result = Comparer.Compare(Index, other.Index);
            return result;
        }
        
        /// <summary>
        /// Each key gets its own comparer instance. The field initializer runs at construction, so
        /// it is set before CompareTo can be called, even though it is declared after that method.
        /// </summary>
        public IComparer Comparer = new SafeComparer();
        
        /// <summary>
        /// Tries the default object comparer first. If that throws, for example when a string is
        /// compared with a double, it orders the pair by the difference of their hash codes
        /// instead, so sorting can go on.
        /// </summary>
        internal class SafeComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                int result;
                try
                {
                    result = defaultComparer.Compare(x, y);
                }
                catch
                {
                    result = x.GetHashCode() - y.GetHashCode();
                }
                return result;
            }
            
            private IComparer defaultComparer = Comparer<object>.Default;
        }
    }
}
