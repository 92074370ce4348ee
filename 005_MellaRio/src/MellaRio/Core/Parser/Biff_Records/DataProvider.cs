using System;
using System.Drawing;
using System.Text;

namespace MellaRio.Core.Parser.Biff_Records
{
	/// <summary>
	/// The byte buffer that BIFF records are read from and written into: little-endian numbers, bits
	/// and BIFF8 strings at a given offset. It grows on demand (EnsureCapacity).
	/// </summary>
	internal class DataProvider : IDisposable
	{
		private byte[] buffer;

		public DataProvider()
			: this(new byte[0])
		{
		}

		public DataProvider(byte[] buffer)
		{
			this.buffer = buffer ?? new byte[0];
		}

		public int Capacity
		{
			get { return buffer.Length; }
		}

		public int Length
		{
			get { return buffer.Length; }
		}

		public byte[] GetBuffer()
		{
			return buffer;
		}

		public void EnsureCapacity(int size)
		{
			if (size > buffer.Length)
			{
				byte[] grown = new byte[Math.Max(size, buffer.Length * 2)];
				Buffer.BlockCopy(buffer, 0, grown, 0, buffer.Length);
				buffer = grown;
			}
		}

		public void Clear()
		{
			Array.Clear(buffer, 0, buffer.Length);
		}

		public void Dispose()
		{
			buffer = new byte[0];
		}

		public DataProvider Clone()
		{
			return new DataProvider((byte[])buffer.Clone());
		}

		public void CopyTo(int sourceOffset, DataProvider destination, int destinationOffset, int count)
		{
			destination.EnsureCapacity(destinationOffset + count);
			Buffer.BlockCopy(buffer, sourceOffset, destination.buffer, destinationOffset, count);
		}

		public void CopyTo(int sourceOffset, byte[] destination, int destinationOffset, int count)
		{
			Buffer.BlockCopy(buffer, sourceOffset, destination, destinationOffset, count);
		}

		/// <summary>Moves the bytes from <paramref name="source"/> on to <paramref name="destination"/>.</summary>
		public void MoveMemory(int destination, int source, int count)
		{
			EnsureCapacity(Math.Max(destination, source) + count);
			Buffer.BlockCopy(buffer, source, buffer, destination, count);
		}

		public byte ReadByte(int offset)
		{
			return buffer[offset];
		}

		public bool ReadBoolean(int offset)
		{
			return buffer[offset] != 0;
		}

		public bool ReadBit(int offset, int bit)
		{
			return (buffer[offset] & (1 << bit)) != 0;
		}

		public short ReadInt16(int offset)
		{
			return BitConverter.ToInt16(buffer, offset);
		}

		public ushort ReadUInt16(int offset)
		{
			return BitConverter.ToUInt16(buffer, offset);
		}

		public int ReadInt32(int offset)
		{
			return BitConverter.ToInt32(buffer, offset);
		}

		public uint ReadUInt32(int offset)
		{
			return BitConverter.ToUInt32(buffer, offset);
		}

		public long ReadInt64(int offset)
		{
			return BitConverter.ToInt64(buffer, offset);
		}

		public double ReadDouble(int offset)
		{
			return BitConverter.ToDouble(buffer, offset);
		}

		/// <summary>A cell range: first row, last row, first column, last column (16 bits each).</summary>
		public TAddr ReadAddr(int offset)
		{
			return new TAddr(ReadUInt16(offset), ReadUInt16(offset + 4), ReadUInt16(offset + 2), ReadUInt16(offset + 6));
		}

		public Rectangle ReadAddrAsRectangle(int offset)
		{
			return ReadAddr(offset).GetRectangle();
		}

		public void WriteAddr(int offset, TAddr address)
		{
			WriteUInt16(offset, (ushort)address.FirstRow);
			WriteUInt16(offset + 2, (ushort)address.LastRow);
			WriteUInt16(offset + 4, (ushort)address.FirstCol);
			WriteUInt16(offset + 6, (ushort)address.LastCol);
		}

		public void WriteAddr(int offset, Rectangle range)
		{
			WriteAddr(offset, new TAddr(range.Top, range.Left, range.Bottom, range.Right));
		}

		public void ReadArray(int offset, byte[] data)
		{
			ReadArray(offset, data, data.Length);
		}

		public void ReadArray(int offset, byte[] data, int count)
		{
			Buffer.BlockCopy(buffer, offset, data, 0, count);
		}

		/// <summary>
		/// Reads <paramref name="length"/> characters after a flags byte whose bit 0 marks 16-bit
		/// characters (8-bit ones otherwise); with <paramref name="isUnicode"/> the characters are
		/// 16-bit and there is no flags byte. <paramref name="size"/> is the count of bytes read.
		/// </summary>
		public string ReadString(int offset, int length, out int size, bool isUnicode)
		{
			int start = offset;
			bool wide = isUnicode;
			if (!isUnicode)
			{
				wide = (buffer[offset++] & 1) != 0;
			}
			string text = ReadChars(offset, length, wide);
			size = offset - start + (wide ? length * 2 : length);
			return text;
		}

		public string ReadString(int offset, int length, Encoding encoding, bool isUnicode)
		{
			if (isUnicode)
			{
				return Encoding.Unicode.GetString(buffer, offset, length);
			}
			return (encoding ?? Encoding.ASCII).GetString(buffer, offset, length);
		}

		/// <summary>A string with a 16-bit character count, a flags byte and the characters.</summary>
		public string ReadString16Bit(int offset, out int size)
		{
			int length = ReadUInt16(offset);
			string text = ReadString(offset + 2, length, out size, false);
			size += 2;
			return text;
		}

		/// <summary>A string with an 8-bit character count, a flags byte and the characters.</summary>
		public string ReadString8Bit(int offset, out int size)
		{
			int length = buffer[offset];
			string text = ReadString(offset + 1, length, out size, false);
			size += 1;
			return text;
		}

		public string ReadString16BitUpdateOffset(ref int offset)
		{
			int size;
			string text = ReadString16Bit(offset, out size);
			offset += size;
			return text;
		}

		public string ReadStringUpdateOffset(ref int offset, int length)
		{
			int size;
			string text = ReadString(offset, length, out size, false);
			offset += size;
			return text;
		}

		public void WriteByte(int offset, byte value)
		{
			EnsureCapacity(offset + 1);
			buffer[offset] = value;
		}

		public void WriteBit(int offset, bool value, int bit)
		{
			EnsureCapacity(offset + 1);
			if (value)
			{
				buffer[offset] |= (byte)(1 << bit);
			}
			else
			{
				buffer[offset] &= (byte)~(1 << bit);
			}
		}

		public void WriteInt16(int offset, short value)
		{
			WriteBytes(offset, BitConverter.GetBytes(value));
		}

		public void WriteUInt16(int offset, ushort value)
		{
			WriteBytes(offset, BitConverter.GetBytes(value));
		}

		public void WriteInt32(int offset, int value)
		{
			WriteBytes(offset, BitConverter.GetBytes(value));
		}

		public void WriteUInt32(int offset, uint value)
		{
			WriteBytes(offset, BitConverter.GetBytes(value));
		}

		public void WriteInt64(int offset, long value)
		{
			WriteBytes(offset, BitConverter.GetBytes(value));
		}

		public void WriteDouble(int offset, double value)
		{
			WriteBytes(offset, BitConverter.GetBytes(value));
		}

		public void WriteBytes(int offset, byte[] data)
		{
			WriteBytes(offset, data, 0, data.Length);
		}

		public void WriteBytes(int offset, byte[] data, int start, int count)
		{
			EnsureCapacity(offset + count);
			Buffer.BlockCopy(data, start, buffer, offset, count);
		}

		/// <summary>Writes a 16-bit character count, a flags byte and the characters; returns the bytes written.</summary>
		public int WriteString16Bit(int offset, string value)
		{
			return WriteString16Bit(offset, value, true);
		}

		/// <summary>
		/// As <see cref="WriteString16Bit(int, string)"/>; <paramref name="isUnicode"/> false stores
		/// 8-bit characters where every character fits in one byte.
		/// </summary>
		public int WriteString16Bit(int offset, string value, bool isUnicode)
		{
			value = value ?? string.Empty;
			WriteUInt16(offset, (ushort)value.Length);
			return 2 + WriteChars(offset + 2, value, isUnicode, true);
		}

		public void WriteString16BitUpdateOffset(ref int offset, string value)
		{
			offset += WriteString16Bit(offset, value, true);
		}

		public void WriteString16BitUpdateOffset(ref int offset, string value, bool isUnicode)
		{
			offset += WriteString16Bit(offset, value, isUnicode);
		}

		public void WriteString8BitUpdateOffset(ref int offset, string value)
		{
			value = value ?? string.Empty;
			WriteByte(offset, (byte)value.Length);
			offset += 1 + WriteChars(offset + 1, value, true, true);
		}

		/// <summary>Writes the flags byte and the characters, without a count.</summary>
		public void WriteStringNoLenUpdateOffset(ref int offset, string value)
		{
			WriteStringNoLenUpdateOffset(ref offset, value, true);
		}

		public void WriteStringNoLenUpdateOffset(ref int offset, string value, bool isUnicode)
		{
			offset += WriteChars(offset, value ?? string.Empty, isUnicode, true);
		}

		private string ReadChars(int offset, int length, bool wide)
		{
			if (wide)
			{
				return Encoding.Unicode.GetString(buffer, offset, length * 2);
			}
			char[] chars = new char[length];
			for (int i = 0; i < length; i++)
			{
				chars[i] = (char)buffer[offset + i];
			}
			return new string(chars);
		}

		private int WriteChars(int offset, string value, bool isUnicode, bool withFlags)
		{
			bool wide = isUnicode;
			if (!wide)
			{
				foreach (char c in value)
				{
					if (c > 0xFF)
					{
						wide = true;
						break;
					}
				}
			}
			int start = offset;
			if (withFlags)
			{
				WriteByte(offset++, (byte)(wide ? 1 : 0));
			}
			if (wide)
			{
				WriteBytes(offset, Encoding.Unicode.GetBytes(value));
				offset += value.Length * 2;
			}
			else
			{
				EnsureCapacity(offset + value.Length);
				for (int i = 0; i < value.Length; i++)
				{
					buffer[offset++] = (byte)value[i];
				}
			}
			return offset - start;
		}
	}
}
