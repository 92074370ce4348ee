/*
 * COM interop enumerator over StatStorage entries. Its IID binds it to the native enumerator by
 * vtable slot, so its methods must keep their order.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false), Guid("0000000d-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStreamEnumerator
{
    // Methods
    int NextItems(uint count, ref StatStorage item, ref uint fetched);
    int SkipItems(uint count);
    int ResetEnumeration();
    int CloneEnumerator(ref IStreamEnumerator clone);
}
