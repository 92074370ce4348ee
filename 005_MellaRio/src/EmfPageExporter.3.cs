/*
 * Renders an EmfProgress source into the caller's stream at a target pixel size, as an EMF or EMF+
 * metafile or, when the reader needs a bitmap, as a PNG. Render picks the record type and drawing
 * target, points the sink at a Graphics canvas, lets the source draw, and then rewrites the EMF
 * header so its bounds, frame and device size match the configured DPI. With ResampleMetafile on
 * and directOutput off, it first records into memory and then redraws that image into the stream
 * at the DPI-scaled size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class EmfPageExporter : ExportBase
{
	internal EmfPageExporter(int width, int height, ConverterSetting setting, Stream stream, EmfProgress source)
	{
		this.sourceStream = stream;
		this.targetWidth = width;
		this.targetHeight = height;
		// A null setting is replaced by a default ConverterSetting, so later code reads setting
		// without null checks.
		this.setting = ((setting != null) ? setting : new ConverterSetting());
		this.source = source;
	}

	/// <summary>
	/// Renders without calling GraphicsHelper.Finish on the canvas.
	/// </summary>
	public override void Export()
	{
		this.Render(false);
	}

	public void Render(bool finish)
	{
		// Without a stream nothing is drawn and OnExported is not raised.
		if (this.sourceStream == null)
		{
			return;
		}
		MemoryStream memoryStream = null;
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		bool savedAsPng = false;
		RecordReader reader;
		try
		{
			// This 1x1 bitmap only supplies a reference device context for the Metafile
			// constructors; it is not the drawing target.
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			reader = this.source as RecordReader;
			// HTML output from PNG or metafile sources records EMF+ only, and every other case
			// records plain EMF.
			if (this.setting.SaveFormat == CellKind.Html && (this.source is PngSource || this.source is MetafileSource))
			{
				emfType = EmfType.EmfPlusOnly;
			}
			else
			{
				emfType = EmfType.EmfOnly;
			}
			// Size mode 0 keeps the requested size. Any other mode lets AdjustSize overwrite the
			// target fields unless the status is Original or Fixed, and the adjusted size persists
			// into later calls.
			if (reader != null && reader.GetSizeMode() != 0)
			{
				int sizeMode = reader.GetSizeMode();
				if (reader.GetStatus() != ReaderStatus.Original && reader.GetStatus() != ReaderStatus.Fixed)
				{
					RecordHelper.AdjustSize(sizeMode, this.targetWidth, this.targetHeight, out this.targetWidth, out this.targetHeight);
				}
			}
			RectangleF bounds = new RectangleF(0f, 0f, (float)this.targetWidth, (float)this.targetHeight);
			// The first branch records into memory for the resample pass below. With directOutput
			// on or ResampleMetafile off, records go straight into the caller's stream.
			if (!this.directOutput && this.setting.ResampleMetafile)
			{
				memoryStream = new MemoryStream();
				metafile = new Metafile(memoryStream, hdc, bounds, MetafileFrameUnit.Pixel, emfType);
			}
			else if (reader == null)
			{
				metafile = new Metafile(this.sourceStream, hdc, bounds, MetafileFrameUnit.Pixel, emfType);
			}
			else if ((reader.GetStatus() == ReaderStatus.SolidFill || reader.GetStatus() == ReaderStatus.PatternFill)
				&& reader.GetBackground().GetColor().A != 255
				&& reader.GetBackground().GetColor().A != 0)
			{
				metafile = new Metafile(this.sourceStream, hdc, bounds, MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
			}
			else if (RecordHelper.NeedsBitmap(reader))
			{
				// This leaves metafile null, so the finally block writes this bitmap to the stream
				// as PNG.
				bitmap = new Bitmap(this.targetWidth, this.targetHeight);
			}
			else
			{
				metafile = new Metafile(this.sourceStream, hdc, bounds, MetafileFrameUnit.Pixel, emfType);
			}
			if (metafile != null)
			{
				this.canvas = Graphics.FromImage(metafile);
			}
			else
			{
				this.canvas = Graphics.FromImage(bitmap);
				this.canvas.SmoothingMode = SmoothingMode.HighQuality;
				this.canvas.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, this.targetWidth, this.targetHeight));
			}
			this.SetSink(new GraphicsSinkWrapper(this.canvas));
			// Color.Empty has zero alpha, so this clears the canvas to transparent before the
			// source draws through the sink set above.
			this.canvas.FillRectangle(new SolidBrush(Color.Empty), 0, 0, this.targetWidth, this.targetHeight);
			this.source.Render();
			if (finish)
			{
				GraphicsHelper.Finish(this.canvas);
			}
		}
		finally
		{
			// The metafile is disposed before ScaleHeader reads its header back. With no metafile,
			// the bitmap is saved as PNG before it is disposed below.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			else
			{
				savedAsPng = true;
				bitmap.Save(this.sourceStream, ImageFormat.Png);
			}
			if (hdc != IntPtr.Zero)
			{
				graphics.ReleaseHdc(hdc);
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			// When resampling, only the memory stream is rewound so Image.FromStream can read it,
			// and the header is scaled after the second pass instead.
			if (!this.directOutput && this.setting.ResampleMetafile)
			{
				memoryStream.Seek(0L, SeekOrigin.Begin);
			}
			else
			{
				// A PNG has no EMF header to rescale.
				if (!savedAsPng)
				{
					this.ScaleHeader(this.sourceStream);
				}
				this.sourceStream.Seek(0L, SeekOrigin.Begin);
			}
			// This runs even when rendering threw, because it sits in the finally block.
			this.OnExported();
		}
		// Only the resample case continues past here.
		if (this.directOutput || !this.setting.ResampleMetafile || memoryStream == null)
		{
			return;
		}
		Graphics metafileGraphics = null;
		try
		{
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			Image image = Image.FromStream(memoryStream);
			// Adding 0.5 rounds to the nearest pixel. For example, a 960-pixel-wide image with
			// XDpi 192 on a 96 dpi screen gives 1920.
			int width = (int)(image.Width * this.setting.XDpi / bitmap.HorizontalResolution + 0.5f);
			int height = (int)(image.Height * this.setting.YDpi / bitmap.VerticalResolution + 0.5f);
			metafile = new Metafile(this.sourceStream, hdc, new RectangleF(0f, 0f, (float)width, (float)height), MetafileFrameUnit.Pixel, emfType);
			metafileGraphics = Graphics.FromImage(metafile);
			metafileGraphics.DrawImage(image, 0, 0, width, height);
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (hdc != IntPtr.Zero)
			{
				graphics.ReleaseHdc(hdc);
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			this.ScaleHeader(this.sourceStream);
			this.sourceStream.Seek(0L, SeekOrigin.Begin);
			if (metafileGraphics != null)
			{
				metafileGraphics.Dispose();
				metafileGraphics = null;
			}
			if (memoryStream != null)
			{
				memoryStream.Close();
				memoryStream = null;
			}
		}
	}

	/// <summary>
	/// Rewrites the EMF header in place. Bounds at offset 8 and the frame at 24 are multiplied by
	/// the ratio of recorded device DPI to setting DPI, and the device pixel size at 72 is divided
	/// by it. The millimetre size at 80 is read but left unchanged.
	/// </summary>
	private void ScaleHeader(Stream stream)
	{
		this.sourceStream.Seek(8L, SeekOrigin.Begin);
		byte[] boundsBytes = new byte[16];
		this.sourceStream.Read(boundsBytes, 0, 16);
		int boundsLeft = BitConverter.ToInt32(boundsBytes, 0);
		int boundsTop = BitConverter.ToInt32(boundsBytes, 4);
		int boundsRight = BitConverter.ToInt32(boundsBytes, 8);
		int boundsBottom = BitConverter.ToInt32(boundsBytes, 12);
		this.sourceStream.Seek(24L, SeekOrigin.Begin);
		byte[] frameBytes = new byte[16];
		this.sourceStream.Read(frameBytes, 0, 16);
		int frameLeft = BitConverter.ToInt32(frameBytes, 0);
		int frameTop = BitConverter.ToInt32(frameBytes, 4);
		int frameRight = BitConverter.ToInt32(frameBytes, 8);
		int frameBottom = BitConverter.ToInt32(frameBytes, 12);
		this.sourceStream.Seek(72L, SeekOrigin.Begin);
		byte[] deviceBytes = new byte[8];
		this.sourceStream.Read(deviceBytes, 0, 8);
		int deviceWidth = BitConverter.ToInt32(deviceBytes, 0);
		int deviceHeight = BitConverter.ToInt32(deviceBytes, 4);
		byte[] millimeterBytes = new byte[8];
		this.sourceStream.Read(millimeterBytes, 0, 8);
		int millimeterWidth = BitConverter.ToInt32(millimeterBytes, 0);
		int millimeterHeight = BitConverter.ToInt32(millimeterBytes, 4);
		// For example, 1920 pixels over 508 mm is 96 dpi. With XDpi 300, scaleX is 0.32, so a
		// bounds right of 1000 is written as 320 and the device width as 6000, since the int casts
		// truncate.
		float deviceDpiX = deviceWidth / (millimeterWidth / 25.4f);
		float deviceDpiY = deviceHeight / (millimeterHeight / 25.4f);
		float scaleX = deviceDpiX / this.setting.XDpi;
		float scaleY = deviceDpiY / this.setting.YDpi;
		this.sourceStream.Seek(8L, SeekOrigin.Begin);
		this.sourceStream.Write(BitConverter.GetBytes((int)(boundsLeft * scaleX)), 0, 4);
		this.sourceStream.Write(BitConverter.GetBytes((int)(boundsTop * scaleY)), 0, 4);
		this.sourceStream.Write(BitConverter.GetBytes((int)(boundsRight * scaleX)), 0, 4);
		this.sourceStream.Write(BitConverter.GetBytes((int)(boundsBottom * scaleY)), 0, 4);
		this.sourceStream.Write(BitConverter.GetBytes((int)(frameLeft * scaleX)), 0, 4);
		this.sourceStream.Write(BitConverter.GetBytes((int)(frameTop * scaleY)), 0, 4);
		this.sourceStream.Write(BitConverter.GetBytes((int)(frameRight * scaleX)), 0, 4);
		this.sourceStream.Write(BitConverter.GetBytes((int)(frameBottom * scaleY)), 0, 4);
		this.sourceStream.Seek(72L, SeekOrigin.Begin);
		this.sourceStream.Write(BitConverter.GetBytes((int)(deviceWidth / scaleX)), 0, 4);
		this.sourceStream.Write(BitConverter.GetBytes((int)(deviceHeight / scaleY)), 0, 4);
	}

	public override Bitmap ToBitmap()
	{
		// This exporter only writes to a stream and offers no bitmap.
		throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
	}

	/// <summary>
	/// Render leaves the canvas open. It is disposed here and the field cleared, so a second call
	/// does nothing.
	/// </summary>
	public override void ReleaseGraphics()
	{
		if (this.canvas != null)
		{
			this.canvas.Dispose();
			this.canvas = null;
		}
	}

	public override void Reset()
	{
		this.ResetExport();
	}

	private Stream sourceStream;

	private EmfProgress source;

	/// <summary>
	/// The field is static, so every instance shares the type chosen by the most recent Render
	/// call.
	/// </summary>
	private static EmfType emfType = EmfType.EmfOnly;

	private int targetWidth;

	private int targetHeight;

	private ConverterSetting setting;

	/// <summary>
	/// When true, Render skips the resample pass even if ResampleMetafile is set.
	/// </summary>
	internal bool directOutput;

	private Graphics canvas;
}
