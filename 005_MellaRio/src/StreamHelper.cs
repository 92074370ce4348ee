/*
 * Stream utilities that copy or read data in 4096-byte chunks until Read returns 0. Seekable
 * streams of known length are read into an exactly sized array. Other streams are gathered in a
 * MemoryStream.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StreamHelper
{
	public static void CopyTo(Stream source, Stream destination)
	{
		byte[] buffer = new byte[4096];
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("5\u0004ζۀ灭蝛", 17));
		}
		if (destination == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("5\u0004ομ疦蝑物议᫦⷟잵잣崤㮪瀎", 17));
		}
		while (true)
		{
			int num = source.Read(buffer, 0, buffer.Length);
			if (num > 0)
			{
				destination.Write(buffer, 0, num);
				continue;
			}
			break;
		}
	}

	internal static byte[] ReadStreamBytes(Stream stream, bool closeStream)
	{
		// Non-seekable streams report length 0, which sends them to the chunked path below.
		int length = stream.CanSeek ? (int)stream.Length : 0;
		byte[] array;
		if (length != 0)
		{
			array = new byte[length];
			if (stream.CanSeek)
			{
				// Rewinds so the whole stream is read, not just what follows the current position.
				stream.Position = 0L;
			}
			stream.Read(array, 0, length);
			if (closeStream)
			{
				// Only this path closes the stream, and only on request.
				stream.Close();
			}
			return array;
		}
		// Empty or non-seekable streams are accumulated chunk by chunk.
		if (stream.CanSeek)
		{
			stream.Position = 0L;
		}
		array = new byte[4096];
		MemoryStream memoryStream = new MemoryStream();
		while (true)
		{
			int num2 = stream.Read(array, 0, array.Length);
			if (num2 > 0)
			{
				memoryStream.Write(array, 0, num2);
				continue;
			}
			break;
		}
		return memoryStream.ToArray();
	}

	internal static byte[] ReadFileBytes(string path)
	{
		// FileShare.Read lets other readers open the file at the same time.
		using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			byte[] array = new byte[(int)fileStream.Length];
			fileStream.Read(array, 0, array.Length);
			return array;
		}
	}
}
