/*
 * Lists COM result codes as uint, because values such as 0x80004005 exceed int.MaxValue, and
 * uint-based enums are not CLS-compliant.
 */
using System;

namespace Spire.CompoundFile.XLS.Native
{
    [System.CLSCompliant(false)]
    internal enum ComErrorCodes : uint
    {
        S_OK = 0x00000000,
        S_FALSE = 0x00000001,
        E_FAIL = 0x80004005,
        E_NOTIMPL = 0x80000001,
        E_INVALIDARG = 0x80070057,
        E_UNEXPECTED = 0x8000FFFF,
        DV_E_FORMATETC = 0x80040064,
        OLE_E_ADVISENOTSUPPORTED = 0x80040003
    }

}
