/*
 * Collects text drawing into an internal graphics model and then writes it to the output stream,
 * either as an EMF metafile or as a bitmap in the requested format. Text is aligned inside its
 * layout box, then becomes a text element that carries the current transform, a font sized in
 * points and a device color. SaveImage wraps the same transform object that CreateTransform scales
 * in a canvas sized in points, and renders it through GraphicsRenderer. Image drawing and clipping
 * do nothing here.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Exporting.EMF;

internal class MetafileImageExporter : ImageRendererBase
{
	public MetafileImageExporter(int width, int height, ImageFormat format, ConverterSetting setting, System.IO.Stream stream, IExportHandler handler) : base(width, height, format, setting, stream, handler)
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

	protected override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
	{
		int messageKey = 11;
		if (brush == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", messageKey));
		}
		if (font == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", messageKey));
		}
		// Offsets are computed only when line alignment is not Near, so with Near line alignment
		// the horizontal alignment is ignored as well.
		if (format != null && format.LineAlignment != StringAlignment.Near)
		{
			SizeF textSize = this.MeasureText(text, font, new SizeF(width, height));
			float layoutWidth = width;
			float layoutHeight = height;
			// An infinite width sets both layout dimensions to 0, so centered or far offsets come
			// out negative and the checks below discard them.
			if (float.IsPositiveInfinity(width))
			{
				layoutWidth = 0f;
				layoutHeight = 0f;
			}
			if ((format.FormatFlags & StringFormatFlags.DirectionVertical) == StringFormatFlags.DirectionVertical)
			{
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", messageKey));
			}
			float offsetX = 0f;
			float offsetY = 0f;
			if (format.LineAlignment == StringAlignment.Center)
			{
				// Example: a box 40 high holding text 10 high gives offsetY 15 when centered and
				// 30 when far.
				offsetY = (layoutHeight - textSize.Height) / 2f;
			}
			else if (format.LineAlignment == StringAlignment.Far)
			{
				offsetY = layoutHeight - textSize.Height;
			}
			if (format.Alignment == StringAlignment.Center)
			{
				offsetX = (layoutWidth - textSize.Width) / 2f;
			}
			else if (format.Alignment == StringAlignment.Far)
			{
				offsetX = layoutWidth - textSize.Width;
			}
			// Only positive offsets move the text, so text larger than its box stays at the
			// original x and y.
			if (offsetX > 0f)
			{
				x += offsetX;
			}
			if (offsetY > 0f)
			{
				y += offsetY;
			}
		}
		this.DrawString(text, font, brush, x, y);
	}

	private float GetFontSizeInPoints(Font font)
	{
		float size;
		// Pixel and display sizes are converted to points with the horizontal DPI, and other units
		// throw. Every result is then multiplied by fontScale.
		if (font.Unit == GraphicsUnit.Point)
		{
			size = font.Size;
		}
		else if (font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display)
		{
			size = (float)UnitConverter.PixelsToPoints(font.Size, this.GetDpiX());
		}
		else
		{
			throw new NotSupportedException();
		}
		return size * fontScale;
	}

	protected override void DrawImage(float x, float y, float width, float height, Image image)
	{
	}

	private void DrawString(string text, Font font, Brush brush, float x, float y)
	{
		TextElement textElement = new TextElement();
		textElement.Set(ImageRendererBase.ToMatrix(graphicsState.GetTransform().Clone()));
		textElement.Set(text);
		textElement.Set(((FontFactory)FontCache.GetInstance()).CreateFont(font.Name, this.GetFontSizeInPoints(font), font.Style));
		// Brushes that are not solid fall back to black.
		Color color = Color.Black;
		if (brush is SolidBrush)
		{
			color = ((SolidBrush)brush).Color;
		}
		textElement.Set(ColorHelper.ToDeviceColor(color));
		// The position is moved down by the created font's ascent before both coordinates are
		// converted to device units.
		textElement.Set(new PointF(this.ToDeviceUnits(x), this.ToDeviceUnits(y + textElement.GetFont().GetAscent())));
		((GraphicsContext)drawingSink).Add((GraphicsPath2)textElement);
	}

	/// <summary>
	/// The overload that takes a DPI returns the value unchanged. The single-argument overload
	/// converts using the horizontal DPI.
	/// </summary>
	internal override float ConvertUnits(float value, float dpi)
	{
		return value;
	}

	internal override float ConvertUnits(float value)
	{
		return this.ToDeviceUnits(value, this.GetDpiX());
	}

	public override RenderBounds CreateTransform()
	{
		if (wrappedExporter != null)
		{
			wrappedExporter.Prepare();
		}
		// Scaling compounds: each call scales an existing matrix by 0.75 again, so two calls turn
		// 100 units into 56.25. Without a matrix, a new 0.75 scale is set.
		if (graphicsTransform.GetMatrix() != null)
		{
			graphicsTransform.GetMatrix().Scale(0.75f, 0.75f);
		}
		else
		{
			graphicsTransform.SetMatrix(new TransformMatrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		return graphicsTransform;
	}

	public override void SaveImage()
	{
		// The canvas size is the pixel size converted to points, using the horizontal DPI for
		// width and the vertical DPI for height.
		float width = (float)UnitConverter.PixelsToPoints(pixelWidth, this.GetDpiX());
		float height = (float)UnitConverter.PixelsToPoints(pixelHeight, this.GetDpiY());
		DrawingCanvas canvas = new DrawingCanvas(new SizeF(width, height), 0);
		((GraphicsContext)canvas).Add((GraphicsPath2)graphicsTransform);
		GraphicsUnit pixel = GraphicsUnit.Pixel;
		// EMF output goes through the metafile path, and every other format is rasterized to a
		// bitmap.
		if (imageFormat.Equals(ImageFormat.Emf))
		{
			this.RenderToMetafile(canvas, pixel);
			return;
		}
		this.RenderToBitmap(canvas, pixel);
	}

	private void RenderToBitmap(DrawingCanvas canvas, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			bitmap = new Bitmap(pixelWidth, pixelHeight);
			graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = unit;
			new GraphicsRenderer().Render((GraphicsPath2)canvas, graphics);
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

	private void RenderToMetafile(DrawingCanvas canvas, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr intPtr = IntPtr.Zero;
		Metafile metafile = null;
		Graphics graphics2 = null;
		try
		{
			// A 1x1 bitmap at resolutionDpi supplies the device context whose handle the metafile
			// is created against. The metafile frame covers the full pixel size.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(resolutionDpi, resolutionDpi);
			graphics = Graphics.FromImage(bitmap);
			intPtr = graphics.GetHdc();
			metafile = new Metafile(outputStream, intPtr, new RectangleF(0f, 0f, (float)pixelWidth, (float)pixelHeight), MetafileFrameUnit.Pixel, EmfExporter.MetafileType);
			graphics2 = Graphics.FromImage(metafile);
			graphics2.PageUnit = unit;
			new GraphicsRenderer().Render((GraphicsPath2)canvas, graphics2);
		}
		finally
		{
			// The metafile and its graphics are disposed first, then the handle is released before
			// the graphics that issued it is disposed.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (graphics2 != null)
			{
				graphics2.Dispose();
			}
			if (intPtr != IntPtr.Zero)
			{
				graphics.ReleaseHdc(intPtr);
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
