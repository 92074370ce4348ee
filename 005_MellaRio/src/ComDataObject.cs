/*
 * Keeps a COM-visible list of format and handle pairs. AddEntry stores a copy of each pair, Next
 * hands back the first stored pair, and GetEntries returns the list. Every other member returns a
 * fixed nonzero status without reading its arguments.
 */
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Native;
[ComVisible(true)]
[CLSCompliant(false)]
[ClassInterface(ClassInterfaceType.None)]
[Guid("0000010E-0000-0000-C000-000000000046")]
internal class ComDataObject : sprᾩ {
	public uint Next(ref FormatDescriptor pbstmContents, ref DataHandles pstmoid) {
		// An empty list yields a nonzero status instead of reading entries[0]. Zero is the success
		// value, and Next returns it only when an entry exists.
		if (this.entries.Count <= 0) {
			return 0x80040064u;
		}
		PendingEntry d = (PendingEntry)this.entries[0];
		pbstmContents = d.ᜂ();
		pstmoid = d.ᜀ();
		return 0u;
	}
	/// <summary>
	/// The explicit interface member forwards to Next, so both call paths return the same entry and
	/// status.
	/// </summary>
	uint sprᾩ.ᜀ(ref FormatDescriptor pbstmContents, ref DataHandles pstmoid) {
		return this.Next(ref pbstmContents, ref pstmoid);
	}
	public uint FillData(ref FormatDescriptor pmkstmoid, ref DataHandles ppstmoid) {
		return 0x80000001u;
	}
	public uint Describe(ref FormatDescriptor pstmoid) {
		return 0x80000001u;
	}
	public uint Compare(ref FormatDescriptor psstmoidDst, ref FormatDescriptor psstmoidSrc) {
		return 0x80000001u;
	}
	public uint AddEntry(ref FormatDescriptor sstmoid, ref DataHandles pstmoid, int fOnlyIfNotGeneratedYet) {
		FormatDescriptor d = sstmoid;
		DataHandles e = pstmoid;
		// The stored copy takes its own reference on the first pointer, so the entry holds a
		// reference of its own.
		if (IntPtr.Zero != e.ᜁ) {
			Marshal.AddRef(e.ᜁ);
		}
		// Only the copy is cleared, so an entry never keeps the second pointer.
		e.ᜂ = IntPtr.Zero;
		// With a positive flag, the caller's original pointers are released after the copy has
		// been made.
		if (fOnlyIfNotGeneratedYet > 0) {
			if (IntPtr.Zero != pstmoid.ᜁ) {
				Marshal.Release(pstmoid.ᜁ);
			}
			if (IntPtr.Zero != pstmoid.ᜂ) {
				Marshal.Release(pstmoid.ᜂ);
			}
		}
		// Every entry is recorded with DATADIR_SET, whatever the flag.
		this.entries.Add(new PendingEntry(DATADIR.DATADIR_SET, e, d));
		return 0u;
	}
	public uint GetEntries(uint nEnumSources, ref EntryCollection cpdxieEnumInfo) {
		cpdxieEnumInfo = this.entries;
		return 0u;
	}
	/// <summary>
	/// Fetch, Skip and GetHandle share one status, which differs from the one returned by the three
	/// stubs above.
	/// </summary>
	public uint Fetch(ref FormatDescriptor pstmData, uint cbsize, IntPtr pvWriteKey, ref uint pdwKey) {
		return 0x80040003u;
	}
	public uint Skip(uint connection) {
		return 0x80040003u;
	}
	public uint GetHandle(ref IntPtr dwContextData) {
		return 0x80040003u;
	}
	private sprṒ entries = new sprṒ();
}
