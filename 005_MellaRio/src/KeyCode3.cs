/// <summary>
/// Forty-one codes that use every number from 136 to 175 once, mostly rising with the index, except
/// that Value18 and Value19 take 174 and 175 while Value38 and Value39 take 154 and 155; Value40 is
/// 255.
/// </summary>
internal enum KeyCode3
{
    Value0 = 136,
    Value1 = 137,
    Value2 = 138,
    Value3 = 139,
    Value4 = 140,
    Value5 = 141,
    Value6 = 142,
    Value7 = 143,
    Value8 = 144,
    Value9 = 145,
    Value10 = 146,
    Value11 = 147,
    Value12 = 148,
    Value13 = 149,
    Value14 = 150,
    Value15 = 151,
    Value16 = 152,
    Value17 = 153,
    Value18 = 174,
    Value19 = 175,
    Value20 = 156,
    Value21 = 157,
    Value22 = 158,
    Value23 = 159,
    Value24 = 160,
    Value25 = 161,
    Value26 = 162,
    Value27 = 163,
    Value28 = 164,
    Value29 = 165,
    Value30 = 166,
    Value31 = 167,
    Value32 = 168,
    Value33 = 169,
    Value34 = 170,
    Value35 = 171,
    Value36 = 172,
    Value37 = 173,
    Value38 = 154,
    Value39 = 155,
    Value40 = 255
}
