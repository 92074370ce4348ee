/*
 * The enum is backed by uint and holds 0 to 2, a low-12-bit mask (4095), and 0x80000000 with its
 * implicit successors.
 */
using System;

[CLSCompliant(false)]
internal enum CodePoint : uint
{
    Zero,
    One,
    Two,
    Mask = 4095u,
    HighBit = 2147483648u,
    HighBitPlusOne,
    HighBitPlusTwo,
    HighBitPlusThree,
    AllBits = uint.MaxValue,
    HighBitAlt = 2147483648u,
    /// <summary>
    /// 3221225471 is 0xBFFFFFFF, which is every bit set except bit 30.
    /// </summary>
    TopTwoBits = 3221225471u
}
