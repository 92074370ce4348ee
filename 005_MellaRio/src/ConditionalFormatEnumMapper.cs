/*
 * Converts conditional-formatting enum values in both directions. One side is FlagState,
 * ResultKind, CalcMode2, DataBarBorderMode, TimePeriodMode and DataBarAxisMode; the other is the
 * data-bar, text-direction and time-period types. Each pair of static methods is a small table.
 * Named members map one-to-one, and anything else falls to a fixed member, which is also the
 * member the inverse method maps its own fallback to. Nothing is stored between calls.
 */
using MellaRio.Core.Spreadsheet.ConditionalFormatting;

#pragma warning disable CS1591
/// <summary>
/// Only static methods. Each To...Type method has a To... partner returning the mode enum that
/// reverses it.
/// </summary>
internal class ConditionalFormatEnumMapper
{
    /// <summary>
    /// Yields DataBarSameAsPositive only for const_1. const_0 and every other value give
    /// DataBarColor.
    /// </summary>
    internal static DataBarNegativeColorType ToDataBarNegativeColorType(FlagState state)
    {
        DataBarNegativeColorType result = DataBarNegativeColorType.DataBarColor;
        switch (state)
        {
            // This empty case leaves result at its initial value, so the initializer above decides
            // the output for const_0. Changing that initializer would change this mapping.
            case FlagState.const_0:
                break;
            case FlagState.const_1:
                result = DataBarNegativeColorType.DataBarSameAsPositive;
                break;
            default:
                result = DataBarNegativeColorType.DataBarColor;
                break;
        }

        return result;
    }

    /// <summary>
    /// Inverse of ToDataBarNegativeColorType: DataBarSameAsPositive gives const_1, and everything
    /// else gives const_0. The DataBarColor case likewise relies on the initial value.
    /// </summary>
    internal static FlagState ToNegativeColorMode(DataBarNegativeColorType negativeColorType)
    {
        FlagState result = FlagState.const_0;
        switch (negativeColorType)
        {
            case DataBarNegativeColorType.DataBarColor:
                break;
            case DataBarNegativeColorType.DataBarSameAsPositive:
                result = FlagState.const_1;
                break;
            default:
                result = FlagState.const_0;
                break;
        }

        return result;
    }

    /// <summary>
    /// Value1 gives LeftToRight and Value2 gives RightToLeft. Value0 and any unlisted kind both
    /// give Context, so the explicit Value0 case matches what default would produce.
    /// </summary>
    internal static TextDirectionType ToTextDirectionType(ResultKind kind)
    {
        TextDirectionType result = TextDirectionType.Context;
        switch (kind)
        {
            default:
                result = TextDirectionType.Context;
                break;
            case ResultKind.Value0:
                result = TextDirectionType.Context;
                break;
            case ResultKind.Value1:
                result = TextDirectionType.LeftToRight;
                break;
            case ResultKind.Value2:
                result = TextDirectionType.RightToLeft;
                break;
        }

        return result;
    }

    /// <summary>
    /// Reverse of ToTextDirectionType. Context and any unlisted direction give Value0, so the round
    /// trip is exact for the three named members.
    /// </summary>
    internal static ResultKind ToTextDirectionMode(TextDirectionType textDirectionType)
    {
        ResultKind result = ResultKind.Value0;
        switch (textDirectionType)
        {
            default:
                result = ResultKind.Value0;
                break;
            case TextDirectionType.Context:
                result = ResultKind.Value0;
                break;
            case TextDirectionType.LeftToRight:
                result = ResultKind.Value1;
                break;
            case TextDirectionType.RightToLeft:
                result = ResultKind.Value2;
                break;
        }

        return result;
    }

    /// <summary>
    /// Only const_1 yields a gradient fill. Every other mode, the zero value included, yields
    /// DataBarFillSolid.
    /// </summary>
    internal static DataBarFillType ToDataBarFillType(CalcMode2 fillMode)
    {
        DataBarFillType result = DataBarFillType.DataBarFillSolid;
        // Comparing with the literal 0 tests for the enum's zero value, which C# allows for any
        // enum without a cast. The zero branch and the non-const_1 branch produce the same solid
        // fill.
        if (fillMode != 0)
        {
            if (fillMode == CalcMode2.const_1)
            {
                result = DataBarFillType.DataBarFillGradient;
            }
            else
            {
                result = DataBarFillType.DataBarFillSolid;
            }
        }
        else
        {
            result = DataBarFillType.DataBarFillSolid;
        }

        return result;
    }

    /// <summary>
    /// Gives const_1 only for DataBarFillGradient and const_0 otherwise, the zero value included.
    /// For example, DataBarFillGradient becomes const_1, which ToDataBarFillType turns back into
    /// DataBarFillGradient.
    /// </summary>
    internal static CalcMode2 ToDataBarFillMode(DataBarFillType fillType)
    {
        CalcMode2 result = CalcMode2.const_0;
        if (fillType != 0)
        {
            if (fillType == DataBarFillType.DataBarFillGradient)
            {
                result = CalcMode2.const_1;
            }
            else
            {
                result = CalcMode2.const_0;
            }
        }
        else
        {
            result = CalcMode2.const_0;
        }

        return result;
    }

    /// <summary>
    /// const_1 gives DataBarBorderSolid. const_0 keeps the initial DataBarBorderNone through its
    /// empty case, and any other value reaches the same member through default.
    /// </summary>
    internal static DataBarBorderType ToDataBarBorderType(DataBarBorderMode borderMode)
    {
        DataBarBorderType result = DataBarBorderType.DataBarBorderNone;
        switch (borderMode)
        {
            case DataBarBorderMode.const_0:
                break;
            case DataBarBorderMode.const_1:
                result = DataBarBorderType.DataBarBorderSolid;
                break;
            default:
                result = DataBarBorderType.DataBarBorderNone;
                break;
        }

        return result;
    }

    /// <summary>
    /// Inverse of ToDataBarBorderType: DataBarBorderSolid gives const_1. DataBarBorderNone keeps
    /// the initial const_0 through its empty case, and anything unlisted gets const_0 from default.
    /// </summary>
    internal static DataBarBorderMode ToDataBarBorderMode(DataBarBorderType borderType)
    {
        DataBarBorderMode result = DataBarBorderMode.const_0;
        switch (borderType)
        {
            case DataBarBorderType.DataBarBorderNone:
                break;
            case DataBarBorderType.DataBarBorderSolid:
                result = DataBarBorderMode.const_1;
                break;
            default:
                result = DataBarBorderMode.const_0;
                break;
        }

        return result;
    }

    /// <summary>
    /// Maps const_0 to const_9 onto Today, Yesterday, Tomorrow, Last7Days, ThisMonth, LastMonth,
    /// NextMonth, ThisWeek, LastWeek and NextWeek, in that order. Unknown values also give Today,
    /// the same as const_0.
    /// </summary>
    internal static TimePeriodType ToTimePeriodType(TimePeriodMode periodMode)
    {
        TimePeriodType result = TimePeriodType.Today;
        switch (periodMode)
        {
            default:
                result = TimePeriodType.Today;
                break;
            case TimePeriodMode.const_0:
                result = TimePeriodType.Today;
                break;
            case TimePeriodMode.const_1:
                result = TimePeriodType.Yesterday;
                break;
            case TimePeriodMode.const_2:
                result = TimePeriodType.Tomorrow;
                break;
            case TimePeriodMode.const_3:
                result = TimePeriodType.Last7Days;
                break;
            case TimePeriodMode.const_4:
                result = TimePeriodType.ThisMonth;
                break;
            case TimePeriodMode.const_5:
                result = TimePeriodType.LastMonth;
                break;
            case TimePeriodMode.const_6:
                result = TimePeriodType.NextMonth;
                break;
            case TimePeriodMode.const_7:
                result = TimePeriodType.ThisWeek;
                break;
            case TimePeriodMode.const_8:
                result = TimePeriodType.LastWeek;
                break;
            case TimePeriodMode.const_9:
                result = TimePeriodType.NextWeek;
                break;
        }

        return result;
    }

    /// <summary>
    /// Inverse table; for example, LastWeek gives const_8. Today and unlisted period types give
    /// const_0.
    /// </summary>
    internal static TimePeriodMode ToTimePeriodMode(TimePeriodType timePeriodType)
    {
        TimePeriodMode result = TimePeriodMode.const_0;
        switch (timePeriodType)
        {
            default:
                result = TimePeriodMode.const_0;
                break;
            case TimePeriodType.Today:
                result = TimePeriodMode.const_0;
                break;
            case TimePeriodType.Yesterday:
                result = TimePeriodMode.const_1;
                break;
            case TimePeriodType.Tomorrow:
                result = TimePeriodMode.const_2;
                break;
            case TimePeriodType.Last7Days:
                result = TimePeriodMode.const_3;
                break;
            case TimePeriodType.ThisMonth:
                result = TimePeriodMode.const_4;
                break;
            case TimePeriodType.LastMonth:
                result = TimePeriodMode.const_5;
                break;
            case TimePeriodType.NextMonth:
                result = TimePeriodMode.const_6;
                break;
            case TimePeriodType.ThisWeek:
                result = TimePeriodMode.const_7;
                break;
            case TimePeriodType.LastWeek:
                result = TimePeriodMode.const_8;
                break;
            case TimePeriodType.NextWeek:
                result = TimePeriodMode.const_9;
                break;
        }

        return result;
    }

    /// <summary>
    /// const_0 gives DataBarAxisAutomatic, const_1 gives DataBarAxisMidpoint and const_2 gives
    /// DataBarAxisNone. Anything else is treated as automatic.
    /// </summary>
    internal static DataBarAxisPosition ToDataBarAxisPosition(DataBarAxisMode axisMode)
    {
        DataBarAxisPosition result = DataBarAxisPosition.DataBarAxisAutomatic;
        switch (axisMode)
        {
            default:
                result = DataBarAxisPosition.DataBarAxisAutomatic;
                break;
            case DataBarAxisMode.const_0:
                result = DataBarAxisPosition.DataBarAxisAutomatic;
                break;
            case DataBarAxisMode.const_1:
                result = DataBarAxisPosition.DataBarAxisMidpoint;
                break;
            case DataBarAxisMode.const_2:
                result = DataBarAxisPosition.DataBarAxisNone;
                break;
        }

        return result;
    }

    /// <summary>
    /// Inverse of ToDataBarAxisPosition. Automatic and unlisted positions give const_0, while
    /// DataBarAxisNone keeps its own const_2 and is not confused with the fallback.
    /// </summary>
    internal static DataBarAxisMode ToDataBarAxisMode(DataBarAxisPosition axisPosition)
    {
        DataBarAxisMode result = DataBarAxisMode.const_0;
        switch (axisPosition)
        {
            default:
                result = DataBarAxisMode.const_0;
                break;
            case DataBarAxisPosition.DataBarAxisAutomatic:
                result = DataBarAxisMode.const_0;
                break;
            case DataBarAxisPosition.DataBarAxisMidpoint:
                result = DataBarAxisMode.const_1;
                break;
            case DataBarAxisPosition.DataBarAxisNone:
                result = DataBarAxisMode.const_2;
                break;
        }

        return result;
    }
}
#pragma warning restore CS1591
