/*
 * Three single-bit flags; Both is First | Second (3), and All is all three (7).
 */
using System;

[Flags]
internal enum TextAlignFlags
{
    None = 0,

    First = 1,

    Second = 2,

    Third = 4,

    Both = 3,

    All = 7
}
