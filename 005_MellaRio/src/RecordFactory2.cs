/*
 * Builds MsoBase drawing records from raw bytes or a stream by looking up a prototype for the
 * record type in a static table and parsing into a clone of it. The static constructor fills the
 * table once. Each ReadRecord overload falls back to the entry stored under 65535 when a type is
 * not registered. Overloads without an explicit type take it from bytes 2 and 3 of the record
 * header. Overloads with an EscherFormat set it before parsing and call EndParsing afterwards.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
internal class RecordFactory2
{
	/// <summary>
	/// Prototype instances keyed by record type; they are cloned before each use, so parsing never
	/// changes the shared entries.
	/// </summary>
	private static Dictionary<int, MsoBase> s_records;

	private RecordFactory2()
	{
	}

	static RecordFactory2()
	{
		s_records = new Dictionary<int, MsoBase>();
		RegisterRecords();
	}

	public static MsoBase ReadRecord(MsoBase parent, MsoRecords recordType, byte[] data, ref int iOffset)
	{
		int key = (int)recordType;
		MsoBase record;
		if (s_records.ContainsKey(key))
		{
			record = s_records[key];
		}
		else
		{
			record = s_records[65535];
		}
		record = (MsoBase)record.Clone();
		record.ParseStructure(data, iOffset);
		// Moves the caller's offset past the record, that is its data length plus the 8-byte
		// header, so a record with Length 16 advances the offset by 24.
		iOffset += record.Length + 8;
		return record;
	}

	public static MsoBase ReadRecord(MsoBase parent, MsoRecords recordType, byte[] data, ref int iOffset, EscherFormat format)
	{
		MsoBase record;
		if (!s_records.ContainsKey((int)recordType))
		{
			record = s_records[65535];
		}
		else
		{
			record = s_records[(int)recordType];
		}
		record = (MsoBase)record.Clone();
		record.SetFormat(format);
		record.ParseStructure(data, iOffset);
		record.EndParsing();
		iOffset += record.Length + 8;
		return record;
	}

	public static MsoBase ReadRecord(MsoBase parent, byte[] data, ref int iOffset)
	{
		MsoRecords recordType = (MsoRecords)BitConverter.ToUInt16(data, iOffset + 2);
		return ReadRecord(parent, recordType, data, ref iOffset);
	}

	public static MsoBase ReadRecord(MsoBase parent, byte[] data, ref int iOffset, EscherFormat format)
	{
		MsoRecords recordType = (MsoRecords)BitConverter.ToUInt16(data, iOffset + 2);
		return ReadRecord(parent, recordType, data, ref iOffset, format);
	}

	public static MsoBase ReadRecord(MsoBase parent, Stream stream)
	{
		// Only the 4-byte header is peeked and the position is rewound, so the stream must support
		// seeking and the chosen record then parses from the header start.
		byte[] buffer = new byte[4];
		stream.Read(buffer, 0, 4);
		stream.Position -= 4L;
		MsoRecords recordType = (MsoRecords)BitConverter.ToUInt16(buffer, 2);
		return ReadRecord(parent, recordType, stream);
	}

	public static MsoBase ReadRecord(MsoBase parent, MsoRecords recordType, Stream stream)
	{
		int key = (int)recordType;
		MsoBase record;
		if (s_records.ContainsKey(key))
		{
			record = s_records[key];
		}
		else
		{
			record = s_records[65535];
		}
		record = (MsoBase)record.Clone();
		// Stream overloads leave advancing the stream to ParseStructure; no offset is adjusted
		// here.
		record.ParseStructure(stream);
		return record;
	}

	public static MsoBase ReadRecord(MsoBase parent, Stream stream, EscherFormat format)
	{
		byte[] buffer = new byte[4];
		stream.Read(buffer, 0, 4);
		stream.Position -= 4L;
		MsoRecords recordType = (MsoRecords)BitConverter.ToUInt16(buffer, 2);
		return ReadRecord(parent, recordType, stream, format);
	}

	public static MsoBase ReadRecord(MsoBase parent, MsoRecords recordType, Stream stream, EscherFormat format)
	{
		MsoBase record;
		if (!s_records.ContainsKey((int)recordType))
		{
			record = s_records[65535];
		}
		else
		{
			record = s_records[(int)recordType];
		}
		record = (MsoBase)record.Clone();
		record.SetFormat(format);
		record.ParseStructure(stream);
		record.EndParsing();
		return record;
	}

	public static MsoBase GetRecordById(MsoRecords recordType)
	{
		MsoBase record;
		// Unlike ReadRecord there is no fallback here: an unregistered type returns null.
		s_records.TryGetValue((int)recordType, out record);
		if (record == null)
		{
			return record;
		}
		record = (MsoBase)record.Clone();
		return record;
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each type id can be registered only once; the
	/// 65535 entry is the fallback that every ReadRecord overload relies on.
	/// </summary>
	private static void RegisterRecords()
	{
		MsoBase value = new ArrayFormulaRecord(null);
		s_records.Add(61453, value);
		value = new BoolErrRecord2(null);
		s_records.Add(61450, value);
		value = new ColumnInfoRecord(null);
		s_records.Add(61443, value);
		value = new ChildAnchorRecord(null);
		s_records.Add(61454, value);
		value = new AnchorInfo(null);
		s_records.Add(61456, value);
		value = new DgContainerRecord(null);
		s_records.Add(61442, value);
		value = new MsoRegroupRecord(null);
		s_records.Add(61720, value);
		value = new MsoDrawingGroupRecord(null);
		s_records.Add(61448, value);
		value = new DggContainerRecord(null);
		s_records.Add(61440, value);
		value = new ClientAnchorRecord(null);
		s_records.Add(61451, value);
		value = new SpContainerRecord(null);
		s_records.Add(61444, value);
		value = new SolverContainerRecord(null);
		s_records.Add(61726, value);
		value = new SpRecord(null);
		s_records.Add(61446, value);
		value = new MulRkRecord2(null);
		s_records.Add(61447, value);
		value = new ShapeGroupRecord(null);
		s_records.Add(61449, value);
		value = new BStoreContainerRecord(null);
		s_records.Add(61441, value);
		value = new ColorMruRecord(null);
		s_records.Add(61457, value);
		value = new EndOfBlockRecord(null);
		s_records.Add(65535, value);
		value = new ClientDataRecord(null);
		s_records.Add(61455, value);
	}
}
