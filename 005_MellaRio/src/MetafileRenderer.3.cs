/*
 * Records drawing calls as elements under RootState and then paints them into an EMF or a raster
 * image written to OutputStream. Text becomes TextBlock children of the canvas, with font size and
 * position in points. Image drawing, clipping and bitmap retrieval do nothing, and region fills
 * throw. Export builds a MetafileCanvas sized in points, attaches RootState, and uses the metafile
 * path only when Format equals ImageFormat.Emf.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class MetafileRenderer : RendererBase
{
	public MetafileRenderer(int width, int height, ImageFormat format, ConverterSetting settings, Stream stream, ExportContext context)
		: base(width, height, format, settings, stream, context)
	{
	}

	public override Bitmap GetBitmap()
	{
		// Returns null, so callers never get a bitmap from this renderer.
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
		if (brush == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (font == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		// A null format or Near line alignment draws at (x, y) unchanged. Otherwise the text is
		// measured and its origin is shifted inside the box.
		if (format != null && format.LineAlignment != StringAlignment.Near)
		{
			SizeF size = MeasureText(text, font, new SizeF(width, height));
			float boxWidth = width;
			float boxHeight = height;
			// An infinite width makes both box sides zero, so centre and far offsets become
			// negative and are dropped below.
			if (float.IsPositiveInfinity(width))
			{
				boxWidth = boxHeight = 0f;
			}
			if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
			{
				// Vertical text direction is rejected before any offset is worked out.
				throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
			}
			float offsetX = 0f;
			float offsetY = 0f;
			if (format.LineAlignment == StringAlignment.Center)
			{
				// For example, a box 100 tall holding text 20 tall gives an offset of (100 - 20) /
				// 2 = 40.
				offsetY = (boxHeight - size.Height) / 2f;
			}
			else if (format.LineAlignment == StringAlignment.Far)
			{
				offsetY = boxHeight - size.Height;
			}
			if (format.Alignment == StringAlignment.Center)
			{
				offsetX = (boxWidth - size.Width) / 2f;
			}
			else if (format.Alignment == StringAlignment.Far)
			{
				offsetX = boxWidth - size.Width;
			}
			// Only positive offsets move the origin, so text larger than its box stays at the
			// box's top-left.
			if (offsetX > 0f)
			{
				x += offsetX;
			}
			if (offsetY > 0f)
			{
				y += offsetY;
			}
		}
		DrawText(text, font, brush, x, y);
	}

	private float GetFontSize(Font font)
	{
		float size;
		// Point sizes are used as they are, and pixel or display sizes are converted with the
		// horizontal DPI. Other units throw, and every result is multiplied by FontScale.
		if (font.Unit == GraphicsUnit.Point)
		{
			size = font.Size;
		}
		else if (font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display)
		{
			size = (float)UnitConverter.PixelsToPoints(font.Size, GetDpiX());
		}
		else
		{
			throw new NotSupportedException();
		}
		return size * FontScale;
	}

	protected override void DrawImage(float x, float y, float width, float height, Image image)
	{
	}

	private void DrawText(string text, Font font, Brush brush, float x, float y)
	{
		TextBlock block = new TextBlock();
		block.SetTransform(ToTransform(State.GetTransformMatrix().Clone()));
		block.SetText(text);
		block.SetFont(((FontFactory)ServiceLocator.GetInstance()).CreateFont(font.Name, GetFontSize(font), font.Style));
		// Brushes that are not solid fall back to black.
		SolidBrush solidBrush = brush as SolidBrush;
		if (solidBrush != null)
		{
			block.SetBrush(ColorStyle.FromColor(solidBrush.Color));
		}
		else
		{
			block.SetBrush(ColorStyle.FromColor(Color.Black));
		}
		// Adding the font ascent turns the top of the text at y into a baseline position. Both
		// coordinates are then converted to points.
		block.SetPosition(new PointF(ToPoints(x), ToPoints(y + block.GetFont().GetAscent())));
		((Graphic)Canvas).AddChild(block);
	}

	internal override float ConvertLength(float value, float dpi)
	{
		// The dpi overload returns the value unchanged. The single-argument overload converts it
		// to points with the horizontal DPI.
		return value;
	}

	internal override float ConvertLength(float value)
	{
		return ToPoints(value, GetDpiX());
	}

	public override GraphicsState GetTransform()
	{
		if (Exporter != null)
		{
			Exporter.ReleaseGraphics();
		}
		// A root with no transform gets a pure 0.75 scale. Otherwise its existing transform is
		// scaled by 0.75 on both axes.
		if (Transform.AreEqual(RootState.GetTransform(), null))
		{
			RootState.SetTransform(new Transform(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else
		{
			RootState.GetTransform().Scale(0.75f, 0.75f);
		}
		return RootState;
	}

	public override void Export()
	{
		// Pixel dimensions are converted to points separately for each axis, using that axis's
		// DPI.
		float width = (float)UnitConverter.PixelsToPoints(PixelWidth, GetDpiX());
		float height = (float)UnitConverter.PixelsToPoints(PixelHeight, GetDpiY());
		MetafileCanvas canvas = new MetafileCanvas(new SizeF(width, height), 0);
		canvas.AddChild(RootState);
		GraphicsUnit unit = GraphicsUnit.Pixel;
		if (Format.Equals(ImageFormat.Emf))
		{
			ExportMetafile(canvas, unit);
			return;
		}
		ExportRaster(canvas, unit);
	}

	/// <summary>
	/// Paints the canvas into a bitmap of the pixel size and saves it to OutputStream in Format.
	/// The finally block disposes the graphics before the bitmap.
	/// </summary>
	private void ExportRaster(MetafileCanvas canvas, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			bitmap = new Bitmap(PixelWidth, PixelHeight);
			graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = unit;
			ElementPainter painter = new ElementPainter();
			painter.Paint(canvas, graphics);
			bitmap.Save(OutputStream, Format);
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

	private void ExportMetafile(MetafileCanvas canvas, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics referenceGraphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics graphics = null;
		try
		{
			// The 1x1 bitmap at Resolution only supplies a reference device context. The metafile
			// frame comes from the pixel dimensions.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(Resolution, Resolution);
			referenceGraphics = Graphics.FromImage(bitmap);
			hdc = referenceGraphics.GetHdc();
			metafile = new Metafile(OutputStream, hdc, new RectangleF(0f, 0f, PixelWidth, PixelHeight), MetafileFrameUnit.Pixel, MetafileExporter.MetafileType);
			graphics = Graphics.FromImage(metafile);
			graphics.PageUnit = unit;
			ElementPainter painter = new ElementPainter();
			painter.Paint(canvas, graphics);
		}
		finally
		{
			// The device context is released before the reference graphics that produced it is
			// disposed. The bitmap behind that graphics is disposed last.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (hdc != IntPtr.Zero)
			{
				referenceGraphics.ReleaseHdc(hdc);
			}
			if (referenceGraphics != null)
			{
				referenceGraphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
	}
}
