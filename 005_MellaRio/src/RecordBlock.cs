/*
 * Reads and writes a block made of a header size, a record count and that many bly records, all in
 * that order. The constructor parses this layout from a stream, and Save writes the header size,
 * the current record count and then each record in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordBlock
{

	private const int DefaultHeaderSize = 8;

	private int headerSize = DefaultHeaderSize;

	private List<bly> records = new List<bly>();

	public List<bly> Records
	{
		get
		{
			return this.records;
		}
	}

	public RecordBlock()
	{
	}

	public RecordBlock(Stream stream)
	{
		if (stream != null)
		{
			byte[] numArray = new byte[4];
			this.headerSize = ByteArrayHelper.ᜀ(stream, numArray);
			int num = ByteArrayHelper.ᜀ(stream, numArray);
			int capacity = num;
			// The stored count only presizes the list, capped at the bytes left in a seekable
			// stream, so a large bogus count cannot force a huge allocation. The loop below still
			// tries to read the full count.
			if (capacity > 0 && stream.CanSeek)
			{
				long remaining = stream.Length - stream.Position;
				if (remaining < capacity)
				{
					capacity = (int)Math.Max(0L, remaining);
				}
			}
			if (this.records.Capacity < capacity)
			{
				this.records.Capacity = capacity;
			}
			// A header larger than the default is skipped by moving Position forward; for example,
			// a headerSize of 12 skips 4 bytes.
			if (this.headerSize != DefaultHeaderSize)
			{
				stream.Position = stream.Position + (long)(this.headerSize - DefaultHeaderSize);
			}
			for (int num1 = 0; num1 < num; num1++)
			{
				bly record = new bly(stream);
				this.records.Add(record);
			}
		}
		else
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
	}

	public void Save(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		ByteArrayHelper.ᜀ(stream, this.headerSize);
		int num = this.records.Count;
		ByteArrayHelper.ᜀ(stream, num);
		// Records are written in list order, which the constructor reads back in the same order.
		for (int num1 = 0; num1 < num; num1++)
		{
			bly record = this.records[num1];
			record.ᜀ(stream);
		}
	}
}
