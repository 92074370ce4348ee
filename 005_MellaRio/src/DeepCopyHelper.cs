/*
 * Makes independent copies of the arrays, lists, sorted lists, dictionaries and streams that
 * parser records and formulas hold. Arrays of ints, ushorts, strings, bytes and bools are copied
 * element by element, so the copy has its own storage. Object collections clone each element that
 * implements ICloneable, or ICloneParent with a supplied parent, and put any other element into
 * the copy by reference. Most methods return null for null input, but the dictionary copiers and
 * the generic sorted-list copier throw ArgumentNullException. Every method is static and keeps no
 * state, so calls need no set order.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;
using MellaRio.Core;

/// <summary>
/// Helper methods for deep copying arrays, lists, dictionaries and streams
/// </summary>
internal sealed partial class DeepCopyHelper
{
    /// <summary>
    /// Returns a new array of the same length holding the same values. An empty input gives an
    /// empty array, and later writes to either array never affect the other.
    /// </summary>
    public static int[] CopyIntArray(int[] array)
    {
        if (array == null)
            return null;

        int arrayLength = array.Length;
        int[] tempArray = new int[arrayLength];

        for (int i = 0; i < arrayLength; i++)
        {
            tempArray[i] = array[i];
        }

        return tempArray;
    }

    [CLSCompliant(false)]
    public static ushort[] CopyUShortArray(ushort[] array)
    {
        if (array == null)
            return null;

        int arrayLength = array.Length;
        ushort[] tempArray = new ushort[arrayLength];

        for (int i = 0; i < arrayLength; i++)
        {
            tempArray[i] = array[i];
        }

        return tempArray;
    }

    /// <summary>
    /// Only the array is new: both arrays refer to the same string instances, because strings are
    /// copied by reference and never cloned.
    /// </summary>
    public static string[] CopyStringArray(string[] array)
    {
        if (array == null)
            return null;

        int arrayLength = array.Length;
        string[] tempArray = new string[arrayLength];

        for (int i = 0; i < arrayLength; i++)
        {
            tempArray[i] = array[i];
        }

        return tempArray;
    }

    public static object[] CopyObjectArray(object[] array)
    {
        if (array == null)
            return null;

        int length = array.Length;
        object[] retval = new object[length];

        for (int i = 0; i < length; i++)
        {
            object item = array[i];

            // An element that does not implement ICloneable, including a null one, goes into the
            // copy by reference. A copied object element can therefore still be shared with the
            // source.
            ICloneable cloneable = item as ICloneable;
            if (cloneable != null)
            {
                retval[i] = cloneable.Clone();
            }
            else
            {
                retval[i] = item;
            }
        }

        return retval;
    }

    public static List<T> CloneBiffRecordList<T>(List<T> list)
    {
        if (list == null)
            return null;

        int count = list.Count;
        List<T> tempList = new List<T>(count);

        for (int i = 0; i < count; i++)
        {
            T item = list[i];

            ICloneable cloneable = item as ICloneable;
            if (cloneable != null)
            {
                // The result of Clone is cast back to T, so an element whose Clone returns some
                // other type throws InvalidCastException here.
                tempList.Add((T)cloneable.Clone());
            }
            else
            {
                tempList.Add(item);
            }
        }
        return tempList;
    }

    /// <summary>
    /// Null-safe invocation of ICloneable.Clone
    /// </summary>
    public static object CloneObject(ICloneable cloneable)
    {
        if (cloneable == null)
            return null;
        else
            return cloneable.Clone();
    }

    /// <summary>
    /// The compiler picks this overload over the generic one when the argument is typed exactly as
    /// List&lt;BiffRecordRaw&gt;. Each record goes through CloneObject, so a null entry stays null
    /// and every other entry is cloned.
    /// </summary>
    public static List<BiffRecordRaw> CloneBiffRecordList(List<BiffRecordRaw> list)
    {
        if (list == null)
            return null;

        int count = list.Count;
        List<BiffRecordRaw> tempList = new List<BiffRecordRaw>(count);

        for (int i = 0; i < count; i++)
        {
            BiffRecordRaw item = list[i];

            tempList.Add((BiffRecordRaw)CloneObject(item));
        }
        return tempList;
    }

    public static SortedList<int, int> CloneIntSortedList(SortedList<int, int> list)
    {
        if (list == null)
            return null;

        int count = list.Count;

        // The capacity is set to the source count so the list never grows while filling. Keys
        // arrive already sorted, so each Add lands at the end.
        SortedList<int, int> tempList = new SortedList<int, int>(count);
        // Keys and Values are index-aligned views of the source, so keys[i] and values[i] always
        // form one original pair.
        IList<int> keys = list.Keys;
        IList<int> values = list.Values;

        for (int i = 0; i < count; i++)
        {
            tempList.Add(keys[i], values[i]);
        }

        return tempList;
    }

    /// <summary>
    /// Unlike the int overload, this one throws on null and clones keys and values that implement
    /// ICloneable. A cloned key must compare the same as its original, or the new list's order and
    /// uniqueness may differ.
    /// </summary>
    public static SortedList<TKey, TValue> CloneIntSortedList<TKey, TValue>(SortedList<TKey, TValue> list)
        where TKey : IComparable
    {
        if (list == null)
            throw new ArgumentNullException(nameof(list));

        int count = list.Count;

        SortedList<TKey, TValue> tempList = new SortedList<TKey, TValue>(count);

        foreach (KeyValuePair<TKey, TValue> pair in list)
        {
            TValue value = pair.Value;
            ICloneable valueCloneable = value as ICloneable;
            if (valueCloneable != null)
            {
                value = (TValue)valueCloneable.Clone();
            }

            TKey key = pair.Key;
            ICloneable keyCloneable = key as ICloneable;
            if (keyCloneable != null)
            {
                key = (TKey)keyCloneable.Clone();
            }
            tempList.Add(key, value);
        }

        return tempList;
    }

    public static List<T> CloneListWithContext<T>(IList<T> list, object parent)
    {
        if (list == null)
            return null;

        int count = list.Count;
        List<T> tempList = new List<T>(count);

        for (int i = 0; i < count; i++)
        {
            // The cast through object lets any T reach ICloneParent. An element that does not
            // implement it throws InvalidCastException, and a null element stays null.
            ICloneParent item = (ICloneParent)(object)list[i];

            tempList.Add((T)CloneWithParent(item, parent));
        }
        return tempList;
    }

    public static object CloneWithParent(ICloneParent cloneable, object parent)
    {
        if (cloneable == null)
        {
            return null;
        }

        return cloneable.Clone(parent);
    }

    public static byte[] CopyByteArray(byte[] byteArray)
    {
        if (byteArray == null)
            return null;

        int arrayLength = byteArray.Length;
        byte[] tempArray = new byte[arrayLength];

        for (int i = 0; i < arrayLength; ++i)
        {
            tempArray[i] = byteArray[i];
        }

        return tempArray;
    }

    public static Ptg[] ClonePtgArray(Ptg[] ptgArray)
    {
        if (ptgArray == null)
            return null;

        int arrayLength = ptgArray.Length;
        Ptg[] tempArray = new Ptg[arrayLength];

        for (int i = 0; i < arrayLength; ++i)
        {
            // Unlike CopyObjectArray, every element must implement ICloneable. Calling Clone
            // through a null element throws NullReferenceException, so the array may not contain
            // nulls.
            tempArray[i] = (Ptg)((ICloneable)ptgArray[i]).Clone();
        }

        return tempArray;
    }

    /// <summary>
    /// Clone a generic dictionary, cloning keys and values that are ICloneable
    /// </summary>
    public static Dictionary<T1, T2> CloneDictionary<T1, T2>(Dictionary<T1, T2> dictionary)
    {
        if (dictionary == null)
            throw new ArgumentNullException(nameof(dictionary));

        Dictionary<T1, T2> newDict = new Dictionary<T1, T2>(dictionary.Count);
        foreach (KeyValuePair<T1, T2> pair in dictionary)
        {
            T2 value = pair.Value;
            ICloneable valueCloneable = value as ICloneable;
            if (valueCloneable != null)
            {
                value = (T2)valueCloneable.Clone();
            }

            T1 key = pair.Key;
            ICloneable keyCloneable = key as ICloneable;
            if (keyCloneable != null)
            {
                key = (T1)keyCloneable.Clone();
            }

            newDict.Add(key, value);
        }
        return newDict;
    }

    public static Dictionary<int, int> CloneDictionary(Dictionary<int, int> intDictionary)
    {
        if (intDictionary == null)
            throw new ArgumentNullException(nameof(intDictionary));

        // Int keys and values are plain values, so adding each pair again gives a fully
        // independent copy.
        Dictionary<int, int> newDict = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> pair in intDictionary)
        {
            newDict.Add(pair.Key, pair.Value);
        }
        return newDict;
    }

    public static Dictionary<T1, T2> CloneDictionaryWithContext<T1, T2>(Dictionary<T1, T2> dictionary, object parent)
    {
        if (dictionary == null)
            throw new ArgumentNullException(nameof(dictionary));

        int count = dictionary.Count;
        Dictionary<T1, T2> newDict = new Dictionary<T1, T2>(count);

        foreach (KeyValuePair<T1, T2> pair in dictionary)
        {
            T2 value = pair.Value;
            // The same parent is passed to every key and value clone. This lets cloned items refer
            // to the new owner instead of the original. Items without ICloneParent are shared by
            // reference.
            ICloneParent valueCloneable = value as ICloneParent;
            if (valueCloneable != null)
            {
                value = (T2)valueCloneable.Clone(parent);
            }

            T1 key = pair.Key;
            ICloneParent keyCloneable = key as ICloneParent;
            if (keyCloneable != null)
            {
                key = (T1)keyCloneable.Clone(parent);
            }

            newDict.Add(key, value);
        }

        return newDict;
    }

    public static Stream CloneStream(Stream stream)
    {
        if (stream == null)
            return null;

        // The caller's position is saved so the source stream ends up where it started. This
        // requires a seekable stream.
        long position = stream.Position;

        MemoryStream msTarget = new MemoryStream((int)stream.Length);
        int readBytes;
        // Rewinding first copies the whole stream, whatever its current position.
        stream.Position = 0;

        byte[] bytes = new byte[32768];
        // Reads in 32768-byte chunks until Read returns 0, so a short read only means another pass
        // through the loop.
        while ((readBytes = stream.Read(bytes, 0, 32768)) != 0)
        {
            msTarget.Write(bytes, 0, readBytes);
        }
        stream.Position = position;
        // The copy is left at the source's original offset. For example, a source read up to byte
        // 100 yields a copy whose next read also starts at byte 100.
        msTarget.Position = position;
        return msTarget;
    }

    public static bool[] CopyBoolArray(bool[] data)
    {
        bool[] target;

        if (data == null)
            return null;

        int length = data.Length;

        target = new bool[length];

        // An empty array returns early with a new empty array, so BlockCopy is never called with
        // zero length.
        if (length <= 0)
            return target;

        // Buffer.BlockCopy counts bytes, not elements. A bool takes one byte in an array, so
        // length gives both counts.
        Buffer.BlockCopy(data, 0, target, 0, length);

        return target;
    }
}
