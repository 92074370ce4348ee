/// <summary>
/// Computes conditional aggregates: for each position shared by a sum source and several criteria
/// sources, every criterion is tested, and matching positions are summed, averaged (mode 1) or
/// counted (mode 2). Each source may be a jagged object grid, a RangeReference into a worksheet, or
/// a single scalar that stands for every position. ReadCell gives a uniform way to read any source
/// by relative row and column. GetSize, GetCommonSize, GetMaxSize and ExtendBounds decide how many
/// rows and columns are scanned. EvaluateFormula returns one aggregate for a single set of
/// criteria. BuildValueGrid returns a grid with one aggregate per criteria cell.
/// </summary>
internal class GridHelper
{
    internal static object ReadCell(FormulaEvaluator4 evaluator, Workbook2 workbook, Cell4 cell, object source, int row, int column)
    {
        if (source is object[][])
        {
            object[][] grid = (object[][])source;
            object value = null;
            // A null row in a jagged grid reads as an empty cell (null) instead of throwing.
            if (grid[row] != null)
            {
                value = grid[row][column];
            }
            // Unresolved cells are evaluated once and written back into the grid, so repeated
            // scans of the same position reuse the value.
            if (value is Cell4)
            {
                value = evaluator.ResolveCellValue((Cell4)value);
                grid[row][column] = value;
            }
            return value;
        }
        if (source is RangeReference)
        {
            RangeReference range = (RangeReference)source;
            // Row and column are relative to the range's top-left corner (aeeq, aees); for
            // example, row 2 in a range starting at sheet row 10 reads sheet row 12.
            int sheetRow = range.bbgc.aeeq + row;
            int sheetColumn = range.bbgc.aees + column;
            RecordTable3 table = workbook.tdj(range.bbga).loi();
            Cell4 target = table.agqt(sheetRow, sheetColumn);
            // A position with no stored cell reads as null, the same as an empty grid slot.
            if (target != null)
            {
                return evaluator.ResolveCellValue(target);
            }
            return null;
        }
        // Any other source is a scalar and gives the same value at every position.
        return source;
    }

    internal static object TryResolveAll(FormulaEvaluator4 evaluator, Workbook2 workbook, Cell4 cell, int row, int column, object[] ranges, string[] criteria, object[] values)
    {
        // Criteria are combined with AND: the first false result stops the loop. With no ranges
        // the result is true.
        for (int index = 0; index < ranges.Length; index++)
        {
            object value = ReadCell(evaluator, workbook, cell, ranges[index], row, column);
            object result = CellValueComparer.CompareValues(value, values[index], criteria[index], workbook.tdi().afok().zqz());
            // An error from any comparison is returned at once, ahead of later criteria, so the
            // caller can tell it apart from a plain mismatch.
            if (result is ErrorValue)
            {
                return result;
            }
            if (result is bool && !(bool)result)
            {
                return false;
            }
        }
        return true;
    }

    internal static int[] GetSize(object source)
    {
        int[] size = new int[2]
        {
            1,
            1
        };
        // Scalars and null count as 1x1. For a range the bounds are inclusive, so rows 3 to 7 give
        // 5 rows.
        if (source is object[][])
        {
            object[][] grid = (object[][])source;
            size[0] = grid.Length;
            size[1] = grid[0].Length;
        }
        else
        {
            if (source is RangeReference)
            {
                RangeReference range = (RangeReference)source;
                size[0] = range.bbgc.aeer - range.bbgc.aeeq + 1;
                size[1] = range.bbgc.aeet - range.bbgc.aees + 1;
            }
        }
        return size;
    }

    internal static int[] GetCommonSize(object source, object[] ranges)
    {
        int[] size = GetSize(source);
        for (int i = 0; i < ranges.Length; i++)
        {
            int[] other = GetSize(ranges[i]);
            // A mismatch in either dimension makes the shapes incompatible, and the caller treats
            // null as "nothing to aggregate".
            if (size[0] != other[0])
            {
                return null;
            }
            if (size[1] != other[1])
            {
                return null;
            }
        }
        return size;
    }

    internal static int[] GetMaxSize(object source, object[] ranges)
    {
        int[] size = GetSize(source);
        for (int i = 0; i < ranges.Length; i++)
        {
            int[] other = GetSize(ranges[i]);
            // Each dimension is reduced to the smallest seen, so a 5x2 sum source with a 3x4
            // criteria range scans 3x2.
            if (size[0] > other[0])
            {
                size[0] = other[0];
            }
            if (size[1] > other[1])
            {
                size[1] = other[1];
            }
        }
        return size;
    }

    internal static RangeReference ExtendBounds(RangeReference range, object[] ranges)
    {
        int[] size = GetSize(range);
        // Only a single-cell sum range is stretched. Larger ranges keep their own shape.
        if (size[0] != 1 || size[1] != 1)
        {
            return range;
        }
        for (int i = 0; i < ranges.Length; i++)
        {
            int[] other = GetSize(ranges[i]);
            // The first criteria range sets the starting size, not the sum range's 1x1, so the
            // smaller-wins rule below applies only among criteria ranges.
            if (i == 0)
            {
                size = other;
            }
            else
            {
                if (size[0] > other[0])
                {
                    size[0] = other[0];
                }
                if (size[1] > other[1])
                {
                    size[1] = other[1];
                }
            }
        }
        if (size[0] != 1 || size[1] != 1)
        {
            // The range is changed in place and only its last row moves. For example, a single
            // cell at row 4 with a 5x1 criteria range gets aeer = 8.
            range.bbgc.aeer = range.bbgc.aeer + size[0] - 1;
        }
        return range;
    }

    internal static object EvaluateFormula(FormulaEvaluator4 evaluator, Workbook2 workbook, Cell4 cell, object sumRange, object[] ranges, string[] criteria, object[] values, int mode, bool sameSize)
    {
        if (sumRange != null && sumRange is RangeReference)
        {
            RangeReference range = (RangeReference)sumRange;
            // Bounds must be extended while the source is still a RangeReference, before it is
            // replaced by the value taken from xgu.
            range = ExtendBounds(range, ranges);
            sumRange = evaluator.xgu(range, true, true, true, false).aayw;
        }
        for (int index = 0; index < ranges.Length; index++)
        {
            object item = ranges[index];
            if (item != null && item is RangeReference)
            {
                RangeReference itemRange = (RangeReference)item;
                // The caller's ranges array is overwritten in place with the converted sources.
                ranges[index] = evaluator.xgu(itemRange, true, true, true, false).aayw;
            }
        }
        int count = 0;
        double sum = 0.0;
        object matched = null;
        object value = null;
        int[] size = null;
        if (!sameSize)
        {
            size = GetMaxSize(sumRange, ranges);
        }
        else
        {
            size = GetCommonSize(sumRange, ranges);
            if (size == null)
            {
                // With sameSize set, mismatched shapes give 0 instead of scanning a partial area.
                return 0;
            }
        }
        for (int row = 0; row < size[0]; row++)
        {
            for (int column = 0; column < size[1]; column++)
            {
                matched = TryResolveAll(evaluator, workbook, cell, row, column, ranges, criteria, values);
                if (!(matched is bool) || !(bool)matched)
                {
                    continue;
                }
                // Counting needs only the criteria, so the sum source is never read in this mode.
                if (mode == 2)
                {
                    count++;
                    continue;
                }
                value = ReadCell(evaluator, workbook, cell, sumRange, row, column);
                if (value is ErrorValue)
                {
                    return value;
                }
                if (value == null)
                {
                    // Empty cells are skipped and do not count toward an average.
                    continue;
                }
                value = ValueConverter.amjs(value, workbook.tdi().afok().zqz());
                // Only values that amjs converts to double are added and counted. Others are
                // ignored. For example, matched cells 2, 4 and a text cell average to 3.
                if (value is double)
                {
                    count++;
                    sum += (double)value;
                }
            }
        }
        if (mode == 1)
        {
            if (count != 0)
            {
                return (double)(sum / count);
            }
            // An average with no numeric matches returns error value 0 instead of dividing by
            // zero.
            return (ErrorValue)0;
        }
        if (mode == 2)
        {
            return (double)count;
        }
        return sum;
    }

    internal static object BuildValueGrid(FormulaEvaluator4 evaluator, Workbook2 workbook, Cell4 cell, object sumRange, object[] ranges, string[][] criteria, object[][] values, int mode)
    {
        // Unlike EvaluateFormula, sources are not converted or extended here and no equal-size
        // check is made. The smallest shape is always scanned.
        int[] size = GetMaxSize(sumRange, ranges);
        object[][] result = new object[criteria.Length][];
        for (int i = 0; i < criteria.Length; i++)
        {
            result[i] = new object[criteria[i].Length];
            for (int j = 0; j < criteria[i].Length; j++)
            {
                int count = 0;
                double sum = 0.0;
                object matched = null;
                object value = null;
                // Each criteria cell is tested alone, with its matching value, as a one-element
                // criteria set.
                string[] singleCriteria = new string[1];
                singleCriteria[0] = criteria[i][j];
                object[] singleValues = new object[1];
                singleValues[0] = values[i][j];
                for (int row = 0; row < size[0]; row++)
                {
                    for (int column = 0; column < size[1]; column++)
                    {
                        matched = TryResolveAll(evaluator, workbook, cell, row, column, ranges, singleCriteria, singleValues);
                        if (!(matched is bool) || !(bool)matched)
                        {
                            continue;
                        }
                        if (mode == 2)
                        {
                            count++;
                            continue;
                        }
                        value = ReadCell(evaluator, workbook, cell, sumRange, row, column);
                        if (value is ErrorValue)
                        {
                            // An error in the sum source ends the whole call and returns that
                            // error instead of the result grid.
                            return value;
                        }
                        // Null values are not skipped before conversion here; they count only if
                        // amjs turns them into a double.
                        value = ValueConverter.amjs(value, workbook.tdi().afok().zqz());
                        if (value is double)
                        {
                            count++;
                            sum += (double)value;
                        }
                    }
                }
                if (mode == 1)
                {
                    if (count != 0)
                    {
                        result[i][j] = (double)(sum / count);
                    }
                    else
                    {
                        result[i][j] = (ErrorValue)0;
                    }
                }
                else if (mode == 2)
                {
                    result[i][j] = (double)count;
                }
                else
                {
                    result[i][j] = sum;
                }
            }
        }
        return result;
    }
}
