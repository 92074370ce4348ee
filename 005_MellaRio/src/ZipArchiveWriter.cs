/*
 * Writes the tail of a ZIP archive: the central directory records, then a Zip64 end record with
 * its locator when needed, then the classic end-of-central-directory record. Entries whose grt()
 * is true serialize themselves into a memory buffer written in one block. The buffer length gives
 * the directory size, so its start is the position after writing minus that size. When the stream
 * is an IArchiveSink, lqj brackets the whole write, and lqi supplies disk numbers patched into the
 * records just before they are written.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

internal static class ZipArchiveWriter
{
	public static bool WriteArchive(Stream stream, ICollection<Argument> list, uint numSegments, CompressionMethod zip64, string comment, IEncodingProvider encoding)
	{
		IArchiveSink sink = stream as IArchiveSink;
		if (sink != null)
		{
			sink.lqj(true);
		}
		long num = 0L;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			foreach (Argument entry in list)
			{
				if (entry.grt())
				{
					entry.grb(memoryStream);
				}
			}
			byte[] array = memoryStream.ToArray();
			stream.Write(array, 0, array.Length);
			num = array.Length;
		}
		IBlockStream blockStream = stream as IBlockStream;
		// Worked example: with a position of 1000 after writing a 200-byte directory, cdStart is
		// 800 and cdSize is 200.
		long cdEnd = (blockStream != null) ? blockStream.asta() : stream.Position;
		long cdStart = cdEnd - num;
		uint segment = (sink != null) ? sink.lqk() : 0u;
		long cdSize = cdEnd - cdStart;
		int entries = CountEntries(list);
		// 65535 is the largest value the 16-bit count fields can hold, and it is reserved as the
		// Zip64 marker. Sizes or offsets beyond 32 bits also force Zip64.
		bool useZip64 = zip64 == CompressionMethod.Always || entries >= 65535 || cdSize > 4294967295L || cdStart > 4294967295L;
		byte[] endRecord = null;
		if (useZip64)
		{
			// With Zip64 set to Never, an archive that needs it fails with an ArchiveException
			// rather than writing overflowed fields.
			if (zip64 == CompressionMethod.Never)
			{
				StackFrame frame = new StackFrame(1);
				if (frame.GetMethod().DeclaringType != typeof(CacheStoreFactory))
				{
					throw new ArchiveException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
				}
				throw new ArchiveException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
			}
			byte[] zip64Record = BuildZip64EndRecord(cdStart, cdEnd, entries, numSegments);
			endRecord = BuildEndRecord(cdStart, cdEnd, zip64, entries, comment, encoding);
			if (segment != 0u)
			{
				// The four disk-number fields of the Zip64 record and its locator all receive the
				// disk returned for the bytes about to be written.
				uint disk = sink.lqi(zip64Record.Length + endRecord.Length);
				Array.Copy(BitConverter.GetBytes(disk), 0, zip64Record, 16, 4);
				Array.Copy(BitConverter.GetBytes(disk), 0, zip64Record, 20, 4);
				Array.Copy(BitConverter.GetBytes(disk), 0, zip64Record, 60, 4);
				Array.Copy(BitConverter.GetBytes(disk), 0, zip64Record, 72, 4);
			}
			stream.Write(zip64Record, 0, zip64Record.Length);
		}
		else
		{
			endRecord = BuildEndRecord(cdStart, cdEnd, zip64, entries, comment, encoding);
		}
		if (segment != 0u)
		{
			// Fills the this-disk and directory-start-disk fields at offsets 4 and 6.
			ushort disk = (ushort)sink.lqi(endRecord.Length);
			Array.Copy(BitConverter.GetBytes(disk), 0, endRecord, 4, 2);
			Array.Copy(BitConverter.GetBytes(disk), 0, endRecord, 6, 2);
		}
		stream.Write(endRecord, 0, endRecord.Length);
		if (sink != null)
		{
			sink.lqj(false);
		}
		return useZip64;
	}

	/// <summary>
	/// Never and Always select a fixed encoding. Otherwise awgo() is used unless the value fails to
	/// round-trip through it, for example when a character is replaced on encoding; in that case
	/// awgn() is used.
	/// </summary>
	private static Encoding GetEncoding(IEncodingProvider encoding, string value)
	{
		EncodingKind kind = encoding.awgp();
		Encoding result;
		switch (kind)
		{
			case EncodingKind.Never:
				{
					return encoding.awgo();
				}
			case EncodingKind.Always:
				{
					return encoding.awgn();
				}
			default:
				{
					result = encoding.awgo();
					break;
				}
		}
		if (value != null)
		{
			byte[] buffer = result.GetBytes(value);
			string content = result.GetString(buffer, 0, buffer.Length);
			if (!content.Equals(value))
			{
				return encoding.awgn();
			}
		}
		return result;
	}

	/// <summary>
	/// Builds the 22-byte fixed end record plus any comment bytes, with every multi-byte field
	/// little-endian.
	/// </summary>
	private static byte[] BuildEndRecord(long cdStart, long cdEnd, CompressionMethod zip64, int entries, string comment, IEncodingProvider encoding)
	{
		Encoding encoding2 = GetEncoding(encoding, comment);
		int target = 0;
		int num2 = 22;
		byte[] bytes = null;
		short num3 = 0;
		if (comment != null && comment.Length != 0)
		{
			bytes = encoding2.GetBytes(comment);
			num3 = (short)bytes.Length;
		}
		num2 += num3;
		byte[] result = new byte[num2];
		int i = 0;
		byte[] signature = BitConverter.GetBytes(101010256u);
		Array.Copy(signature, 0, result, i, 4);
		i += 4;
		// The two disk-number fields start at zero and are patched later for split output.
		result[i++] = 0;
		result[i++] = 0;
		result[i++] = 0;
		result[i++] = 0;
		if (entries >= 65535 || zip64 == CompressionMethod.Always)
		{
			for (target = 0; target < 4; target++)
			{
				result[i++] = 255;
			}
		}
		else
		{
			// The count is written twice, as entries on this disk and total entries; 300 (0x012C)
			// becomes 2C 01 2C 01.
			result[i++] = (byte)(entries & 0xFF);
			result[i++] = (byte)((entries & 0xFF00) >> 8);
			result[i++] = (byte)(entries & 0xFF);
			result[i++] = (byte)((entries & 0xFF00) >> 8);
		}
		long num = cdEnd - cdStart;
		if (num >= 4294967295L || cdStart >= 4294967295L)
		{
			// All-ones size and offset fields tell readers to take the values from the Zip64
			// record.
			for (target = 0; target < 8; target++)
			{
				result[i++] = 255;
			}
		}
		else
		{
			result[i++] = (byte)(num & 0xFF);
			result[i++] = (byte)((num & 0xFF00) >> 8);
			result[i++] = (byte)((num & 0xFF0000) >> 16);
			result[i++] = (byte)((num & 0xFF000000u) >> 24);
			result[i++] = (byte)(cdStart & 0xFF);
			result[i++] = (byte)((cdStart & 0xFF00) >> 8);
			result[i++] = (byte)((cdStart & 0xFF0000) >> 16);
			result[i++] = (byte)((cdStart & 0xFF000000u) >> 24);
		}
		if (comment == null || comment.Length == 0)
		{
			result[i++] = 0;
			result[i++] = 0;
			return result;
		}
		if (num3 + i + 2 > result.Length)
		{
			num3 = (short)(result.Length - i - 2);
		}
		// The comment length is written, followed by the encoded comment bytes.
		result[i++] = (byte)(num3 & 0xFF);
		result[i++] = (byte)((num3 & 0xFF00) >> 8);
		if (num3 != 0)
		{
			for (target = 0; target < num3 && i + target < result.Length; target++)
			{
				result[i + target] = bytes[target];
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a 56-byte Zip64 end record followed at offset 56 by its 20-byte locator, 76 bytes in
	/// all.
	/// </summary>
	private static byte[] BuildZip64EndRecord(long cdStart, long cdEnd, int entries, uint numSegments)
	{
		byte[] array = new byte[76];
		int num = 0;
		byte[] bytes = BitConverter.GetBytes(101075792u);
		Array.Copy(bytes, 0, array, num, 4);
		num += 4;
		// The record-size field excludes its own first 12 bytes: 56 - 12 = 44.
		long value = 44L;
		Array.Copy(BitConverter.GetBytes(value), 0, array, num, 8);
		num += 8;
		// Both the version-made-by and version-needed fields are 45, meaning ZIP 4.5, the version
		// that introduced Zip64.
		array[num++] = 45;
		array[num++] = 0;
		array[num++] = 45;
		array[num++] = 0;
		// These two disk-number fields are patched later for split output.
		for (int i = 0; i < 8; i++)
		{
			array[num++] = 0;
		}
		long num3 = entries;
		Array.Copy(BitConverter.GetBytes(num3), 0, array, num, 8);
		num += 8;
		Array.Copy(BitConverter.GetBytes(num3), 0, array, num, 8);
		num += 8;
		long value2 = cdEnd - cdStart;
		Array.Copy(BitConverter.GetBytes(value2), 0, array, num, 8);
		num += 8;
		Array.Copy(BitConverter.GetBytes(cdStart), 0, array, num, 8);
		num += 8;
		bytes = BitConverter.GetBytes(117853008u);
		Array.Copy(bytes, 0, array, num, 4);
		num += 4;
		// The disk holding the Zip64 record is the last one, so it is numSegments - 1, with 0 kept
		// as 0.
		uint num2 = (numSegments == 0u) ? 0u : (numSegments - 1u);
		Array.Copy(BitConverter.GetBytes(num2), 0, array, num, 4);
		num += 4;
		// The Zip64 record is written right after the central directory, so its offset is cdEnd.
		Array.Copy(BitConverter.GetBytes(cdEnd), 0, array, num, 8);
		num += 8;
		Array.Copy(BitConverter.GetBytes(numSegments), 0, array, num, 4);
		num += 4;
		return array;
	}

	/// <summary>
	/// Uses the same grt() filter as the write loop, so the count matches the records actually
	/// written.
	/// </summary>
	private static int CountEntries(ICollection<Argument> items)
	{
		int num = 0;
		foreach (Argument current in items)
		{
			if (current.grt())
			{
				num++;
			}
		}
		return num;
	}
}
