/*
 * Builds fixed-layout binary records and reads a stream of typed records back into a table's row
 * arrays. Each record class sets a numeric record id through ᜁ and, where it declares one, a
 * payload length through ᜂ, then fills the byte buffer epv at fixed offsets. PrinterSettingsRecord
 * overrides Write to split a long payload into continuation chunks. RecordTableLoader reads record
 * ids from a sprủ source in a loop, pulls each payload through the parser and stores decoded
 * values in the table's row arrays until it meets id 194.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class StringRecord2 : PacketBase
{
	/// <summary>
	/// Payload layout: bytes 0–1 stay zero, byte 2 holds the character count, byte 3 is set to 1,
	/// and the UTF-16 text follows from offset 4. For example, "abc" gives 6 text bytes and a
	/// length of 10 with epv[2] = 3. Null or empty text yields a four-byte zero payload.
	/// </summary>
	internal StringRecord2(sprἋ owner, string text)
	{
		ᜁ((short)4109);
		epu = owner;
		if (text == null || text == "")
		{
			ᜂ(4);
			epv = new byte[4];
			return;
		}
		// The character count must fit in the single byte at offset 2, so text over 255 characters
		// throws instead of being truncated.
		if (text.Length > byte.MaxValue)
		{
			throw new FormulaException(ErrorCode2.ᜆ, "SIƌĖⅾ");
		}
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		ᜂ((short)(4 + bytes.Length));
		epv = new byte[ᜋ()];
		epv[2] = (byte)text.Length;
		epv[3] = 1;
		Array.Copy(bytes, 0, epv, 4, bytes.Length);
	}
}

internal class FormulaValueRecord : PacketBase
{
	internal FormulaValueRecord()
	{
		ᜁ((short)4171);
		ᜂ(28);
		epv = new byte[28];
	}

	/// <summary>
	/// Byte 0 takes a code chosen by the buffer's scale type: 1, 2, 4 or 3, or it stays 0. Byte 1
	/// defaults to 1, but two scale types replace it with a value from the buffer. Three doubles
	/// then fill bytes 2–9, 12–19 and 20–27.
	/// </summary>
	internal void WriteValues(CellRowBuffer buffer)
	{
		epv[1] = 1;
		switch (buffer.ᜍ())
		{
		case ScaleType.ᜀ:
			epv[0] = 1;
			break;
		case ScaleType.ᜁ:
			break;
		case ScaleType.ᜂ:
			epv[0] = 2;
			break;
		case ScaleType.ᜃ:
			epv[0] = 4;
			epv[1] = (byte)buffer.ᜇ();
			break;
		case ScaleType.ᜄ:
			epv[1] = (byte)buffer.ᜑ();
			break;
		case ScaleType.ᜅ:
			epv[0] = 3;
			break;
		}
		Array.Copy(BitConverter.GetBytes((double)buffer.ᜂ()), 0, epv, 2, 8);
		// The steps below overwrite part of the double just copied to bytes 2–9. Bytes 2–5, 8 and
		// 9 become 0xFF, byte 7 becomes 1, and byte 6 keeps the double's value.
		if (!buffer.ᜊ())
		{
			for (int i = 2; i < 6; i++)
			{
				epv[i] = byte.MaxValue;
			}
			epv[7] = 1;
			epv[8] = byte.MaxValue;
			epv[9] = byte.MaxValue;
		}
		// Bytes 10 and 11 are single flags that lie between the first and second double, so
		// neither copy touches them.
		if (buffer.ᜆ())
		{
			epv[10] = 1;
		}
		if (buffer.ᜐ())
		{
			epv[11] = 1;
		}
		Array.Copy(BitConverter.GetBytes((double)buffer.ᜏ()), 0, epv, 12, 8);
		Array.Copy(BitConverter.GetBytes((double)buffer.ᜄ()), 0, epv, 20, 8);
	}
}

internal class PrinterSettingsRecord : PacketBase
{
	internal PrinterSettingsRecord()
	{
		ᜁ((short)77);
	}

	/// <summary>
	/// Stores the array itself as the payload; Write reads epv.Length, so data must be set before
	/// writing.
	/// </summary>
	internal void SetData(byte[] data)
	{
		epv = data;
	}

	/// <summary>
	/// The first header is 6 bytes: id 77, a length and two zero bytes that the length counts. That
	/// is why the length is epv.Length + 2, and why a split first chunk carries 8222 payload bytes
	/// under a length of 8224.
	/// </summary>
	internal override void Write(ByteSink sink)
	{
		byte[] array = new byte[6];
		array[0] = 77;
		if (epv.Length + 2 > 8224)
		{
			Array.Copy(BitConverter.GetBytes((short)8224), 0, array, 2, 2);
			sink.ᜀ(array);
			sink.ᜀ(epv, 8222);
			int i = 8222;
			array = new byte[4];
			array[0] = 60;
			// Continuation chunks use id 60 with a 4-byte header and up to 8224 bytes each. For
			// example, a 10000-byte payload writes 8222 bytes first, and the remaining 1778 are
			// written in one id-60 chunk.
			while (i < epv.Length)
			{
				int size = epv.Length - i;
				if (size <= 8224)
				{
					Array.Copy(BitConverter.GetBytes(size), 0, array, 2, 2);
					sink.ᜀ(array);
					sink.ᜀ(epv, i, size);
					break;
				}
				Array.Copy(BitConverter.GetBytes((short)8224), 0, array, 2, 2);
				sink.ᜀ(array);
				sink.ᜀ(epv, i, 8224);
				i += 8224;
			}
		}
		else
		{
			Array.Copy(BitConverter.GetBytes(epv.Length + 2), 0, array, 2, 2);
			sink.ᜀ(array);
			sink.ᜀ(epv);
		}
	}
}

internal class NumberRecord2 : PacketBase
{
	internal NumberRecord2()
	{
		ᜁ((short)515);
		ᜂ(14);
	}

	/// <summary>
	/// Allocates a fresh 14-byte buffer on each call: row in bytes 0–1, column in 2–3, format index
	/// in 4–5 and the double value in 6–13.
	/// </summary>
	internal void SetCell(ushort row, ushort column, ushort formatIndex, double value)
	{
		epv = new byte[14];
		Array.Copy(BitConverter.GetBytes(row), epv, 2);
		Array.Copy(BitConverter.GetBytes(column), 0, epv, 2, 2);
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, epv, 4, 2);
		Array.Copy(BitConverter.GetBytes(value), 0, epv, 6, 8);
	}
}

internal class FormulaRecord3 : PacketBase
{
	/// <summary>
	/// The first 20 bytes are a fixed header and the formula bytes follow from offset 20. Byte 19
	/// is set to 0xFF here, and Populate does not change it.
	/// </summary>
	internal FormulaRecord3(byte[] formula)
	{
		ᜁ((short)6);
		ᜂ((short)(20 + formula.Length));
		epv = new byte[ᜋ()];
		epv[19] = byte.MaxValue;
		Array.Copy(formula, 0, epv, 20, formula.Length);
	}

	/// <summary>
	/// Writes row in bytes 0–1, column in byte 2 and format index in bytes 4–5. Flags are ORed into
	/// byte 14, with bit 8 added when isShared is true. The result goes in bytes 6–13: numbers as a
	/// double, other kinds as a marker byte at 6 with bytes 12–13 set to 0xFF.
	/// </summary>
	internal void Populate(ushort row, byte column, ushort formatIndex, object value, bool isShared, byte flags, bool use1904)
	{
		Array.Copy(BitConverter.GetBytes(row), epv, 2);
		epv[2] = column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, epv, 4, 2);
		epv[14] |= flags;
		if (isShared)
		{
			epv[14] |= 8;
		}
		// A null value writes marker 3. A Boolean writes marker 1 and puts its value in byte 8.
		if (value == null)
		{
			epv[6] = 3;
			epv[12] = byte.MaxValue;
			epv[13] = byte.MaxValue;
			return;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Boolean:
			epv[6] = 1;
			epv[8] = ((!(bool)value) ? ((byte)0) : ((byte)1));
			epv[12] = byte.MaxValue;
			epv[13] = byte.MaxValue;
			return;
		// Int32 values are widened to double, so they are stored in the same form as Double
		// values.
		case TypeCode.Int32:
			Array.Copy(BitConverter.GetBytes((double)(int)value), 0, epv, 6, 8);
			return;
		case TypeCode.Double:
			Array.Copy(BitConverter.GetBytes((double)value), 0, epv, 6, 8);
			return;
		case TypeCode.DateTime:
			Array.Copy(BitConverter.GetBytes(DateConverter.ᜀ((DateTime)value, use1904)), 0, epv, 6, 8);
			return;
		case TypeCode.String:
		{
			// Strings default to marker 0. Text that matches one of the eight lookup keys switches
			// to marker 2 with a code in byte 8, or to marker 3 for the last key.
			epv[6] = 0;
			epv[12] = byte.MaxValue;
			epv[13] = byte.MaxValue;
			string text = (string)value;
			if (text == null)
			{
				return;
			}
			// The lookup is built on first use and kept in the shared field spr៝.ᢟ, so later calls
			// reuse it.
			if (spr៝.ᢟ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add(RecordTableEnumerator.b("", 0), 0);
				dictionary.Add(RecordTableEnumerator.b("", 0), 1);
				dictionary.Add(RecordTableEnumerator.b("", 0), 2);
				dictionary.Add(RecordTableEnumerator.b("", 0), 3);
				dictionary.Add(RecordTableEnumerator.b("", 0), 4);
				dictionary.Add(RecordTableEnumerator.b("", 0), 5);
				dictionary.Add(RecordTableEnumerator.b("", 0), 6);
				dictionary.Add(RecordTableEnumerator.b("", 0), 7);
				spr៝.ᢟ = dictionary;
			}
			int index;
			if (!spr៝.ᢟ.TryGetValue(text, out index))
			{
				return;
			}
			switch (index)
			{
			case 0:
				epv[6] = 2;
				epv[8] = 7;
				break;
			case 1:
				epv[6] = 2;
				epv[8] = 42;
				break;
			case 2:
				epv[6] = 2;
				epv[8] = 29;
				break;
			case 3:
				epv[6] = 2;
				epv[8] = 0;
				break;
			case 4:
				epv[6] = 2;
				epv[8] = 36;
				break;
			case 5:
				epv[6] = 2;
				epv[8] = 23;
				break;
			case 6:
				epv[6] = 2;
				epv[8] = 15;
				break;
			case 7:
				epv[6] = 3;
				break;
			}
			return;
		}
		// Only sprᾈ values get marker 0 here; any other type leaves bytes 6–13 untouched.
		default:
			if (value is sprᾈ)
			{
				epv[6] = 0;
				epv[12] = byte.MaxValue;
				epv[13] = byte.MaxValue;
			}
			return;
		}
	}
}

internal class RecordTableLoader
{
	private sprᶆ parser;

	private Workbook2 workbook;

	private spr᷊ archive;

	private WorkbookContext context;

	private ArrayConstant table;

	private RecordCollection2 records;

	private int recordType;

	private byte[] recordData;

	private int recordLength;

	private string partName;

	private sprủ reader;

	private int rowIndex;

	/// <summary>
	/// The record collection and workbook both come from context.wjd, so the context must already
	/// hold a workbook.
	/// </summary>
	internal RecordTableLoader(sprᶆ parser, WorkbookContext context, ArrayConstant table, string partName, spr᷊ archive)
	{
		this.parser = parser;
		this.context = context;
		this.partName = partName;
		records = context.wjd.ola().ᜪ();
		this.table = table;
		workbook = context.wjd;
		this.archive = archive;
	}

	/// <summary>
	/// Each pass reads one record id. Value ids store one decoded cell and advance the column, id
	/// 34 starts a new row, and id 33 decodes a whole row through LoadRow. When the indices fall
	/// outside the row arrays, the payload is still consumed, but nothing is stored and the column
	/// stays put.
	/// </summary>
	internal void Load(sprủ source)
	{
		int column = 0;
		reader = source;
		int row = -1;
		while (true)
		{
			recordType = reader.ᜀ();
			switch (recordType)
			{
			case 20:
				recordData = parser.ExtractPartBytes(reader);
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					((object[])table.ᜋ.ism[row])[column] = null;
					column++;
				}
				break;
			case 21:
				recordData = parser.ExtractPartBytes(reader);
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					((object[])table.ᜋ.ism[row])[column] = BitConverter.ToDouble(recordData, 0);
					column++;
				}
				break;
			case 22:
				recordData = parser.ExtractPartBytes(reader);
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					((object[])table.ᜋ.ism[row])[column] = recordData[0] != 0;
					column++;
				}
				break;
			case 23:
				recordData = parser.ExtractPartBytes(reader);
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					// The listed codes each map to a string from RecordTableEnumerator.b. Any
					// other code leaves the slot unchanged, but the column still advances.
					switch (recordData[0])
					{
					case 0:
						((object[])table.ᜋ.ism[row])[column] = RecordTableEnumerator.b("", 19);
						break;
					case 7:
						((object[])table.ᜋ.ism[row])[column] = RecordTableEnumerator.b("", 19);
						break;
					case 15:
						((object[])table.ᜋ.ism[row])[column] = RecordTableEnumerator.b("", 19);
						break;
					case 23:
						((object[])table.ᜋ.ism[row])[column] = RecordTableEnumerator.b("", 19);
						break;
					case 29:
						((object[])table.ᜋ.ism[row])[column] = RecordTableEnumerator.b("", 19);
						break;
					case 36:
						((object[])table.ᜋ.ism[row])[column] = RecordTableEnumerator.b("", 19);
						break;
					case 42:
						((object[])table.ᜋ.ism[row])[column] = RecordTableEnumerator.b("", 19);
						break;
					}
					column++;
				}
				break;
			case 24:
				recordData = parser.ExtractPartBytes(reader);
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					int offset = 0;
					((object[])table.ᜋ.ism[row])[column] = BiffTextReader.ᜂ(recordData, ref offset);
					column++;
				}
				break;
			case 25:
				recordData = parser.ExtractPartBytes(reader);
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					((object[])table.ᜋ.ism[row])[column] = BiffTextReader.ᜂ(recordData, 0);
					column++;
				}
				break;
			case 26:
				recordData = parser.ExtractPartBytes(reader);
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					((object[])table.ᜋ.ism[row])[column] = BitConverter.ToInt32(recordData, 0);
					column++;
				}
				break;
			case 31:
				recordData = parser.ExtractPartBytes(reader);
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					int offset = 0;
					((object[])table.ᜋ.ism[row])[column] = BiffTextReader.ᜂ(recordData, ref offset);
					column++;
				}
				break;
			case 33:
				LoadRow();
				rowIndex++;
				break;
			case 34:
				recordData = parser.ExtractPartBytes(reader);
				column = 0;
				row++;
				break;
			case 193:
			{
				recordData = parser.ExtractPartBytes(reader);
				// Replaces the table's row index with a new one built from the table, so any rows
				// read earlier through ᜋ are no longer reachable.
				RowIndex index = new RowIndex(table, table.ᜈ, table.rnp);
				table.ᜋ = index;
				index.ᜁ();
				break;
			}
			// Id 194 ends the load after skipping one byte. Ids not listed read a length and skip
			// that many bytes.
			case 194:
				reader.ᜀ(1L);
				return;
			default:
				recordLength = reader.ᜃ();
				reader.ᜀ((long)recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// Walks table.rnp columns through one packed payload. Indexed columns read a 4-byte int. Other
	/// columns are typed by their field in table.ᜍ: ᜄ() means an 8-byte double, tdg() means text
	/// read at the offset with 8 bytes consumed, and otherwise the text reader advances the offset
	/// itself. For example, an indexed column followed by a double column reads an int at 0 and a
	/// double at 4.
	/// </summary>
	private void LoadRow()
	{
		recordData = parser.ExtractPartBytes(reader);
		table.ᜋ.ᜀ();
		int count = table.rnp;
		bool[] isIndexed = table.ᜋ.isn;
		int offset = 0;
		for (int column = 0; column < count; column++)
		{
			if (isIndexed[column])
			{
				int value = BitConverter.ToInt32(recordData, offset);
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					((object[])table.ᜋ.ism[rowIndex])[column] = value;
				}
				offset += 4;
			}
			else if (column < table.ᜍ.Count)
			{
				spr⃭ field = (spr⃭)table.ᜍ[column];
				if (rowIndex < table.ᜋ.ism.Count && column < ((object[])table.ᜋ.ism[rowIndex]).Length)
				{
					if (field.ᜄ())
					{
						((object[])table.ᜋ.ism[rowIndex])[column] = BitConverter.ToDouble(recordData, offset);
						offset += 8;
					}
					else if (field.tdg())
					{
						((object[])table.ᜋ.ism[rowIndex])[column] = BiffTextReader.ᜂ(recordData, offset);
						offset += 8;
					}
					else
					{
						((object[])table.ᜋ.ism[rowIndex])[column] = BiffTextReader.ᜂ(recordData, ref offset);
					}
				}
			}
		}
	}
}
