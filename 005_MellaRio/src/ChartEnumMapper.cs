/*
 * Converts values between pairs of related enumerations in both directions. Each To method maps a
 * value into its target type, and the matching From method maps it back. All methods are static
 * switches with no shared state, so they can be called in any order. Every switch ends in a
 * default branch, so an unlisted value never fails but lands on a fallback member. Those fallbacks
 * decide which values survive a round trip and which are lost.
 */
using MellaRio;

internal partial class ChartEnumMapper
{
    /// <summary>
    /// Only BlockEntryKind.Descending yields a descending order. Every other value, including any
    /// member not named here, falls to Ascending.
    /// </summary>
    internal static OrderBy ToOrderBy(BlockEntryKind value)
    {
        switch (value)
        {
            case BlockEntryKind.Descending:
                return OrderBy.Descending;
            default:
                return OrderBy.Ascending;
        }
    }

    /// <summary>
    /// OrderBy.Top shares the Descending branch, so this mapping is many-to-one. For example,
    /// OrderBy.Top becomes BlockEntryKind.Descending, and ToOrderBy then gives OrderBy.Descending,
    /// so Top is not recovered on the way back.
    /// </summary>
    internal static BlockEntryKind FromOrderBy(OrderBy value)
    {
        switch (value)
        {
            case OrderBy.Descending:
            case OrderBy.Top:
                return BlockEntryKind.Descending;
            // Covers OrderBy.Ascending and any other unlisted member, so those values all arrive
            // as Ascending.
            default:
                return BlockEntryKind.Ascending;
        }
    }

    /// <summary>
    /// The three color and icon criteria map one to one by name. The fallback is Values, so any
    /// unmatched input becomes a sort by cell values.
    /// </summary>
    internal static SortComparsionType ToSortComparsionType(SortComparison value)
    {
        switch (value)
        {
            case SortComparison.BackgroundColor:
                return SortComparsionType.BackgroundColor;
            case SortComparison.FontColor:
                return SortComparsionType.FontColor;
            case SortComparison.Icon:
                return SortComparsionType.Icon;
            default:
                return SortComparsionType.Values;
        }
    }

    /// <summary>
    /// Mirrors ToSortComparsionType with the same three explicit cases and the same Values
    /// fallback. Each of the four named members therefore survives a round trip unchanged.
    /// </summary>
    internal static SortComparison FromSortComparsionType(SortComparsionType value)
    {
        switch (value)
        {
            case SortComparsionType.BackgroundColor:
                return SortComparison.BackgroundColor;
            case SortComparsionType.FontColor:
                return SortComparison.FontColor;
            case SortComparsionType.Icon:
                return SortComparison.Icon;
            default:
                return SortComparison.Values;
        }
    }

    /// <summary>
    /// CellFlag.Between has no case of its own. It is reached through the default together with any
    /// CellFlag member not listed, so CellFlag.Between becomes ComparisonOperatorType.Between.
    /// Several names differ between the types (GreaterThan becomes Greater, LessThanOrEqual becomes
    /// LessOrEqual), so the two types cannot be converted by member name.
    /// </summary>
    internal static ComparisonOperatorType ToComparisonOperatorType(CellFlag value)
    {
        switch (value)
        {
            case CellFlag.Equal:
                return ComparisonOperatorType.Equal;
            case CellFlag.GreaterThan:
                return ComparisonOperatorType.Greater;
            case CellFlag.GreaterThanOrEqual:
                return ComparisonOperatorType.GreaterOrEqual;
            case CellFlag.LessThan:
                return ComparisonOperatorType.Less;
            case CellFlag.LessThanOrEqual:
                return ComparisonOperatorType.LessOrEqual;
            case CellFlag.None:
                return ComparisonOperatorType.None;
            case CellFlag.NotBetween:
                return ComparisonOperatorType.NotBetween;
            case CellFlag.NotEqual:
                return ComparisonOperatorType.NotEqual;
            default:
                return ComparisonOperatorType.Between;
        }
    }

    /// <summary>
    /// Inverse of ToComparisonOperatorType: each of the eight named members maps back to the
    /// CellFlag it came from. Between again rides on the default, so the nine CellFlag members
    /// named in these two methods round-trip unchanged.
    /// </summary>
    internal static CellFlag FromComparisonOperatorType(ComparisonOperatorType value)
    {
        switch (value)
        {
            case ComparisonOperatorType.None:
                return CellFlag.None;
            case ComparisonOperatorType.NotBetween:
                return CellFlag.NotBetween;
            case ComparisonOperatorType.Equal:
                return CellFlag.Equal;
            case ComparisonOperatorType.NotEqual:
                return CellFlag.NotEqual;
            case ComparisonOperatorType.Greater:
                return CellFlag.GreaterThan;
            case ComparisonOperatorType.Less:
                return CellFlag.LessThan;
            case ComparisonOperatorType.GreaterOrEqual:
                return CellFlag.GreaterThanOrEqual;
            case ComparisonOperatorType.LessOrEqual:
                return CellFlag.LessThanOrEqual;
            default:
                return CellFlag.Between;
        }
    }

    /// <summary>
    /// Most members map to the same name, but three differ: Expression becomes Formula, Top10
    /// becomes TopBottom, and AboveAverage becomes Average. CellKind4.CellValue has no case and
    /// reaches ConditionalFormatType.CellValue through the default, as does any other unlisted
    /// member.
    /// </summary>
    internal static ConditionalFormatType ToConditionalFormatType(CellKind4 value)
    {
        switch (value)
        {
            case CellKind4.Expression:
                return ConditionalFormatType.Formula;
            case CellKind4.ColorScale:
                return ConditionalFormatType.ColorScale;
            case CellKind4.DataBar:
                return ConditionalFormatType.DataBar;
            case CellKind4.IconSet:
                return ConditionalFormatType.IconSet;
            case CellKind4.Top10:
                return ConditionalFormatType.TopBottom;
            case CellKind4.UniqueValues:
                return ConditionalFormatType.UniqueValues;
            case CellKind4.DuplicateValues:
                return ConditionalFormatType.DuplicateValues;
            case CellKind4.ContainsText:
                return ConditionalFormatType.ContainsText;
            case CellKind4.NotContainsText:
                return ConditionalFormatType.NotContainsText;
            case CellKind4.BeginsWith:
                return ConditionalFormatType.BeginsWith;
            case CellKind4.EndsWith:
                return ConditionalFormatType.EndsWith;
            case CellKind4.ContainsBlanks:
                return ConditionalFormatType.ContainsBlanks;
            case CellKind4.NotContainsBlanks:
                return ConditionalFormatType.NotContainsBlanks;
            case CellKind4.ContainsErrors:
                return ConditionalFormatType.ContainsErrors;
            case CellKind4.NotContainsErrors:
                return ConditionalFormatType.NotContainsErrors;
            case CellKind4.TimePeriod:
                return ConditionalFormatType.TimePeriod;
            case CellKind4.AboveAverage:
                return ConditionalFormatType.Average;
            default:
                return ConditionalFormatType.CellValue;
        }
    }

    /// <summary>
    /// Inverse of ToConditionalFormatType, with the cases in a different order but the same
    /// seventeen explicit pairs. The fallback, CellKind4.CellValue, matches the fallback of
    /// ToConditionalFormatType, so all eighteen pairs round-trip.
    /// </summary>
    internal static CellKind4 FromConditionalFormatType(ConditionalFormatType value)
    {
        switch (value)
        {
            case ConditionalFormatType.Formula:
                return CellKind4.Expression;
            case ConditionalFormatType.DataBar:
                return CellKind4.DataBar;
            case ConditionalFormatType.IconSet:
                return CellKind4.IconSet;
            case ConditionalFormatType.ColorScale:
                return CellKind4.ColorScale;
            case ConditionalFormatType.BeginsWith:
                return CellKind4.BeginsWith;
            case ConditionalFormatType.ContainsText:
                return CellKind4.ContainsText;
            case ConditionalFormatType.EndsWith:
                return CellKind4.EndsWith;
            case ConditionalFormatType.NotContainsText:
                return CellKind4.NotContainsText;
            case ConditionalFormatType.TopBottom:
                return CellKind4.Top10;
            case ConditionalFormatType.Average:
                return CellKind4.AboveAverage;
            case ConditionalFormatType.ContainsBlanks:
                return CellKind4.ContainsBlanks;
            case ConditionalFormatType.ContainsErrors:
                return CellKind4.ContainsErrors;
            case ConditionalFormatType.DuplicateValues:
                return CellKind4.DuplicateValues;
            case ConditionalFormatType.NotContainsBlanks:
                return CellKind4.NotContainsBlanks;
            case ConditionalFormatType.NotContainsErrors:
                return CellKind4.NotContainsErrors;
            case ConditionalFormatType.TimePeriod:
                return CellKind4.TimePeriod;
            case ConditionalFormatType.UniqueValues:
                return CellKind4.UniqueValues;
            default:
                return CellKind4.CellValue;
        }
    }

    /// <summary>
    /// Auto is the fallback in both directions, so only AutoNoTable and Manual need explicit cases.
    /// Auto round-trips through the two defaults.
    /// </summary>
    internal static ExcelCalculationMode ToExcelCalculationMode(CalculationMode value)
    {
        switch (value)
        {
            case CalculationMode.AutoNoTable:
                return ExcelCalculationMode.AutoNoTable;
            case CalculationMode.Manual:
                return ExcelCalculationMode.Manual;
            default:
                return ExcelCalculationMode.Auto;
        }
    }

    internal static CalculationMode FromExcelCalculationMode(ExcelCalculationMode value)
    {
        switch (value)
        {
            case ExcelCalculationMode.Manual:
                return CalculationMode.Manual;
            case ExcelCalculationMode.AutoNoTable:
                return CalculationMode.AutoNoTable;
            // Reached by ExcelCalculationMode.Auto and by any unlisted member.
            default:
                return CalculationMode.Auto;
        }
    }

    /// <summary>
    /// Two names differ between the types: PageBreakPreview becomes Preview and PageLayout becomes
    /// Layout. Normal, and anything else, falls to the default.
    /// </summary>
    internal static ViewMode ToViewMode(SheetViewMode value)
    {
        switch (value)
        {
            case SheetViewMode.PageBreakPreview:
                return ViewMode.Preview;
            case SheetViewMode.PageLayout:
                return ViewMode.Layout;
            default:
                return ViewMode.Normal;
        }
    }

    /// <summary>
    /// Reverse of ToViewMode. ViewMode.Normal has no case and relies on the default to return
    /// SheetViewMode.Normal, so the three modes round-trip.
    /// </summary>
    internal static SheetViewMode FromViewMode(ViewMode value)
    {
        switch (value)
        {
            case ViewMode.Preview:
                return SheetViewMode.PageBreakPreview;
            case ViewMode.Layout:
                return SheetViewMode.PageLayout;
            default:
                return SheetViewMode.Normal;
        }
    }

    /// <summary>
    /// Only the seven listed PermissionFlags2 members get their own border line. Every other value,
    /// including Code8, takes the EdgeBottom default. The lowercase BordersLineType members
    /// vertical and horizontal are used as they stand.
    /// </summary>
    internal static BordersLineType ToBordersLineType(PermissionFlags2 value)
    {
        switch (value)
        {
            case PermissionFlags2.Code16:
                return BordersLineType.DiagonalDown;
            case PermissionFlags2.Code1:
                return BordersLineType.EdgeLeft;
            case PermissionFlags2.Code2:
                return BordersLineType.EdgeRight;
            case PermissionFlags2.Code4:
                return BordersLineType.EdgeTop;
            case PermissionFlags2.Code64:
                return BordersLineType.vertical;
            case PermissionFlags2.Code63:
                return BordersLineType.horizontal;
            case PermissionFlags2.Code32:
                return BordersLineType.DiagonalUp;
            default:
                return BordersLineType.EdgeBottom;
        }
    }

    /// <summary>
    /// EdgeBottom has no case and, through the default, becomes Code8. ToBordersLineType then sends
    /// Code8 back to EdgeBottom through its own default, so all eight border lines round-trip.
    /// </summary>
    internal static PermissionFlags2 FromBordersLineType(BordersLineType value)
    {
        switch (value)
        {
            case BordersLineType.DiagonalDown:
                return PermissionFlags2.Code16;
            case BordersLineType.DiagonalUp:
                return PermissionFlags2.Code32;
            case BordersLineType.EdgeLeft:
                return PermissionFlags2.Code1;
            case BordersLineType.EdgeTop:
                return PermissionFlags2.Code4;
            case BordersLineType.EdgeRight:
                return PermissionFlags2.Code2;
            case BordersLineType.horizontal:
                return PermissionFlags2.Code63;
            case BordersLineType.vertical:
                return PermissionFlags2.Code64;
            default:
                return PermissionFlags2.Code8;
        }
    }

    /// <summary>
    /// ModifierKey.Code1 through Code13 map in sequence onto the thirteen drawn line styles; for
    /// example, Code8 becomes MediumDashed. Code0 and any other value give LineStyleType.None.
    /// </summary>
    internal static LineStyleType ToLineStyleType(ModifierKey value)
    {
        switch (value)
        {
            case ModifierKey.Code1:
                return LineStyleType.Thin;
            case ModifierKey.Code2:
                return LineStyleType.Medium;
            case ModifierKey.Code3:
                return LineStyleType.Dashed;
            case ModifierKey.Code4:
                return LineStyleType.Dotted;
            case ModifierKey.Code5:
                return LineStyleType.Thick;
            case ModifierKey.Code6:
                return LineStyleType.Double;
            case ModifierKey.Code7:
                return LineStyleType.Hair;
            case ModifierKey.Code8:
                return LineStyleType.MediumDashed;
            case ModifierKey.Code9:
                return LineStyleType.DashDot;
            case ModifierKey.Code10:
                return LineStyleType.MediumDashDot;
            case ModifierKey.Code11:
                return LineStyleType.DashDotDot;
            case ModifierKey.Code12:
                return LineStyleType.MediumDashDotDot;
            case ModifierKey.Code13:
                return LineStyleType.SlantedDashDot;
            default:
                return LineStyleType.None;
        }
    }

    /// <summary>
    /// Exact inverse of ToLineStyleType. None is not listed and returns Code0, which
    /// ToLineStyleType maps back to None, so all fourteen styles round-trip.
    /// </summary>
    internal static ModifierKey FromLineStyleType(LineStyleType value)
    {
        switch (value)
        {
            case LineStyleType.Thin:
                return ModifierKey.Code1;
            case LineStyleType.Medium:
                return ModifierKey.Code2;
            case LineStyleType.Dashed:
                return ModifierKey.Code3;
            case LineStyleType.Dotted:
                return ModifierKey.Code4;
            case LineStyleType.Thick:
                return ModifierKey.Code5;
            case LineStyleType.Double:
                return ModifierKey.Code6;
            case LineStyleType.Hair:
                return ModifierKey.Code7;
            case LineStyleType.MediumDashed:
                return ModifierKey.Code8;
            case LineStyleType.DashDot:
                return ModifierKey.Code9;
            case LineStyleType.MediumDashDot:
                return ModifierKey.Code10;
            case LineStyleType.DashDotDot:
                return ModifierKey.Code11;
            case LineStyleType.MediumDashDotDot:
                return ModifierKey.Code12;
            case LineStyleType.SlantedDashDot:
                return ModifierKey.Code13;
            default:
                return ModifierKey.Code0;
        }
    }

    /// <summary>
    /// GridMode.Item1 and Item2 select Stop and Warning. Item0 and any other value fall to Info.
    /// </summary>
    internal static AlertStyleType ToAlertStyleType(GridMode value)
    {
        switch (value)
        {
            case GridMode.Item1:
                return AlertStyleType.Stop;
            case GridMode.Item2:
                return AlertStyleType.Warning;
            default:
                return AlertStyleType.Info;
        }
    }

    /// <summary>
    /// Info has no case of its own and yields Item0 through the default. This matches the Info
    /// fallback in ToAlertStyleType, so the three styles round-trip.
    /// </summary>
    internal static GridMode FromAlertStyleType(AlertStyleType value)
    {
        switch (value)
        {
            case AlertStyleType.Stop:
                return GridMode.Item1;
            case AlertStyleType.Warning:
                return GridMode.Item2;
            default:
                return GridMode.Item0;
        }
    }

    /// <summary>
    /// Takes the same CellFlag input as ToComparisonOperatorType but uses a different fallback:
    /// Equal is the default here. So CellFlag.None, which has no case, becomes
    /// ValidationComparisonOperator.Equal. Round trip: CellFlag.None becomes Equal, then
    /// CellFlag.Equal, so None is not recovered.
    /// </summary>
    internal static ValidationComparisonOperator ToValidationComparisonOperator(CellFlag value)
    {
        switch (value)
        {
            case CellFlag.Between:
                return ValidationComparisonOperator.Between;
            case CellFlag.GreaterThan:
                return ValidationComparisonOperator.Greater;
            case CellFlag.GreaterThanOrEqual:
                return ValidationComparisonOperator.GreaterOrEqual;
            case CellFlag.LessThan:
                return ValidationComparisonOperator.Less;
            case CellFlag.LessThanOrEqual:
                return ValidationComparisonOperator.LessOrEqual;
            case CellFlag.NotBetween:
                return ValidationComparisonOperator.NotBetween;
            case CellFlag.NotEqual:
                return ValidationComparisonOperator.NotEqual;
            default:
                return ValidationComparisonOperator.Equal;
        }
    }

    /// <summary>
    /// NotEqual is the default here, reached for ValidationComparisonOperator.NotEqual and for any
    /// unlisted member. Equal, which was the fallback in the other direction, has an explicit case
    /// instead.
    /// </summary>
    internal static CellFlag FromValidationComparisonOperator(ValidationComparisonOperator value)
    {
        switch (value)
        {
            case ValidationComparisonOperator.Between:
                return CellFlag.Between;
            case ValidationComparisonOperator.NotBetween:
                return CellFlag.NotBetween;
            case ValidationComparisonOperator.Equal:
                return CellFlag.Equal;
            case ValidationComparisonOperator.Greater:
                return CellFlag.GreaterThan;
            case ValidationComparisonOperator.Less:
                return CellFlag.LessThan;
            case ValidationComparisonOperator.GreaterOrEqual:
                return CellFlag.GreaterThanOrEqual;
            case ValidationComparisonOperator.LessOrEqual:
                return CellFlag.LessThanOrEqual;
            default:
                return CellFlag.NotEqual;
        }
    }

    /// <summary>
    /// Three names change across the mapping: Whole becomes Integer, List becomes User, and Custom
    /// becomes Formula. CellDataKind.None has no case and, like any other unlisted value, becomes
    /// Any.
    /// </summary>
    internal static CellDataType ToCellDataType(CellDataKind value)
    {
        switch (value)
        {
            case CellDataKind.Whole:
                return CellDataType.Integer;
            case CellDataKind.Decimal:
                return CellDataType.Decimal;
            case CellDataKind.List:
                return CellDataType.User;
            case CellDataKind.Date:
                return CellDataType.Date;
            case CellDataKind.Time:
                return CellDataType.Time;
            case CellDataKind.TextLength:
                return CellDataType.TextLength;
            case CellDataKind.Custom:
                return CellDataType.Formula;
            default:
                return CellDataType.Any;
        }
    }

    /// <summary>
    /// Reverse of ToCellDataType. Any has no case and returns CellDataKind.None, which
    /// ToCellDataType maps back to Any, so all eight kinds round-trip.
    /// </summary>
    internal static CellDataKind FromCellDataType(CellDataType value)
    {
        switch (value)
        {
            case CellDataType.Integer:
                return CellDataKind.Whole;
            case CellDataType.Decimal:
                return CellDataKind.Decimal;
            case CellDataType.User:
                return CellDataKind.List;
            case CellDataType.Date:
                return CellDataKind.Date;
            case CellDataType.Time:
                return CellDataKind.Time;
            case CellDataType.TextLength:
                return CellDataKind.TextLength;
            case CellDataType.Formula:
                return CellDataKind.Custom;
            default:
                return CellDataKind.None;
        }
    }

    /// <summary>
    /// Single is the fallback in both directions. So UnderlineKind.Single, which has no case, still
    /// arrives at FontUnderlineType.Single.
    /// </summary>
    internal static FontUnderlineType ToFontUnderlineType(UnderlineKind value)
    {
        switch (value)
        {
            case UnderlineKind.None:
                return FontUnderlineType.None;
            case UnderlineKind.Double:
                return FontUnderlineType.Double;
            case UnderlineKind.SingleAccounting:
                return FontUnderlineType.SingleAccounting;
            case UnderlineKind.DoubleAccounting:
                return FontUnderlineType.DoubleAccounting;
            default:
                return FontUnderlineType.Single;
        }
    }

    /// <summary>
    /// The four named cases mirror those of ToFontUnderlineType in another order. Single and any
    /// unlisted member return UnderlineKind.Single.
    /// </summary>
    internal static UnderlineKind FromFontUnderlineType(FontUnderlineType value)
    {
        switch (value)
        {
            case FontUnderlineType.DoubleAccounting:
                return UnderlineKind.DoubleAccounting;
            case FontUnderlineType.SingleAccounting:
                return UnderlineKind.SingleAccounting;
            case FontUnderlineType.None:
                return UnderlineKind.None;
            case FontUnderlineType.Double:
                return UnderlineKind.Double;
            default:
                return UnderlineKind.Single;
        }
    }

    /// <summary>
    /// VeryHidden corresponds to StrongHidden. Visible and anything unlisted give Visible, so an
    /// unrecognised visibility ends up shown rather than hidden.
    /// </summary>
    internal static WorksheetVisibility ToWorksheetVisibility(SheetVisibility value)
    {
        switch (value)
        {
            case SheetVisibility.Hidden:
                return WorksheetVisibility.Hidden;
            case SheetVisibility.VeryHidden:
                return WorksheetVisibility.StrongHidden;
            default:
                return WorksheetVisibility.Visible;
        }
    }

    /// <summary>
    /// Inverse of ToWorksheetVisibility with the same Visible fallback, so the three states
    /// round-trip.
    /// </summary>
    internal static SheetVisibility FromWorksheetVisibility(WorksheetVisibility value)
    {
        switch (value)
        {
            case WorksheetVisibility.Hidden:
                return SheetVisibility.Hidden;
            case WorksheetVisibility.StrongHidden:
                return SheetVisibility.VeryHidden;
            default:
                return SheetVisibility.Visible;
        }
    }

    /// <summary>
    /// Each named ImageFormat2 option stands for one totals function; for example, Option0 becomes
    /// Sum and Option9 becomes Custom. Option8 is not listed and, like any other value, gives None.
    /// The options are not listed in numeric order, so this table is the reference for which option
    /// means which function.
    /// </summary>
    internal static ExcelTotalsCalculation ToExcelTotalsCalculation(ImageFormat2 value)
    {
        switch (value)
        {
            case ImageFormat2.Option2:
                return ExcelTotalsCalculation.Average;
            case ImageFormat2.Option1:
                return ExcelTotalsCalculation.Count;
            case ImageFormat2.Option6:
                return ExcelTotalsCalculation.CountNums;
            case ImageFormat2.Option3:
                return ExcelTotalsCalculation.Max;
            case ImageFormat2.Option4:
                return ExcelTotalsCalculation.Min;
            case ImageFormat2.Option0:
                return ExcelTotalsCalculation.Sum;
            case ImageFormat2.Option7:
                return ExcelTotalsCalculation.StdDev;
            case ImageFormat2.Option5:
                return ExcelTotalsCalculation.Var;
            case ImageFormat2.Option9:
                return ExcelTotalsCalculation.Custom;
            default:
                return ExcelTotalsCalculation.None;
        }
    }

    /// <summary>
    /// Inverse table. None has no case and returns Option8, which ToExcelTotalsCalculation sends
    /// back to None, so all ten totals functions round-trip.
    /// </summary>
    internal static ImageFormat2 FromExcelTotalsCalculation(ExcelTotalsCalculation value)
    {
        switch (value)
        {
            case ExcelTotalsCalculation.Average:
                return ImageFormat2.Option2;
            case ExcelTotalsCalculation.CountNums:
                return ImageFormat2.Option6;
            case ExcelTotalsCalculation.Count:
                return ImageFormat2.Option1;
            case ExcelTotalsCalculation.Max:
                return ImageFormat2.Option3;
            case ExcelTotalsCalculation.Min:
                return ImageFormat2.Option4;
            case ExcelTotalsCalculation.StdDev:
                return ImageFormat2.Option7;
            case ExcelTotalsCalculation.Custom:
                return ImageFormat2.Option9;
            case ExcelTotalsCalculation.Sum:
                return ImageFormat2.Option0;
            case ExcelTotalsCalculation.Var:
                return ImageFormat2.Option5;
            default:
                return ImageFormat2.Option8;
        }
    }

    /// <summary>
    /// CellAlignment holds both horizontal and vertical members and is also the input of
    /// ToVerticalAlignType. Here a vertical-only member such as Top or Bottom has no case and falls
    /// to General. CenterContinuous becomes CenterAcrossSelection.
    /// </summary>
    internal static HorizontalAlignType ToHorizontalAlignType(CellAlignment value)
    {
        switch (value)
        {
            case CellAlignment.Center:
                return HorizontalAlignType.Center;
            case CellAlignment.CenterContinuous:
                return HorizontalAlignType.CenterAcrossSelection;
            case CellAlignment.Distributed:
                return HorizontalAlignType.Distributed;
            case CellAlignment.Fill:
                return HorizontalAlignType.Fill;
            case CellAlignment.Justify:
                return HorizontalAlignType.Justify;
            case CellAlignment.Left:
                return HorizontalAlignType.Left;
            case CellAlignment.Right:
                return HorizontalAlignType.Right;
            default:
                return HorizontalAlignType.General;
        }
    }

    /// <summary>
    /// Reverse of ToHorizontalAlignType. General has no case and returns CellAlignment.General
    /// through the default, so the eight horizontal alignments round-trip.
    /// </summary>
    internal static CellAlignment FromHorizontalAlignType(HorizontalAlignType value)
    {
        switch (value)
        {
            case HorizontalAlignType.Left:
                return CellAlignment.Left;
            case HorizontalAlignType.Center:
                return CellAlignment.Center;
            case HorizontalAlignType.Right:
                return CellAlignment.Right;
            case HorizontalAlignType.Fill:
                return CellAlignment.Fill;
            case HorizontalAlignType.Justify:
                return CellAlignment.Justify;
            case HorizontalAlignType.CenterAcrossSelection:
                return CellAlignment.CenterContinuous;
            case HorizontalAlignType.Distributed:
                return CellAlignment.Distributed;
            default:
                return CellAlignment.General;
        }
    }

    /// <summary>
    /// Only Top, Bottom, Distributed and Justify have cases. Everything else, including
    /// CellAlignment.Center and horizontal-only members such as Left, yields Center. Justify and
    /// Distributed are accepted both here and by ToHorizontalAlignType, so either axis can read the
    /// same CellAlignment value.
    /// </summary>
    internal static VerticalAlignType ToVerticalAlignType(CellAlignment value)
    {
        switch (value)
        {
            case CellAlignment.Top:
                return VerticalAlignType.Top;
            case CellAlignment.Bottom:
                return VerticalAlignType.Bottom;
            case CellAlignment.Distributed:
                return VerticalAlignType.Distributed;
            case CellAlignment.Justify:
                return VerticalAlignType.Justify;
            default:
                return VerticalAlignType.Center;
        }
    }

    /// <summary>
    /// Center is the default in both directions, so VerticalAlignType.Center returns
    /// CellAlignment.Center without its own case. All five vertical alignments round-trip.
    /// </summary>
    internal static CellAlignment FromVerticalAlignType(VerticalAlignType value)
    {
        switch (value)
        {
            case VerticalAlignType.Top:
                return CellAlignment.Top;
            case VerticalAlignType.Bottom:
                return CellAlignment.Bottom;
            case VerticalAlignType.Justify:
                return CellAlignment.Justify;
            case VerticalAlignType.Distributed:
                return CellAlignment.Distributed;
            default:
                return CellAlignment.Center;
        }
    }
}
