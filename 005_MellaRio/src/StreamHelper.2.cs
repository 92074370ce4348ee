/*
 * Static stream helpers that either copy or gather data in 4096-byte chunks until Read returns
 * zero or less, or read a whole stream or file in one call sized by its length.
 */
using System;
using System.IO;

internal partial class StreamHelper
{
	public static void CopyStream(Stream source, Stream destination)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}
		byte[] array = new byte[4096];
		while (true)
		{
			int num = source.Read(array, 0, array.Length);
			if (num <= 0)
			{
				return;
			}
			destination.Write(array, 0, num);
		}
	}

	internal static byte[] ReadStreamBytes(Stream stream, bool close)
	{
		int length = (int)stream.Length;
		byte[] array = null;
		// A reported Length of zero skips the fixed-size read and falls through to the chunked
		// loop below, which collects the bytes in a MemoryStream.
		if (length != 0)
		{
			array = new byte[length];
			// Rewinds only when the stream supports seeking, so a seekable stream is read from its
			// start whatever its earlier position.
			if (stream.CanSeek)
			{
				stream.Position = 0L;
			}
			stream.Read(array, 0, length);
			if (close)
			{
				stream.Close();
			}
			return array;
		}
		if (stream.CanSeek)
		{
			stream.Position = 0L;
		}
		array = new byte[4096];
		MemoryStream memoryStream = new MemoryStream();
		while (true)
		{
			int num = stream.Read(array, 0, array.Length);
			if (num <= 0)
			{
				return memoryStream.ToArray();
			}
			memoryStream.Write(array, 0, num);
		}
	}

	internal static byte[] ReadFileBytes(string path)
	{
		byte[] result;
		using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			// The buffer is allocated from the file length cast to int before the single Read call
			// fills it.
			result = new byte[(int)fileStream.Length];
			fileStream.Read(result, 0, result.Length);
		}
		return result;
	}
}
