/*
 * Keeps a pivot cache's fields in order and stamps each field's Index with its position. Fields
 * come in either by reading a given number of PivotField records from a record stream or by adding
 * named source fields and formula fields. WriteRecords has each field serialize itself in stored
 * order, so output order follows Index. Fields can be looked up by position or exact name, and
 * CountRegularFields counts plain fields, leaving out formula fields and grouped fields whose
 * group exists.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class PivotCacheFieldCollection : CollectionExtended<XlsPivotCacheField>
{
    internal PivotCacheFieldCollection()
    {
    }

    internal PivotCacheFieldCollection(CollectionOwner parent, object owner)
        : base(parent, owner)
    {
    }

    public XlsPivotCacheField this[int index]
    {
        get { return InnerList[index]; }
    }

    public XlsPivotCacheField this[string name]
    {
        get
        {
            // Linear scan with ordinal, case-sensitive string equality; with duplicate names the
            // earliest field wins, and no match returns null.
            foreach (XlsPivotCacheField field in InnerList)
            {
                if (field.Name == name)
                {
                    return field;
                }
            }
            return null;
        }
    }

    internal void ReadFields(RecordStreamReader iter, int nfieldCount)
    {
        if (iter == null)
        {
            throw new ArgumentNullException("iter");
        }

        int nParsedFields = 0;
        TBIFFRecord recordCode;

        // Each pass needs the next record to be PivotField, so the stream must hold nfieldCount
        // such records back to back; a zero or negative count reads nothing.
        while (nParsedFields < nfieldCount)
        {
            recordCode = iter.PeekRecordCode();
            if (recordCode != TBIFFRecord.PivotField)
            {
                throw new InvalidStateException();
            }
            // The constructor gets the reader while it sits at the PivotField record and builds
            // the field from it.
            XlsPivotCacheField field = new XlsPivotCacheField(iter);
            AddField(field);
            nParsedFields++;
        }
    }

    public void WriteRecords(RecordArrayList records)
    {
        if (records == null)
        {
            throw new ArgumentNullException("records");
        }

        int count = Count;
        for (int i = 0; i < count; i++)
        {
            XlsPivotCacheField field = this[i];
            field.SerializeDataToList(records);
        }
    }

    public int AddField(XlsPivotCacheField field)
    {
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }

        base.Add(field);
        // Index is taken as Count after the add minus one, e.g. adding to a collection of three
        // fields gives Index 3.
        int index = Count - 1;
        field.Index = index;

        return index;
    }
    /// <summary>
    /// 添加源数据字段
    /// </summary>
    /// <param name="fieldName">源数据字段名</param>
    /// <returns></returns>
    public XlsPivotCacheField AddNamedField(string fieldName)
    {
        if (fieldName == null)
            throw new ArgumentNullException("fieldName");
        if (fieldName.Length == 0)
            throw new ArgumentException("fieldName is empty", "fieldName");

        // Names are not checked for duplicates, so a repeated name is shadowed in name lookup.
        XlsPivotCacheField field = new XlsPivotCacheField();
        field.Name = fieldName;
        AddField(field);

        return field;
    }
    /// <summary>
    /// 添加计算字段
    /// </summary>
    /// <param name="fieldName">计算字段名称</param>
    /// <param name="formula">计算字段公式</param>
    /// <returns></returns>
    public XlsPivotCacheField AddFormulaField(string fieldName, string formula)
    {
        if (fieldName == null)
            throw new ArgumentNullException("FieldName");
        if (fieldName.Length == 0)
            throw new ArgumentException("fieldName is empty");

        XlsPivotCacheField field = new XlsPivotCacheField();
        field.Name = fieldName;
        // The formula is stored as given, without validation, and may be null.
        field.Formula = formula;
        AddField(field);
        return field;
    }

    internal int CountRegularFields()
    {
        int nCount = 0;
        foreach (XlsPivotCacheField field in InnerList)
        {
            bool isRegular = true;
            // A grouped field counts only when its group reports no pivot group. For plain,
            // formula and grouped-with-existing-group fields, the result is 1.
            if (field.IsFieldGroup)
            {
                isRegular = !field.FieldGroup.PivotGroupExists();
            }
            if (!field.IsFormulaField && isRegular)
            {
                nCount++;
            }
        }
        return nCount;
    }
}
