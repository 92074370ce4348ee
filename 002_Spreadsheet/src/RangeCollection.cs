/*
 * Keeps a flat list of GridCell ranges, each with bounds abr and ᜁ and a level ᜂ, and derives
 * nesting by containment: a cell's parent is the first cell one level shallower whose bounds
 * enclose it. The placing Add fits a new range into this hierarchy by pushing enclosed cells
 * deeper, then merges overlapping ranges on each level and sorts. Remove, RemoveAt and Truncate
 * edit bounds, clear items and re-add the survivors through that Add, so levels are rebuilt from
 * scratch; Insert only shifts bounds. UpdatePosition and UpdateLayout write ᜄ, ᜅ, ᜆ and ᜇ from
 * indices and positions the caller supplies.
 */
using System;
using System.Collections;
using System.Windows.Forms;

#nullable disable
internal class RangeCollection
{
  private ArrayList items;
  internal Worksheet2 Owner;

  public RangeCollection(Worksheet2 owner)
  {
    this.Owner = owner;
    this.items = new ArrayList();
  }

  /// <summary>
  /// Returns the live list, so callers' changes skip level placement, merging and sorting.
  /// </summary>
  public ArrayList Items => this.items;

  public GridCell this[int index]
  {
    get
    {
      // Out-of-range indices give null instead of throwing.
      if (index >= 0 && index < this.items.Count)
        return (GridCell) this.items[index];
      return (GridCell) null;
    }
  }

  internal int MaxLevel => this.GetMaxLevel();

  /// <summary>
  /// Returns false as soon as any cell with ᜃ set has abr at most index and ᜁ at least index, so
  /// any enclosing match counts, not just the innermost.
  /// </summary>
  internal bool IsVisible(int index)
  {
    for (int i = 0; i < this.items.Count; ++i)
    {
      GridCell cell = this[i];
      if (cell.ᜃ && cell.ᜁ >= index && cell.abr <= index)
        return false;
    }
    return true;
  }

  internal void Expand(int index)
  {
    for (int i = 0; i < this.items.Count; ++i)
    {
      GridCell cell = this[i];
      if (cell.ᜃ && cell.ᜁ >= index && cell.abr <= index)
        cell.ᜃ = false;
    }
  }

  /// <summary>
  /// With index 3, position 40 and size 20, cells with abr 3 get ᜄ 40 and every cell with ᜁ of 3 or
  /// more gets ᜅ 60; if called with rising index, a cell's ᜅ ends up from the largest index not
  /// past its ᜁ.
  /// </summary>
  internal void UpdatePosition(int index, int position, int size)
  {
    for (int i = 0; i < this.items.Count; ++i)
    {
      GridCell cell = this[i];
      if (cell.abr == index)
        cell.ᜄ = position;
      if (cell.ᜁ >= index)
        cell.ᜅ = position + size;
    }
  }

  internal void UpdateLayout(
    bool frozen,
    int frozenFirst,
    int frozenLast,
    int frozenStart,
    int frozenEnd,
    int firstVisible,
    int lastVisible,
    int visibleStart,
    int visibleEnd)
  {
    // Each cell starts with ᜆ and ᜇ set; both are cleared if any ancestor reached through
    // GetParent has ᜃ set, and the bound checks below can then clear them or overwrite ᜄ and ᜅ.
    if (frozen)
    {
      for (int index = 0; index < this.items.Count; ++index)
      {
        GridCell cell = this[index];
        cell.ᜆ = true;
        cell.ᜇ = true;
        bool hidden = false;
        // Each GetParent call rescans the whole list, so this walk costs about depth times list
        // size per cell.
        for (GridCell parent = this.GetParent(cell); parent != null; parent = this.GetParent(parent))
        {
          if (parent.ᜃ)
          {
            hidden = true;
            break;
          }
        }
        if (hidden)
        {
          cell.ᜇ = false;
          cell.ᜆ = false;
        }
        // A cell starting after frozenLast but before firstVisible has ᜄ snapped to visibleStart
        // if it reaches firstVisible; otherwise it lies wholly in the scrolled-off gap and is
        // zeroed.
        if (cell.abr > frozenLast)
        {
          if (cell.abr < firstVisible)
          {
            if (cell.ᜁ >= firstVisible)
            {
              cell.ᜄ = visibleStart;
              cell.ᜆ = false;
            }
            else
            {
              cell.ᜄ = 0;
              cell.ᜆ = false;
              cell.ᜅ = 0;
              cell.ᜇ = false;
            }
          }
        }
        else if (cell.ᜁ > frozenLast && cell.ᜁ < firstVisible)
        {
          // A cell starting at or before frozenLast but ending inside the scrolled-off gap is cut
          // at frozenEnd.
          cell.ᜅ = frozenEnd;
          cell.ᜇ = false;
        }
      }
    }
    else
    {
      for (int index = 0; index < this.items.Count; ++index)
      {
        GridCell cell = this[index];
        cell.ᜆ = true;
        cell.ᜇ = true;
        bool hidden = false;
        for (GridCell parent = this.GetParent(cell); parent != null; parent = this.GetParent(parent))
        {
          if (parent.ᜃ)
          {
            hidden = true;
            break;
          }
        }
        if (hidden)
        {
          cell.ᜇ = false;
          cell.ᜆ = false;
        }
        // The checks run in order and later ones overwrite earlier ones: with firstVisible 10, a
        // cell 5..8 first gets visibleStart and is then zeroed, while a cell 5..25 with
        // lastVisible 20 ends with visibleStart, visibleEnd and both flags cleared.
        if (cell.abr < firstVisible)
        {
          cell.ᜄ = visibleStart;
          cell.ᜆ = false;
        }
        if (cell.ᜁ > lastVisible)
        {
          cell.ᜅ = visibleEnd;
          cell.ᜇ = false;
        }
        if (cell.ᜁ < firstVisible)
        {
          cell.ᜄ = 0;
          cell.ᜆ = false;
          cell.ᜅ = 0;
          cell.ᜇ = false;
        }
        if (cell.abr > lastVisible)
        {
          cell.ᜄ = 0;
          cell.ᜆ = false;
          cell.ᜅ = 0;
          cell.ᜇ = false;
        }
      }
    }
  }

  private void Sort() => this.items.Sort((IComparer) new RowColumnComparer());

  /// <summary>
  /// Starts at -1, so an empty list reports -1; the placing Add uses that to spot the first
  /// insertion.
  /// </summary>
  private int GetMaxLevel()
  {
    int num1 = -1;
    int index = 0;
    while (index < this.items.Count)
    {
      GridCell cell = this[index];
      if (cell.ᜂ > num1)
        num1 = cell.ᜂ;
      int num2 = checked (index + 1);
      index = num2;
    }
    return num1;
  }

  private ArrayList GetByLevel(int level)
  {
    ArrayList result = new ArrayList();
    for (int index = 0; index < this.items.Count; ++index)
    {
      GridCell cell = this[index];
      if (cell.ᜂ == level)
        result.Add((object) cell);
    }
    return result;
  }

  /// <summary>
  /// The reference check keeps a cell from matching itself; level-0 cells search level -1, which is
  /// normally empty, so they get null.
  /// </summary>
  private GridCell GetParent(GridCell cell)
  {
    ArrayList candidates = this.GetByLevel(cell.ᜂ - 1);
    for (int index = 0; index < candidates.Count; ++index)
    {
      GridCell candidate = (GridCell) candidates[index];
      if (candidate.abr <= cell.abr && candidate.ᜁ >= cell.ᜁ && (object) candidate != (object) cell)
        return candidate;
    }
    return (GridCell) null;
  }

  private void IncreaseLevel(GridCell cell)
  {
    // Children are gathered before the increment, because afterwards GetByLevel(cell.ᜂ + 1) would
    // look two levels below the old one; enclosed children then move down recursively.
    ArrayList children = this.GetByLevel(cell.ᜂ + 1);
    ++cell.ᜂ;
    for (int index = 0; index < children.Count; ++index)
    {
      GridCell child = (GridCell) children[index];
      if (child.abr >= cell.abr && child.ᜁ <= cell.ᜁ)
        this.IncreaseLevel(child);
    }
  }

  private void MergeOverlapping()
  {
    int maxLevel = this.GetMaxLevel();
    for (int level = 0; level <= maxLevel; ++level)
    {
      ArrayList cells = this.GetByLevel(level);
      bool[] removed = new bool[cells.Count];
      for (int first = 0; first < cells.Count - 1; ++first)
      {
        for (int second = 1; second < cells.Count; ++second)
        {
          if (removed[first] || removed[second] || first == second)
            continue;
          GridCell target = (GridCell) cells[first];
          GridCell source = (GridCell) cells[second];
          // Only ranges sharing an index merge: 2..5 and 4..9 widen the target to 2..9, while 1..3
          // and 4..6 stay apart since 4 > 3.
          if (target.abr > source.ᜁ || source.abr > target.ᜁ)
            continue;
          if (target.abr > source.abr)
            target.abr = source.abr;
          if (target.ᜁ < source.ᜁ)
            target.ᜁ = source.ᜁ;
          removed[second] = true;
        }
      }
      for (int index = cells.Count - 1; index >= 0; --index)
      {
        if (removed[index])
          this.items.Remove(cells[index]);
      }
    }
  }

  /// <summary>
  /// Appends without level checks, merging or sorting.
  /// </summary>
  public void Add(int start, int end, int level, bool collapsed) => this.items.Add((object) new GridCell(start, end, level, collapsed));

  public void Add(int start, int end, bool collapsed)
  {
    int level = this.GetMaxLevel();
    if (level < 0)
    {
      this.Add(start, end, 0, collapsed);
      return;
    }
    bool searching = true;
    // Levels are visited deepest first; searching ends the outer loop once a branch has placed the
    // range, while other branches edit the existing cell and let the scan go on.
    for (; level >= 0 && searching; --level)
    {
      ArrayList cells = this.GetByLevel(level);
      for (int index = 0; index < cells.Count; ++index)
      {
        GridCell cell = (GridCell) cells[index];
        GridCell parent = this.GetParent(cell);
        // The existing cell lies inside start..end, so the new range takes its level and the cell
        // moves one level deeper; only an exact match with the parent's bounds ends the search.
        if (cell.abr >= start && cell.ᜁ <= end)
        {
          if (parent == null)
          {
            this.items.Add((object) new GridCell(start, end, cell.ᜂ, collapsed));
            this.IncreaseLevel(cell);
          }
          else if (parent.abr == start && parent.ᜁ == end)
          {
            this.items.Add((object) new GridCell(start, end, cell.ᜂ, collapsed));
            this.IncreaseLevel(cell);
            searching = false;
            break;
          }
          else if (parent.abr <= start && parent.ᜁ >= end)
          {
            this.items.Add((object) new GridCell(start, end, cell.ᜂ, collapsed));
            this.IncreaseLevel(cell);
          }
          else
            ++cell.ᜂ;
        }
        else if (cell.abr <= start && cell.ᜁ >= end)
        {
          // The new range fits inside this cell, so it goes one level deeper and placement ends.
          this.items.Add((object) new GridCell(start, end, cell.ᜂ + 1, collapsed));
          searching = false;
          break;
        }
        else if (cell.abr > end + 1)
        {
          // A range wholly before a top-level cell is added only once the last cell of that level
          // has been checked.
          if (parent == null && index == cells.Count - 1)
          {
            this.items.Add((object) new GridCell(start, end, cell.ᜂ, collapsed));
            searching = false;
            break;
          }
        }
        else if (cell.abr > start && cell.abr <= end && cell.ᜁ >= end)
        {
          // Partial overlap on the right: the shared part abr..end becomes a deeper cell and the
          // cell's abr drops to start, but not below its parent's abr.
          this.items.Add((object) new GridCell(cell.abr, end, cell.ᜂ + 1, collapsed));
          if (parent == null)
            cell.abr = start;
          else
            cell.abr = start <= parent.abr ? parent.abr : start;
        }
        else if (cell.abr == end + 1)
        {
          // A cell starting right after end is extended down to start, clamped to the parent.
          if (parent == null)
            cell.abr = start;
          else
            cell.abr = start <= parent.abr ? parent.abr : start;
        }
        else if (cell.ᜁ < start - 1)
        {
          if (parent == null && index == cells.Count - 1)
          {
            this.items.Add((object) new GridCell(start, end, cell.ᜂ, collapsed));
            searching = false;
            break;
          }
        }
        else if (cell.ᜁ < end && cell.abr < start && cell.ᜁ >= start)
        {
          // Mirror of the right-overlap case: start..ᜁ becomes a deeper cell and ᜁ rises to end,
          // clamped to the parent's ᜁ.
          this.items.Add((object) new GridCell(start, cell.ᜁ, cell.ᜂ + 1, collapsed));
          if (parent == null)
            cell.ᜁ = end;
          else
            cell.ᜁ = end <= parent.ᜁ ? end : parent.ᜁ;
        }
        else if (cell.ᜁ == start - 1)
        {
          if (parent == null)
            cell.ᜁ = end;
          else
            cell.ᜁ = end <= parent.ᜁ ? end : parent.ᜁ;
        }
      }
    }
    // Ranges placed above may overlap others on their level, so merging folds them before the
    // sort.
    this.MergeOverlapping();
    this.Sort();
  }

  /// <summary>
  /// Each cell is cut against one shared removal list seeded with start..end; the resulting pieces
  /// are re-added through the placing Add, which rebuilds the levels.
  /// </summary>
  public void Remove(int start, int end)
  {
    ArrayList removals = new ArrayList();
    removals.Add((object) new GridCell(start, end, 0, false));
    ArrayList remaining = new ArrayList();
    int index1 = 0;
    while (index1 < this.items.Count)
    {
      this.Subtract(this[index1], remaining, removals);
      int num = checked (index1 + 1);
      index1 = num;
    }
    this.items.RemoveRange(0, this.items.Count);
    int index2 = 0;
    while (index2 < remaining.Count)
    {
      GridCell cell = (GridCell) remaining[index2];
      this.Add(cell.abr, cell.ᜁ, cell.ᜃ);
      int num = checked (index2 + 1);
      index2 = num;
    }
  }

  /// <summary>
  /// The removal list is shared across calls and split or trimmed here, so later cells see the
  /// edited removals.
  /// </summary>
  private void Subtract(GridCell cell, ArrayList result, ArrayList removals)
  {
    if (removals.Count == 0)
    {
      result.Add((object) cell.ᜀ());
      return;
    }
    bool keep = false;
    for (int index = removals.Count - 1; index >= 0; --index)
    {
      GridCell removal = (GridCell) removals[index];
      int start = removal.abr;
      int end = removal.ᜁ;
      // A cell strictly inside the removal is dropped and the removal is replaced by its parts
      // before and after the cell.
      if (cell.abr > start && cell.ᜁ < end)
      {
        GridCell before = new GridCell(start, cell.abr - 1, 0, false);
        GridCell after = new GridCell(cell.ᜁ + 1, end, 0, false);
        removals.Remove((object) removal);
        removals.Add((object) before);
        removals.Add((object) after);
        keep = false;
      }
      else if (cell.abr > end || cell.ᜁ < start)
        keep = true;
      else if (cell.abr >= start && cell.ᜁ > end)
      {
        removal.ᜁ = cell.abr - 1;
        GridCell piece = cell.ᜀ();
        piece.abr = end + 1;
        result.Add((object) piece);
        keep = false;
      }
      else if (cell.abr < start && cell.ᜁ <= end)
      {
        removal.abr = cell.ᜁ + 1;
        GridCell piece = cell.ᜀ();
        piece.ᜁ = start - 1;
        result.Add((object) piece);
        keep = false;
      }
      else if (cell.abr <= start && cell.ᜁ >= end)
      {
        // A cell enclosing the removal keeps its outer parts: cell 2..9 with removal 4..6 yields
        // 2..3 and 7..9; a side is skipped when it shares a bound.
        keep = false;
        removals.Remove((object) removal);
        if (cell.abr != start)
        {
          GridCell piece = cell.ᜀ();
          piece.ᜁ = start - 1;
          result.Add((object) piece);
        }
        if (cell.ᜁ != end)
        {
          GridCell piece = cell.ᜀ();
          piece.abr = end + 1;
          result.Add((object) piece);
        }
      }
    }
    if (keep)
      result.Add((object) cell.ᜀ());
  }

  /// <summary>
  /// With index 5, 3..7 becomes 3..8, 6..8 becomes 7..9 and 1..4 is unchanged; a cell starting at
  /// index grows rather than moves, and checked arithmetic throws OverflowException at
  /// int.MaxValue.
  /// </summary>
  public void Insert(int index)
  {
    int i = 0;
    while (i < this.items.Count)
    {
      GridCell cell = this[i];
      if (index >= cell.abr)
      {
        if (cell.ᜁ >= index)
          cell.ᜁ = checked (cell.ᜁ + 1);
      }
      else
      {
        cell.ᜁ = checked (cell.ᜁ + 1);
        cell.abr = checked (cell.abr + 1);
      }
      int num = checked (i + 1);
      i = num;
    }
  }

  public void RemoveAt(int index)
  {
    // Runs backward so removals don't skip cells; with index 5, a 5..5 cell is removed, 3..7
    // becomes 3..6 and 6..8 becomes 5..7.
    for (int i = this.items.Count - 1; i >= 0; --i)
    {
      GridCell cell = this[i];
      if (index == cell.abr && index == cell.ᜁ)
        this.items.Remove((object) cell);
      else if (index >= cell.abr)
      {
        if (cell.ᜁ >= index)
          --cell.ᜁ;
      }
      else
      {
        --cell.abr;
        --cell.ᜁ;
      }
    }
    // Copying, clearing and re-adding through the placing Add rebuilds levels and merges for the
    // new bounds.
    ArrayList cells = new ArrayList((ICollection) this.items);
    this.items.RemoveRange(0, this.items.Count);
    for (int i = 0; i < cells.Count; ++i)
    {
      GridCell cell = (GridCell) cells[i];
      this.Add(cell.abr, cell.ᜁ, cell.ᜃ);
    }
  }

  public void Truncate(int count)
  {
    if (count == 0)
    {
      this.items.RemoveRange(0, this.items.Count);
      return;
    }
    // With count 10, 8..12 is clipped to 8..9 and 11..14 is removed.
    int last = count - 1;
    for (int i = this.items.Count - 1; i >= 0; --i)
    {
      GridCell cell = this[i];
      if (cell.abr > last)
        this.items.Remove((object) cell);
      else if (cell.ᜁ >= last)
        cell.ᜁ = last;
    }
    ArrayList cells = new ArrayList((ICollection) this.items);
    this.items.RemoveRange(0, this.items.Count);
    for (int i = 0; i < cells.Count; ++i)
    {
      GridCell cell = (GridCell) cells[i];
      this.Add(cell.abr, cell.ᜁ, cell.ᜃ);
    }
  }
}
