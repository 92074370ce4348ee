/*
 * Decides whether a chart axis's category cells can be read as numeric or date serial numbers, and
 * builds the axis tick list from them. HasMatchingValues and ShouldFilter both use pac() to pick
 * one of two category lists from the series' model, then test the cells with ContainsKeyword and
 * MatchesCriteria. WriteRecords turns each category cell into an integer serial through
 * ConvertToInt, and falls back to 1-based indices when a visible cell fails. It then stores those
 * serials on the series' data points, sets the axis bounds and unit from the sorted serials, and
 * steps from minimum to maximum with ChartRenderer4.AddDateInterval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal partial class AxisTickCalculator
{
    /// <summary>
    /// Returns true only when the first cell passes the header test and every later cell not
    /// flagged by __n4b227777d4dd1fc61c6f884f holds a Boolean, Int32, Double or DateTime value. For
    /// example, a passing header followed by 5 and 3.2 gives true, while a header followed by "abc"
    /// gives false.
    /// </summary>
    private static bool HasMatchingValues(ChartSeries2 series)
    {
        // Any nonzero __n4e07408562bedb8b60ce05c1 setting decides the result outright, and only
        // the value 2 yields true.
        if (series.__n4e07408562bedb8b60ce05c1() != 0)
        {
            return series.__n4e07408562bedb8b60ce05c1() == (LabelPosition2)2;
        }

        ChartModel4 model = series.pab();
        ArrayList values = new ArrayList();
        ArrayList[] seriesLists;
        if (series.pac() != 0)
        {
            values = model.ahcs().arym();
            seriesLists = model.ahcs().aryp();
        }
        else
        {
            values = model.ahcs().aryk();
            seriesLists = model.ahcs().aryo();
        }

        // When the second list is non-null, the series is rejected before any cell is read.
        if (seriesLists != null)
        {
            return false;
        }
        if (values.Count <= 0)
        {
            return false;
        }

        CellValue3 first = (CellValue3)values[0];
        if (!first.__n4e07408562bedb8b60ce05c1() || !ContainsKeyword(first.__nd4735e3a265e16eee03f5971()))
        {
            return false;
        }

        bool valid = true;
        bool allHidden = true;
        // The loop starts at 1 because the first cell was already checked with the header test.
        for (int i = 1; i < values.Count; i++)
        {
            CellValue3 cell = (CellValue3)values[i];
            if (cell.__n4b227777d4dd1fc61c6f884f())
            {
                continue;
            }

            allHidden = false;
            object value = cell.__n5feceb66ffc86f38d952786c();
            if (value == null || value.Equals(""))
            {
                valid = false;
                break;
            }

            bool isNumeric = false;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isNumeric = true;
                    break;
            }
            if (!isNumeric)
            {
                valid = false;
                break;
            }
        }

        if (!valid)
        {
            return false;
        }
        // A header followed only by skipped cells, or by no cells at all, gives false.
        if (allHidden)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Lowercases the text, then checks fixed substrings in order. A hit on either of the first two
    /// returns true. Otherwise the third must be present and the fourth and fifth absent. Null text
    /// gives false.
    /// </summary>
    private static bool ContainsKeyword(string text)
    {
        if (text == null)
        {
            return false;
        }
        text = text.ToLower();
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) != -1)
        {
            return true;
        }
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) != -1)
        {
            return true;
        }
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) == -1)
        {
            return false;
        }
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) != -1)
        {
            return false;
        }
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) != -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false for position 1 or when the second list is non-null. Otherwise the result
    /// depends on MatchesCriteria.
    /// </summary>
    private static bool ShouldFilter(ChartSeries2 series)
    {
        if (series.__n4e07408562bedb8b60ce05c1() == (LabelPosition2)1)
        {
            return false;
        }

        ChartModel4 model = series.pab();
        ArrayList values;
        ArrayList[] seriesLists;
        if (series.pac() != 0)
        {
            values = model.ahcs().arym();
            seriesLists = model.ahcs().aryp();
        }
        else
        {
            values = model.ahcs().aryk();
            seriesLists = model.ahcs().aryo();
        }

        if (seriesLists != null)
        {
            return false;
        }

        bool matches = MatchesCriteria(values, series.__n4e07408562bedb8b60ce05c1());
        // With a nonzero position, an empty list also counts as a match, even though
        // MatchesCriteria returns false for it. With position 0, an empty list gives false.
        if (series.__n4e07408562bedb8b60ce05c1() != 0)
        {
            if (matches)
            {
                return true;
            }
            if (values.Count <= 0)
            {
                return true;
            }
            return false;
        }
        return matches;
    }

    /// <summary>
    /// Unlike HasMatchingValues, this scan starts at index 0, so the first cell's value is
    /// type-checked as well. Cells whose text equals the fixed string from b("", 7) are skipped
    /// like flagged cells.
    /// </summary>
    private static bool MatchesCriteria(ArrayList values, LabelPosition2 position)
    {
        if (values.Count <= 0)
        {
            return false;
        }

        CellValue3 first = (CellValue3)values[0];
        // Position 2 bypasses the header test on the first cell.
        if (!(first.__n4e07408562bedb8b60ce05c1() && ContainsKeyword(first.__nd4735e3a265e16eee03f5971())) && position != (LabelPosition2)2)
        {
            return false;
        }

        bool result = true;
        for (int i = 0; i < values.Count; i++)
        {
            CellValue3 cell = (CellValue3)values[i];
            if (cell.__n4b227777d4dd1fc61c6f884f())
            {
                continue;
            }

            object value = cell.__n5feceb66ffc86f38d952786c();
            if (value != null && value.ToString().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            {
                continue;
            }

            bool isEmpty = value == null || value.Equals("");
            if (isEmpty)
            {
                result = false;
                break;
            }

            bool isNumeric = false;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isNumeric = true;
                    break;
            }
            if (!isNumeric)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true for the six kinds 6 through 11, inclusive, and false for all others.
    /// </summary>
    private static bool IsNumericCode(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)6:
            case (TokenKind)7:
            case (TokenKind)8:
            case (TokenKind)9:
            case (TokenKind)10:
            case (TokenKind)11:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Fills series.ozh with the tick serials. Clearing happens just before the walk, so earlier
    /// steps can still read the old ticks.
    /// </summary>
    private static void WriteRecords(RenderContext2 context, ChartSeries2 series, Rectangle bounds, TokenKind kind, SeriesCollection seriesCollection, bool isVertical)
    {
        ChartModel4 model = series.pab();
        ArrayList tickValues = series.ozh;
        ArrayList categories = new ArrayList();
        if (series.pac() != 0)
        {
            categories = model.ahcs().arym();
        }
        else
        {
            categories = model.ahcs().aryk();
        }

        // largestCount caps the number of categories, and it is also the index count used when
        // falling back.
        int largestCount = GetLargestCount(seriesCollection.arys());
        bool useIndices = false;
        if (categories.Count == 0)
        {
            useIndices = true;
        }

        ArrayList serialNumbers = new ArrayList();
        if (categories.Count > 0)
        {
            if (largestCount < categories.Count)
            {
                categories.RemoveRange(largestCount, categories.Count - largestCount);
            }

            // The loop reads a shallow copy, so clearing categories inside it does not change the
            // list being walked.
            ArrayList snapshot = new ArrayList();
            snapshot = (ArrayList)categories.Clone();
            for (int i = 0; i < snapshot.Count; i++)
            {
                CellValue3 cell = (CellValue3)snapshot[i];
                int serial = ConvertToInt(cell.__n5feceb66ffc86f38d952786c(), series.pab().__n7a61b53701befdae0eeeffae());
                if (serial >= 0)
                {
                    serialNumbers.Add(serial);
                    continue;
                }
                // A negative serial, such as the -10000 ConvertToInt returns for null, is skipped
                // only for flagged cells. An unflagged cell discards all serials gathered so far
                // and switches to indices.
                if (!cell.__n4b227777d4dd1fc61c6f884f())
                {
                    useIndices = true;
                    serialNumbers.Clear();
                    categories.Clear();
                    break;
                }
            }
        }

        if (useIndices)
        {
            string label = "";
            if (series.__nd4735e3a265e16eee03f5971() == (AxisScale2)1)
            {
                label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            else if (series.__nd4735e3a265e16eee03f5971() == (AxisScale2)2)
            {
                label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            else
            {
                label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }

            // With largestCount 3, this creates cells valued 1, 2 and 3 and the serials [1, 2, 3],
            // all with the same label chosen from the scale.
            for (int index = 1; index <= largestCount; index++)
            {
                CellValue3 cell = new CellValue3(null, (object)index);
                cell.__n6b86b273ff34fce19d6b804e(false);
                cell.__n5feceb66ffc86f38d952786c(label);
                categories.Add(cell);
                serialNumbers.Add(index);
            }
        }

        // Every series in the collection gets the serial of category i written onto its point i,
        // and points that oxl returns as null are left out.
        for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
        {
            ChartModel3 seriesModel = seriesCollection.aryl(seriesIndex);
            for (int pointIndex = 0; pointIndex < categories.Count; pointIndex++)
            {
                DataPoint3 point = seriesModel.mvy().oxl(pointIndex);
                if (point != null)
                {
                    CellValue3 cell = (CellValue3)categories[pointIndex];
                    int serial = ConvertToInt(cell.__n5feceb66ffc86f38d952786c(), series.pab().__n7a61b53701befdae0eeeffae());
                    point.__n6b86b273ff34fce19d6b804e((double)serial);
                }
            }
        }

        // The bounds below read the first and last entries of this sorted copy. serialNumbers
        // keeps its original category order.
        ArrayList sorted = new ArrayList();
        sorted.AddRange(serialNumbers);
        sorted.Sort();
        // Each of the three flags allows one automatic value, the maximum, the minimum or the
        // unit, to be replaced from the data.
        if (series.__n59e19706d51d39f66711c265())
        {
            series.__n4e07408562bedb8b60ce05c1((double)ChartRenderer4.TruncateDatePart(series.__nd4735e3a265e16eee03f5971(), (int)sorted[sorted.Count - 1], model.__n7a61b53701befdae0eeeffae()));
        }
        if (series.__n670671cd97404156226e5079())
        {
            series.__nef2d127de37b942baad06145((double)ChartRenderer4.TruncateDatePart(series.__nd4735e3a265e16eee03f5971(), (int)sorted[0], model.__n7a61b53701befdae0eeeffae()));
        }
        if (series.__n4a44dc15364204a80fe80e90())
        {
            AxisScale2 unit = GetDateUnit(sorted, model.__n7a61b53701befdae0eeeffae());
            series.__n6b86b273ff34fce19d6b804e(unit);
        }

        // hlt runs after the bounds and unit are set, and before the minimum and maximum are read
        // back for the tick walk.
        hlt(context, series, bounds, kind, isVertical, useIndices);
        int minimum = (int)series.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)series.__nb17ef6d19c7a5b1ee83b907c();
        int current = minimum;
        // The minimum is always added, even when it is already past the maximum.
        tickValues.Clear();
        tickValues.Add(minimum);
        current = ChartRenderer4.AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), current, model.__n7a61b53701befdae0eeeffae());
        // The walk adds each stepped value while it is at most the maximum. For example, if
        // AddDateInterval returned current plus 7, then min 10 and max 30 would give 10, 17 and
        // 24, and 31 would stop the loop.
        while (maximum - current >= 0)
        {
            tickValues.Add(current);
            current = ChartRenderer4.AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), current, model.__n7a61b53701befdae0eeeffae());
        }
    }

    /// <summary>
    /// Expects ascending serials. The result is the finest gap found: unit 1 if any gap is under 28
    /// days, otherwise unit 2 if any gap is under one year, otherwise unit 3. Fewer than two values
    /// give 3.
    /// </summary>
    private static AxisScale2 GetDateUnit(IList values, bool isDate1904)
    {
        AxisScale2 unit = (AxisScale2)3;
        int days = 28;
        for (int i = 0; i < values.Count - 1; i++)
        {
            DateTime current = ChartRenderer4.ToDateTime((double)((int)values[i]), isDate1904);
            DateTime next = ChartRenderer4.ToDateTime((double)((int)values[i + 1]), isDate1904);
            // Once the unit is 1 it stays 1, because the second branch applies only while the unit
            // is 3. A gap of exactly 28 days does not count as under 28. For example, dates one
            // month apart in January and March give 2.
            if (current.AddDays((double)days) > next)
            {
                unit = (AxisScale2)1;
            }
            else if (current.AddYears(1) > next && unit == (AxisScale2)3)
            {
                unit = (AxisScale2)2;
            }
        }
        return unit;
    }

    /// <summary>
    /// Returns an integer serial for a cell value, or -10000 for null. Callers treat any negative
    /// result as a failure.
    /// </summary>
    internal static int ConvertToInt(object value, bool isDate1904)
    {
        int fallback = -10000;
        if (value == null)
        {
            return fallback;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
            case TypeCode.Boolean:
            case TypeCode.Int32:
            case TypeCode.Double:
                // Convert.ToInt32 rounds a Double to the nearest even integer, so 2.5 becomes 2,
                // and true becomes 1. A Double outside the Int32 range throws OverflowException.
                return Convert.ToInt32(value);

            case TypeCode.DateTime:
                {
                    DateTime date = Convert.ToDateTime(value);
                    return ChartRenderer4.ToSerialNumber(date, isDate1904);
                }

            default:
                // Other types go to MathHelper.ayjm, which receives the same -10000 fallback.
                return MathHelper.ayjm(value, fallback);
        }
    }
}
