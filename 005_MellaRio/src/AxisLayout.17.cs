/*
 * Fills a chart axis's label list and sets its scale from the series data and the worksheet's
 * category cells. FillCellValues picks a path. Kinds accepted by IsLineBreakCode, when the axis
 * has no overlay series, are laid out from numeric bounds. An overlay axis can be laid out from
 * its Note series alone. Time-type axes go to WriteRecords. Every other path builds 1-based
 * category labels and fixes the axis to minimum 1 and unit 1. ApplyTextWrap, IsNumericList and
 * ContainsMarker decide from the first category cell's number format and the cell value types
 * whether the category type becomes Time or Category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLayout
{
    internal static void FillCellValues(RenderContext context, AxisScale axis, ArrayList labels, Rectangle bounds, TokenKind kind, SeriesList seriesList, bool flag)
    {
        // The caller's list is reused, so it is emptied first and every path below appends from an
        // empty list.
        labels.Clear();
        Worksheet3 sheet = axis.GetSheet();
        // The MaxGroupSize result caps how many category cells become labels and later serves as
        // the axis maximum.
        int maxCount = MaxGroupSize(seriesList.GetValueLists());

        if (IsLineBreakCode(kind) && !axis.HasOverlaySeries)
        {
            double minimum;
            double maximum;
            TryGetBounds(seriesList.GetValueLists(), out minimum, out maximum, axis);
            // A Text kind whose overall bounds are both zero gets a major unit of 1.
            if (kind == TokenKind.Text && minimum == 0.0 && maximum == 0.0)
            {
                axis.SetMajorUnit(1.0);
            }
            // Each series is measured on its own. One whose bounds come back as 0 and 0 has its
            // cell values overwritten in place with 1, 2, 3…, so three such points become 1, 2 and
            // 3.
            for (int i = 0; i < seriesList.Count; i++)
            {
                DataSeries series = seriesList.GetItem(i);
                double seriesMinimum = 0.0;
                double seriesMaximum = 0.0;
                SeriesList single = new SeriesList(sheet);
                single.AddItem(series);
                TryGetBounds(single.GetValueLists(), out seriesMinimum, out seriesMaximum, axis);
                if (seriesMinimum == 0.0 && seriesMaximum == 0.0)
                {
                    CellList2 values = series.GetValues();
                    for (int j = 0; j < values.Count; j++)
                    {
                        values.ItemAt(j).SetValue((double)(j + 1));
                    }
                }
            }
            // Minimum and maximum are reset so the final TryGetBounds call below measures the
            // values after they were replaced.
            axis.ResetMinimum();
            axis.ResetMaximum();
            bool found = TryGetBounds(seriesList.GetValueLists(), out minimum, out maximum, axis);
            // The first series is passed along, so this path needs at least one series in the
            // list.
            LayoutAxisLabels(context, axis, maximum, minimum, found, labels, kind, bounds, true, seriesList.GetItem(0));
            return;
        }

        SeriesList overlaySeries = new SeriesList(sheet);
        SeriesList mainSeries = new SeriesList(sheet);
        double overlayMaximum = 0.0;
        if (axis.HasOverlaySeries)
        {
            foreach (DataSeries series in seriesList)
            {
                // Series of kind Note are routed to the overlay list and all others to the main
                // list.
                if (series.GetKind() != TokenKind.Note)
                {
                    mainSeries.AddItem(series);
                }
                else
                {
                    overlaySeries.AddItem(series);
                }
            }
            axis.ResetMinimum();
            axis.ResetMaximum();
            double overlayMinimum;
            bool overlayFound = TryGetBounds(overlaySeries.GetValueLists(), out overlayMinimum, out overlayMaximum, axis);
            // The overlay maximum is rounded up, for example 4.2 becomes 5, so the label loop
            // further down can count whole categories up to it.
            overlayMaximum = Math.Ceiling(overlayMaximum);
            // When the number format matches this lookup string, only the overlay series are laid
            // out and the main series are ignored.
            if (axis.GetNumberFormat() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 14))
            {
                LayoutAxisLabels(context, axis, overlayMaximum, overlayMinimum, overlayFound, labels, TokenKind.Note, bounds, true, overlaySeries.GetItem(0));
                return;
            }
        }
        else
        {
            // Without an overlay, mainSeries is the same list object as seriesList, not a copy.
            mainSeries = seriesList;
        }

        // This call may switch the category type to Time or Category, so it must run before the
        // Time check.
        ApplyTextWrap(axis);
        if (axis.GetCategoryType() == Alignment3.Time)
        {
            WriteRecords(context, axis, bounds, kind, mainSeries, flag);
            return;
        }

        ArrayList categories;
        // A non-zero axis group reads the secondary category data and zero reads the primary data.
        if ((int)axis.GetAxisGroup() != 0)
        {
            categories = sheet.GetCategoryData().GetSecondaryValues();
        }
        else
        {
            categories = sheet.GetCategoryData().GetPrimaryValues();
        }

        if (categories.Count > 0)
        {
            bool hasText = AllItemsAreStrings(categories);
            // Labels stop at maxCount, so five categories with maxCount 3 yield three labels.
            for (int i = 0; i < categories.Count && i < maxCount; i++)
            {
                CellValue4 cell = (CellValue4)categories[i];
                // A formatted cell is treated as an Excel serial number only when some category
                // value is a string. It is converted with the sheet's 1904 setting and then
                // formatted as text.
                if (cell.HasNumberFormat() && hasText)
                {
                    DateTime date = DrawingHelper.ConvertFromExcelSerial(Convert.ToDouble(cell.GetValue()), sheet.IsDate1904());
                    string text = TextFormatter.Format(sheet.GetFormatProvider(), date, cell.GetNumberFormat());
                    labels.Add(text);
                }
                else
                {
                    labels.Add(cell.GetValue());
                }
            }
            // Each point gets a 1-based category index matching its label position. This is why
            // the axis minimum is set to 1 below.
            for (int i = 0; i < mainSeries.Count; i++)
            {
                DataSeries series = mainSeries.GetItem(i);
                for (int j = 0; j < series.GetValues().Count; j++)
                {
                    series.GetValues().GetCell(j).SetCategoryIndex((double)(j + 1));
                }
            }
        }
        else if (kind == TokenKind.Cell)
        {
            // For Cell kind without categories, labels run from 1 to the point count of the first
            // main series, without the maxCount cap. Placeholder cells are also appended to
            // categories.
            for (int i = 1; i <= mainSeries.ItemAt(0).GetPoints().Count; i++)
            {
                labels.Add(Convert.ToDouble(i));
                categories.Add(new CellValue4(null, i));
            }
        }
        else
        {
            for (int i = 1; i <= maxCount; i++)
            {
                labels.Add(Convert.ToDouble(i));
                categories.Add(new CellValue4(null, i));
            }
            if (axis.HasOverlaySeries)
            {
                // Labels continue past maxCount up to the rounded overlay maximum, so maxCount 3
                // with overlayMaximum 5 gives labels 1 through 5.
                for (int i = maxCount + 1; i <= overlayMaximum; i++)
                {
                    labels.Add(Convert.ToDouble(i));
                    categories.Add(new CellValue4(null, i));
                }
            }
            for (int i = 0; i < mainSeries.Count; i++)
            {
                DataSeries series = mainSeries.GetItem(i);
                for (int j = 0; j < series.GetValues().Count; j++)
                {
                    series.GetValues().GetCell(j).SetCategoryIndex((double)(j + 1));
                }
            }
        }

        axis.SetMinimum(1.0);
        if (axis.HasOverlaySeries)
        {
            // The maximum is whichever is larger, matching the last label added above.
            axis.SetMaximum(maxCount > overlayMaximum ? maxCount : overlayMaximum);
        }
        else
        {
            axis.SetMaximum((double)maxCount);
        }
        axis.SetMajorUnit(1.0);
        // The minor unit is always half the major unit, which gives 0.5 here.
        axis.SetMinorUnit(axis.GetMajorUnit() / 2.0);
    }

    /// <summary>
    /// Returns true as soon as any item holds a string and false for an empty list. Every item's
    /// value must be non-null because GetType is called on it.
    /// </summary>
    private static bool AllItemsAreStrings(ArrayList items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            CellValue4 cell = (CellValue4)items[i];
            TypeCode typeCode = Type.GetTypeCode(cell.GetValue().GetType());
            if (typeCode == TypeCode.String)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Grouped or empty category data leaves the type unchanged. Otherwise an Automatic axis
    /// becomes Time when the values are numeric, and any other type becomes Category when they are
    /// not. For example, a Time axis with text categories turns into Category.
    /// </summary>
    private static void ApplyTextWrap(AxisScale axis)
    {
        Worksheet3 sheet = axis.GetSheet();
        ArrayList values;
        ArrayList[] groups;
        if ((int)axis.GetAxisGroup() != 0)
        {
            values = sheet.GetCategoryData().GetSecondaryValues();
            groups = sheet.GetCategoryData().GetSecondaryGroups();
        }
        else
        {
            values = sheet.GetCategoryData().GetPrimaryValues();
            groups = sheet.GetCategoryData().GetPrimaryGroups();
        }
        if (groups != null)
        {
            return;
        }
        if (values.Count == 0)
        {
            return;
        }
        bool numeric = IsNumericList(values, axis.GetCategoryType());
        if (axis.GetCategoryType() != Alignment3.Automatic)
        {
            if (!numeric)
            {
                axis.SetCategoryType(Alignment3.Category);
            }
        }
        else if (numeric)
        {
            axis.SetCategoryType(Alignment3.Time);
        }
    }

    /// <summary>
    /// Returns false for null. The format is lowercased before each substring test, and the order
    /// of the checks decides the result.
    /// </summary>
    private static bool ContainsMarker(string format)
    {
        if (format == null)
        {
            return false;
        }
        format = format.ToLower();
        if (format.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)) != -1)
        {
            return true;
        }
        if (format.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)) != -1)
        {
            return true;
        }
        if (format.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)) == -1)
        {
            return false;
        }
        if (format.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)) != -1)
        {
            return false;
        }
        if (format.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12)) != -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false for Category axes and grouped data. An Automatic axis follows IsNumericList.
    /// Any other type returns true when the values are numeric or when there are none.
    /// </summary>
    private static bool ShouldWrapText(AxisScale axis)
    {
        if (axis.GetCategoryType() == Alignment3.Category)
        {
            return false;
        }
        Worksheet3 sheet = axis.GetSheet();
        ArrayList values;
        ArrayList[] groups;
        if ((int)axis.GetAxisGroup() != 0)
        {
            values = sheet.GetCategoryData().GetSecondaryValues();
            groups = sheet.GetCategoryData().GetSecondaryGroups();
        }
        else
        {
            values = sheet.GetCategoryData().GetPrimaryValues();
            groups = sheet.GetCategoryData().GetPrimaryGroups();
        }
        if (groups != null)
        {
            return false;
        }
        bool numeric = IsNumericList(values, axis.GetCategoryType());
        if (axis.GetCategoryType() == Alignment3.Automatic)
        {
            return numeric;
        }
        if (numeric)
        {
            return true;
        }
        return values.Count <= 0;
    }

    private static bool IsNumericList(ArrayList values, Alignment3 categoryType)
    {
        // An empty list is never numeric.
        if (values.Count <= 0)
        {
            return false;
        }
        CellValue4 first = (CellValue4)values[0];
        // Unless the axis type is Time, the first cell must carry a number format that
        // ContainsMarker accepts.
        if (!(first.HasNumberFormat() && ContainsMarker(first.GetNumberFormat())) && categoryType != Alignment3.Time)
        {
            return false;
        }
        bool allNumeric = true;
        bool allSkipped = true;
        for (int i = 0; i < values.Count; i++)
        {
            CellValue4 cell = (CellValue4)values[i];
            // Blank cells and cells whose text equals the lookup string are skipped and do not
            // affect the result.
            if (cell.IsBlank())
            {
                continue;
            }
            if (cell.GetValue() != null && cell.GetValue().ToString().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16)))
            {
                continue;
            }
            allSkipped = false;
            // A null or empty-string value among the counted cells makes the whole list
            // non-numeric.
            bool isEmpty = cell.GetValue() == null || cell.GetValue().Equals("");
            if (isEmpty)
            {
                allNumeric = false;
                break;
            }
            TypeCode typeCode = Type.GetTypeCode(cell.GetValue().GetType());
            bool isNumber;
            switch (typeCode)
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isNumber = true;
                    break;
                default:
                    isNumber = false;
                    break;
            }
            if (!isNumber)
            {
                allNumeric = false;
                break;
            }
        }
        if (!allNumeric)
        {
            return false;
        }
        // A list in which every cell was skipped is reported as non-numeric, so [blank] gives
        // false and [blank, 3.0] gives true.
        return !allSkipped;
    }

    /// <summary>
    /// Returns true only for the six listed kinds.
    /// </summary>
    private static bool IsSpecialCode(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Attributes:
            case TokenKind.MouseDown:
            case TokenKind.MouseUp:
            case TokenKind.MouseMove:
            case TokenKind.MouseWheel:
            case TokenKind.Paint:
                return true;
            default:
                return false;
        }
    }
}
