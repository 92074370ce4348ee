/*
 * Adds or replaces sheet-scoped names on the FilePath held in Table, and reports whether workbook
 * data refers to that table. SetAttribute splits an optional "Sheet!Name" or "'Sheet'!Name"
 * prefix, drops a leading '=' from the formula, and stores an ExternalName keyed by sheet slot and
 * name. HasMatch finds the table's position in the workbook's tel() collection, collects the range
 * indexes whose kdm points at it, then scans tcs() references and every cell of every sheet with
 * BinaryCodecHelper.ReadTableData. Table must be set before Value, SetAttribute or HasMatch are
 * used.
 */
using System;
using System.Collections;

internal class AttributeSetter
{
 private ConfigProvider configProvider;
 private FilePath table;

 internal AttributeSetter(ConfigProvider provider)
 {
  configProvider = provider;
 }

 internal FilePath Table
 {
  get
  {
   return table;
  }
  set
  {
   table = value;
  }
 }

 public string Value
 {
  get
  {
   return table.FormatPath(configProvider.rcf().tdi());
  }
  set
  {
   table.AssignPathAndSegments(value, table.Segments, AttributeFlags2.None);
  }
 }

 public void SetAttribute(string name, string formula)
 {
  // LastIndexOf keeps a '!' inside the sheet part, so "'A!B'!X" gives sheet "'A!B'" and name "X".
  int separator = name.LastIndexOf('!');
  string sheetName = null;
  int sheetIndex = -1;
  if (separator != -1)
  {
   sheetName = name.Substring(0, separator);
   if (sheetName[0] == '\'')
   {
    // The first and last characters are dropped, so "'My Sheet'" becomes "My Sheet".
    sheetName = sheetName.Substring(1, sheetName.Length - 2);
   }
   sheetIndex = table.IndexOfSegment(sheetName);
   name = name.Substring(separator + 1);
  }
  // An empty or null formula stores nothing, even when a sheet prefix was parsed.
  if (formula == null || formula.Length == 0)
  {
   return;
  }
  if (formula[0] == '=')
  {
   formula = formula.Substring(1);
  }
  ExternalName newName = new ExternalName(table);
  newName.axut(name);
  // Slots are sheetIndex + 1, so a name without a sheet prefix gets slot 0.
  newName.axux(sheetIndex + 1);
  newName.axut(configProvider.rcf(), formula);
  if (table.Entries == null)
  {
   table.Entries = new System.Collections.ArrayList();
  }
  for (int i = 0; i < table.Entries.Count; i++)
  {
   ExternalName existing = (ExternalName)table.Entries[i];
   // A match needs the same slot and a case-insensitive equal name; it is replaced in place,
   // otherwise the new name is appended.
   if (existing.axuw() != sheetIndex + 1)
   {
    continue;
   }
   if (string.Compare(existing.axux(), name, true) == 0)
   {
    table.Entries[i] = newName;
    return;
   }
  }
  table.Entries.Add(newName);
 }

 public bool HasMatch
 {
  get
  {
   Hashtable indexes = new Hashtable();
   Workbook2 workbook = configProvider.rcf();
   EntryCollection3 entries = workbook.tel();
   int entryIndex = -1;
   for (int i = 0; i < entries.Count; i++)
   {
    // Identity comparison; if the table occurs more than once, the last position wins.
    if ((object)entries.GetEntry(i) == (object)table)
    {
     entryIndex = i;
    }
   }
   if (entryIndex == -1)
   {
    return false;
   }
   RangeCollection2 ranges = workbook.tds();
   for (int j = 0; j < ranges.Count; j++)
   {
    AddressInfo address = ranges.mfb(j);
    if (address.kdm == entryIndex)
    {
     // Used as a set of the range positions that belong to this table.
     indexes[j] = j;
    }
   }
   // The same indexes and visited tables are passed to every ReadTableData call in this scan.
   Hashtable visited = new Hashtable();
   for (int k = 0; k < workbook.tcs().Count; k++)
   {
    CellReference4 reference = workbook.tcs().qqj(k);
    if (reference.aaew() == null)
    {
     continue;
    }
    if (BinaryCodecHelper.ReadTableData(reference.aaew(), -1, -1, workbook, indexes, visited))
    {
     return true;
    }
   }
   for (int sheet = 0; sheet < workbook.Count; sheet++)
   {
    RecordTable3 records = workbook.tdj(sheet).loi();
    for (int row = 0; row < records.agqj().Count; row++)
    {
     CellRow cells = records.agqj().wdd(row);
     for (int column = 0; column < cells.akdf(); column++)
     {
      Cell4 cell = cells.akdj(column);
      if (!cell.HasCellValue)
      {
       continue;
      }
      // A cell with a Binding is checked through its Binding data instead of its record bytes.
      if (cell.Binding != null)
      {
       if (BinaryCodecHelper.ReadTableData(cell.Binding.aefe(), -1, -1, workbook, indexes, visited))
       {
        return true;
       }
      }
      else if (BinaryCodecHelper.ReadTableData(cell.GetRecordBytes(), -1, -1, workbook, indexes, visited))
      {
       return true;
      }
     }
    }
   }
   return false;
  }
 }
}
