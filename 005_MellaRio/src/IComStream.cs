/*
 * COM interop declaration for a native stream that supports reading, writing, seeking, resizing,
 * copying, commit and revert, region locks, statistics and cloning.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// The IID and the IUnknown interface type let the runtime bind this interface to the native object
/// by vtable slot, so the methods must stay in their declared order.
/// </summary>
[CLSCompliant(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000c-0000-0000-C000-000000000046")]
internal interface IComStream
{
    // Methods
    int ReadBytes([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, ref uint bytesRead);
    int WriteBytes([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, ref uint bytesWritten);
    int SeekPosition(long offset, SeekOrigin origin, out long newPosition);
    int SetStreamSize(ulong size);
    int CopyStreamTo(IComStream target, ulong count, ref ulong bytesRead, ref ulong bytesWritten);
    int CommitChanges(uint flags);
    int RevertChanges();
    int LockRegion(ulong offset, ulong count, uint lockType);
    int UnlockRegion(ulong offset, ulong count, uint lockType);
    int GetStatistics(ref StatStorage statistics, uint flags);
    int CloneStream(ref IComStream clone);
}
