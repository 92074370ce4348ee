/*
 * Keeps, for each Cell4 key, a list of EntryRecord2 values that each pair a worksheet with four
 * integers. Insert builds the lists, and the lookups read them by cell or by a test applied to
 * each entry.
 */
using System;
using System.Collections;

internal class EntryIndex
{
  private Hashtable entries = new Hashtable(16);

  public ArrayList GetEntries(Cell4 cell)
  {
    // Returns null when the cell has no list, because the Hashtable indexer yields null for a
    // missing key.
    return (ArrayList)entries[cell];
  }

  public void Clear()
  {
    entries.Clear();
  }

  public void Remove(Cell4 cell)
  {
    entries.Remove(cell);
  }

  public int Insert(Cell4 cell, Worksheet2 sheet, int first, int second, int third, int fourth)
  {
    // A null cell is ignored and still reports 0, the same as a fresh insert.
    if (cell == null)
    {
      return 0;
    }
    ArrayList list = null;
    if (!entries.Contains(cell))
    {
      list = new ArrayList();
      entries[cell] = list;
    }
    else
      list = (ArrayList)entries[cell];
    foreach (EntryRecord2 entry in list)
    {
      // The worksheet is compared by reference. A full match is a duplicate: it returns 1 and adds
      // nothing.
      if ((object)entry.akpp == (object)sheet
        && entry.akpo[0] == first
        && entry.akpo[1] == second
        && entry.akpo[2] == third
        && entry.akpo[3] == fourth)
      {
        return 1;
      }
    }
    EntryRecord2 added = new EntryRecord2(sheet, first, second, third, fourth);
    list.Add(added);
    return 0;
  }

  public ArrayList GetKeysMatching(Worksheet2 sheet, int first, int second)
  {
    ArrayList result = new ArrayList();
    IDictionaryEnumerator enumerator = entries.GetEnumerator();
    while (enumerator.MoveNext())
    {
      foreach (EntryRecord2 entry in (ArrayList)enumerator.Value)
      {
        if (entry.akpq(sheet, first, second))
        {
          // A key is added once per matching entry, so a cell with two matching entries appears
          // twice.
          result.Add(enumerator.Key);
        }
      }
    }
    return result;
  }
}
