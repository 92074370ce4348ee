/*
 * Four single-bit byte flags that combine with bitwise OR into one value.
 */
using System;

[Flags]
internal enum FeatureFlags : byte
{
    Flag0 = 0x01,
    Flag1 = 0x02,
    Flag2 = 0x04,
    Flag3 = 0x08
}
