/*
 * Turns drawing calls into a tree of positioned text elements, then renders that tree to an EMF
 * metafile or a raster image on the output stream. DrawString works out the aligned origin and
 * DrawText builds a text element at that point, adding it to the current container. GetTransform
 * applies a 0.75 scale to the shared root drawable and advances progress. ExportToFile wraps that
 * root in a page canvas sized in points and picks the metafile or bitmap path. The image and clip
 * overrides draw nothing, and FillRegion throws.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal class PageImageExporter : ImageExportBase
{
	public PageImageExporter(int width, int height, ImageFormat format, ConverterSetting setting, Stream stream, EmfProgress progress)
		: base(width, height, format, setting, stream, progress)
	{
	}

	public override Bitmap GetBitmap()
	{
		return null;
	}

	public override void DrawImage(Image image, Rectangle destination, int sourceX, int sourceY, int sourceWidth, int sourceHeight, GraphicsUnit unit)
	{
	}

	public override void FillRegion(Brush brush, Region region)
	{
		throw new NotSupportedException();
	}

	protected override void SetClip(Region region, CombineMode mode)
	{
	}

	/// <summary>
	/// Line alignment other than Near triggers the measurement, and only then is horizontal
	/// alignment applied too. A shift is applied only when positive, so text larger than its box
	/// stays at x, y. For example, a box 20 high holding text measured 12 high with Center gives
	/// offsetY 4. An infinite width sets both layout sizes to 0, which makes every offset negative,
	/// so nothing moves. Vertical text throws.
	/// </summary>
	protected override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
	{
		if (brush == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if (font == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if (format != null && format.LineAlignment != StringAlignment.Near)
		{
			SizeF sizeF = this.MeasureString(text, font, new SizeF(width, height));
			float layoutWidth = width;
			float layoutHeight = height;
			if (float.IsPositiveInfinity(width))
			{
				layoutWidth = (layoutHeight = 0f);
			}
			if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
			{
				throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
			}
			float offsetX = 0f;
			float offsetY = 0f;
			if (format.LineAlignment == StringAlignment.Center)
			{
				offsetY = (layoutHeight - sizeF.Height) / 2f;
			}
			else if (format.LineAlignment == StringAlignment.Far)
			{
				offsetY = layoutHeight - sizeF.Height;
			}
			if (format.Alignment == StringAlignment.Center)
			{
				offsetX = (layoutWidth - sizeF.Width) / 2f;
			}
			else if (format.Alignment == StringAlignment.Far)
			{
				offsetX = layoutWidth - sizeF.Width;
			}
			if (offsetX > 0f)
			{
				x = x + offsetX;
			}
			if (offsetY > 0f)
			{
				y = y + offsetY;
			}
		}
		this.DrawText(text, font, brush, x, y);
	}

	/// <summary>
	/// Point sizes pass through, while Pixel and Display sizes are converted to points using the
	/// horizontal DPI. Any other unit throws. The result is then multiplied by fontScale.
	/// </summary>
	private float GetFontSize(Font font)
	{
		float size;
		switch (font.Unit)
		{
		case GraphicsUnit.Point:
			size = font.Size;
			break;
		case GraphicsUnit.Pixel:
		case GraphicsUnit.Display:
			size = (float)UnitConverter.PixelsToPoints(font.Size, this.GetDpiX());
			break;
		default:
			throw new NotSupportedException();
		}
		return size * fontScale;
	}

	protected override void DrawImage(float x, float y, float width, float height, Image image)
	{
	}

	/// <summary>
	/// Brushes that are not SolidBrush fall back to black. The font's ascent is added to y before
	/// conversion to points, so the element's position sits that far below the requested top.
	/// </summary>
	private void DrawText(string text, Font font, Brush brush, float x, float y)
	{
		TextElement element = new TextElement();
		element.SetMatrix(ImageExportBase.ConvertMatrix(Resources.GetDefaultMatrix().Clone()));
		element.SetText(text);
		element.SetFont(((FontProvider)Services.GetFontService()).GetFont(font.Name, this.GetFontSize(font), font.Style));
		if (brush is SolidBrush)
		{
			element.SetColor(ColorFactory.FromColor(((SolidBrush)brush).Color));
		}
		else
		{
			element.SetColor(ColorFactory.FromColor(Color.Black));
		}
		element.SetPosition(new PointF(this.ToPoints(x), this.ToPoints(y + element.GetFont().GetAscent())));
		((Container)currentContainer).Add(element);
	}

	/// <summary>
	/// Returns the value unchanged and ignores dpi.
	/// </summary>
	internal override float ToPageUnits(float value, float dpi)
	{
		return value;
	}

	internal override float ToPageUnits(float value)
	{
		return this.ToPoints(value, this.GetDpiX());
	}

	/// <summary>
	/// Each call advances progress. When the root already has a matrix, it is scaled in place, so
	/// the scale compounds: two calls give 0.5625.
	/// </summary>
	public override Drawable GetTransform()
	{
		if (progress != null)
		{
			progress.Advance();
		}
		if (!Matrix.AreEqual(rootDrawable.GetMatrix(), null))
		{
			rootDrawable.GetMatrix().Scale(0.75f, 0.75f);
			return rootDrawable;
		}
		rootDrawable.SetMatrix(new Matrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		return rootDrawable;
	}

	/// <summary>
	/// Page width and height are converted from pixels to points separately, using the X and Y DPI.
	/// </summary>
	public override void ExportToFile()
	{
		float widthInPoints = (float)UnitConverter.PixelsToPoints(pageWidth, this.GetDpiX());
		float heightInPoints = (float)UnitConverter.PixelsToPoints(pageHeight, this.GetDpiY());
		SizeF sizeF = new SizeF(widthInPoints, heightInPoints);
		PageCanvas canvas = new PageCanvas(sizeF, 0);
		((Container)canvas).Add(rootDrawable);
		GraphicsUnit pageUnit = GraphicsUnit.Pixel;
		if (imageFormat.Equals(ImageFormat.Emf))
		{
			this.SaveMetafile(canvas, pageUnit);
			return;
		}
		this.SaveBitmap(canvas, pageUnit);
	}

	/// <summary>
	/// The bitmap is pageWidth by pageHeight pixels and is saved in imageFormat. The finally block
	/// disposes the graphics before the bitmap it draws on.
	/// </summary>
	private void SaveBitmap(PageCanvas canvas, GraphicsUnit pageUnit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			bitmap = new Bitmap(pageWidth, pageHeight);
			graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = pageUnit;
			ElementRenderer renderer = new ElementRenderer();
			renderer.Render(canvas, graphics);
			bitmap.Save(outputStream, imageFormat);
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

	private void SaveMetafile(PageCanvas canvas, GraphicsUnit pageUnit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics metafileGraphics = null;
		try
		{
			// The 1x1 bitmap only supplies a reference device context at the configured resolution
			// for the metafile.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(resolution, resolution);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			// The metafile frame spans pageWidth by pageHeight in pixels.
			metafile = new Metafile(outputStream, hdc, new RectangleF(0f, 0f, pageWidth, pageHeight), MetafileFrameUnit.Pixel, EmfPageExporter.MetafileType);
			metafileGraphics = Graphics.FromImage(metafile);
			metafileGraphics.PageUnit = pageUnit;
			ElementRenderer renderer = new ElementRenderer();
			renderer.Render(canvas, metafileGraphics);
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
			// The device context from GetHdc is released before its Graphics is disposed.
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
