/*
 * Stores a list of GUID-keyed entries in a binary stream. The stream constructor rewinds, checks a
 * header and reads a directory of 20-byte records into entries, then has each entry read its own
 * data. Save writes the same header and directory with placeholder offsets, then fills each one in
 * with its entry's start position just before that entry writes itself.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal partial class EntryTable
{
	private const int ByteOrder = 65534;

	private static readonly Guid FormatId;

	private int state = -1;

	private List<TableEntry2> entries = new List<TableEntry2>();

	public List<TableEntry2> GetEntries()
	{
		return entries;
	}

	public EntryTable()
	{
	}

	public EntryTable(Stream A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("source");
		}
		// Parsing always starts at offset zero, whatever the caller's position was.
		A_0.Position = 0L;
		ReadHeader(A_0);
		ReadEntryData(A_0);
	}

	private void ReadEntryData(Stream A_0)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			TableEntry2 obj = entries[i];
			obj.iaz(A_0);
		}
	}

	private void ReadHeader(Stream A_0)
	{
		byte[] array = new byte[16];
		A_0.Read(array, 0, 4);
		int num = BitConverter.ToInt32(array, 0);
		// The marker must match the 65534 that WriteTable writes first.
		if (num != ByteOrder)
		{
			throw new IOException();
		}
		A_0.Read(array, 0, 2);
		A_0.Read(array, 0, 2);
		A_0.Read(array, 0, 16);
		A_0.Read(array, 0, 4);
		int num5 = BitConverter.ToInt32(array, 0);
		// Each directory record is a 16-byte GUID plus 4 bytes, so with 100 bytes left at most 5
		// records fit.
		if (num5 < 0 || num5 > (A_0.Length - A_0.Position) / 20)
		{
			throw new IOException();
		}
		for (int i = 0; i < num5; i++)
		{
			A_0.Read(array, 0, 16);
			Guid id = new Guid(array);
			int num2 = StreamHelper.pml(A_0, array);
			entries.Add(new TableEntry2(id, num2));
		}
	}

	private void WriteEntryData(Stream A_0)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			TableEntry2 obj = entries[i];
			obj.iay(A_0);
		}
	}

	private void WriteTable(Stream A_0)
	{
		StreamHelper.pmk(A_0, 65534);
		StreamHelper.pmm(A_0, (short)261);
		StreamHelper.pmm(A_0, (short)2);
		for (int i = 0; i < 16; i++)
		{
			A_0.WriteByte(0);
		}
		int num = entries.Count;
		StreamHelper.pmk(A_0, num);
		// Placeholder positions are kept so the second loop can backpatch them.
		List<long> list = new List<long>();
		for (int j = 0; j < num; j++)
		{
			TableEntry2 obj = entries[j];
			Guid guid = obj.iba();
			byte[] buffer = guid.ToByteArray();
			A_0.Write(buffer, 0, buffer.Length);
			list.Add(A_0.Position);
			StreamHelper.pmk(A_0, 0);
		}
		for (int k = 0; k < num; k++)
		{
			TableEntry2 obj2 = entries[k];
			// The entry's data starts here, so this offset goes into its directory slot before the
			// data is written.
			long position = A_0.Position;
			A_0.Position = list[k];
			StreamHelper.pmk(A_0, (int)position);
			A_0.Position = position;
			obj2.iay(A_0);
		}
	}

	public void Save(Stream A_0)
	{
		WriteTable(A_0);
	}

	static EntryTable()
	{
		FormatId = new Guid("{a420e4e7-b597-45e3-8448-123dc855ac77}");
	}
}
