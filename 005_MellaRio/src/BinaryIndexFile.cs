using System;
using System.IO;
using System.Runtime;
using System.Text;
using System.Runtime.InteropServices;

internal class BinaryIndexFile : BinaryRecord
{
	private BinaryIndexFile.PathEntry absolutePath;

	private const int Version = 33554433;

	private const int NoFlags = 0;

	private const int MinimumSize = 20;

	private const int NoExtraData = -1;

	private const int FinalFlags = 8;

	private const int SingleFlag = 1;

	private int totalLength;

	private int version;

	private int flags;

	private int linkType;

	private int reserved;

	private int relativePathSize;

	private BinaryIndexFile.PathEntry relativePath;

	private int absolutePathSize;

	private int targetPathSize;

	private BinaryIndexFile.PathEntry targetPath;

	private int extraMarker;

	private BinaryIndexFile.EntryHeader extraHeader;

	private int extraValue1;

	private int extraValue2;

	private int extraValue3;

	private int extraValue4;

	private int extraValue5;

	private string sourcePath = string.Empty;

	internal override int GetSize()
	{
		if (totalLength == 0)
		{
			totalLength = MinimumSize;
		}
		return totalLength;
	}

	private void WriteString(CompoundFileStream stream, string value)
	{
		byte[] buffer = new byte[4];
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		int offset = 0;
		byte[] bytes = aSCIIEncoding.GetBytes(value);
		BinaryRecord.Write(buffer, ref offset, bytes.Length);
		stream.Write(buffer, 0, buffer.Length);
		if (bytes.Length > 0)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
	}

	internal BinaryIndexFile(DataStream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		Deserialize(array, 0);
	}

	internal BinaryIndexFile(string path)
	{
		version = 33554433;
		relativePathSize = 0;
		reserved = 0;
		sourcePath = path;
		linkType = 3;
	}

	internal override void Deserialize(byte[] data, int offset)
	{
		totalLength = data.Length;
		version = BinaryRecord.ReadInt32(data, ref offset);
		if (version != Version)
		{
			throw new Exception("10019");
		}
		flags = BinaryRecord.ReadInt32(data, ref offset);
		linkType = BinaryRecord.ReadInt32(data, ref offset);
		reserved = BinaryRecord.ReadInt32(data, ref offset);
		if (reserved != 0)
		{
			throw new InvalidDataException("8001500C");
		}
		if (flags == NoFlags || flags == FinalFlags)
		{
			return;
		}
		relativePathSize = BinaryRecord.ReadInt32(data, ref offset);
		if (relativePathSize != 0)
		{
			byte[] array = BinaryRecord.ReadBytes(data, relativePathSize, ref offset);
			relativePath = new BinaryIndexFile.PathEntry(sourcePath);
			relativePath.Deserialize(array, 0);
		}
		absolutePathSize = BinaryRecord.ReadInt32(data, ref offset);
		if (absolutePathSize != 0)
		{
			byte[] array2 = BinaryRecord.ReadBytes(data, absolutePathSize, ref offset);
			absolutePath = new BinaryIndexFile.PathEntry(sourcePath);
			absolutePath.Deserialize(array2, 0);
		}
		targetPathSize = BinaryRecord.ReadInt32(data, ref offset);
		byte[] array3 = BinaryRecord.ReadBytes(data, targetPathSize, ref offset);
		targetPath = new BinaryIndexFile.PathEntry(sourcePath);
		targetPath.Deserialize(array3, 0);
		extraMarker = BinaryRecord.ReadInt32(data, ref offset);
		if (extraMarker == NoExtraData)
		{
			throw new InvalidDataException("8001500C");
		}
		byte[] array4 = BinaryRecord.ReadBytes(data, BinaryIndexFile.EntryHeader.HeaderLength, ref offset);
		extraHeader = new BinaryIndexFile.EntryHeader();
		extraHeader.Deserialize(array4, 0);
		extraValue1 = BinaryRecord.ReadInt32(data, ref offset);
		extraValue2 = BinaryRecord.ReadInt32(data, ref offset);
		extraValue3 = BinaryRecord.ReadInt32(data, ref offset);
		extraValue4 = BinaryRecord.ReadInt32(data, ref offset);
		extraValue5 = BinaryRecord.ReadInt32(data, ref offset);
	}

	internal override int Serialize(byte[] buffer, int offset)
	{
		BinaryRecord.Write(buffer, ref offset, version);
		BinaryRecord.Write(buffer, ref offset, flags);
		BinaryRecord.Write(buffer, ref offset, linkType);
		BinaryRecord.Write(buffer, ref offset, reserved);
		if (flags == NoFlags)
		{
			return buffer.Length;
		}
		BinaryRecord.Write(buffer, ref offset, relativePathSize);
		if (relativePathSize != 0)
		{
			relativePath.Serialize(buffer, offset);
			offset += relativePath.GetSize();
		}
		BinaryRecord.Write(buffer, ref offset, absolutePathSize);
		if (absolutePathSize != 0)
		{
			absolutePath.Serialize(buffer, offset);
			offset += absolutePath.GetSize();
		}
		BinaryRecord.Write(buffer, ref offset, targetPathSize);
		targetPath.Serialize(buffer, offset);
		offset += targetPath.GetSize();
		BinaryRecord.Write(buffer, ref offset, extraMarker);
		extraHeader.Serialize(buffer, offset);
		offset += extraHeader.GetSize();
		BinaryRecord.Write(buffer, ref offset, extraValue1);
		BinaryRecord.Write(buffer, ref offset, extraValue2);
		BinaryRecord.Write(buffer, ref offset, extraValue3);
		BinaryRecord.Write(buffer, ref offset, extraValue4);
		BinaryRecord.Write(buffer, ref offset, extraValue5);
		return buffer.Length;
	}

	internal void WriteHeader(DataStream stream)
	{
		int num = 0;
		byte[] array = new byte[MinimumSize];
		BinaryRecord.Write(array, ref num, version);
		BinaryRecord.Write(array, ref num, flags);
		BinaryRecord.Write(array, ref num, linkType);
		BinaryRecord.Write(array, ref num, reserved);
		BinaryRecord.Write(array, ref num, relativePathSize);
		stream.Write(array, 0, array.Length);
	}

	internal void WriteHeader(CompoundFileStream stream)
	{
		int num = 0;
		byte[] array = new byte[MinimumSize];
		BinaryRecord.Write(array, ref num, version);
		BinaryRecord.Write(array, ref num, flags);
		BinaryRecord.Write(array, ref num, linkType);
		BinaryRecord.Write(array, ref num, reserved);
		BinaryRecord.Write(array, ref num, relativePathSize);
		stream.Write(array, 0, array.Length);
	}

	private void WritePadding(CompoundFileStream stream, int count)
	{
		byte[] buffer = new byte[count];
		stream.Write(buffer, 0, count);
	}

	private class PathEntry : BinaryRecord
	{
		private const int Reserved = 0;

		private const int UnicodeMarker = -559022081;

		private const int LengthSize = 4;

		internal BinaryIndexFile.EntryHeader header;

		internal byte[] payload;

		internal string path;

		[DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
		public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string longPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int bufferLength);

		internal override int GetSize()
		{
			if (payload != null)
			{
				return payload.Length + BinaryIndexFile.EntryHeader.HeaderLength;
			}
			return 0;
		}

		internal PathEntry(string path)
		{
			this.path = path;
		}

		internal override void Deserialize(byte[] data, int offset)
		{
			header = new BinaryIndexFile.EntryHeader();
			header.Deserialize(data, offset);
			offset += header.GetSize();
			int length = data.Length - header.GetSize();
			payload = BinaryRecord.ReadBytes(data, length, ref offset);
		}

		internal override int Serialize(byte[] buffer, int offset)
		{
			header.Serialize(buffer, offset);
			offset += header.GetSize();
			BinaryRecord.Write(buffer, ref offset, payload);
			return 0;
		}

		internal void WriteTo(CompoundFileStream stream, bool useShortPath)
		{
			header = new BinaryIndexFile.EntryHeader();
			byte[] array = new byte[BinaryIndexFile.EntryHeader.HeaderLength];
			header.Serialize(array, 0);
			ASCIIEncoding asciIEncoding = new ASCIIEncoding();
			UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
			string text = string.Empty;
			string text2 = string.Empty;
			if (!useShortPath)
			{
				text = path;
				text2 = path;
			}
			else
			{
				StringBuilder stringBuilder = new StringBuilder(255);
				BinaryIndexFile.PathEntry.GetShortPathName(path, stringBuilder, stringBuilder.Capacity);
				string shortPath = stringBuilder.ToString();
				text = shortPath;
				text2 = shortPath;
			}
			byte[] bytes = asciIEncoding.GetBytes(text);
			byte[] bytes2 = BitConverter.GetBytes(UnicodeMarker);
			byte[] bytes3 = unicodeEncoding.GetBytes(text2);
			int num = array.Length + bytes.Length + bytes2.Length + bytes3.Length;
			stream.Write(BitConverter.GetBytes(num), 0, LengthSize);
			stream.Write(array, 0, array.Length);
			stream.Write(bytes, 0, bytes.Length);
			stream.Write(bytes2, 0, bytes2.Length);
			stream.Write(bytes3, 0, bytes3.Length);
		}
	}

	private class EntryHeader : BinaryRecord
	{
		internal const int HeaderLength = 16;

		internal int kind;

		internal short major;

		internal short minor;

		internal long timestamp;

		internal EntryHeader()
		{
		}

		internal override int GetSize()
		{
			return HeaderLength;
		}

		internal override void Deserialize(byte[] data, int offset)
		{
			kind = BinaryRecord.ReadInt32(data, ref offset);
			major = BinaryRecord.ReadInt16(data, ref offset);
			minor = BinaryRecord.ReadInt16(data, ref offset);
			timestamp = BinaryRecord.ReadInt64(data, ref offset);
		}

		internal override int Serialize(byte[] buffer, int offset)
		{
			BinaryRecord.Write(buffer, ref offset, kind);
			BinaryRecord.Write(buffer, ref offset, major);
			BinaryRecord.Write(buffer, ref offset, minor);
			BinaryRecord.Write(buffer, ref offset, timestamp);
			return HeaderLength;
		}
	}
}
