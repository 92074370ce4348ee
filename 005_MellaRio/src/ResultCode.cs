internal enum ResultCode
{
    /// <summary>
    /// Result codes 0 through 13, each present once and declared out of numeric order.
    /// </summary>
    Code9 = 9,
    Code11 = 11,
    Code3 = 3,
    Code4 = 4,
    Code6 = 6,
    Code7 = 7,
    Code10 = 10,
    Code12 = 12,
    Code8 = 8,
    Code0 = 0,
    Code2 = 2,
    Code13 = 13,
    Code5 = 5,
    Code1 = 1,
}
