/*
 * Serializes a RecordSource into a type-235 record whose payload is spread over chunks of at most
 * 8224 minus reserved bytes. WriteSource sizes the first chunk fxh, writes an 8-byte header, then
 * fills the chunk through WriteEntry, WriteHeader and WriteBytes, which all append at position in
 * currentChunk. StartNewChunk closes a finished chunk, logs its used length in chunkOffsets and
 * allocates the next chunk from remaining. WriteTo later emits fxh, then writes each further chunk
 * as a code-60 record trimmed to its used length.
 */
using System;
using System.Collections;

internal partial class PageWriter
	:RecordBase
{

	#region fields

	private short maxChunkSize;
	private ArrayList chunks;
	private SheetContext3 context;
	private RecordSource source;
	/// <summary>
	/// Bytes still to be allocated to chunks after the current one; this grows when a chunk is
	/// closed with space left unused.
	/// </summary>
	private int remaining;
	private byte[] currentChunk;
	private int position;
	/// <summary>
	/// Used length of each closed chunk: entry 0 is for fxh, and entry i+1 is for chunks[i].
	/// </summary>
	internal ArrayList chunkOffsets;

	#endregion

	#region constructors


	internal PageWriter(SheetContext3 sheetContext, int reserved)
	{
		fxp((short)235);
		context = sheetContext;
		maxChunkSize = (short)(8224 - reserved);
	}

	#endregion

	#region methods

	[System.Runtime.CompilerServices.SpecialName()]
	internal ArrayList GetChunks()
	{
		return chunks;
	}

	internal void WriteSource(RecordSource recordSource)
	{
		source = recordSource;
		int size = (int)recordSource.aqlh();
		// The 8 extra bytes are the outer header written below, which size itself does not count.
		remaining = size + 8;
		position = 0;
		if (size + 8 <= maxChunkSize)
		{
			fxl((short)(size + 8));
			remaining = 0;
		}
		else
		{
			fxl(maxChunkSize);
			chunks = new ArrayList();
			// remaining keeps only the bytes that fxk(), which also sizes fxh below, leaves for
			// later chunks.
			remaining -= fxk();
		}
		fxh = new byte[fxk()];
		currentChunk = fxh;
		currentChunk[position] = 15;
		currentChunk[position + 2] = 0;
		currentChunk[position + 3] = 240;
		Array.Copy(BitConverter.GetBytes(size), 0, currentChunk, position + 4, 4);
		position += 8;
		WriteEntry(recordSource.aqle());
		WriteHeader();
		ArrayList properties = source.aqlf();
		if (properties != null && properties.Count != 0)
		{
			System.Collections.IEnumerator enumerator = properties.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
					WriteBytes((byte[])enumerator.Current);
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}
		else
		{
			WriteBytes(new byte[] { 0x33, 0x00, 0x0B, 0xF0, 0x12, 0x00, 0x00, 0x00, 0xBF, 0x00, 0x08, 0x00, 0x08, 0x00, 0x81, 0x01, 0x09, 0x00, 0x00, 0x08, 0xC0, 0x01, 0x40, 0x00, 0x00, 0x08, 0x40, 0x00, 0x1E, 0xF1, 0x10, 0x00, 0x00, 0x00, 0x0D, 0x00, 0x00, 0x08, 0x0C, 0x00, 0x00, 0x08, 0x17, 0x00, 0x00, 0x08, 0xF7, 0x00, 0x00, 0x10 });
		}
		// Dropping currentChunk ends the writing phase, because WriteEntry, WriteHeader and
		// WriteBytes need the buffer that WriteSource sets up.
		currentChunk = null;
	}

	internal void WriteHeader()
	{
		SegmentGroup group = source.aqld();
		if (group != null)
		{
			if (group.Count != 0)
			{
				byte[] header = new byte[8];
				ushort flags = 15;
				// The entry count sits above the low four bits, so 3 entries give 15 | 48 = 63.
				flags = (ushort)(flags | ((ushort)(group.Count << 4)));
				Array.Copy(BitConverter.GetBytes(flags), 0, header, 0, 2);
				header[2] = 1;
				header[3] = 240;
				Array.Copy(BitConverter.GetBytes(group.aolw()), 0, header, 4, 4);
				WriteBytes(header);
				System.Collections.IEnumerator enumerator = group.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						RecordEntry entry = (RecordEntry)enumerator.Current;
						// aqlu serializes each entry into aqlt() plus 8 bytes, and any bytes from
						// aqlw().adim() follow it.
						byte[] data = new byte[entry.aqlt() + 8];
						entry.aqlu(data);
						WriteBytes(data);
						if (entry.aqlw().adim() != null)
							WriteBytes(entry.aqlw().adim());
					}
				}
				finally
				{
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
			}
		}
	}

	internal void WriteBytes(byte[] data)
	{
		int offset = 0;
		int count;
		bool split;
		while (true)
		{
			count = data.Length - offset;
			// Data that overflows is split: the part that fits is copied, the chunk is closed, and
			// the loop goes on in the next chunk. For example, 25 bytes with 10 free leave
			// position at 15.
			if (count > currentChunk.Length - position)
			{
				count = currentChunk.Length - position;
				split = true;
			}
			else
				split = false;
			Array.Copy(data, offset, currentChunk, position, count);
			offset += count;
			if (!split)
				break;
			position = currentChunk.Length;
			StartNewChunk();
		}
		position += count;
		// A chunk filled exactly is closed at once instead of on the next write.
		if (position == currentChunk.Length)
			StartNewChunk();
	}

	internal void WriteEntry(EntryInfo entryInfo)
	{
		currentChunk[position + 2] = 6;
		currentChunk[position + 3] = 240;
		Array.Copy(BitConverter.GetBytes(entryInfo.atan()), 0, currentChunk, position + 4, 4);
		position += 8;
		Array.Copy(BitConverter.GetBytes(entryInfo.atao().afon), 0, currentChunk, position, 4);
		position += 4;
		// The stored count is one more than the number of pairs written.
		Array.Copy(BitConverter.GetBytes(entryInfo.atap().Count + 1), 0, currentChunk, position, 4);
		position += 4;
		Array.Copy(BitConverter.GetBytes(entryInfo.atao().afoo), 0, currentChunk, position, 4);
		position += 4;
		Array.Copy(BitConverter.GetBytes(entryInfo.atao().afop), 0, currentChunk, position, 4);
		position += 4;
		System.Collections.IEnumerator enumerator = entryInfo.atap().GetEnumerator();
		try
		{
			IndexPair pair;
			while (enumerator.MoveNext())
			{
				pair = (IndexPair)enumerator.Current;
				Array.Copy(BitConverter.GetBytes(pair.lta), 0, currentChunk, position, 4);
				Array.Copy(BitConverter.GetBytes(pair.ltb), 0, currentChunk, position + 4, 4);
				position += 8;
				// A pair is never split across chunks: when fewer than 8 bytes are free, the chunk
				// is closed and its unused tail is added to remaining.
				if (position == currentChunk.Length)
					StartNewChunk();
				else if (position + 8 > currentChunk.Length)
					StartNewChunk();
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}
	}

	internal void StartNewChunk()
	{
		// Unused space is added back so that the later chunks still cover the whole payload; for
		// example, 3 unused bytes raise remaining by 3.
		if (position < currentChunk.Length)
			remaining += currentChunk.Length - position;
		if (chunkOffsets == null)
			chunkOffsets = new ArrayList();
		chunkOffsets.Add(position);
		if (remaining == 0)
			return;
		if (remaining > maxChunkSize)
		{
			currentChunk = new byte[maxChunkSize];
			remaining -= maxChunkSize;
		}
		else
		{
			currentChunk = new byte[remaining];
			remaining = 0;
		}
		chunks.Add(currentChunk);
		position = 0;
	}

	#endregion

	internal override void WriteTo(RecordWriter5 writer)
	{
		int length;
		if (chunkOffsets == null)
			length = fxk();
		else
			length = (int)chunkOffsets[0];
		writer.abps(fxo());
		writer.abps((short)length);
		writer.abps(fxh);
		if (chunks == null)
			return;
		int index = 0;
		while (index < chunks.Count)
		{
			byte[] chunk = (byte[])chunks[index];
			// The last chunk may have no recorded used length, and in that case it is written
			// whole.
			int used = (chunkOffsets != null && index + 1 < chunkOffsets.Count) ? (int)chunkOffsets[index + 1] : chunk.Length;
			if (used < chunk.Length)
			{
				byte[] trimmed = new byte[used];
				Array.Copy(chunk, trimmed, used);
				chunk = trimmed;
			}
			writer.abpr(60);
			writer.abps((short)chunk.Length);
			writer.abps(chunk);
			index++;
		}
	}
}
