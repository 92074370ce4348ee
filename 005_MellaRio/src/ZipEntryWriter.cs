/*
 * Writes streams to an OutputStream one named entry at a time. WriteEntry stamps each entry with
 * the current time and copies it in 1 KB chunks, and CloseArchive flushes before its final call.
 */
using System;
using System.IO;

internal class ZipEntryWriter
{
	private readonly ArchiveOptions archiveOptions;

	private readonly OutputStream outputStream;

	internal ZipEntryWriter(Stream stream)
	{
		outputStream = new OutputStream(stream);
		outputStream.method_17(UpdateMode.Option0);
	}

	internal void WriteEntry(string entryName, Stream source)
	{
		outputStream.method_37(entryName).method_9(DateTime.Now);
		byte[] buffer = new byte[1024];
		int read;
		// Copies until Read returns 0; that last pass writes zero bytes.
		do
		{
			read = source.Read(buffer, 0, buffer.Length);
			outputStream.Write(buffer, 0, read);
		}
		while (read > 0);
		outputStream.Flush();
		outputStream.method_42();
	}

	public void CloseArchive()
	{
		outputStream.Flush();
		outputStream.method_41();
	}

	public void SetCompressionLevel(int level)
	{
		outputStream.method_11((TimeUnit2)level);
	}
}
