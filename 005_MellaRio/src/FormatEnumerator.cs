/*
 * Keeps a list of format entries received through SetData and exposes them through COM-visible
 * methods that return unsigned status codes, with zero for success. SetData takes its own
 * reference on the data pointer before storing the target and pointers. Next reports the first
 * stored entry, and EnumFormats hands back the collection itself. The remaining methods do no work
 * and return fixed nonzero codes.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Security;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Native;

[ComVisible(true)]
[CLSCompliant(false)]
[Guid("0000010e-0000-0000-C000-000000000046")]
[ClassInterface(ClassInterfaceType.None)]
internal class FormatEnumerator : EnumeratorBase
{
	public uint Next(ref ComTarget target, ref ComPointers pointers)
	{
		// An empty list returns a nonzero code and leaves both ref arguments unchanged.
		if (entries.Count <= 0)
		{
			return 2147745892u;
		}
		// Always reads index 0 and removes nothing.
		InterfaceEntry entry = (InterfaceEntry)entries[0];
		target = entry.GetTarget();
		pointers = entry.GetPointers();
		return 0u;
	}

	public uint GetDataHere(ref ComTarget target, ref ComPointers pointers)
	{
		return 2147483649u;
	}

	public uint QueryGetData(ref ComTarget target)
	{
		return 2147483649u;
	}

	public uint GetCanonicalFormat(ref ComTarget target, ref ComTarget result)
	{
		return 2147483649u;
	}

	public uint SetData(ref ComTarget target, ref ComPointers pointers, int release)
	{
		ComTarget storedTarget = target;
		ComPointers storedPointers = pointers;
		if (IntPtr.Zero != storedPointers.DataPointer)
		{
			// AddRef keeps the stored data pointer alive apart from the caller's own reference.
			Marshal.AddRef(storedPointers.DataPointer);
		}
		storedPointers.ReleasePointer = IntPtr.Zero;
		// A positive release value makes this method drop the caller's references once they have
		// been recorded.
		if (release > 0)
		{
			if (IntPtr.Zero != pointers.DataPointer)
			{
				Marshal.Release(pointers.DataPointer);
			}
			if (IntPtr.Zero != pointers.ReleasePointer)
			{
				Marshal.Release(pointers.ReleasePointer);
			}
		}
		entries.Add(new InterfaceEntry(DATADIR.DATADIR_SET, storedPointers, storedTarget));
		return 0u;
	}

	public uint EnumFormats(uint direction, ref EntryList2 list)
	{
		// Hands out the shared collection, so later SetData calls show up through it. The
		// direction argument is ignored.
		list = entries;
		return 0u;
	}

	public uint AddAdvise(ref ComTarget target, uint flags, nint sink, ref uint connection)
	{
		return 2147745795u;
	}

	public uint RemoveAdvise(uint connection)
	{
		return 2147745795u;
	}

	public uint EnumAdvise(ref nint enumerator)
	{
		return 2147745795u;
	}

	private EntryCollection entries = new EntryCollection();
}
