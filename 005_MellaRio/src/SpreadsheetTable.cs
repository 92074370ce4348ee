using System;
using System.IO;

internal class SpreadsheetTable
{
	private const Int32 SIZE = 20;            // Size in byte within a stream
	private Guid myId = Guid.Empty;
	private RecordList myOldRecords = new RecordList();

	internal SpreadsheetTable()
	{
	}

	/// <summary>
	/// Create a record table from a stream
	/// </summary>
	internal SpreadsheetTable(Stream a_stream)
	{
		a_stream.Position = 0;
		BinaryReader bin = new BinaryReader(a_stream, System.Text.Encoding.Unicode);

		UInt16 byteOrder = bin.ReadUInt16();
		UInt16 fileVersion = bin.ReadUInt16();
		if (fileVersion != 0)
			throw new System.NotSupportedException("");

		//record header (2bytes+2bytes+4bytes)
		UInt32 fileVersionEx = bin.ReadUInt32();
		myId = new Guid(bin.ReadBytes(16));

		Int32 numRecords = bin.ReadInt32();
		Int64 remaining = a_stream.Length - a_stream.Position;
		if (numRecords < 0 || numRecords > remaining / SpreadsheetTable.SIZE)
			throw new EndOfStreamException();
		Guid[] myIDs = new Guid[numRecords];
		Int32[] myOffsets = new Int32[numRecords];
		for (int i=0; i<numRecords; ++i)
		{
			myIDs[i] = new Guid(bin.ReadBytes(16));
			myOffsets[i]=bin.ReadInt32();
		}

		for (int i=0; i<numRecords; ++i)
		{
			//move to the current record
			if (myOffsets[i] < 0 || myOffsets[i] > bin.BaseStream.Length)
				throw new InvalidDataException();
			bin.BaseStream.Position = myOffsets[i];
			myOldRecords.Add(new TableRecord(myIDs[i], bin));
		}
	}

	/// <summary>
	/// Saves this instance to a stream.
	/// </summary>
	/// <param name="a_stream">The stream.</param>
	internal void Save(Stream a_stream)
	{
		BinaryWriter bin = new BinaryWriter(a_stream, System.Text.Encoding.Unicode);
		bin.Write((UInt16)(UInt16.MaxValue - 1));
		bin.Write(UInt16.MinValue);
		bin.Write((UInt32)0x00020105);
		bin.Write(myId.ToByteArray());

		bin.Write(myOldRecords.Count);
		Int32 offset = (Int32)a_stream.Position + myOldRecords.Count * SpreadsheetTable.SIZE;

		MemoryStream recs = new MemoryStream();

		for (int i=0; i<myOldRecords.Count; ++i)
		{
			// Write GUID and offsets
			// offset= first record offset+all records length(before current record)
			bin.Write(this.myOldRecords[i].AsGuid().ToByteArray());

			Int32 logOffset = offset + (Int32)recs.Length;
			bin.Write(logOffset);

			byte[] tmpBuffer = myOldRecords[i].AsByteArray();
			recs.Write(tmpBuffer, 0, tmpBuffer.Length);
		}

		a_stream.Write(recs.GetBuffer(), 0, (Int32)recs.Length);
	}

	internal RecordList GetRecords()
	{
		return myOldRecords;
	}
}
