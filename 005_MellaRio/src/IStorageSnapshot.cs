/*
 * COM interface with IUnknown layout fixed to its Guid; declaration order sets vtable slots, and
 * snapshot names cross as LPWStr strings.
 */
using System;
using System.Runtime.InteropServices;

[Guid("00000138-0000-0000-c000-000000000046")]
[CLSCompliant(false)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComConversionLoss]
internal interface IStorageSnapshot
{
	/// <summary>
	/// The buffer goes across as a raw pointer, so the marshaler copies nothing and the caller
	/// supplies the address.
	/// </summary>
	void CopyInfo(uint count, ref Range range, nint buffer);

	void CopyInfoWithFlags(uint count, ref Range range, nint buffer, CodePoint codePoint);

	void Snapshot(uint count, ref Range range);

	void GetSnapshotName(uint id, ref uint length, [MarshalAs(UnmanagedType.LPWStr)] out string name);

	void SetSnapshotName(uint id, ref uint length, [MarshalAs(UnmanagedType.LPWStr)] ref string name);

	void ResetSnapshot(uint id, ref uint length);

	void SetMode(AccessFlags5 flags);

	void Flush();

	int OpenStream(out IStreamBlock stream);

	void SetTimes(ref System.Runtime.InteropServices.ComTypes.FILETIME creationTime, ref System.Runtime.InteropServices.ComTypes.FILETIME accessTime, ref System.Runtime.InteropServices.ComTypes.FILETIME writeTime);

	void SetGuid(ref Guid id);

	void SetStat(ref FileRecord record);
}
