/*
 * Combines several operand results, each a grid with its own row and column count, into one
 * composite grid whose cells are built by the two abstract factory overloads a subclass supplies.
 * The constructor measures the operands and records four things: a grid size of feu rows by fev
 * columns, per-axis limits past which cells are the sentinel rkf, the row and column span where
 * operands report bounds, and shapeFlags bits recording which kinds of single-cell, one-row or
 * one-column operands are present. Rewind resets every operand and finds the earliest position any
 * of them reports. The advance method then moves the cursor (few, fex) row by row, and
 * MatchCurrent gathers operand values at that cursor or falls back to per-row or per-column
 * MatchSlot caches or a shared node, while ResolveRange gives random access through the same
 * caches. Rewind must run before advancing, since the exhausted flags that ResetExhausted
 * allocates are indexed by MatchCurrent and the repositioning helpers.
 */
using System;

internal abstract class CompositeMatcher : MatchNode
{
  protected readonly EvaluationContext context;
  /// <summary>
  /// Operand results; the index of each entry is also its index in every node array handed to the
  /// factory, and null entries are skipped throughout.
  /// </summary>
  protected readonly EvaluationResult[] children;
  /// <summary>
  /// minRow through maxColumn hold the span of operand bounds, or are all -1 when the constructor
  /// finds none; slot indexes are the cursor column minus minColumn or the cursor row minus minRow.
  /// </summary>
  private readonly int minRow;
  private readonly int maxRow;
  private readonly int minColumn;
  private readonly int maxColumn;
  /// <summary>
  /// Rows at or past rowLimit, and columns at or past columnLimit, resolve to MatchSentinels.rkf
  /// without any operand being read.
  /// </summary>
  private readonly int rowLimit;
  private readonly int columnLimit;
  /// <summary>
  /// Bit 1 marks a one-by-one operand, bit 2 a one-row operand wider than one column, and bit 4 a
  /// one-column operand with several rows; values 3, 5 and 7 therefore mean the vector operands
  /// come with single-cell ones.
  /// </summary>
  private readonly byte shapeFlags;
  /// <summary>
  /// Cache of built nodes: one MatchSlot per column for one-row grids or row-vector shapes, and one
  /// per row for one-column grids or column-vector shapes; it stays null when the constructor
  /// allocates none.
  /// </summary>
  private MatchSlot[] slots;
  /// <summary>
  /// Created on first use by GetSharedNode and reused for every cell that no vector operand covers.
  /// </summary>
  private MatchSlot sharedSlot;
  /// <summary>
  /// Set by Rewind once every slot of a one-dimensional cache is filled, after which later rewinds
  /// skip resetting the operands.
  /// </summary>
  private bool slotsFilled;
  /// <summary>
  /// Earliest (row, column) at which a live operand next has a value; MatchCurrent only reads and
  /// advances operands when the cursor reaches it, and both values are -1 until Rewind sets them.
  /// </summary>
  private int pendingRow;
  private int pendingColumn;
  /// <summary>
  /// One flag per operand, true once the operand reports no further value; flagged operands are
  /// skipped until the next rewind clears them.
  /// </summary>
  private bool[] exhausted;

  /// <summary>
  /// Builds the cell for ResolveRange at the given position; the slot is null for two-dimensional
  /// grids.
  /// </summary>
  protected abstract ExpressionNode __n5feceb66ffc86f38d952786c(int row, int column, MatchSlot slot);

  /// <summary>
  /// Builds a cell from the gathered operand nodes; the array is null when the shared node is built
  /// without single-cell operands, and entries stay null for operands that contributed nothing.
  /// </summary>
  protected abstract ExpressionNode __n5feceb66ffc86f38d952786c(
    ExpressionNode[] nodes,
    MatchSlot slot);

  /// <summary>
  /// A single pass over the operands sizes the grid, records bounds and shape bits, and then
  /// decides how large a slot cache, if any, is needed.
  /// </summary>
  public CompositeMatcher(EvaluationContext context, EvaluationResult[] children)
  {
    this.pendingRow = -1;
    this.pendingColumn = -1;
    this.context = context;
    this.children = children;
    // Both sizes start at 1 and are raised only by operands with more than one row, because
    // one-row operands continue before reaching those updates.
    this.feu = 1;
    this.fev = 1;
    // These start values let the first reported bound win each Math.Min or Math.Max, and caps left
    // at int.MaxValue fall back to the grid size below.
    int firstRow = int.MaxValue;
    int lastRow = -1;
    int firstColumn = int.MaxValue;
    int lastColumn = -1;
    int rowCap = int.MaxValue;
    int columnCap = int.MaxValue;
    byte flags = 0;
    for (int index = 0; index < children.Length; ++index)
    {
      EvaluationResult child = children[index];
      if (child == null)
        continue;
      int rows = child.__n5feceb66ffc86f38d952786c();
      if (rows == 1)
      {
        int width = child.__n6b86b273ff34fce19d6b804e();
        if (width == 1)
        {
          // A one-by-one operand only sets bit 1; it contributes no size or bounds.
          flags |= 1;
          continue;
        }
        flags |= 2;
        // A one-row operand contributes column bounds only when __n4a44dc15364204a80fe80e90
        // returns more than -1.
        if (child.__n4a44dc15364204a80fe80e90() <= -1)
          continue;
        if (firstColumn > 0)
          firstColumn = Math.Min(child.__n4fc82b26aecb47d2868c4efb(), firstColumn);
        if (lastColumn + 1 < width)
          lastColumn = Math.Max(child.__n6b51d431df5d7f141cbececc(), lastColumn);
        continue;
      }
      // For example, an operand with 5 rows followed by one with 3 rows gives feu = 5 and rowCap =
      // 3, so rows 3 and 4 become rkf cells.
      if (rows > this.feu)
        this.feu = rows;
      else if (rows < rowCap)
        rowCap = rows;
      // Fetched lazily, at most once per operand, and shared by the row and column bound checks
      // that follow.
      int? bound = null;
      if (firstRow > 0)
      {
        bound = child.__n4a44dc15364204a80fe80e90();
        if (bound.Value > -1)
          lastRow = Math.Max(bound.Value, lastRow);
      }
      if (rows > lastRow + 1)
      {
        if (!bound.HasValue)
          bound = child.__n4a44dc15364204a80fe80e90();
        if (bound.Value > -1)
          firstRow = Math.Min(child.__n19581e27de7ced00ff1ce50b(), firstRow);
      }
      int columns = child.__n6b86b273ff34fce19d6b804e();
      if (columns == 1)
      {
        // A one-column operand sets bit 4 and adds no column size or column bounds.
        flags |= 4;
        continue;
      }
      if (columns > this.fev)
        this.fev = columns;
      else if (columns < columnCap)
        columnCap = columns;
      if (firstColumn > 0)
      {
        if (!bound.HasValue)
          bound = child.__n4a44dc15364204a80fe80e90();
        if (bound.Value > -1)
          firstColumn = Math.Min(child.__n4fc82b26aecb47d2868c4efb(), firstColumn);
      }
      if (columns > lastColumn + 1)
      {
        if (!bound.HasValue)
          bound = child.__n4a44dc15364204a80fe80e90();
        if (bound.Value > -1)
          lastColumn = Math.Max(child.__n6b51d431df5d7f141cbececc(), lastColumn);
      }
    }
    // With no smaller operand the limit equals the grid size, so no cell is cut off.
    if (rowCap > this.feu)
      rowCap = this.feu;
    if (columnCap > this.fev)
      columnCap = this.fev;
    this.rowLimit = rowCap;
    this.columnLimit = columnCap;
    this.shapeFlags = flags;
    // lastRow stays -1 when no operand reported a row bound above -1; unless a one-row grid has
    // column bounds, all four bounds are set to -1 and no slot cache is allocated.
    if (lastRow < 0 && (this.feu != 1 || lastColumn < 0))
    {
      this.minRow = -1;
      this.maxRow = -1;
      this.minColumn = -1;
      this.maxColumn = -1;
      return;
    }
    this.minRow = firstRow;
    this.maxRow = lastRow;
    this.minColumn = firstColumn;
    this.maxColumn = lastColumn;
    // For a one-row grid the cache covers columns from the lower of firstColumn and columnLimit -
    // 1 up to lastColumn; for example, firstColumn 2, lastColumn 5 and columnLimit 10 give 4
    // slots.
    if (this.feu == 1)
    {
      if (this.fev > 1)
        this.slots = new MatchSlot[lastColumn - Math.Min(firstColumn, this.columnLimit - 1) + 1];
      return;
    }
    if (this.fev == 1)
    {
      this.slots = new MatchSlot[lastRow - Math.Min(firstRow, this.rowLimit - 1) + 1];
      return;
    }
    // When the bounds span the whole grid, no cache is allocated.
    if (firstRow <= 0 && firstColumn <= 0 && lastRow >= this.feu - 1 && lastColumn >= this.fev - 1)
      return;
    // Two-dimensional grids cache per column when only row vectors, optionally with single cells,
    // are present, and per row when only column vectors are; the mixed values 6 and 7 get no
    // cache.
    switch (this.shapeFlags)
    {
      case 2:
      case 3:
        this.slots = new MatchSlot[lastColumn - Math.Min(firstColumn, this.columnLimit - 1) + 1];
        break;
      case 4:
      case 5:
        this.slots = new MatchSlot[lastRow - Math.Min(firstRow, this.rowLimit - 1) + 1];
        break;
    }
  }

  /// <summary>
  /// After the base rewind, a fully filled one-dimensional cache is enough; otherwise every operand
  /// is rewound and its first position feeds the pending cursor.
  /// </summary>
  public override void Rewind()
  {
    base.__n4e07408562bedb8b60ce05c1();
    if (this.slotsFilled)
      return;
    if ((this.feu == 1 || this.fev == 1) && this.slots != null)
    {
      this.slotsFilled = true;
      foreach (MatchSlot slot in this.slots)
      {
        if (slot == null)
        {
          this.slotsFilled = false;
          break;
        }
      }
      if (this.slotsFilled)
        return;
    }
    this.ResetExhausted();
    // Starting at feu, one past the last row, lets any operand's first row lower it.
    this.pendingRow = this.feu;
    for (int index = 0; index < this.children.Length; ++index)
    {
      EvaluationResult child = this.children[index];
      if (child == null)
        continue;
      child.__n4e07408562bedb8b60ce05c1();
      // An operand with no first value is excluded until the next rewind.
      if (!child.__n4b227777d4dd1fc61c6f884f())
      {
        this.exhausted[index] = true;
        continue;
      }
      this.exhausted[index] = false;
      int row = child.__ne7f6c011776e8db7cd330b54();
      int column = child.__n7902699be42c8a8e46fbbb45();
      if (row < this.pendingRow)
      {
        this.pendingRow = row;
        this.pendingColumn = column;
      }
      else if (row == this.pendingRow && column < this.pendingColumn)
        this.pendingColumn = column;
    }
  }

  /// <summary>
  /// Allocates the flags on first use, then clears them and the pending cursor; Rewind relies on
  /// this before reading operands.
  /// </summary>
  private void ResetExhausted()
  {
    if (this.exhausted == null)
      this.exhausted = new bool[this.children.Length];
    for (int index = 0; index < this.exhausted.Length; ++index)
      this.exhausted[index] = false;
    this.pendingRow = -1;
    this.pendingColumn = -1;
  }

  /// <summary>
  /// Moves the cursor one cell and returns whether a cell is available in fey. Columns run from 0
  /// to fev - 1 within a row; for example, with fev 3 the cursor at (0, 2) wraps to (1, 0). Returns
  /// false once the row passes feu.
  /// </summary>
  public override bool __nd4735e3a265e16eee03f5971()
  {
    if (this.few >= this.feu)
      return false;
    ++this.fex;
    if (this.fex >= this.fev)
    {
      ++this.few;
      this.fex = 0;
      if (this.few >= this.feu)
        return false;
    }
    // Cells beyond either limit are rkf and do not touch the operands.
    if (this.few >= this.rowLimit || this.fex >= this.columnLimit)
    {
      this.fey = MatchSentinels.rkf;
      return true;
    }
    // One-dimensional grids are walked through their slot cache; TryAdvanceVector returns false
    // for two-dimensional grids and when it meets an empty slot, so control falls through to
    // MatchCurrent.
    if (this.TryAdvanceVector())
      return this.few < this.feu;
    // Tries the current cell, then the rest of the row, before starting the next row.
    if (this.MatchCurrent() || this.AdvanceColumn())
      return true;
    ++this.few;
    // Each new row rewinds the one-row operands, since they repeat on every row, and re-checks
    // one-column operands behind the new row; the loop ends when a row yields a match or the rows
    // run out.
    while (this.few < this.feu)
    {
      switch (this.shapeFlags)
      {
        case 2:
        case 3:
        {
          // With bit 1 also set, only one-row operands wider than one column are rewound.
          bool widerOnly = this.shapeFlags == 3;
          for (int index = 0; index < this.children.Length; ++index)
          {
            EvaluationResult child = this.children[index];
            if (child == null || child.__n5feceb66ffc86f38d952786c() != 1 || widerOnly && child.__n6b86b273ff34fce19d6b804e() <= 1)
              continue;
            child.__n4e07408562bedb8b60ce05c1();
            if (child.__n4b227777d4dd1fc61c6f884f())
            {
              this.exhausted[index] = false;
              this.pendingColumn = Math.Min(child.__n7902699be42c8a8e46fbbb45(), this.pendingColumn);
            }
            else
              this.exhausted[index] = true;
          }
          break;
        }
        case 4:
        case 5:
        {
          bool tlanmeLixnly = this.shapeFlags == 5;
          for (int index = 0; index < this.children.Length; ++index)
          {
            EvaluationResult child = this.children[index];
            // Unlike the one-row case, these operands are not rewound; the result of
            // __n4b227777d4dd1fc61c6f884f decides whether each stays live.
            if (child == null || child.__n6b86b273ff34fce19d6b804e() != 1 || child.__ne7f6c011776e8db7cd330b54() >= this.few || tlanmeLixnly && child.__n5feceb66ffc86f38d952786c() <= 1)
              continue;
            if (child.__n4b227777d4dd1fc61c6f884f())
            {
              this.exhausted[index] = false;
              this.pendingRow = Math.Min(child.__ne7f6c011776e8db7cd330b54(), this.pendingRow);
            }
            else
              this.exhausted[index] = true;
          }
          break;
        }
        case 6:
        case 7:
        {
          bool widerOnly = this.shapeFlags == 7;
          for (int index = 0; index < this.children.Length; ++index)
          {
            EvaluationResult child = this.children[index];
            if (child == null)
              continue;
            if (child.__n5feceb66ffc86f38d952786c() == 1)
            {
              if (widerOnly && child.__n6b86b273ff34fce19d6b804e() <= 1)
                continue;
              child.__n4e07408562bedb8b60ce05c1();
              if (child.__n4b227777d4dd1fc61c6f884f())
              {
                this.exhausted[index] = false;
                this.pendingColumn = Math.Min(child.__n7902699be42c8a8e46fbbb45(), this.pendingColumn);
              }
              else
                this.exhausted[index] = true;
            }
            else if (child.__n6b86b273ff34fce19d6b804e() == 1 && child.__ne7f6c011776e8db7cd330b54() < this.few)
            {
              if (child.__n4b227777d4dd1fc61c6f884f())
              {
                this.exhausted[index] = false;
                this.pendingRow = Math.Min(child.__ne7f6c011776e8db7cd330b54(), this.pendingRow);
              }
              else
                this.exhausted[index] = true;
            }
          }
          break;
        }
      }
      // Set to -1 so the pre-increment in AdvanceColumn starts at column 0.
      this.fex = -1;
      if (this.AdvanceColumn())
        return true;
      ++this.few;
    }
    return false;
  }

  /// <summary>
  /// Steps right through the row until MatchCurrent yields a cell; returns false when the row ends.
  /// </summary>
  private bool AdvanceColumn()
  {
    ++this.fex;
    if (this.fex >= this.fev)
      return false;
    while (!this.MatchCurrent())
    {
      ++this.fex;
      if (this.fex >= this.fev)
        return false;
    }
    return true;
  }

  /// <summary>
  /// Produces fey for the cursor cell. If the cursor has passed the pending position, lagging
  /// operands are first repositioned, and the grid's shape decides which helper does it.
  /// </summary>
  private bool MatchCurrent()
  {
    if (this.few > this.pendingRow || this.few == this.pendingRow && this.fex > this.pendingColumn)
    {
      if (this.feu == 1)
        this.UpdateColumnBound(this.fex);
      else if (this.fev == 1)
        this.UpdateRowBound(this.few);
      else
        this.UpdateBounds(this.few, this.fex);
    }
    ExpressionNode[] nodes = null;
    MatchSlot slot = null;
    // At the pending position, the operands there are read and advanced, and their new positions
    // set the next pending cursor.
    if (this.few == this.pendingRow && this.fex == this.pendingColumn)
    {
      nodes = new ExpressionNode[this.children.Length];
      // Reset to one past the grid so the minimum below starts fresh.
      this.pendingRow = this.feu;
      this.pendingColumn = this.fev;
      for (int index = 0; index < this.children.Length; ++index)
      {
        if (this.exhausted[index])
          continue;
        EvaluationResult child = this.children[index];
        if (child == null)
          continue;
        int row = child.__ne7f6c011776e8db7cd330b54();
        int column = child.__n7902699be42c8a8e46fbbb45();
        bool current = false;
        // An operand at or above the cursor row is clamped to it. Only one whose column already
        // equals the cursor column is read and advanced; a one-column operand at column 0, like an
        // operand left of the cursor, is read without advancing.
        if (row <= this.few)
        {
          if (row < this.few)
            row = this.few;
          if (column < this.fex)
            column = this.fex;
          else if (column == this.fex && (column > 0 || child.__n6b86b273ff34fce19d6b804e() > 1))
            current = true;
        }
        if (!current)
        {
          if (row == this.few && column == this.fex)
            nodes[index] = child.__nef2d127de37b942baad06145();
          continue;
        }
        nodes[index] = child.__nef2d127de37b942baad06145();
        if (!child.__n4b227777d4dd1fc61c6f884f())
        {
          this.exhausted[index] = true;
          continue;
        }
        row = child.__ne7f6c011776e8db7cd330b54();
        column = child.__n7902699be42c8a8e46fbbb45();
        // Operands with several rows, or past row 0, compare by row and then column; a one-row
        // operand still on row 0 can only lower the pending column.
        if (row > 0 || child.__n5feceb66ffc86f38d952786c() > 1)
        {
          if (row < this.pendingRow)
          {
            this.pendingRow = row;
            this.pendingColumn = column;
          }
          else if (row == this.pendingRow && column < this.pendingColumn)
            this.pendingColumn = column;
        }
        else if (column < this.pendingColumn)
          this.pendingColumn = column;
      }
      // One-dimensional grids record the new slot at the cursor index so AdvanceAlongRow,
      // AdvanceAlongColumn and Rewind can reuse it.
      if (this.feu == 1)
      {
        slot = new MatchSlot();
        this.slots[this.fex - this.minColumn] = slot;
      }
      else if (this.fev == 1)
      {
        slot = new MatchSlot();
        this.slots[this.few - this.minRow] = slot;
      }
      this.fey = this.__n5feceb66ffc86f38d952786c(nodes, slot);
      return this.fey != null;
    }
    // Away from the pending position, a cached slot for this column or row is reused; otherwise
    // the node is assembled from the matching vector operands and a new slot is stored.
    switch (this.shapeFlags)
    {
      case 2:
      case 3:
        if (this.slots[this.fex - this.minColumn] != null)
        {
          this.fey = this.slots[this.fex - this.minColumn].ovs();
          return this.fey != null;
        }
        for (int index = 0; index < this.children.Length; ++index)
        {
          if (this.exhausted[index])
            continue;
          EvaluationResult child = this.children[index];
          if (child == null || child.__n5feceb66ffc86f38d952786c() != 1 || child.__n7902699be42c8a8e46fbbb45() != this.fex)
            continue;
          if (nodes == null)
            nodes = new ExpressionNode[this.children.Length];
          nodes[index] = child.__nef2d127de37b942baad06145();
        }
        if (nodes != null && this.shapeFlags == 3)
          this.FillScalars(nodes);
        slot = new MatchSlot();
        this.slots[this.fex - this.minColumn] = slot;
        break;
      case 4:
      case 5:
        if (this.slots[this.few - this.minRow] != null)
        {
          this.fey = this.slots[this.few - this.minRow].ovs();
          return this.fey != null;
        }
        for (int index = 0; index < this.children.Length; ++index)
        {
          if (this.exhausted[index])
            continue;
          EvaluationResult child = this.children[index];
          if (child == null || child.__n6b86b273ff34fce19d6b804e() != 1 || child.__ne7f6c011776e8db7cd330b54() != this.few)
            continue;
          if (nodes == null)
            nodes = new ExpressionNode[this.children.Length];
          nodes[index] = child.__nef2d127de37b942baad06145();
        }
        if (nodes != null && this.shapeFlags == 5)
          this.FillScalars(nodes);
        slot = new MatchSlot();
        this.slots[this.few - this.minRow] = slot;
        break;
      case 6:
      case 7:
        for (int index = 0; index < this.children.Length; ++index)
        {
          if (this.exhausted[index])
            continue;
          EvaluationResult child = this.children[index];
          if (child == null)
            continue;
          if (child.__n5feceb66ffc86f38d952786c() == 1)
          {
            // A one-row operand counts when it sits at this column, except a single cell at column
            // 0; a multi-row operand counts only if it is one column wide and at this row.
            if (child.__n7902699be42c8a8e46fbbb45() != this.fex || this.fex <= 0 && child.__n6b86b273ff34fce19d6b804e() <= 1)
              continue;
          }
          else if (child.__n6b86b273ff34fce19d6b804e() != 1 || child.__ne7f6c011776e8db7cd330b54() != this.few)
            continue;
          if (nodes == null)
            nodes = new ExpressionNode[this.children.Length];
          nodes[index] = child.__nef2d127de37b942baad06145();
        }
        if (nodes != null && this.shapeFlags == 7)
          this.FillScalars(nodes);
        break;
    }
    // When no operand contributes, the cell is the shared node.
    if (nodes == null)
    {
      this.fey = this.GetSharedNode();
      return this.fey != null;
    }
    this.fey = this.__n5feceb66ffc86f38d952786c(nodes, slot);
    return this.fey != null;
  }

  /// <summary>
  /// For a one-row grid, moves each live multi-column operand to the column via the two-argument
  /// overload, marks it exhausted if that fails, and sets pendingColumn to the smallest resulting
  /// column.
  /// </summary>
  private void UpdateColumnBound(int column)
  {
    this.pendingColumn = this.fev;
    for (int index = 0; index < this.children.Length; ++index)
    {
      if (this.exhausted[index])
        continue;
      EvaluationResult child = this.children[index];
      if (child == null || child.__n6b86b273ff34fce19d6b804e() <= 1)
        continue;
      if (!child.__n5feceb66ffc86f38d952786c(0, column))
      {
        this.exhausted[index] = true;
        continue;
      }
      int next = child.__n7902699be42c8a8e46fbbb45();
      if (next < this.pendingColumn)
        this.pendingColumn = next;
    }
  }

  /// <summary>
  /// The row counterpart of UpdateColumnBound, used for a one-column grid; it also clears the flag
  /// of operands that succeed.
  /// </summary>
  private void UpdateRowBound(int row)
  {
    this.pendingRow = this.feu;
    for (int index = 0; index < this.children.Length; ++index)
    {
      if (this.exhausted[index])
        continue;
      EvaluationResult child = this.children[index];
      if (child == null || child.__n5feceb66ffc86f38d952786c() <= 1)
        continue;
      if (!child.__n5feceb66ffc86f38d952786c(row, 0))
      {
        this.exhausted[index] = true;
        continue;
      }
      this.exhausted[index] = false;
      int next = child.__ne7f6c011776e8db7cd330b54();
      if (next < this.pendingRow)
        this.pendingRow = next;
    }
  }

  /// <summary>
  /// Repositions each live operand by its shape: one-row operands along the column, one-column
  /// operands along the row, and others to the full position. The smallest resulting position
  /// becomes pending.
  /// </summary>
  private void UpdateBounds(int row, int column)
  {
    this.pendingRow = this.feu;
    this.pendingColumn = this.fev;
    for (int index = 0; index < this.children.Length; ++index)
    {
      if (this.exhausted[index])
        continue;
      EvaluationResult child = this.children[index];
      if (child == null)
        continue;
      if (child.__n5feceb66ffc86f38d952786c() == 1)
      {
        if (child.__n6b86b273ff34fce19d6b804e() <= 1)
          continue;
        if (!child.__n5feceb66ffc86f38d952786c(0, column))
        {
          this.exhausted[index] = true;
          continue;
        }
        this.pendingColumn = Math.Min(this.pendingColumn, child.__n7902699be42c8a8e46fbbb45());
      }
      else if (child.__n6b86b273ff34fce19d6b804e() == 1)
      {
        if (!child.__n5feceb66ffc86f38d952786c(row, 0))
        {
          this.exhausted[index] = true;
          continue;
        }
        this.pendingRow = Math.Min(this.pendingRow, child.__ne7f6c011776e8db7cd330b54());
      }
      else
      {
        if (!child.__n5feceb66ffc86f38d952786c(row, column))
        {
          this.exhausted[index] = true;
          continue;
        }
        int nextRow = child.__ne7f6c011776e8db7cd330b54();
        int nextColumn = child.__n7902699be42c8a8e46fbbb45();
        if (nextRow < this.pendingRow)
        {
          this.pendingRow = nextRow;
          this.pendingColumn = nextColumn;
        }
        else if (nextRow == this.pendingRow && nextColumn < this.pendingColumn)
          this.pendingColumn = nextColumn;
      }
    }
  }

  /// <summary>
  /// Walks a one-row grid through its slots, shifting fex into slot index space for the loop and
  /// back on every exit. An empty slot returns false so the caller fills it through MatchCurrent; a
  /// slot whose node is null is skipped.
  /// </summary>
  private bool AdvanceAlongRow()
  {
    if (this.fex < this.minColumn)
    {
      this.fey = this.GetSharedNode();
      if (this.fey != null)
        return true;
    }
    this.fex -= this.minColumn;
    while (this.fex < this.slots.Length)
    {
      MatchSlot slot = this.slots[this.fex];
      if (slot == null)
      {
        this.fex += this.minColumn;
        return false;
      }
      this.fey = slot.ovs();
      if (this.fey != null)
      {
        this.fex += this.minColumn;
        return true;
      }
      ++this.fex;
    }
    this.fex += this.minColumn;
    // Past the last column, few = 1 equals feu and ends the iteration.
    if (this.fex >= this.fev)
    {
      this.few = 1;
      return true;
    }
    // Past the cache but inside the grid, cells are rkf beyond the limit and the shared node
    // otherwise; a null shared node also ends the iteration.
    if (this.fex >= this.columnLimit)
    {
      this.fey = MatchSentinels.rkf;
      return true;
    }
    this.fey = this.GetSharedNode();
    if (this.fey == null)
      this.few = 1;
    return true;
  }

  /// <summary>
  /// The row-wise counterpart of AdvanceAlongRow for a one-column grid; setting few to feu ends the
  /// iteration.
  /// </summary>
  private bool AdvanceAlongColumn()
  {
    if (this.few < this.minRow)
    {
      this.fey = this.GetSharedNode();
      if (this.fey != null)
        return true;
    }
    this.few -= this.minRow;
    while (this.few < this.slots.Length)
    {
      MatchSlot slot = this.slots[this.few];
      if (slot == null)
      {
        this.few += this.minRow;
        return false;
      }
      this.fey = slot.ovs();
      if (this.fey != null)
      {
        this.few += this.minRow;
        return true;
      }
      ++this.few;
    }
    this.few += this.minRow;
    if (this.few >= this.feu)
      return true;
    if (this.few >= this.rowLimit)
    {
      this.fey = MatchSentinels.rkf;
      return true;
    }
    this.fey = this.GetSharedNode();
    if (this.fey == null)
      this.few = this.feu;
    return true;
  }

  /// <summary>
  /// Chooses the walker for the grid's shape. A single-cell grid yields the shared node when the
  /// incremented fex is not past 0, and ends otherwise.
  /// </summary>
  private bool TryAdvanceVector()
  {
    if (this.feu >= 2)
    {
      if (this.fev >= 2)
        return false;
      return this.AdvanceAlongColumn();
    }
    if (this.fev >= 2)
      return this.AdvanceAlongRow();
    ++this.fex;
    if (this.fex > 0)
    {
      this.fey = (ExpressionNode) null;
      this.few = 1;
      return true;
    }
    this.fey = this.GetSharedNode();
    if (this.fey == null)
      this.few = 1;
    return true;
  }

  /// <summary>
  /// Overwrites the entry of every operand for which __n2c624232cdd221771294dfbb returns true with
  /// that operand's value at (0, 0), so single cells reach every built node.
  /// </summary>
  private void FillScalars(ExpressionNode[] nodes)
  {
    for (int index = 0; index < nodes.Length; ++index)
    {
      EvaluationResult child = this.children[index];
      if (child != null && child.__n2c624232cdd221771294dfbb())
        nodes[index] = child.__n535fa30d7e25dd8a49f15367(0, 0);
    }
  }

  /// <summary>
  /// Built at most once per instance, with later calls returning the slot's stored value. The node
  /// array stays null unless bit 1 is set.
  /// </summary>
  private ExpressionNode GetSharedNode()
  {
    if (this.sharedSlot != null)
      return this.sharedSlot.ovs();
    ExpressionNode[] nodes = null;
    this.sharedSlot = new MatchSlot();
    if ((this.shapeFlags & 1) != 0)
    {
      nodes = new ExpressionNode[this.children.Length];
      this.FillScalars(nodes);
    }
    return this.__n5feceb66ffc86f38d952786c(nodes, this.sharedSlot);
  }

  /// <summary>
  /// Random-access cell for a row-vector grid outside the row bounds. One-row operands supply their
  /// value at this column and single cells their (0, 0) value, and the slot cache is filled when
  /// present.
  /// </summary>
  private ExpressionNode GetColumnNode(int column)
  {
    MatchSlot slot = null;
    if (this.slots != null)
    {
      slot = this.slots[column - this.minColumn];
      if (slot != null)
        return slot.ovs();
      slot = new MatchSlot();
      this.slots[column - this.minColumn] = slot;
    }
    ExpressionNode[] nodes = new ExpressionNode[this.children.Length];
    bool hasScalars = this.HasScalars;
    for (int index = 0; index < this.children.Length; ++index)
    {
      EvaluationResult child = this.children[index];
      if (child == null || child.__n5feceb66ffc86f38d952786c() != 1)
        continue;
      if (hasScalars && child.__n6b86b273ff34fce19d6b804e() == 1)
        nodes[index] = child.__n535fa30d7e25dd8a49f15367(0, 0);
      else
        nodes[index] = child.__n535fa30d7e25dd8a49f15367(0, column);
    }
    return this.__n5feceb66ffc86f38d952786c(nodes, slot);
  }

  /// <summary>
  /// The column-vector counterpart of GetColumnNode, reading one-column operands at this row.
  /// </summary>
  private ExpressionNode GetRowNode(int row)
  {
    MatchSlot slot = null;
    if (this.slots != null)
    {
      slot = this.slots[row - this.minRow];
      if (slot != null)
        return slot.ovs();
      slot = new MatchSlot();
      this.slots[row - this.minRow] = slot;
    }
    ExpressionNode[] nodes = new ExpressionNode[this.children.Length];
    bool hasScalars = this.HasScalars;
    for (int index = 0; index < this.children.Length; ++index)
    {
      EvaluationResult child = this.children[index];
      if (child == null || child.__n6b86b273ff34fce19d6b804e() != 1)
        continue;
      if (hasScalars && child.__n5feceb66ffc86f38d952786c() == 1)
        nodes[index] = child.__n535fa30d7e25dd8a49f15367(0, 0);
      else
        nodes[index] = child.__n535fa30d7e25dd8a49f15367(row, 0);
    }
    return this.__n5feceb66ffc86f38d952786c(nodes, slot);
  }

  /// <summary>
  /// Random access to a cell. Axes of size 1 collapse to index 0, so on a one-row grid a request
  /// for (7, 2) is answered as (0, 2).
  /// </summary>
  public override ExpressionNode ResolveRange(int row, int column)
  {
    if (this.feu == 1)
      row = 0;
    if (this.fev == 1)
      column = 0;
    if (row >= this.rowLimit || column >= this.columnLimit)
      return MatchSentinels.rkf;
    // Outside the row bounds, a row-vector grid can still differ by column; every other shape gets
    // the shared node.
    if (row < this.minRow || row > this.maxRow)
    {
      if (column >= this.minColumn && column <= this.maxColumn && (this.shapeFlags == 2 || this.shapeFlags == 3))
        return this.GetColumnNode(column);
      return this.GetSharedNode();
    }
    if (column < this.minColumn || column > this.maxColumn)
    {
      if (this.shapeFlags == 4 || this.shapeFlags == 5)
        return this.GetRowNode(row);
      return this.GetSharedNode();
    }
    MatchSlot slot;
    ExpressionNode node;
    // One-dimensional grids cache the built node in its slot; two-dimensional cells are built on
    // each call without caching.
    if (this.feu == 1)
    {
      slot = this.slots[column - this.minColumn];
      if (slot != null)
        return slot.ovs();
      slot = new MatchSlot();
      this.slots[column - this.minColumn] = slot;
      node = this.__n5feceb66ffc86f38d952786c(row, column, slot);
      slot.ovs(node);
      return node;
    }
    if (this.fev == 1)
    {
      slot = this.slots[row - this.minRow];
      if (slot != null)
        return slot.ovs();
      slot = new MatchSlot();
      this.slots[row - this.minRow] = slot;
      node = this.__n5feceb66ffc86f38d952786c(row, column, slot);
      slot.ovs(node);
      return node;
    }
    return this.__n5feceb66ffc86f38d952786c(row, column, (MatchSlot) null);
  }

  public sealed override int MinWidth()
  {
    return 0;
  }

  /// <summary>
  /// Returns feu - 1, the last row index the cursor reaches.
  /// </summary>
  public sealed override int MaxWidth()
  {
    return this.feu - 1;
  }

  public sealed override int __nef2d127de37b942baad06145()
  {
    return 0;
  }

  /// <summary>
  /// Returns fev - 1, the last column index the cursor reaches.
  /// </summary>
  public sealed override int MaxDepth()
  {
    return this.fev - 1;
  }

  /// <summary>
  /// True when a one-by-one operand is present, that is, when bit 1 is set.
  /// </summary>
  private bool HasScalars
  {
    get
    {
      return (this.shapeFlags & 1) != 0;
    }
  }
}
