/*
 * Appends int[] pairs to result for one of two edges. When primary is set and workbook.gch()
 * holds, it adds pairs of the form {column, row} based on ColumnLeft. When primary is clear and
 * workbook.gcj() holds, it adds pairs {row, column} based on EndColumn. In the grouped layout for
 * that edge, AppendMatches splits source into three lists, and the Extras of one list become
 * offsets, giving one pair per offset per row. Each pass then fills either a range chosen by the
 * format or a single closing row.
 */
using System.Collections;

internal partial class SheetExporter
{
    /// <summary>
    /// result is only appended to, never cleared. A primary call where gch() is false adds nothing,
    /// because it falls through to the check on primary below.
    /// </summary>
    private void CollectSpans(ArrayList source, ArrayList result, CellFormat2 format, bool primary)
    {
        if (primary && workbook.gch())
        {
            bool leftGrouped = false;
            ArrayList leftOffsets = new ArrayList();
            // Only Horizontal mode groups this edge. The first list filled by AppendMatches
            // supplies the offsets; the other two lists are ignored here.
            if (mode == LayoutMode.Horizontal)
            {
                leftGrouped = true;
                ArrayList groupFormats = new ArrayList();
                ArrayList partialMatches = new ArrayList();
                ArrayList otherMatches = new ArrayList();
                AppendMatches(source, groupFormats, partialMatches, otherMatches);
                for (int g = 0; g < groupFormats.Count; g++)
                {
                    CellFormat groupFormat = (CellFormat)groupFormats[g];
                    for (int k = 0; k < groupFormat.Extras.Count; k++)
                    {
                        leftOffsets.Add((object)(int)groupFormat.Extras[k]);
                    }
                }
            }

            // When aook() is true, the format picks the rows itself; otherwise every row from
            // EndRow through BottomOffset - 1 is covered.
            if (format.aook())
            {
                // Any value other than 255 selects the inclusive range EndRow + aonz to EndRow +
                // aooa; an empty range adds nothing.
                if (format.aonz != 255)
                {
                    for (int row = workbook.EndRow + format.aonz; row <= workbook.EndRow + format.aooa; row++)
                    {
                        if (!leftGrouped)
                        {
                            result.Add(new int[] { workbook.ColumnLeft, row });
                        }
                        else
                        {
                            for (int k = 0; k < leftOffsets.Count; k++)
                            {
                                // The column is ColumnLeft - aqsv() + 1 + offset: with ColumnLeft
                                // 10, aqsv() 3 and offset 0 it is 8. If grouping found no Extras,
                                // no pairs are added.
                                result.Add(new int[] { workbook.ColumnLeft - workbook.DataRecords().aqsv() + 1 + (int)leftOffsets[k], row });
                            }
                        }
                    }
                    return;
                }

                // With aonz equal to 255, only the row BottomOffset - 1 is added.
                if (!leftGrouped)
                {
                    result.Add(new int[] { workbook.ColumnLeft, workbook.BottomOffset - 1 });
                    return;
                }
                for (int k = 0; k < leftOffsets.Count; k++)
                {
                    result.Add(new int[] { workbook.ColumnLeft - workbook.DataRecords().aqsv() + 1 + (int)leftOffsets[k], workbook.BottomOffset - 1 });
                }
                return;
            }

            // With EndRow 5 and BottomOffset 9, step runs from 0 to 3, covering rows 5 to 8.
            for (int step = 0; step <= workbook.BottomOffset - 1 - workbook.EndRow; step++)
            {
                if (!leftGrouped)
                {
                    result.Add(new int[] { workbook.ColumnLeft, workbook.EndRow + step });
                }
                else
                {
                    for (int k = 0; k < leftOffsets.Count; k++)
                    {
                        result.Add(new int[] { workbook.ColumnLeft - workbook.DataRecords().aqsv() + 1 + (int)leftOffsets[k], workbook.EndRow + step });
                    }
                }
            }
            return;
        }

        // The second edge is built only when primary is false and gcj() holds.
        if (primary || !workbook.gcj())
        {
            return;
        }

        bool rightGrouped = false;
        ArrayList rightOffsets = new ArrayList();
        // Here Vertical mode groups the edge, and the second list from AppendMatches supplies the
        // offsets.
        if (mode == LayoutMode.Vertical)
        {
            rightGrouped = true;
            ArrayList firstMatches = new ArrayList();
            ArrayList groupFormats = new ArrayList();
            ArrayList otherMatches = new ArrayList();
            AppendMatches(source, firstMatches, groupFormats, otherMatches);
            for (int g = 0; g < groupFormats.Count; g++)
            {
                CellFormat groupFormat = (CellFormat)groupFormats[g];
                for (int k = 0; k < groupFormat.Extras.Count; k++)
                {
                    rightOffsets.Add((object)(int)groupFormat.Extras[k]);
                }
            }
        }

        // The start moves down by one from StartRow unless Footers().aqsv() is zero.
        int firstRow = workbook.StartRow + 1;
        if (workbook.Footers().aqsv() == 0)
        {
            firstRow = workbook.StartRow;
        }

        if (format.aook())
        {
            if (format.aonx != 255)
            {
                // The inclusive range firstRow + aonx to firstRow + aony is used whenever aonx is
                // not 255.
                for (int row = firstRow + format.aonx; row <= firstRow + format.aony; row++)
                {
                    if (!rightGrouped)
                    {
                        result.Add(new int[] { row, workbook.EndColumn });
                    }
                    else
                    {
                        for (int k = 0; k < rightOffsets.Count; k++)
                        {
                            result.Add(new int[] { row, workbook.EndColumn - workbook.DataRecords().aqsv() + 1 + (int)rightOffsets[k] });
                        }
                    }
                }
                return;
            }

            if (!rightGrouped)
            {
                // The single row added is CaretRow - 1, matching the last row of the full range
                // below.
                result.Add(new int[] { workbook.CaretRow - 1, workbook.EndColumn });
                return;
            }
            for (int k = 0; k < rightOffsets.Count; k++)
            {
                result.Add(new int[] { workbook.CaretRow - 1, workbook.EndColumn - workbook.DataRecords().aqsv() + 1 + (int)rightOffsets[k] });
            }
            return;
        }

        // With StartRow 2, a nonzero footer count and CaretRow 6, rows 3 to 5 are added.
        for (int row = firstRow; row <= workbook.CaretRow - 1; row++)
        {
            if (!rightGrouped)
            {
                result.Add(new int[] { row, workbook.EndColumn });
            }
            else
            {
                for (int k = 0; k < rightOffsets.Count; k++)
                {
                    result.Add(new int[] { row, workbook.EndColumn - workbook.DataRecords().aqsv() + 1 + (int)rightOffsets[k] });
                }
            }
        }
    }
}
