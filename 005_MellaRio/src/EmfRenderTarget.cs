/*
 * Renders an export context into a stream, as an EMF metafile or as a PNG when metafiles cannot be
 * created or the shape needs a bitmap. Export checks for metafile support, picks the EMF type,
 * adjusts the size for rotation, and chooses a drawing surface. It then binds a renderer to that
 * surface, calls Render on the context and writes the result into the stream. When
 * IsNewVersionEnhanced is set and notDestory is false, drawing goes first to a temporary memory
 * stream. That image is then redrawn into the output at the configured DPI. ScaleMetafileHeader
 * rewrites the header of metafile output.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal class EmfRenderTarget : ImageExporterBase
{
	/// <summary>
	/// Runs a full export without the watermark.
	/// </summary>
	public override void ResetState()
	{
		this.Export(false);
	}

	/// <summary>
	/// A_0 and A_1 are the pixel size, A_3 the output stream and A_4 the content to render; a null
	/// setting becomes a default ConverterSetting.
	/// </summary>
	internal EmfRenderTarget(int A_0, int A_1, ConverterSetting A_2, Stream A_3, ExportContext2 A_4)
	{
		this.graphicMemoryStr = A_3;
		this.picWidth = A_0;
		this.picHeight = A_1;
		if (A_2 == null)
		{
			this.convertSet = new ConverterSetting();
		}
		else
		{
			this.convertSet = A_2;
		}
		this.shapeGraph = A_4;
	}

	/// <summary>
	/// Returns false if creating a 1x1 metafile on a scratch stream throws. The reference DC comes
	/// from a 1x1 bitmap.
	/// </summary>
	internal bool TestMetafileSupport()
	{
		bool result = true;
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		MemoryStream memoryStream = null;
		Metafile metafile = null;
		try
		{
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			memoryStream = new MemoryStream();
			metafile = new Metafile(memoryStream, hdc, new RectangleF(0f, 0f, 1f, 1f), MetafileFrameUnit.Pixel, emfType);
		}
		catch
		{
			result = false;
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			// The HDC has to be released before the Graphics that handed it out is disposed.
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
			if (memoryStream != null)
			{
				memoryStream.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// A_0 adds a watermark after the content is rendered.
	/// </summary>
	public void Export(bool A_0)
	{
		MemoryStream memoryStream = null;
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		bool savedAsPng = false;
		ShapeStyle style = null;
		int rotation = 0;
		Graphics scaledGraph = null;
		// With no output stream nothing is drawn or written.
		if (this.graphicMemoryStr == null)
		{
			return;
		}
		try
		{
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			// The HDC is taken only when metafiles work, so it stays IntPtr.Zero on the bitmap
			// path and is never released there.
			bool supportsMetafile = this.TestMetafileSupport();
			if (supportsMetafile)
			{
				hdc = graphics.GetHdc();
			}
			style = (object)this.shapeGraph as ShapeStyle;
			// EmfPlusOnly is used only for the EmfPlus format with a chart area or series. The
			// static field keeps this choice for later calls.
			if (this.convertSet.SaveFormat == ElementKind.EmfPlus && ((object)this.shapeGraph is ChartArea || (object)this.shapeGraph is ChartSeries))
			{
				emfType = EmfType.EmfPlusOnly;
			}
			else
			{
				emfType = EmfType.EmfOnly;
			}
			// GetRotatedSize overwrites picWidth and picHeight with the rotated size. Lines and
			// straight connectors keep their size.
			if (style != null && style.GetRotation() != 0)
			{
				rotation = style.GetRotation();
				if (style.GetShapeType() != BorderCode.Line && style.GetShapeType() != BorderCode.StraightConnector)
				{
					ItemHelper.GetRotatedSize(rotation, this.picWidth, this.picHeight, out this.picWidth, out this.picHeight);
				}
			}
			// First match wins: no metafile support, then the two-pass temporary stream, then no
			// style, then partly transparent fill, then RequiresBitmap, else a direct metafile.
			if (!supportsMetafile)
			{
				bitmap = new Bitmap(this.picWidth, this.picHeight);
			}
			else if (!this.notDestory && this.convertSet.IsNewVersionEnhanced)
			{
				memoryStream = new MemoryStream();
				metafile = new Metafile(memoryStream, hdc, new RectangleF(0f, 0f, (float)this.picWidth, (float)this.picHeight), MetafileFrameUnit.Pixel, emfType);
			}
			else if (style == null)
			{
				metafile = new Metafile(this.graphicMemoryStr, hdc, new RectangleF(0f, 0f, (float)this.picWidth, (float)this.picHeight), MetafileFrameUnit.Pixel, emfType);
			}
			else if ((style.GetShapeType() == BorderCode.Rectangle || style.GetShapeType() == BorderCode.Ellipse) && style.GetFill().GetColor().A != 255 && style.GetFill().GetColor().A != 0)
			{
				metafile = new Metafile(this.graphicMemoryStr, hdc, new RectangleF(0f, 0f, (float)this.picWidth, (float)this.picHeight), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
			}
			else if (ItemHelper.RequiresBitmap(style))
			{
				bitmap = new Bitmap(this.picWidth, this.picHeight);
			}
			else
			{
				metafile = new Metafile(this.graphicMemoryStr, hdc, new RectangleF(0f, 0f, (float)this.picWidth, (float)this.picHeight), MetafileFrameUnit.Pixel, emfType);
			}
			if (metafile != null)
			{
				this.gdiGraph = Graphics.FromImage(metafile);
			}
			else
			{
				// Bitmaps get high-quality smoothing and a transparent background so the PNG keeps
				// its alpha.
				this.gdiGraph = Graphics.FromImage(bitmap);
				this.gdiGraph.SmoothingMode = SmoothingMode.HighQuality;
				this.gdiGraph.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, this.picWidth, this.picHeight));
			}
			this.SetRenderer(new GraphicsRenderer(this.gdiGraph));
			this.gdiGraph.FillRectangle(new SolidBrush(Color.Empty), 0, 0, this.picWidth, this.picHeight);
			// Render draws through the renderer bound to gdiGraph just above.
			this.shapeGraph.Render();
			if (A_0)
			{
				SheetExporter.DrawWatermark(this.gdiGraph);
			}
		}
		finally
		{
			// Disposing the metafile writes it to its stream; with no metafile the bitmap is saved
			// as PNG into the output.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			else
			{
				savedAsPng = true;
				bitmap.Save(this.graphicMemoryStr, ImageFormat.Png);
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
			// The two-pass path rewinds the temporary stream for rereading. Otherwise the header
			// is scaled, PNGs excepted, and the output is rewound.
			if (!this.notDestory && this.convertSet.IsNewVersionEnhanced)
			{
				memoryStream.Seek(0L, SeekOrigin.Begin);
			}
			else
			{
				if (!savedAsPng)
				{
					this.ScaleMetafileHeader(this.graphicMemoryStr);
				}
				this.graphicMemoryStr.Seek(0L, SeekOrigin.Begin);
			}
			// FinishRendering runs even when rendering throws.
			this.FinishRendering();
		}
		// The second pass runs only in two-pass mode when a temporary stream was created.
		if (this.notDestory || !this.convertSet.IsNewVersionEnhanced || memoryStream == null)
		{
			return;
		}
		scaledGraph = null;
		try
		{
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
			// E.g. 200 px wide, XDpi 300, reference 96 dpi: 200*300/96+0.5 = 625.5, giving 625.
			// The 0.5 rounds to nearest.
			int resultWidth = (int)(image.Width * this.convertSet.XDpi / bitmap.HorizontalResolution + 0.5f);
			int resultHeight = (int)(image.Height * this.convertSet.YDpi / bitmap.VerticalResolution + 0.5f);
			metafile = new Metafile(this.graphicMemoryStr, hdc, new RectangleF(0f, 0f, (float)resultWidth, (float)resultHeight), MetafileFrameUnit.Pixel, emfType);
			scaledGraph = Graphics.FromImage(metafile);
			scaledGraph.DrawImage(image, 0, 0, resultWidth, resultHeight);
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
			// The header is scaled only after the metafile is disposed, so its header is complete;
			// the output is then rewound.
			this.ScaleMetafileHeader(this.graphicMemoryStr);
			this.graphicMemoryStr.Seek(0L, SeekOrigin.Begin);
			if (scaledGraph != null)
			{
				scaledGraph.Dispose();
				scaledGraph = null;
			}
			if (memoryStream != null)
			{
				memoryStream.Close();
				memoryStream = null;
			}
		}
	}

	/// <summary>
	/// Reads the EMF header: bounds at offset 8, frame at 24, device pixels at 72, device
	/// millimetres at 80. Pixels divided by (mm/25.4) give the device DPI, and the factor is that
	/// over XDpi or YDpi. Bounds and frame are multiplied by it and the device pixel size divided.
	/// E.g. 1920 px over 508 mm gives 96 dpi; at XDpi 192 the factor is 0.5, bounds halve and the
	/// width becomes 3840. The stream must be readable, writable and seekable.
	/// </summary>
	private void ScaleMetafileHeader(Stream A_0)
	{
		this.graphicMemoryStr.Seek(8L, SeekOrigin.Begin);
		byte[] array = new byte[16];
		this.graphicMemoryStr.Read(array, 0, 16);
		int num = BitConverter.ToInt32(array, 0);
		int num2 = BitConverter.ToInt32(array, 4);
		int num3 = BitConverter.ToInt32(array, 8);
		int num4 = BitConverter.ToInt32(array, 12);
		this.graphicMemoryStr.Seek(24L, SeekOrigin.Begin);
		byte[] array2 = new byte[16];
		this.graphicMemoryStr.Read(array2, 0, 16);
		int num5 = BitConverter.ToInt32(array2, 0);
		int num6 = BitConverter.ToInt32(array2, 4);
		int num7 = BitConverter.ToInt32(array2, 8);
		int num8 = BitConverter.ToInt32(array2, 12);
		this.graphicMemoryStr.Seek(72L, SeekOrigin.Begin);
		byte[] array3 = new byte[8];
		this.graphicMemoryStr.Read(array3, 0, 8);
		int num9 = BitConverter.ToInt32(array3, 0);
		int num10 = BitConverter.ToInt32(array3, 4);
		byte[] array4 = new byte[8];
		this.graphicMemoryStr.Read(array4, 0, 8);
		int num11 = BitConverter.ToInt32(array4, 0);
		int num12 = BitConverter.ToInt32(array4, 4);
		float num13 = (float)num9 / ((float)num11 / 25.4f);
		float num14 = (float)num10 / ((float)num12 / 25.4f);
		float num15 = num13 / (float)this.convertSet.XDpi;
		float num16 = num14 / (float)this.convertSet.YDpi;
		this.graphicMemoryStr.Seek(8L, SeekOrigin.Begin);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num * num15)), 0, 4);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num2 * num16)), 0, 4);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num3 * num15)), 0, 4);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num4 * num16)), 0, 4);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num5 * num15)), 0, 4);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num6 * num16)), 0, 4);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num7 * num15)), 0, 4);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num8 * num16)), 0, 4);
		this.graphicMemoryStr.Seek(72L, SeekOrigin.Begin);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num9 / num15)), 0, 4);
		this.graphicMemoryStr.Write(BitConverter.GetBytes((int)((float)num10 / num16)), 0, 4);
	}

	/// <summary>
	/// Always throws; this target produces only stream output.
	/// </summary>
	public override Bitmap ToBitmap()
	{
		throw new InvalidOperationException(Res.GetString("C_0292", new object[0]));
	}

	/// <summary>
	/// Disposes the graphics created by Export; a second call does nothing.
	/// </summary>
	public override void DisposeGraphics()
	{
		if (this.gdiGraph != null)
		{
			this.gdiGraph.Dispose();
			this.gdiGraph = null;
		}
	}

	public override void Complete()
	{
		this.EmfTransformResult();
	}

	/// <summary>
	/// Receives the final metafile or PNG; Seek and Write calls require a seekable, writable
	/// stream.
	/// </summary>
	private Stream graphicMemoryStr;

	/// <summary>
	/// Pixel width, which Export may replace with the rotated size.
	/// </summary>
	private int picWidth;

	private int picHeight;

	private ConverterSetting convertSet;

	private ExportContext2 shapeGraph;

	/// <summary>
	/// When true, the single-pass path is used even if IsNewVersionEnhanced is set.
	/// </summary>
	internal bool notDestory;

	/// <summary>
	/// Static, so it is shared by all instances; each Export overwrites it.
	/// </summary>
	private static EmfType emfType = EmfType.EmfOnly;
}
