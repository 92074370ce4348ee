/// <summary>
/// Declares integer-backed enumerations whose members are named after the number each one holds, so
/// a member's name always tells its value. No member carries an attribute, and no type here has
/// methods; what each value means is decided by the code that reads it.
/// </summary>
internal enum Key : int
{
    /// <summary>
    /// Key values run 0 through 8 with no gaps, so casting any int in that range yields a named
    /// member.
    /// </summary>
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
}

internal enum CellKind5 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
}

internal enum ObjectKind2 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
}

internal enum ErrorCode : int
{
    /// <summary>
    /// ErrorCode runs 0 through 22 with no gaps, and InvalidFormula continues that sequence at 22.
    /// </summary>
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
    Value20 = 20,
    Value21 = 21,
    // A formula text the parser cannot read.
    InvalidFormula = 22,
}

internal enum FrameKind : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}

internal enum CodeKind : int
{
    /// <summary>
    /// CodeKind has no member for 0 or 1, so default(CodeKind) and any zero-initialized field hold
    /// an unnamed value. The members form two separate runs, 2 to 19 and 1000 to 1014.
    /// </summary>
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
    Value1000 = 1000,
    Value1001 = 1001,
    Value1002 = 1002,
    Value1003 = 1003,
    Value1004 = 1004,
    Value1005 = 1005,
    Value1006 = 1006,
    Value1007 = 1007,
    Value1008 = 1008,
    Value1009 = 1009,
    Value1010 = 1010,
    Value1011 = 1011,
    Value1012 = 1012,
    Value1013 = 1013,
    Value1014 = 1014,
}

internal enum PropertyKind : int
{
    /// <summary>
    /// PropertyKind covers 0 through 29 with no gaps.
    /// </summary>
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
    Value20 = 20,
    Value21 = 21,
    Value22 = 22,
    Value23 = 23,
    Value24 = 24,
    Value25 = 25,
    Value26 = 26,
    Value27 = 27,
    Value28 = 28,
    Value29 = 29,
}

internal enum ModeKind : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
}

internal enum ScalarKind : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}

internal enum CharsetCode : int
{
    /// <summary>
    /// CharsetCode members are not declared in numeric order: 174 and 175 follow 153, while 154 and
    /// 155 come just before 255. Each value is set explicitly, so the order of declaration does not
    /// change any value. Together they cover every number from 136 to 175, plus 255.
    /// </summary>
    Value136 = 136,
    Value137 = 137,
    Value138 = 138,
    Value139 = 139,
    Value140 = 140,
    Value141 = 141,
    Value142 = 142,
    Value143 = 143,
    Value144 = 144,
    Value145 = 145,
    Value146 = 146,
    Value147 = 147,
    Value148 = 148,
    Value149 = 149,
    Value150 = 150,
    Value151 = 151,
    Value152 = 152,
    Value153 = 153,
    Value174 = 174,
    Value175 = 175,
    Value156 = 156,
    Value157 = 157,
    Value158 = 158,
    Value159 = 159,
    Value160 = 160,
    Value161 = 161,
    Value162 = 162,
    Value163 = 163,
    Value164 = 164,
    Value165 = 165,
    Value166 = 166,
    Value167 = 167,
    Value168 = 168,
    Value169 = 169,
    Value170 = 170,
    Value171 = 171,
    Value172 = 172,
    Value173 = 173,
    Value154 = 154,
    Value155 = 155,
    Value255 = 255,
}

internal enum AnchorKind2 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}

internal enum BorderStyle10 : int
{
    Value0 = 0,
    Value1 = 1,
}

internal enum PageLayout2 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}

internal enum ValueKind7 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
}

internal enum ValueKind8 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}

internal enum LabelPosition4 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}

internal enum LayoutMode2 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}

internal enum CellFlags4 : int
{
    /// <summary>
    /// CellFlags4 values are distinct powers of two from 1 to 128, so each one sets a single bit
    /// and any combination fits in the low eight bits. There is no member for 0 and no Flags
    /// attribute, so ToString prints a combined value as a plain number.
    /// </summary>
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
    Value64 = 64,
    Value128 = 128,
}

internal enum EdgeKind2 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}

internal enum SizeKind : int
{
    /// <summary>
    /// SizeKind skips 7 and everything from 9 to 32766; 32767 is the largest value a signed 16-bit
    /// integer can hold.
    /// </summary>
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value8 = 8,
    Value32767 = 32767,
}
