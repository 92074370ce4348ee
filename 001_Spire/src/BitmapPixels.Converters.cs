/*
 * Three converters move pixels between a System.Drawing Bitmap and BitmapPixels, whose Pixels
 * array holds one packed 0xAARRGGBB int per pixel, row by row from the top. GdiPixelConverter goes
 * pixel by pixel through GetPixel and SetPixel. BmpPixelConverter saves the bitmap as BMP bytes in
 * memory and reads rows from the file layout, and it writes through GdiPixelConverter.
 * GdiBitmapConverter copies whole buffers through LockBits. Every reader calls MarkClear when the
 * source has no alpha and forces opaque alpha. Both writers call Normalize and then use IsSet to
 * choose between Format32bppArgb and Format32bppRgb.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapPixels
{
	private class GdiPixelConverter : BitmapConverter
	{
		internal override BitmapPixels ReadBitmap(Bitmap bitmap)
		{
			int width = bitmap.Width;
			int height = bitmap.Height;
			BitmapPixels it = new BitmapPixels(width, height);
			bool alpha = Image.IsAlphaPixelFormat(bitmap.PixelFormat);
			if (!alpha)
			{
				it.MarkClear();
			}
			for (int i = 0, y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Color c = bitmap.GetPixel(x, y);
					if (alpha)
					{
						// Packs the channels as 0xAARRGGBB. For example A=255, R=1, G=2, B=3 gives
						// 0xFF010203, which is negative as an int.
						it.Pixels[i++] = (c.A << 24) + (c.R << 16) + (c.G << 8) + c.B;
					}
					else
					{
						// -16777216 equals unchecked((int)0xFF000000), so pixels from a source
						// without alpha are stored fully opaque.
						it.Pixels[i++] = -16777216 + (c.R << 16) + (c.G << 8) + c.B;
					}
				}
			}

			return it;
		}

		internal override Bitmap WriteBitmap(BitmapPixels data)
		{
			int width = data.Width;
			int height = data.Height;

			data.Normalize();
			bool alpha = data.IsSet();
			Bitmap bitmap = new Bitmap(width, height, alpha ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			for (int i = 0, y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int value = data.Pixels[i++];
					if (alpha)
					{
						bitmap.SetPixel(x, y, Color.FromArgb((value >> 24) & 0xFF, (value >> 16) & 0xFF, (value >> 8) & 0xFF, value & 0xFF));
					}
					else
					{
						// The three-argument FromArgb ignores the stored alpha byte and makes the
						// pixel opaque.
						bitmap.SetPixel(x, y, Color.FromArgb((value >> 16) & 0xFF, (value >> 8) & 0xFF, value & 0xFF));
					}
				}
			}

			return bitmap;
		}
	}

	private partial class BmpPixelConverter : BitmapConverter
	{
		private void ReadBmpLayout(ref BmpLayout bd, int bytesPerPixel)
		{
			// Reads BITMAPINFOHEADER fields from the BMP image: width at byte 18 and row count at
			// byte 22.
			bd.PixelWidth = BitConverter.ToInt32(bd.ByteArrayData, 18);
			bd.RowsCount = BitConverter.ToInt32(bd.ByteArrayData, 22);

			bd.PackageLength = bd.PixelWidth * bytesPerPixel;

			// BMP rows are padded to a multiple of 4 bytes. For example, 5 pixels at 3 bytes each
			// is 15 bytes, which becomes 16.
			if (bd.PackageLength % 4 > 0)
			{
				bd.PackageLength = bd.PackageLength + (4 - (bd.PackageLength % 4));
			}

			// Byte 10 holds the offset of the pixel data. BMP stores rows bottom-up, so the last
			// stored row is the top row of the image, and that is where reading starts.
			bd.StartIndex = BitConverter.ToInt32(bd.ByteArrayData, 10) + ((bd.RowsCount - 1) * bd.PackageLength);
		}

		internal override BitmapPixels ReadBitmap(Bitmap bitmap)
		{
			System.Drawing.Imaging.PixelFormat pixfmt = Image.IsAlphaPixelFormat(bitmap.PixelFormat) ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : System.Drawing.Imaging.PixelFormat.Format24bppRgb;
			if (bitmap.PixelFormat != pixfmt)
			{
				// Converting first means the saved BMP holds only 4-byte or 3-byte pixels, the two
				// layouts parsed below.
				bitmap = BitmapConverter.ConvertFormat(bitmap, pixfmt);
			}

			if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
			{
				BitmapPixels it = new BitmapPixels(bitmap.Width, bitmap.Height);
				BmpLayout bd = new BmpLayout();
				using (MemoryStream ms = new MemoryStream())
				{
					bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
					bd.ByteArrayData = ms.ToArray();
					ReadBmpLayout(ref bd, 4);
					ms.Close();
				}

				for (int y = 0; y < bitmap.Height; y++)
				{
					// Each later image row lies one padded row earlier in the file.
					int j = bd.StartIndex - (bd.PackageLength * y);
					int len = (y + 1) * it.Width;
					for (int i = y * it.Width; i < len; i++)
					{
						// On a little-endian machine the stored bytes B,G,R,A read as one int in
						// 0xAARRGGBB order.
						it.Pixels[i] = BitConverter.ToInt32(bd.ByteArrayData, j);
						j += 4;
					}
				}
				return it;
			}

			BitmapPixels it2 = new BitmapPixels(bitmap.Width, bitmap.Height);
			it2.MarkClear();
			BmpLayout bd2 = new BmpLayout();
			using (MemoryStream ms = new MemoryStream())
			{
				bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
				bd2.ByteArrayData = ms.ToArray();
				ReadBmpLayout(ref bd2, 3);
				ms.Close();
			}
			byte[] bytes = bd2.ByteArrayData;
			for (int y = 0; y < bitmap.Height; y++)
			{
				int j = bd2.StartIndex - (bd2.PackageLength * y);
				int len = (y + 1) * it2.Width;

				for (int i = y * it2.Width; i < len; i++)
				{
					// Builds the int from the B,G,R bytes and adds an alpha of 0xFF.
					it2.Pixels[i] = bytes[j] | (bytes[j + 1] << 8) | (bytes[j + 2] << 16) | unchecked((int)0xFF000000);
					j += 3;
				}
			}
			return it2;
		}

		internal override Bitmap WriteBitmap(BitmapPixels data)
		{
			return DefaultMethod.WriteBitmap(data);
		}

		private static readonly BitmapConverter DefaultMethod;

		static BmpPixelConverter()
		{
			DefaultMethod = new GdiPixelConverter();
		}
	}

	private class GdiBitmapConverter : BitmapConverter
	{
		internal override BitmapPixels ReadBitmap(Bitmap bitmap)
		{
			// Both target formats use 4 bytes per pixel, so each pixel maps to exactly one int.
			System.Drawing.Imaging.PixelFormat pixfmt = Image.IsAlphaPixelFormat(bitmap.PixelFormat) ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : System.Drawing.Imaging.PixelFormat.Format32bppRgb;
			if (bitmap.PixelFormat != pixfmt)
			{
				bitmap = BitmapConverter.ConvertFormat(bitmap, pixfmt);
			}

			BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
			BitmapPixels it = new BitmapPixels(bitmap.Width, bitmap.Height);
			int bytesPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat) / 8;
			int width = bitmap.Width * bytesPerPixel;
			// Stride can exceed the row's pixel bytes. In that case a separate buffer is filled
			// and the padding ints are skipped per row. Without padding the copy goes straight
			// into it.Pixels.
			int PaddingWidth = bmpData.Stride - width;
			int byteCount = bmpData.Stride * bmpData.Height;
			int[] PixelValue = PaddingWidth != 0 ? new int[byteCount / 4] : it.Pixels;
			// Copies byteCount / 4 ints, the whole locked area measured in ints.
			System.Runtime.InteropServices.Marshal.Copy(bmpData.Scan0, PixelValue, 0, byteCount / 4);
			bitmap.UnlockBits(bmpData);

			if (Image.IsAlphaPixelFormat(bitmap.PixelFormat))
			{
				if (PaddingWidth > 0)
				{
					for (int j = 0, p = 0, i = 0; i < it.Height; i++)
					{
						for (int k = 0; k < it.Width; k++)
						{
							it.Pixels[j++] = PixelValue[p++];
						}
						// Skips the row padding, counted in ints, before the next row.
						p += PaddingWidth / 4;
					}
				}
				return it;
			}

			it.MarkClear();
			if (PaddingWidth > 0)
			{
				for (int j = 0, p = 0, i = 0; i < it.Height; i++)
				{
					for (int k = 0; k < it.Width; k++)
					{
						it.Pixels[j++] = PixelValue[p++] | (unchecked((int)0xFF000000));
					}
					p += PaddingWidth / 4;
				}
			}
			else
			{
				for (int i = 0; i < it.Pixels.Length; i++)
				{
					// Format32bppRgb does not use its high byte as alpha, so every pixel is forced
					// opaque here.
					it.Pixels[i] |= unchecked((int)0xFF000000);
				}
			}
			return it;
		}

		internal override Bitmap WriteBitmap(BitmapPixels data)
		{
			int width = data.Width;
			int height = data.Height;

			data.Normalize();
			System.Drawing.Imaging.PixelFormat bmpFormat;
			if (data.IsSet())
			{
				bmpFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
			}
			else
			{
				bmpFormat = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
			}
			Bitmap bitmap = new Bitmap(width, height, bmpFormat);
			BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
			// Copies the packed array in one block. The new bitmap is 4 bytes per pixel, so the
			// ints fill it row by row.
			System.Runtime.InteropServices.Marshal.Copy(data.Pixels, 0, bmpData.Scan0, data.Pixels.Length);
			bitmap.UnlockBits(bmpData);
			return bitmap;
		}
	}
}
