/*
 * Five single-bit byte flags, plus Flag0 equal to zero, meaning none set.
 */
using System;

[Flags]
internal enum PermissionFlags : byte
{
    Flag0 = 0x00,
    Flag1 = 0x01,
    Flag2 = 0x02,
    Flag3 = 0x04,
    Flag4 = 0x08,
    Flag5 = 0x10
}
