/*
 * Turns drawing calls into vector elements grouped under a root group, then writes that group as
 * an EMF metafile or as a raster image. Text calls are the main path: DrawString aligns the box,
 * DrawStringAt builds a record with transform, font, colour and baseline position, and adds it to
 * the current container. Export sizes a canvas from the page's pixel size and the DPI, then
 * renders the root group into a metafile when the format is EMF, or into a bitmap otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class EmfImageExporter : ImageExporterBase2
{
	public EmfImageExporter(int width, int height, System.Drawing.Imaging.ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Stream stream, ExportContext2 context) : base(width, height, format, setting, stream, context)
	{
	}

	public override Bitmap GetBitmap()
	{
		return null;
	}

	public override void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
	{
	}

	public override void FillRegion(Brush brush, Region region)
	{
		throw new NotSupportedException();
	}

	protected override void SetClip(Region region, CombineMode combineMode)
	{
	}

	protected override void DrawString(string text, System.Drawing.Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
	{
		if (brush == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("!Hh4+|mpk", 1));
		}
		if (font == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 1));
		}
		// A null format or Near line alignment skips measuring, so the text is drawn at x, y as
		// given.
		if (format != null && format.LineAlignment != StringAlignment.Near)
		{
			SizeF size = this.MeasureString(text, font, new SizeF(width, height));
			float layoutWidth = width;
			float layoutHeight = height;
			// An unbounded width zeroes both layout sizes, so every centre or far offset comes out
			// zero or negative and is dropped below.
			if (float.IsPositiveInfinity(width))
			{
				layoutWidth = layoutHeight = 0f;
			}
			if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
			{
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 1));
			}
			float offsetX = 0f;
			float offsetY = 0f;
			if (format.LineAlignment == StringAlignment.Center)
			{
				offsetY = (layoutHeight - size.Height) / 2f;
			}
			else if (format.LineAlignment == StringAlignment.Far)
			{
				offsetY = layoutHeight - size.Height;
			}
			if (format.Alignment == StringAlignment.Center)
			{
				offsetX = (layoutWidth - size.Width) / 2f;
			}
			else if (format.Alignment == StringAlignment.Far)
			{
				offsetX = layoutWidth - size.Width;
			}
			// Offsets apply only when positive, so text larger than its box stays at the top-left
			// corner. Example: height 20, measured 12, Center gives offsetY 4 and y moves down by
			// 4.
			if (offsetX > 0f)
			{
				x = x + offsetX;
			}
			if (offsetY > 0f)
			{
				y = y + offsetY;
			}
		}
		this.DrawStringAt(text, font, brush, x, y);
	}

	/// <summary>
	/// Point sizes are used as they are, Pixel and Display sizes are converted with the X DPI, and
	/// any other unit throws; the result is then multiplied by FontScale.
	/// </summary>
	private float GetFontSizeInPoints(System.Drawing.Font font)
	{
		float result;
		if (font.Unit == GraphicsUnit.Point)
		{
			result = font.Size;
		}
		else if (font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display)
		{
			result = (float)Rounding.PixelsToPoints((double)font.Size, (double)this.GetDpiX());
		}
		else
		{
			throw new NotSupportedException();
		}
		return result * FontScale;
	}

	protected override void DrawImage(float x, float y, float width, float height, Image image)
	{
	}

	private void DrawStringAt(string text, System.Drawing.Font font, Brush brush, float x, float y)
	{
		RecordBuilder builder = new RecordBuilder();
		builder.Add(ImageExporterBase2.ToTransformMatrix(ResourceCache.GetDefaultTransform().Clone()));
		builder.Add(text);
		builder.Add(((FontCatalog)ServiceLocator.GetInstance()).GetFont(font.Name, this.GetFontSizeInPoints(font), font.Style));
		if (!(brush is SolidBrush))
		{
			// Brushes other than SolidBrush have no single colour to copy, so the text falls back
			// to black.
			builder.Add(ColorConverter2.FromColor(Color.Black));
		}
		else
		{
			builder.Add(ColorConverter2.FromColor(((SolidBrush)brush).Color));
		}
		// The font ascent is added to y so that the top of the text box becomes the baseline point
		// stored in the record.
		builder.Add(new PointF(this.ConvertUnits(x), this.ConvertUnits(y + builder.GetFont().GetAscent())));
		((ShapeContainer)this.currentContainer).AddElement(builder);
	}

	internal override float ConvertUnits(float value, float dpi)
	{
		// The dpi is ignored and the value is returned unchanged, so element coordinates stay in
		// the caller's units.
		return value;
	}

	internal override float ConvertUnits(float value)
	{
		return this.ConvertUnits(value, this.GetDpiX());
	}

	public override ImageBytes GetRenderTarget()
	{
		if (this.renderTarget != null)
		{
			this.renderTarget.DisposeGraphics();
		}
		// With no transform yet, a uniform 0.75 scale is set; otherwise the existing one is scaled
		// again, so a second call gives 0.5625.
		if (TransformMatrix.AreEqual(this.rootGroup.GetTransform(), null))
		{
			this.rootGroup.SetTransform(new TransformMatrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else
		{
			this.rootGroup.GetTransform().Scale(0.75f, 0.75f);
		}
		return this.rootGroup;
	}

	public override void Export()
	{
		// Width and height are converted with their own DPI, so pages with unequal X and Y
		// resolution keep their proportions.
		float width = (float)Rounding.PixelsToPoints((double)this.pageWidth, (double)this.GetDpiX());
		float height = (float)Rounding.PixelsToPoints((double)this.pageHeight, (double)this.GetDpiY());
		VectorCanvas canvas = new VectorCanvas(new SizeF(width, height), 0);
		canvas.AddElement(this.rootGroup);
		GraphicsUnit unit = GraphicsUnit.Pixel;
		if (this.imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
		{
			this.SaveAsMetafile(canvas, unit);
		}
		else
		{
			this.SaveAsRaster(canvas, unit);
		}
	}

	private void SaveAsRaster(VectorCanvas canvas, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			bitmap = new Bitmap(this.pageWidth, this.pageHeight);
			graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = unit;
			new RenderingEngine().Render(canvas, graphics);
			bitmap.Save(this.outputStream, this.imageFormat);
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
	}

	private void SaveAsMetafile(VectorCanvas canvas, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics metafileGraphics = null;
		try
		{
			// The 1x1 bitmap exists only to supply a device context at the configured resolution,
			// which the metafile uses as its reference; its frame covers the whole page in pixels.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(this.resolution, this.resolution);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			metafile = new Metafile(this.outputStream, hdc, new RectangleF(0f, 0f, (float)this.pageWidth, (float)this.pageHeight), MetafileFrameUnit.Pixel, EmfRenderTarget.DefaultEmfType);
			metafileGraphics = Graphics.FromImage(metafile);
			metafileGraphics.PageUnit = unit;
			new RenderingEngine().Render(canvas, metafileGraphics);
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (metafileGraphics != null)
			{
				metafileGraphics.Dispose();
			}
			// The device context has to be released before the Graphics it came from is disposed.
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
		}
	}
}
