/*
 * Declares a COM interface, called through IUnknown, that binds, registers and enumerates storage
 * objects keyed by a format GUID; COM calls by slot, so the declared order of the methods must
 * match the native layout.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0000013a-0000-0000-c000-000000000046"), ComConversionLoss, CLSCompliant(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IComObjectFactory
{
    void Bind(ref Guid formatId, ref Guid classId, uint flags, ViewOptions mode, out IStorageSnapshot storage);

    /// <summary>
    /// PreserveSig makes TryBind return the raw HRESULT as an int, while a failing HRESULT from
    /// Bind is raised as an exception.
    /// </summary>
    [PreserveSig]
    int TryBind(ref Guid formatId, ViewOptions mode, out IStorageSnapshot storage);

    void Register(ref Guid formatId);
    void EnumerateObjects(out IRootStorage enumerator);
}
