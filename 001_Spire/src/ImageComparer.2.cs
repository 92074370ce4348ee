/*
 * Decides whether two images are equivalent: first by exact equality of their encoded bytes and,
 * failing that, by decoding both into bitmaps and comparing their pixels channel by channel within
 * the tolerance field. Files go CompareFiles → CompareStreams → CompareBytes → CompareImages →
 * CompareBitmaps, and the stream positions left by the byte check are reset before decoding. Two
 * further helpers build diagnostic bitmaps from a pair of images: a semi-transparent overlay, and
 * a red mask of the mismatching pixels. Every pixel test goes through ColorsMatch with the same
 * tolerance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Spire.Presentation.Collections;

internal partial class ImageComparer
{
	/// <summary>
	/// Largest allowed difference per colour channel; the parameterless constructor leaves it at 0,
	/// so only identical ARGB values match.
	/// </summary>
	private int tolerance;

	public ImageComparer(int tolerance)
	{
		this.tolerance = tolerance;
	}

	public ImageComparer()
	{
	}

	public bool CompareFiles(string firstPath, string secondPath)
	{
		Stream stream = File.OpenRead(firstPath);
		Stream otherStream = File.OpenRead(secondPath);
		bool result = CompareStreams(stream, otherStream);
		stream.Close();
		otherStream.Close();
		return result;
	}

	public bool CompareStreams(Stream first, Stream second)
	{
		if (CompareBytes(first, second))
		{
			return true;
		}
		if (CompareImages(first, second))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Different lengths rule out byte equality without reading anything; equal lengths read both
	/// streams fully, leaving them at their end.
	/// </summary>
	private bool CompareBytes(Stream first, Stream second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}
		byte[] firstBytes = ReadAll(first);
		byte[] secondBytes = ReadAll(second);
		return BytesEqual(firstBytes, secondBytes);
	}

	private byte[] ReadAll(Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, (int)stream.Length);
		return array;
	}

	private bool CompareImages(Stream first, Stream second)
	{
		// Rewinding is needed because CompareBytes may have read both streams to the end, and
		// decoding needs the data from the start.
		first.Position = 0;
		second.Position = 0;
		Bitmap firstBitmap = (Bitmap)Image.FromStream(first);
		Bitmap secondBitmap = (Bitmap)Image.FromStream(second);
		return CompareBitmaps(firstBitmap, secondBitmap);
	}

	/// <summary>
	/// Scans column by column and stops at the first pixel outside the tolerance; bitmaps of
	/// different sizes never match. Both bitmaps are disposed before returning, so callers must not
	/// use them afterward.
	/// </summary>
	public bool CompareBitmaps(Bitmap first, Bitmap second)
	{
		bool result = true;
		if (first.Size != second.Size)
		{
			result = false;
		}
		else
		{
			for (int i = 0; i < first.Width; i++)
			{
				for (int j = 0; j < first.Height; j++)
				{
					Color firstColor = first.GetPixel(i, j);
					Color secondColor = second.GetPixel(i, j);
					if (!ColorsMatch(firstColor, secondColor, tolerance))
					{
						result = false;
						break;
					}
				}
				if (!result)
				{
					break;
				}
			}
		}
		if (first != null)
		{
			first.Dispose();
		}
		if (second != null)
		{
			second.Dispose();
		}
		return result;
	}

	/// <summary>
	/// Returns null when the sizes differ. Otherwise it copies second, then draws first over it
	/// through a colour matrix that halves first's alpha and adds 0.2 (about 51 of 255) to its red,
	/// green and blue, so both images show through.
	/// </summary>
	internal Bitmap ToGrayscale(Bitmap first, Bitmap second)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			if (first.Size == second.Size)
			{
				bitmap = new Bitmap(second.Width, second.Height);
				bitmap.SetResolution(second.HorizontalResolution, second.VerticalResolution);
				graphics = Graphics.FromImage(bitmap);
				graphics.DrawImage(second, 0, 0);
				graphics.CompositingMode = CompositingMode.SourceOver;
				var imageAttributes = new ImageAttributes();
				float[][] newColorMatrix = new float[5][]
				{
					new float[5] { 1f, 0f, 0f, 0f, 0f },
					new float[5] { 0f, 1f, 0f, 0f, 0f },
					new float[5] { 0f, 0f, 1f, 0f, 0f },
					new float[5] { 0f, 0f, 0f, 0.5f, 0f },
					new float[5] { 0.2f, 0.2f, 0.2f, 0f, 1f }
				};
				ColorMatrix newColorMatrix2 = new ColorMatrix(newColorMatrix);
				imageAttributes.SetColorMatrix(newColorMatrix2, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
				graphics.DrawImage(first, new Rectangle(0, 0, first.Width, first.Height), 0, 0, first.Width, first.Height, GraphicsUnit.Pixel, imageAttributes);
			}
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
		return bitmap;
	}

	internal Bitmap MarkDifferences(Bitmap first, Bitmap second)
	{
		Bitmap bitmap = null;
		if (first.Size == second.Size)
		{
			bitmap = new Bitmap(second.Width, second.Height);
			bitmap.SetResolution(second.HorizontalResolution, second.VerticalResolution);
			for (int i = 0; i < first.Width; i++)
			{
				for (int j = 0; j < first.Height; j++)
				{
					Color firstColor = first.GetPixel(i, j);
					Color secondColor = second.GetPixel(i, j);
					// Matching pixels stay as the new bitmap was created, so only the differences
					// appear, painted red.
					if (!ColorsMatch(firstColor, secondColor, tolerance))
					{
						bitmap.SetPixel(i, j, Color.Red);
					}
				}
			}
			return bitmap;
		}
		// When the sizes differ, the result is a fixed 480×288 image with a text message built
		// around both sizes instead of a mask.
		Bitmap bitmap2 = new Bitmap(480, 288);
		Graphics graphics = null;
		try
		{
			graphics = Graphics.FromImage(bitmap2);
			string text = TextLineFormatCollection.DecodeString("", 1) + first.Size.ToString() + TextLineFormatCollection.DecodeString("", 1) + second.Size.ToString();
			Rectangle rectangle = new Rectangle(0, 0, bitmap2.Width, bitmap2.Height);
			int fontSize = 15;
			string fontName = TextLineFormatCollection.DecodeString("", 1);
			Font font = new Font(fontName, fontSize);
			SolidBrush brush = new SolidBrush(Color.Red);
			SizeF size;
			lock (GraphicsLock.GetSyncRoot())
			{
				// Wraps the text at 80% of the width, 384 pixels; the measurement runs under the
				// shared GraphicsLock sync root.
				size = graphics.MeasureString(text, font, (int)((double)rectangle.Width * 0.8));
			}
			// Centres the measured block: for example, a block 300 pixels wide gives left = (480 −
			// 300) / 2 = 90.
			float left = (float)rectangle.Left + ((float)rectangle.Width - size.Width) / 2f;
			float top = (float)rectangle.Top + ((float)rectangle.Height - size.Height) / 2f;
			RectangleF layoutRectangle = new RectangleF(left, top, size.Width, size.Height);
			graphics.DrawString(text, font, brush, layoutRectangle);
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
		return bitmap2;
	}

	/// <summary>
	/// Checks alpha, red, green and blue in turn and stops at the first channel that fails.
	/// </summary>
	private bool ColorsMatch(Color first, Color second, int maxDifference)
	{
		if (!ChannelsMatch(first.A, second.A, maxDifference))
		{
			return false;
		}
		if (!ChannelsMatch(first.R, second.R, maxDifference))
		{
			return false;
		}
		if (!ChannelsMatch(first.G, second.G, maxDifference))
		{
			return false;
		}
		if (!ChannelsMatch(first.B, second.B, maxDifference))
		{
			return false;
		}
		return true;
	}

	private bool ChannelsMatch(int first, int second, int maxDifference)
	{
		// With a tolerance of 5, 100 vs 104 differs by 4 and matches, while 100 vs 106 differs by
		// 6 and does not.
		return System.Math.Abs(first - second) <= maxDifference;
	}

	private bool BytesEqual(byte[] first, byte[] second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}
}
