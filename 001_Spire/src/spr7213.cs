// spr7213: the country whose spelling a number or date format is written in, as the format engines
// (NumberFormatter, NumberDateFormatter) convert it: German formats write the year as J and the day as T,
// Italian ones the year as a and the day as g. Written from its callers; they only compare the values.
internal enum spr7213
{
    Default = 0,
    UnitedStates = 1,
    Germany = 2,
    Italy = 3
}
