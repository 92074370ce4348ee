/// <summary>
/// Gives CellToken1 through CellToken41 numeric codes. Tokens 1 to 40 cover 136 to 175, each value
/// exactly once, but not in order: 19 and 20 are 174 and 175, 21 onward restart at 156, and 39 and
/// 40 are 154 and 155. CellToken41 stands apart at 255.
/// </summary>
internal enum SymbolCode
{
    CellToken1 = 136,
    CellToken2 = 137,
    CellToken3 = 138,
    CellToken4 = 139,
    CellToken5 = 140,
    CellToken6 = 141,
    CellToken7 = 142,
    CellToken8 = 143,
    CellToken9 = 144,
    CellToken10 = 145,
    CellToken11 = 146,
    CellToken12 = 147,
    CellToken13 = 148,
    CellToken14 = 149,
    CellToken15 = 150,
    CellToken16 = 151,
    CellToken17 = 152,
    CellToken18 = 153,
    CellToken19 = 174,
    CellToken20 = 175,
    CellToken21 = 156,
    CellToken22 = 157,
    CellToken23 = 158,
    CellToken24 = 159,
    CellToken25 = 160,
    CellToken26 = 161,
    CellToken27 = 162,
    CellToken28 = 163,
    CellToken29 = 164,
    CellToken30 = 165,
    CellToken31 = 166,
    CellToken32 = 167,
    CellToken33 = 168,
    CellToken34 = 169,
    CellToken35 = 170,
    CellToken36 = 171,
    CellToken37 = 172,
    CellToken38 = 173,
    CellToken39 = 154,
    CellToken40 = 155,
    CellToken41 = 255,
}
