internal enum RecordKind3
{
    /// <summary>
    /// Record kinds numbered 0 through 21 with no gaps, so each value in that range has a named
    /// member.
    /// </summary>
    Record0 = 0,
    Record1 = 1,
    Record2 = 2,
    Record3 = 3,
    Record4 = 4,
    Record5 = 5,
    Record6 = 6,
    Record7 = 7,
    Record8 = 8,
    Record9 = 9,
    Record10 = 10,
    Record11 = 11,
    Record12 = 12,
    Record13 = 13,
    Record14 = 14,
    Record15 = 15,
    Record16 = 16,
    Record17 = 17,
    Record18 = 18,
    Record19 = 19,
    Record20 = 20,
    Record21 = 21
}
