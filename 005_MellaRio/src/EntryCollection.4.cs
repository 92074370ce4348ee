/*
 * Wraps an ArrayList of PageEntry objects with typed indexing, linear lookups on the acmn and acmo
 * fields, and checks and counts over each entry's acmq() test.
 */
using System.Collections;

internal class EntryCollection : ArrayList
{
    public new PageEntry this[int index]
    {
        get
        {
            // Uses "as", so a stored element that is not a PageEntry reads back as null.
            return base[index] as PageEntry;
        }
        set
        {
            base[index] = value;
        }
    }
    /// <summary>
    /// Scans in order and returns the first entry whose acmn equals id, or null when none matches
    /// or the list is empty.
    /// </summary>
    internal PageEntry FindById(int id)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].acmn == id)
            {
                return this[i];
            }
        }
        return null;
    }
    internal PageEntry FindByName(string name)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].acmo == name)
            {
                return this[i];
            }
        }
        return null;
    }
    internal bool AllEnabled
    {
        get
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Returns true at the first entry whose acmq() is true; an empty collection gives
                // false.
                if (this[i].acmq())
                {
                    return true;
                }
            }
            return false;
        }
    }
    internal int CountEnabled
    {
        get
        {
            int num = 0;
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].acmq())
                {
                    num++;
                }
            }
            return num;
        }
    }
}
