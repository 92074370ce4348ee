/*
 * Converts auto-filter enum values in both directions: DateGroupingMode, DynamicFilterMode,
 * ConditionOperator and AutoFilterType on one side, and DateTimeGroupingType, DynamicFilterType,
 * FilterOperatorType and FilterType on the other. There is one static method per direction. Each
 * method is a switch that gives exactly one target member for each source member it names, and
 * sends every other value, including undefined casts, to a fixed fallback member. The methods come
 * in inverse pairs whose fallbacks line up, so converting one way and back returns the starting
 * value for every member a switch names and for the two fallbacks. No state is kept, so the
 * methods can be called in any order.
 */
using MellaRio.Core.Spreadsheet.AutoFilter;

#pragma warning disable CS1591
/// <summary>
/// Holds no fields and is never instantiated. Every member is a static function whose output
/// depends only on its argument. Adding a member to an enum on either side needs a case in both
/// methods of the pair. Otherwise the new value silently lands in the fallback and the pair stops
/// being inverse for it.
/// </summary>
internal class AutoFilterEnumMapper
{
    /// <summary>
    /// Maps a grouping mode to the matching grouping type, for example const_3 to Month and const_0
    /// to Day. const_5 has no case, so it falls to default like any undefined value and yields
    /// Year. ToDateGroupingMode turns Year back into const_5.
    /// </summary>
    internal static DateTimeGroupingType ToDateTimeGroupingType(DateGroupingMode groupingMode)
    {
        // Every branch, default included, reassigns result, so this starting value never reaches
        // the return on its own. Changing it alone changes no output.
        DateTimeGroupingType result = DateTimeGroupingType.Year;
        switch (groupingMode)
        {
            // Listing default first has no effect on matching. C# picks the case whose label
            // equals the value and uses default only when none does.
            default:
                result = DateTimeGroupingType.Year;
                break;
            case DateGroupingMode.const_0:
                result = DateTimeGroupingType.Day;
                break;
            case DateGroupingMode.const_1:
                result = DateTimeGroupingType.Hour;
                break;
            case DateGroupingMode.const_2:
                result = DateTimeGroupingType.Minute;
                break;
            case DateGroupingMode.const_3:
                result = DateTimeGroupingType.Month;
                break;
            case DateGroupingMode.const_4:
                result = DateTimeGroupingType.Second;
                break;
        }

        return result;
    }

    /// <summary>
    /// Inverse of ToDateTimeGroupingType. Year has no case here, so Year and any other unlisted
    /// grouping type give const_5. That is the same member the forward method turns into Year.
    /// </summary>
    internal static DateGroupingMode ToDateGroupingMode(DateTimeGroupingType groupingType)
    {
        DateGroupingMode result = DateGroupingMode.const_5;
        switch (groupingType)
        {
            default:
                result = DateGroupingMode.const_5;
                break;
            case DateTimeGroupingType.Day:
                result = DateGroupingMode.const_0;
                break;
            case DateTimeGroupingType.Hour:
                result = DateGroupingMode.const_1;
                break;
            case DateTimeGroupingType.Minute:
                result = DateGroupingMode.const_2;
                break;
            case DateTimeGroupingType.Month:
                result = DateGroupingMode.const_3;
                break;
            case DateTimeGroupingType.Second:
                result = DateGroupingMode.const_4;
                break;
        }

        return result;
    }

    /// <summary>
    /// Maps a dynamic filter mode to its filter type through a one-to-one table of 34 cases,
    /// const_1 through const_34. const_0 is not listed, so it and any undefined value get
    /// AboveAverage from default. ToDynamicFilterMode sends AboveAverage back to const_0.
    /// </summary>
    internal static DynamicFilterType ToDynamicFilterType(DynamicFilterMode filterMode)
    {
        DynamicFilterType result = DynamicFilterType.AboveAverage;
        switch (filterMode)
        {
            default:
                result = DynamicFilterType.AboveAverage;
                break;
            case DynamicFilterMode.const_1:
                result = DynamicFilterType.BelowAverage;
                break;
            case DynamicFilterMode.const_2:
                result = DynamicFilterType.LastMonth;
                break;
            case DynamicFilterMode.const_3:
                result = DynamicFilterType.LastQuarter;
                break;
            case DynamicFilterMode.const_4:
                result = DynamicFilterType.LastWeek;
                break;
            case DynamicFilterMode.const_5:
                result = DynamicFilterType.LastYear;
                break;
            // The constant numbering does not follow the calendar. const_6 is January, const_7 to
            // const_9 are October to December, and const_10 to const_17 run from Februray to
            // September. A month's place in the year cannot be read from the constant's suffix.
            case DynamicFilterMode.const_6:
                result = DynamicFilterType.January;
                break;
            case DynamicFilterMode.const_7:
                result = DynamicFilterType.October;
                break;
            case DynamicFilterMode.const_8:
                result = DynamicFilterType.November;
                break;
            case DynamicFilterMode.const_9:
                result = DynamicFilterType.December;
                break;
            case DynamicFilterMode.const_10:
                result = DynamicFilterType.Februray;
                break;
            case DynamicFilterMode.const_11:
                result = DynamicFilterType.March;
                break;
            case DynamicFilterMode.const_12:
                result = DynamicFilterType.April;
                break;
            case DynamicFilterMode.const_13:
                result = DynamicFilterType.May;
                break;
            case DynamicFilterMode.const_14:
                result = DynamicFilterType.June;
                break;
            case DynamicFilterMode.const_15:
                result = DynamicFilterType.July;
                break;
            case DynamicFilterMode.const_16:
                result = DynamicFilterType.August;
                break;
            case DynamicFilterMode.const_17:
                result = DynamicFilterType.September;
                break;
            case DynamicFilterMode.const_18:
                result = DynamicFilterType.NextMonth;
                break;
            case DynamicFilterMode.const_19:
                result = DynamicFilterType.NextQuarter;
                break;
            case DynamicFilterMode.const_20:
                result = DynamicFilterType.NextWeek;
                break;
            case DynamicFilterMode.const_21:
                result = DynamicFilterType.NextYear;
                break;
            // None is an ordinary member with its own constant, const_22, not the fallback. The
            // fallback for this pair is AboveAverage on one side and const_0 on the other.
            case DynamicFilterMode.const_22:
                result = DynamicFilterType.None;
                break;
            case DynamicFilterMode.const_23:
                result = DynamicFilterType.Quarter1;
                break;
            case DynamicFilterMode.const_24:
                result = DynamicFilterType.Quarter2;
                break;
            case DynamicFilterMode.const_25:
                result = DynamicFilterType.Quarter3;
                break;
            case DynamicFilterMode.const_26:
                result = DynamicFilterType.Quarter4;
                break;
            case DynamicFilterMode.const_27:
                result = DynamicFilterType.ThisMonth;
                break;
            case DynamicFilterMode.const_28:
                result = DynamicFilterType.ThisQuarter;
                break;
            case DynamicFilterMode.const_29:
                result = DynamicFilterType.ThisWeek;
                break;
            case DynamicFilterMode.const_30:
                result = DynamicFilterType.ThisYear;
                break;
            case DynamicFilterMode.const_31:
                result = DynamicFilterType.Today;
                break;
            case DynamicFilterMode.const_32:
                result = DynamicFilterType.Tomorrow;
                break;
            case DynamicFilterMode.const_33:
                result = DynamicFilterType.YearToDate;
                break;
            case DynamicFilterMode.const_34:
                result = DynamicFilterType.Yesterday;
                break;
        }

        return result;
    }

    /// <summary>
    /// Inverse of ToDynamicFilterType, with the same pairs reversed. AboveAverage has no case, so
    /// it drops into default along with every unlisted type and returns const_0.
    /// </summary>
    internal static DynamicFilterMode ToDynamicFilterMode(DynamicFilterType filterType)
    {
        DynamicFilterMode result = DynamicFilterMode.const_0;
        switch (filterType)
        {
            default:
                result = DynamicFilterMode.const_0;
                break;
            case DynamicFilterType.BelowAverage:
                result = DynamicFilterMode.const_1;
                break;
            case DynamicFilterType.LastMonth:
                result = DynamicFilterMode.const_2;
                break;
            case DynamicFilterType.LastQuarter:
                result = DynamicFilterMode.const_3;
                break;
            case DynamicFilterType.LastWeek:
                result = DynamicFilterMode.const_4;
                break;
            case DynamicFilterType.LastYear:
                result = DynamicFilterMode.const_5;
                break;
            case DynamicFilterType.January:
                result = DynamicFilterMode.const_6;
                break;
            case DynamicFilterType.October:
                result = DynamicFilterMode.const_7;
                break;
            case DynamicFilterType.November:
                result = DynamicFilterMode.const_8;
                break;
            case DynamicFilterType.December:
                result = DynamicFilterMode.const_9;
                break;
            case DynamicFilterType.Februray:
                result = DynamicFilterMode.const_10;
                break;
            case DynamicFilterType.March:
                result = DynamicFilterMode.const_11;
                break;
            case DynamicFilterType.April:
                result = DynamicFilterMode.const_12;
                break;
            case DynamicFilterType.May:
                result = DynamicFilterMode.const_13;
                break;
            case DynamicFilterType.June:
                result = DynamicFilterMode.const_14;
                break;
            case DynamicFilterType.July:
                result = DynamicFilterMode.const_15;
                break;
            case DynamicFilterType.August:
                result = DynamicFilterMode.const_16;
                break;
            case DynamicFilterType.September:
                result = DynamicFilterMode.const_17;
                break;
            case DynamicFilterType.NextMonth:
                result = DynamicFilterMode.const_18;
                break;
            case DynamicFilterType.NextQuarter:
                result = DynamicFilterMode.const_19;
                break;
            case DynamicFilterType.NextWeek:
                result = DynamicFilterMode.const_20;
                break;
            case DynamicFilterType.NextYear:
                result = DynamicFilterMode.const_21;
                break;
            // Because None has an explicit case, it comes back as const_22 after a round trip
            // rather than collapsing into the const_0 fallback.
            case DynamicFilterType.None:
                result = DynamicFilterMode.const_22;
                break;
            case DynamicFilterType.Quarter1:
                result = DynamicFilterMode.const_23;
                break;
            case DynamicFilterType.Quarter2:
                result = DynamicFilterMode.const_24;
                break;
            case DynamicFilterType.Quarter3:
                result = DynamicFilterMode.const_25;
                break;
            case DynamicFilterType.Quarter4:
                result = DynamicFilterMode.const_26;
                break;
            case DynamicFilterType.ThisMonth:
                result = DynamicFilterMode.const_27;
                break;
            case DynamicFilterType.ThisQuarter:
                result = DynamicFilterMode.const_28;
                break;
            case DynamicFilterType.ThisWeek:
                result = DynamicFilterMode.const_29;
                break;
            case DynamicFilterType.ThisYear:
                result = DynamicFilterMode.const_30;
                break;
            case DynamicFilterType.Today:
                result = DynamicFilterMode.const_31;
                break;
            case DynamicFilterType.Tomorrow:
                result = DynamicFilterMode.const_32;
                break;
            case DynamicFilterType.YearToDate:
                result = DynamicFilterMode.const_33;
                break;
            case DynamicFilterType.Yesterday:
                result = DynamicFilterMode.const_34;
                break;
        }

        return result;
    }

    /// <summary>
    /// Maps comparison operators: const_0 to const_5 become LessOrEqual, LessThan, Equal,
    /// GreaterThan, NotEqual and GreaterOrEqual, in that order. Any other value, const_6 included,
    /// gives None.
    /// </summary>
    internal static FilterOperatorType ToFilterOperatorType(ConditionOperator conditionOperator)
    {
        FilterOperatorType result = FilterOperatorType.None;
        switch (conditionOperator)
        {
            default:
                result = FilterOperatorType.None;
                break;
            case ConditionOperator.const_0:
                result = FilterOperatorType.LessOrEqual;
                break;
            case ConditionOperator.const_1:
                result = FilterOperatorType.LessThan;
                break;
            case ConditionOperator.const_2:
                result = FilterOperatorType.Equal;
                break;
            case ConditionOperator.const_3:
                result = FilterOperatorType.GreaterThan;
                break;
            case ConditionOperator.const_4:
                result = FilterOperatorType.NotEqual;
                break;
            case ConditionOperator.const_5:
                result = FilterOperatorType.GreaterOrEqual;
                break;
        }

        return result;
    }

    /// <summary>
    /// Returns a ConditionOperator and undoes ToFilterOperatorType. For example, GreaterThan gives
    /// const_3. None and every unlisted operator type give const_6, which the forward method maps
    /// back to None.
    /// </summary>
    internal static ConditionOperator ToFilterOperatorMode(FilterOperatorType operatorType)
    {
        ConditionOperator result = ConditionOperator.const_6;
        switch (operatorType)
        {
            default:
                result = ConditionOperator.const_6;
                break;
            case FilterOperatorType.LessOrEqual:
                result = ConditionOperator.const_0;
                break;
            case FilterOperatorType.LessThan:
                result = ConditionOperator.const_1;
                break;
            case FilterOperatorType.Equal:
                result = ConditionOperator.const_2;
                break;
            case FilterOperatorType.GreaterThan:
                result = ConditionOperator.const_3;
                break;
            case FilterOperatorType.NotEqual:
                result = ConditionOperator.const_4;
                break;
            case FilterOperatorType.GreaterOrEqual:
                result = ConditionOperator.const_5;
                break;
        }

        return result;
    }

    /// <summary>
    /// Maps an auto-filter kind to a filter type: const_0 to const_5 become ColorFilter,
    /// CustomFilters, DynamicFilter, MultipleFilters, IconFilter and Top10. const_6 and any
    /// undefined kind fall to None.
    /// </summary>
    internal static FilterType ToFilterType(AutoFilterType autoFilterType)
    {
        FilterType result = FilterType.None;
        switch (autoFilterType)
        {
            default:
                result = FilterType.None;
                break;
            case AutoFilterType.const_0:
                result = FilterType.ColorFilter;
                break;
            case AutoFilterType.const_1:
                result = FilterType.CustomFilters;
                break;
            case AutoFilterType.const_2:
                result = FilterType.DynamicFilter;
                break;
            case AutoFilterType.const_3:
                result = FilterType.MultipleFilters;
                break;
            case AutoFilterType.const_4:
                result = FilterType.IconFilter;
                break;
            case AutoFilterType.const_5:
                result = FilterType.Top10;
                break;
        }

        return result;
    }

    /// <summary>
    /// Inverse of ToFilterType. None and unlisted filter types give const_6, which ToFilterType
    /// maps back to None. For example, Top10 gives const_5, and const_5 gives Top10 again.
    /// </summary>
    internal static AutoFilterType ToFilterKindMode(FilterType filterType)
    {
        AutoFilterType result = AutoFilterType.const_6;
        switch (filterType)
        {
            default:
                result = AutoFilterType.const_6;
                break;
            case FilterType.ColorFilter:
                result = AutoFilterType.const_0;
                break;
            case FilterType.CustomFilters:
                result = AutoFilterType.const_1;
                break;
            case FilterType.DynamicFilter:
                result = AutoFilterType.const_2;
                break;
            case FilterType.MultipleFilters:
                result = AutoFilterType.const_3;
                break;
            case FilterType.IconFilter:
                result = AutoFilterType.const_4;
                break;
            case FilterType.Top10:
                result = AutoFilterType.const_5;
                break;
        }

        return result;
    }
}
#pragma warning restore CS1591
