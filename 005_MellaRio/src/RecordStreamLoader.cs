/*
 * Copies a whole stream into memory and builds RecordTable from that copy; ReleaseBuffer drops
 * only the copy.
 */
using System;
using System.IO;

internal class RecordStreamLoader
{
	internal MemoryStream Buffer;

	internal PackageArchive RecordTable;

	internal void LoadFromStream(Stream stream)
	{
		long length = stream.Length;
		// This check is needed because the MemoryStream capacity is an int.
		if (length > int.MaxValue)
		{
			throw new RecordException(ErrorCode.StreamTooLarge, "ࠅࠃࠑࠟࠉࠋࠉ咓娔劖匘嵚");
		}
		Buffer = new MemoryStream((int)length);
		byte[] chunk = new byte[1024];
		int read;
		do
		{
			read = stream.Read(chunk, 0, chunk.Length);
			Buffer.Write(chunk, 0, read);
		}
		while (read > 0);
		// Rewinds the buffer so gmp reads from the start.
		Buffer.Position = 0L;
		RecordTable = PackageArchive.gmp(Buffer);
	}

	internal void ReleaseBuffer()
	{
		Buffer = null;
	}

	internal void Prepare()
	{
	}
}
