/*
 * Keeps a selection as a list of CellRange4 rectangles plus an active cell (firstRow, firstColumn)
 * and lastIndex, the position in the list of the range holding that cell. AddRange appends
 * rectangles and, when replacing, clears the list and moves the active cell. ExtendSelection moves
 * the active cell and finds or creates a range for it.
 */
using System.Collections;

internal class RangeSelection2
{
  private byte flags;
  private int firstRow;
  private short firstColumn;
  private short lastIndex;
  private ArrayList ranges;

  /// <summary>
  /// Only the low 8 bits of initialFlags are kept.
  /// </summary>
  internal RangeSelection2(int initialFlags)
  {
    flags = (byte) initialFlags;
    ranges = new ArrayList();
  }

  internal void AddRange(int row, int column, int rowCount, int columnCount, bool replace)
  {
    if (replace)
      ranges.Clear();
    // Sizes become inclusive end corners: row 3 with rowCount 2 ends at row 4.
    ranges.Add((object) new CellRange4(row, column, row + rowCount - 1, column + columnCount - 1));
    // Appending leaves the active cell and lastIndex unchanged.
    if (replace)
    {
      firstRow = row;
      firstColumn = (short) column;
    }
  }

  internal void ExtendSelection(int row, int column)
  {
    firstRow = row;
    firstColumn = (short) column;
    lastIndex = (short) -1;
    // The first range holding the cell, with inclusive bounds, becomes lastIndex.
    for (int index = 0; index < ranges.Count; ++index)
    {
      CellRange4 range = (CellRange4) ranges[index];
      if (row >= range.acpk && row <= range.acpl && column >= range.acpm && column <= range.acpn)
      {
        lastIndex = (short) index;
        break;
      }
    }
    if (lastIndex != -1)
      return;
    // With no range holding the cell, a one-cell range is appended and becomes lastIndex.
    CellRange4 cell = default(CellRange4);
    cell.acpk = row;
    cell.acpl = row;
    cell.acpm = column;
    cell.acpn = column;
    lastIndex = (short) ranges.Count;
    ranges.Add((object) cell);
  }

  internal byte Flags
  {
    get
    {
      return flags;
    }
    set
    {
      flags = value;
    }
  }

  public ArrayList Ranges
  {
    get
    {
      return ranges;
    }
    set
    {
      ranges = value;
    }
  }

  internal int FirstRow
  {
    get
    {
      return firstRow;
    }
    set
    {
      firstRow = value;
    }
  }

  internal int FirstColumn
  {
    get
    {
      return (int) firstColumn;
    }
    set
    {
      firstColumn = (short) value;
    }
  }

  internal string Address
  {
    get
    {
      // Formats the active cell through atin.
      return CellReferenceParser2.atin(firstRow, (int) firstColumn);
    }
  }

  internal int LastIndex
  {
    get
    {
      return (int) lastIndex;
    }
    set
    {
      lastIndex = (short) value;
    }
  }

  /// <summary>
  /// Appends the source ranges to this list instead of replacing it; each CellRange4 struct is
  /// copied.
  /// </summary>
  internal void CopyFrom(RangeSelection2 source)
  {
    for (int index = 0; index < source.ranges.Count; ++index)
      ranges.Add((object) (CellRange4) source.ranges[index]);
    firstColumn = source.firstColumn;
    lastIndex = source.lastIndex;
    firstRow = source.firstRow;
    flags = source.flags;
  }
}
