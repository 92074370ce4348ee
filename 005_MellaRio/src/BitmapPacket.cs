/*
 * Turns image bytes into rows of three bytes per pixel behind a 20-byte header, then writes them
 * as one record or, when large, as a first record plus code-60 continuation records. LoadBitmap
 * fills either buffer alone or the header buffer plus chunks, and Write reads whichever was
 * filled, so LoadBitmap must run first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

#pragma warning disable 1591

internal class BitmapPacket : BiffRecord3
{
	/// <summary>
	/// Null for images that fit in one record; otherwise holds the pixel bytes in pieces, the first
	/// 8200 bytes long.
	/// </summary>
	private ArrayList chunks;

	internal BitmapPacket()
	{
		base.SetRecordCode((short)233);
	}

	/// <summary>
	/// Puts size at offset 4, width at 12 and height at 14, with fixed marker bytes elsewhere; all
	/// other bytes stay zero.
	/// </summary>
	internal static byte[] BuildHeader(int size, ushort width, ushort height)
	{
		byte[] array = new byte[20];
		array[0] = 9;
		array[2] = 1;
		BitConverter.GetBytes(size).CopyTo(array, 4);
		int offset = 8;
		array[offset] = 12;
		offset += 4;
		BitConverter.GetBytes(width).CopyTo(array, offset);
		BitConverter.GetBytes(height).CopyTo(array, offset + 2);
		offset += 4;
		array[offset] = 1;
		array[offset + 2] = 24;
		return array;
	}

	internal void LoadBitmap(byte[] data)
	{
		MemoryStream stream = new MemoryStream(data);
		Bitmap bitmap = new Bitmap(Image.FromStream(stream));
		ushort width = (ushort)bitmap.Width;
		ushort height = (ushort)bitmap.Height;
		// Pads each row to a multiple of four bytes: width 5 gives 15 bytes, padding 1, so rowSize
		// is 16.
		int rowSize = width * 3;
		int padding = rowSize % 4;
		if (padding != 0)
		{
			padding = 4 - padding;
			rowSize += padding;
		}
		// Pixel bytes plus the 12 header bytes past offset 8, so the buffer below holds the 20
		// header bytes plus the pixels.
		int remaining = rowSize * height + 12;
		int maxChunkSize = 8212;
		int position = 20;
		if (remaining < maxChunkSize)
		{
			this.buffer = new byte[remaining + 8];
			base.SetLength((short)this.buffer.Length);
			Array.Copy(BitmapPacket.BuildHeader(remaining, width, height), 0, this.buffer, 0, 20);
			// Writes the bottom row first; a fully transparent black pixel (ARGB 0) becomes white.
			for (int row = height - 1; row >= 0; row--)
			{
				for (int column = 0; column < width; column++)
				{
					Color pixel = bitmap.GetPixel(column, row);
					if (pixel.ToArgb() == 0)
					{
						pixel = Color.White;
					}
					this.buffer[position++] = pixel.B;
					this.buffer[position++] = pixel.G;
					this.buffer[position++] = pixel.R;
				}
				for (int i = 0; i < padding; i++)
				{
					this.buffer[position++] = 0;
				}
			}
			return;
		}
		this.buffer = BitmapPacket.BuildHeader(remaining, width, height);
		base.SetLength((short)20);
		this.chunks = new ArrayList();
		// 8200 bytes, so the header plus the first piece make 8220; later pieces take up to 8212
		// bytes each.
		byte[] chunk = new byte[maxChunkSize - 12];
		remaining -= 12;
		position = 0;
		// Reused for every row; only the first width*3 bytes are rewritten, so the padding tail
		// stays zero.
		byte[] rowBytes = new byte[rowSize];
		for (int row = height - 1; row >= 0; row--)
		{
			int offset = 0;
			for (int column = 0; column < width; column++)
			{
				Color pixel = bitmap.GetPixel(column, row);
				if (pixel.ToArgb() == 0)
				{
					pixel = Color.White;
				}
				rowBytes[offset++] = pixel.B;
				rowBytes[offset++] = pixel.G;
				rowBytes[offset++] = pixel.R;
			}
			for (int i = 0; i < rowBytes.Length; i++)
			{
				chunk[position++] = rowBytes[i];
				if (position == chunk.Length)
				{
					this.chunks.Add(chunk);
					remaining -= chunk.Length;
					chunk = new byte[remaining > maxChunkSize ? maxChunkSize : remaining];
					position = 0;
				}
			}
		}
		this.chunks.Add(chunk);
	}

	internal override void Write(BinaryRecordWriter writer)
	{
		writer.Write(base.GetRecordCode());
		if (this.chunks == null)
		{
			writer.Write(base.GetLength());
			writer.Write(this.buffer);
			return;
		}
		byte[] chunk = (byte[])this.chunks[0];
		// The first record carries the header and the first piece; each later piece gets its own
		// code-60 record and length.
		writer.Write((short)(base.GetLength() + chunk.Length));
		writer.Write(this.buffer);
		writer.Write(chunk);
		for (int i = 1; i < this.chunks.Count; i++)
		{
			writer.Write((short)60);
			chunk = (byte[])this.chunks[i];
			writer.Write((short)chunk.Length);
			writer.Write(chunk);
		}
	}
}
