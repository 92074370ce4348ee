/*
 * Converts enum values from the spreadsheet code and from System.Drawing into strings or integer
 * codes, and builds two lookup tables. All members except the empty constructor are static and
 * stateless, so any call order works and repeated calls build fresh results. Each ToName method
 * uses an exact switch: a listed value gets its string from RecordTableEnumerator.b, and an
 * unlisted one falls to a fixed fallback that differs by method. ColorIndexToValue is the only
 * method that yields numbers rather than strings.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds no fields, so its static methods share no state and can be called from any thread in any
/// order.
/// </summary>
internal class FormatMappings
{

    /// <summary>
    /// Builds a 25-slot table whose slot i holds i cast to ColorKind, so a lookup turns a raw
    /// integer into its ColorKind, for example table[7] gives (ColorKind)7.
    /// </summary>
    internal static ColorKind[] CreateElementKindTable()
    {
        // The size 25 limits valid lookups to indexes 0 through 24; a larger index throws
        // IndexOutOfRangeException.
        ColorKind[] table = new ColorKind[25];
        // The loop starts at 1, so slot 0 is never assigned and keeps ColorKind's default value.
        for (int i = 1; i < table.Length; i++)
        {
            table[i] = (ColorKind)i;
        }
        return table;
    }

    /// <summary>
    /// Builds a 25-slot table in the same way for ElementStyle, where slot i holds (ElementStyle)i
    /// and slot 0 keeps the default value.
    /// </summary>
    internal static ElementStyle[] CreateElementStyleTable()
    {
        ElementStyle[] table = new ElementStyle[25];
        // Slot 0 is skipped here too, so both tables behave the same at every index.
        for (int i = 1; i < table.Length; i++)
        {
            table[i] = (ElementStyle)i;
        }
        return table;
    }

    /// <summary>
    /// Switches on exact CellNumberFormat values, and every case calls RecordTableEnumerator.b with
    /// the same integer argument.
    /// </summary>
    internal static string PatternTypeToName( CellNumberFormat A_0 )
    {
        switch (A_0)
        {
            case CellNumberFormat.General: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.Integer: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.Decimal: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.ThousandsInteger: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.ThousandsDecimal: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.Currency: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.CurrencyRed: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.CurrencyDecimal: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.CurrencyDecimalRed: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.Percent: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.PercentDecimal: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.Scientific: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.Fraction: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.FractionTwoDigits: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.ShortDate: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.DayMonthYear: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.DayMonth: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.MonthYear: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.TimeAmPm: return RecordTableEnumerator.b("", 17);
            case CellNumberFormat.TimeSecondsAmPm: return RecordTableEnumerator.b("", 17);
            // A CellNumberFormat outside the listed cases, such as an integer cast to the enum,
            // returns this literal instead of calling b.
            default: return "";
        }
    }

    /// <summary>
    /// Matches only single ImageFlags values. Because ImageFlags is a flags enum, a combined value
    /// such as HasAlpha | HasRealDpi matches no case and reaches the default branch.
    /// </summary>
    internal static string ImageFlagsToName( System.Drawing.Imaging.ImageFlags A_0 )
    {
        switch (A_0)
        {
            case System.Drawing.Imaging.ImageFlags.None: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.Scalable: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.HasAlpha: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.HasTranslucent: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.PartiallyScalable: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.ColorSpaceRgb: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.ColorSpaceCmyk: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.ColorSpaceGray: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.ColorSpaceYcbcr: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.ColorSpaceYcck: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.HasRealDpi: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.HasRealPixelSize: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.ReadOnly: return RecordTableEnumerator.b("", 2);
            case System.Drawing.Imaging.ImageFlags.Caching: return RecordTableEnumerator.b("", 2);
            // Combined or unknown flag values return this literal without calling b.
            default: return "";
        }
    }

    /// <summary>
    /// Maps each listed ElementKind4 member, from None through Bottom, to the result of
    /// RecordTableEnumerator.b, using the integer argument shared by all its cases.
    /// </summary>
    internal static string BorderStyleToName( ElementKind4 A_0 )
    {
        switch (A_0)
        {
            case ElementKind4.None: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Thin: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Medium: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Dashed: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Dotted: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Thick: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Double: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Hair: return RecordTableEnumerator.b("", 0);
            case ElementKind4.MediumDashed: return RecordTableEnumerator.b("", 0);
            case ElementKind4.DashDot: return RecordTableEnumerator.b("", 0);
            case ElementKind4.MediumDashDot: return RecordTableEnumerator.b("", 0);
            case ElementKind4.DashDotDot: return RecordTableEnumerator.b("", 0);
            case ElementKind4.MediumDashDotDot: return RecordTableEnumerator.b("", 0);
            case ElementKind4.SlantedDashDot: return RecordTableEnumerator.b("", 0);
            case ElementKind4.DiagonalDown: return RecordTableEnumerator.b("", 0);
            case ElementKind4.DiagonalUp: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Horizontal: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Vertical: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Outline: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Left: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Right: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Top: return RecordTableEnumerator.b("", 0);
            case ElementKind4.Bottom: return RecordTableEnumerator.b("", 0);
            // Any ElementKind4 value outside the listed cases returns this literal.
            default: return "";
        }
    }

    /// <summary>
    /// Covers the listed BorderSide2 members, including the All and Inner values. A value built by
    /// OR-ing sides matches a case only if it equals one listed member exactly.
    /// </summary>
    internal static string LineStyleToName( BorderSide2 A_0 )
    {
        switch (A_0)
        {
            case BorderSide2.Left: return RecordTableEnumerator.b("", 11);
            case BorderSide2.Right: return RecordTableEnumerator.b("", 11);
            case BorderSide2.Top: return RecordTableEnumerator.b("", 11);
            case BorderSide2.Bottom: return RecordTableEnumerator.b("", 11);
            case BorderSide2.DiagonalDown: return RecordTableEnumerator.b("", 11);
            case BorderSide2.DiagonalUp: return RecordTableEnumerator.b("", 11);
            case BorderSide2.All: return RecordTableEnumerator.b("", 11);
            case BorderSide2.Inner: return RecordTableEnumerator.b("", 11);
            // Unlisted BorderSide2 values return this literal rather than a result from b.
            default: return "";
        }
    }

    /// <summary>
    /// Maps ArrowType values, covering both the head shapes and the length and width variants,
    /// through one switch with a shared integer argument to b.
    /// </summary>
    internal static string ArrowTypeToName( ArrowType A_0 )
    {
        switch (A_0)
        {
            case ArrowType.None: return RecordTableEnumerator.b("", 4);
            case ArrowType.Triangle: return RecordTableEnumerator.b("", 4);
            case ArrowType.Stealth: return RecordTableEnumerator.b("", 4);
            case ArrowType.Diamond: return RecordTableEnumerator.b("", 4);
            case ArrowType.Oval: return RecordTableEnumerator.b("", 4);
            case ArrowType.Open: return RecordTableEnumerator.b("", 4);
            case ArrowType.ShortNarrow: return RecordTableEnumerator.b("", 4);
            case ArrowType.ShortMedium: return RecordTableEnumerator.b("", 4);
            case ArrowType.ShortWide: return RecordTableEnumerator.b("", 4);
            case ArrowType.MediumNarrow: return RecordTableEnumerator.b("", 4);
            case ArrowType.MediumWide: return RecordTableEnumerator.b("", 4);
            case ArrowType.LongNarrow: return RecordTableEnumerator.b("", 4);
            case ArrowType.LongMedium: return RecordTableEnumerator.b("", 4);
            case ArrowType.LongWide: return RecordTableEnumerator.b("", 4);
            default: return "";
        }
    }

    /// <summary>
    /// Maps each listed BorderStyle2 member, None through Gray0625, to a string from b, and every
    /// case uses the same integer argument.
    /// </summary>
    internal static string FillPatternToName( BorderStyle2 A_0 )
    {
        switch (A_0)
        {
            case BorderStyle2.None: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.Solid: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.MediumGray: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.DarkGray: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.LightGray: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.DarkHorizontal: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.DarkVertical: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.DarkDown: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.DarkUp: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.DarkGrid: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.DarkTrellis: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.LightHorizontal: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.LightVertical: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.LightDown: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.LightUp: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.LightGrid: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.LightTrellis: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.Gray125: return RecordTableEnumerator.b("", 11);
            case BorderStyle2.Gray0625: return RecordTableEnumerator.b("", 11);
            // BorderStyle2 values outside the listed cases return this literal.
            default: return "";
        }
    }

    /// <summary>
    /// Compares the whole FontStyle value against single members only. A combined style such as
    /// Bold | Italic matches no case, so it falls to the default branch.
    /// </summary>
    internal static string FontStyleToName( System.Drawing.FontStyle A_0 )
    {
        switch (A_0)
        {
            case System.Drawing.FontStyle.Regular: return RecordTableEnumerator.b("", 8);
            case System.Drawing.FontStyle.Bold: return RecordTableEnumerator.b("", 8);
            case System.Drawing.FontStyle.Italic: return RecordTableEnumerator.b("", 8);
            case System.Drawing.FontStyle.Underline: return RecordTableEnumerator.b("", 8);
            case System.Drawing.FontStyle.Strikeout: return RecordTableEnumerator.b("", 8);
            // Regular is 0 and the other FontStyle members are single bits, so every multi-bit
            // combination ends here.
            default: return "";
        }
    }

    /// <summary>
    /// Maps CellKind5 members to strings. Unlike the other ToName methods, its default branch also
    /// calls b, so an unlisted value still gets a result from b.
    /// </summary>
    internal static string PrintOrientationToName( CellKind5 A_0 )
    {
        switch (A_0)
        {
            case CellKind5.Empty: return RecordTableEnumerator.b("", 19);
            case CellKind5.Number: return RecordTableEnumerator.b("", 19);
            case CellKind5.Boolean: return RecordTableEnumerator.b("", 19);
            case CellKind5.Error: return RecordTableEnumerator.b("", 19);
            case CellKind5.String: return RecordTableEnumerator.b("", 19);
            case CellKind5.Date: return RecordTableEnumerator.b("", 19);
            // This default branch makes the method reach b for every input, listed or not.
            default: return RecordTableEnumerator.b("", 19);
        }
    }

    /// <summary>
    /// Translates each ColorIndex2 member to an integer code from 1 to 11, and each listed member
    /// gets a distinct code. For example, Japan gives 3 and GregorianXlitEnglish gives 11.
    /// </summary>
    internal static int ColorIndexToValue( ColorIndex2 A_0 )
    {
        switch (A_0)
        {
            // GregorianMeFrench and the fallback after the switch both give 9, so callers cannot
            // tell that member apart from an unlisted value by the result alone.
            case ColorIndex2.GregorianMeFrench: return 9;
            case ColorIndex2.GregorianUs: return 2;
            case ColorIndex2.Gregorian: return 1;
            case ColorIndex2.Taiwan: return 4;
            case ColorIndex2.Korea: return 5;
            case ColorIndex2.Hijri: return 6;
            case ColorIndex2.Japan: return 3;
            case ColorIndex2.Thai: return 7;
            case ColorIndex2.Hebrew: return 8;
            case ColorIndex2.GregorianArabic: return 10;
            case ColorIndex2.GregorianXlitEnglish: return 11;
        }
        // Reached only by values with no case; the code is 9, the same as GregorianMeFrench.
        return 9;
    }

    /// <summary>
    /// Covers the same eleven ColorIndex2 members as ColorIndexToValue, but returns strings from b
    /// instead of numbers.
    /// </summary>
    internal static string ColorIndexToName( ColorIndex2 A_0 )
    {
        switch (A_0)
        {
            case ColorIndex2.GregorianMeFrench: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.GregorianUs: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.Gregorian: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.Taiwan: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.Korea: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.Hijri: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.Japan: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.Thai: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.Hebrew: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.GregorianArabic: return RecordTableEnumerator.b("", 11);
            case ColorIndex2.GregorianXlitEnglish: return RecordTableEnumerator.b("", 11);
        }
        // Unlike the other name methods, which fall back to a literal string, this one returns
        // null for an unlisted value, so callers must check for null before using the result.
        return null;
    }

    /// <summary>
    /// Switches only on the first argument; the CalendarContext argument is not read anywhere in
    /// this body.
    /// </summary>
    internal static string ColorIndexToNameWithOptions( ColorIndex2 A_0, CalendarContext A_1 )
    {
        switch (A_0)
        {
            // GregorianMeFrench has no case here, so that member falls to the call after the
            // switch.
            case ColorIndex2.GregorianUs: return RecordTableEnumerator.b("", 19);
            case ColorIndex2.Gregorian: return RecordTableEnumerator.b("", 19);
            case ColorIndex2.Taiwan: return RecordTableEnumerator.b("", 19);
            case ColorIndex2.Korea: return RecordTableEnumerator.b("", 19);
            case ColorIndex2.Hijri: return RecordTableEnumerator.b("", 19);
            case ColorIndex2.Japan: return RecordTableEnumerator.b("", 19);
            case ColorIndex2.Thai: return RecordTableEnumerator.b("", 19);
            case ColorIndex2.Hebrew: return RecordTableEnumerator.b("", 19);
            case ColorIndex2.GregorianArabic: return RecordTableEnumerator.b("", 19);
            case ColorIndex2.GregorianXlitEnglish: return RecordTableEnumerator.b("", 19);
        }
        // GregorianMeFrench and any unlisted value reach this call, which uses the same integer
        // argument as the cases, so every input gets a result from b.
        return RecordTableEnumerator.b("", 19);
    }

    /// <summary>
    /// Empty public constructor. Every other member is static, so an instance carries no data.
    /// </summary>
    public FormatMappings()
    {
    }
}
