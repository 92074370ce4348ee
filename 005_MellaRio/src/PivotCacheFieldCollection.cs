/*
 * Holds pivot cache fields in order, reads them from a BIFF stream, writes them back to a record
 * list, and builds new ones by name or with a formula. Reading and every builder method add
 * through AddField, which sets each field's Index from the count after the add, so read and
 * created fields share one numbering. Fields are looked up by position or by name.
 * CountPlainFields counts the fields that are neither formula fields nor groups excluded by their
 * FieldGroup check.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class PivotCacheFieldCollection : CollectionExtended<XlsPivotCacheField>
{
    internal PivotCacheFieldCollection()
    {
    }

    internal PivotCacheFieldCollection(IWorkbookApplication A_0, object A_1) : base(A_0, A_1)
    {
    }

    /// <summary>
    /// Goes straight to the inner List, so an index outside 0 to Count-1 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public XlsPivotCacheField this[int index]
    {
        get
        {
            return this.InnerList[index];
        }
    }

    /// <summary>
    /// Linear scan that returns the first field whose Name equals name exactly (ordinal,
    /// case-sensitive); gives null when none matches, including for duplicates after the first.
    /// </summary>
    public XlsPivotCacheField this[string name]
    {
        get
        {
            using (List<XlsPivotCacheField>.Enumerator enumerator = this.InnerList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    XlsPivotCacheField current = enumerator.Current;
                    if (current.Name == name)
                    {
                        return current;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Reads A_1 fields; zero or a negative count reads nothing. Each field must start with a
    /// PivotField record, checked by peeking, else ImportException stops the read with earlier
    /// fields already added.
    /// </summary>
    internal void ReadPivotFields(BiffStreamReader A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("欛櫝梟榡梟", 0));
        }
        for (int num = 0; num < A_1; num++)
        {
            TBIFFRecord tBIFFRecord = A_0.PeekTypedRecord();
            if (tBIFFRecord != TBIFFRecord.PivotField)
            {
                throw new ImportException();
            }
            // The field's constructor reads its own data from A_0.
            XlsPivotCacheField item = new XlsPivotCacheField(A_0);
            this.AddField(item);
        }
    }

    /// <summary>
    /// Fields are written in index order, the same order in which they were added.
    /// </summary>
    public void SerializeFields(RecordArrayList A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("欛櫝梟榡梟", 9));
        }
        int num = 0;
        int count = this.Count;
        while (num < count)
        {
            XlsPivotCacheField xlsPivotCacheField = this[num];
            xlsPivotCacheField.SerializeDataToList(A_0);
            num++;
        }
    }

    public int AddField(XlsPivotCacheField A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("樛欝欝西", 5));
        }
        base.Add(A_0);
        // With two fields already present, the new one ends up with Count 3 and gets index 2.
        int num = this.Count - 1;
        A_0.Index = num;
        return num;
    }

    /// <summary>
    /// Null and empty names are rejected, but an existing name is not, so two fields can share a
    /// name and the name indexer finds only the first.
    /// </summary>
    public XlsPivotCacheField AddFieldByName(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("樛欝欝西", 6));
        }
        if (A_0.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("樛欝欝西", 6), RecordTableEnumerator.b("欛欝欝西", 6));
        }
        XlsPivotCacheField a_ = new XlsPivotCacheField
        {
            Name = A_0
        };
        this.AddField(a_);
        return a_;
    }

    /// <summary>
    /// Only the name is checked; the formula in A_1 is stored as given, even null or empty.
    /// </summary>
    public XlsPivotCacheField AddFormulaField(string A_0, string A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("欛欝欝欛", 14));
        }
        if (A_0.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("欛欝欝欛", 14));
        }
        XlsPivotCacheField xlsPivotCacheField = new XlsPivotCacheField();
        xlsPivotCacheField.Name = A_0;
        xlsPivotCacheField.Formula = A_1;
        this.AddField(xlsPivotCacheField);
        return xlsPivotCacheField;
    }

    internal int CountPlainFields()
    {
        int num = 0;
        using (List<XlsPivotCacheField>.Enumerator enumerator = this.InnerList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                XlsPivotCacheField xlsPivotCacheField = enumerator.Current;
                bool flag = true;
                // A grouped field counts only when its FieldGroup.awmv() returns false, and a
                // formula field never counts.
                if (xlsPivotCacheField.IsFieldGroup)
                {
                    flag = !xlsPivotCacheField.FieldGroup.awmv();
                }
                if (flag && !xlsPivotCacheField.IsFormulaField)
                {
                    num++;
                }
            }
        }
        return num;
    }
}
