/// <summary>
/// The public precision of a date group in an auto-filter: the fields up to it take part in matching.
/// </summary>
public enum DateTimeGroupingType
{
    Year,
    Month,
    Day,
    Hour,
    Minute,
    Second
}
