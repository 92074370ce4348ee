/*
 * Inspects an axis's category cells to decide how the axis should be treated, then turns those
 * cells into integer positions for chart points, axis bounds, base unit and ticks.
 * ShouldSkipBlankCells, HasMatchingValues and FillSeriesValues all pick their value list from the
 * layout by axis.oys(), and the first two refuse when group lists exist. They check that cells
 * hold only Boolean, Int32, Double or DateTime values, with the first cell's format tested by
 * ContainsKeyword. FillSeriesValues converts cells through ConvertToInt, falls back to 1-based
 * indexes when a conversion fails, and sorts the results to set bounds and unit before building
 * ticks after hkj.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ArrangeLayoutHelper {
    /// <summary>
    /// Returns true for a Time axis and false for any type other than Automatic or Time. For
    /// Automatic it returns true only when there are no groups, the first cell passes its flag and
    /// ContainsKeyword test, and at least one later unskipped cell exists, with every such cell
    /// holding a Boolean, Int32, Double or DateTime value.
    /// </summary>
    private static bool ShouldSkipBlankCells(AxisRange axis)
    {
        if (axis.__n4e07408562bedb8b60ce05c1() == Alignment3.Automatic)
        {
            LayoutContext layout = axis.oyr();
            ArrayList values = new ArrayList();
            ArrayList[] groups;
            // A non-zero oys() selects the arxb/arxe pair and zero selects arwz/arxd, the same
            // choice the other two axis methods make.
            if (axis.oys() != 0)
            {
                values = layout.ahbh().arxb();
                groups = layout.ahbh().arxe();
            }
            else
            {
                values = layout.ahbh().arwz();
                groups = layout.ahbh().arxd();
            }
            // Any group lists rule the check out entirely.
            if (groups != null)
                return false;
            if (values.Count <= 0)
                return false;
            CellValue2 first = (CellValue2)values[0];
            if (!first.__n4e07408562bedb8b60ce05c1())
                return false;
            if (!ContainsKeyword(first.__nd4735e3a265e16eee03f5971()))
                return false;
            bool allValid = true;
            bool allBlank = true;
            // Starts at 1 because the first cell is judged only by its flag and format above,
            // unlike MatchesCriteria, which also type-checks index 0.
            for (int i = 1; i < values.Count; i++)
            {
                CellValue2 cell = (CellValue2)values[i];
                // Flagged cells are skipped without clearing allBlank, so a list where every cell
                // after the first is flagged still returns false.
                if (cell.__n4b227777d4dd1fc61c6f884f())
                    continue;
                bool isEmpty = false;
                // A null value or an empty string counts as empty and fails the whole list.
                if (cell.__n5feceb66ffc86f38d952786c() == null)
                    isEmpty = true;
                else if (cell.__n5feceb66ffc86f38d952786c().Equals(""))
                    isEmpty = true;
                allBlank = false;
                if (isEmpty)
                {
                    allValid = false;
                    break;
                }
                bool isNumeric = false;
                // Only these four type codes pass; a Decimal, a Single or a string of digits
                // fails.
                TypeCode typeCode = Type.GetTypeCode(cell.__n5feceb66ffc86f38d952786c().GetType());
                if (typeCode == TypeCode.Boolean || typeCode == TypeCode.Int32 || typeCode == TypeCode.Double || typeCode == TypeCode.DateTime)
                    isNumeric = true;
                if (!isNumeric)
                {
                    allValid = false;
                    break;
                }
            }
            if (!allValid)
                return false;
            if (allBlank)
                return false;
            return true;
        }
        if (axis.__n4e07408562bedb8b60ce05c1() == Alignment3.Time)
            return true;
        return false;
    }

    /// <summary>
    /// Lowers the format and runs five substring tests in order. A hit on either of the first two
    /// returns true. Otherwise the third must be present and the fourth and fifth absent. A null
    /// format returns false.
    /// </summary>
    private static bool ContainsKeyword(string format)
    {
        if (format == null)
            return false;
        format = format.ToLower();
        if (format.IndexOf(RecordTableEnumerator.b("", 6)) != -1)
            return true;
        if (format.IndexOf(RecordTableEnumerator.b("", 6)) != -1)
            return true;
        if (format.IndexOf(RecordTableEnumerator.b("", 6)) == -1)
            return false;
        if (format.IndexOf(RecordTableEnumerator.b("", 6)) != -1)
            return false;
        if (format.IndexOf(RecordTableEnumerator.b("", 6)) != -1)
            return false;
        return true;
    }

    /// <summary>
    /// Category axes and grouped data return false. For Automatic the result is MatchesCriteria
    /// alone. For other types a match returns true, and otherwise only an empty list does: a Time
    /// axis with no cells gets false from MatchesCriteria, then true here.
    /// </summary>
    private static bool HasMatchingValues(AxisRange axis)
    {
        if (axis.__n4e07408562bedb8b60ce05c1() == Alignment3.Category)
            return false;
        LayoutContext layout = axis.oyr();
        ArrayList values;
        ArrayList[] groups;
        if (axis.oys() != 0)
        {
            values = layout.ahbh().arxb();
            groups = layout.ahbh().arxe();
        }
        else
        {
            values = layout.ahbh().arwz();
            groups = layout.ahbh().arxd();
        }
        if (groups != null)
            return false;
        bool matches = MatchesCriteria(values, axis.__n4e07408562bedb8b60ce05c1());
        if (axis.__n4e07408562bedb8b60ce05c1() == Alignment3.Automatic)
            return matches;
        if (matches)
            return true;
        if (values.Count > 0)
            return false;
        return true;
    }

    /// <summary>
    /// Needs a non-empty list whose first cell passes its flag and ContainsKeyword test, a test
    /// waived for Time axes. Every cell from index 0 that is neither flagged nor equal by ToString
    /// to the special string must then hold a Boolean, Int32, Double or DateTime value. The first
    /// null or empty value ends the scan with false.
    /// </summary>
    private static bool MatchesCriteria(ArrayList values, Alignment3 axisType)
    {
        if (values.Count <= 0)
            return false;
        CellValue2 first = (CellValue2)values[0];
        bool isDateFormat = first.__n4e07408562bedb8b60ce05c1() && ContainsKeyword(first.__nd4735e3a265e16eee03f5971());
        if (!isDateFormat && axisType != Alignment3.Time)
            return false;
        bool allValid = true;
        for (int i = 0; i < values.Count; i++)
        {
            CellValue2 cell = (CellValue2)values[i];
            if (cell.__n4b227777d4dd1fc61c6f884f())
                continue;
            if (cell.__n5feceb66ffc86f38d952786c() != null && cell.__n5feceb66ffc86f38d952786c().ToString().Equals(RecordTableEnumerator.b("", 6)))
                continue;
            bool isEmpty = false;
            if (cell.__n5feceb66ffc86f38d952786c() == null)
                isEmpty = true;
            else if (cell.__n5feceb66ffc86f38d952786c().Equals(""))
                isEmpty = true;
            if (isEmpty)
            {
                allValid = false;
                break;
            }
            bool isNumeric = false;
            TypeCode typeCode = Type.GetTypeCode(cell.__n5feceb66ffc86f38d952786c().GetType());
            if (typeCode == TypeCode.Boolean || typeCode == TypeCode.Int32 || typeCode == TypeCode.Double || typeCode == TypeCode.DateTime)
                isNumeric = true;
            if (!isNumeric)
            {
                allValid = false;
                break;
            }
        }
        return allValid;
    }

    /// <summary>
    /// True only for the six line kinds, with or without markers and stacking.
    /// </summary>
    private static bool IsSupportedType(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Line:
            case TokenKind.LineStacked:
            case TokenKind.LineStacked100:
            case TokenKind.LineMarkers:
            case TokenKind.LineMarkersStacked:
            case TokenKind.LineMarkersStacked100:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Cells are cut to the GetMaxCount of the series data. If none remain, or an unflagged cell
    /// converts negative, they are replaced by placeholders numbered 1 to maxCount. Each existing
    /// series point at a cell index then takes that cell's converted value, and the sorted values
    /// drive the optional maximum, minimum and unit updates.
    /// </summary>
    private static void FillSeriesValues(RenderContext context, AxisRange axis, Rectangle bounds, TokenKind chartType, SeriesCollection series, bool flag)
    {
        LayoutContext layout = axis.oyr();
        ArrayList ticks = axis.oxx;
        ArrayList cells;
        if (axis.oys() != 0)
            cells = layout.ahbh().arxb();
        else
            cells = layout.ahbh().arwz();
        int maxCount = GetMaxCount(series.arxh());
        bool useIndexes = false;
        if (cells.Count == 0)
            useIndexes = true;
        ArrayList dateValues = new ArrayList();
        if (cells.Count > 0)
        {
            // Drops cells past maxCount: 12 cells with maxCount 10 lose the last 2.
            if (maxCount < cells.Count)
                cells.RemoveRange(maxCount, cells.Count - maxCount);
            // Iterates over a clone because cells may be cleared inside the loop.
            ArrayList snapshot = (ArrayList)cells.Clone();
            for (int i = 0; i < snapshot.Count; i++)
            {
                CellValue2 cell = (CellValue2)snapshot[i];
                int dateValue = ConvertToInt(cell.__n5feceb66ffc86f38d952786c(), axis.oyr().__n7a61b53701befdae0eeeffae());
                // ConvertToInt gives -10000 for null, so a null value on an unflagged cell also
                // forces index mode; a flagged cell is left out of dateValues but stays in cells.
                if (dateValue < 0)
                {
                    if (cell.__n4b227777d4dd1fc61c6f884f())
                        continue;
                    useIndexes = true;
                    dateValues.Clear();
                    cells.Clear();
                    break;
                }
                dateValues.Add(dateValue);
            }
        }
        if (useIndexes)
        {
            string format;
            if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Days)
                format = RecordTableEnumerator.b("", 16);
            else if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
                format = RecordTableEnumerator.b("", 16);
            else
                format = RecordTableEnumerator.b("", 16);
            // With maxCount 4 the cells become four placeholders and dateValues holds 1, 2, 3, 4.
            for (int index = 1; index <= maxCount; index++)
            {
                CellValue2 placeholder = new CellValue2(null, index);
                placeholder.__n6b86b273ff34fce19d6b804e(false);
                placeholder.__n5feceb66ffc86f38d952786c(format);
                cells.Add(placeholder);
                dateValues.Add(index);
            }
        }
        for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
        {
            ChartData data = series.arxa(seriesIndex);
            for (int pointIndex = 0; pointIndex < cells.Count; pointIndex++)
            {
                DataPoint2 point = data.muo().owb(pointIndex);
                if (point == null)
                    continue;
                CellValue2 cell = (CellValue2)cells[pointIndex];
                // The value is recomputed from the cell, so a flagged cell that converted negative
                // above still writes that negative number to its point.
                int value = ConvertToInt(cell.__n5feceb66ffc86f38d952786c(), axis.oyr().__n7a61b53701befdae0eeeffae());
                point.__n6b86b273ff34fce19d6b804e((double)value);
            }
        }
        ArrayList sorted = new ArrayList();
        sorted.AddRange(dateValues);
        // Sorting lets the first and last entries serve as the smallest and largest values.
        sorted.Sort();
        // Each of these three flags separately lets the axis take its maximum, minimum or base
        // unit from the data.
        if (axis.__n59e19706d51d39f66711c265())
        {
            axis.__n4e07408562bedb8b60ce05c1((double)Arithmetic.ayix(axis.__nd4735e3a265e16eee03f5971(), (int)sorted[sorted.Count - 1], layout.__n7a61b53701befdae0eeeffae()));
        }
        if (axis.__n670671cd97404156226e5079())
        {
            axis.__nef2d127de37b942baad06145((double)Arithmetic.ayix(axis.__nd4735e3a265e16eee03f5971(), (int)sorted[0], layout.__n7a61b53701befdae0eeeffae()));
        }
        if (axis.__n4a44dc15364204a80fe80e90())
        {
            ScaleInfo unit = ResolveDateGroupUnit(sorted, layout.__n7a61b53701befdae0eeeffae());
            axis.__n6b86b273ff34fce19d6b804e(unit);
        }
        // hkj runs before the minimum, maximum and step are read, so the ticks use the values the
        // axis holds after that call.
        hkj(context, axis, bounds, chartType, flag, useIndexes);
        int minimum = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int current = minimum;
        ticks.Clear();
        ticks.Add(minimum);
        current = Arithmetic.ayix(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), current, layout.__n7a61b53701befdae0eeeffae());
        // Adds stepped values while they do not pass maximum. If each step added 7, with minimum
        // 10 and maximum 30, the ticks would be 10, 17 and 24, and the loop would stop at 31.
        while (maximum - current >= 0)
        {
            ticks.Add(current);
            current = Arithmetic.ayix(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), current, layout.__n7a61b53701befdae0eeeffae());
        }
    }

    /// <summary>
    /// Walks adjacent pairs of an ascending list, converting each integer back to a DateTime. A gap
    /// under 28 days picks Days, which later pairs cannot undo. A gap under one year turns Years
    /// into Months. Gaps of 60 then 17 days give Months, then Days. Fewer than two values leave
    /// Years.
    /// </summary>
    private static ScaleInfo ResolveDateGroupUnit(IList values, bool use1904)
    {
        ScaleInfo unit = ScaleInfo.Years;
        int days = 28;
        for (int i = 0; i < values.Count - 1; i++)
        {
            DateTime current = Arithmetic.ayix((double)(int)values[i], use1904);
            DateTime next = Arithmetic.ayix((double)(int)values[i + 1], use1904);
            if (current.AddDays(days) > next)
            {
                unit = ScaleInfo.Days;
            }
            else if (current.AddYears(1) > next)
            {
                if (unit == ScaleInfo.Years)
                    unit = ScaleInfo.Months;
            }
        }
        return unit;
    }

    /// <summary>
    /// Null returns -10000, which FillSeriesValues rejects through its negative check. Boolean,
    /// Int32 and Double go through Convert.ToInt32, so true becomes 1, 2.5 rounds to 2 and an
    /// out-of-range Double throws OverflowException. DateTime goes through Arithmetic.ayix with the
    /// flag. Decimal, String and all other types go to MathHelper.ayhz with -10000 as its second
    /// argument.
    /// </summary>
    internal static int ConvertToInt(object value, bool use1904)
    {
        int invalid = -10000;
        if (value == null)
            return invalid;
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
            case TypeCode.Int32:
            case TypeCode.Double:
                return Convert.ToInt32(value);
            case TypeCode.DateTime:
                {
                    DateTime date = Convert.ToDateTime(value);
                    return Arithmetic.ayix(date, use1904);
                }
            case TypeCode.Decimal:
            case TypeCode.String:
                return MathHelper.ayhz(value, invalid);
        }
        return MathHelper.ayhz(value, invalid);
    }
}
