/*
 * Produces copies of arrays, lists, dictionaries, sorted lists and streams. Each helper is static
 * and shares no state. Most return null for a null source, but the three dictionary helpers throw
 * ArgumentNullException instead. Primitive and string arrays get a shallow element copy, while the
 * object, record, Ptg and dictionary helpers call Clone on elements that implement ICloneable, and
 * the parent-aware helpers call ICloneParent.Clone(parent) so copies can be attached to a new
 * owner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core;

internal sealed partial class CloneHelper
{
    public static int[] CloneInt32Array(int[] source)
    {
        if (source == null)
        {
            return null;
        }
        // Elements are value types, so copying them one by one gives a fully independent array; an
        // empty source yields an empty array.
        int length = source.Length;
        int[] result = new int[length];
        for (int i = 0; i < length; i++)
        {
            result[i] = source[i];
        }
        return result;
    }

    [CLSCompliant(false)]
    public static ushort[] CloneUInt16Array(ushort[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;

        ushort[] result = new ushort[length];

        for (int i = 0; i < length; i++)
            result[i] = source[i];

        return result;
    }

    /// <summary>
    /// Only the references are copied; strings are immutable, so sharing them is harmless.
    /// </summary>
    public static string[] CloneStringArray( string[] source )
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;

        string[] result = new string[length];

        for (int i = 0; i < length; i++)
            result[i] = source[i];

        return result;
    }

    public static object[] CloneObjectArray( object[] source )
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;

        object[] result = new object[length];

        for ( int i = 0; i < length; i++ )
        {
            object item = source[i];
            // Elements that do not implement ICloneable, including nulls, are stored as the same
            // reference in the copy.
            ICloneable cloneable = item as ICloneable;

            if(cloneable != null)
                item = cloneable.Clone();

            result[i] = item;
        }

        return result;
    }

    /// <summary>
    /// For a List&lt;BiffRecordRaw&gt; argument, C# overload resolution picks the non-generic
    /// overload below rather than this one.
    /// </summary>
    public static List<T> CloneBiffRecords<T>(List<T> source)
    {
        if (source == null)
        {
            return null;
        }

        List<T> result  = new List<T>(source.Count);

        for (int i = 0; i < source.Count; i++)
        {
            ICloneable cloneable = source[i] as ICloneable;
            T item;

            // The result of Clone is cast back to T, so a Clone that returns a different type
            // throws InvalidCastException.
            if (cloneable != null)
                item = (T)cloneable.Clone();
            else
                item = source[i];

            result.Add(item);
        }

        return result;
    }

    public static object CloneObject(ICloneable source)
    {
        return source == null ? null : source.Clone();
    }

    public static List<BiffRecordRaw> CloneBiffRecords(List<BiffRecordRaw> source)
    {
        if (source == null)
        {
            return null;
        }

        List<BiffRecordRaw> result = new List<BiffRecordRaw>(source.Count);

        for (int i = 0; i < source.Count; i++)
        {
            // BiffRecordRaw converts to ICloneable without a cast, so every record is cloned; a
            // null entry stays null through CloneObject.
            ICloneable record = source[i];
            result.Add((BiffRecordRaw)CloneObject(record));
        }

        return result;
    }

    public static SortedList<int, int> CloneSortedList(SortedList<int, int> source)
    {
        if (source == null)
        {
            return null;
        }

        SortedList<int, int> result = new SortedList<int, int>(source.Count);
        // Keys come out in ascending order, so each Add appends at the end, and index i pairs a
        // key with its own value.
        IList<int> keys = source.Keys, values = source.Values;

        for (int i = 0; i < source.Count; i++)
        {
            result.Add(keys[i], values[i]);
        }

        return result;
    }

    public static List<T> CloneListWithParent<T>(IList<T> source, object parent)
    {
        if (source == null)
        {
            return null;
        }

        List<T> result = new List<T>(source.Count);

        for (int i = 0; i < source.Count; i++)
        {
            // Each element must implement ICloneParent or this cast throws InvalidCastException; a
            // null element passes through as null.
            ICloneParent item = (ICloneParent)source[i];

            result.Add((T)CloneWithParent(item, parent));
        }

        return result;
    }

    public static object CloneWithParent(ICloneParent source, object parent)
    {
        return source == null ? null : source.Clone(parent);
    }

    public static byte[] CloneByteArray(byte[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;
        byte[] result = new byte[length];

        for (int i = 0; i < length; i++)
        {
            result[i] = source[i];
        }

        return result;
    }

    public static Ptg[] ClonePtgArray(Ptg[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;

        Ptg[] result = new Ptg[length];

        for (int i = 0; i < length; i++)
        {
            // Every element is cloned, so a null element throws NullReferenceException and a
            // non-ICloneable element throws InvalidCastException.
            result[i] = (Ptg)((ICloneable)source[i]).Clone();
        }

        return result;
    }

    public static Dictionary<TKey, TValue> CloneDictionary<TKey, TValue>(Dictionary<TKey, TValue> source)
    {
        // Unlike the array and list helpers, a null dictionary is rejected rather than mapped to
        // null.
        if (source == null)
        {
            throw new ArgumentNullException();
        }

        Dictionary<TKey, TValue> result  = new Dictionary<TKey, TValue>(source.Count);
        TKey key;
        TValue value;

        foreach (KeyValuePair<TKey, TValue> pair in source)
        {
            value = pair.Value;

            // Values and keys are each cloned only when they implement ICloneable; all others,
            // such as int keys, are reused as they are.
            ICloneable cloneable = value as ICloneable;

            if (cloneable != null)
                value = (TValue)cloneable.Clone();

            key = pair.Key;

            cloneable = key as ICloneable;

            if (cloneable != null)
                key = (TKey)cloneable.Clone();

            // Add throws if two cloned keys compare equal, so key clones must keep the source's
            // distinct keys distinct.
            result.Add(key, value);
        }

        return result;
    }

    public static Dictionary<int, int> CloneDictionary(Dictionary<int, int> source)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }

        // Keys and values are ints, so copying the pairs alone gives an independent dictionary.
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (KeyValuePair<int, int> pair in source)
        {
            result.Add(pair.Key, pair.Value);
        }

        return result;
    }

    public static Dictionary<TKey, TValue> CloneDictionaryWithParent<TKey, TValue>(Dictionary<TKey, TValue> source, object parent)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }

        Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>(source.Count);
        TKey key;
        TValue value;

        foreach (KeyValuePair<TKey, TValue> pair  in source)
        {
            value = pair.Value;

            // Only values and keys that implement ICloneParent receive the new parent; others are
            // copied as the same reference.
            ICloneParent cloneable = value as ICloneParent;

            if (cloneable != null)
                value = (TValue)cloneable.Clone(parent);

            key = pair.Key;

            cloneable = key as ICloneParent;

            if (cloneable != null)
                key = (TKey)cloneable.Clone(parent);

            result.Add(key, value);
        }

        return result;
    }

    public static Stream CloneStream(Stream source)
    {
        if (source == null)
        {
            return null;
        }

        // The stream must support seeking, because the copy reads from offset 0 and then restores
        // the caller's position.
        long position = source.Position;
        MemoryStream result = new MemoryStream((int)source.Length);

        // Rewinding makes the copy hold the whole stream, not only the bytes after the current
        // position.
        source.Position = 0;

        byte[] buffer = new byte[32768];

        int read;

        while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
        {
            result.Write(buffer, 0, read);
        }

        // Both streams end at the original position. For example, a 100-byte stream read up to
        // offset 10 yields a 100-byte copy, and both are left at offset 10.
        source.Position = position;
        result.Position = position;

        return result;
    }

    public static bool[] CloneBooleanArray(bool[] source)
    {
        if (source == null)
        {
            return null;
        }

        int length = source.Length;

        bool[] result = new bool[length];

        // Buffer.BlockCopy counts bytes, and each bool is one byte in a bool array, so length
        // bytes copy every element.
        if (length > 0)
        {
            Buffer.BlockCopy(source, 0, result, 0, length);
        }

        return result;
    }
}
