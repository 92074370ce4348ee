/*
 * Decodes an image from bytes and stores it as 24-bit pixels, bottom row first, behind a 20-byte
 * header from BuildHeader. EncodeBitmap keeps the header and pixels together in eok when they
 * total under 8212 bytes. Otherwise eok holds only the header, and PutByte spreads the pixels over
 * chunks. WriteTo checks chunks to emit either one block, or a first block followed by blocks
 * tagged 60.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class BitmapEncoder : PacketBase
{
	/// <summary>
	/// Null for single-block images; otherwise holds the pixel buffers in write order.
	/// </summary>
	private ArrayList chunks;

	internal BitmapEncoder()
	{
		eos((short)233);
	}

	/// <summary>
	/// Puts A_0 at offset 4, then a 12-byte block holding 12, width A_1, height A_2, 1 and 24, laid
	/// out like a 24-bit BMP core header.
	/// </summary>
	internal static byte[] BuildHeader(int A_0, ushort A_1, ushort A_2)
	{
		byte[] array = new byte[20];
		array[0] = 9;
		array[2] = 1;
		Array.Copy(BitConverter.GetBytes(A_0), 0, array, 4, 4);
		int offset = 8;
		array[offset] = 12;
		offset += 4;
		Array.Copy(BitConverter.GetBytes(A_1), 0, array, offset, 2);
		Array.Copy(BitConverter.GetBytes(A_2), 0, array, offset + 2, 2);
		offset += 4;
		array[offset] = 1;
		array[offset + 2] = 24;
		return array;
	}

	internal void EncodeBitmap(byte[] A_0)
	{
		MemoryStream memoryStream = new MemoryStream(A_0);
		Bitmap bitmap = new Bitmap(Image.FromStream(memoryStream));
		ushort width = (ushort)bitmap.Width;
		ushort height = (ushort)bitmap.Height;
		int rowBytes = width * 3;
		// Each row is padded to a multiple of 4 bytes: width 5 gives 15 bytes, so 1 pad byte and
		// 16 bytes per row.
		int padding = rowBytes % 4;
		if (padding != 0)
		{
			padding = 4 - padding;
			rowBytes += padding;
		}
		int remaining = rowBytes * height + 12;
		int limit = 8212;
		int position = 20;
		Color color;
		if (remaining < limit)
		{
			eok = new byte[remaining + 8];
			eoo((short)eok.Length);
			Array.Copy(BuildHeader(remaining, width, height), 0, eok, 0, 20);
			for (int row = height - 1; row >= 0; row--)
			{
				for (int column = 0; column < width; column++)
				{
					color = bitmap.GetPixel(column, row);
					// ToArgb() is 0 only for fully transparent black, which is written as white;
					// opaque black is kept.
					if (color.ToArgb() == 0)
					{
						color = Color.White;
					}
					eok[position++] = color.B;
					eok[position++] = color.G;
					eok[position++] = color.R;
				}
				for (int pad = 0; pad < padding; pad++)
				{
					eok[position++] = 0;
				}
			}
			return;
		}
		eok = BuildHeader(remaining, width, height);
		eoo(20);
		chunks = new ArrayList();
		byte[] buffer = new byte[limit - 12];
		// From here remaining counts only pixel bytes: 100 by 40 gives 12000, split into buffers
		// of 8200 and 3800.
		remaining -= 12;
		position = 0;
		for (int row = height - 1; row >= 0; row--)
		{
			for (int column = 0; column < width; column++)
			{
				color = bitmap.GetPixel(column, row);
				if (color.ToArgb() == 0)
				{
					color = Color.White;
				}
				buffer = PutByte(buffer, ref position, ref remaining, limit, color.B);
				buffer = PutByte(buffer, ref position, ref remaining, limit, color.G);
				buffer = PutByte(buffer, ref position, ref remaining, limit, color.R);
			}
			for (int pad = 0; pad < padding; pad++)
			{
				buffer = PutByte(buffer, ref position, ref remaining, limit, 0);
			}
		}
		chunks.Add(buffer);
	}

	/// <summary>
	/// When the buffer is full, queues it and returns a new one sized to the smaller of remaining
	/// and limit, so callers must keep the returned array.
	/// </summary>
	private byte[] PutByte(byte[] buffer, ref int position, ref int remaining, int limit, byte value)
	{
		buffer[position++] = value;
		if (position != buffer.Length)
		{
			return buffer;
		}
		chunks.Add(buffer);
		remaining -= buffer.Length;
		position = 0;
		return new byte[(remaining > limit) ? limit : remaining];
	}

	internal override void WriteTo(PacketWriter A_0)
	{
		A_0.zif(eor());
		if (chunks == null)
		{
			A_0.zif(eon());
			A_0.zif(eok);
			return;
		}
		byte[] array = (byte[])chunks[0];
		A_0.zif((short)(eon() + array.Length));
		A_0.zif(eok);
		A_0.zif(array);
		for (int index = 1; index < chunks.Count; index++)
		{
			A_0.zif((short)60);
			array = (byte[])chunks[index];
			A_0.zif((short)array.Length);
			A_0.zif(array);
		}
	}
}
