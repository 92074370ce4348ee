/*
 * Applies cell styles to bands and labelled ranges of a grid that belongs to a shared
 * WorkbookContext. Each fill method first checks a condition on the context and returns early if
 * it fails. It then works out a row and column range from the context's counts, builds a new
 * CellFormat5 for each cell, and passes the cell, style, format, an integer kind and that cell's
 * hashtable to CellWriter3.hbh. The label-driven methods read a number from the end of a row or
 * column label. A Pick*Slot helper turns that number into a style and kind pair, returned as a
 * two-element object array.
 */
using System;
using System.Collections;

internal partial class SheetRecordWriter2
  {
    /// <summary>
    /// Shared source of the grid cells (fzy) and of the offsets and counts that every range below
    /// is built from.
    /// </summary>
    private WorkbookContext context;
    
	/// <summary>
	/// Upper bound for the row loops in the label-driven fills.
	/// </summary>
	private int rowCount;
    
	private int columnCount;
    
	/// <summary>
	/// One hashtable per grid cell, indexed like context.fzy and passed to CellWriter3.hbh along
	/// with that cell.
	/// </summary>
	private System.Collections.Hashtable[,] cellTables;
    
	/// <summary>
	/// Row labels keyed by boxed int offset from the first labelled row; a missing key reads as
	/// null, and that row is skipped.
	/// </summary>
	private System.Collections.Hashtable rowLabels;
    
	/// <summary>
	/// Column labels keyed by boxed int offset from the first labelled column; a missing key gives
	/// null, and that column is skipped.
	/// </summary>
	private System.Collections.Hashtable columnLabels;
    
	/// <summary>
	/// Styles every cell in rows 0..lastRow across all columns with kind 9, and does nothing when
	/// context.gdu() is false.
	/// </summary>
	private void FillRowBands(CellStyle4 style)
    {
      if (!context.gdu())
      {
        return;
      }
      // For example, fyq = 5 and fyl = 2 give lastRow = 2, so rows 0, 1 and 2 are styled; if the
      // result is negative, no rows are styled.
      int lastRow = context.fyq - 1 - context.fyl;
      for (int row = 0; row <= lastRow; row++)
      {
        for (int column = 0; column < columnCount; column++)
        {
          CellFormat5 format = new CellFormat5();
          // Each format gets the cell's row and column position within the band bounds, so cells
          // at the ends of the range can be told apart from inner ones.
          ApplyBorderSides(format, row, 0, lastRow);
          ApplyBorderEdges(format, column, 0, columnCount - 1);
          CellWriter3.hbh(context.fzy[row, column], style, format, 9, cellTables[row, column]);
        }
      }
    }

    /// <summary>
    /// Needs gdt(), gdu() and a positive gbd().aqsf(), then styles a block with kind 11.
    /// </summary>
    private void FillColumnBands(CellStyle4 style)
    {
      if (!context.gdt() || !context.gdu() || context.gbd().aqsf() <= 0)
      {
        return;
      }
      // The row range stops one row earlier than in FillRowBands: fyq = 5 and fyl = 2 give rows
      // 0..1.
      int lastRow = context.fyq - 2 - context.fyl;
      int lastColumn = context.fyr - 1 - context.fyn;
      for (int row = 0; row <= lastRow; row++)
      {
        for (int column = 0; column <= lastColumn; column++)
        {
          CellFormat5 format = new CellFormat5();
          ApplyBorderSides(format, row, 0, lastRow);
          ApplyBorderEdges(format, column, 0, lastColumn);
          CellWriter3.hbh(context.fzy[row, column], style, format, 11, cellTables[row, column]);
        }
      }
    }

    /// <summary>
    /// For each labelled column whose label carries the prefix and a number, styles that column
    /// from row number index down to the last row; it needs gbd().aqsf() to be above 1.
    /// </summary>
    private void ApplyPrefixedRange(CellStyle4 first, CellStyle4 second, CellStyle4 third)
    {
      if (context.gbd().aqsf() <= 1)
      {
        return;
      }
      // Labelled columns begin at fyr - fyn, and label keys count from 0 at that column.
      int start = context.fyr - context.fyn;
      for (int column = start; column < columnCount; column++)
      {
        string text = (string)columnLabels[column - start];
        if (text == null)
        {
          continue;
        }
        if (!text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ņĎħ㏥臚ଈ", 16)))
        {
          continue;
        }
        // The prefix is decoded a second time so the cut length matches the prefix tested above; a
        // suffix that is not an integer makes int.Parse throw.
        int index = int.Parse(text.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ņĎħ㏥臚ଈ", 16).Length));
        CellStyle4[] styles = new CellStyle4[3] { first, second, third };
        object[] slot = PickRangeSlot(index, styles);
        CellStyle4 style = (CellStyle4)slot[0];
        int kind = (int)slot[1];
        // An index of 0 or below yields a null style, and that column is skipped.
        if (style == null)
        {
          continue;
        }
        // The parsed number is also the first row styled, so label number 3 starts at row 3.
        for (int row = index; row < rowCount; row++)
        {
          CellFormat5 format = new CellFormat5();
          ApplyBorderSides(format, row, index, rowCount - 1);
          format.tkv = true;
          format.tkw = true;
          CellWriter3.hbh(context.fzy[row, column], style, format, kind, cellTables[row, column]);
        }
      }
    }

    /// <summary>
    /// Maps a label number to a style and kind: 1, 2 and 3 give the first, second and third style
    /// with kinds 15, 16 and 17; 0 or below gives null and 0.
    /// </summary>
    private object[] PickRangeSlot(int index, CellStyle4[] styles)
    {
      int parity = 0;
      CellStyle4 style = null;
      int kind = 0;
      if (index == 1)
      {
        style = styles[0];
        kind = 15;
      }
      else if (index == 2)
      {
        style = styles[1];
        kind = 16;
      }
      else if (index == 3)
      {
        style = styles[2];
        kind = 17;
      }
      else if (index > 0)
      {
        // Numbers above 3 alternate: 4 gives the second style with kind 16, and 5 gives the third
        // with kind 17.
        parity = index % 2;
        if (parity == 0)
        {
          style = styles[1];
          kind = 16;
        }
        else
        {
          style = styles[2];
          kind = 17;
        }
      }
      return new object[2] { style, kind };
    }
    
	/// <summary>
	/// Styles, with kind 18, every column of each row whose label equals the decoded string
	/// exactly; it needs gbe().aqsf() to be above 1.
	/// </summary>
	private void FillTrailingCells(CellStyle4 style)
    {
      if (context.gbe().aqsf() <= 1)
      {
        return;
      }
      int start = context.fyq - context.fyl;
      for (int row = start; row < rowCount; row++)
      {
        // The key is the offset from the first labelled row, fyq - fyl, so that row reads key 0.
        string text = (string)rowLabels[row - start];
        if (text == null)
        {
          continue;
        }
        if (text != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ûǧ঩녫᦭㾯㚱癳Ύ", 13))
        {
          continue;
        }
        for (int column = 0; column < columnCount; column++)
        {
          CellFormat5 format = new CellFormat5();
          ApplyBorderEdges(format, column, 0, columnCount - 1);
          format.tkt = true;
          format.tku = true;
          CellWriter3.hbh(context.fzy[row, column], style, format, 18, cellTables[row, column]);
        }
      }
    }

    /// <summary>
    /// For rows whose label carries the prefix and a number, styles from a start column found from
    /// that number through to the last column, using kinds 19 to 21.
    /// </summary>
    private void FillPrefixedCells(CellStyle4 first, CellStyle4 second, CellStyle4 third)
    {
      if (context.gbe().aqsf() <= 1)
      {
        return;
      }
      int start = context.fyq - context.fyl;
      for (int row = start; row < rowCount; row++)
      {
        string text = (string)rowLabels[row - start];
        if (text == null)
        {
          continue;
        }
        if (!text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ûǧ঩녫᦭㾯㚱癳Ύ", 18)))
        {
          continue;
        }
        int index = int.Parse(text.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ûǧ঩녫᦭㾯㚱癳Ύ", 18).Length));
        CellStyle4[] styles = new CellStyle4[3] { first, second, third };
        object[] slot = PickCellSlot(index, styles);
        CellStyle4 style = (CellStyle4)slot[0];
        int kind = (int)slot[1];
        if (style == null)
        {
          continue;
        }
        // The start column comes from CountCellsUpTo(index - 1), so a label number of 1 passes 0.
        int firstColumn = CountCellsUpTo(index - 1);
        for (int column = firstColumn; column < columnCount; column++)
        {
          CellFormat5 format = new CellFormat5();
          ApplyBorderEdges(format, column, firstColumn, columnCount - 1);
          format.tkt = true;
          format.tku = true;
          CellWriter3.hbh(context.fzy[row, column], style, format, kind, cellTables[row, column]);
        }
      }
    }

    /// <summary>
    /// Works like FillPrefixedCells, but with its own prefix and with the column range ending at
    /// fyr - 1 - fyn.
    /// </summary>
    private void FillNestedCells(CellStyle4 first, CellStyle4 second, CellStyle4 third)
    {
      if (context.gbe().aqsf() <= 1)
      {
        return;
      }
      int start = context.fyq - context.fyl;
      for (int row = start; row < rowCount; row++)
      {
        string text = (string)rowLabels[row - start];
        if (text == null)
        {
          continue;
        }
        if (!text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ìˍᅽ鰹莻뚽᱿烁ຂ", 18)))
        {
          continue;
        }
        int index = int.Parse(text.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ìˍᅽ鰹莻뚽᱿烁ຂ", 18).Length));
        CellStyle4[] styles = new CellStyle4[3] { first, second, third };
        object[] slot = PickCellSlot(index, styles);
        CellStyle4 style = (CellStyle4)slot[0];
        int kind = (int)slot[1];
        if (style == null)
        {
          continue;
        }
        int firstColumn = CountCellsUpTo(index - 1);
        // For example, fyr = 8 and fyn = 3 make column 4 the last one styled.
        int lastColumn = context.fyr - 1 - context.fyn;
        for (int column = firstColumn; column <= lastColumn; column++)
        {
          CellFormat5 format = new CellFormat5();
          ApplyBorderEdges(format, column, firstColumn, lastColumn);
          format.tkt = true;
          format.tku = true;
          CellWriter3.hbh(context.fzy[row, column], style, format, kind, cellTables[row, column]);
        }
      }
    }

    /// <summary>
    /// Works like FillPrefixedCells, but the kind for each row is the int value of the GridSize
    /// that goes with the chosen style.
    /// </summary>
    private void FillSizedCells(CellStyle4 first, GridSize firstSize, CellStyle4 second, GridSize secondSize, CellStyle4 third, GridSize thirdSize)
    {
      if (context.gbe().aqsf() <= 1)
      {
        return;
      }
      int start = context.fyq - context.fyl;
      for (int row = start; row < rowCount; row++)
      {
        string text = (string)rowLabels[row - start];
        if (text == null)
        {
          continue;
        }
        if (!text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Éɇॉ畍鄏뺑쮓毕鞗즙", 14)))
        {
          continue;
        }
        int index = int.Parse(text.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Éɇॉ畍鄏뺑쮓毕鞗즙", 14).Length));
        CellStyle4[] styles = new CellStyle4[3] { first, second, third };
        // The sizes line up with the styles by position, so the style at each position is paired
        // with the size at the same position.
        int[] sizes = new int[3] { (int)firstSize, (int)secondSize, (int)thirdSize };
        object[] slot = PickSizedSlot(index, styles, sizes);
        CellStyle4 style = (CellStyle4)slot[0];
        int kind = (int)slot[1];
        if (style == null)
        {
          continue;
        }
        int firstColumn = CountCellsUpTo(index - 1);
        for (int column = firstColumn; column < columnCount; column++)
        {
          CellFormat5 format = new CellFormat5();
          ApplyBorderEdges(format, column, firstColumn, columnCount - 1);
          format.tkt = true;
          format.tku = true;
          CellWriter3.hbh(context.fzy[row, column], style, format, kind, cellTables[row, column]);
        }
      }
    }

    /// <summary>
    /// Picks from the styles the same way PickRangeSlot does, but returns the paired size as the
    /// kind: 1, 2 and 3 take positions 0, 1 and 2, even numbers above 3 take position 1, and odd
    /// numbers take position 2.
    /// </summary>
    private object[] PickSizedSlot(int index, CellStyle4[] styles, int[] sizes)
    {
      int parity = 0;
      CellStyle4 style = null;
      int kind = 0;
      if (index == 1)
      {
        style = styles[0];
        kind = sizes[0];
      }
      else if (index == 2)
      {
        style = styles[1];
        kind = sizes[1];
      }
      else if (index == 3)
      {
        style = styles[2];
        kind = sizes[2];
      }
      else if (index > 0)
      {
        parity = index % 2;
        if (parity == 0)
        {
          style = styles[1];
          kind = sizes[1];
        }
        else
        {
          style = styles[2];
          kind = sizes[2];
        }
      }
      return new object[2] { style, kind };
    }

    /// <summary>
    /// Uses the same selection scheme as PickRangeSlot, with kinds 19, 20 and 21; numbers above 3
    /// alternate between 20 for even and 21 for odd.
    /// </summary>
    private object[] PickCellSlot(int index, CellStyle4[] styles)
    {
      int parity = 0;
      CellStyle4 style = null;
      int kind = 0;
      if (index == 1)
      {
        style = styles[0];
        kind = 19;
      }
      else if (index == 2)
      {
        style = styles[1];
        kind = 20;
      }
      else if (index == 3)
      {
        style = styles[2];
        kind = 21;
      }
      else if (index > 0)
      {
        parity = index % 2;
        if (parity == 0)
        {
          style = styles[1];
          kind = 20;
        }
        else
        {
          style = styles[2];
          kind = 21;
        }
      }
      return new object[2] { style, kind };
    }
  }
