/// <summary>
/// Zero plus six codes from 65530 to 65535, all of which fit in a ushort.
/// </summary>
internal enum ErrorSentinel
{
    Option0 = 0,

    Option1 = 65530,

    Option2 = 65531,

    Option3 = 65532,

    Option4 = 65533,

    Option5 = 65534,

    Option6 = 65535
}
