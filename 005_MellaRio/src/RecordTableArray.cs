/*
 * Sparse, growable array of RecordTable slots in which m_length tracks the allocated size. Reads
 * outside the range return null instead of throwing. Writes past the end grow the array by at
 * least doubling. Capacity only shrinks the array, and Move shifts a block of slots in place.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordTableArray
{
    #region Constructors
    public RecordTableArray()
    {
    }

    public RecordTableArray(int capacity)
    {
        if (capacity <= 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
        m_length = capacity;
        m_internalArray = new RecordTable[m_length];
    }
    #endregion

    public RecordTable this[int index]
    {
        // Negative indexes and indexes at or beyond m_length give null, so a caller cannot tell a
        // missing slot from an empty one.
        get
        {
            if (index < 0)
                return null;
            if (index < m_length)
                return m_internalArray[index];

            return null;
        }
        set
        {
            // Growing to index + 1 makes sure the slot exists before it is assigned.
            if (m_length <= index)
                SetCapacity(index + 1);
            m_internalArray[index] = value;
        }
    }

    public void SetCapacity(int newCapacity)
    {
        if (newCapacity > m_length)
        {
            // The new size is the larger of the requested size and double the old one. For
            // example, with length 4 a request for 11 gives 11 and a request for 5 gives 8. With
            // no array yet, 0 * 2 is 0, so the request itself is used.
            int halfNewCapacity = m_length * 2;
            m_length = (newCapacity >= halfNewCapacity) ? newCapacity : halfNewCapacity;
            RecordTable[] newArray = new RecordTable[m_length];

            if (m_internalArray != null)
                m_internalArray.CopyTo(newArray, 0);
            m_internalArray = newArray;
        }
    }

    public void Capacity(int value)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));

        // A value at or above the current length does nothing, so this can only truncate and drop
        // the entries past value.
        if (value < m_length)
        {
            RecordTable[] internalArray = new RecordTable[value];
            Array.Copy(m_internalArray, 0, internalArray, 0, value);
            m_internalArray = internalArray;
            m_length = value;
        }
    }

    /// <summary>
    /// Array.Copy handles overlapping ranges, so shifting within one array is correct. Move never
    /// grows the array, so index + shift + count must fit. For a positive shift, the loop nulls the
    /// vacated slots from index to index + shift - 1.
    /// </summary>
    public void Move(int index, int shift, int count)
    {
        // Move array members.
        Array.Copy(m_internalArray, index, m_internalArray, index + shift, count);
        for (int i = index; i < index + shift; i++)
        {
            // Clear removed elements.
            m_internalArray[i] = null;
        }
    }

    #region Variables

    private RecordTable[] m_internalArray;

    private int m_length;

    #endregion
}
