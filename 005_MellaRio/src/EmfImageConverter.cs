/*
 * Writes a bitmap to a stream in a chosen image format (__n4e07408562bedb8b60ce05c1) or hands back
 * a bitmap (RenderBitmap). Both branch on the setting's jy flag. When it is set, a conversion job
 * created with ImageFormat.Emf writes into a fresh memoryStream, and ConvertEmfToBitmap later
 * reads that stream back and redraws it at the configured DPI. Otherwise the context's
 * __n6b86b273ff34fce19d6b804e is called and the source bitmap is used as it is. SaveToStream picks
 * the JPEG, TIFF or default encoder path.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class EmfImageConverter : EmfExporterBase
{
	#region Class Member Declarations
	private Bitmap sourceBitmap;
	private ImageFormat imageFormat;
	private ConverterSetting converterSetting;
	private Stream outputStream;
	private MemoryStream memoryStream;
	private ExportContext exportTask;

	internal EmfImageConverter(Graphics graphics, Bitmap bitmap, ImageFormat format, ConverterSetting setting, Stream stream, ExportContext context)
		: base(graphics)
	{
		this.sourceBitmap = bitmap;
		this.imageFormat = format;
		// A null setting becomes a default ConverterSetting, so later reads of jy, JPEGQuality and
		// the DPI values never dereference null.
		if (setting == null)
		{
			this.converterSetting = new ConverterSetting();
		}
		else
		{
			this.converterSetting = setting;
		}

		this.outputStream = stream;
		// This stays null until a jy branch creates it, and while it is null ConvertEmfToBitmap
		// returns its input unchanged.
		this.memoryStream = null;
		this.exportTask = context;
	}

	public override void __n4e07408562bedb8b60ce05c1()
	{
		// Nothing is written when either the bitmap or the output stream is missing.
		if (this.sourceBitmap != null && this.outputStream != null)
		{
			try
			{
				if (this.converterSetting.jy)
				{
					// Each call gets a new stream for the job's output; ConvertEmfToBitmap reads
					// it from the start and then closes it.
					this.memoryStream = new MemoryStream();
					ConverterSetting emfSetting = null;
					ConversionJob job = ConversionFactory.apom(ConversionFactory.apok, this.sourceBitmap.Width, this.sourceBitmap.Height, ImageFormat.Emf, emfSetting, this.memoryStream, this.exportTask);
					((ImageToEmfConverter)job).avoq = true;
					job.__n4b227777d4dd1fc61c6f884f();
					this.SaveToStream(this.sourceBitmap, this.outputStream);
				}
				else
				{
					this.exportTask.__n6b86b273ff34fce19d6b804e();
					this.SaveToStream(this.sourceBitmap, this.outputStream);
				}
			}
			finally
			{
				// Runs after either branch, even when saving throws.
				this.__n6b51d431df5d7f141cbececc();
			}
		}
	}

	public override Bitmap RenderBitmap()
	{
		if (this.sourceBitmap == null)
		{
			return null;
		}

		try
		{
			if (this.converterSetting.jy)
			{
				this.memoryStream = new MemoryStream();
				ConverterSetting emfSetting = null;
				ConversionJob job = ConversionFactory.apom(ConversionFactory.apok, this.sourceBitmap.Width, this.sourceBitmap.Height, ImageFormat.Emf, emfSetting, this.memoryStream, this.exportTask);
				((ImageToEmfConverter)job).avoq = true;
				job.__n4b227777d4dd1fc61c6f884f();
				// The returned bitmap is newly drawn, and ConvertEmfToBitmap disposes the bitmap
				// it was given.
				return this.ConvertEmfToBitmap(this.sourceBitmap);
			}
			else
			{
				this.exportTask.__n6b86b273ff34fce19d6b804e();
				// The caller receives the very instance held in sourceBitmap, so
				// __n5feceb66ffc86f38d952786c disposes it too.
				return this.sourceBitmap;
			}
		}
		finally
		{
			this.__n4fc82b26aecb47d2868c4efb();
		}
	}

	public override void ReleaseGraphics()
	{
		// Setting the field to null after disposing makes repeated calls do nothing.
		if (this.graphics != null)
		{
			this.graphics.Dispose();
			this.graphics = null;
		}
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		if (this.sourceBitmap != null)
		{
			this.sourceBitmap.Dispose();
			this.sourceBitmap = null;
		}

		this.__n4fc82b26aecb47d2868c4efb();
	}

	private void SaveToStream(Bitmap bitmap, Stream stream)
	{
		ImageFormat format = this.imageFormat;
		// The == comparison is by reference, so only the static ImageFormat.Jpeg and
		// ImageFormat.Tiff instances pick these paths; any other instance falls through to the
		// default Save.
		if (format == ImageFormat.Jpeg)
		{
			this.SaveAsJpeg(bitmap, stream);
		}
		else if (format == ImageFormat.Tiff)
		{
			this.SaveAsTiff(bitmap, stream);
		}
		else
		{
			// Without EMF data this is the input itself, so the Dispose below also disposes the
			// caller's bitmap.
			Bitmap image = this.ConvertEmfToBitmap(bitmap);
			image.Save(stream, this.imageFormat);
			image.Dispose();
		}
	}

	private void SaveAsJpeg(Bitmap bitmap, Stream stream)
	{
		ConverterSetting setting = this.converterSetting;
		// JPEGQuality must lie in 0 to 100 inclusive: 85 passes, while 101 throws before anything
		// is written.
		if (setting.JPEGQuality < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10));
		}
		else if (setting.JPEGQuality > 100)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10));
		}
		else
		{
			EncoderParameter qualityParameter = new EncoderParameter(Encoder.Quality, (long)setting.JPEGQuality);
			// GetEncoderInfo returns null when no installed encoder's MimeType matches.
			ImageCodecInfo codec = this.GetEncoderInfo(RecordTableEnumerator.b("", 10));
			EncoderParameters parameters = new EncoderParameters(1);
			parameters.Param[0] = qualityParameter;
			Bitmap image = this.ConvertEmfToBitmap(bitmap);
			image.Save(stream, codec, parameters);
			image.Dispose();
		}
	}

	private void SaveAsTiff(Bitmap bitmap, Stream stream)
	{
		// TIFF output always uses LZW compression.
		EncoderValue compression = EncoderValue.CompressionLZW;
		Bitmap image = this.ConvertEmfToBitmap(bitmap);

		ImageCodecInfo codec = this.GetEncoderInfo(RecordTableEnumerator.b("", 2));
		Encoder encoder = Encoder.Compression;
		EncoderParameters parameters = new EncoderParameters(1);
		EncoderParameter compressionParameter = new EncoderParameter(encoder, (long)compression);
		parameters.Param[0] = compressionParameter;
		image.Save(stream, codec, parameters);
		image.Dispose();
	}

	internal Bitmap ConvertEmfToBitmap(Bitmap bitmap)
	{
		ConverterSetting setting = this.converterSetting;
		Stream stream = this.memoryStream;
		// Returns the input untouched when jy is off or no job output exists.
		if (!setting.jy || stream == null)
		{
			return bitmap;
		}

		// Rewinds so the image is read from the first byte, whatever position the job left.
		stream.Seek(0L, SeekOrigin.Begin);
		Image emfImage = Image.FromStream(stream);
		// The metafile size is scaled by target DPI over screen DPI and rounded by adding 0.5
		// before truncating; for example, 100 × 150 / 96 = 156.25, and adding 0.5 gives 156.75,
		// which becomes 156.
		int width = (int)(emfImage.Width * setting.XDpi / this.graphics.DpiX + 0.5f);
		int height = (int)(emfImage.Height * setting.YDpi / this.graphics.DpiY + 0.5f);
		Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
		// Records the target DPI in the bitmap so saved files carry it.
		result.SetResolution((float)setting.XDpi, (float)setting.YDpi);
		Graphics resultGraphics = Graphics.FromImage(result);
		try
		{
			resultGraphics.DrawImage(emfImage, 0, 0, result.Width, result.Height);
		}
		finally
		{
			if (resultGraphics != null)
			{
				resultGraphics.Dispose();
			}
		}

		// After drawing, the stream is closed and the input disposed, so neither may be reused.
		stream.Close();
		if (bitmap != null)
		{
			bitmap.Dispose();
		}

		return result;
	}

	private ImageCodecInfo GetEncoderInfo(string mimeType)
	{
		// Linear scan; the first encoder whose MimeType matches wins.
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		for (int index = 0; index < encoders.Length; index++)
		{
			if (encoders[index].MimeType == mimeType)
			{
				return encoders[index];
			}
		}

		return null;
	}
	#endregion
}
