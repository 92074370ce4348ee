using System;
using System.Collections.Generic;
using System.Collections;
using Spire.Presentation.Collections;

[global::System.Reflection.DefaultMemberAttribute("Item")]
internal class SortedKeyValueList {
    private const int DefaultCapacity = 16;

    // Keys and values are stored in these two parallel arrays.
    public int[] Keys;
    public Object[] Values;
    // Number of used slots in keys/values.
    private int count;

    // Constructs a SortedKeyValueList instance with the default initial
    // capacity.
    public SortedKeyValueList() {
        Keys = new int[DefaultCapacity];
        Values = new Object[DefaultCapacity];
    }

    //
    // Constructs a SortedKeyValueList instance with a specified initial capacity.
    //
    public SortedKeyValueList(int initialCapacity) {
        int messageIndex = 5;
        if (initialCapacity < 0)
            throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", messageIndex));
        Keys = new int[initialCapacity];
        Values = new Object[initialCapacity];
    }
    #region Internal Infrastructure

    // Initializes this Dictionary instance from the given arrays
    public void UseArrays(int[] keys, Object[] values) {
        Keys = keys;
        Values = values;
    }
    #endregion

    // Adds a key with a value to the SortedKeyValueList instance. 
    public void Add(int key, Object value) {
        int index;
        int messageIndex = 19;
        index = SortedSearch.ᜀ(Keys, 0, count, key);
        if (index >= 0)
            throw new ArgumentException(TextLineFormatCollection.b("", messageIndex));
        Insert(~index, key, value);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int Capacity() {
        return Keys.Length;
    }

    // Sets capacity to a new value. The capacity can never be set to a value
    // less than Count. If the value passed in is less than Count, this
    // method throws an ArgumentOutOfRangeException. If the value passed in
    // is equal to the current capacity, the method simply returns. If the
    // capacity is changed, each of the arrays used to store keys and
    // values is replaced by one of the new size.
    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetCapacity(int value) {
        int[] newKeys;
        Object[] newValues;
        int messageIndex = 5;
        if (value != Keys.Length)
        {
        if (value < count)
            throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", messageIndex));
        if (value > 0)
        {
        newKeys = new int[value];
        newValues = new Object[value];
        if (count > 0)
        {
        Array.Copy(Keys, 0, newKeys, 0, count);
        Array.Copy(Values, 0, newValues, 0, count);
        }
        Keys = newKeys;
        Values = newValues;
        }
        else
        {
            // Arrays are given the default initial size.
            Keys = new int[DefaultCapacity];
            Values = new Object[DefaultCapacity];
        }
        }
    }

    // Returns the number of associations in this Dictionary.
    [global::System.Runtime.CompilerServices.SpecialName]
    public int Count() {
        return count;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetCount(int value) {
        count = value;
    }

    // Removes all associations from this Dictionary.
    public void Clear() {
        count = 0;
        Keys = new int[DefaultCapacity];
        Values = new Object[DefaultCapacity];
    }


    // Creates an empty copy of this Dictionary with the same capacity.
    public SortedKeyValueList Duplicate() {
        SortedKeyValueList copy;
        copy = (SortedKeyValueList)MemberwiseClone();
        copy.count = 0;
        copy.Keys = new int[Keys.Length];
        copy.Values = new Object[Values.Length];
        return copy;
    }

    public bool ContainsKey(int key) {
        return IndexOfKey(key) >= 0;
    }

    public bool HasKey(int key) {
        return IndexOfKey(key) >= 0;
    }

    public bool ContainsValue(Object value) {
        return IndexOfValue(value) >= 0;
    }

    public void CopyTo(Array array, int arrayIndex) {
        int index;
        System.Collections.DictionaryEntry entry;
        for (index = 0; index < Count(); index++)
        {
            entry = new System.Collections.DictionaryEntry(Keys[index], Values[index]);
            array.SetValue(entry, index + arrayIndex);
        }
    }

    private void EnsureCapacity(int min) {
        int newCapacity;
        if (Keys.Length == 0)
            newCapacity = DefaultCapacity;
        else
            newCapacity = Keys.Length * 2;
        if (newCapacity < min)
            newCapacity = min;
        SetCapacity(newCapacity);
    }

    public Object GetValueByIndex(int index) {
        int messageIndex = 16;
        if (0 <= index && index < count)
            return Values[index];

        throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", messageIndex));
    }

    public int GetKeyByIndex(int index) {
        int messageIndex = 0;
        if (0 <= index && index < count)
            return Keys[index];

        throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", messageIndex));
    }

    // Gets the value associated with the given key. If an entry with the
    // given key is not found, the returned value is null.
    [global::System.Runtime.CompilerServices.SpecialName]
    public Object GetValue(int key) {
        int index;
        index = IndexOfKey(key);
        if (index >= 0)
            return Values[index];
        return null;
    }

    // Sets the value associated with a given key. If an entry with the given
    // key already exists, the value in that entry is replaced, otherwise a
    // new entry with the given key and value is created.
    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetValue(int key, Object value) {
        int index = SortedSearch.ᜀ(Keys, 0, count, key);
        if (index >= 0)
        {
            Values[index] = value;
            return;
        }

        Insert(~index, key, value);
    }

    // Returns the index of the entry with a given key in this Dictionary. The
    // key is located through a binary search. If an entry with the given key
    // is not found, the returned value is -1.
    public int IndexOfKey(int key) {
        int index = SortedSearch.ᜀ(Keys, 0, count, key);
        if (index < 0)
            return -1;
        return index;
    }

    // Returns the index of the first entry with a given value in this
    // Dictionary. Entries are compared using the default equality comparer
    // for the value type. The Dictionary is searched forwards from the
    // beginning and the first entry containing the value is returned. The
    // return value is the index of the entry found, or -1 if no entry
    // containing the value was found.
    public int IndexOfValue(Object value) {
        return Array.IndexOf(Values, value, 0, count);
    }

    // Inserts an entry with a given key and value at a given index.
    private void Insert(int index, int key, Object value) {
        if (count == Keys.Length) EnsureCapacity(count + 1);
        if (index < count)
        {
            Array.Copy(Keys, index, Keys, index + 1, count - index);
            Array.Copy(Values, index, Values, index + 1, count - index);
        }
        Keys[index] = key;
        Values[index] = value;
        count++;
    }

    // Removes an entry from this Dictionary. If an entry with the specified
    // key exists in the Dictionary, it is removed.
    public void Remove(int key) {
        int index;
        index = IndexOfKey(key);
        if (index >= 0)
            RemoveAt(index);
    }

    public void RemoveAt(int index) {
        int messageIndex = 8;
        if (0 <= index && index < count)
        {
            count--;
            if (index < count)
            {
                Array.Copy(Keys, index + 1, Keys, index, count - index);
                Array.Copy(Values, index + 1, Values, index, count - index);
            }
            Keys[count] = 0;
            Values[count] = null;
        }
        else
        {
            throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", messageIndex));
        }
    }

    public void SetValueByIndex(int index, Object value) {
        int messageIndex = 19;
        if (0 <= index && index < count)
        {
            Values[index] = value;
        }
        else
        {
            throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", messageIndex));
        }
    }

    // Shrinks the capacity to the number of used entries.
    public void TrimToSize() {
        SetCapacity(count);
    }
}
