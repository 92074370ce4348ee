/*
 * Writes parts of a sheet's XML from the `agso` field and from `SectionSource` objects.
 * `WriteRecordLists` emits prebuilt markup straight through `WriteRaw`. `WriteEntries` and
 * `WriteOptionAttributes` build elements and attributes through the writer from `agso`'s items and
 * option flags. The static `WriteSection` builds the bounds of each item by narrowing one axis of
 * the section's bounds to that item's position, then hands each item and its bounds to
 * `WriteSectionItem`. The instance methods share only `agso`; the static pair work only from their
 * parameters and write inside whatever element the caller has left open.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetWriter2 {

    /// <summary>
    /// Emits the record store's content as raw markup: a wrapped list of record XML, then any loose
    /// raw strings. Nothing is written when `RecordStore` is null.
    /// </summary>
    private void WriteRecordLists(XmlTextWriter writer)
    {
        XmlTextWriter xmlTextWriter = writer;
        if (agso.RecordStore != null)
        {
            // The opening and closing wrapper markup is written only when there is at least one
            // record, so an empty list leaves no wrapper behind.
            if (agso.RecordStore.Records.Count > 0)
            {
                ArrayList arrayList = agso.RecordStore.Records;
                xmlTextWriter.WriteRaw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ube22\ue889\u0d52\uc7ad\u7c2a\uc281\uac94\u8301\u71b6\u7547", 2));
                xmlTextWriter.WriteRaw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ube82\ue8a8\u0dd9\uc75f\u7c2b\uc294\ueb3c\u82e8\u71db\u7546\uf796\ue791\u4c76\ub81b\u46b7\u4ad7", 2));
                xmlTextWriter.WriteRaw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ube82\ue8a8\u0dc3\uc75f\u7c2b\uc294\ueb3c\u82e8\u71c7\u7546\uf796\ue78d\u4c7c\ub812\u46f3\u4ac3", 2));
                // `WriteRaw` copies text without escaping or checking it, so each `entry.Xml` must
                // already be well-formed markup that fits inside the wrapper written above. Every
                // element must be a `RecordEntry`, or the cast throws `InvalidCastException`.
                for (int i = 0; i < arrayList.Count; i++)
                {
                    RecordEntry entry = (RecordEntry)arrayList[i];
                    xmlTextWriter.WriteRaw(entry.Xml);
                }
                xmlTextWriter.WriteRaw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ube22\ue889\uaff8", 2));
                xmlTextWriter.WriteRaw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                xmlTextWriter.WriteRaw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
            // Raw entries are checked separately from records and written after the records'
            // closing markup, so they appear even when there are no records. Each element must be
            // a string, or the cast throws.
            if (agso.RecordStore.RawEntries.Count > 0)
            {
                ArrayList arrayList2 = agso.RecordStore.RawEntries;
                for (int j = 0; j < arrayList2.Count; j++)
                {
                    string s = (string)arrayList2[j];
                    xmlTextWriter.WriteRaw(s);
                }
            }
        }
    }
    /// <summary>
    /// Writes one container element for `agso`'s items, with one child element per item that
    /// carries data.
    /// </summary>
    private void WriteEntries(XmlTextWriter writer)
    {
        var anyInternals = agso.GetItems();
        // The container is opened whenever `GetItems` returns anything. If every item has null or
        // empty data, it is still written, but with no children.
        if (anyInternals.Count > 0)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uafc2\uc4ba\ucbc9\u802d\udee3\ub209\udbf2\ue2fa\uc1e5\uceba", 1));
            foreach (ItemInfo internals in anyInternals)
            {
                // Items whose data is null or empty produce no child element at all, not an empty
                // one.
                if (internals.GetData() != null && internals.GetData().Count > 0)
                {
                    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    // An id of zero is treated as absent, and the attribute is omitted.
                    if (internals.GetId() != 0)
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uafc2\uc4ba\ucbc9\u802d\udee3\ub209\udbf2\ue2fa\uc1e5\uceba", 1), ValueConverter3.FormatIntegerQuaternary((int)internals.GetId()));
                    }
                    // `FormatData` is given the whole data list, from index 0 for `Count`
                    // elements.
                    string valData = ValueFormatter.FormatData(internals.GetData(), 0, internals.GetData().Count);
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uafc2\uc4ba\ucbc9\u802d\udee3\ub209\udbf2\ue2fa\uc1e5\uceba", 1), valData);
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uafd5\uc4b0\ucbcd\u8031\udeea\ub223\udbfe\ue2e7\uc1ea\uce8d\ua8f6\udcde\u0a4a\uc18b\u65f0\u36df", 1), internals.GetName());
                    // The text attribute is skipped only for null. An empty string is still
                    // written as an empty attribute.
                    if (internals.GetText() != null)
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uafdb\uc4b8\ucbd1\u8031\udeea\ub223\udbfe\ue2e7", 1), internals.GetText());
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Writes a single options element whose attributes come from `agso`'s option flags. It writes
    /// nothing when `GetOptionFlags` returns null.
    /// </summary>
    private void WriteOptionAttributes(XmlTextWriter writer)
    {
        OptionFlags pivotCacheDefinition = agso.GetOptionFlags();
        if (pivotCacheDefinition == null) return;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3eb\ue382\ud4e9\uc9d4\uf3cb\ue30f\ud4e7\uc972\uf3ca\ue30f\ud4cc\uc97a\uf3c2\ue30e\ud4d7\uc97b", 8));
        // The algorithm-based attributes and the password-code attribute exclude each other. When
        // `Algorithm` is set, the password code is ignored even if it is non-zero.
        if (pivotCacheDefinition.Options != null)
        {
            OptionSet options = pivotCacheDefinition.Options;
            if (options.Algorithm != null)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3de\ue389\ud4db\uc954\uf3c4\ue39c\ud492\uc946", 8), options.Algorithm);
                // `Hash` and `Salt` must be non-null whenever `Algorithm` is set, since
                // `Convert.ToBase64String` throws `ArgumentNullException` on null.
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3c2\ue391\ud4c7\uc94a\uf3cb\ue380\ud498\uc950\uf3c2\ue378\ud4cc", 8), Convert.ToBase64String(options.Hash));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3d9\ue38a\ud4c7\uc95f\uf3c6\ue38b\ud4d7", 8), Convert.ToBase64String(options.Salt));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3c9\ue381\ud4c7\uc96f\uf3d8\ue378\ud49c\uc94b\uf3c4\ue379\ud4d0\uc97b\uf3c2\ue382\ud4c6", 8), ValueFormatter.FormatNumber(options.SpinCount));
            }
            else if (options.GetPasswordCode() != 0)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3c7\ue37e\ud4fc\uc955\uf3da\ue37a\ud4da\uc955", 8), ValueConverter3.FormatIntegerQuaternary(options.GetPasswordCode()));
            }
        }
        // Each flag below gives an attribute in only one of its two states. The other state is
        // shown by leaving the attribute out. Flags 14, 7, 10, 15 and 16 write when false; the
        // rest write when true. Which getter maps to which state must be kept when editing.
        if (!pivotCacheDefinition.GetFlag14())
        {
            // `ToLower` turns `"False"` into `"false"`, giving the lowercase form that XML
            // booleans use.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3cf\ue379\ud4df\uc955\uf3d4\ue377\ud4da\uc968\uf3d9\ue370\ud4de\uc953\uf3cf\ue38c", 8), false.ToString().ToLower());
        }
        if (!pivotCacheDefinition.GetFlag7())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3d5\ue398\ud4dd\uc96e\uf3df\ue396\ud497\uc962\uf3cf\ue38c\ud4ec", 8), false.ToString().ToLower());
        }
        if (!pivotCacheDefinition.GetFlag10())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3c9\ue371\ud4d3\uc97b\uf3d9\ue370\ud4d7\uc961\uf3cf\ue38d", 8), false.ToString().ToLower());
        }
        if (pivotCacheDefinition.GetFlag4())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3d5\ue370\ud4d2\uc955\uf3cc\ue37b\ud4cc\uc961\uf3c6\ue371\ud492\uc961\uf3db\ue370", 8), true.ToString().ToLower());
        }
        if (pivotCacheDefinition.GetFlag6())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3c0\ue38d\ud4da\uc953\uf3c0\ue397\ud490\uc95a\uf3cc\ue38c\ud4c9\uc95a\uf3c2\ue381\ud49c", 8), true.ToString());
        }
        if (pivotCacheDefinition.GetFlag8())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3df\ue398\ud4cb\uc95f\uf3d5\ue391", 8), true.ToString().ToLower());
        }
        if (pivotCacheDefinition.GetFlag9())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3cf\ue379\ud4df\uc955\uf3d4\ue377\ud4da\uc968\uf3e2\ue37a\ud4cc", 8), true.ToString().ToLower());
        }
        if (pivotCacheDefinition.GetFlag12())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        if (pivotCacheDefinition.GetFlag11())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3cf\ue379\ud4d3\uc96e\uf3e8\ue37f\ud4d5\uc95f\uf3cf\ue38c\ud4c9\uc95a", 8), true.ToString().ToLower());
        }
        if (pivotCacheDefinition.GetFlag1())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3d8\ue393\ud4cd\uc972\uf3cb\ue30f\ud4e7", 8), true.ToString().ToLower());
        }
        if (pivotCacheDefinition.GetFlag3())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3ca\ue39c\ud4c3\uc954\uf3d8\ue378\ud4d1\uc94e\uf3d3\ue399\ud492\uc940\uf3db\ue371\ud49c\uc950", 8), true.ToString().ToLower());
        }
        if (!pivotCacheDefinition.GetFlag15())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3c9\ue371\ud4d3\uc97b\uf3d9\ue370\ud4d7\uc961\uf3ca\ue38a\ud4c4\uc954", 8), false.ToString().ToLower());
        }
        if (pivotCacheDefinition.GetFlag2())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3d8\ue393\ud4cd\uc972\uf3cb\ue30f\ud4e7", 8), false.ToString().ToLower());
        }
        if (pivotCacheDefinition.GetFlag5())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf3ca\ue381\ud4ca\uc95e\uf3c8\ue378\ud4dd\uc962\uf3c4\ue378\ud4d9\uc957\uf3c2\ue370\ud4c7\uc95a", 8), true.ToString().ToLower());
        }
        if (pivotCacheDefinition.GetFlag13())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        if (!pivotCacheDefinition.GetFlag16())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        // Attributes must all be written before this call, because the element has no child
        // content.
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a section element with its options, overall range and optional name, then one child
    /// per cell item. Each child's range is narrowed to that item's row or column.
    /// </summary>
    internal static void WriteSection(XmlTextWriter writer, SectionSource source)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u7fe6\uc3c7\uf5e9\ub32d", 0));
        // The flagged and alternate options each add a fixed attribute value. Both can appear
        // together.
        if (source.IsFlagged())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u7fea\uc3db\uf5df\ub32b\u7fe0\uc3cc", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u7fea\uc3db\uf5df\ub32b\u7fe0\uc3cc\u973b\ub727\u7ffe\uc3fa\uf5cd\ube98\u4555\uc69b\ud1ba\ue6a5\u9e06", 0));
        }
        if (source.IsAlternate())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u7fe6\uc3cb\uf5fc\ub32a\u7fd2\uc3dd", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u7fe6\uc3cb\uf5fc\ub32a\u7fd2\uc3dd\u973b\ub72b\u7fd2\uc3a0\uf5da", 0));
        }
        Bounds2 bounds = source.GetBounds();
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u7ff1\uc3cf\uf5f4\ub32c\uff93\uc3a7\uf5ea\ub3da\u447b\uc6e1\ud1fc\ue6d0", 0), ValueFormatter.FormatRange(bounds));
        // A null name and an empty name are treated alike, and the attribute is omitted.
        if (source.Name != null && source.Name != "")
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u7ff6\uc3a6\uf5e0\ub332\u7fd6\uc3a3\uf5d0\ub370", 0), source.Name);
        }
        // Attributes above must precede this loop, since writing child elements closes the start
        // tag for further attributes.
        foreach (CellItem current in source.GetItems())
        {
            // Keeps the section's span on one axis and collapses the other to the item's position.
            // For bounds First1=2, Last1=5, First2=10, Last2=14 and position 12, a normal section
            // gives 2..5 by 12..12. An alternate section gives 12..12 by 10..14.
            Bounds2 itemBounds = default(Bounds2);
            if (!source.IsAlternate())
            {
                itemBounds.First1 = bounds.First1;
                itemBounds.Last1 = bounds.Last1;
                itemBounds.First2 = current.GetPosition();
                itemBounds.Last2 = current.GetPosition();
            }
            else
            {
                itemBounds.First1 = current.GetPosition();
                itemBounds.Last1 = current.GetPosition();
                itemBounds.First2 = bounds.First2;
                itemBounds.Last2 = bounds.Last2;
            }
            // Each item is written with its own computed range rather than the section's.
            WriteSectionItem(writer, current, itemBounds);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one item element. Its attributes depend on the toggle state and the value kind, and
    /// it always ends with the range attribute built from `bounds`.
    /// </summary>
    private static void WriteSectionItem(XmlTextWriter writer, CellItem item, Bounds2 bounds)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6e82\ucfee\ua5bc\ue5b0\ub192\u941b", 6));
        // Only `ToggleState.On` adds an attribute. Every other state is left implicit.
        if (item.GetToggleState() == ToggleState.On)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
        switch (item.GetValueKind())
        {
            case ValueKind2.Text:
                // A null or empty text falls through to the alternative attribute pair, so a text
                // item always writes something here.
                if (item.GetText() != null && item.GetText() != "")
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6eb4\ucfc5\ua5b0\ue5b6\ub181\u9411", 6), item.GetText());
                }
                else
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                }
                break;
            // `Number` and `Index` items are written identically, as a fixed type attribute plus
            // the value from `GetNumber`, so the two kinds cannot be told apart in the output.
            case ValueKind2.Number:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6ea2\ucfee\ua5bc\ue5ab\ub192\u941b", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6ea2\ucfee\ua5bc\ue5ab\ub192\u941b\u095b\ue4a7\u6a85\ucdd9\ua5ec\ue4aa", 6));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6ea6\ucfc7\ua5bd\ue5a6\ub19f\u9401\u0931\ue48f\u6a92\ucdd0\ua5f7", 6), ValueFormatter.FormatNumber(item.GetNumber()));
                break;
            case ValueKind2.Index:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6ea2\ucfee\ua5bc\ue5ab\ub192\u941b", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6ea2\ucfee\ua5bc\ue5ab\ub192\u941b\u095b\ue4a7\u6a85\ucdd9\ua5ec\ue4aa", 6));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6ea6\ucfc7\ua5bd\ue5a6\ub19f\u9401\u0931\ue48f\u6a92\ucdd0\ua5f7", 6), ValueFormatter.FormatNumber(item.GetNumber()));
                break;
            // A reference writes its range. It adds an index only when `GetIndex` is not -1, which
            // the code uses to mean there is no index.
            case ValueKind2.Reference:
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6eb4\ucfc5\ua5b0\ue5b6\ub181\u9411", 6), ValueFormatter.FormatRange(item.GetRange()));
                if (item.GetIndex() != -1)
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6eb4\ucfc5\ua5b0\ue5b6\ub181\u9411", 6), ValueFormatter.FormatNumber(item.GetIndex()));
                }
                break;
        }
        // This range attribute is written for every kind, after the kind-specific ones.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u6eb4\ucfc5\ua5b0\ue5b6\ub181\u9411", 6), ValueFormatter.FormatRange(bounds));
        writer.WriteEndElement();
    }
}
