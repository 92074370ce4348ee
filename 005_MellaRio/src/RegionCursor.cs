/*
 * Walks the populated cells of a rectangular sheet region, whose bounds are absolute rows and
 * columns, and skips cells with no value. The constructor binary-searches the block's stored rows
 * to find those inside the region. It records the occupied sub-rectangle as offsets from the
 * region's top-left corner. HasMore, AdvanceCell and AdvanceRow move a shared row and cell index
 * forward, and LocateRowBounds narrows each row to the cells in the column range that have values
 * at both ends. The constructor leaves rowIndex past lastIndex, so HasMore returns false until
 * Reset or MoveTo positions the cursor.
 */
using System;

internal class RegionCursor : Binding
{
 private readonly int firstRow;

 private readonly int lastRow;

 private readonly int firstColumn;

 private readonly int lastColumn;

 private readonly int startRow;

 private readonly int endRow;

 private readonly int startColumn;

 private readonly int endColumn;

 private readonly EvalContext3 context;

 private readonly CellBlock2 block;

 private readonly int firstIndex;

 private readonly int lastIndex;

 private int lowIndex;

 private int highIndex;

 private int rowIndex;

 private int cellIndex;

 private CellRange7 currentRow;

 private Cell5 currentCell;

 private Cell currentValue;

 [System.Runtime.CompilerServices.SpecialName]
 public int RowCount() => lastRow - firstRow + 1;

 [System.Runtime.CompilerServices.SpecialName]
 public int ColumnCount() => lastColumn - firstColumn + 1;

 [System.Runtime.CompilerServices.SpecialName]
 public int Size() => RowCount() * ColumnCount();

 [System.Runtime.CompilerServices.SpecialName]
 public bool IsEmpty() => firstRow == lastRow && firstColumn == lastColumn;

 public RegionCursor(EvalContext3 context, Worksheet2 sheet, int firstRow, int firstColumn, int lastRow, int lastColumn) : base()
 {
  this.context = context;
  block = sheet.agoy();
  this.firstRow = firstRow;
  this.firstColumn = firstColumn;
  this.lastRow = lastRow;
  this.lastColumn = lastColumn;
  rowIndex = 0;
  int first = 0;
  int last = -1;
  int topRow = -1;
  int bottomRow = -1;
  int leftColumn = -1;
  int rightColumn = -1;
  int count = block.Count;
  if (count > 0)
  {
   // The whole row list is searched for lastRow. A result of -1 means every stored row lies after
   // the region.
   last = block.wbs(lastRow, 0, count - 1);
   if (last != -1)
   {
    if (last < 0)
    {
     // For example, with region rows 10..20 and stored rows 5, 12, 18 and 25, the search for 20
     // returns -4, so last becomes 2 (row 18). The search for 10 within 0..2 returns -2, so first
     // becomes 1 (row 12).
     last = -last - 2;
    }
    first = block.wbs(firstRow, 0, last);
    if (first < 0)
    {
     first = -first - 1;
    }
    // Scan upward from the bottom until a row has a valued cell in the column range; that row
    // fixes bottomRow and the starting column extent.
    while (last >= first)
    {
     currentRow = block.wbt(last);
     if (LocateRowBounds())
     {
      break;
     }
     last--;
    }
    if (first <= last)
    {
     bottomRow = currentRow.akbo - firstRow;
     leftColumn = currentCell.ColumnIndex();
     if (lowIndex >= highIndex)
     {
      rightColumn = leftColumn;
     }
     else
     {
      rightColumn = currentRow.akby(highIndex).ColumnIndex();
     }
     if (first >= last)
     {
      topRow = bottomRow;
     }
     else
     {
      // The remaining rows are scanned top-down to find topRow and widen the column extent. The
      // loop stops once the extent reaches both region edges, because no later row can widen it.
      for (rowIndex = first; rowIndex < last; rowIndex++)
      {
       currentRow = block.wbt(rowIndex);
       if (!LocateRowBounds())
       {
        continue;
       }
       if (topRow < 0)
       {
        topRow = currentRow.akbo - firstRow;
        first = rowIndex;
       }
       if (leftColumn > firstColumn)
       {
        leftColumn = Math.Min(currentCell.ColumnIndex(), leftColumn);
       }
       if (rightColumn < lastColumn)
       {
        if (lowIndex >= highIndex)
        {
         rightColumn = Math.Max(currentCell.ColumnIndex(), rightColumn);
        }
        else
        {
         rightColumn = Math.Max(currentRow.akby(highIndex).ColumnIndex(), rightColumn);
        }
       }
       if (leftColumn == firstColumn && rightColumn == lastColumn)
       {
        break;
       }
      }
      // If no earlier row had values, the occupied rows collapse to the bottom row alone.
      if (topRow < 0)
      {
       topRow = bottomRow;
      }
     }
    }
   }
  }
  firstIndex = first;
  lastIndex = last;
  rowIndex = lastIndex + 1;
  // An empty region is marked by first > last, with every bound set to -1.
  if (first > last)
  {
   startRow = -1;
   endRow = -1;
   startColumn = -1;
   endColumn = -1;
   return;
  }
  startRow = topRow;
  endRow = bottomRow;
  startColumn = leftColumn - firstColumn;
  endColumn = rightColumn - firstColumn;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public Cell CurrentValue() => currentValue;

 [System.Runtime.CompilerServices.SpecialName]
 public int NodeOffset() => currentRow.akbo - firstRow;

 [System.Runtime.CompilerServices.SpecialName]
 public int ItemOffset() => currentCell.ColumnIndex() - firstColumn;

 /// <summary>
 /// A single-row or single-column region broadcasts along that axis, so any offset on it maps to 0.
 /// Returns null when no stored cell exists at the offset.
 /// </summary>
 public Cell Fetch(int row, int column)
 {
  if (firstRow == lastRow)
  {
   row = 0;
  }
  if (firstColumn == lastColumn)
  {
   column = 0;
  }
  int index = block.wbs(firstRow + row, firstIndex, lastIndex);
  if (index >= 0)
  {
   CellRange7 range = block.wbt(index);
   index = range.akbx(firstColumn + column, 0, range.akbu() - 1);
   if (index >= 0)
   {
    return CellValueConverter.ResolveFromWriter(range.akby(index), context);
   }
  }
  return null;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ValueKind Kind() => ValueKind.Reference;

 /// <summary>
 /// Rewinds to just before the first valued cell. LocateRowBounds runs again only when the row
 /// changed; otherwise the current row's bounds are reused.
 /// </summary>
 public void Reset()
 {
  if (firstIndex > lastIndex)
  {
   return;
  }
  if (rowIndex != firstIndex)
  {
   rowIndex = firstIndex;
   currentRow = block.wbt(rowIndex);
   LocateRowBounds();
  }
  cellIndex = lowIndex - 1;
 }

 /// <summary>
 /// Positions the cursor so that the next step lands on the first valued cell at or after the
 /// offset (row, column). Rows before startRow jump to its first column, and a column past
 /// endColumn wraps to the next row.
 /// </summary>
 public bool MoveTo(int row, int column)
 {
  if (row > endRow)
  {
   return false;
  }
  if (row < startRow)
  {
   row = startRow;
   column = 0;
  }
  else if (column > endColumn)
  {
   row++;
   if (row > endRow)
   {
    return false;
   }
   column = 0;
  }
  row += firstRow;
  if (currentRow.akbo != row)
  {
   rowIndex = block.wbs(row, firstIndex, lastIndex);
   // When the target row is not stored, the next stored row is used, starting from its first
   // column.
   if (rowIndex < 0)
   {
    rowIndex = -rowIndex - 1;
    column = 0;
   }
   currentRow = block.wbt(rowIndex);
   if (!LocateRowBounds())
   {
    return AdvanceRow();
   }
  }
  column += firstColumn;
  if (currentCell != null)
  {
   // If the current cell matches the target, or the target lies before the row's first in-range
   // cell, step back one so HasMore yields that cell again.
   if (column == currentCell.ColumnIndex() || (column < currentCell.ColumnIndex() && cellIndex == lowIndex))
   {
    cellIndex--;
    return HasMore();
   }
  }
  cellIndex = currentRow.akbx(column, lowIndex, highIndex);
  if (cellIndex >= 0)
  {
   cellIndex--;
  }
  else
  {
   // On a miss this is the cell before the insertion point, so the increment in HasMore lands on
   // the first cell after the target column.
   cellIndex = -cellIndex - 2;
  }
  return HasMore();
 }

 /// <summary>
 /// Advances one cell, then moves on through later cells and later rows until a cell resolves to a
 /// non-null value.
 /// </summary>
 public bool HasMore()
 {
  if (rowIndex > lastIndex)
  {
   return false;
  }
  cellIndex++;
  if (cellIndex <= highIndex)
  {
   currentCell = currentRow.akby(cellIndex);
   if (ReadValue() || AdvanceCell())
   {
    return true;
   }
  }
  return AdvanceRow();
 }

 private bool AdvanceRow()
 {
  while (true)
  {
   rowIndex++;
   if (rowIndex > lastIndex)
   {
    return false;
   }
   currentRow = block.wbt(rowIndex);
   if (LocateRowBounds() && (ReadValue() || AdvanceCell()))
   {
    return true;
   }
  }
 }

 private bool AdvanceCell()
 {
  while (true)
  {
   cellIndex++;
   if (cellIndex > highIndex)
   {
    return false;
   }
   currentCell = currentRow.akby(cellIndex);
   if (ReadValue())
   {
    return true;
   }
  }
 }

 /// <summary>
 /// A cell with a null raw Value is skipped without conversion, and so is one whose conversion
 /// returns null.
 /// </summary>
 private bool ReadValue()
 {
  if (currentCell.Value == null)
  {
   return false;
  }
  currentValue = CellValueConverter.ResolveFromWriter(currentCell, context);
  return currentValue != null;
 }

 /// <summary>
 /// Sets lowIndex and highIndex to the first and last valued cells within firstColumn..lastColumn,
 /// with cellIndex and currentCell on the low one, and returns false if the row has none. A
 /// single-column region accepts only an exact hit on lastColumn.
 /// </summary>
 private bool LocateRowBounds()
 {
  int count = currentRow.akbu();
  if (count < 1)
  {
   return false;
  }
  highIndex = currentRow.akbx(lastColumn, 0, count - 1);
  if (highIndex == -1)
  {
   return false;
  }
  if (firstColumn >= lastColumn)
  {
   if (highIndex < 0)
   {
    return false;
   }
   lowIndex = highIndex;
  }
  else
  {
   if (highIndex < 0)
   {
    highIndex = -highIndex - 2;
   }
   lowIndex = currentRow.akbx(firstColumn, 0, highIndex);
   if (lowIndex < 0)
   {
    lowIndex = -lowIndex - 1;
   }
   if (lowIndex > highIndex)
   {
    return false;
   }
  }
  if (lowIndex == highIndex)
  {
   currentCell = currentRow.akby(lowIndex);
   if (currentCell.Value == null)
   {
    return false;
   }
   cellIndex = lowIndex;
   return true;
  }
  // Empty cells are trimmed from the right and then from the left. The left scan always stops on a
  // valued cell, because the right end has one.
  while (highIndex >= lowIndex)
  {
   currentCell = currentRow.akby(highIndex);
   if (currentCell.Value != null)
   {
    while (lowIndex <= highIndex)
    {
     currentCell = currentRow.akby(lowIndex);
     if (currentCell.Value != null)
     {
      break;
     }
     lowIndex++;
    }
    cellIndex = lowIndex;
    return true;
   }
   highIndex--;
  }
  return false;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public int FirstStart() => startRow;

 [System.Runtime.CompilerServices.SpecialName]
 public int FirstEnd() => endRow;

 [System.Runtime.CompilerServices.SpecialName]
 public int MinEnd() => startColumn;

 [System.Runtime.CompilerServices.SpecialName]
 public int MaxEnd() => endColumn;

 /// <summary>
 /// Returns the row at the given offset, limited to the region's columns. If that row is not
 /// stored, it returns an empty one-row array as wide as the region; a single-row region returns
 /// itself.
 /// </summary>
 public Binding Subregion(int row)
 {
  if (firstRow == lastRow)
  {
   return this;
  }
  row += firstRow;
  int index = block.wbs(row, firstIndex, lastIndex);
  if (index >= 0)
  {
   return new RangeExpression(context, block.wbt(index), firstColumn, lastColumn);
  }
  return new ArrayResult((Cell[])null, false, 0, ColumnCount(), 0, 1, ValueKind.Reference);
 }

 /// <summary>
 /// Narrows the region to the single column at the given offset across all its rows; a
 /// single-column region returns itself.
 /// </summary>
 public Binding Trim(int column)
 {
  if (firstColumn != lastColumn)
  {
   column += firstColumn;
   return new RegionCursor(context, block.wbn, firstRow, column, lastRow, column);
  }
  return this;
 }
}
