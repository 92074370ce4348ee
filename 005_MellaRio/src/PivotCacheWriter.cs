/*
 * Moves document properties between property-set streams and the workbook's record collections, in
 * both directions. WriteCache pulls two streams out of a NameLookup. It imports the first property
 * set of each stream, plus a second set from the second stream, into the catalog and value
 * collections, turning revision numbers into ints and edit times into minutes. Save runs the
 * reverse: it exports both collections into new property sets, serializes them into two
 * MemoryStreams and stores them back in the lookup. The catalog, values and three set fields carry
 * state from these entry points to the helpers, so ExportProperties works only after Save has
 * created the sets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core;

internal partial class PivotCacheWriter
{
    RecordCatalog catalog;
    ValueCollection2 values;
    PropertySetStream2 summarySet;
    PropertySetStream2 docSummarySet;
    PropertySetStream2 userDefinedSet;
    /// <summary>
    /// Epoch for both sides of the edit-time conversion: a DateTime is stored as the minutes after
    /// it and rebuilt by adding them back.
    /// </summary>
    private static readonly DateTime DateTime1601 = new DateTime(1601, 1, 1);
    internal void WriteCache(NameLookup A_0, RecordCatalog A_1, ValueCollection2 A_2)
    {
        this.catalog = A_1;
        this.values = A_2;
        // Any failure while reading either stream is swallowed, so properties already imported
        // stay and the rest are skipped.
        try
        {
            Stream stream = A_0.wkh(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            // A missing stream is skipped rather than treated as an error.
            if (stream != null)
            {
                this.ReadSummaryStream(stream);
            }
            Stream stream2 = A_0.wkh(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            if (stream2 != null)
            {
                this.ReadDocumentSummaryStream(stream2);
            }
        }
        catch (Exception)
        {
        }
    }
    void ReadSummaryStream(Stream A_0)
    {
        ItemContainer container = new ItemContainer(A_0);
        // Only the first property set is read; an empty container imports nothing.
        if (container.ghs().Count > 0)
        {
            DataItem item = container.ghs().afxm(0).Properties();
            ImportProperties(item, (RecordCollection7)this.catalog, RecordKind.Summary);
        }
    }
    void ReadDocumentSummaryStream(Stream A_0)
    {
        ItemContainer container = new ItemContainer(A_0);
        if (container.ghs().Count > 0)
        {
            DataItem item = container.ghs().afxm(0).Properties();
            ImportProperties(item, (RecordCollection7)this.catalog, RecordKind.DocumentSummary);
        }
        // The second set, when present, is imported as Custom entries into the value collection
        // rather than the catalog.
        if (container.ghs().Count > 1)
        {
            DataItem item2 = container.ghs().afxm(1).Properties();
            ImportProperties(item2, (RecordCollection7)this.values, RecordKind.Custom);
        }
    }
    /// <summary>
    /// Turns each entry of a set into a record of the given kind. For Summary and DocumentSummary
    /// the name comes from the catalog lookup; for Custom it is the entry's own name. Any other
    /// kind throws.
    /// </summary>
    static void ImportProperties(DataItem A_0, RecordCollection7 A_1, RecordKind A_2)
    {
        for (int i = 0; i < A_0.Count; i++)
        {
            CacheEntry entry = A_0.tox(i);
            string text = null;
            bool generatedName = false;
            switch (A_2)
            {
                case RecordKind.Summary:
                    text = RecordCatalog.__n5feceb66ffc86f38d952786c(entry.adod, A_2);
                    switch ((ValueType2)entry.adod)
                    {
                        case ValueType2.RevisionNumber:
                            try
                            {
                                // Revision numbers arrive as text; anything int.Parse rejects is
                                // stored as 0.
                                entry.adof = int.Parse((string)entry.adof);
                            }
                            catch (Exception)
                            {
                                entry.adof = 0;
                            }
                            break;
                        case ValueType2.EditTime:
                            {
                                // Example: a value 90 minutes after the epoch becomes 90.0 as a
                                // double, which ExportProperties turns back into a DateTime.
                                TimeSpan timeSpan = (DateTime)entry.adof - DateTime1601;
                                entry.adof = timeSpan.TotalMinutes;
                                break;
                            }
                    }
                    break;
                case RecordKind.DocumentSummary:
                    text = RecordCatalog.__n5feceb66ffc86f38d952786c(entry.adod, A_2);
                    break;
                case RecordKind.Custom:
                    text = entry.adoe;
                    break;
                default:
                    throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
            }
            // An entry with no resolved name gets one built from the kind's numeric value and the
            // entry id, and is marked as generated.
            if (text == null)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + (int)A_2 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + entry.adod;
                generatedName = true;
            }
            A_1.Add(A_2, entry.adod, text, entry.adof, generatedName);
        }
    }
    /// <summary>
    /// Appends a two-byte zero terminator to the UTF-16 bytes; "ab" gives four bytes plus two
    /// zeros, six in all.
    /// </summary>
    internal static byte[] ToUnicodeBytes(string A_0)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(A_0);
        byte[] array = new byte[bytes.Length + 2];
        Array.Copy(bytes, array, bytes.Length);
        return array;
    }
    internal void Save(RecordCatalog A_0, ValueCollection2 A_1, NameLookup A_2)
    {
        string text = null;
        this.catalog = A_0;
        // An entry with this name is taken out of the catalog and, if its text is non-empty, put
        // into the values as Unicode bytes for the export. It is restored at the end. Empty text
        // is only removed.
        if (A_0.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
        {
            text = A_0.ReadText5();
            A_0.RemoveByName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            if (text != null && text != "")
            {
                A_1.RemoveByName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                A_1.Add3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), ToUnicodeBytes(text));
            }
        }
        this.values = A_1;
        ItemContainer container = new ItemContainer();
        this.summarySet = new PropertySetStream2(PropertySetStream2.SummaryInfoFormatId);
        container.ghs().Add(this.summarySet);
        ItemContainer container2 = new ItemContainer();
        this.docSummarySet = new PropertySetStream2(PropertySetStream2.DocSummaryInfoFormatId);
        container2.ghs().Add(this.docSummarySet);
        this.userDefinedSet = new PropertySetStream2(PropertySetStream2.UserDefinedFormatId);
        container2.ghs().Add(this.userDefinedSet);
        // Both collections export only after all three sets exist, because ExportProperties adds
        // straight into the set fields.
        this.ExportProperties((RecordCollection7)this.catalog);
        this.ExportProperties((RecordCollection7)this.values);
        // An empty user-defined set is dropped, so the second stream then carries only the
        // document summary set.
        if (this.userDefinedSet.Properties().Count == 0)
        {
            container2.ghs().Remove(this.userDefinedSet);
        }
        MemoryStream value = new MemoryStream();
        container.ghs(value);
        A_2[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)] = value;
        MemoryStream value2 = new MemoryStream();
        container2.ghs(value2);
        A_2[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)] = value2;
        // Undoes the earlier move: the text goes back into the catalog and the temporary value
        // entry is removed.
        if (text != null && text != "")
        {
            A_0.WriteText2(text);
            A_1.RemoveByName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
    }
    /// <summary>
    /// Reverse of ImportProperties. Each record is routed by kind into the matching set, with
    /// revision numbers turned back into strings and minute counts back into DateTime. Any other
    /// kind throws.
    /// </summary>
    void ExportProperties(RecordCollection7 A_0)
    {
        foreach (CellRecord6 current in A_0)
        {
            switch (current.mgi())
            {
                case RecordKind.Summary:
                    {
                        object obj = current.mfz();
                        switch ((ValueType2)current.mgf())
                        {
                            case ValueType2.RevisionNumber:
                                obj = obj.ToString();
                                break;
                            case ValueType2.EditTime:
                                {
                                    TimeSpan timeSpan = TimeSpan.FromMinutes((double)obj);
                                    obj = DateTime1601 + timeSpan;
                                    break;
                                }
                        }
                        this.summarySet.Properties().Add(new CacheEntry(current.mgf(), null, obj));
                        continue;
                    }
                case RecordKind.DocumentSummary:
                    this.docSummarySet.Properties().Add(new CacheEntry(current.mgf(), null, current.mfz()));
                    continue;
                case RecordKind.Custom:
                    {
                        // Custom entries get a null name when mge() is true, otherwise the name
                        // from mfy().
                        string text = current.mge() ? null : current.mfy();
                        this.userDefinedSet.Properties().Add(new CacheEntry(current.mgf(), text, current.mfz()));
                        continue;
                    }
                default:
                    throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            }
        }
    }
}
