/*
 * The enum is backed by uint: Invalid is uint.MaxValue, Empty is 0 and also the default, and Full
 * is 1.
 */
using System;

[CLSCompliant(false)]
internal enum ReadState : uint
{
    Invalid = uint.MaxValue,
    Empty = 0u,
    Full = 1u
}
