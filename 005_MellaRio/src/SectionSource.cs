/*
 * Sorts a rectangular area of a BlockTable by one or more keys, each a CellItem that pairs an
 * index with a ToggleState. By default it reorders rows; when isLocked is set it reorders columns
 * and reads the key indices as rows. The owner is either a Workbook3 or an ElementNode. For an
 * ElementNode the table, Target and live bounds come from that node; otherwise ApplyToSheet
 * supplies the table for the length of one LayoutRows call. Sorting buckets each item by the type
 * of its key cell, recurses on ties with the next key, moves cells into the new order and
 * retargets single-row listener ranges so they follow their row.
 */
using System;
using System.Collections;

internal class SectionSource
{
   /// <summary>
   /// Set by SetOwner; left unchanged when the owner is neither a Workbook3 nor an ElementNode.
   /// </summary>
   internal Workbook3 Target;
   private object owner;
   /// <summary>
   /// Holds a table only while a sort can run: SetOwner sets it for an ElementNode, and
   /// ApplyToSheet sets it and clears it again. GroupByKey, GroupRows and the copy helpers all read
   /// it.
   /// </summary>
   private BlockTable table;
   /// <summary>
   /// adff/adfg are the first and last row and adfh/adfi the first and last column, as ApplyRange
   /// fills them. For an ElementNode owner, the node's afsw() is used instead.
   /// </summary>
   private Bounds2 bounds;
   /// <summary>
   /// Sort keys in priority order. Each is a CellItem whose qwv() is the index compared (a column
   /// for row sorts, a row for column sorts) and whose qwx() is its ToggleState.
   /// </summary>
   private ArrayList keys = new ArrayList();
   internal string Label;
   /// <summary>
   /// When set, the first row (row sort) or the first column (column sort) of the bounds stays in
   /// place and is not sorted.
   /// </summary>
   private bool isCollapsed;
   /// <summary>
   /// Makes LayoutRows call SortColumns instead of sorting rows.
   /// </summary>
   private bool isLocked;
   /// <summary>
   /// When set, string keys are upper-cased before bucketing, so texts that differ only in case
   /// fall into one group.
   /// </summary>
   private bool isHidden;

   internal SectionSource(object workbook)
   {
      this.SetOwner(workbook);
   }

   internal ArrayList GetKeyList()
   {
      return this.keys;
   }

   internal Bounds2 GetBounds()
   {
      // For an ElementNode owner the area is read fresh on each call, so the stored bounds matter
      // only for other owners.
      if (this.owner is ElementNode)
      {
         return ((ElementNode)this.owner).afsw();
      }
      return this.bounds;
   }

   internal void SetBounds(Bounds2 value)
   {
      this.bounds = value;
      // Keys are indices inside the old area, so a new area drops all of them.
      this.keys.Clear();
   }

   internal object GetOwner()
   {
      return this.owner;
   }

   internal void SetOwner(object value)
   {
      this.owner = value;
      // Any owner of another type is stored but leaves Target and table as they were.
      if (value is Workbook3)
      {
         this.Target = (Workbook3)value;
         return;
      }
      if (value is ElementNode)
      {
         ElementNode dataRange = (ElementNode)value;
         this.table = dataRange.afsu().lhr();
         this.Target = dataRange.afsu().lhp();
      }
   }

   public void Reset()
   {
      // isLocked is kept. A new list replaces the keys, so a list already handed out by GetKeyList
      // keeps its old contents.
      this.isHidden = false;
      this.isCollapsed = false;
      this.keys = new ArrayList();
   }

   public bool GetIsCollapsed()
   {
      return this.isCollapsed;
   }

   public void SetIsCollapsed(bool value)
   {
      this.isCollapsed = value;
   }

   public void AddKey(int column, ToggleState order)
   {
      // Appends the key with the lowest priority.
      CellItem item = new CellItem(this);
      item.qwu(column);
      item.qwu(order);
      this.keys.Add(item);
   }

   internal void AddKeyEntry(CellItem item)
   {
      this.keys.Add(item);
   }

   public int GetFirstColumn()
   {
      // Returns -1 when there is no key, a value LayoutRows treats as unusable.
      if (this.keys.Count > 0)
      {
         return ((CellItem)this.keys[0]).qwv();
      }
      return -1;
   }

   public void SetFirstColumn(int column)
   {
      if (this.keys.Count > 0)
      {
         CellItem item = (CellItem)this.keys[0];
         item.qwu(column);
         return;
      }
      // With no keys yet, the new item is appended at index 0 and so becomes the first key.
      CellItem newItem = new CellItem(this);
      newItem.qwu(column);
      this.keys.Add(newItem);
   }

   public ToggleState GetFirstOrder()
   {
      if (this.keys.Count > 0)
      {
         return ((CellItem)this.keys[0]).qwx();
      }
      // With no key this returns default(ToggleState), which SortRange treats as the order that
      // puts numbers before texts.
      return default(ToggleState);
   }

   public void SetFirstOrder(ToggleState order)
   {
      if (this.keys.Count > 0)
      {
         CellItem item = (CellItem)this.keys[0];
         item.qwu(order);
         return;
      }
      CellItem newItem = new CellItem(this);
      newItem.qwu(order);
      this.keys.Add(newItem);
   }

   public int GetSecondColumn()
   {
      if (this.keys.Count > 1)
      {
         return ((CellItem)this.keys[1]).qwv();
      }
      return -1;
   }

   public void SetSecondColumn(int column)
   {
      if (this.keys.Count > 1)
      {
         CellItem item = (CellItem)this.keys[1];
         item.qwu(column);
         return;
      }
      // With fewer than two keys the new item goes to the end of the list, not necessarily to
      // index 1. For example, with no keys SetSecondColumn(4) creates key 0, so GetFirstColumn
      // then returns 4.
      CellItem newItem = new CellItem(this);
      newItem.qwu(column);
      this.keys.Add(newItem);
   }

   public ToggleState GetSecondOrder()
   {
      if (this.keys.Count > 1)
      {
         return ((CellItem)this.keys[1]).qwx();
      }
      return default(ToggleState);
   }

   public void SetSecondOrder(ToggleState order)
   {
      if (this.keys.Count > 1)
      {
         CellItem item = (CellItem)this.keys[1];
         item.qwu(order);
         return;
      }
      CellItem newItem = new CellItem(this);
      newItem.qwu(order);
      this.keys.Add(newItem);
   }

   public int GetThirdColumn()
   {
      if (this.keys.Count > 2)
      {
         return ((CellItem)this.keys[2]).qwv();
      }
      return -1;
   }

   public void SetThirdColumn(int column)
   {
      if (this.keys.Count > 2)
      {
         CellItem item = (CellItem)this.keys[2];
         item.qwu(column);
         return;
      }
      // As with the other setters, a missing third key is appended at the current end of the list,
      // which may be index 0 or 1.
      CellItem newItem = new CellItem(this);
      newItem.qwu(column);
      this.keys.Add(newItem);
   }

   public ToggleState GetThirdOrder()
   {
      if (this.keys.Count > 2)
      {
         return ((CellItem)this.keys[2]).qwx();
      }
      return default(ToggleState);
   }

   public void SetThirdOrder(ToggleState order)
   {
      if (this.keys.Count > 2)
      {
         CellItem item = (CellItem)this.keys[2];
         item.qwu(order);
         return;
      }
      CellItem newItem = new CellItem(this);
      newItem.qwu(order);
      this.keys.Add(newItem);
   }

   public bool GetIsLocked()
   {
      return this.isLocked;
   }

   public void SetIsLocked(bool value)
   {
      this.isLocked = value;
   }

   public bool GetIsHidden()
   {
      return this.isHidden;
   }

   public void SetIsHidden(bool value)
   {
      this.isHidden = value;
   }

   public void ApplyRange(BlockTable sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
   {
      // Packs the limits into a Bounds2: adff/adfg hold the rows and adfh/adfi the columns.
      Bounds2 area = default(Bounds2);
      area.adff = firstRow;
      area.adfh = firstColumn;
      area.adfg = lastRow;
      area.adfi = lastColumn;
      this.ApplyToSheet(sheet, area);
   }

   public void ApplyToSheet(BlockTable sheet, Bounds2 area)
   {
      // The table is set only for the duration of LayoutRows and cleared afterwards. For an
      // ElementNode owner, LayoutRows replaces area with the node's own bounds.
      this.table = sheet;
      this.bounds = area;
      this.LayoutRows();
      this.table = null;
   }

   public void LayoutRows()
   {
      if (this.owner is ElementNode)
      {
         ElementNode dataRange = (ElementNode)this.owner;
         this.bounds = dataRange.afsw();
      }
      this.table.Settings().stw().aepc();
      // Keys with a negative index are dropped. RemoveAt(keyIndex--) steps back so that the key
      // shifted into the freed slot is also checked.
      for (int keyIndex = 0; keyIndex < this.keys.Count; keyIndex++)
      {
         CellItem item = (CellItem)this.keys[keyIndex];
         if (item.qwv() < 0)
         {
            this.keys.RemoveAt(keyIndex--);
         }
      }
      // With no usable key the area is left untouched.
      if (this.keys.Count == 0)
      {
         return;
      }
      if (this.isLocked)
      {
         this.SortColumns();
         return;
      }

      // Collects the row numbers to sort. A run of rows whose ajbq() is nonzero and which starts
      // at startRow or startRow+1 is left out of the list. It is reattached later, just before the
      // row that ends the run (blockEnd).
      ArrayList rows = new ArrayList();
      int startRow = this.isCollapsed ? this.bounds.adff + 1 : this.bounds.adff;
      int blockEnd = -1;
      int groupFirst = -1;
      int groupLast = -1;
      int rowIndex = startRow;
      while (rowIndex <= this.bounds.adfg)
      {
         Row2 row = this.table.afqt().viw(rowIndex, true, false);
         // Example: startRow 5, adfg 10, rows 6 and 7 nonzero and row 8 zero. The result is
         // groupFirst 6, groupLast 7 and blockEnd 8, and rows becomes [5, 8, 9, 10].
         if (row != null && row.ajbq() != 0 && (row.ajbd == startRow || row.ajbd == startRow + 1))
         {
            groupFirst = groupLast = row.ajbd;
            rowIndex++;
            while (rowIndex <= this.bounds.adfg)
            {
               row = this.table.afqt().viw(rowIndex, true, false);
               if (row == null || row.ajbq() == 0)
               {
                  blockEnd = rowIndex;
                  break;
               }
               groupLast = rowIndex;
               rowIndex++;
            }
            // If the run reaches the last row there is no row to anchor it to, so it is abandoned
            // and every row from startRow to adfg is sorted. The rebuild stops one row short
            // because the Add below appends adfg.
            if (groupLast == this.bounds.adfg)
            {
               groupFirst = groupLast = -1;
               rows.Clear();
               rowIndex = startRow;
               while (rowIndex < this.bounds.adfg)
               {
                  rows.Add(rowIndex);
                  rowIndex++;
               }
            }
         }
         rows.Add(rowIndex);
         rowIndex++;
      }

      // Reorders rows in place into the sorted sequence of original row numbers.
      this.SortRange(0, this.GetFirstColumn(), this.GetFirstOrder(), rows);
      int targetRow = startRow;
      RowList2 rowList = this.table.afqt();
      rowList.vjc();
      // Listener ranges are snapshotted so that CopyRow matches them against their original rows.
      // They are written back only after every row has been placed.
      ChangeListener listeners = this.table.afqu().ljc();
      Bounds2[] ranges = new Bounds2[listeners.Count];
      for (int index = 0; index < ranges.Length; index++)
      {
         ranges[index] = listeners.asof(index).avup();
      }

      // Each row's cells inside the column bounds are moved into this buffer, keyed by original
      // row number, and cleared from the table. This lets rows be rewritten in any order without
      // overwriting data that is still to be read.
      RowList2 buffer = new RowList2(this.table, this.table.afqo(), this.bounds.adfg - this.bounds.adff + 1);
      for (int sourceRow = startRow; sourceRow <= this.bounds.adfg; sourceRow++)
      {
         Row2 source = this.table.afqt().viw(sourceRow, true, false);
         if (source == null)
         {
            continue;
         }
         Row2 copy = buffer.viz(sourceRow, this.bounds.adfi - this.bounds.adfh + 1);
         copy.ajbn(source);
         // Rows of the held-back run get their ajbq() byte zeroed in the table. CopyRow with
         // keepLevel later sets the target's byte from the buffer copy's ajbq().
         if (source.ajbd >= groupFirst && source.ajbd <= groupLast)
         {
            source.ajbm((byte)0);
         }
         int firstCell = -1;
         int lastCell = -1;
         // The walk assumes cells are ordered by column. It skips cells left of adfh, stops at the
         // first cell right of adfi, and records the first and last index taken so one contiguous
         // block can be removed.
         for (int cellIndex = 0; cellIndex < source.ajbj(); cellIndex++)
         {
            Cell2 cell = source.ajbq(cellIndex);
            if (cell.trz() < this.bounds.adfh)
            {
               continue;
            }
            if (cell.trz() > this.bounds.adfi)
            {
               break;
            }
            if (firstCell == -1)
            {
               firstCell = cellIndex;
            }
            lastCell = cellIndex;
            copy.ajbm(cell);
         }
         if (firstCell != -1)
         {
            source.ajbn(firstCell, lastCell - firstCell + 1);
         }
      }

      // Writes rows back top-down from startRow in sorted order. The held-back run is inserted, in
      // its original order, immediately before wherever blockEnd landed. blockEnd is -1 when there
      // is no run, so it never matches.
      for (int position = 0; position < rows.Count; position++)
      {
         int sourceRow = (int)rows[position];
         if (sourceRow == blockEnd)
         {
            for (int groupRow = groupFirst; groupRow <= groupLast; groupRow++)
            {
               Row2 groupCopy = buffer.viw(groupRow, true, false);
               this.CopyRow(groupCopy, targetRow, this.bounds.adfh, this.bounds.adfi, true, ranges);
               targetRow++;
            }
         }
         Row2 sortedRow = buffer.viw(sourceRow, true, false);
         this.CopyRow(sortedRow, targetRow, this.bounds.adfh, this.bounds.adfi, false, ranges);
         targetRow++;
      }

      // Committing all ranges at the end keeps a range that has already moved from being matched
      // again by a later CopyRow.
      for (int index = 0; index < ranges.Length; index++)
      {
         listeners.asof(index).avul(ranges[index]);
      }
   }

   private void CopyRow(Row2 source, int targetRow, int firstColumn, int lastColumn, bool keepLevel, Bounds2[] ranges)
   {
      // A row with no buffer copy (it had no row object in the table) writes nothing and consumes
      // its target slot.
      if (source == null)
      {
         return;
      }
      ChangeListener listeners = this.table.afqu().ljc();
      for (int index = 0; index < listeners.Count; index++)
      {
         BoundedRange range = listeners.asof(index);
         Bounds2 area = range.avup();
         // Only a range on a single row, the row given by source.ajce(), and lying inside the
         // sorted columns is moved. Multi-row or wider ranges keep their position.
         if (area.adfg == area.adff && area.adff == source.ajce() && area.adfh >= firstColumn && area.adfi <= lastColumn)
         {
            area.adfg = targetRow;
            area.adff = targetRow;
            ranges[index] = area;
         }
      }

      Row2 target = null;
      // With keepLevel a target row is always obtained, so the ajbq() byte is carried even when
      // the row has no cells.
      if (keepLevel)
      {
         target = this.table.afqt().viw(targetRow, false, true);
         target.ajbm(source.ajbq());
      }
      // Without cells and without the ajci() flag there is nothing more to write.
      if (!source.ajci() && source.ajbj() == 0)
      {
         return;
      }
      if (target == null)
      {
         target = this.table.afqt().viw(targetRow, false, true);
      }
      // With ajci() set, every column in the bounds is written: a missing source cell gives its
      // target the row's ajby() value instead of being skipped.
      if (source.ajci())
      {
         for (int column = firstColumn; column <= lastColumn; column++)
         {
            Cell2 targetCell = target.ajbv(column);
            Cell2 sourceCell = source.ajbw(column);
            if (sourceCell != null)
            {
               this.CopyCellToRow(sourceCell, targetCell);
            }
            else
            {
               targetCell.tro(source.ajby());
            }
         }
         return;
      }
      for (int column = firstColumn; column <= lastColumn; column++)
      {
         Cell2 sourceCell = source.ajbw(column);
         if (sourceCell != null)
         {
            this.CopyCellToRow(sourceCell, target.ajbv(column));
         }
      }
   }

   /// <summary>
   /// Linear search used by SortColumns to find the slot that wants a given column; returns -1 when
   /// no slot does.
   /// </summary>
   private int IndexOfValue(ArrayList list, int value)
   {
      for (int index = 0; index < list.Count; index++)
      {
         if ((int)list[index] == value)
         {
            return index;
         }
      }
      return -1;
   }

   /// <summary>
   /// Copies tsz() first, then either the ttv() value or, when tsb() is true, the trk() bytes;
   /// trp(null) is called before those bytes are stored.
   /// </summary>
   private void CopyCellToRow(Cell2 source, Cell2 target)
   {
      target.tro(source.tsz());
      if (!source.tsb())
      {
         target.trw(source.ttv());
         return;
      }
      target.trp((string)null);
      target.trl(source.trk());
      // The bytes go to Matcher.anus with the row shift only when the row changed. For example, a
      // cell moved from row 12 to row 7 passes -5.
      if (source.trx() == target.trx())
      {
         return;
      }
      byte[] formula = target.trk();
      Matcher.anus(this.table.afqu(), true, 0, target.trx() - source.trx(), 0, 0, -1, -1, formula);
   }

   /// <summary>
   /// Returns -1 with no keys, so SortRange then treats key 0 as the last.
   /// </summary>
   private int GetLastKeyIndex()
   {
      return this.keys.Count - 1;
   }

   /// <summary>
   /// Buckets each row number in items by the cell at (row, column) into booleans, numbers, texts
   /// or blanks, with a missing cell counted as blank. Rows with equal numbers or equal texts share
   /// one list and keep their input order.
   /// </summary>
   internal void GroupByKey(int column, ToggleState order, ArrayList items, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trueItems, ArrayList falseItems)
   {
      foreach (int item in items)
      {
         Cell2 cell = this.table.afqo(item, column);
         if (cell == null)
         {
            blanks.Add(item);
            continue;
         }
         switch (cell.tse())
         {
            case CellValueType2.Boolean:
               if (cell.tss())
               {
                  trueItems.Add(item);
               }
               else
               {
                  falseItems.Add(item);
               }
               break;
            case CellValueType2.Number:
            case CellValueType2.DateTime:
            {
               double number = cell.tsq();
               // The SortedList indexer returns null for an absent key, so the first row with a
               // given value opens its list. DateTime cells share these buckets through their
               // tsq() double.
               if (numbers[number] != null)
               {
                  ArrayList numberGroup = (ArrayList)numbers[number];
                  numberGroup.Add(item);
               }
               else
               {
                  ArrayList numberGroup = new ArrayList();
                  numberGroup.Add(item);
                  numbers[number] = numberGroup;
               }
               break;
            }
            case CellValueType2.Blank:
               blanks.Add(item);
               break;
            case CellValueType2.String:
            // Any type not listed falls back to its tsj() text.
            default:
            {
               string text = cell.tsj();
               if (this.GetIsHidden())
               {
                  text = text.ToUpper();
               }
               if (texts[text] != null)
               {
                  ArrayList textGroup = (ArrayList)texts[text];
                  textGroup.Add(item);
               }
               else
               {
                  ArrayList textGroup = new ArrayList();
                  textGroup.Add(item);
                  texts[text] = textGroup;
               }
               break;
            }
         }
      }
   }

   internal int GetColumnAt(int index)
   {
      return ((CellItem)this.keys[index]).qwv();
   }

   internal ToggleState GetOrderAt(int index)
   {
      return ((CellItem)this.keys[index]).qwx();
   }

   /// <summary>
   /// Sorts the row numbers in items in place by key keyIndex, recursing on ties with the next key.
   /// </summary>
   internal void SortRange(int keyIndex, int column, ToggleState order, ArrayList items)
   {
      // Both comparers receive whether order is the default; the second flag selects numeric keys.
      SortedList texts = new SortedList((IComparer)new KeyComparer(order == default(ToggleState), false));
      SortedList numbers = new SortedList((IComparer)new KeyComparer(order == default(ToggleState), true));
      ArrayList trueItems = new ArrayList();
      ArrayList falseItems = new ArrayList();
      ArrayList blanks = new ArrayList();
      this.GroupByKey(column, order, items, texts, numbers, blanks, trueItems, falseItems);
      bool hasNextKey = false;
      ToggleState nextOrder = default(ToggleState);
      // On the last key, column becomes -1, which tells AppendRowGroups to concatenate tied rows
      // without sorting them further.
      if (keyIndex >= this.GetLastKeyIndex())
      {
         column = -1;
      }
      else
      {
         keyIndex++;
         column = this.GetColumnAt(keyIndex);
         nextOrder = this.GetOrderAt(keyIndex);
         hasNextKey = true;
      }
      items.Clear();
      // Default order yields numbers, texts, false, true; any other order yields true, false,
      // texts, numbers. Blanks come last either way. Example with keys (column 2, default) then
      // (column 5): rows 10, 11, 12 holding 3, "a", 3 give numbers {3: [10, 12]} and texts {"a":
      // [11]}. [10, 12] is then ordered by column 5, and 11 follows.
      if (order == default(ToggleState))
      {
         this.AppendRowGroups(numbers, keyIndex, column, nextOrder, items);
         this.AppendRowGroups(texts, keyIndex, column, nextOrder, items);
         if (hasNextKey)
         {
            this.SortRange(keyIndex, column, nextOrder, falseItems);
            this.SortRange(keyIndex, column, nextOrder, trueItems);
         }
         items.AddRange(falseItems);
         items.AddRange(trueItems);
      }
      else
      {
         if (hasNextKey)
         {
            this.SortRange(keyIndex, column, nextOrder, falseItems);
            this.SortRange(keyIndex, column, nextOrder, trueItems);
         }
         items.AddRange(trueItems);
         items.AddRange(falseItems);
         this.AppendRowGroups(texts, keyIndex, column, nextOrder, items);
         this.AppendRowGroups(numbers, keyIndex, column, nextOrder, items);
      }
      if (hasNextKey)
      {
         this.SortRange(keyIndex, column, nextOrder, blanks);
      }
      items.AddRange(blanks);
   }

   private void AppendRowGroups(SortedList groups, int keyIndex, int column, ToggleState order, ArrayList items)
   {
      if (column == -1)
      {
         foreach (ArrayList group in groups.Values)
         {
            items.AddRange(group);
         }
         return;
      }
      foreach (ArrayList group in groups.Values)
      {
         // A group of one item needs no further sort.
         if (group.Count != 1)
         {
            this.SortRange(keyIndex, column, order, group);
            items.AddRange(group);
         }
         else
         {
            items.Add(group[0]);
         }
      }
   }

   /// <summary>
   /// Sorts the column numbers using row keys, then moves whole columns by following permutation
   /// cycles, so each column's cells are lifted out only once.
   /// </summary>
   private void SortColumns()
   {
      this.table.afqt().vjc();
      ArrayList columns = new ArrayList();
      int startColumn = this.isCollapsed ? this.bounds.adfh + 1 : this.bounds.adfh;
      for (int column = startColumn; column <= this.bounds.adfi; column++)
      {
         columns.Add(column);
      }
      this.SortGroup(0, this.GetFirstColumn(), this.GetFirstOrder(), columns);
      // After sorting, columns[i] holds the original column that belongs at startColumn + i. A
      // slot is set to -1 once it is filled or already in place.
      for (int index = 0; index < columns.Count; index++)
      {
         int column = (int)columns[index];
         if (column == -1 || column == startColumn + index)
         {
            columns[index] = -1;
            continue;
         }
         ArrayList cells = new ArrayList();
         for (int row = this.bounds.adff; row <= this.bounds.adfg; row++)
         {
            Cell2 cell = this.table.afqo(row, column);
            if (cell != null)
            {
               cells.Add(cell);
               this.table.afqt().vje(row, column);
            }
         }
         // Each step writes the held cells into targetColumn, takes the cells that were there, and
         // moves to the slot that wants targetColumn, until no slot does. Example with startColumn
         // 0 and [2, 0, 1]: column 2 is lifted and written to 0, the old column 0 goes to 1, the
         // old column 1 goes to 2, and the cycle closes.
         int targetColumn = startColumn + index;
         int position = index;
         while (position != -1)
         {
            cells = this.ReplaceColumnCells(targetColumn, cells, this.bounds.adff, this.bounds.adfg);
            columns[position] = -1;
            position = this.IndexOfValue(columns, targetColumn);
            targetColumn = startColumn + position;
         }
      }
   }

   /// <summary>
   /// Column counterpart of SortRange: the key indices are rows and items are column numbers, with
   /// the same type order and tie recursion.
   /// </summary>
   internal void SortGroup(int keyIndex, int row, ToggleState order, ArrayList items)
   {
      SortedList texts = new SortedList((IComparer)new KeyComparer(order == default(ToggleState), false));
      SortedList numbers = new SortedList((IComparer)new KeyComparer(order == default(ToggleState), true));
      ArrayList trueItems = new ArrayList();
      ArrayList falseItems = new ArrayList();
      ArrayList blanks = new ArrayList();
      this.GroupRows(row, order, items, texts, numbers, blanks, trueItems, falseItems);
      bool hasNextKey = false;
      ToggleState nextOrder = default(ToggleState);
      if (keyIndex >= this.GetLastKeyIndex())
      {
         row = -1;
      }
      else
      {
         keyIndex++;
         row = this.GetColumnAt(keyIndex);
         nextOrder = this.GetOrderAt(keyIndex);
         hasNextKey = true;
      }
      items.Clear();
      if (order == default(ToggleState))
      {
         this.AppendColumnGroups(numbers, keyIndex, row, nextOrder, items);
         this.AppendColumnGroups(texts, keyIndex, row, nextOrder, items);
         if (hasNextKey)
         {
            this.SortGroup(keyIndex, row, nextOrder, falseItems);
            this.SortGroup(keyIndex, row, nextOrder, trueItems);
         }
         items.AddRange(falseItems);
         items.AddRange(trueItems);
      }
      else
      {
         if (hasNextKey)
         {
            this.SortGroup(keyIndex, row, nextOrder, falseItems);
            this.SortGroup(keyIndex, row, nextOrder, trueItems);
         }
         items.AddRange(trueItems);
         items.AddRange(falseItems);
         this.AppendColumnGroups(texts, keyIndex, row, nextOrder, items);
         this.AppendColumnGroups(numbers, keyIndex, row, nextOrder, items);
      }
      if (hasNextKey)
      {
         this.SortGroup(keyIndex, row, nextOrder, blanks);
      }
      items.AddRange(blanks);
   }

   private void AppendColumnGroups(SortedList groups, int keyIndex, int row, ToggleState order, ArrayList items)
   {
      if (row == -1)
      {
         foreach (ArrayList group in groups.Values)
         {
            items.AddRange(group);
         }
         return;
      }
      foreach (ArrayList group in groups.Values)
      {
         if (group.Count != 1)
         {
            this.SortGroup(keyIndex, row, order, group);
            items.AddRange(group);
         }
         else
         {
            items.Add(group[0]);
         }
      }
   }

   /// <summary>
   /// Same bucketing as GroupByKey, but reads the cell at (row, column item).
   /// </summary>
   internal void GroupRows(int row, ToggleState order, ArrayList items, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trueItems, ArrayList falseItems)
   {
      foreach (int item in items)
      {
         Cell2 cell = this.table.afqo(row, item);
         if (cell == null)
         {
            blanks.Add(item);
            continue;
         }
         switch (cell.tse())
         {
            case CellValueType2.Boolean:
               if (cell.tss())
               {
                  trueItems.Add(item);
               }
               else
               {
                  falseItems.Add(item);
               }
               break;
            case CellValueType2.Number:
            case CellValueType2.DateTime:
            {
               double number = cell.tsq();
               if (numbers[number] != null)
               {
                  ArrayList numberGroup = (ArrayList)numbers[number];
                  numberGroup.Add(item);
               }
               else
               {
                  ArrayList numberGroup = new ArrayList();
                  numberGroup.Add(item);
                  numbers[number] = numberGroup;
               }
               break;
            }
            case CellValueType2.Blank:
               blanks.Add(item);
               break;
            case CellValueType2.String:
            default:
            {
               string text = cell.tsj();
               if (this.GetIsHidden())
               {
                  text = text.ToUpper();
               }
               if (texts[text] != null)
               {
                  ArrayList textGroup = (ArrayList)texts[text];
                  textGroup.Add(item);
               }
               else
               {
                  ArrayList textGroup = new ArrayList();
                  textGroup.Add(item);
                  texts[text] = textGroup;
               }
               break;
            }
         }
      }
   }

   /// <summary>
   /// Removes and returns the existing cells in the target column before writing the incoming ones,
   /// so the displaced cells can move on to the next slot of the cycle.
   /// </summary>
   private ArrayList ReplaceColumnCells(int column, ArrayList cells, int firstRow, int lastRow)
   {
      ArrayList removed = new ArrayList();
      for (int row = firstRow; row <= lastRow; row++)
      {
         Cell2 existing = this.table.afqo(row, column);
         if (existing != null)
         {
            removed.Add(existing);
            this.table.afqt().vje(row, column);
         }
      }
      foreach (Cell2 moved in cells)
      {
         // Each moved cell keeps its own row (trx()) and is written into the cell that afqo gives
         // for the target column.
         this.CopyCellToColumn(moved, this.table.afqo(moved.trx(), column, false));
      }
      return removed;
   }

   /// <summary>
   /// Same as CopyCellToRow, except the trk() bytes go to Matcher.anup with the column shift. For
   /// example, moving from column 3 to column 6 passes 3.
   /// </summary>
   private void CopyCellToColumn(Cell2 source, Cell2 target)
   {
      target.tro(source.tsz());
      if (!source.tsb())
      {
         target.trw(source.ttv());
         return;
      }
      target.trp((string)null);
      target.trl(source.trk());
      if (source.trz() == target.trz())
      {
         return;
      }
      byte[] formula = target.trk();
      Matcher.anup(this.table.afqu(), true, 0, target.trz() - source.trz(), 0, 0, -1, -1, formula);
   }
}
