/*
 * Turns a page's drawing calls into text layouts held in a shared drawing context, then writes
 * that context to the output stream as an EMF metafile or as a raster image. DrawString works out
 * an alignment offset from the measured text. DrawText then builds a layout from the current state
 * matrix, a font size in points and the brush colour, and adds it to the current container. Render
 * converts the pixel page size to points and wraps the context in a page canvas. It then picks the
 * metafile or bitmap writer by image format, and both draw the canvas through an ElementRenderer.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;
using System;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
class EmfPageRenderer : BaseRenderer
{
	public EmfPageRenderer(int width, int height, ImageFormat imageFormat, ConverterSetting settings, Stream output, ExportSession container) : base(width, height, imageFormat, settings, output, container)
	{
	}
	public override Bitmap GetBitmap()
	{
		return null;
	}
	public override void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
	{
	}
	public override void FillRegion(Brush hatchBrush, Region region)
	{
		throw new NotSupportedException();
	}
	protected override void SetClip(Region region, CombineMode mode)
	{
	}
	protected override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat string_format)
	{
		if (brush == null)
		{
			throw new ArgumentNullException("");
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		// Near line alignment skips measuring and offsetting. Offsets are applied only when
		// positive, so text larger than its box stays at the given x or y and never moves left or
		// up.
		if (string_format != null && string_format.LineAlignment != StringAlignment.Near)
		{
			bool vertically;
			SizeF size = MeasureText(text, font, new SizeF(width, height));
			float w = width, h = height;
			// An infinite width means an unbounded box, so w and h become 0. Centred or far
			// alignment then gives a negative offset, which is ignored below.
			if (float.IsPositiveInfinity(width))
			{
				w = 0;
				h = 0;
			}
			if ((string_format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
			{
				vertically = true;
			}
			else
			{
				vertically = false;
			}
			if (vertically)
			{
				throw new ArgumentNullException("stringFormat");
			}
			float posx = 0, posy = 0;
			if (string_format.LineAlignment == StringAlignment.Center)
			{
				// For example, a box 40 high holding text 10 high gives posy = (40 - 10) / 2 = 15.
				posy = (h - size.Height) / 2;
			}
			else if (string_format.LineAlignment == StringAlignment.Far)
			{
				posy = h - size.Height;
			}
			if (string_format.Alignment == StringAlignment.Center)
			{
				posx = (w - size.Width) / 2;
			}
			else if (string_format.Alignment == StringAlignment.Far)
			{
				posx = w - size.Width;
			}
			if (posx > 0)
			{
				x = x + posx;
			}
			if (posy > 0)
			{
				y = y + posy;
			}
		}
		DrawText(text, font, brush, x, y);
	}
	float GetFontSize(Font font)
	{
		// Every case either replaces the default of 10 or throws. Pixel and display sizes are
		// converted to points using the horizontal DPI, and the result is scaled by fontScale.
		float fontSize = 10;
		switch (font.Unit)
		{
			case GraphicsUnit.Point:
				fontSize = font.Size;
				break;
			case GraphicsUnit.Pixel:
			case GraphicsUnit.Display:
				fontSize = (float)MathHelper.ToPoints(font.Size, GetDpiX());
				break;
			default:
				throw new NotSupportedException();
		}
		return fontSize * fontScale;
	}
	protected override void DrawImage(float src, float a, float dest, float b, Image image)
	{
	}
	void DrawText(string text, Font font, Brush brush, float x, float y)
	{
		TextLayout layout = new TextLayout();
		// The layout's transform is built from a clone of the current state matrix.
		layout.SetTransform(BaseRenderer.ToAffineTransform(state.GetMatrix().Clone()));
		layout.SetText(text);
		layout.SetFont(((FontRegistry)ServiceLocator.GetFontRegistry()).GetFont(font.Name, GetFontSize(font), font.Style));
		// Only a solid brush supplies its colour; any other brush is drawn in black.
		if (brush is SolidBrush)
		{
			layout.SetColor(ColorHelper.FromColor(((SolidBrush)brush).Color));
		}
		else
		{
			layout.SetColor(ColorHelper.FromColor(System.Drawing.Color.Black));
		}
		// The font ascent is added to y before the conversion to points.
		PointF point = new PointF(ToPoints(x), ToPoints(y + layout.GetFont().GetAscent()));
		layout.SetLocation(point);
		currentContainer.Add(layout);
	}
	internal override float ConvertLength(float x, float y)
	{
		return x;
	}
	internal override float ConvertLength(float cc)
	{
		return ToPoints(cc, GetDpiX());
	}
	public override GraphicsSurface GetOutputSurface()
	{
		// The clone's surface is prepared first, but its return value is not used.
		if (cclone != null)
		{
			cclone.GetOutputSurface();
		}
		if (!AffineTransform.AreEqual(ctx.GetTransform(), null))
		{
			ctx.GetTransform().Scale(0.75f, 0.75f);
		}
		else
		{
			ctx.SetTransform(new AffineTransform(0.75f, 0, 0, 0.75f, 0, 0));
		}
		return ctx;
	}
	public override void Render()
	{
		// Width and height use the X and Y DPI separately.
		float width = (float)MathHelper.ToPoints(fileWidth, GetDpiX());
		float height = (float)MathHelper.ToPoints(fileHeight, GetDpiY());
		PageCanvas image = new PageCanvas(new SizeF(width, height), 0);
		image.Add(ctx);
		GraphicsUnit unit = GraphicsUnit.Pixel;
		// Only EMF goes through the metafile writer; every other format is rasterised at fileWidth
		// by fileHeight pixels.
		if (_imageFormat.Equals(ImageFormat.Emf))
		{
			this.WriteMetafile(image, unit);
		}
		else
		{
			this.WriteBitmap(image, unit);
		}
	}
	void WriteBitmap(PageCanvas image, GraphicsUnit pageUnit)
	{
		Bitmap bitmap = null;
		Graphics g = null;
		try
		{
			bitmap = new Bitmap(this.fileWidth, this.fileHeight);
			g = Graphics.FromImage(bitmap);
			g.PageUnit = pageUnit;
			ElementRenderer page = new ElementRenderer();
			page.Draw(image, g);
			// The stream is written in the chosen format and left open.
			bitmap.Save(outputStream, _imageFormat);
		}
		finally
		{
			if (g != null)
			{
				g.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
	}
	void WriteMetafile(PageCanvas image, GraphicsUnit pageUnit)
	{
		Bitmap bitmap = null;
		Graphics g = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics graphics = null;
		try
		{
			// A 1x1 bitmap at the renderer's resolution supplies the reference device context the
			// Metafile constructor needs. The metafile frame is fileWidth by fileHeight pixels.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(resolution, resolution);
			g = Graphics.FromImage(bitmap);
			hdc = g.GetHdc();
			metafile = new Metafile(outputStream, hdc, new RectangleF(0, 0, fileWidth, fileHeight), MetafileFrameUnit.Pixel, MetafilePageWriter.emfType);
			graphics = Graphics.FromImage(metafile);
			graphics.PageUnit = pageUnit;
			ElementRenderer page = new ElementRenderer();
			page.Draw(image, graphics);
		}
		finally
		{
			if (metafile != null)
				metafile.Dispose();
			if (graphics != null)
				graphics.Dispose();
			// The device handle belongs to g, so it is released before g is disposed.
			if (hdc != IntPtr.Zero)
				g.ReleaseHdc(hdc);
			if (g != null)
				g.Dispose();
			if (bitmap != null)
				bitmap.Dispose();
		}
	}
}
