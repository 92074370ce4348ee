/*
 * Scans chunks for one whose type bytes at header offsets 4 to 7 match four fixed values, then
 * copies that chunk's data, minus its first 11 bytes, into an array that GetBuffer returns.
 */
using System.IO;

internal class BufferedStreamLoader : PngStreamParser
{
	private byte[] buffer;

	public byte[] GetBuffer()
	{
		return this.buffer;
	}

	protected override bool ReadChunk()
	{
		if (this.HeaderBuffer[4] != 109 || this.HeaderBuffer[5] != 115 || this.HeaderBuffer[6] != 79 || this.HeaderBuffer[7] != 71)
		{
			this.SkipChunk();
			return true;
		}
		int length = this.ChunkLength();
		// If the chunk is shorter than 11 bytes, or the stream ends early, the buffer is left
		// null.
		if (length < 11)
		{
			this.buffer = null;
			return false;
		}
		this.Skip(11L);
		int remaining = length - 11;
		byte[] block = new byte[remaining < 81920 ? remaining : 81920];
		MemoryStream data = new MemoryStream();
		while (remaining > 0)
		{
			int read = this.BaseStream.Read(block, 0, remaining < block.Length ? remaining : block.Length);
			if (read <= 0)
			{
				this.buffer = null;
				return false;
			}
			data.Write(block, 0, read);
			remaining -= read;
		}
		this.buffer = data.ToArray();
		return false;
	}
}
