/*
 * Serializes a list of LocationRecord entries into length-prefixed blocks on a PacketWriter. Each
 * block has a 2-byte header whose first byte holds the slot size, followed by one 8-byte slot per
 * entry. Lists too large for one 8224-byte block are split across several blocks.
 */
using System;

internal partial class EntryListPacket : PacketBase
{
	private short entrySize;

	internal EntryListPacket()
	{
		this.eos((short)0xff);
		this.entrySize = 8;
	}

	internal void WriteEntries(PacketWriter writer, System.Collections.ArrayList entries)
	{
		// The size is two header bytes plus 8 bytes per entry. Each slot takes 4 bytes of qds and
		// 2 of qdt, and its last two bytes stay zero. An empty list yields a header-only 2-byte
		// block.
		int size = entries.Count * 8 + 2;
		int offset = 0;
		if (size <= 8224)
		{
			this.eok = new byte[size];
			this.eok[0] = (byte)this.entrySize;
			offset = 2;
			for (int i = 0; i < entries.Count; i++)
			{
				LocationRecord entry = (LocationRecord)entries[i];
				Array.Copy(System.BitConverter.GetBytes(entry.qds), 0, this.eok, offset, 4);
				Array.Copy(System.BitConverter.GetBytes(entry.qdt), 0, this.eok, offset + 4, 2);
				offset += 8;
			}
			writer.zif(this.eor());
			writer.zif((ushort)size);
			writer.zif(this.eok, this.eok.Length);
			return;
		}

		// With entrySize 8 this gives 1027 entries per chunk, so a full chunk is 8216 bytes. For
		// 1100 entries, index 1027 flushes the first chunk, and the rest need 2 + 8*73 = 586
		// bytes.
		int entriesPerChunk = 8222 / this.entrySize;
		size = entriesPerChunk * this.entrySize;
		for (int index = 0; index < entries.Count; index++)
		{
			if (index == 0)
			{
				this.eok = new byte[size];
				this.eok[0] = (byte)this.entrySize;
				offset = 2;
			}
			else if (index % entriesPerChunk == 0)
			{
				writer.zif(this.eor());
				writer.zif((ushort)this.eok.Length);
				writer.zif(this.eok, this.eok.Length);
				int remaining = 2 + this.entrySize * (entries.Count - index);
				if (remaining > 8224)
				{
					this.eok = new byte[size];
				}
				else
				{
					this.eok = new byte[remaining];
				}
				this.eok[0] = (byte)this.entrySize;
				offset = 2;
			}
			LocationRecord entry = (LocationRecord)entries[index];
			Array.Copy(System.BitConverter.GetBytes(entry.qds), 0, this.eok, offset, 4);
			Array.Copy(System.BitConverter.GetBytes(entry.qdt), 0, this.eok, offset + 4, 2);
			offset += 8;
		}
		// The loop only writes a chunk when the next one starts, so the last chunk is flushed
		// here.
		if (offset != 2)
		{
			writer.zif(this.eor());
			writer.zif((ushort)this.eok.Length);
			writer.zif(this.eok, this.eok.Length);
		}
	}
}
