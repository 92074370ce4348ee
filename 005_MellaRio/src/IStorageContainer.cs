/*
 * COM interface with IUnknown layout, fixed to its Guid, over named streams and child storages:
 * create, open, copy, move, commit, revert, enumerate, destroy, rename, set times, class, state
 * bits and stat. Declaration order sets the vtable slots, so members must stay in order and keep
 * their parameter positions.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("0000000b-0000-0000-C000-000000000046")]
internal interface IStorageContainer
{
	/// <summary>
	/// The stream comes back through ref here, not out as in OpenStream, so the caller must pass an
	/// initialized variable, which may be null.
	/// </summary>
	int CreateStream([MarshalAs(UnmanagedType.LPWStr)] string name, ViewOptions mode, uint reserved1, uint reserved2, ref IComStream stream);

	int OpenStream([MarshalAs(UnmanagedType.LPWStr)] string name, uint reserved1, ViewOptions mode, uint reserved2, out IComStream stream);

	int CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string name, ViewOptions mode, uint reserved1, uint reserved2, out IStorageContainer storage);

	int OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string name, nint priority, ViewOptions mode, nint exclude, uint reserved, out IStorageContainer storage);

	int CopyElementsTo(uint excludeCount, nint excludeIds, nint excludeNames, IStorageContainer destination);

	int MoveElementTo(string name, IStorageContainer destination, string newName, uint flags);

	int Commit(uint flags);

	int Revert();

	int EnumElements(uint reserved1, nint reserved2, uint reserved3, ref IStreamEnumerator enumerator);

	int DestroyElement(string name);

	int RenameElement(string oldName, string newName);

	int SetElementTimes(string name, ref System.Runtime.InteropServices.ComTypes.FILETIME creationTime, ref System.Runtime.InteropServices.ComTypes.FILETIME accessTime, ref System.Runtime.InteropServices.ComTypes.FILETIME writeTime);

	int SetClass(ref Guid classId);

	int SetStateBits(uint stateBits, uint mask);

	int Stat(ref StatStorage stat, uint flags);
}
