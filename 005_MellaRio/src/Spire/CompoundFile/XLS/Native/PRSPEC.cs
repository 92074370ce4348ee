/*
 * Held as uint so that PRSPEC_INVALID can be 0xffffffff; the other two members are 0 and 1.
 */
using System;

namespace Spire.CompoundFile.XLS.Native
{
    [System.CLSCompliant(false)]
    internal enum PRSPEC : uint
    {
        PRSPEC_INVALID = 0xffffffff,

        PRSPEC_LPWSTR = (0),

        PRSPEC_PROPID = (1)
    }
}
