/*
 * Exports a bitmap to a stream or hands it back as a bitmap. It can first render into an in-memory
 * EMF metafile and rasterize that at the resolution set in the export options. SaveImage and
 * CreateBitmap both choose a path from UseMetafile. With it, a renderer writes into m_EmfStream
 * and LoadFromStream redraws that metafile onto a new 32bpp bitmap. Without it, the thumbnail
 * provider renders and the held image is used as it is. WriteImage then picks JPEG with a quality
 * setting, TIFF with a compression setting (some settings reduce the image to 1 bit per pixel), or
 * a plain save in m_Format.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal partial class ImageExporter : GraphicsPainter
{
	internal ImageExporter(Graphics target, System.Drawing.Bitmap image, ImageFormat format, ExportOptions options, Stream stream, IRowSource thumbnailProvider)
		: base(target)
	{
		m_Image = image;
		m_Format = format;
		// Null options are replaced by defaults so later members can read m_Options without null
		// checks.
		if (options == null)
			options = new ExportOptions();
		m_Options = options;
		m_Stream = stream;
		m_EmfStream = null;
		m_ThumbnailProvider = thumbnailProvider;
	}

	public override void SaveImage()
	{
		// Without both an image and a destination stream, nothing is rendered or written.
		if (m_Image == null || m_Stream == null)
			return;
		try
		{
			if (m_Options.UseMetafile)
			{
				// The renderer writes the metafile at the image's pixel size into this memory
				// stream. LoadFromStream later reads it back, so rendering must come before
				// WriteImage.
				m_EmfStream = new MemoryStream();
				RenderContext3 renderer = RendererFactory.Render(
					RendererFactory.StartId,
					m_Image.Width, m_Image.Height, ImageFormat.Emf,
					m_Options, m_EmfStream, m_ThumbnailProvider);
				renderer.DrawMetafile();
				WriteImage(m_Image, m_Stream);
			}
			else
			{
				m_ThumbnailProvider.Render();
				WriteImage(m_Image, m_Stream);
			}
		}
		finally
		{
			// Runs even when rendering or encoding throws.
			FreeResources();
		}
	}

	public override Bitmap CreateBitmap()
	{
		if (m_Image == null)
			return null;
		try
		{
			if (m_Options.UseMetafile)
			{
				m_EmfStream = new MemoryStream();
				RenderContext3 renderer = RendererFactory.Render(
					RendererFactory.StartId,
					m_Image.Width, m_Image.Height, ImageFormat.Emf,
					m_Options, m_EmfStream, m_ThumbnailProvider);
				renderer.DrawMetafile();

				// The caller receives a newly rasterized bitmap; LoadFromStream disposes the
				// bitmap passed to it.
				return LoadFromStream(m_Image);
			}
			m_ThumbnailProvider.Render();
			return m_Image;
		}
		finally
		{
			// Runs whether the method returns or throws.
			FreeStream();
		}
	}

	public override void ReleaseGraphics()
	{
		if (m_Target != null)
		{
			m_Target.Dispose();
			// Clearing the field turns a second call into a no-op.
			m_Target = null;
		}
	}

	public override void ReleaseImage()
	{
		if (m_Image != null)
		{
			m_Image.Dispose();
			m_Image = null;
		}
		FreeStream();
	}

	void WriteImage(Bitmap metafile, Stream stream)
	{
		if (m_Format == ImageFormat.Jpeg)
		{
			SaveJpeg(metafile, stream);
			return;
		}
		else if (m_Format == ImageFormat.Tiff)
		{
			SaveTiff(metafile, stream);
			return;
		}
		// Other formats still pass through LoadFromStream, so metafile output is rasterized before
		// saving; otherwise the same bitmap comes back.
		Bitmap tempImage = LoadFromStream(metafile);
		tempImage.Save(stream, m_Format);
		// When metafile output is off, tempImage is the very object passed in, so this disposes
		// that bitmap as well.
		tempImage.Dispose();
	}

	void SaveJpeg(Bitmap metafile, Stream stream)
	{
		ExportOptions options = m_Options;
		// Quality must lie in 0–100 inclusive; values outside that range throw before any encoding
		// starts.
		if (options.GetJpegQuality() < 0)
			throw new ArgumentOutOfRangeException("jpegQuality");
		if (options.GetJpegQuality() > 100)
			throw new ArgumentOutOfRangeException("jpegQuality");
		EncoderParameter parameter = new EncoderParameter(Encoder.Quality, (long)options.GetJpegQuality());
		// GetEncoder returns null when no installed encoder has this MIME type.
		ImageCodecInfo codec = GetEncoder("image/jpeg");
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = parameter;
		Bitmap tempImage = LoadFromStream(metafile);
		tempImage.Save(stream, codec, parameters);
		tempImage.Dispose();
	}

	void SaveTiff(Bitmap metafile, Stream stream)
	{
		EncoderParameter parameter;
		ImageCodecInfo imageCodecInfo;
		System.Drawing.Imaging.Encoder encoder;
		EncoderParameters parameters;
		Bitmap tempImage = null;
		ExportOptions options = m_Options;
		EncoderValue encoderValue = EncoderValue.CompressionLZW;
		bool blackAndWhite = false;
		// RunLength, CCITT3 and CCITT4 also mark the image for 1-bit conversion. Unknown kinds
		// fall back to LZW.
		CompressionKind mode = options.GetCompression();
		switch (mode)
		{
			case CompressionKind.None:
				encoderValue = EncoderValue.CompressionNone;
				break;
			case CompressionKind.RunLength:
				blackAndWhite = true;
				encoderValue = EncoderValue.CompressionRle;
				break;
			case CompressionKind.LZW:
				encoderValue = EncoderValue.CompressionLZW;
				break;
			case CompressionKind.CCITT3:
				blackAndWhite = true;
				encoderValue = EncoderValue.CompressionCCITT3;
				break;
			case CompressionKind.CCITT4:
				blackAndWhite = true;
				encoderValue = EncoderValue.CompressionCCITT4;
				break;
			default:
				encoderValue = EncoderValue.CompressionLZW;
				break;
		}
		if (blackAndWhite)
		{
			Bitmap loadedImage = LoadFromStream(metafile);
			tempImage = CreateNewBlackAndWhiteImage(loadedImage, options);
		}
		else
		{
			tempImage = LoadFromStream(metafile);
		}
		imageCodecInfo = GetEncoder("image/tiff");
		encoder = Encoder.Compression;
		parameters = new EncoderParameters(1);
		parameter = new EncoderParameter(encoder, (long)encoderValue);
		parameters.Param[0] = parameter;
		tempImage.Save(stream, imageCodecInfo, parameters);
		tempImage.Dispose();
	}

	internal Bitmap LoadFromStream(Bitmap metafile)
	{
		ExportOptions options = m_Options;
		Stream stream = m_EmfStream;
		if (!options.UseMetafile)
			return metafile;
		if (stream == null)
			return metafile;
		// Rewinds so decoding starts at the first byte, whatever position the renderer left.
		stream.Seek(0, SeekOrigin.Begin);
		Image image = Image.FromStream(stream);
		// Scales the metafile size from 96 DPI to the target resolution and rounds it. Example:
		// 960 px at 300 DPI gives 960*300/96 + 0.5 = 3000.5, which becomes 3000.
		int width = (int)(image.Width * options.GetHorizontalResolution() / 96f + 0.5f);
		int height = (int)(image.Height * options.GetVerticalResolution() / 96f + 0.5f);
		Bitmap tempImage = new Bitmap(width, height, PixelFormat.Format32bppArgb);
		tempImage.SetResolution((float)options.GetHorizontalResolution(), (float)options.GetVerticalResolution());
		Graphics graphics = Graphics.FromImage(tempImage);
		try
		{
			graphics.DrawImage(image, 0, 0, tempImage.Width, tempImage.Height);
		}
		finally
		{
			if (graphics != null)
				((IDisposable)graphics).Dispose();
		}
		// Once closed, m_EmfStream cannot be read again; a further call would throw on Seek.
		stream.Close();
		if (metafile != null)
			metafile.Dispose();
		return tempImage;
	}

	private Bitmap Copy(Bitmap src)
	{
		Bitmap result = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb);
		result.SetResolution(src.HorizontalResolution, src.VerticalResolution);
		Graphics g = Graphics.FromImage(result);
		g.DrawImageUnscaled(src, 0, 0);
		g.Dispose();
		return result;
	}

	private Bitmap CreateNewBlackAndWhiteImage(Bitmap metafile, ExportOptions options)
	{
		if (metafile == null)
			return metafile;
		Bitmap tempImage = null;
		// Source pixels are read as 4 bytes in B, G, R, A order. Bitmaps not already 32bpp ARGB
		// are first redrawn into a 32bpp copy.
		if (metafile.PixelFormat == PixelFormat.Format32bppArgb)
		{
			tempImage = metafile;
		}
		else
		{
			tempImage =
				new Bitmap(
				metafile.Width,
				metafile.Height, PixelFormat.Format32bppArgb);
			tempImage.SetResolution((float)options.GetHorizontalResolution(), (float)options.GetVerticalResolution());
			Graphics g = Graphics.FromImage(tempImage);
			try
			{
				g.DrawImageUnscaled(metafile, 0, 0);
			}
			finally
			{
				if (g != null)
					((IDisposable)g).Dispose();
			}
		}

		BitmapData sourceData =
			tempImage.LockBits(
			new Rectangle(0, 0,
			tempImage.Width, tempImage.Height),
			ImageLockMode.ReadOnly,
			PixelFormat.Format32bppArgb);
		// Stride can include row padding, so the buffer covers stride times height rather than
		// width times 4.
		int strideSrc = sourceData.Stride * sourceData.Height;
		byte[] pixelsSrc = new byte[strideSrc];
		Marshal.Copy(sourceData.Scan0, pixelsSrc, 0, strideSrc);
		tempImage.UnlockBits(sourceData);
		Bitmap newTempImage =
			new Bitmap(
			tempImage.Width,
			tempImage.Height,
			PixelFormat.Format1bppIndexed);
		newTempImage.SetResolution((float)options.GetHorizontalResolution(), (float)options.GetVerticalResolution());
		BitmapData destData =
			newTempImage.LockBits(
			new Rectangle(0, 0,
			newTempImage.Width, newTempImage.Height),
			ImageLockMode.WriteOnly,
			PixelFormat.Format1bppIndexed);
		int strideDst = destData.Stride * destData.Height;
		byte[] pixelsDst = new byte[strideDst];
		int srcPos = 0;
		int srcPosBak = 0;
		int alpha = 0;
		byte result = 0;
		// The first pixel of each output byte goes into its most significant bit.
		int bitPos = 128;
		int iImageHeight = tempImage.Height;
		int iImageWidth = tempImage.Width;
		// A pixel becomes index 1 (white in the default 1bpp palette) when B+G+R exceeds 500 out
		// of 765. Example: (200,200,150) sums to 550 and is white; (128,128,128) sums to 384 and
		// is black.
		int lAlphaLevel = 500;
		for (int row = 0; row < iImageHeight; row++)
		{
			srcPos = row * sourceData.Stride;
			// The output byte index for this row is based on the destination stride, not the
			// source stride.
			srcPosBak = row * destData.Stride;
			result = 0;
			bitPos = 128;
			for (int col = 0; col < iImageWidth; col++)
			{
				alpha = pixelsSrc[srcPos] + pixelsSrc[srcPos + 1] + pixelsSrc[srcPos + 2];
				if (alpha > lAlphaLevel)
				{
					result += (byte)bitPos;
				}
				if (bitPos == 1)
				{
					pixelsDst[srcPosBak] = result;
					srcPosBak += 1;
					result = 0;
					bitPos = 128;
				}
				else
				{
					bitPos >>= 1;
				}
				srcPos += 4;
			}
			// Writes a partly filled last byte; a 10-pixel row gives one full byte plus a byte
			// holding two bits.
			if (bitPos != 128)
			{
				pixelsDst[srcPosBak] = result;
			}
		}
		Marshal.Copy(pixelsDst, 0, destData.Scan0, strideDst);
		newTempImage.UnlockBits(destData);
		// Only the intermediate 32bpp copy is disposed here; the bitmap passed in stays with the
		// caller.
		if (tempImage != metafile)
			tempImage.Dispose();
		return newTempImage;
	}

	ImageCodecInfo GetEncoder(string mimeType)
	{
		// Searches the installed encoders linearly and returns the first whose MIME type matches
		// exactly.
		ImageCodecInfo[] infos = ImageCodecInfo.GetImageEncoders();
		for (int i = 0; i < infos.Length; i++)
		{
			if (infos[i].MimeType == mimeType)
				return infos[i];
		}
		return null;
	}
}
