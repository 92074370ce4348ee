/*
 * Holds the ordered fields of a pivot cache and keeps each field's Index equal to its position in
 * the list. Parse and both name-based add methods go through AddField(XlsPivotCacheField), which
 * appends the field and stamps its Index. SerializeDataToList then writes the fields in that same
 * order. Fields can be looked up by position or by name, and GetSourceFieldCount counts only the
 * fields taken directly from the source data.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class PivotCacheFieldCollection : CollectionExtended<XlsPivotCacheField>
{
    internal PivotCacheFieldCollection() { }

    internal PivotCacheFieldCollection(WorkbookApplication A_0, object A_1) :
            base(A_0, A_1)
    { }

    public XlsPivotCacheField this[int A_0]
    {
        get
        {
            return InnerList[A_0];
        }
    }

    public XlsPivotCacheField this[string A_0]
    {
        get
        {
            // This is a linear scan with case-sensitive ordinal comparison. Duplicate names are
            // not prevented, so the first match wins, and a name with no match gives null.
            foreach (XlsPivotCacheField A_ in InnerList)
            {
                XlsPivotCacheField result;
                if (A_.Name == A_0)
                {
                    result = A_;
                    return result;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Expects exactly A_1 consecutive PivotField records. The record type is peeked, and the
    /// XlsPivotCacheField constructor reads the field from the reader. Any other record type
    /// throws, and the fields read before it stay in the collection.
    /// </summary>
    internal void Parse(BiffReader A_0, int A_1)
    {
        int num;
        TBIFFRecord tBIFFRecord;
        XlsPivotCacheField A_2;
        if (A_0 != null)
        {
            for (num = 0; num < A_1; num++)
            {
                tBIFFRecord = A_0.PeekRecordType();
                if (tBIFFRecord == TBIFFRecord.PivotField)
                {
                    A_2 = new XlsPivotCacheField(A_0);
                    AddField(A_2);
                }
                else
                {
                    throw new UnexpectedRecordException();
                }
            }
            return;
        }
        // A null reader throws before any record is read.
        throw new ArgumentNullException("");
    }

    public void SerializeDataToList(RecordArrayList A_0)
    {
        int num;
        int num2;
        XlsPivotCacheField A_;
        if (A_0 != null)
        {
            num2 = Count;
            // Fields are written in index order, which matches the order they were added and
            // parsed.
            for (num = 0; num < num2; num++)
            {
                A_ = this[num];
                A_.SerializeDataToList(A_0);
            }
            return;
        }
        throw new ArgumentNullException("");
    }

    public int AddField(XlsPivotCacheField A_0)
    {
        if (A_0 != null)
        {
            base.Add(A_0);
            // Right after appending, the last position is Count - 1. For example, adding to a
            // collection of three fields gives the new field Index 2.
            int num = Count - 1;
            A_0.Index = num;
            return num;
        }
        throw new ArgumentNullException("");
    }

    public XlsPivotCacheField AddField(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }
        // Null and empty names are rejected, but duplicate names are not checked.
        if (A_0.Length == 0)
        {
            throw new ArgumentException("", "");
        }
        XlsPivotCacheField A_ = new XlsPivotCacheField();
        A_.Name = A_0;
        AddField(A_);
        return A_;
    }

    public XlsPivotCacheField AddFormulaField(string A_0, string A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }
        if (A_0.Length == 0)
        {
            throw new ArgumentException("");
        }
        XlsPivotCacheField A_ = new XlsPivotCacheField();
        A_.Name = A_0;
        // The formula text is stored without validation and may be null.
        A_.Formula = A_1;
        AddField(A_);
        return A_;
    }

    internal int GetSourceFieldCount()
    {
        int num = 0;
        foreach (XlsPivotCacheField A_ in InnerList)
        {
            bool counted = true;
            if (A_.IsFieldGroup)
            {
                // A group field counts only when its group has no group items.
                counted = !A_.FieldGroup.HasGroupItems();
            }
            // Formula fields are never counted. For example, two plain fields, one formula field
            // and one group field with items give 2.
            if (!A_.IsFormulaField && counted)
            {
                num++;
            }
        }
        return num;
    }
}
