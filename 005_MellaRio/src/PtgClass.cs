/*
 * Byte codes for token categories: 0 to 7 for the basic kinds, 32 for whitespace, and 0xfc to 0xff
 * for terminator, overflow, deleted and missing markers.
 */
using System;

internal abstract class PtgClass
{
    public const byte Null = 0;
    public const byte Value = 1;
    public const byte Reference = 2;
    public const byte Array = 3;
    public const byte Name = 4;
    public const byte Function = 5;
    public const byte Operator = 6;
    public const byte Parenthesis = 7;

    public const byte Whitespace = 32;

    public const byte Missing = 255;
    public const byte Deleted = 0xfe;
    public const byte Overflow = 0xfd;
    public const byte Terminator = 0xfc;
}
