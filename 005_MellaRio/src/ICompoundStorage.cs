/*
 * Declares a COM interface, identified by its GUID, for reading, writing and deleting properties
 * and their names, committing or reverting changes, and setting times and class. It is
 * IUnknown-based, so its methods bind to vtable slots in declaration order and must not be
 * reordered.
 */
using Spire.CompoundFile.XLS.Native;

[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[System.Runtime.InteropServices.Guid("00000138-0000-0000-C000-000000000046")]
[System.CLSCompliant(false), System.Runtime.InteropServices.ComConversionLoss]
internal interface ICompoundStorage
{
    /// <summary>
    /// count gives how many spec entries are passed starting at specs; values is an unmanaged
    /// pointer.
    /// </summary>
    void ReadMultiple(uint count, ref sprℱ specs, nint values);
    void WriteMultiple(uint count, ref sprℱ specs, nint values, PID firstId);
    void DeleteMultiple(uint count, ref sprℱ specs);
    /// <summary>
    /// Names are marshaled as null-terminated UTF-16 strings (LPWStr).
    /// </summary>
    void ReadPropertyNames(uint count, ref uint ids, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] out string names);
    void WritePropertyNames(uint count, ref uint ids, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] ref string names);
    void DeletePropertyNames(uint count, ref uint ids);
    void Commit(STGC flags);
    void Revert();
    int Enum(out sprᶒ enumerator);
    /// <summary>
    /// All three times use the COM FILETIME structure and are passed by reference.
    /// </summary>
    void SetTimes(ref System.Runtime.InteropServices.ComTypes.FILETIME created, ref System.Runtime.InteropServices.ComTypes.FILETIME accessed, ref System.Runtime.InteropServices.ComTypes.FILETIME modified);
    void SetClass(ref System.Guid classId);
    void Stat(ref fp statistics);
}
