/*
 * Reads values one after another from a byte array, each read advancing a single position that
 * callers can also get, set or move forward with Skip.
 */
using System;

internal class ByteStreamReader
	{
		private int position;

		private byte[] buffer;

		internal ByteStreamReader(byte[] data)
		{
			buffer = data;
		}

		/// <summary>
		/// Reads one byte, or two when the first is 128 or more, e.g. 0x85 0x02 gives 5 + (2
		/// &lt;&lt; 7) = 261.
		/// </summary>
		internal int ReadCompressedInt()
		{
			int num = ReadByte();
			if (num >= 128)
			{
				num &= 127;
				num += ReadByte() << 7;
			}
			return num;
		}

		/// <summary>
		/// Adds 7-bit groups, lowest first, for at most four bytes; a byte below 128 ends the read,
		/// e.g. 0x81 0x01 gives 1 + (1 &lt;&lt; 7) = 129.
		/// </summary>
		internal int ReadVarLong()
		{
			int num = 0;
			for (int num2 = 0; num2 < 4; num2++)
			{
				byte b = ReadByte();
				if (b < 128)
				{
					num += b << num2 * 7;
					break;
				}
				num += (b & 127) << num2 * 7;
			}
			return num;
		}

		internal byte[] ReadBytes(int count)
		{
			byte[] array = new byte[count];
			Array.Copy(buffer, position, array, 0, count);
			position += count;
			return array;
		}

		internal byte ReadByte()
		{
			return buffer[position++];
		}

		internal int Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		internal void Skip(long count)
		{
			position += (int)count;
		}
	} 
