/*
 * Serializes a table of shared strings into one record of type 252 followed, when the data
 * outgrows it, by records of type 60, and collects an index of where every bucketSize-th string
 * lands. Initialize takes the count, the base value and the string slots from a RowStorage. Finish
 * then resets the stream tracking, runs WriteStrings, hands the index to StringBlockWriter and
 * clears all state. WriteStrings sends each string through WriteString, which picks one of four
 * writers by whether the text has non-ASCII characters and whether it carries run bytes. Those
 * writers share buffer, position, entryOffset and streamPosition, and split a string or its runs
 * across records when the buffer fills.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal class SstRecordWriter : RecordBase
{
	/// <summary>
	/// Written as the first 4-byte value after the first record's type and length; set by
	/// Initialize or SetBaseOffset and reset to 0 by Finish.
	/// </summary>
	private uint baseOffset;

	/// <summary>
	/// Number of slots WriteStrings reads from cells, and the second 4-byte value in the first
	/// record's header.
	/// </summary>
	private int stringCount;

	/// <summary>
	/// An index entry is taken before each string whose position in cells is a multiple of this
	/// value.
	/// </summary>
	private uint bucketSize;

	/// <summary>
	/// Signature entries gathered by WriteStrings and handed to StringBlockWriter; Finish sets it
	/// to null, and only the constructor creates it.
	/// </summary>
	private ArrayList indexEntries;

	/// <summary>
	/// Next write offset in buffer, which is also the data length flushed when a record closes
	/// early.
	/// </summary>
	private int position;

	/// <summary>
	/// Stream offset of the start of the record being built; each flush adds that record's full
	/// size.
	/// </summary>
	private long streamPosition;

	private SharedStringValue[] cells;

	/// <summary>
	/// Matches any run of characters outside 0x00–0x7F; one match sends a string to a UTF-16
	/// writer.
	/// </summary>
	private Regex nonAsciiPattern;

	/// <summary>
	/// Offset of the next string from the start of the current record, counting its header: 4 bytes
	/// for a type-60 record, 12 for the first one.
	/// </summary>
	private int entryOffset;

	/// <summary>
	/// Data of the record being built: 8216 bytes for the first record, then 8224, or 8223 when a
	/// UTF-16 tail continues.
	/// </summary>
	private byte[] buffer;

	/// <summary>
	/// True until WriteRecord emits the first record, which carries the extra 8 header bytes.
	/// </summary>
	private bool firstRecord = true;

	internal SstRecordWriter()
	{
		method_5(252);
		method_1(8);
		indexEntries = new ArrayList();
		nonAsciiPattern = new Regex("[^\\x00-\\x7f]+");
	}

	/// <summary>
	/// Must run before Finish, because it supplies the slots WriteStrings reads and the bucket
	/// size. bucketSize is stringCount / 128 + 1, but at least 8, so the index never exceeds 128
	/// entries. For example, 2000 strings give 16, with entries at 0, 16 … 1984 (125 in all), while
	/// 100 strings give 8.
	/// </summary>
	internal void Initialize(RowStorage rows)
	{
		stringCount = rows.method_4();
		baseOffset = rows.method_3();
		// WriteStrings indexes this array from 0 to stringCount - 1, so it must hold at least that
		// many slots.
		cells = rows.class1568_0;
		bucketSize = (uint)Math.Max(stringCount / 128 + 1, 8);
	}

	/// <summary>
	/// These accessors expose the two values the first record writes after its length; Finish sets
	/// both back to zero.
	/// </summary>
	internal uint BaseOffset()
	{
		return baseOffset;
	}

	internal void SetBaseOffset(uint value)
	{
		baseOffset = value;
	}

	internal uint StringCount()
	{
		return (uint)stringCount;
	}

	internal void SetStringCount(uint value)
	{
		stringCount = (int)value;
	}

	internal void Finish(RecordWriter writer, Workbook3 workbook)
	{
		// Reset so the first buffer flushed in this pass gets the full header, and the stream base
		// is taken from writer.method_12().
		firstRecord = true;
		streamPosition = writer.method_12();
		// Moves from 0 to 12, the offset of the first string in the first record: 4 bytes of type
		// and length, plus 8 bytes of baseOffset and stringCount.
		entryOffset += 12;
		WriteStrings(writer);
		buffer = null;
		cells = null;
		// The index is written after all string records, then the list and counters are cleared.
		StringBlockWriter blockWriter = new StringBlockWriter();
		blockWriter.method_10(writer, indexEntries);
		indexEntries.Clear();
		indexEntries = null;
		entryOffset = (stringCount = (position = 0));
		baseOffset = 0u;
	}

	/// <summary>
	/// Flushes the first length bytes of buffer. The first call writes type method_4(), a length 8
	/// larger than the data, baseOffset, stringCount and the data, and it adds those 8 bytes to
	/// streamPosition itself. Later calls write type 60 and the bare data length. Callers add
	/// length + 4 for the type and length fields, so streamPosition then points at the start of the
	/// next record.
	/// </summary>
	private void WriteRecord(RecordWriter writer, int length)
	{
		if (firstRecord)
		{
			writer.method_9(method_4());
			writer.method_9((short)(length + 8));
			writer.method_6(baseOffset);
			writer.method_7(stringCount);
			writer.method_1(buffer, length);
			streamPosition += 8L;
			firstRecord = false;
		}
		else
		{
			writer.method_10(60);
			writer.method_9((short)length);
			writer.method_1(buffer, length);
		}
	}

	private void WriteStrings(RecordWriter writer)
	{
		// 8216 data bytes plus the 8 header bytes make the first record carry 8224 bytes, the same
		// as a full later record.
		buffer = new byte[8216];
		int count = stringCount;
		for (int i = 0; i < count; i++)
		{
			SharedStringValue cell = cells[i];
			// The entry stores the string's absolute stream offset (record start plus entryOffset)
			// in Code and its offset inside the current record in Checksum, both taken before the
			// string is written.
			if ((long)i % (long)bucketSize == 0L)
			{
				Signature entry = default(Signature);
				entry.Code = (uint)(streamPosition + entryOffset);
				entry.Checksum = (ushort)entryOffset;
				indexEntries.Add(entry);
			}
			// A null slot is written as the one-character text "r". A slot whose vmethod_1 is true
			// is read as FormulaCell, and its method_0 bytes become the run bytes.
			if (cell == null)
			{
				WriteString("r", null, writer);
			}
			else if (cell.vmethod_1())
			{
				WriteString(cell.string_0, ((FormulaCell)(object)cell).method_0(), writer);
			}
			else
			{
				WriteString(cell.string_0, null, writer);
			}
		}
		// Flushes the last, partly filled buffer; with no strings this emits only the header with
		// an empty body.
		WriteRecord(writer, position);
	}

	/// <summary>
	/// Writes a 3-byte prefix (two count bytes, then option byte 0) followed by the 8-bit text.
	/// There are three cases: everything fits; the prefix fits with room for at least one text
	/// byte, so the text is split; or not even the prefix fits, so the buffer is flushed and the
	/// string starts a fresh record.
	/// </summary>
	private void WriteAsciiString(string text, byte[] textBytes, RecordWriter writer)
	{
		if (position + 3 + textBytes.Length <= buffer.Length)
		{
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, position, 2);
			buffer[position + 2] = 0;
			Array.Copy(textBytes, 0, buffer, position + 3, textBytes.Length);
			position += 3 + textBytes.Length;
			entryOffset += 3 + textBytes.Length;
			return;
		}
		// Traced split: with buffer 8224, position 8200 and 100 text bytes, 8303 exceeds 8224 but
		// 8203 does not reach it. So 21 bytes fill the buffer and it is flushed, and the 79 left
		// go into a new buffer after a zero byte at index 0, leaving position 80 and entryOffset
		// 84.
		if (position + 3 < buffer.Length)
		{
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, position, 2);
			buffer[position + 2] = 0;
			Array.Copy(textBytes, 0, buffer, position + 3, buffer.Length - position - 3);
			WriteRecord(writer, buffer.Length);
			streamPosition += (uint)(buffer.Length + 4);
			if (firstRecord)
			{
				streamPosition += 8L;
			}
			int copied = buffer.Length - position - 3;
			// Each middle chunk of a long string fills a whole 8224-byte record: one zero option
			// byte plus 8223 text bytes.
			while (textBytes.Length - copied > 8223)
			{
				buffer = new byte[8224];
				Array.Copy(textBytes, copied, buffer, 1, 8223);
				copied += 8223;
				WriteRecord(writer, buffer.Length);
				streamPosition += (uint)(buffer.Length + 4);
				if (firstRecord)
				{
					streamPosition += 8L;
				}
			}
			buffer = new byte[8224];
			Array.Copy(textBytes, copied, buffer, 1, textBytes.Length - copied);
			position = textBytes.Length - copied + 1;
			// entryOffset is always position plus the 4-byte header of the record being built.
			entryOffset = textBytes.Length - copied + 5;
		}
		else
		{
			// The prefix would not fit, so the buffer is flushed at its current length and the
			// string begins at offset 0 of a fresh buffer, with no option byte before it.
			WriteRecord(writer, position);
			streamPosition += (uint)(position + 4);
			if (firstRecord)
			{
				streamPosition += 8L;
			}
			position = 0;
			buffer = new byte[8224];
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, 0, 2);
			buffer[2] = 0;
			// A string longer than one record puts 8221 text bytes after the 3-byte prefix, then
			// continues in chunks as above.
			if (textBytes.Length + 3 > 8224)
			{
				Array.Copy(textBytes, 0, buffer, 3, 8221);
				int copied = 8221;
				WriteRecord(writer, buffer.Length);
				streamPosition += (uint)(buffer.Length + 4);
				if (firstRecord)
				{
					streamPosition += 8L;
				}
				while (textBytes.Length - copied > 8223)
				{
					buffer = new byte[8224];
					Array.Copy(textBytes, copied, buffer, 1, 8223);
					copied += 8223;
					WriteRecord(writer, buffer.Length);
					streamPosition += (uint)(buffer.Length + 4);
					if (firstRecord)
					{
						streamPosition += 8L;
					}
				}
				buffer = new byte[8224];
				Array.Copy(textBytes, copied, buffer, 1, textBytes.Length - copied);
				position = textBytes.Length - copied + 1;
				entryOffset = textBytes.Length - copied + 5;
			}
			else
			{
				Array.Copy(textBytes, 0, buffer, 3, textBytes.Length);
				position += 3 + textBytes.Length;
				entryOffset = position + 4;
			}
		}
	}

	/// <summary>
	/// Works like WriteAsciiString but with a 5-byte prefix: the count, option byte 8, and a 2-byte
	/// run count of runs.Length / 4, so runs is read as 4-byte entries. The run bytes follow the
	/// text and may move to the next record, where they get no leading option byte.
	/// </summary>
	private void WriteAsciiRichString(string text, byte[] textBytes, byte[] runs, RecordWriter writer)
	{
		if (position + 5 + textBytes.Length + runs.Length <= buffer.Length)
		{
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, position, 2);
			buffer[position + 2] = 8;
			Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, position + 3, 2);
			Array.Copy(textBytes, 0, buffer, position + 5, textBytes.Length);
			position += 5 + textBytes.Length;
			Array.Copy(runs, 0, buffer, position, runs.Length);
			position += runs.Length;
			entryOffset += 5 + textBytes.Length + runs.Length;
		}
		else if (position + 5 < buffer.Length)
		{
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, position, 2);
			buffer[position + 2] = 8;
			Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, position + 3, 2);
			// Only the count is stepped over here; the + 3 below covers the option byte and run
			// count, so position + 3 is where the text starts.
			position += 2;
			if (position + 3 + textBytes.Length > buffer.Length)
			{
				Array.Copy(textBytes, 0, buffer, position + 3, buffer.Length - position - 3);
				WriteRecord(writer, buffer.Length);
				streamPosition += (uint)(buffer.Length + 4);
				if (firstRecord)
				{
					streamPosition += 8L;
				}
				int copied = buffer.Length - position - 3;
				while (textBytes.Length - copied > 8223)
				{
					buffer = new byte[8224];
					Array.Copy(textBytes, copied, buffer, 1, 8223);
					copied += 8223;
					WriteRecord(writer, buffer.Length);
					streamPosition += (uint)(buffer.Length + 4);
					if (firstRecord)
					{
						streamPosition += 8L;
					}
				}
				buffer = new byte[8224];
				Array.Copy(textBytes, copied, buffer, 1, textBytes.Length - copied);
				position = textBytes.Length - copied + 1;
				entryOffset = textBytes.Length - copied + 5;
				// Runs are split only at whole 4-byte entries. For example, with 10 bytes free and
				// 12 run bytes, fit is 8: those 8 close the record and the last 4 start the next
				// buffer at offset 0, giving position 4 and entryOffset 8.
				if (position + runs.Length > buffer.Length)
				{
					int fit = (buffer.Length - position) / 4 * 4;
					Array.Copy(runs, 0, buffer, position, fit);
					WriteRecord(writer, position + fit);
					streamPosition += (uint)(position + fit + 4);
					buffer = new byte[8224];
					position = runs.Length - fit;
					entryOffset = runs.Length - fit + 4;
					Array.Copy(runs, fit, buffer, 0, position);
				}
				else
				{
					Array.Copy(runs, 0, buffer, position, runs.Length);
					position += runs.Length;
					entryOffset += runs.Length;
				}
			}
			else
			{
				position += 3;
				Array.Copy(textBytes, 0, buffer, position, textBytes.Length);
				position += textBytes.Length;
				if (position + runs.Length > buffer.Length)
				{
					int fit = (buffer.Length - position) / 4 * 4;
					// With fewer than 4 bytes free, fit is 0, so the record closes at position and
					// all runs move to the new buffer.
					if (fit != 0)
					{
						Array.Copy(runs, 0, buffer, position, fit);
						WriteRecord(writer, position + fit);
						streamPosition += (uint)(position + fit + 4);
						buffer = new byte[8224];
						Array.Copy(runs, fit, buffer, 0, runs.Length - fit);
						position = runs.Length - fit;
						entryOffset = runs.Length - fit + 4;
					}
					else
					{
						WriteRecord(writer, position);
						streamPosition += (uint)(position + 4);
						buffer = new byte[8224];
						Array.Copy(runs, fit, buffer, 0, runs.Length);
						position = runs.Length;
						entryOffset = runs.Length + 4;
					}
				}
				else
				{
					Array.Copy(runs, 0, buffer, position, runs.Length);
					position += runs.Length;
					entryOffset += textBytes.Length + runs.Length;
				}
			}
		}
		else
		{
			// Not even the 5-byte prefix fits, so the buffer is flushed and the string restarts at
			// offset 0 of a fresh one.
			WriteRecord(writer, position);
			streamPosition += (uint)(position + 4);
			if (firstRecord)
			{
				streamPosition += 8L;
			}
			position = 0;
			buffer = new byte[8224];
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, 0, 2);
			buffer[2] = 8;
			Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, 3, 2);
			// A string too long for one record puts 8219 text bytes after the 5-byte prefix, then
			// carries the rest in chunks behind zero option bytes.
			if (textBytes.Length + 5 > 8224)
			{
				Array.Copy(textBytes, 0, buffer, 5, 8219);
				int copied = 8219;
				WriteRecord(writer, buffer.Length);
				streamPosition += (uint)(buffer.Length + 4);
				if (firstRecord)
				{
					streamPosition += 8L;
				}
				while (textBytes.Length - copied > 8223)
				{
					buffer = new byte[8224];
					Array.Copy(textBytes, copied, buffer, 1, 8223);
					copied += 8223;
					WriteRecord(writer, buffer.Length);
					streamPosition += (uint)(buffer.Length + 4);
					if (firstRecord)
					{
						streamPosition += 8L;
					}
				}
				buffer = new byte[8224];
				Array.Copy(textBytes, copied, buffer, 1, textBytes.Length - copied);
				position = textBytes.Length - copied + 1;
				entryOffset = textBytes.Length - copied + 5;
			}
			else
			{
				Array.Copy(textBytes, 0, buffer, 5, textBytes.Length);
				position += 5 + textBytes.Length;
				entryOffset = position + 4;
			}
			// Runs are placed the same way whether or not the text was split.
			if (position + runs.Length > buffer.Length)
			{
				int fit = (buffer.Length - position) / 4 * 4;
				if (fit != 0)
				{
					Array.Copy(runs, 0, buffer, position, fit);
					WriteRecord(writer, position + fit);
					streamPosition += (uint)(position + fit + 4);
					buffer = new byte[8224];
					Array.Copy(runs, fit, buffer, 0, runs.Length - fit);
					position = runs.Length - fit;
					entryOffset = runs.Length - fit + 4;
				}
				else
				{
					WriteRecord(writer, position);
					streamPosition += (uint)(position + 4);
					buffer = new byte[8224];
					Array.Copy(runs, fit, buffer, 0, runs.Length);
					position = runs.Length;
					entryOffset = runs.Length + 4;
				}
			}
			else
			{
				Array.Copy(runs, 0, buffer, position, runs.Length);
				position += runs.Length;
				entryOffset += runs.Length;
			}
		}
	}

	/// <summary>
	/// UTF-16 form of the rich writer: option byte 9, the same 5-byte prefix, the text as
	/// Encoding.Unicode bytes (two per character), then the runs.
	/// </summary>
	private void WriteUnicodeRichString(string text, byte[] runs, RecordWriter writer)
	{
		byte[] unicodeBytes = Encoding.Unicode.GetBytes(text);
		if (position + 5 + unicodeBytes.Length + runs.Length <= buffer.Length)
		{
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, position, 2);
			buffer[position + 2] = 9;
			Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, position + 3, 2);
			Array.Copy(unicodeBytes, 0, buffer, position + 5, unicodeBytes.Length);
			position += 5 + unicodeBytes.Length;
			Array.Copy(runs, 0, buffer, position, runs.Length);
			position += runs.Length;
			entryOffset += 5 + unicodeBytes.Length + runs.Length;
		}
		else if (position + 5 < buffer.Length)
		{
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, position, 2);
			buffer[position + 2] = 9;
			Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, position + 3, 2);
			position += 2;
			if (position + 3 + unicodeBytes.Length > buffer.Length)
			{
				// The text share is rounded down to an even count so no character is cut between
				// records, so the record may close one byte short of full. For example, at
				// position 8212 after the count, 8224 − 8212 − 3 = 9 drops to 8, and 8223 bytes
				// are flushed.
				int copied = buffer.Length - position - 3;
				if (copied % 2 != 0)
				{
					copied--;
				}
				Array.Copy(unicodeBytes, 0, buffer, position + 3, copied);
				WriteRecord(writer, position + copied + 3);
				streamPosition += (uint)(position + copied + 7);
				if (firstRecord)
				{
					streamPosition += 8L;
				}
				// copied / 2 characters have gone out, so the rest of the text starts at that
				// index.
				string rest = text.Substring(copied / 2);
				// A round trip through ASCII tests whether the rest is pure ASCII, since
				// characters outside ASCII come back as '?' and the strings differ. An ASCII rest
				// continues as 8-bit bytes behind a zero option byte, any other as UTF-16 behind
				// option byte 1.
				byte[] restBytes = Encoding.ASCII.GetBytes(rest);
				string roundTrip = Encoding.ASCII.GetString(restBytes);
				bool restIsAscii = true;
				if (roundTrip != rest)
				{
					restBytes = Encoding.Unicode.GetBytes(rest);
					restIsAscii = false;
				}
				int done = 0;
				if (restIsAscii)
				{
					while (restBytes.Length - done > 8223)
					{
						buffer = new byte[8224];
						Array.Copy(restBytes, done, buffer, 1, 8223);
						done += 8223;
						WriteRecord(writer, buffer.Length);
						streamPosition += (uint)(buffer.Length + 4);
						if (firstRecord)
						{
							streamPosition += 8L;
						}
					}
					buffer = new byte[8224];
					Array.Copy(restBytes, done, buffer, 1, restBytes.Length - done);
					position = restBytes.Length - done + 1;
					entryOffset = restBytes.Length - done + 5;
				}
				else
				{
					// UTF-16 chunks use 8223-byte buffers that hold 8222 data bytes, an even
					// count, so each carries 4111 whole characters.
					while (restBytes.Length - done > 8222)
					{
						buffer = new byte[8223];
						buffer[0] = 1;
						Array.Copy(restBytes, done, buffer, 1, 8222);
						done += 8222;
						WriteRecord(writer, buffer.Length);
						streamPosition += (uint)(buffer.Length + 4);
						if (firstRecord)
						{
							streamPosition += 8L;
						}
					}
					buffer = new byte[8223];
					buffer[0] = 1;
					Array.Copy(restBytes, done, buffer, 1, restBytes.Length - done);
					position = restBytes.Length - done + 1;
					entryOffset = restBytes.Length - done + 5;
				}
				// Run bytes go after the continued text, split at whole 4-byte entries if they
				// overflow.
				if (position + runs.Length > buffer.Length)
				{
					int fit = (buffer.Length - position) / 4 * 4;
					if (fit != 0)
					{
						Array.Copy(runs, 0, buffer, position, fit);
						WriteRecord(writer, position + fit);
						streamPosition += (uint)(position + fit + 4);
						buffer = new byte[8224];
						Array.Copy(runs, fit, buffer, 0, runs.Length - fit);
						position = runs.Length - fit;
						entryOffset = runs.Length - fit + 4;
					}
					else
					{
						WriteRecord(writer, position);
						streamPosition += (uint)(position + 4);
						buffer = new byte[8224];
						Array.Copy(runs, fit, buffer, 0, runs.Length);
						position = runs.Length;
						entryOffset = runs.Length + 4;
					}
				}
				else
				{
					Array.Copy(runs, 0, buffer, position, runs.Length);
					position += runs.Length;
					entryOffset += runs.Length;
				}
			}
			else
			{
				position += 3;
				Array.Copy(unicodeBytes, 0, buffer, position, unicodeBytes.Length);
				position += unicodeBytes.Length;
				if (position + runs.Length > buffer.Length)
				{
					int fit = (buffer.Length - position) / 4 * 4;
					if (fit != 0)
					{
						Array.Copy(runs, 0, buffer, position, fit);
						WriteRecord(writer, position + fit);
						streamPosition += (uint)(position + fit + 4);
						buffer = new byte[8224];
						Array.Copy(runs, fit, buffer, 0, runs.Length - fit);
						position = runs.Length - fit;
						entryOffset = runs.Length - fit + 4;
					}
					else
					{
						WriteRecord(writer, position);
						streamPosition += (uint)(position + 4);
						buffer = new byte[8224];
						Array.Copy(runs, fit, buffer, 0, runs.Length);
						position = runs.Length;
						entryOffset = runs.Length + 4;
					}
				}
				else
				{
					Array.Copy(runs, 0, buffer, position, runs.Length);
					position += runs.Length;
					entryOffset += unicodeBytes.Length + runs.Length;
				}
			}
		}
		else
		{
			// The 5-byte prefix does not fit, so the buffer is flushed and the string starts a
			// fresh 8224-byte buffer.
			WriteRecord(writer, position);
			streamPosition += (uint)(position + 4);
			if (firstRecord)
			{
				streamPosition += 8L;
			}
			position = 0;
			buffer = new byte[8224];
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, 0, 2);
			buffer[2] = 9;
			Array.Copy(BitConverter.GetBytes((ushort)(runs.Length / 4)), 0, buffer, position + 3, 2);
			position += 2;
			// A long string puts 8218 bytes (4109 characters) after the prefix, so the record
			// carries 8223 bytes and streamPosition grows by 8223 + 4 = 8227. The rest then starts
			// at character 4109 and follows the same ASCII or UTF-16 test.
			if (unicodeBytes.Length + 5 > 8224)
			{
				Array.Copy(unicodeBytes, 0, buffer, position + 3, 8218);
				WriteRecord(writer, 8223);
				streamPosition += 8227L;
				if (firstRecord)
				{
					streamPosition += 8L;
				}
				string rest = text.Substring(4109);
				byte[] restBytes = Encoding.ASCII.GetBytes(rest);
				string roundTrip = Encoding.ASCII.GetString(restBytes);
				bool restIsAscii = true;
				if (roundTrip != rest)
				{
					restBytes = Encoding.Unicode.GetBytes(rest);
					restIsAscii = false;
				}
				int done = 0;
				if (restIsAscii)
				{
					while (restBytes.Length - done > 8223)
					{
						buffer = new byte[8224];
						Array.Copy(restBytes, done, buffer, 1, 8223);
						done += 8223;
						WriteRecord(writer, buffer.Length);
						streamPosition += (uint)(buffer.Length + 4);
						if (firstRecord)
						{
							streamPosition += 8L;
						}
					}
					buffer = new byte[8224];
					Array.Copy(restBytes, done, buffer, 1, restBytes.Length - done);
					position = restBytes.Length - done + 1;
					entryOffset = restBytes.Length - done + 5;
				}
				else
				{
					while (restBytes.Length - done > 8222)
					{
						buffer = new byte[8223];
						buffer[0] = 1;
						Array.Copy(restBytes, done, buffer, 1, 8222);
						done += 8222;
						WriteRecord(writer, buffer.Length);
						streamPosition += (uint)(buffer.Length + 4);
						if (firstRecord)
						{
							streamPosition += 8L;
						}
					}
					buffer = new byte[8223];
					buffer[0] = 1;
					Array.Copy(restBytes, done, buffer, 1, restBytes.Length - done);
					position = restBytes.Length - done + 1;
					entryOffset = restBytes.Length - done + 5;
				}
			}
			else
			{
				Array.Copy(unicodeBytes, 0, buffer, position + 3, unicodeBytes.Length);
				position += 3 + unicodeBytes.Length;
				entryOffset = position + 4;
			}
			if (position + runs.Length > buffer.Length)
			{
				int fit = (buffer.Length - position) / 4 * 4;
				if (fit != 0)
				{
					Array.Copy(runs, 0, buffer, position, fit);
					WriteRecord(writer, position + fit);
					streamPosition += (uint)(position + fit + 4);
					buffer = new byte[8224];
					Array.Copy(runs, fit, buffer, 0, runs.Length - fit);
					position = runs.Length - fit;
					entryOffset = runs.Length - fit + 4;
				}
				else
				{
					WriteRecord(writer, position);
					streamPosition += (uint)(position + 4);
					buffer = new byte[8224];
					Array.Copy(runs, fit, buffer, 0, runs.Length);
					position = runs.Length;
					entryOffset = runs.Length + 4;
				}
			}
			else
			{
				Array.Copy(runs, 0, buffer, position, runs.Length);
				position += runs.Length;
				entryOffset += runs.Length;
			}
		}
	}

	/// <summary>
	/// Plain UTF-16 writer: a 3-byte prefix with option byte 1, then two bytes per character, split
	/// in the same three cases as the 8-bit writer.
	/// </summary>
	private void WriteUnicodeString(string text, RecordWriter writer)
	{
		byte[] unicodeBytes = Encoding.Unicode.GetBytes(text);
		if (position + 3 + unicodeBytes.Length <= buffer.Length)
		{
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, position, 2);
			buffer[position + 2] = 1;
			Array.Copy(unicodeBytes, 0, buffer, position + 3, unicodeBytes.Length);
			position += 3 + unicodeBytes.Length;
			entryOffset += 3 + unicodeBytes.Length;
		}
		else if (position + 4 < buffer.Length)
		{
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, position, 2);
			buffer[position + 2] = 1;
			int copied = buffer.Length - position - 3;
			if (copied % 2 != 0)
			{
				copied--;
			}
			Array.Copy(unicodeBytes, 0, buffer, position + 3, copied);
			WriteRecord(writer, position + copied + 3);
			streamPosition += (uint)(position + copied + 7);
			if (firstRecord)
			{
				streamPosition += 8L;
			}
			string rest = text.Substring(copied / 2);
			byte[] restBytes = Encoding.ASCII.GetBytes(rest);
			string roundTrip = Encoding.ASCII.GetString(restBytes);
			bool restIsAscii = true;
			if (roundTrip != rest)
			{
				restBytes = Encoding.Unicode.GetBytes(rest);
				restIsAscii = false;
			}
			copied = 0;
			if (restIsAscii)
			{
				while (restBytes.Length - copied > 8223)
				{
					buffer = new byte[8224];
					Array.Copy(restBytes, copied, buffer, 1, 8223);
					copied += 8223;
					WriteRecord(writer, buffer.Length);
					streamPosition += (uint)(buffer.Length + 4);
					if (firstRecord)
					{
						streamPosition += 8L;
					}
				}
				buffer = new byte[8224];
				Array.Copy(restBytes, copied, buffer, 1, restBytes.Length - copied);
				position = restBytes.Length - copied + 1;
				entryOffset = restBytes.Length - copied + 5;
			}
			else
			{
				while (restBytes.Length - copied > 8222)
				{
					buffer = new byte[8223];
					buffer[0] = 1;
					Array.Copy(restBytes, copied, buffer, 1, 8222);
					copied += 8222;
					WriteRecord(writer, buffer.Length);
					streamPosition += (uint)(buffer.Length + 4);
					if (firstRecord)
					{
						streamPosition += 8L;
					}
				}
				buffer = new byte[8223];
				buffer[0] = 1;
				Array.Copy(restBytes, copied, buffer, 1, restBytes.Length - copied);
				position = restBytes.Length - copied + 1;
				entryOffset = restBytes.Length - copied + 5;
			}
		}
		else
		{
			WriteRecord(writer, position);
			streamPosition += (uint)(position + 4);
			if (firstRecord)
			{
				streamPosition += 8L;
			}
			position = 0;
			buffer = new byte[8224];
			Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer, 0, 2);
			buffer[2] = 1;
			// A string too long for one record puts 4110 characters (8220 bytes) after the prefix
			// and closes the record at 8223 bytes, leaving the last byte unused. The text then
			// continues from character (8224 − 3) / 2 = 4110.
			if (unicodeBytes.Length + 3 > 8224)
			{
				Array.Copy(unicodeBytes, 0, buffer, 3, 8220);
				WriteRecord(writer, buffer.Length - 1);
				streamPosition += (uint)(buffer.Length + 3);
				if (firstRecord)
				{
					streamPosition += 8L;
				}
				string rest = text.Substring((buffer.Length - 3) / 2);
				byte[] restBytes = Encoding.ASCII.GetBytes(rest);
				string roundTrip = Encoding.ASCII.GetString(restBytes);
				bool restIsAscii = true;
				if (roundTrip != rest)
				{
					restBytes = Encoding.Unicode.GetBytes(rest);
					restIsAscii = false;
				}
				int done = 0;
				if (restIsAscii)
				{
					while (restBytes.Length - done > 8223)
					{
						buffer = new byte[8224];
						Array.Copy(restBytes, done, buffer, 1, 8223);
						done += 8223;
						WriteRecord(writer, buffer.Length);
						streamPosition += (uint)(buffer.Length + 4);
						if (firstRecord)
						{
							streamPosition += 8L;
						}
					}
					buffer = new byte[8224];
					Array.Copy(restBytes, done, buffer, 1, restBytes.Length - done);
					position = restBytes.Length - done + 1;
					entryOffset = restBytes.Length - done + 5;
				}
				else
				{
					while (restBytes.Length - done > 8222)
					{
						buffer = new byte[8223];
						buffer[0] = 1;
						Array.Copy(restBytes, done, buffer, 1, 8222);
						done += 8222;
						WriteRecord(writer, buffer.Length);
						streamPosition += (uint)(buffer.Length + 4);
						if (firstRecord)
						{
							streamPosition += 8L;
						}
					}
					buffer = new byte[8223];
					buffer[0] = 1;
					Array.Copy(restBytes, done, buffer, 1, restBytes.Length - done);
					position = restBytes.Length - done + 1;
					entryOffset = restBytes.Length - done + 5;
				}
				return;
			}
			Array.Copy(unicodeBytes, 0, buffer, 3, unicodeBytes.Length);
			position += 3 + unicodeBytes.Length;
			entryOffset = position + 4;
		}
	}

	/// <summary>
	/// Chooses a writer. Null text becomes empty, any character outside 0x00–0x7F selects UTF-16,
	/// and non-empty run bytes select a rich writer. For example, "abc" with no runs goes to
	/// WriteAsciiString, while "é" with 8 run bytes goes to WriteUnicodeRichString.
	/// </summary>
	private void WriteString(string text, byte[] runs, RecordWriter writer)
	{
		if (text == null)
		{
			text = "";
		}
		if (nonAsciiPattern.Match(text).Success)
		{
			if (runs != null && runs.Length != 0)
			{
				WriteUnicodeRichString(text, runs, writer);
			}
			else
			{
				WriteUnicodeString(text, writer);
			}
		}
		else if (runs != null && runs.Length != 0)
		{
			WriteAsciiRichString(text, Encoding.ASCII.GetBytes(text), runs, writer);
		}
		else
		{
			WriteAsciiString(text, Encoding.ASCII.GetBytes(text), writer);
		}
	}
}
