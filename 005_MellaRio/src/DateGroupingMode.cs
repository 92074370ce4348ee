/// <summary>
/// The stored precision of a date filter entry. The filter code names the codes both ways:
/// const_0 to const_5 match down to the day, hour, minute, month, second and year
/// (DateTimeCondition, AutoFilterEnumMapper), and FilterList names the same precisions.
/// </summary>
internal enum DateGroupingMode
{
    const_0,
    const_1,
    const_2,
    const_3,
    const_4,
    const_5,
    Day = const_0,
    Hour = const_1,
    Minute = const_2,
    Month = const_3,
    Second = const_4,
    Year = const_5
}
