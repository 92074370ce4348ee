/*
 * Most flags are combinations: Compound 11 is Basic|Extended, Full 31 contains every member up to
 * Fenced, and Trailing and Wide stand apart.
 */
using System;

[Flags]
internal enum ParseFlags
{
    None = 0,
    Basic = 3,
    Standard = 7,
    Extended = 8,
    Compound = 11,
    Group = 12,
    Scripted = 22,
    Fenced = 30,
    Full = 31,
    Trailing = 64,
    Wide = 0x1000
}
