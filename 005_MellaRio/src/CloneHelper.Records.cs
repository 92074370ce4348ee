// CloneHelper's copies of the column-info array, of the cell-format lists and of an owned record, moved here
// unchanged out of CloneHelper.cs: they need ColumnInfo and CellFormat7, which no file holds yet, and BiffRecord4,
// which doesn't build yet; they stay out of the build until those classes stand, and the rest of CloneHelper builds.
using System;
using System.Collections.Generic;

internal sealed partial class CloneHelper
{
    [CLSCompliant(false)]
    public static ColumnInfo[] CloneEntryArray(ColumnInfo[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;

        ColumnInfo[] result = new ColumnInfo[length];

        for (int i = 0; i < length; i++)
            result[i] = (ColumnInfo)CloneObject((ICloneable)source[i]);

        return result;
    }

    public static List<CellFormat7> CloneBiffRecords(List<CellFormat7> source)
    {
        if (source == null)
        {
            return null;
        }

        List<CellFormat7> result = new List<CellFormat7>(source.Count);

        for (int i = 0; i < source.Count; i++)
        {
            CellFormat7 format = source[i].irt();

            result.Add(format);
        }

        return result;
    }

    public static Dictionary<CellFormat7, int> CloneDictionary(Dictionary<CellFormat7, int> source)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }

        Dictionary<CellFormat7, int> result = new Dictionary<CellFormat7, int>();

        foreach (KeyValuePair<CellFormat7, int> pair in source)
        {
            CellFormat7 format = pair.Key.irt();

            result.Add(format, pair.Value);
        }

        return result;
    }

	[CLSCompliant(false)]
	public static object CloneOwned(BiffRecord4 record, BiffRecord4 parent)
	{
		return record == null ? null : record.CloneWithParent(parent);
	}

    public static Dictionary<object, int> CloneDictionary(Dictionary<object, int> source)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }

        Dictionary<object, int> result  = new Dictionary<object, int>();
        object key;
        CellFormat7 format;

        foreach (KeyValuePair<object, int> pair in source)
        {
            key = pair.Key;

            format = key as CellFormat7;

            if (format != null)
                key = format.Clone();

            result.Add(key, pair.Value);
        }

        return result;
    }
}
