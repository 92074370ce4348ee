/// <summary>
/// Numbering starts at Two = 2, so the members run from 2 to 16 and the values 0 and 1 have no
/// name.
/// </summary>
internal enum LineBreakKind
{
    Two = 2,
    Three,
    Four,
    Five,
    Six,
    Seven,
    Eight,
    Nine,
    Ten,
    Eleven,
    Twelve,
    Thirteen,
    Fourteen,
    Fifteen,
    Sixteen
}
