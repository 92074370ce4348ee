// DeepCopyHelper's copies of the cell-attribute lists and dictionaries, of the column-info record array and of a
// record with its parent, moved here unchanged out of DeepCopyHelper.cs: they need CellAttributes and ColumnInfoRecord,
// which no file holds, and BiffRecordBase2, which doesn't build yet; they stay out of the build until those classes
// stand, and the rest of DeepCopyHelper builds.
using System;
using System.Collections.Generic;

internal sealed partial class DeepCopyHelper
{
    public static List<CellAttributes> CloneBiffRecordList(List<CellAttributes> list)
    {
        if (list == null)
            return null;

        int count = list.Count;
        List<CellAttributes> tempList = new List<CellAttributes>(count);

        for (int i = 0; i < count; i++)
        {
            CellAttributes item = list[i].InternalClone();

            tempList.Add(item);
        }
        return tempList;
    }

    [CLSCompliant(false)]
    public static object CloneWithContext(BiffRecordBase2 cloneable, BiffRecordBase2 parent)
    {
        if (cloneable == null)
        {
            return null;
        }

        return cloneable.CloneWithParent(parent);
    }

    [CLSCompliant(false)]
    public static ColumnInfoRecord[] CloneRecordArray(ColumnInfoRecord[] recordArray)
    {
        if (recordArray == null)
            return null;

        int arrayLength = recordArray.Length;
        ColumnInfoRecord[] tempArray = new ColumnInfoRecord[arrayLength];

        for (int i = 0; i < arrayLength; ++i)
        {
            tempArray[i] = (ColumnInfoRecord)CloneObject((ICloneable)recordArray[i]);
        }

        return tempArray;
    }

    /// <summary>
    /// Clone a Dictionary where the key is of type CellAttributes.
    /// </summary>
    public static Dictionary<CellAttributes, int> CloneDictionary(Dictionary<CellAttributes, int> unitDictionary)
    {
        if (unitDictionary == null)
            throw new ArgumentNullException(nameof(unitDictionary));

        Dictionary<CellAttributes, int> newDict = new Dictionary<CellAttributes, int>();
        foreach (KeyValuePair<CellAttributes, int> pair in unitDictionary)
        {
            newDict.Add(pair.Key.InternalClone(), pair.Value);
        }
        return newDict;
    }

    /// <summary>
    /// Clone a Dictionary whose keys may be of type CellAttributes.
    /// </summary>
    public static Dictionary<object, int> CloneDictionary(Dictionary<object, int> unitDictionary)
    {
        if (unitDictionary == null)
            throw new ArgumentNullException(nameof(unitDictionary));

        Dictionary<object, int> newDict = new Dictionary<object, int>();
        foreach (KeyValuePair<object, int> pair in unitDictionary)
        {
            object key = pair.Key;
            CellAttributes attributes = key as CellAttributes;
            if (attributes != null)
            {
                key = attributes.Clone();
            }

            newDict.Add(key, pair.Value);
        }
        return newDict;
    }
}
