using System;

//****************************************************************
// String util

class StringMatch
{
  private StringMatch() { }
  public static bool EqualsRange(string a, int ac, string b, int bc, int length)
  {
      return string.Compare(a, ac, b, bc, length) == 0;
  }
  public static bool EqualsIgnoreCase(string a, string b)
  {
      return string.Compare(a, b, /*ignoreCase:*/true) == 0;
  }
}

//****************************************************************
// Cursor over the cells holding a value inside an index range

class IndexRangeCursor:BuildResult
{
  private readonly int rangeStart;      // inclusive
  private readonly int rangeEnd;        // inclusive

  // lowest cell index holding a value within the range
  private readonly int firstIndex;

  // highest cell index holding a value within the range
  private readonly int lastIndex;

  private readonly int startOffset;     // offset of the first cell (or -1)
  private readonly int endOffset;       // offset of the last cell (or -1)

  private readonly CellCursor cells;
  private readonly EvalContext context;

  private int position;
  private Cell3  currentCell;
  private CellValue6 currentValue;

  public IndexRangeCursor(EvalContext exitingContext, CellCursor cache, int start, int end)
  {
    context = exitingContext;
    cells = cache;

    rangeStart = start;
    rangeEnd = end;

    int lb = 0;
    int ub = -1;
    int num = cache != null ? cache.aizb() : 0;
    if (num > 0)
    {
      // Highest cell not beyond the end of the range
      ub = cells.aize(rangeEnd, 0, num-1);
      if (ub != -1)
      {
        // A negative search result is taken as -(insertion point)-1, so -ub-2 is the index of the
        // last cell before that point, i.e. the highest cell below rangeEnd.
        if (ub < 0)
          ub = -ub-2;

        // Lowest cell not before the start of the range
        lb = cells.aize(rangeStart, 0, ub);
        // -lb-1 gives the insertion point: the first cell after rangeStart.
        if (lb < 0)
          lb = -lb-1;

        // skip cells without a value at both ends
        while (ub >= lb && cells.aizi(ub).CellValue == null)
          ub--;
        // Stops at lb == ub, so a single remaining cell is kept even without a value; LoadCurrent
        // and ResolveAt return null for it.
        while (lb < ub && cells.aizi(lb).CellValue == null)
          lb++;
      }
    }

    firstIndex = lb;
    lastIndex = ub;
    // Empty when the cache has no cells, no cell lies in range, or every cell lacks a value; both
    // offsets are then -1 and the cursor yields nothing.
    if (firstIndex > lastIndex)
    {
      endOffset = startOffset = -1;
      return;
    }

    // Offsets are relative to rangeStart; a first cell at column 7 in a range starting at 5 has
    // offset 2.
    startOffset = cells.aizi(firstIndex).Column2()-rangeStart;

    if (firstIndex < lastIndex)
      endOffset = cells.aizi(lastIndex).Column2()-rangeStart;
    else
      endOffset = startOffset;
  }

  public int Step()
  {
    return 1;
  }

  // number of cells to consider
  public int Count()
  {
    return rangeEnd-rangeStart+1;
  }

  // number of cells to consider
  public int Size()
  {
    return Count();
  }

  // Are we constraint to a single position?
  public bool IsSingle()
  {
    return rangeStart == rangeEnd;
  }

  public CellValue6 ResolveAt(int index, int offset)
  {
    if (lastIndex >= firstIndex)
    {
      // A single-position range maps every offset to that one cell.
      if (rangeStart == rangeEnd)
        offset = 0;
      int num = cells.aize(offset+rangeStart, firstIndex, lastIndex);
      if (num >= 0)
        return ArrayHelper2.asux(cells.aizi(num), context);
    }
    return null;
  }

  public NodeKind3 Kind()
  {
    return NodeKind3.Range;
  }

  public void Reset()
  {
    position = firstIndex-1;
  }

  // Move to the first cell holding a value at or after the given offset.
  public bool MoveTo(int index, int offset)
  {
    if (lastIndex < firstIndex)
      return false;

    if (offset <= startOffset)
    {
      position = firstIndex-1;
    }
    else if (offset > endOffset)
    {
      return false;
    }
    else if (offset == endOffset)
    {
      position = lastIndex-1;
    }
    else
    {
      // On an exact match step back one so MoveNext lands on it; otherwise -position-2 is the last
      // cell before the offset, and MoveNext advances to the next one.
      position = cells.aize(offset+rangeStart, firstIndex, lastIndex);
      if (position < 0)
        position = -position-2;
      else
        position--;
    }
    return MoveNext();
  }

  public bool MoveNext()
  {
    // Cells whose value resolves to null are skipped, so MoveNext only stops on cells with a
    // value.
    while (++position <= lastIndex)
    {
      if (LoadCurrent())
        return true;
    }
    return false;
  }

  private bool LoadCurrent()
  {
    currentCell = cells.aizi(position);
    currentValue = ArrayHelper2.asux(currentCell, context);
    return currentValue!=null;
  }

  public CellValue6 Current()
  {
    return currentValue;
  }

  public int BaseIndex()
  {
    return 0;
  }

  public int CurrentOffset()
  {
    return currentCell.Column2()-rangeStart;
  }

  public BuildResult WithOffset(int index)
  {
    return this;
  }

  public BuildResult ElementAt(int index)
  {
    // Offsets outside the occupied span cannot hold a value, so the search is skipped.
    if (index < startOffset || index > endOffset) return new NodeEnumeratorResult((CellValue6)null);
    int num = cells.aize(index+rangeStart, firstIndex, lastIndex);
    if (num < 0) return new NodeEnumeratorResult((CellValue6)null);
    return new NodeEnumeratorResult(ArrayHelper2.asux(cells.aizi(num), context));
  }

  public int StartSign()
  {
    return startOffset < 0 ? -1 : 0;
  }

  public int EndSign()
  {
    return endOffset < 0 ? -1 : 0;
  }

  public int StartOffset()
  {
    return startOffset;
  }

  public int EndOffset()
  {
    return endOffset;
  }
}
