/*
 * Keeps a list of pivot cache fields and keeps each field's Index equal to its position in the
 * list. Every field enters through AddField. ReadFromRecords adds fields parsed from a
 * FormatSource, and CreateField and CreateFormulaField add new fields built by name. WriteRecords
 * writes the fields back in list order. CountDataFields counts the fields that are not formula
 * fields and not groups for which aveg() returns true.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class PivotCacheFieldCollection : CollectionBase<XlsPivotCacheField>
{
    // Properties
    public XlsPivotCacheField this[string item]
    {
        // Searches the list in order for an exact, case-sensitive name match. With duplicate names
        // it returns the first match, and with no match it returns null.
        get
        {
            foreach (XlsPivotCacheField field in InnerList)
            {
                if (field.Name == item)
                    return field;
            }
            return null;
        }
    }
#region Methods
    [CLSCompliant(false)]
    public void ReadFromRecords(FormatSource commonData, int fieldCount)
    {
        if (commonData == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        var i = 0;
        // Reads exactly fieldCount records, so zero or a negative count adds nothing. A record of
        // any other type throws RecordFormatException, and the fields added before it stay in the
        // collection.
        while (i < fieldCount)
        {
            var record = commonData.sey();
            if (record != TBIFFRecord.PivotField)
                throw new RecordFormatException();
            var field = new XlsPivotCacheField(commonData);
            AddField(field);
            i += 1;
        }
    }
    [CLSCompliant(false)]
    public void WriteRecords(RecordArrayList records)
    {
        var i = default(int);
        var count = default(int);
        if (records == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        i = 0;
        count = Count;
        // Fields are written in list order, so each one's position in the output matches its
        // Index.
        while (i < count)
        {
            var field = this[i];
            field.SerializeDataToList(records);
            i += 1;
        }
    }
    public int AddField(XlsPivotCacheField cacheField)
    {
        var order = default(int);
        if (cacheField == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        base.Add(cacheField);
        // The index is the zero-based position just after appending. For example, the third field
        // added gets index 2.
        order = Count - 1;
        cacheField.Index = order;
        return order;
    }
    public XlsPivotCacheField CreateField(string fieldName)
    {
        XlsPivotCacheField field = default(XlsPivotCacheField);
        if (fieldName == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        // An empty name is rejected, but duplicates are not checked. A repeated name is still
        // added, and the string indexer returns the earlier field.
        if (fieldName.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 10));
        field = new XlsPivotCacheField();
        field.Name = fieldName;
        AddField(field);
        return field;
    }
    public XlsPivotCacheField CreateFormulaField(string fieldName, string formula)
    {
        XlsPivotCacheField field = default(XlsPivotCacheField);
        if (fieldName == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (fieldName.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 18));
        field = new XlsPivotCacheField();
        field.Name = fieldName;
        // The formula is stored without any null or empty check.
        field.Formula = formula;
        AddField(field);
        return field;
    }
    public int CountDataFields()
    {
        var result = default(int);
        var addField = default(bool);
        result = 0;
        foreach (XlsPivotCacheField field in InnerList)
        {
            addField = true;
            // A group field counts only when aveg() returns false. The formula test below skips
            // formula fields whatever the group result.
            if (field.IsFieldGroup)
                addField = field.FieldGroup.aveg() == false;
            if (field.IsFormulaField)
                continue;
            if (addField == false)
                continue;
            result += 1;
        }
        return result;
    }
#endregion
}
