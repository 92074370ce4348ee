/*
 * Converts between string codes and enum values for several value kinds, and adds two small
 * predicates, one over records and one over flag strings. The Describe methods switch on an enum
 * and return a fixed string. The Resolve and Match methods compare a string against fixed
 * literals, or look it up in a lazily built dictionary, and return an enum. Every method falls
 * back to a default when nothing matches. The two dictionary-based resolvers keep their tables in
 * static LookupTables fields, which are filled on the first call with a non-null value and reused
 * after that.
 */
using System;
using System.Collections.Generic;


internal partial class CodeMapper
{
    /// <summary>
    /// Maps the digit codes "1" to "7" to an OperandKind in two steps: the code is looked up in a
    /// shared dictionary to get an index from 0 to 6, and the switch turns that index into the enum
    /// value. For example, "3" gives index 2 and so OperandKind.Area. Null, or any other text such
    /// as "8" or " 3", returns OperandKind.Value.
    /// </summary>
    internal static OperandKind ResolveLevelOne(string value)
    {
        if (value != null)
        {
            #region Switch

            // The table is built only once, on the first call that passes a non-null value, and
            // every later call reuses the same instance; the capacity 7 matches the seven entries.
            if (LookupTables.LevelOneKeys == null)
            {
                LookupTables.LevelOneKeys =
                    new Dictionary<string, int>(7)
                        {
                            {"1", 0},

                            {"2", 1},

                            {"3", 2},

                            {"4", 3},

                            {"5", 4},

                            {"6", 5},

                            {"7", 6}
                        };
            }

            int num;

            // TryGetValue uses the dictionary's default string comparer, so a key must match
            // exactly, and a miss skips the switch and reaches the fallback below.
            if (LookupTables.LevelOneKeys.TryGetValue(value, out num))
            {
                switch (num)
                {
                        case 0:
                        {
                            return OperandKind.Name;
                        }

                        case 1:
                        {
                            return OperandKind.Error;
                        }

                        case 2:
                        {
                            return OperandKind.Area;
                        }

                        case 3:
                        {
                            return OperandKind.Reference;
                        }

                        case 4:
                        {
                            return OperandKind.Array;
                        }

                        case 5:
                        {
                            return OperandKind.Value;
                        }

                        case 6:
                        {
                            return OperandKind.Missing;
                        }
                }
            }

            #endregion
        }

        return OperandKind.Value;
    }


    /// <summary>
    /// Only "Paragraph" yields Exact and only "Splash" yields Partial; "NoSilhouette", null and
    /// every other string yield None. String equality is used, so case and whitespace must match
    /// exactly.
    /// </summary>
    internal static MatchResult MatchLevelTwo(string value)
    {
        if (value == "Paragraph")
        {
            return MatchResult.Exact;
        }

        if (value == "Splash")
        {
            return MatchResult.Partial;
        }

        if (value == "NoSilhouette")
        {
            return MatchResult.None;
        }

        return MatchResult.None;
    }

    /// <summary>
    /// General and Right both produce "Hyperlink_Style", and Left produces "HyperlinkTable"; any
    /// other AlignmentKind3 value also falls back to "Hyperlink_Style".
    /// </summary>
    internal static string DescribeDisplayMode(AlignmentKind3 kind)
    {
        switch (kind)
        {
                case AlignmentKind3.General:
                {
                    return "Hyperlink_Style";
                }

                case AlignmentKind3.Left:
                {
                    return "HyperlinkTable";
                }

                case AlignmentKind3.Right:
                {
                    return "Hyperlink_Style";
                }
        }

        return "Hyperlink_Style";
    }

    /// <summary>
    /// The checks run top to bottom and the first match returns, so "Hyperlink_Style" resolves to
    /// Left and "HyperlinkTable" to General; null or unmatched text gives General.
    /// </summary>
    internal static AlignmentKind3 ResolveLevelThree(string value)
    {
        if (value == "Hyperlink_Style")
        {
            return AlignmentKind3.Left;
        }

        if (value == "HyperlinkTable")
        {
            return AlignmentKind3.General;
        }

        if (value == "Hyperlink_Style")
        {
            return AlignmentKind3.Right;
        }

        return AlignmentKind3.General;
    }

    /// <summary>
    /// Each of the four PrintRange values has its own name, for example Area gives "Line"; values
    /// outside those four fall back to "Pie".
    /// </summary>
    internal static string DescribeAlignMode(PrintRange kind)
    {
        switch (kind)
        {
                case PrintRange.All:
                {
                    return "Pie";
                }

                case PrintRange.Selection:
                {
                    return "Column";
                }

                case PrintRange.ActiveSheets:
                {
                    return "Bar";
                }

                case PrintRange.Area:
                {
                    return "Line";
                }
        }

        return "Pie";
    }

    /// <summary>
    /// Resolves "Pie", "Column", "Bar" and "Line" to Selection, ActiveSheets, Area and All
    /// respectively; null or any other text returns All, the same result as "Line".
    /// </summary>
    internal static PrintRange ResolveLevelFour(string value)
    {
        if (value == "Pie")
        {
            return PrintRange.Selection;
        }

        if (value == "Column")
        {
            return PrintRange.ActiveSheets;
        }

        if (value == "Bar")
        {
            return PrintRange.Area;
        }

        if (value == "Line")
        {
            return PrintRange.All;
        }

        return PrintRange.All;
    }

    /// <summary>
    /// Gives each of nine AutoShapeKind values a distinct string, for instance Star gives "Type3D";
    /// an unlisted value returns "Binary", the same string as Rectangle.
    /// </summary>
    internal static string DescribeBorderStyle(AutoShapeKind kind)
    {
        switch (kind)
        {
                case AutoShapeKind.Rectangle:
                {
                    return "Binary";
                }

                case AutoShapeKind.RoundRectangle:
                {
                    return "Text";
                }

                case AutoShapeKind.Ellipse:
                {
                    return "BinaryUrl";
                }

                case AutoShapeKind.Triangle:
                {
                    return "Table";
                }

                case AutoShapeKind.Diamond:
                {
                    return "Translated";
                }

                case AutoShapeKind.Line:
                {
                    return "Url";
                }

                case AutoShapeKind.Custom:
                {
                    return "Brain";
                }

                case AutoShapeKind.Arrow:
                {
                    return "List";
                }

                case AutoShapeKind.Star:
                {
                    return "Type3D";
                }
        }

        return "Binary";
    }

    /// <summary>
    /// Works like ResolveLevelOne but with nine codes: "1" to "9" are looked up in a shared
    /// dictionary to get an index from 0 to 8, and the switch picks the shape, so "9" gives index 8
    /// and AutoShapeKind.Star. Null or an unknown code returns AutoShapeKind.Custom, the same
    /// result as "7".
    /// </summary>
    internal static AutoShapeKind ResolveLevelFive(string value)
    {
        if (value != null)
        {
            #region Switch

            // Built lazily and kept in a static field that later calls reuse; the capacity 9
            // matches the nine entries.
            if (LookupTables.LevelFiveKeys == null)
            {
                LookupTables.LevelFiveKeys =
                    new Dictionary<string, int>(9)
                        {
                            {"1", 0},

                            {"2", 1},

                            {"3", 2},

                            {"4", 3},

                            {"5", 4},

                            {"6", 5},

                            {"7", 6},

                            {"8", 7},

                            {"9", 8}
                        };
            }

            int num;

            if (LookupTables.LevelFiveKeys.TryGetValue(value, out num))
            {
                switch (num)
                {
                        case 0:
                        {
                            return AutoShapeKind.Rectangle;
                        }

                        case 1:
                        {
                            return AutoShapeKind.RoundRectangle;
                        }

                        case 2:
                        {
                            return AutoShapeKind.Ellipse;
                        }

                        case 3:
                        {
                            return AutoShapeKind.Triangle;
                        }

                        case 4:
                        {
                            return AutoShapeKind.Diamond;
                        }

                        case 5:
                        {
                            return AutoShapeKind.Line;
                        }

                        case 6:
                        {
                            return AutoShapeKind.Custom;
                        }

                        case 7:
                        {
                            return AutoShapeKind.Arrow;
                        }

                        case 8:
                        {
                            return AutoShapeKind.Star;
                        }
                }
            }

            #endregion
        }

        return AutoShapeKind.Custom;
    }

    /// <summary>
    /// Any AlignmentMode2 value beyond the three handled falls back to "Text", the same string as
    /// None.
    /// </summary>
    internal static string DescribeFillKind(AlignmentMode2 kind)
    {
        switch (kind)
        {
                case AlignmentMode2.None:
                {
                    return "Text";
                }

                case AlignmentMode2.Horizontal:
                {
                    return "Range";
                }

                case AlignmentMode2.Vertical:
                {
                    return "Local";
                }
        }

        return "Text";
    }

    /// <summary>
    /// Reads the three strings back in the same pairing that DescribeFillKind writes them, so each
    /// of the three handled values round-trips; null or unknown text gives None.
    /// </summary>
    internal static AlignmentMode2 ResolveLevelSix(string value)
    {
        if (value == "Text")
        {
            return AlignmentMode2.None;
        }

        if (value == "Range")
        {
            return AlignmentMode2.Horizontal;
        }

        if (value == "Local")
        {
            return AlignmentMode2.Vertical;
        }

        return AlignmentMode2.None;
    }

    /// <summary>
    /// Returns null rather than a string for FillKind.None or any value other than Solid, Gradient
    /// and Pattern, so callers must handle a null result.
    /// </summary>
    internal static string DescribeFontWeight(FillKind kind)
    {
        switch (kind)
        {
                case FillKind.Solid:
                {
                    return "Full";
                }

                case FillKind.Gradient:
                {
                    return "Progressive";
                }

                case FillKind.Pattern:
                {
                    return "Unknown";
                }
        }

        return null;
    }

    /// <summary>
    /// Maps the three strings DescribeFontWeight produces back to the same FillKind values; null or
    /// other text gives FillKind.None, which DescribeFontWeight in turn turns into null.
    /// </summary>
    internal static FillKind ResolveLevelSeven(string value)
    {
        if (value == "Full")
        {
            return FillKind.Solid;
        }

        if (value == "Progressive")
        {
            return FillKind.Gradient;
        }

        if (value == "Unknown")
        {
            return FillKind.Pattern;
        }

        return FillKind.None;
    }

    /// <summary>
    /// Classifies a record by its kind. The Number, Blank, MulBlank, Rk, Array, Shared, Table and
    /// Note kinds give true, the Label, Boolean, Error, RichText and String kinds give false, and
    /// Column records are decided by their owner. Any kind not listed returns false.
    /// </summary>
    internal static bool IsExcludedFormula(RecordBase record)
    {
        var kind = record.GetRecordKind();
        switch (kind)

        {
            case RecordKind3.Number:
            case RecordKind3.Blank:
            case RecordKind3.MulBlank:
            case RecordKind3.Rk:
            case RecordKind3.Array:
            case RecordKind3.Shared:
            case RecordKind3.Table:
            case RecordKind3.Note:
                {
                    return true;
                }

            case RecordKind3.Label:
            case RecordKind3.Boolean:
            case RecordKind3.Error:
            case RecordKind3.RichText:
            case RecordKind3.String:
                {
                    return false;
                }

            case RecordKind3.Column:
                {
                    // A Column-kind record that fails IsColumnRecord gives true, and the cast
                    // below runs only after that check has passed.
                    if (!record.IsColumnRecord())
                    {
                        return true;
                    }

                    ColumnRecord column = (ColumnRecord)(object)record;

                    // A column owned by a CalcEngine or a CellStyle6 gives false. Otherwise the
                    // result is true unless the owner is a CellState, so a null owner, which
                    // matches none of the is tests, gives true.
                    if (column.GetOwner() is CalcEngine)
                    {
                        return false;
                    }

                    if (column.GetOwner() is CellStyle6)
                    {
                        return false;
                    }

                    return !(column.GetOwner() is CellState);
                }
        }

        return false;
    }

    /// <summary>
    /// Only three AlignmentKind values get their own string; every other value shares "None" with
    /// General.
    /// </summary>
    internal static string DescribeShadowKind(AlignmentKind kind)
    {
        switch (kind)
        {
                case AlignmentKind.General:
                {
                    return "None";
                }

                case AlignmentKind.Justify:
                {
                    return "Full";
                }

                case AlignmentKind.Distributed:
                {
                    return "PartList";
                }
        }

        return "None";
    }

    /// <summary>
    /// Reverses DescribeShadowKind for its three strings, so "Full" gives Justify and "PartList"
    /// gives Distributed; null and unmatched text fall back to General, the same result as "None".
    /// </summary>
    internal static AlignmentKind ResolveLevelEight(string value)
    {
        if (value == "None")
        {
            return AlignmentKind.General;
        }

        if (value == "Full")
        {
            return AlignmentKind.Justify;
        }

        if (value == "PartList")
        {
            return AlignmentKind.Distributed;
        }

        return AlignmentKind.General;
    }

    /// <summary>
    /// Reads a flag string as true or false. A single character is true only for "1", "t" or "T",
    /// and a string of any other length is true only when it equals "true" ignoring case, so "TRUE"
    /// gives true while "0", "f" and "yes" give false. The value must not be null, since reading
    /// Length on null throws NullReferenceException.
    /// </summary>
    internal static bool IsSingleCharMatch(string value)
    {
        // string.Compare with ignoreCase set to true applies the current culture's case rules.
        if (value.Length != 1)
        {
            return string.Compare(value, "true", true) == 0;
        }

        return value == "1" || value == "t" || value == "T";
    }

    /// <summary>
    /// Only the exact strings "Day" and "Years" (plural) pick Day and Year; "Year", "Month", null
    /// and anything else give Month.
    /// </summary>
    internal static PageLayout3 ResolveOutlineKind(string value)
    {
        if (value == "Day")
        {
            return PageLayout3.Day;
        }

        if (value == "Years")
        {
            return PageLayout3.Year;
        }

        return PageLayout3.Month;
    }
}
