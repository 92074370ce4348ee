/*
 * Holds the fields of a pivot cache and keeps each field's Index equal to its position. Fields
 * come either from a BIFF record reader, which must offer exactly the requested number of
 * PivotField records, or from the add methods. SerializeToList writes them back in index order.
 * Lookups by name are linear.
 */
using System;
using System.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class PivotCacheFieldCollection2:
		 MellaRio.Core.Spreadsheet.Collections.CollectionBase<XlsPivotCacheField>
{
	/// <summary>
	/// Reads exactly fieldsCount fields. The record type is only peeked at; the XlsPivotCacheField
	/// constructor reads from the reader itself. Any other record type throws ImportException, and
	/// a count of zero or less reads nothing.
	/// </summary>
	[CLSCompliant(false)]
	public void LoadFromRecords(BiffStreamReader records, int fieldsCount)
	{
		if (records == null)
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

		TBIFFRecord rec;
		int i = 0;

		while(i < fieldsCount)
			{
			rec = records.PeekTypedRecord();

			if (rec != TBIFFRecord.PivotField)
				throw new ImportException();

			XlsPivotCacheField field = new XlsPivotCacheField(records);
			AddField(field);
			i++;
			}
	}


	/// <summary>
	/// Each field appends its own records, in the collection's order.
	/// </summary>
	[CLSCompliant(false)]
	public void SerializeToList(RecordArrayList list)
	{
		if (list == null)
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        int num = 0;
        {
            int num2 = Count;

            for (; num < num2; num++)
            {
                XlsPivotCacheField item = this[num];
                item.SerializeDataToList(list);
            }
        }

	}

	#region arrayList members

	/// <summary>
	/// Index is set after the add, so the third field added gets 2; a null field throws before
	/// anything changes.
	/// </summary>
	public int AddField(XlsPivotCacheField field)
	{
		if (field == null)
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		base.Add(field);

		int index = this.Count - 1;
		field.Index = index;
		return index;
	}

	/// <summary>
	/// Returns the first field whose Name equals name with ordinal comparison, or null if none
	/// does.
	/// </summary>
	public XlsPivotCacheField FindByName(string name)
	{
		foreach (XlsPivotCacheField field in InnerList)
		{
			if (field.Name == name)
				return field;
		}
		return null;
	}

	/// <summary>
	/// A null or empty name is rejected; the new field has no formula set.
	/// </summary>
	public XlsPivotCacheField AddNamedField(string name)
	{
        if (name == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if (name.Length == 0)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        XlsPivotCacheField field = new XlsPivotCacheField();
        field.Name = name;
        AddField(field);
        return field;
	}

	/// <summary>
	/// Only the name is checked; formula may be null or empty.
	/// </summary>
	public XlsPivotCacheField AddFormulaField(string name, string formula)
	{
        if (name == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        if (name.Length == 0)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        XlsPivotCacheField field = new XlsPivotCacheField();
        field.Name = name;
        field.Formula = formula;
        AddField(field);
        return field;
	}

	/// <summary>
	/// Counts the fields that are neither formula fields nor date-grouped fields; a group that
	/// isn't by date is still counted. FieldGroup is read only when IsFieldGroup is true.
	/// </summary>
	public int CountFormulaFields()
	{
		int Result = 0;
        using (System.Collections.Generic.List<XlsPivotCacheField>.Enumerator enumerator = InnerList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                XlsPivotCacheField current = enumerator.Current;
                if ((!current.IsFormulaField) && !(current.IsFieldGroup && current.FieldGroup.IsDate()))
                {
                    Result++;
                }
            }
        }

		return Result;
	}
	#endregion
}
