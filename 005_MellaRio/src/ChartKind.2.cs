/// <summary>
/// Chart kinds numbered 0 through 23 with no gaps; the values are explicit, so adding members
/// elsewhere leaves existing numbers unchanged.
/// </summary>
internal enum ChartKind
{
    Chart0 = 0,
    Chart1 = 1,
    Chart2 = 2,
    Chart3 = 3,
    Chart4 = 4,
    Chart5 = 5,
    Chart6 = 6,
    Chart7 = 7,
    Chart8 = 8,
    Chart9 = 9,
    Chart10 = 10,
    Chart11 = 11,
    Chart12 = 12,
    Chart13 = 13,
    Chart14 = 14,
    Chart15 = 15,
    Chart16 = 16,
    Chart17 = 17,
    Chart18 = 18,
    Chart19 = 19,
    Chart20 = 20,
    Chart21 = 21,
    Chart22 = 22,
    Chart23 = 23
}
