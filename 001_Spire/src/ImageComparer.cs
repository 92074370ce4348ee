/*
 * Decides whether two images match, first by comparing their streams byte for byte and, failing
 * that, by decoding both with System.Drawing and comparing each pixel channel within a tolerance.
 * FilesAreEqual opens the files and hands the streams to StreamsAreEqual, which tries
 * BytesAreEqual before falling back to ImagesAreEqual and BitmapsMatch. The tolerance field is
 * shared through ColorsMatch by BitmapsMatch and DrawDifferenceMap. ApplyGrayscale and
 * DrawDifferenceMap each build a new bitmap showing how two images relate.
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
	/// Largest allowed absolute difference in any one of the A, R, G or B channels; with the
	/// parameterless constructor it stays 0, so only exact colours match.
	/// </summary>
	private int tolerance;

	public ImageComparer(int tolerance)
	{
		this.tolerance = tolerance;
	}

	public ImageComparer()
	{
	}

	#region Public Methods
	public bool FilesAreEqual(string srcFile, string dstFile)
	{
		// Both files are opened for reading before the comparison and closed once the result is
		// known.
		Stream srcStream = File.OpenRead(srcFile);
		Stream dstStream = File.OpenRead(dstFile);
		bool ret = StreamsAreEqual(srcStream, dstStream);

		srcStream.Close();
		dstStream.Close();

		return ret;
	}

	public bool StreamsAreEqual(Stream srcStream, Stream dstStream)
	{
		// The cheap byte comparison runs first; only when it fails are both streams decoded as
		// images.
		if (BytesAreEqual(srcStream, dstStream) == true)
			return true;

		return ImagesAreEqual(srcStream, dstStream);
	}
	#endregion

	#region Private Methods
	private bool BytesAreEqual(Stream srcStream, Stream dstStream)
	{
		// Different lengths return false here, so two encodings of the same pixels still reach the
		// pixel comparison.
		if (srcStream.Length == dstStream.Length)
		{
			byte[] srcBuf = GetBuffer(srcStream);
			byte[] dstBuf = GetBuffer(dstStream);

			return CompareBuf(srcBuf, dstBuf);
		}
		else
			return false;
	}

	private byte[] GetBuffer(Stream src)
	{
		// Reads from the stream's current position into a buffer sized to the whole stream length,
		// which leaves the position at the end.
		byte[] buf = new byte[src.Length];

		src.Read(buf, 0, (int)src.Length);

		return buf;
	}

	[ToggleAttribute(true)]
	private bool ImagesAreEqual(Stream srcStream, Stream dstStream)
	{
		// BytesAreEqual may have left both streams at their end, so seekable streams are rewound
		// before decoding; a non-seekable stream is decoded from wherever it stands.
		if (srcStream.CanSeek)
			srcStream.Position = 0;
		if (dstStream.CanSeek)
			dstStream.Position = 0;

		Bitmap srcBitmap = (Bitmap)Image.FromStream(srcStream);
		Bitmap dstBitmap = (Bitmap)Image.FromStream(dstStream);
		return BitmapsMatch(srcBitmap, dstBitmap);
	}
	#endregion

	/// <summary>
	/// Images of different size never match; otherwise the scan runs column by column and stops at
	/// the first pixel outside tolerance. Both bitmaps are disposed before returning, so the caller
	/// must not use them afterwards.
	/// </summary>
	public bool BitmapsMatch(Bitmap srcBitmap, Bitmap dstBitmap)
	{
		bool result = true;

		if (srcBitmap.Size != dstBitmap.Size)
		{
			result = false;
		}
		else
		{
			for (int x = 0; x < srcBitmap.Width; x++)
			{
				for (int y = 0; y < srcBitmap.Height; y++)
				{
					Color c1 = srcBitmap.GetPixel(x, y);
					Color c2 = dstBitmap.GetPixel(x, y);

					if (!ColorsMatch(c1, c2, tolerance))
					{
						result = false;
						// This break only leaves the inner loop; the check on result below ends
						// the outer loop as well.
						break;
					}
				}

				if (!result)
					break;
			}
		}

		if (srcBitmap != null)
			srcBitmap.Dispose();

		if (dstBitmap != null)
			dstBitmap.Dispose();

		return result;
	}

	/// <summary>
	/// Returns null when the sizes differ. Otherwise the result starts as a copy of dstBitmap at
	/// its resolution, and srcBitmap is drawn over it through a colour matrix that halves each
	/// pixel's alpha and adds 0.2 (about 51 of 255) to red, green and blue, so both images show
	/// through. Neither input is disposed.
	/// </summary>
	internal Bitmap ApplyGrayscale(Bitmap srcBitmap, Bitmap dstBitmap)
	{
		if (srcBitmap.Size != dstBitmap.Size)
			return null;

		Bitmap retBitmap = new Bitmap(dstBitmap.Width, dstBitmap.Height);
		retBitmap.SetResolution(dstBitmap.HorizontalResolution, dstBitmap.VerticalResolution);

		Graphics g = Graphics.FromImage(retBitmap);
		g.DrawImage(dstBitmap, 0, 0);
		g.CompositingMode = CompositingMode.SourceOver;

		ImageAttributes imageAttributes = new ImageAttributes();
		float[][] colorMatrixElements = {
			new float[] { 1, 0, 0, 0, 0 },
			new float[] { 0, 1, 0, 0, 0 },
			new float[] { 0, 0, 1, 0, 0 },
			new float[] { 0, 0, 0, .5f, 0 },
			new float[] { 0.2f, 0.2f, 0.2f, 0, 1 }
		};

		ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
		imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
		g.DrawImage(srcBitmap,
			new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height),
			0, 0,
			srcBitmap.Width,
			srcBitmap.Height,
			GraphicsUnit.Pixel,
			imageAttributes);

		if (g != null)
			g.Dispose();

		return retBitmap;
	}

	/// <summary>
	/// For images of the same size, returns a bitmap with dstBitmap's size and resolution in which
	/// each pixel outside tolerance is red and every other pixel keeps the new bitmap's initial
	/// colour. The inputs are not disposed.
	/// </summary>
	internal Bitmap DrawDifferenceMap(Bitmap srcBitmap, Bitmap dstBitmap)
	{
		int lcideNum = 1;

		if (srcBitmap.Size != dstBitmap.Size)
		{
			// When the sizes differ, the result is a fixed 480 by 288 image with both sizes
			// written on it in red text.
			Bitmap bitmap = new Bitmap(480, 288);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				string info = TextLineFormatCollection.b("", lcideNum) + srcBitmap.Size.ToString() +
							  TextLineFormatCollection.b("", lcideNum) + dstBitmap.Size.ToString();

				Rectangle recBmp = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
				Font fnt = new Font(TextLineFormatCollection.b("ιχτΠ", lcideNum), 15);
				SolidBrush brh = new SolidBrush(Color.Red);
				SizeF sizef;

				lock (SyncLocks.GetGraphicsLock())
				{
					// Text wraps at 80% of the width, 384 pixels here, and is measured under a
					// shared lock.
					sizef = g.MeasureString(info, fnt, (int)(recBmp.Width * 0.8));
				}

				// Centres the measured block, so a block 300 pixels wide starts at x = (480 - 300)
				// / 2 = 90.
				float x = recBmp.Left + (recBmp.Width - sizef.Width) / 2f;
				float y = recBmp.Top + (recBmp.Height - sizef.Height) / 2f;

				RectangleF recText = new RectangleF(x, y, sizef.Width, sizef.Height);

				g.DrawString(info, fnt, brh, recText);
				return bitmap;
			}
		}

		Bitmap retBitmap = new Bitmap(dstBitmap.Width, dstBitmap.Height);
		retBitmap.SetResolution(dstBitmap.HorizontalResolution, dstBitmap.VerticalResolution);

		// Loops over srcBitmap's dimensions, which equal dstBitmap's after the size check above.
		for (int z = 0; z < srcBitmap.Width; z++)
		{
			for (int w = 0; w < srcBitmap.Height; w++)
			{
				Color c1 = srcBitmap.GetPixel(z, w);
				Color c2 = dstBitmap.GetPixel(z, w);

				if (!ColorsMatch(c1, c2, tolerance))
				{
					retBitmap.SetPixel(z, w, Color.Red);
				}
			}
		}

		return retBitmap;
	}

	private bool ColorsMatch(Color source, Color dest, int nTolerance)
	{
		// All four channels must be within tolerance, and the check stops at the first that is
		// not. With tolerance 3, R values 100 and 104 differ by 4 and fail, while 100 and 103
		// pass.
		return ChannelMatches(source.A, dest.A, nTolerance) &&
			ChannelMatches(source.R, dest.R, nTolerance) &&
			ChannelMatches(source.G, dest.G, nTolerance) &&
			ChannelMatches(source.B, dest.B, nTolerance);
	}

	private bool ChannelMatches(int source, int dest, int nTolerance)
	{
		return Math.Abs(source - dest) <= nTolerance;
	}

	/// <summary>
	/// Returns false at the first differing byte; equal-length arrays with no difference return
	/// true, two empty arrays included.
	/// </summary>
	private bool CompareBuf(byte[] srcBuf, byte[] dstBuf)
	{
		if (srcBuf.Length != dstBuf.Length)
			return false;

		for (int i = 0; i < srcBuf.Length; i++)
		{
			if (srcBuf[i] != dstBuf[i])
				return false;
		}

		return true;
	}
}
