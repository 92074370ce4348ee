/*
 * Reads and writes a 28-byte header made of two 32-bit integers and a 20-byte block. The buffer
 * Write emits fixed version values and a fixed 20-byte block. The stream Write emits whatever
 * fields the object currently holds and writes zeros when the block is missing.
 */
using System;
using System.Text;

internal partial class DocumentProperties : BinaryCodec
{
	private partial class HeaderBlock : BinaryCodec
	{
		internal override int Size
		{
			get
			{
				return 28;
			}
		}

		internal HeaderBlock()
		{
			majorVersion = -131071;
			minorVersion = 2563;
			classId = new byte[20];
		}

		internal override void Read(byte[] data, int offset)
		{
			majorVersion = ReadInt32(data, ref offset);
			minorVersion = ReadInt32(data, ref offset);
			classId = ReadBytes(data, 20, ref offset);
		}

		internal override int Write(byte[] buffer, int offset)
		{
			WriteInt32(buffer, ref offset, -131071);
			WriteInt32(buffer, ref offset, 2563);
			classId = new byte[20]
			{
				255, 255, 255, 255, 101, 202, 1, 184, 252, 161,
				208, 17, 133, 173, 68, 69, 83, 84, 0, 0
			};
			WriteBytes(buffer, ref offset, classId);
			return offset;
		}

		internal void Write(OutputStream stream)
		{
			// BitConverter uses the machine's byte order, whereas the buffer path goes through
			// WriteInt32.
			byte[] array = BitConverter.GetBytes(majorVersion);
			stream.Write(array, 0, 4);
			array = BitConverter.GetBytes(minorVersion);
			stream.Write(array, 0, 4);
			if (classId == null)
			{
				stream.Write(new byte[20], 0, 20);
				return;
			}
			stream.Write(classId, 0, 20);
		}
	}
}
