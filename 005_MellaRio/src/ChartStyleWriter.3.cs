/*
 * Writes the style XML for the workbook's chart formats. WriteSheetBody takes five format sources
 * from the workbook, and for each one that is active it writes a main element, then up to two
 * optional records, then the linked drawing object. The main element is either a number-format
 * entry or a cell-style entry. The writers that emit an id share idCounter: they pre-increment it,
 * write the new value as an attribute, and finally record a counter value under a key in
 * attributeValues, so ids depend on call order. WriteEntries turns a view's label into parsers
 * through BuildRecordList and writes one element per parser, with nested token elements.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Writes chart style records into the xml writer.
/// </summary>
internal partial class ChartStyleWriter
{
    private void WriteSheetBody()
    {
        // All five sources are fetched up front. The order of the blocks below decides which ids
        // each format receives.
        CellFormatSource groupFormat = workbook.GetGroupFormat(),
            boxFormat = workbook.GetBoxFormat(),
            chartFormat = workbook.GetChartFormat(),
            frameFormat = workbook.GetFrameFormat(),
            contentFormat = workbook.GetContentFormat();

        // In every block the main element is written first, then the secondary record, then the
        // primary record, and finally the linked object.
        if (groupFormat.IsEnabled())
        {
            this.WriteTypedItem(groupFormat, GroupElementName);
            // A record whose kind is ValueKind4.Default is skipped. The true argument makes a
            // record that is written appear even when its value is empty.
            if (groupFormat.GetSecondaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(groupFormat.GetSecondaryRecord(), ShapeElementName, true);
            if (groupFormat.GetPrimaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(groupFormat.GetPrimaryRecord(), BorderElementName, true);
            // Once the block is entered, the linked object is written whatever the two records
            // held.
            this.WriteDrawingObject(groupFormat.GetLinkedObject(), AnchorElementName);
        }
        // Unlike the other blocks, the box block is also written when chartKind is a special code,
        // even if boxFormat is not enabled.
        if (boxFormat.IsEnabled() || SpreadsheetTextHelper.IsSpecialCode(chartKind))
        {
            this.WriteReferenceItem(boxFormat, BoxElementName);
            if (boxFormat.GetSecondaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(boxFormat.GetSecondaryRecord(), StyleElementName, true);
            if (boxFormat.GetPrimaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(boxFormat.GetPrimaryRecord(), ColorElementName, true);
            this.WriteDrawingObject(boxFormat.GetLinkedObject(), BindingElementName);
        }
        if (chartFormat.IsEnabled())
        {
            this.WriteReferenceItem(chartFormat, ChartElementName);
            if (chartFormat.GetSecondaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(chartFormat.GetSecondaryRecord(), StyleElementName, true);
            if (chartFormat.GetPrimaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(chartFormat.GetPrimaryRecord(), ColorElementName, true);
            this.WriteDrawingObject(chartFormat.GetLinkedObject(), CellElementName);
        }
        if (frameFormat.IsEnabled())
        {
            // The frame format, like the group format, goes through WriteTypedItem. The box, chart
            // and content formats go through WriteReferenceItem.
            this.WriteTypedItem(frameFormat, FrameElementName);
            if (frameFormat.GetSecondaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(frameFormat.GetSecondaryRecord(), ShadowElementName, true);
            if (frameFormat.GetPrimaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(frameFormat.GetPrimaryRecord(), MarkerElementName, true);
            this.WriteDrawingObject(frameFormat.GetLinkedObject(), DataElementName);
        }
        if (contentFormat.IsEnabled())
        {
            this.WriteReferenceItem(contentFormat, ContentElementName);
            if (contentFormat.GetSecondaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(contentFormat.GetSecondaryRecord(), LabelElementName, true);
            if (contentFormat.GetPrimaryRecord().GetKind() != ValueKind4.Default)
                this.WriteOptionalElement(contentFormat.GetPrimaryRecord(), TitleElementName, true);
            this.WriteDrawingObject(contentFormat.GetLinkedObject(), EndElementName);
        }
    }

    /// <summary>
    /// Writes a num_fmt element whose id attribute comes from the shared counter. Its content, the
    /// format's own settings record and its view-state attributes are nested inside before the
    /// element is closed.
    /// </summary>
    private void WriteTypedItem(CellFormatSource format, string key)
    {
        xmlWriter.WriteStartElement(RecordTableEnumeratorN.num_fmt);
        // Pre-incrementing gives a value one above the last one this writer handed out.
        int nextId = ++idCounter;
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.numFmtIdPrefix, RecordTableEnumeratorN.numFmtId, null, RelationIdPrefixes.StyleId + nextId);
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.formatCodePrefix, RecordTableEnumeratorN.formatCode, null, RecordTableEnumeratorN.formatCodeValue);
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.vergePrefix, RecordTableEnumeratorN.vergeString, null, VersionValue);
        WriteTypedItemContent(format);
        // The nested WriteOptionalElement call pre-increments idCounter again for its own record.
        WriteOptionalElement(format.GetSettings().GetRecord(), format.GetName(), format.GetSettings().WriteWhenEmpty());
        WriteAttributeNode(format.GetViewState().Records);
        xmlWriter.WriteEndElement();
        attributeValues.Add(key, RelationIdPrefixes.StyleId + idCounter);
    }

    /// <summary>
    /// Follows the same sequence as WriteTypedItem, but writes a cellStyle element with built-in-id
    /// and revision attributes instead of format-code and version attributes.
    /// </summary>
    private void WriteReferenceItem(CellFormatSource cell, string key)
    {
        xmlWriter.WriteStartElement(RecordTableEnumeratorN.cellStyle);
        int nextId = ++idCounter;
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.namePrefix, RecordTableEnumeratorN.name, null, RelationIdPrefixes.StyleId + nextId);
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.builtInIdPrefix, RecordTableEnumeratorN.builtInId, null, RecordTableEnumeratorN.builtInIdValue);
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.revisionPrefix, RecordTableEnumeratorN.revisionString, null, RevisionValue);
        WriteReferenceItemContent(cell);
        WriteOptionalElement(cell.GetSettings().GetRecord(), cell.GetName(), cell.GetSettings().WriteWhenEmpty());
        WriteAttributeNode(cell.GetViewState().Records);
        xmlWriter.WriteEndElement();
        attributeValues.Add(key, RelationIdPrefixes.StyleId + idCounter);
    }

    private void WriteVersionAttributes(ViewState view)
    {
        xmlWriter.WriteStartElement(RecordTableEnumeratorN.styleSheet);
        // The culture name is split at the hyphen. For example, "en-US" gives "en" for the
        // language attribute and "US" for the region attribute.
        string[] splitWords = sheet.Metrics().GetWorkbook().GetOptions().GetCulture().Name.Split('-');
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.applicationPrefix, RecordTableEnumeratorN.applicationString, null, ApplicationValue);
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.languagePrefix, RecordTableEnumeratorN.languageString, null, splitWords[0]);
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.regionPrefix, RecordTableEnumeratorN.regionString, null, splitWords[1]);
        // The count pair is written inside the styleSheet element, before it is closed.
        this.WriteIntPair(2, 1);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The element name is string_head followed by elementId. The val attribute appears only for a
    /// non-empty id, and the default attribute only when writeWhenNull is set.
    /// </summary>
    private void WriteNamedString(string elementId, string id, bool writeWhenNull)
    {
        xmlWriter.WriteStartElement(RecordTableEnumeratorN.string_head + elementId);
        if (id != null && id != "")
        {
            xmlWriter.WriteAttributeString(RecordTableEnumeratorN.valPrefix, RecordTableEnumeratorN.val, null, id);
        }
        if (writeWhenNull)
        {
            xmlWriter.WriteAttributeString(RecordTableEnumeratorN.defaultPrefix, RecordTableEnumeratorN.defaultString, null, RecordTableEnumeratorN.string_0);
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// An argument that is zero or negative leaves its attribute out. For example, (2, 1) writes
    /// both count and uniqueCount, while (0, 3) writes only uniqueCount.
    /// </summary>
    private void WriteIntPair(int A_0, int A_1)
    {
        xmlWriter.WriteStartElement(RecordTableEnumeratorN.ExcelV2007Enumerator.cnr);
        if (A_0 > 0)
        {
            xmlWriter.WriteAttributeString(RecordTableEnumeratorN.countPrefix, RecordTableEnumeratorN.count, null, A_0.ToString());
        }
        if (A_1 > 0)
        {
            xmlWriter.WriteAttributeString(RecordTableEnumeratorN.uniqueCountPrefix, RecordTableEnumeratorN.uniqueCount, null, A_1.ToString());
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteTextElement(string A_0)
    {
        xmlWriter.WriteStartElement(RecordTableEnumeratorN.text_head);
        // XmlWriter.WriteString escapes markup characters, so the text is written as character
        // data.
        xmlWriter.WriteString(A_0);
        xmlWriter.WriteEndElement();
    }

    private void WriteFixedElement(ViewState A_0)
    {
        // The fixed element holds a version attribute and the same count pair that
        // WriteVersionAttributes writes.
        xmlWriter.WriteStartElement(RecordTableEnumeratorN.doubslashc_doubcolonfourteen);
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.fixedPrefix, RecordTableEnumeratorN.fixedString, null, VersionValue);
        this.WriteIntPair(2, 1);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the parsed entries of the specified view into xml writer.
    /// </summary>
    /// <param name="view">View whose label is parsed.</param>
    /// <returns>Source of the first entry, or null when the view has no label.</returns>
    private string WriteEntries(ViewState view)
    {
        string label = view.Label;
        if (label == null)
            return null;
        // The index from ReadSecond drives BuildRecordList's fallbacks: a name lookup, an error
        // record or a reference record.
        int index = view.ReadSecond();
        ArrayList parsers = this.BuildRecordList(index, label);
        string firstSource = null;
        foreach (RecordParser parser in parsers)
        {
            // The element name includes the direction name of the parser's state. Each parser's
            // source becomes its source attribute.
            xmlWriter.WriteStartElement(RecordTableEnumeratorN.entry_head + SpreadsheetTextHelper.GetDirectionName(parser.State) + RecordTableEnumeratorN.entry_tail);
            xmlWriter.WriteAttributeString(RecordTableEnumeratorN.sourcePrefix, RecordTableEnumeratorN.source, null, parser.Source);
            // Only the first parser's source is kept for the return value. A view whose label
            // yields no parsers returns null.
            if (firstSource == null)
                firstSource = parser.Source;
            foreach (ItemGroup group in parser.Tokens)
            {
                string key = group.Key;
                ArrayList items = group.Items;
                ElementKind2 owner = group.Owner;
                xmlWriter.WriteStartElement(RecordTableEnumeratorN.token_head + SpreadsheetTextHelper.GetCategoryLabel(owner));
                // Each item is a name/value pair: pair[0] is the attribute name and pair[1] its
                // value.
                foreach (string[] pair in items)
                {
                    xmlWriter.WriteAttributeString(RecordTableEnumeratorN.tokenPrefix, pair[0], null, pair[1]);
                }
                // The text key is written after every attribute, because XmlWriter rejects
                // attributes once element content has started.
                if (key != null)
                    xmlWriter.WriteString(key);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }
        return firstSource;
    }

    /// <summary>
    /// Writes specified <see cref="AttributeRecord"/> into xml writer and stores its id under the given key.
    /// </summary>
    /// <param name="record">Record to write.</param>
    /// <param name="key">Key the written id is stored under.</param>
    /// <param name="writeWhenNull">Determines if element should be written when its value is null. </param>
    private void WriteOptionalElement(AttributeRecord record, string key, bool writeWhenNull)
    {
        xmlWriter.WriteStartElement(RecordTableEnumeratorN.record_element);
        int nextId = ++idCounter;
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.recordIdPrefix, RecordTableEnumeratorN.recordId, null, RelationIdPrefixes.StyleId + nextId);
        xmlWriter.WriteAttributeString(RecordTableEnumeratorN.recordTypePrefix, RecordTableEnumeratorN.recordType, null, RecordTableEnumeratorN.recordTypeValue);
        this.WriteRecordAttributes(record.GetName(), record, null, writeWhenNull);
        xmlWriter.WriteEndElement();
        attributeValues.Add(key, RelationIdPrefixes.StyleId + idCounter);
    }

    /// <summary>
    /// Returns the parsers for a label. An empty label falls back to a name looked up by index. A
    /// label containing the space_8_space separator yields one reference record. Otherwise the
    /// label is split into quoted parts, with one parser per part.
    /// </summary>
    private ArrayList BuildRecordList(int A_0, string A_1)
    {
        ArrayList arrayList = new ArrayList();
        // A positive index with an empty label replaces the label with StyleFactory's function
        // name for that index.
        if (SpreadsheetTextHelper.IsNullOrEmpty(A_1) && A_0 > 0)
        {
            A_1 = StyleFactory.GetFunctionName(A_0);
        }
        // If the label is still empty, a positive index yields a single error record. Index 0
        // yields an empty list, so WriteEntries writes nothing.
        if (SpreadsheetTextHelper.IsNullOrEmpty(A_1))
        {
            if (A_0 > 0)
            {
                RecordParser errorRecord = new RecordParser();
                errorRecord.SetError(A_0);
                arrayList.Add(errorRecord);
            }
            return arrayList;
        }
        // When the label contains the separator, the rest of the label is not parsed. Only a
        // reference record for the index is returned.
        if (A_1.IndexOf(RecordTableEnumeratorN.space_8_space) != -1)
        {
            this.AddRecordItem(A_0, arrayList);
            return arrayList;
        }
        string[] array = SpreadsheetTextHelper.SplitQuotedList(A_1);
        // A label that splits into one part or none is parsed whole, with a source of single_head
        // plus the index.
        if (array.Length <= 1)
        {
            RecordParser singleRecord = new RecordParser();
            singleRecord.ParseFormat(RecordTableEnumeratorN.single_head + A_0, A_0, A_1);
            arrayList.Add(singleRecord);
            return arrayList;
        }
        RecordParser textRecord = null;
        int num = 0;
        // For a three-part label with index 5, the sources are part_head 5, separator, 0; then
        // part_head 5, separator, 1; then source_head 5.
        while (num < array.Length)
        {
            string source;
            if (num == array.Length - 1)
            {
                source = RecordTableEnumeratorN.source_head + A_0;
            }
            else
            {
                source = RecordTableEnumeratorN.part_head + A_0 + RecordTableEnumeratorN.part_separator + num;
            }
            textRecord = new RecordParser();
            textRecord.ParseFormat(source, A_0, array[num]);
            if (num != array.Length - 1)
            {
                // Every part except the last gets an extra heading row, made of the r and t pair.
                textRecord.HeadingRows.Add(new string[] { RecordTableEnumeratorN.r, RecordTableEnumeratorN.t });
            }
            arrayList.Add(textRecord);
            num++;
        }
        // textRecord is the last part's parser here, and it is not null because the loop ran at
        // least twice. The level rows are sized by the part count.
        textRecord.AppendLevelRows(array.Length);
        return arrayList;
    }

    /// <summary>
    /// Adds a reference record for the specified index to the list.
    /// </summary>
    /// <param name="A_0">Index the record refers to.</param>
    /// <param name="A_1">List the record is added to.</param>
    private void AddRecordItem(int A_0, ArrayList A_1)
    {
        // The record is added to the list before its fields are set. It gets a reference state and
        // one Name-owned token with a single namespace attribute pair and no text key.
        RecordParser textRecord = new RecordParser();
        A_1.Add(textRecord);
        textRecord.Source = RecordTableEnumeratorN.space_chEleven + A_0;
        textRecord.State = ItemKind2.Reference;
        ItemGroup textRecordItem = new ItemGroup(ElementKind2.Name, null);
        textRecord.Tokens.Add(textRecordItem);
        textRecordItem.Items.Add(new string[] { RecordTableEnumeratorN.xmlns, RecordTableEnumeratorN.nsmain });
    }
}
