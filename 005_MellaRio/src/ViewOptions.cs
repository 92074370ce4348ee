/*
 * Int flags that combine bitwise, where Flag0, Flag10 and Flag11 all equal zero.
 */
using System;

[Flags]
internal enum ViewOptions
{
    Flag0 = 0x0,
    Flag1 = 0x00000001,
    Flag2 = 0x00000002,
    Flag3 = 0x00000040,
    /// <summary>
    /// Flag4 is 0x30, which is the union of Flag5 and Flag6.
    /// </summary>
    Flag4 = 0x00000030,
    Flag5 = 0x00000020,
    Flag6 = 0x00000010,
    Flag7 = 0x00040000,
    Flag8 = 0x00001000,
    Flag9 = 0x00020000,
    Flag10 = 0x0,
    Flag11 = 0x0,
    Flag12 = 0x00010000,
    Flag13 = 0x00100000,
    Flag14 = 0x00200000,
    Flag15 = 0x08000000,
    Flag16 = 0x00400000,
    Flag17 = 0x04000000
}
