/*
 * Turns drawing calls into a tree of page elements and exports that page to a stream, either as an
 * EMF metafile or as a raster image in the configured format. Text calls are the main content
 * path: they apply alignment offsets, then build a TextElement with font, colour and mapped
 * position and add it to the element collection jwn. GetPageContext applies a 0.75 scale to the
 * layer jwm's transform. Export then wraps jwm in an ExportPage and picks metafile or bitmap
 * output from jww. Several drawing overloads do nothing, one returns null and one throws
 * NotSupportedException.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class EmfPageRenderer : CoordinateMapper
{

	public EmfPageRenderer(int width, int height, ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting emfsetting, System.IO.Stream stream, DrawingSource drawingSource)
		: base(width, height, format, emfsetting, stream, drawingSource)
	{
	}

	public override Bitmap __n5feceb66ffc86f38d952786c()
	{
		return null;
	}

	public override void __n5feceb66ffc86f38d952786c(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
	{
	}

	public override void __n5feceb66ffc86f38d952786c(Brush brush, Region region)
	{
		throw new NotSupportedException();
	}

	protected override void __n5feceb66ffc86f38d952786c(Region region, CombineMode combineMode)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(string s, Font font, Brush brush,
	   float x, float y, float width, float height, StringFormat format)
	{
		if (brush == null)
			throw new ArgumentNullException("brush");
		if (font == null)
			throw new ArgumentNullException("font");

		// Offsets are computed only when a format is given and its line alignment is not Near;
		// otherwise the text is placed at x, y unchanged. Example: width 100, measured width 40,
		// Center alignment gives xOffset (100 - 40) / 2 = 30.
		if (format != null && format.LineAlignment != StringAlignment.Near)
		{
			SizeF size = this.jxg(s, font, new SizeF(width, height));

			float layoutWidth = width;
			float layoutHeight = height;
			// An infinite width means no layout box, so both layout sizes become 0; every offset
			// is then zero or negative and is dropped by the checks below.
			if (float.IsPositiveInfinity(width))
			{
				layoutWidth = 0f;
				layoutHeight = 0f;
			}

			if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
				throw new ArgumentNullException("format");

			float xOffset = 0f, yOffset = 0f;
			if (format.Alignment == StringAlignment.Center)
				xOffset = (layoutWidth - size.Width) / 2f;
			else if (format.Alignment == StringAlignment.Far)
				xOffset = layoutWidth - size.Width;

			if (format.LineAlignment == StringAlignment.Center)
				yOffset = (layoutHeight - size.Height) / 2f;
			else if (format.LineAlignment == StringAlignment.Far)
				yOffset = layoutHeight - size.Height;

			// Only positive offsets are applied, so text larger than its box is never moved left
			// or up.
			if (xOffset > 0f)
				x += xOffset;
			if (yOffset > 0f)
				y += yOffset;
		}

		AddText(s, font, brush, x, y);
	}

	private float GetEmSize(Font font)
	{
		float _emSize;
		// Point sizes are used directly and Pixel or Display sizes are converted through
		// MathUtil.axqp; every other unit throws. Each result is then multiplied by jwi.
		switch (font.Unit)
		{
			case GraphicsUnit.Point:
				_emSize = font.Size;
				break;
			case GraphicsUnit.Pixel:
			case GraphicsUnit.Display:
				_emSize = (float)MathUtil.axqp((double)font.Size, (double)__n7902699be42c8a8e46fbbb45());
				break;
			default:
				throw new NotSupportedException();
		}
		return _emSize * jwi;
	}

	protected override void __n5feceb66ffc86f38d952786c(float srcX, float srcY, float width, float height, Image image)
	{
	}

	private void AddText(string text, Font font, Brush brush, float x, float y)
	{
		TextElement element = new TextElement();
		element.__n454f63ac30c8322997ef025e(CoordinateMapper.jxg(jwj.lwq().Clone()));
		element.__n454f63ac30c8322997ef025e(text);
		element.__n454f63ac30c8322997ef025e(((FontFactory)FontServiceLocator.__n4b227777d4dd1fc61c6f884f()).__n5feceb66ffc86f38d952786c(font.Name, GetEmSize(font), font.Style));
		// Brushes other than SolidBrush have no single colour here, so the text is coloured black.
		if (brush is SolidBrush)
		{
			element.__n454f63ac30c8322997ef025e(ColorFormatter.__ne7f6c011776e8db7cd330b54(((SolidBrush)brush).Color));
		}
		else
		{
			element.__n454f63ac30c8322997ef025e(ColorFormatter.__ne7f6c011776e8db7cd330b54(Color.Black));
		}
		// The font is set before this line because y is shifted by a value read back from that
		// font; both coordinates then go through jxg.
		element.__n454f63ac30c8322997ef025e(new PointF(this.jxg(x), this.jxg(y + element.__n454f63ac30c8322997ef025e().__n535fa30d7e25dd8a49f15367())));
		((ElementCollection)jwn).__n454f63ac30c8322997ef025e((Drawable)element);
	}

	/// <summary>
	/// Returns the first argument unchanged and ignores the second.
	/// </summary>
	internal override float __n5feceb66ffc86f38d952786c(float A_0,  float A_1)
	{
		return A_0;
	}

	internal override float __n5feceb66ffc86f38d952786c(float A_0)
	{
		return this.jxg(A_0, __n7902699be42c8a8e46fbbb45());
	}

	public override Layer GetPageContext()
	{
		if (jwz != null)
			jwz.__n6b86b273ff34fce19d6b804e();
		// With no transform on the layer, a new 0.75 scale matrix is created; otherwise the
		// existing matrix is scaled by 0.75 on both axes.
		if (TransformMatrix.__n19581e27de7ced00ff1ce50b(jwm.__n1253e9373e781b7500266caa(), (TransformMatrix)null))
		{
			jwm.__n454f63ac30c8322997ef025e(new TransformMatrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else
		{
			jwm.__n1253e9373e781b7500266caa().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
		}
		return jwm;
	}

	public override void Export()
	{
		// Page width and height are derived separately from jwu and jwv, each converted with its
		// own axis value.
		float pageWidth = (float)MathUtil.axqp((double)jwu, (double)__n7902699be42c8a8e46fbbb45());
		float pageHeight = (float)MathUtil.axqp((double)jwv, (double)__n2c624232cdd221771294dfbb());

		ExportPage page = new ExportPage(new SizeF(pageWidth, pageHeight), 0);
		((ElementCollection)page).__n454f63ac30c8322997ef025e((Drawable)jwm);

		GraphicsUnit unit = GraphicsUnit.Pixel;

		if (jww.Equals(ImageFormat.Emf))
		{
			SaveAsMetafile(page, unit);
			return;
		}
		SaveAsBitmap(page, unit);
	}

	private void SaveAsBitmap(ExportPage page, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			// The bitmap is jwu by jwv pixels; it is rendered into and saved to jwy in format jww
			// before the finally block disposes the Graphics and then the bitmap.
			bitmap = new Bitmap(jwu, jwv);
			graphics = Graphics.FromImage((Image)bitmap);
			graphics.PageUnit = unit;
			PageRenderer renderer = new PageRenderer();
			renderer.__n9400f1b21cb527d7fa3d3eab((Drawable)page, graphics);
			bitmap.Save(jwy, jww);
		}
		finally
		{
			if (graphics != null)
				graphics.Dispose();
			if (bitmap != null)
				bitmap.Dispose();
		}
	}

	private void SaveAsMetafile(ExportPage page, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics metafileGraphics = null;
		try
		{
			// A 1-by-1 bitmap at resolution jxa supplies only the reference device context that
			// the metafile constructor needs.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(jxa, jxa);
			graphics = Graphics.FromImage((Image)bitmap);
			hdc = graphics.GetHdc();
			// The metafile records into jwy with a frame of jwu by jwv pixels.
			metafile = new Metafile(jwy, hdc, new RectangleF(0f, 0f, (float)jwu, (float)jwv), MetafileFrameUnit.Pixel, MetafileRenderer.emfType);
			metafileGraphics = Graphics.FromImage((Image)metafile);
			metafileGraphics.PageUnit = unit;
			PageRenderer renderer = new PageRenderer();
			renderer.__n9400f1b21cb527d7fa3d3eab((Drawable)page, metafileGraphics);
		}
		finally
		{
			if (metafile != null)
				metafile.Dispose();
			if (metafileGraphics != null)
				metafileGraphics.Dispose();
			// The HDC must be released through the same Graphics that produced it, so ReleaseHdc
			// comes before that Graphics is disposed.
			if (hdc != IntPtr.Zero)
				graphics.ReleaseHdc(hdc);
			if (graphics != null)
				graphics.Dispose();
			if (bitmap != null)
				bitmap.Dispose();
		}
	}
}
