/*
 * Builds a list of two-element int arrays whose values come from the workbook's bounds, such as
 * StartRow, EndRow, CaretRow, BottomOffset, ColumnLeft and EndColumn, as selected by a
 * CellFormat2. BuildRanges picks a branch by format.aooj(). The values 6, 5, 4 and 3 build pairs
 * directly and return. Any other value falls through to the aooh and aoog flag tests, which pass
 * format.aonw and the same list to BuildSegments, BuildRoutes, CollectRanges or CollectSpans to
 * append to. CollectRanges sorts items with AppendMatches, then uses the mode field to decide
 * whether Extras offsets shift the first value, the second, or neither.
 */
using System;
using System.Collections;

internal partial class SheetExporter
{
   /// <summary>
   /// Returns a new list on each call. The aooj() tests run in the order 6, 5, 4, 3 and each
   /// matched branch returns early, so the flag section below only runs for other values.
   /// </summary>
   private ArrayList BuildRanges(CellFormat2 format)
   {
      ArrayList ranges = new ArrayList();
      if (format.aooj() == 6)
      {
         if (!format.aook())
         {
            // The start is BottomOffset shifted by Headers().aqsv(). With BottomOffset 2, aqsv() 1
            // and EndColumn 5 this adds {StartRow,3}, {StartRow,4} and {StartRow,5}. If the start
            // passes EndColumn, nothing is added.
            for (int column = workbook.BottomOffset + workbook.Headers().aqsv(); column <= workbook.EndColumn; column++)
            {
               ranges.Add(new int[] { workbook.StartRow, column });
            }
         }
         else if (format.aonz == 255)
         {
            // When aonz is 255 the aonz..aooa span is ignored and only this single pair is added.
            ranges.Add(new int[] { workbook.StartRow, workbook.EndColumn });
         }
         else
         {
            // Offsets from aonz through aooa inclusive are added to the same base as the loop
            // above, so base 3 with aonz 0 and aooa 1 gives 3 and 4. If aonz exceeds aooa, nothing
            // is added.
            for (int offset = format.aonz; offset <= format.aooa; offset++)
            {
               ranges.Add(new int[] { workbook.StartRow, workbook.BottomOffset + workbook.Headers().aqsv() + offset });
            }
         }
         return ranges;
      }

      if (format.aooj() == 5)
      {
         // Only aooi() values 1, 2 and 4 add a pair; any other value returns an empty list.
         switch (format.aooi())
         {
            case 1:
               // The pair is added only while EndRow + aons stays below BottomOffset. EndRow 4,
               // aons 2 and BottomOffset 7 add {CaretRow-1, 6}, but aons 3 adds nothing.
               if (workbook.EndRow + format.aons < workbook.BottomOffset)
               {
                  ranges.Add(new int[] { workbook.CaretRow - 1, workbook.EndRow + format.aons });
               }
               break;
            case 2:
               ranges.Add(new int[] { workbook.StartRow, workbook.BottomOffset + format.aons });
               break;
            case 4:
               // Steps back one plus Margins().aqsv() from StartRow, then adds aons: StartRow 5,
               // aqsv() 2 and aons 1 give 3.
               ranges.Add(new int[] { workbook.StartRow - 1 - workbook.Margins().aqsv() + format.aons, workbook.EndRow });
               break;
         }
         return ranges;
      }

      if (format.aooj() == 4)
      {
         if (!format.aook())
         {
            // Without aook(), every pair in the block StartRow..CaretRow-2 by
            // EndRow..BottomOffset-1 is added, row by row.
            for (int row = workbook.StartRow; row <= workbook.CaretRow - 2; row++)
            {
               for (int column = workbook.EndRow; column <= workbook.BottomOffset - 1; column++)
               {
                  ranges.Add(new int[] { row, column });
               }
            }
            return ranges;
         }

         // With aook(), the two lists are filled independently and then crossed, so the output
         // holds rows.Count times columns.Count pairs.
         ArrayList columns = new ArrayList();
         ArrayList rows = new ArrayList();
         if (format.aonz == 255)
         {
            columns.Add(workbook.BottomOffset - 1);
         }
         else
         {
            for (int index = format.aonz; index <= format.aooa; index++)
            {
               columns.Add(workbook.EndRow + index);
            }
         }
         // As with aonz above, 255 in aonx replaces the aonx..aony span with the single value
         // CaretRow-2.
         if (format.aonx == 255)
         {
            rows.Add(workbook.CaretRow - 2);
         }
         else
         {
            for (int index = format.aonx; index <= format.aony; index++)
            {
               rows.Add(workbook.StartRow + index);
            }
         }
         // Rows form the outer loop, so rows {r1,r2} and columns {c1,c2} give (r1,c1), (r1,c2),
         // (r2,c1), (r2,c2).
         for (int i = 0; i < rows.Count; i++)
         {
            for (int j = 0; j < columns.Count; j++)
            {
               ranges.Add(new int[] { (int)rows[i], (int)columns[j] });
            }
         }
         return ranges;
      }

      if (format.aooj() == 3)
      {
         // The band above StartRow is added only when Margins().aqsv() is positive. With StartRow
         // 6 and aqsv() 2 it covers 3 and 4, each paired with EndRow and EndRow+1, before the main
         // block.
         if (workbook.Margins().aqsv() > 0)
         {
            for (int row = workbook.StartRow - 1 - workbook.Margins().aqsv(); row < workbook.StartRow - 1; row++)
            {
               for (int column = workbook.EndRow; column <= workbook.EndRow + 1; column++)
               {
                  ranges.Add(new int[] { row, column });
               }
            }
         }
         for (int row = workbook.StartRow; row <= workbook.ColumnLeft; row++)
         {
            for (int column = workbook.EndRow; column <= workbook.EndColumn; column++)
            {
               ranges.Add(new int[] { row, column });
            }
         }
         return ranges;
      }

      // For any other aooj() value, aooh and aoog choose which helpers append to ranges.
      if (!format.aooh() && !format.aoog())
      {
         if (format.aooc())
         {
            BuildSegments(format.aonw, ranges, format.aoob);
         }
         else if (format.aooe())
         {
            BuildRoutes(format.aonw, ranges, format);
         }
         else
         {
            // When neither aooc nor aooe is set, BuildRoutes runs first, so its entries come
            // before BuildSegments' entries.
            BuildRoutes(format.aonw, ranges, format);
            BuildSegments(format.aonw, ranges, format.aoob);
         }
      }
      else if (format.aoog() && format.aooh())
      {
         CollectRanges(format.aonw, ranges, format, true, true);
      }
      else if (format.aoog())
      {
         if (format.aooc())
         {
            CollectRanges(format.aonw, ranges, format, true, false);
         }
         else if (format.aooe())
         {
            CollectSpans(format.aonw, ranges, format, true);
         }
         else
         {
            // With aoog alone and neither aooc nor aooe set, one pair per column from EndRow to
            // EndColumn is added at ColumnLeft.
            for (int column = workbook.EndRow; column <= workbook.EndColumn; column++)
            {
               ranges.Add(new int[] { workbook.ColumnLeft, column });
            }
         }
      }
      else
      {
         if (format.aooc())
         {
            CollectRanges(format.aonw, ranges, format, false, true);
         }
         else if (format.aooe())
         {
            CollectSpans(format.aonw, ranges, format, false);
         }
         else
         {
            // The mirror of the aoog-only fallback: one pair per row from StartRow to ColumnLeft
            // at EndColumn.
            for (int row = workbook.StartRow; row <= workbook.ColumnLeft; row++)
            {
               ranges.Add(new int[] { row, workbook.EndColumn });
            }
         }
      }
      return ranges;
   }

   /// <summary>
   /// Appends to result instead of returning a list. It adds nothing when the gch() or gcj() check
   /// for the requested flags fails, or when both flags are false.
   /// </summary>
   private void CollectRanges(ArrayList items, ArrayList result, CellFormat2 format, bool includeRows, bool includeColumns)
   {
      if (includeRows && includeColumns)
      {
         if (!workbook.gch() || !workbook.gcj())
         {
            return;
         }
         ArrayList rowFormats = new ArrayList();
         ArrayList columnFormats = new ArrayList();
         ArrayList others = new ArrayList();
         // AppendMatches fills the three lists from items; rowFormats or columnFormats is read
         // below depending on mode.
         AppendMatches(items, rowFormats, columnFormats, others);
         ArrayList offsets = new ArrayList();
         if (mode == LayoutMode.Rows)
         {
            for (int i = 0; i < rowFormats.Count; i++)
            {
               CellFormat cellFormat = (CellFormat)rowFormats[i];
               for (int j = 0; j < cellFormat.Extras.Count; j++)
               {
                  // Each Extras element is unboxed to int, so a non-int entry throws
                  // InvalidCastException.
                  offsets.Add((int)cellFormat.Extras[j]);
               }
            }
            for (int i = 0; i < offsets.Count; i++)
            {
               // ColumnLeft 10, DataRecords().aqsv() 3 and offset 0 give 8; offset 2 gives 10.
               result.Add(new int[] { workbook.ColumnLeft - workbook.DataRecords().aqsv() + 1 + (int)offsets[i], workbook.EndColumn });
            }
         }
         else if (mode == LayoutMode.Columns)
         {
            for (int i = 0; i < columnFormats.Count; i++)
            {
               CellFormat cellFormat = (CellFormat)columnFormats[i];
               for (int j = 0; j < cellFormat.Extras.Count; j++)
               {
                  offsets.Add((int)cellFormat.Extras[j]);
               }
            }
            for (int i = 0; i < offsets.Count; i++)
            {
               result.Add(new int[] { workbook.ColumnLeft, workbook.EndColumn - workbook.DataRecords().aqsv() + 1 + (int)offsets[i] });
            }
         }
         else
         {
            // Any other mode adds the single pair {ColumnLeft, EndColumn}.
            result.Add(new int[] { workbook.ColumnLeft, workbook.EndColumn });
         }
         return;
      }

      if (includeRows)
      {
         if (!workbook.gch())
         {
            return;
         }
         ArrayList rowFormats = new ArrayList();
         ArrayList columnFormats = new ArrayList();
         ArrayList others = new ArrayList();
         if (items.Count == 0)
         {
            // An empty items list adds the whole block CaretRow..ColumnLeft by
            // BottomOffset..EndColumn and skips AppendMatches.
            for (int row = workbook.CaretRow; row <= workbook.ColumnLeft; row++)
            {
               for (int column = workbook.BottomOffset; column <= workbook.EndColumn; column++)
               {
                  result.Add(new int[] { row, column });
               }
            }
            return;
         }
         AppendMatches(items, rowFormats, columnFormats, others);
         // Without column formats nothing is added, even in Rows mode.
         if (columnFormats.Count == 0)
         {
            return;
         }
         // Record values returned here are offsets from BottomOffset in the pairs below.
         ArrayList records = CollectRecords(columnFormats, LayoutMode.Columns, format.aoob);
         if (mode == LayoutMode.Rows)
         {
            if (rowFormats.Count <= 0)
            {
               return;
            }
            ArrayList offsets = new ArrayList();
            for (int i = 0; i < rowFormats.Count; i++)
            {
               CellFormat cellFormat = (CellFormat)rowFormats[i];
               for (int j = 0; j < cellFormat.Extras.Count; j++)
               {
                  offsets.Add((int)cellFormat.Extras[j]);
               }
            }
            // Records form the outer loop, so each record is paired with every offset, giving
            // records.Count times offsets.Count pairs.
            for (int i = 0; i < records.Count; i++)
            {
               for (int j = 0; j < offsets.Count; j++)
               {
                  result.Add(new int[] { workbook.ColumnLeft - workbook.DataRecords().aqsv() + 1 + (int)offsets[j], workbook.BottomOffset + (int)records[i] });
               }
            }
         }
         else
         {
            for (int i = 0; i < records.Count; i++)
            {
               // Outside Rows mode, Extras are ignored and each record yields one pair at
               // ColumnLeft.
               result.Add(new int[] { workbook.ColumnLeft, workbook.BottomOffset + (int)records[i] });
            }
         }
         return;
      }

      if (!includeColumns || !workbook.gcj())
      {
         return;
      }
      ArrayList firstFormats = new ArrayList();
      ArrayList secondFormats = new ArrayList();
      ArrayList remaining = new ArrayList();
      // Here AppendMatches runs before the empty check, but an empty items list still produces the
      // same full block as the rows-only branch.
      AppendMatches(items, firstFormats, secondFormats, remaining);
      if (items.Count == 0)
      {
         for (int row = workbook.CaretRow; row <= workbook.ColumnLeft; row++)
         {
            for (int column = workbook.BottomOffset; column <= workbook.EndColumn; column++)
            {
               result.Add(new int[] { row, column });
            }
         }
         return;
      }
      if (firstFormats.Count == 0)
      {
         return;
      }
      // Mirrors the rows-only branch with roles swapped: firstFormats feed CollectRecords in Rows
      // mode, and record values offset CaretRow.
      ArrayList rowRecords = CollectRecords(firstFormats, LayoutMode.Rows, format.aoob);
      if (mode == LayoutMode.Columns)
      {
         if (secondFormats.Count <= 0)
         {
            return;
         }
         ArrayList offsets = new ArrayList();
         for (int i = 0; i < secondFormats.Count; i++)
         {
            CellFormat cellFormat = (CellFormat)secondFormats[i];
            for (int j = 0; j < cellFormat.Extras.Count; j++)
            {
               offsets.Add((int)cellFormat.Extras[j]);
            }
         }
         for (int i = 0; i < rowRecords.Count; i++)
         {
            for (int j = 0; j < offsets.Count; j++)
            {
               // CaretRow 2, record 1, EndColumn 9, DataRecords().aqsv() 4 and offset 0 give {3,
               // 6}.
               result.Add(new int[] { workbook.CaretRow + (int)rowRecords[i], workbook.EndColumn - workbook.DataRecords().aqsv() + 1 + (int)offsets[j] });
            }
         }
      }
      else
      {
         for (int i = 0; i < rowRecords.Count; i++)
         {
            result.Add(new int[] { workbook.CaretRow + (int)rowRecords[i], workbook.EndColumn });
         }
      }
   }
}
