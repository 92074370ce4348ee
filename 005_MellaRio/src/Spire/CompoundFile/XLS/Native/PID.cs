/*
 * Property identifiers are held as uint so that values up to 0xffffffff fit. PID_LOCALE and
 * PID_MIN_READONLY both equal 0x80000000, so ToString on that value may give either name.
 */
using System;

namespace Spire.CompoundFile.XLS.Native
{
    [System.CLSCompliant(false)]
    internal enum PID : uint
    {
        PID_DICTIONARY = 0x00000000,

        PID_CODEPAGE = 0x00000001,

        PID_FIRST_USABLE = 0x00000002,

        PID_FIRST_NAME_DEFAULT = 0x00000fff,

        PID_LOCALE = 0x80000000,

        PID_MODIFY_TIME = 0x80000001,

        PID_SECURITY = 0x80000002,

        PID_BEHAVIOR = 0x80000003,

        PID_ILLEGAL = 0xffffffff,

        PID_MIN_READONLY = 0x80000000,

        PID_MAX_READONLY = 0xbfffffff
    }

}
