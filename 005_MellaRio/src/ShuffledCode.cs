internal enum ShuffledCode
{
    /// <summary>
    /// Codes 0 through 29, each present exactly once but declared out of order. The values are
    /// explicit, so reordering these lines does not change any number.
    /// </summary>
    Code18 = 18,
    Code8 = 8,
    Code3 = 3,
    Code22 = 22,
    Code11 = 11,
    Code5 = 5,
    Code25 = 25,
    Code15 = 15,
    Code19 = 19,
    Code28 = 28,
    Code29 = 29,
    Code13 = 13,
    Code9 = 9,
    Code7 = 7,
    Code12 = 12,
    Code14 = 14,
    Code1 = 1,
    Code2 = 2,
    Code4 = 4,
    Code23 = 23,
    Code6 = 6,
    Code26 = 26,
    Code16 = 16,
    Code20 = 20,
    Code24 = 24,
    Code27 = 27,
    Code17 = 17,
    Code21 = 21,
    Code10 = 10,
    Code0 = 0
}
