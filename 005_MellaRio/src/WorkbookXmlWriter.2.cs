/*
 * Writes the contents of the CellBlock2 held in cellBlock as one XML document through an
 * XmlTextWriter. WriteDocument opens the root element, writes its attributes, and then writes
 * three child sections in a fixed order: the source, the list of PivotCache objects, and the list
 * of CacheField records. After those it appends any raw XML in amei. Each section method reads
 * fields of cellBlock and passes single entries down to smaller writers such as WritePivotCache,
 * WriteRange and WriteCacheValue. Writing is not read-only: WritePivotCache stores a cache in
 * cellBlock.amej and can change a cache's state through aqnx(bool) and aqog(bool).
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookXmlWriter
{
    /// <summary>
    /// The only input of every writer method, and the object that WritePivotCache assigns to
    /// through amej.
    /// </summary>
    private CellBlock2 cellBlock;

    /// <summary>
    /// The constructor does no null check, so a null cellBlock fails with a NullReferenceException
    /// at its first member access during WriteDocument.
    /// </summary>
    internal WorkbookXmlWriter(CellBlock2 cellBlock)
    {
        this.cellBlock = cellBlock;
    }

    /// <summary>
    /// The caller owns the writer and its target; the method flushes the writer but does not close
    /// it. The order of calls is fixed because XmlTextWriter accepts attributes only while the root
    /// start tag is still open. WriteRootAttributes therefore has to run before WriteSource writes
    /// the first child element.
    /// </summary>
    internal void WriteDocument(XmlTextWriter writer)
    {
        // Writes the XML declaration with standalone set to yes, and it has to come before any
        // element.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueFormatter.anfw);
        WriteRootAttributes(writer);
        WriteSource(writer);
        WriteCaches(writer);
        WriteFields(writer);
        // WriteRaw copies amei into the output without escaping, so amei must already be
        // well-formed XML for the document to stay valid. It is placed after the fields section
        // and just before the root element closes.
        if (cellBlock.amei != null)
        {
            writer.WriteRaw(cellBlock.amei);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flush pushes buffered output to the underlying stream so the document is complete even
        // if the caller does not close the writer.
        writer.Flush();
    }

    /// <summary>
    /// Writes no wrapper element at all when amdw is null or empty, so the section appears only
    /// when there is at least one record. Otherwise the wrapper carries the record count and holds
    /// one WriteField call per record.
    /// </summary>
    private void WriteFields(XmlTextWriter writer)
    {
        if (cellBlock.amdw == null)
        {
            return;
        }
        int count = cellBlock.amdw.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueFormatter.anhq(count));
        RecordList2 fields = cellBlock.amdw;
        for (int i = 0; i < fields.Count; i++)
        {
            // AddRecord(i) is used here only to obtain the CacheField at index i, for i from 0 to
            // Count - 1.
            CacheField field = fields.AddRecord(i);
            WriteField(writer, field);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes three nested elements for one field, and only when its format's aonw list has items.
    /// The outer element carries the name and the middle one carries two 0/1 flags and aons. The
    /// inner element carries the item count and holds the items. A field whose list is empty leaves
    /// no trace in the output, but WriteFields still counted it.
    /// </summary>
    private void WriteField(XmlTextWriter writer, CacheField field)
    {
        CellFormat2 format = field.akho;
        ArrayList items = format.aonw;
        int count = items.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        string name = field.akhq();
        // When the name begins with the string from b(""), its first character is dropped, so a
        // name "Xabc" that starts with that string is written as "abc".
        if (name.StartsWith(RecordTableEnumerator.b("", 10)))
        {
            name = name.Substring(1);
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), name);
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        // The booleans aoof() and aood() are written through anhq as 1 for true and 0 for false.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ValueFormatter.anhq(format.aoof() ? 1 : 0));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ValueFormatter.anhq(format.aood() ? 1 : 0));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ValueFormatter.angb(format.aons));
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ValueFormatter.anhq(count));
        // Each entry of aonw must be a CellFormat, because the cast throws InvalidCastException
        // otherwise.
        for (int i = 0; i < count; i++)
        {
            WriteFieldItem(writer, (CellFormat)items[i]);
        }
        // These three calls close the inner, middle and outer elements, in the reverse of the
        // order they were opened.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing for an item with no Extras. Otherwise the item's element carries its Value()
    /// and the extras count, with one child element per extra.
    /// </summary>
    private void WriteFieldItem(XmlTextWriter writer, CellFormat item)
    {
        ArrayList extras = item.Extras;
        int count = extras.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        // Value() is cast to int before it is formatted, so its result must convert to int.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.anhq((int)item.Value()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.anhq(count));
        for (int i = 0; i < count; i++)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 5));
            // Each entry of Extras must be a boxed int, since an unboxing cast to int throws
            // InvalidCastException for any other boxed type.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.anhq((int)item.Extras[i]));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Unlike the fields section, this wrapper element is always written. When amdq is null it is
    /// empty and has no count attribute.
    /// </summary>
    private void WriteCaches(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        if (cellBlock.amdq != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.anhq(cellBlock.amdq.Count));
            ArrayList caches = cellBlock.amdq;
            for (int i = 0; i < caches.Count; i++)
            {
                // Every entry of amdq must be a PivotCache, because the cast throws otherwise.
                WritePivotCache(writer, (PivotCache)caches[i]);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one cache value as a single element, with the element chosen by the runtime type of
    /// lvg. The checks run in this order: null, string, double, decimal, int, DateTime, bool. A
    /// value of any other type, such as a short or a long, writes nothing. A null entry also writes
    /// nothing, yet WritePivotCache still counts both kinds.
    /// </summary>
    private void WriteCacheValue(XmlTextWriter writer, object entry)
    {
        if (entry == null)
        {
            return;
        }
        // A non-null entry that is not a CacheItem throws InvalidCastException here.
        CacheItem item = (CacheItem)entry;
        object value = item.lvg;
        bool flag = item.lvh;
        // A null lvg still produces an element, written with no content, so that a missing value
        // keeps its place among the values.
        if (value == null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 12), null);
        }
        else if (value is string)
        {
            // Strings go through angd before they are written. When angd returns null, isKnownType
            // is false because the null test comes first and the comparisons are skipped.
            string encoded = ValueFormatter.angd((string)value);
            bool isKnownType = encoded != null
                && (encoded == RecordTableEnumerator.b("", 12)
                    || encoded == RecordTableEnumerator.b("", 12)
                    || encoded == RecordTableEnumerator.b("", 12)
                    || encoded == RecordTableEnumerator.b("", 12)
                    || encoded == RecordTableEnumerator.b("", 12)
                    || encoded == RecordTableEnumerator.b("", 12)
                    || encoded == RecordTableEnumerator.b("", 12));
            if (isKnownType)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 12));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), encoded);
                // When lvh is true, each branch adds the same extra attribute after the value
                // attribute.
                if (flag)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
                }
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 12));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), encoded);
                if (flag)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
                }
                writer.WriteEndElement();
            }
        }
        else if (value is double)
        {
            string text = ValueFormatter.angb((double)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            }
            writer.WriteEndElement();
        }
        else if (value is decimal)
        {
            string text = ((decimal)value).ToString();
            writer.WriteStartElement(RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            }
            writer.WriteEndElement();
        }
        else if (value is int)
        {
            string text = ValueFormatter.anhq((int)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            }
            writer.WriteEndElement();
        }
        else if (value is DateTime)
        {
            // InvariantCulture makes the date text independent of the current thread culture.
            string text = ((DateTime)value).ToString(RecordTableEnumerator.b("", 12), CultureInfo.InvariantCulture);
            writer.WriteStartElement(RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            }
            writer.WriteEndElement();
        }
        else if (value is bool)
        {
            // The attribute text is one of two fixed strings, depending on the bool.
            string text;
            if ((bool)value)
            {
                text = RecordTableEnumerator.b("", 12);
            }
            else
            {
                text = RecordTableEnumerator.b("", 12);
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 12));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one shared value the same way WriteCacheValue does, but with a different type set:
    /// null, string, double, int, short, DateTime, bool. Strings are written as they are, without
    /// angd. Decimal is not handled here and writes nothing, while short is handled here and not in
    /// WriteCacheValue.
    /// </summary>
    private void WriteSharedValue(XmlTextWriter writer, object entry)
    {
        if (entry == null)
        {
            return;
        }
        CacheItem item = (CacheItem)entry;
        object value = item.lvg;
        bool flag = item.lvh;
        if (value == null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 19), null);
        }
        else if (value is string)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), (string)value);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            }
            writer.WriteEndElement();
        }
        else if (value is double)
        {
            string text = ValueFormatter.angb((double)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            }
            writer.WriteEndElement();
        }
        else if (value is int)
        {
            string text = ValueFormatter.anhq((int)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            }
            writer.WriteEndElement();
        }
        else if (value is short)
        {
            string text = ValueFormatter.angb((short)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            }
            writer.WriteEndElement();
        }
        else if (value is DateTime)
        {
            // InvariantCulture keeps the date text the same whatever the thread culture is.
            string text = ((DateTime)value).ToString(RecordTableEnumerator.b("", 19), CultureInfo.InvariantCulture);
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            }
            writer.WriteEndElement();
        }
        else if (value is bool)
        {
            string text;
            if ((bool)value)
            {
                text = RecordTableEnumerator.b("", 19);
            }
            else
            {
                text = RecordTableEnumerator.b("", 19);
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), text);
            if (flag)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one cache element with aqnh as its first attribute. When aqnx() returns non-null,
    /// that cache is recorded in cellBlock.amej and only two attributes are written, with no item
    /// element. Otherwise an inner element gets flag attributes chosen from the cache's state, then
    /// the item count and one WriteCacheValue child per entry of aqnj. In both cases the range
    /// child follows when aqnq is set.
    /// </summary>
    private void WritePivotCache(XmlTextWriter writer, PivotCache cache)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), cache.aqnh);
        if (cache.aqnx() != null)
        {
            // This assignment happens while the document is being written, so cellBlock.amej ends
            // up holding the last such cache that was visited.
            cellBlock.amej = cache;
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueFormatter.anhx(cache.aqnx()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        }
        else
        {
            if (cache.aqns)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
            }
            // All attributes of this inner element have to be written before the first
            // WriteCacheValue child, so the count at aqnj.Count is written last among them.
            writer.WriteStartElement(RecordTableEnumerator.b("", 18));
            // When aqop() is true, only the aqoj/aqol attributes and two fixed attributes are
            // written. All the checks in the other branch are skipped.
            if (cache.aqop())
            {
                if (cache.aqoj())
                {
                    if (!cache.aqol())
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                    }
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                }
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
            }
            else
            {
                // Attributes here are written when a condition is false as well as when it is true
                // (aqot, aqol, aqoh), so read each test carefully before changing it.
                if (!cache.aqot())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                }
                if (cache.aqoj())
                {
                    if (!cache.aqol())
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                    }
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                }
                if (!cache.aqoh())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                }
                if (cache.aqou())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                }
                if (cache.aqos())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                }
                else
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                }
                if (cache.aqoc())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                    // The scan changes the cache's state rather than the output, and it runs
                    // before aqoe() and the later checks are read.
                    if (cache.aqnj != null)
                    {
                        // The scan begins by calling aqnx(true). It calls aqnx(false) and
                        // aqog(true) only when some formatted number contains a '.', so with items
                        // 3 and 7 both stay as set.
                        cache.aqnx(true);
                        foreach (object entry in cache.aqnj)
                        {
                            CacheItem item = (CacheItem)entry;
                            // Only int and double values take part. Strings, dates and other types
                            // are skipped.
                            if (!(item.lvg is int) && !(item.lvg is double))
                            {
                                continue;
                            }
                            string text;
                            if (item.lvg is int)
                            {
                                text = ValueFormatter.anhq((int)item.lvg);
                            }
                            else
                            {
                                text = ValueFormatter.angb((double)item.lvg);
                            }
                            // The first value whose text contains a '.' ends the scan. For
                            // example, with items 2, then a double formatted as "2.5", then 4, it
                            // stops at the second item.
                            if (text.IndexOf('.') != -1)
                            {
                                cache.aqnx(false);
                                cache.aqog(true);
                                break;
                            }
                        }
                    }
                }
                if (cache.aqoe())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                }
                if (cache.aqnt)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                }
            }
            // When aqnj is null, the inner element is closed without a count or children.
            if (cache.aqnj != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueFormatter.anhq(cache.aqnj.Count));
                foreach (object entry in cache.aqnj)
                {
                    WriteCacheValue(writer, entry);
                }
            }
            writer.WriteEndElement();
        }
        // The range is written after the inner element closes, so it becomes a sibling of that
        // element inside the cache element.
        if (cache.aqnq != null)
        {
            WriteRange(writer, cache);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the range element. dro and drl are omitted when they equal -1. Then exactly one of
    /// two child forms follows: a list of drq strings, or, when drq is null and dre is set, a
    /// grouping element built from drb, dra, dqz and the bounds. The group items follow whenever
    /// dre is set, even when the drq form was chosen.
    /// </summary>
    private void WriteRange(XmlTextWriter writer, PivotCache cache)
    {
        SxRng range = cache.aqnq;
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        if (range.dro != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.anhq(range.dro));
        }
        if (range.drl != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.anhq(range.drl));
        }
        // Each entry of drq is cast to string, so an entry of any other type throws
        // InvalidCastException.
        if (range.drq != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.anhq(range.drq.Count));
            for (int i = 0; i < range.drq.Count; i++)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 11));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), (string)range.drq[i]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        else if (range.dre != null)
        {
            // dra and dqz each pick one of two fixed values, so both attributes are always present
            // in this form.
            writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.angb(range.drb));
            if (range.dra)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            }
            if (range.dqz)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            }
            // drb decides the form of the bounds. A non-zero int value writes drg and drh through
            // ToString with a format string and InvariantCulture, while zero writes dri and drj
            // through angb.
            if ((int)range.drb != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), range.drg.ToString(RecordTableEnumerator.b("", 11), CultureInfo.InvariantCulture));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), range.drh.ToString(RecordTableEnumerator.b("", 11), CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.angb(range.dri));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.angb(range.drj));
            }
            // drk is written only when it differs from exactly 1.0, so a value of 1 is left for
            // the reader to assume.
            if (range.drk != 1d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.angb(range.drk));
            }
            writer.WriteEndElement();
        }
        // The check is made again apart from the else-if above, so group items also follow the drq
        // list when both drq and dre are set.
        if (range.dre != null)
        {
            WriteGroupItems(writer, range);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The count attribute is dre.Count, but entries that WriteSharedValue skips, such as null
    /// entries, are counted without producing a child.
    /// </summary>
    private void WriteGroupItems(XmlTextWriter writer, SxRng range)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueFormatter.anhq(range.dre.Count));
        foreach (object entry in range.dre)
        {
            WriteSharedValue(writer, entry);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The element always carries amde through angb. A child is added only for the Worksheet and
    /// Consolidation values, and any other value leaves the element with just that attribute.
    /// </summary>
    private void WriteSource(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), ValueFormatter.angb(cellBlock.amde));
        if (cellBlock.amde == AxisPosition.Worksheet)
        {
            WriteWorksheetSource(writer);
        }
        else if (cellBlock.amde == AxisPosition.Consolidation)
        {
            WriteConsolidation(writer);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The attribute is written when amdi is false. The pages and range sets are each optional and
    /// are written in that order.
    /// </summary>
    private void WriteConsolidation(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 13));
        if (!cellBlock.amdi)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        }
        if (cellBlock.amdg != null)
        {
            WritePages(writer);
        }
        if (cellBlock.amdh != null)
        {
            WriteRangeSets(writer);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// amdg is an array of string arrays. Its outer length is written as the count, and each inner
    /// array becomes one page element.
    /// </summary>
    private void WritePages(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), ValueFormatter.anhq(cellBlock.amdg.Length));
        for (int i = 0; i < cellBlock.amdg.Length; i++)
        {
            string[] page = cellBlock.amdg[i];
            WritePage(writer, page);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the number of names, then one child element per name with the name as its attribute.
    /// A null name goes to WriteAttributeString as it is.
    /// </summary>
    private void WritePage(XmlTextWriter writer, string[] items)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ValueFormatter.anhq(items.Length));
        for (int i = 0; i < items.Length; i++)
        {
            string name = items[i];
            writer.WriteStartElement(RecordTableEnumerator.b("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), name);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Range set i is paired with amdf[i], so amdf must be non-null and have at least as many
    /// entries as amdh.
    /// </summary>
    private void WriteRangeSets(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueFormatter.anhq(cellBlock.amdh.Length));
        for (int i = 0; i < cellBlock.amdh.Length; i++)
        {
            int[] indexes = cellBlock.amdh[i];
            WriteRangeSet(writer, indexes, cellBlock.amdf[i]);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one range-set element from up to four indexes, read from the highest position down to
    /// 0, and then the reference text from info.
    /// </summary>
    private void WriteRangeSet(XmlTextWriter writer, int[] indexes, ExtensionInfo info)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        // The length checks let shorter arrays write fewer attributes. For example, {5, -1, 2}
        // writes 2 from index 2, skips index 1 because it is -1, and writes 5 from index 0.
        if (indexes.Length >= 4)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueFormatter.anhq(indexes[3]));
        }
        if (indexes.Length >= 3)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueFormatter.anhq(indexes[2]));
        }
        if (indexes.Length >= 2 && indexes[1] != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueFormatter.anhq(indexes[1]));
        }
        if (indexes.Length >= 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueFormatter.anhq(indexes[0]));
        }
        // lug() is preferred, and lup() is used when lug() returns null or an empty string.
        if (info.akhu != null)
        {
            if (!string.IsNullOrEmpty(info.akhu.lug()))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), info.akhu.lug());
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), info.akhu.lup());
            }
        }
        if (info.akht != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), info.akht.lns());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Uses only amdf[0], even if amdf holds more entries. When amdf is null, the fallback writes
    /// an element holding amee when amee is set and writes nothing otherwise.
    /// </summary>
    private void WriteWorksheetSource(XmlTextWriter writer)
    {
        if (cellBlock.amdf == null)
        {
            if (cellBlock.amee != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 1));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), cellBlock.amee);
                writer.WriteEndElement();
            }
            return;
        }
        ExtensionInfo info = cellBlock.amdf[0];
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        // lug() from akhu is preferred, then lup() from akhu. akhv is consulted only when akhu is
        // null, and only a non-empty lug() from it is written.
        if (info.akhu != null)
        {
            if (!string.IsNullOrEmpty(info.akhu.lug()))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), info.akhu.lug());
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), info.akhu.lup());
            }
        }
        else if (info.akhv != null && !string.IsNullOrEmpty(info.akhv.lug()))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), info.akhv.lug());
        }
        // akht's text is left out whenever akhx is true.
        if (info.akht != null && !info.akhx)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), info.akht.lns());
        }
        if (info.akhy != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), info.akhy);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes only attributes of the root element, so it must run while the root start tag is still
    /// open.
    /// </summary>
    private void WriteRootAttributes(XmlTextWriter writer)
    {
        // This overload takes a prefix, a local name, a namespace and a value, and the namespace
        // is passed as null.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
        if (cellBlock.amdo != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        if (cellBlock.amec != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.anhq(cellBlock.amec));
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), cellBlock.amdy);
        if (cellBlock.amem())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        // The attribute is written when ameo(1) is false or when amdo is null. So a null amdo adds
        // this attribute even though it also skips the one written from amdo earlier.
        if (!cellBlock.ameo(1) || cellBlock.amdo == null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        // amdn is always written and comes last among the root attributes.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.anhq(cellBlock.amdn));
    }
}
