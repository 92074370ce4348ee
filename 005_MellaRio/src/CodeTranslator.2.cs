internal partial class CodeTranslator
{
#region Methods

    /// <summary>
    /// Gets a FillMode enumeration for a particular string.
    /// </summary>
    /// <param name="value">The string to convert to an enumeration.</param>
    /// <returns>The corresponding enumeration value for the input string.</returns>
    /// <exception cref="FormulaException"><paramref name="value"/> is null or does not correspond with any FillMode value.</exception>
    internal static FillMode ParseBoundaryMode(string value)
    {
        if (value == nameof(FillMode.Annually)) return FillMode.Annually;
        if (value == nameof(FillMode.Monthly)) return FillMode.Monthly;
        if (value == nameof(FillMode.Quarterly)) return FillMode.Quarterly;
        if (value == nameof(FillMode.EveryNDays)) return FillMode.EveryNDays;
        throw new FormulaException(ErrorCode3.InvalidArgument, nameof(value));
    }

    /// <summary>
    /// Gets a PaperSizeKind enumeration for a particular string.
    /// </summary>
    /// <param name="value">The string to convert to an enumeration.</param>
    /// <returns>The corresponding enumeration value for the input string.</returns>
    /// <exception cref="FormulaException"><paramref name="value"/> is null or does not correspond with any PaperSizeKind value.</exception>
    internal static PaperSizeKind ParseDirection(string value)
    {
        if (value == nameof(PaperSizeKind.OneTime)) return PaperSizeKind.OneTime;
        if (value == nameof(PaperSizeKind.Recurring)) return PaperSizeKind.Recurring;
        if (value == nameof(PaperSizeKind.Anniversary)) return PaperSizeKind.Anniversary;
        if (value == nameof(PaperSizeKind.Custom)) return PaperSizeKind.Custom;
        throw new FormulaException(ErrorCode3.InvalidArgument, nameof(value));
    }

    /// <summary>
    /// Converts a PaperSizeKind enumeration object to its string equivalent.
    /// </summary>
    /// <param name="value">The PaperSizeKind enumeration to convert.</param>
    /// <returns>The string value of enum.</returns>
    /// <exception cref="FormulaException"><paramref name="value"/> does not correspond with any PaperSizeKind value.</exception>
    internal static string FormatDirection(PaperSizeKind value)
    {
        switch (value)
        {
            case PaperSizeKind.OneTime: return nameof(PaperSizeKind.OneTime);
            case PaperSizeKind.Recurring: return nameof(PaperSizeKind.Recurring);
            case PaperSizeKind.Anniversary: return nameof(PaperSizeKind.Anniversary);
            case PaperSizeKind.Custom: return nameof(PaperSizeKind.Custom);
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, nameof(value));
    }

    /// <summary>
    /// Gets a ChartDataKind enumeration for a particular string.
    /// </summary>
    /// <param name="value">The string to convert to an enumeration.</param>
    /// <returns>The corresponding enumeration value for the input string.</returns>
    /// <exception cref="FormulaException"><paramref name="value"/> is null or does not correspond with any ChartDataKind value.</exception>
    internal static ChartDataKind ParseOrientation2(string value)
    {
        if (value == nameof(ChartDataKind.Annually)) return ChartDataKind.Annually;
        if (value == nameof(ChartDataKind.MonthlyByDate)) return ChartDataKind.MonthlyByDate;
        if (value == nameof(ChartDataKind.MonthlyByDay)) return ChartDataKind.MonthlyByDay;
        throw new FormulaException(ErrorCode3.InvalidArgument, nameof(value));
    }

    /// <summary>
    /// Converts a ChartDataKind enumeration object to its string equivalent.
    /// </summary>
    /// <param name="value">The ChartDataKind enumeration to convert.</param>
    /// <returns>The string value of enum.</returns>
    /// <exception cref="FormulaException"><paramref name="value"/> has no string equivalent.</exception>
    internal static string FormatOrientation(ChartDataKind value)
    {
        switch (value)
        {
            case ChartDataKind.Annually: return nameof(ChartDataKind.Annually);
            case ChartDataKind.MonthlyByDate: return nameof(ChartDataKind.MonthlyByDate);
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, nameof(value));
    }

    /// <summary>
    /// Gets a ProtectionKind enumeration for a particular string.
    /// </summary>
    /// <param name="value">The string to convert to an enumeration.</param>
    /// <returns>The corresponding enumeration value for the input string.</returns>
    /// <exception cref="FormulaException"><paramref name="value"/> is null or does not correspond with any ProtectionKind value.</exception>
    internal static ProtectionKind ParseAlignment(string value)
    {
        if (value == nameof(ProtectionKind.Days)) return ProtectionKind.Days;
        if (value == nameof(ProtectionKind.Months)) return ProtectionKind.Months;
        if (value == nameof(ProtectionKind.Years)) return ProtectionKind.Years;
        throw new FormulaException(ErrorCode3.InvalidArgument, nameof(value));
    }

    /// <summary>
    /// Converts a ProtectionKind enumeration object to its string equivalent.
    /// </summary>
    /// <param name="value">The ProtectionKind enumeration to convert.</param>
    /// <returns>The string value of enum.</returns>
    internal static string FormatAlignmentName(ProtectionKind value)
    {
        switch (value)
        {
            case ProtectionKind.Days: return nameof(ProtectionKind.Days);
            case ProtectionKind.Months: return nameof(ProtectionKind.Months);
            case ProtectionKind.Years: return nameof(ProtectionKind.Years);
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets a ProtectionKind enumeration for a particular string.
    /// </summary>
    /// <param name="value">The string to convert to an enumeration.</param>
    /// <returns>The corresponding enumeration value for the input string, or Days when there is none.</returns>
    internal static ProtectionKind ParseAlignmentName(string value)
    {
        if (value == "DaysAfterAllocation") return ProtectionKind.Days;
        if (value == "MonthsAfterAllocation") return ProtectionKind.Months;
        if (value == "YearsAfterAllocation") return ProtectionKind.Years;
        return ProtectionKind.Days;
    }

    /// <summary>
    /// Converts a ProtectionKind enumeration object to its string equivalent.
    /// </summary>
    /// <param name="value">The ProtectionKind enumeration to convert.</param>
    /// <returns>The string value of enum.</returns>
    /// <exception cref="FormulaException"><paramref name="value"/> does not correspond with any ProtectionKind value.</exception>
    internal static string FormatAlignment(ProtectionKind value)
    {
        switch (value)
        {
            case ProtectionKind.Days: return "DaysAfterAllocation";
            case ProtectionKind.Months: return "MonthsAfterAllocation";
            case ProtectionKind.Years: return "YearsAfterAllocation";
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, nameof(value));
    }

    /// <summary>
    /// Gets a ColorMode2 enumeration for a numeric string.
    /// </summary>
    /// <param name="value">The string holding the number to classify.</param>
    /// <returns>The enumeration value for the range the number falls in.</returns>
    internal static ColorMode2 ParseCompareResult(string value)
    {
        int number = ParseInt32(value);
        if (number < 3176)
        {
            return ColorMode2.None;
        }
        else if (number < 12701)
        {
            return ColorMode2.Before;
        }
        else if (number < 25401)
        {
            return ColorMode2.After;
        }
        else
        {
            return ColorMode2.Color;
        }
    }

    /// <summary>
    /// Converts a ColorMode2 enumeration object to its string equivalent.
    /// </summary>
    /// <param name="value">The ColorMode2 enumeration to convert.</param>
    /// <returns>The string value of enum.</returns>
    /// <exception cref="FormulaException"><paramref name="value"/> does not correspond with any ColorMode2 value.</exception>
    internal static string FormatCompareResult(ColorMode2 value)
    {
        switch (value)
        {
            case ColorMode2.None: return nameof(ColorMode2.None);
            case ColorMode2.Before: return nameof(ColorMode2.Before);
            case ColorMode2.After: return nameof(ColorMode2.After);
            case ColorMode2.Color: return nameof(ColorMode2.Color);
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, nameof(value));
    }

    /// <summary>
    /// Gets a ColorKind enumeration for a particular string.
    /// </summary>
    /// <param name="value">The string to convert to an enumeration.</param>
    /// <returns>The corresponding enumeration value for the input string, or Win_Loss when there is none.</returns>
    internal static ColorKind ParseTokenKind(string value)
    {
        if (value == null)
            return ColorKind.Win_Loss;

        if (LookupTables.ColorKindIndexes == null)
        {
            LookupTables.ColorKindIndexes = new System.Collections.Generic.Dictionary<System.String, System.Int32>(17)
            {
                { nameof(ColorKind.Line), 0 },
                { nameof(ColorKind.Column), 1 },
                { nameof(ColorKind.Win_Loss), 2 },
                { nameof(ColorKind.ColumnNegative), 3 },
                { nameof(ColorKind.Win_LossNegative), 4 },
                { nameof(ColorKind.ColumnStacked), 5 },
                { nameof(ColorKind.ColumnStackedNegative), 6 },
                { nameof(ColorKind.Area), 7 },
                { nameof(ColorKind.AreaNegative), 8 },
                { nameof(ColorKind.OverlappedArea), 9 },
                { nameof(ColorKind.Scatter), 10 },
                { nameof(ColorKind.ScatterNegative), 11 },
                { nameof(ColorKind.ScatterSmooth), 12 },
                { nameof(ColorKind.ScatterSmoothNegative), 13 },
                { nameof(ColorKind.Boxplot), 14 },
                { nameof(ColorKind.BoxplotNegative), 15 },
                { nameof(ColorKind.Radar), 16 },
            };
        }

        int x;
        if (!LookupTables.ColorKindIndexes.TryGetValue(value, out x))
            return ColorKind.Win_Loss;

        switch (x)
        {
            case 0: return ColorKind.Line;
            case 1: return ColorKind.Column;
            case 2: return ColorKind.Win_Loss;
            case 3: return ColorKind.ColumnNegative;
            case 4: return ColorKind.Win_LossNegative;
            case 5: return ColorKind.ColumnStacked;
            case 6: return ColorKind.ColumnStackedNegative;
            case 7: return ColorKind.Area;
            case 8: return ColorKind.AreaNegative;
            case 9: return ColorKind.OverlappedArea;
            case 10: return ColorKind.Scatter;
            case 11: return ColorKind.ScatterNegative;
            case 12: return ColorKind.ScatterSmooth;
            case 13: return ColorKind.ScatterSmoothNegative;
            case 14: return ColorKind.Boxplot;
            case 15: return ColorKind.BoxplotNegative;
            case 16: return ColorKind.Radar;
        }

        return ColorKind.Win_Loss; // Don't make throw here.
    }

    /// <summary>
    /// Converts a ColorKind enumeration object to its string equivalent.
    /// </summary>
    /// <param name="value">The ColorKind enumeration to convert.</param>
    /// <returns>The string value of enum.</returns>
    /// <exception cref="FormulaException"><paramref name="value"/> does not correspond with any ColorKind value.</exception>
    internal static string FormatTokenKind(ColorKind value)
    {
        switch (value)
        {
            case ColorKind.Line: return nameof(ColorKind.Line);
            case ColorKind.Win_Loss:
            case ColorKind.Win_Loss2: return nameof(ColorKind.Win_Loss);
            case ColorKind.Column:
            case ColorKind.Column2: return nameof(ColorKind.Column);
            case ColorKind.ColumnStackedNegative: return nameof(ColorKind.ColumnStackedNegative);
            case ColorKind.ScatterSmoothNegative: return nameof(ColorKind.ScatterSmoothNegative);
            case ColorKind.ScatterNegative: return nameof(ColorKind.ScatterNegative);
            case ColorKind.Area: return nameof(ColorKind.Area);
            case ColorKind.AreaNegative: return nameof(ColorKind.AreaNegative);
            case ColorKind.OverlappedArea: return nameof(ColorKind.OverlappedArea);
            case ColorKind.Scatter: return nameof(ColorKind.Scatter);
            case ColorKind.ScatterSmooth: return nameof(ColorKind.ScatterSmooth);
            case ColorKind.Win_LossNegative: return nameof(ColorKind.Win_LossNegative);
            case ColorKind.ColumnStacked: return nameof(ColorKind.ColumnStacked);
            case ColorKind.ColumnNegative: return nameof(ColorKind.ColumnNegative);
            case ColorKind.Boxplot: return nameof(ColorKind.Boxplot);
            case ColorKind.Radar: return nameof(ColorKind.Radar);
            case ColorKind.BoxplotNegative: return nameof(ColorKind.BoxplotNegative);
        }

        throw new FormulaException(ErrorCode3.InvalidArgument, nameof(value));
    }
#endregion
}
