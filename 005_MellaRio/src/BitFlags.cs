/// <summary>
/// Eight single-bit int masks, Bit0 = 1 up to Bit7 = 128, combinable by bitwise OR.
/// </summary>
internal enum BitFlags : int
{
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    Bit6 = 64,
    Bit7 = 128,
}
