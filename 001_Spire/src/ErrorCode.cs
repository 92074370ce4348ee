/// <summary>
/// Four members with negative values, Error1 as -1 down to Error4 as -4.
/// </summary>
internal enum ErrorCode
{
    Error1 = -1,
    Error2 = -2,
    Error3 = -3,
    Error4 = -4
}
