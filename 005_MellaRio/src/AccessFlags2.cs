/*
 * Flag set in which Both equals First and Second combined, which is 3.
 */
using System;

[Flags]
internal enum AccessFlags2
{
    None = 0,

    First = 1,

    Second = 2,

    Both = 3
}
