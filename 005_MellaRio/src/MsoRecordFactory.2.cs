/*
 * Maps drawing record type codes to prototype MsoRecord instances, filled once by the static
 * constructor. Each read looks up the prototype for a type, falls back to the entry at 65535 when
 * the type is not registered, clones it and has the clone read itself, so parsed data lands in the
 * clone rather than the stored instance. Overloads without a type first take the 16-bit type from
 * bytes 2–3 of the record's header. Context overloads hand the context to the clone before reading
 * and call __ne629fa6598d732768f7c726b afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
internal partial class MsoRecordFactory
{
	// Fields
	private static Dictionary<int, MsoRecord> s_records;

	// Constructors
	static MsoRecordFactory()
	{
		// The table must exist before InitializeRecords adds to it; this runs once, before any
		// static member is used.
		s_records = new Dictionary<int, MsoRecord>();
		InitializeRecords();
	}
	/// <summary>
	/// A private constructor means no instances; every member is static.
	/// </summary>
	private MsoRecordFactory()
	{
	}

	// Methods
	public static MsoRecord ReadRecord(MsoRecord parent, MsoRecords type, byte[] data, ref int offset)
	{
		// Starting from the 65535 entry, which InitializeRecords registers as NullRecord, means an
		// unknown type code still yields a record instead of throwing.
		MsoRecord record = s_records[65535];
		if (s_records.ContainsKey((int)type))
		{
			record = s_records[(int)type];
		}
		record = record.Clone() as MsoRecord;
		record.ffc(data, offset);
		// The 8 covers header bytes not counted in Length; for example, a record at offset 100
		// with Length 24 leaves offset at 132, the next record's start.
		offset += record.Length + 8;
		return record;
	}
	public static MsoRecord ReadRecord(MsoRecord parent, MsoRecords type, byte[] data, ref int offset, ParseContext2 context)
	{
		MsoRecord record = s_records[65535];
		if (s_records.ContainsKey((int)type))
		{
			record = s_records[(int)type];
		}
		record = record.Clone() as MsoRecord;
		// The context is set before the byte read so that read can use it.
		record.ffc(context);
		record.ffc(data, offset);
		record.__ne629fa6598d732768f7c726b();
		offset += record.Length + 8;
		return record;
	}
	public static MsoRecord ReadRecordAt(MsoRecord parent, byte[] data, ref int offset)
	{
		// The type is the ushort at offset+2; offset is only advanced later by ReadRecord.
		MsoRecords type = (MsoRecords)BitConverter.ToUInt16(data, offset + 2);
		return ReadRecord(parent, type, data, ref offset);
	}
	public static MsoRecord ReadRecordAt(MsoRecord parent, byte[] data, ref int offset, ParseContext2 context)
	{
		MsoRecords type = (MsoRecords)BitConverter.ToUInt16(data, offset + 2);
		return ReadRecord(parent, type, data, ref offset, context);
	}
	public static MsoRecord ReadRecordFromStream(MsoRecord parent, Stream stream)
	{
		byte[] buffer = new byte[4];
		stream.Read(buffer, 0, 4);
		// Rewinding lets the record's own read start at its header, so the stream must support
		// seeking.
		stream.Position -= 4L;
		MsoRecords type = (MsoRecords)BitConverter.ToUInt16(buffer, 2);
		return ReadRecordFromStream(parent, type, stream);
	}
	public static MsoRecord ReadRecordFromStream(MsoRecord parent, MsoRecords type, Stream stream)
	{
		MsoRecord record = s_records[65535];
		if (s_records.ContainsKey((int)type))
		{
			record = s_records[(int)type];
		}
		record = record.Clone() as MsoRecord;
		record.__nef2d127de37b942baad06145(stream);
		return record;
	}
	public static MsoRecord ReadRecordFromStream(MsoRecord parent, Stream stream, ParseContext2 context)
	{
		byte[] buffer = new byte[4];
		stream.Read(buffer, 0, 4);
		stream.Position -= 4L;
		MsoRecords type = (MsoRecords)BitConverter.ToUInt16(buffer, 2);
		return ReadRecordFromStream(parent, type, stream, context);
	}
	public static MsoRecord ReadRecordFromStream(MsoRecord parent, MsoRecords type, Stream stream, ParseContext2 context)
	{
		MsoRecord record = s_records[65535];
		if (s_records.ContainsKey((int)type))
		{
			record = s_records[(int)type];
		}
		record = record.Clone() as MsoRecord;
		record.ffc(context);
		record.__nef2d127de37b942baad06145(stream);
		record.__ne629fa6598d732768f7c726b();
		return record;
	}
	public static MsoRecord GetCachedRecord(MsoRecords type)
	{
		MsoRecord record;
		// Unlike the Read methods, an unregistered type returns null here rather than the 65535
		// fallback.
		s_records.TryGetValue((int)type, out record);
		if (record != null)
		{
			record = (MsoRecord)record.Clone();
		}
		return record;
	}
	private static void InitializeRecords()
	{
		MsoRecord record = new RecordList(null);
		s_records.Add(61453, record);
		record = new ShapeRecord(null);
		s_records.Add(61450, record);
		record = new GroupShapeContainerRecord(null);
		s_records.Add(61443, record);
		record = new ChildAnchorRecord(null);
		s_records.Add(61454, record);
		record = new ClientAnchorRecord(null);
		s_records.Add(61456, record);
		record = new DrawingContainerRecord(null);
		s_records.Add(61442, record);
		record = new ColorMruRecord(null);
		s_records.Add(61720, record);
		record = new BlipRecord(null);
		s_records.Add(61448, record);
		record = new DrawingGroupContainer(null);
		s_records.Add(61440, record);
		record = new OptionTable(null);
		s_records.Add(61451, record);
		record = new ShapeContainerRecord(null);
		s_records.Add(61444, record);
		record = new SplitMenuColorsRecord(null);
		s_records.Add(61726, record);
		record = new TextboxRecord(null);
		s_records.Add(61446, record);
		record = new BlipStoreEntry(null);
		s_records.Add(61447, record);
		record = new GroupShapeRecord(null);
		s_records.Add(61449, record);
		record = new BlipStoreContainerRecord(null);
		s_records.Add(61441, record);
		record = new ClientDataRecord(null);
		s_records.Add(61457, record);
		record = new NullRecord(null);
		// Dictionary.Add throws on a duplicate key, so each type code may be registered only once.
		s_records.Add(65535, record);
		record = new AnchorBounds(null);
		s_records.Add(61455, record);
	}
}
