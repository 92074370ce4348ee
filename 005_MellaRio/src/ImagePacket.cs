/*
 * Turns encoded image bytes into a 20-byte header followed by 24-bit pixel rows. Rows run bottom
 * row first, each pixel is written as blue, green, red, and each row is padded to a multiple of
 * four bytes. When the pixel bytes plus 12 stay under 8212, LoadImage keeps the header and pixels
 * together in fyr. Otherwise it keeps only the header in fyr and spreads the pixels over the
 * chunks list. Write sends either the single buffer, or the header with the first chunk followed
 * by each further chunk under code 60 and its own length.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class ImagePacket : PacketBase
{
	/// <summary>
	/// Null unless LoadImage took the chunked path; Write uses this to choose its output.
	/// </summary>
	private ArrayList chunks;
	internal ImagePacket()
	{
		fyz((short)0xE9);
	}
	/// <summary>
	/// Bytes 8 to 19 form a 12-byte block, which is why LoadImage adds 12 to the pixel byte count.
	/// </summary>
	internal static byte[] BuildBitmapHeader(int dataSize, ushort width, ushort height)
	{
		byte[] header = new byte[20];
		header[0] = 9;
		header[2] = 1;
		Array.Copy(BitConverter.GetBytes(dataSize), 0, header, 4, 4);
		int offset = 8;
		header[offset] = 12;
		offset += 4;
		Array.Copy(BitConverter.GetBytes(width), 0, header, offset, 2);
		Array.Copy(BitConverter.GetBytes(height), 0, header, offset + 2, 2);
		offset += 4;
		header[offset] = 1;
		// 24 matches the three bytes written per pixel.
		header[offset + 2] = 24;
		return header;
	}
	internal void LoadImage(byte[] data)
	{
		MemoryStream stream = new MemoryStream(data);
		Bitmap bitmap = new Bitmap(Image.FromStream(stream));
		ushort width = (ushort)bitmap.Width;
		ushort height = (ushort)bitmap.Height;
		int rowBytes = width * 3;
		// For example, width 5 gives 15 bytes, remainder 3, so 1 padding byte and 16 bytes per
		// row.
		int padding = rowBytes % 4;
		if (padding != 0)
		{
			padding = 4 - padding;
			rowBytes += padding;
		}
		int totalSize = rowBytes * height + 12;
		int maxChunk = 8212;
		int position = 20;
		Color color;
		if (totalSize >= maxChunk)
		{
			fyr = BuildBitmapHeader(totalSize, width, height);
			fyv(20);
			this.chunks = new ArrayList();
			// The first chunk is 8200 bytes and later ones are up to 8212. remaining counts the
			// pixel bytes not yet placed in a finished chunk.
			byte[] chunk = new byte[maxChunk - 12];
			int remaining = totalSize - 12;
			position = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				for (int x = 0; x < width; x++)
				{
					color = bitmap.GetPixel(x, y);
					// Fully transparent black is written as white.
					if (color.ToArgb() == 0)
					{
						color = Color.White;
					}
					byte[] pixel = new byte[] { color.B, color.G, color.R };
					for (int i = 0; i < pixel.Length; i++)
					{
						chunk[position++] = pixel[i];
						if (position == chunk.Length)
						{
							this.chunks.Add(chunk);
							remaining -= chunk.Length;
							chunk = new byte[remaining > maxChunk ? maxChunk : remaining];
							position = 0;
						}
					}
				}
				for (int i = 0; i < padding; i++)
				{
					chunk[position++] = 0;
					if (position == chunk.Length)
					{
						this.chunks.Add(chunk);
						remaining -= chunk.Length;
						chunk = new byte[remaining > maxChunk ? maxChunk : remaining];
						position = 0;
					}
				}
			}
			// Adds the last chunk, whether partly or fully filled.
			this.chunks.Add(chunk);
			return;
		}
		// 20 header bytes plus the pixel data equals totalSize + 8, and position starts at 20,
		// just past the header.
		fyr = new byte[totalSize + 8];
		this.fyv((short)fyr.Length);
		Array.Copy(BuildBitmapHeader(totalSize, width, height), 0, fyr, 0, 20);
		for (int y = height - 1; y >= 0; y--)
		{
			for (int x = 0; x < width; x++)
			{
				color = bitmap.GetPixel(x, y);
				if (color.ToArgb() == 0)
				{
					color = Color.White;
				}
				fyr[position++] = color.B;
				fyr[position++] = color.G;
				fyr[position++] = color.R;
			}
			for (int i = 0; i < padding; i++)
			{
				fyr[position++] = 0;
			}
		}
	}
	internal override void Write(ByteSink sink)
	{
		sink.abrc(fyy());
		if (chunks == null)
		{
			sink.abrc(fyu());
			sink.abrc(fyr);
			return;
		}
		byte[] chunk = (byte[])this.chunks[0];
		// The first record's length covers the header and the first chunk together.
		sink.abrc((short)((int)fyu() + chunk.Length));
		sink.abrc(fyr);
		sink.abrc(chunk);
		for (int index = 1; index < chunks.Count; index++)
		{
			sink.abrc((short)60);
			chunk = (byte[])this.chunks[index];
			sink.abrc((short)chunk.Length);
			sink.abrc(chunk);
		}
	}
}
