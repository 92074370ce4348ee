/*
 * Four single-bit flags from 1 to 8, combinable with |; for example, First | Fourth is 9.
 */
using System;

[Flags]
internal enum DrawFlags
{
    None = 0,

    First = 1,

    Second = 2,

    Third = 4,

    Fourth = 8
}
