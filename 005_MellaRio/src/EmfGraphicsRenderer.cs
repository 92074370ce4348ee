/*
 * Turns drawing calls into a tree of page elements and exports that tree either as an EMF metafile
 * or as a raster image in the configured format. Text calls validate their inputs, shift the
 * origin for alignment, and hand off to DrawTextElement, which builds a positioned, coloured text
 * element and adds it to the container in hxn. GetCanvas applies a 0.75 scale to the canvas in hxm
 * before returning it. Export then places that canvas on a page and paints it through a Painter
 * into a metafile or bitmap aimed at hxy. Image, region and clipping overrides do nothing, return
 * null, or throw NotSupportedException.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class EmfGraphicsRenderer : RendererBase
{
	public EmfGraphicsRenderer(int width, int height, ImageFormat imageFormat, ConverterSetting setting, Stream stream, ExportContext context) : base(width, height, imageFormat, setting, stream, context)
	{
	}

	public override Bitmap __n5feceb66ffc86f38d952786c()
	{
		return null;
	}

	public override void __n5feceb66ffc86f38d952786c(Image image, Rectangle destination, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit)
	{
	}

	public override void __n5feceb66ffc86f38d952786c(Brush brush, Region region)
	{
		throw new NotSupportedException();
	}

	protected override void __n5feceb66ffc86f38d952786c(Region region, CombineMode mode)
	{
	}

	/// <summary>
	/// A null brush or font throws ArgumentNullException. Alignment offsets, both vertical and
	/// horizontal, are applied only when a format is given and its LineAlignment is not Near.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
	{
		int keyIndex = 12;
		if (brush == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", keyIndex));
		}
		if (font == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", keyIndex));
		}
		if (format != null && format.LineAlignment != StringAlignment.Near)
		{
			SizeF size = this.hyg(text, font, new SizeF(width, height));
			float layoutWidth = width;
			float layoutHeight = height;
			// An unbounded width makes the layout box zero-sized, so Center and Far offsets come
			// out negative and the checks below skip them.
			if (float.IsPositiveInfinity(width))
			{
				layoutWidth = layoutHeight = 0f;
			}
			// Vertical text direction is rejected outright.
			if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", keyIndex));
			}
			float offsetX = 0f;
			float offsetY = 0f;
			if (format.LineAlignment == StringAlignment.Center)
			{
				// Example: a layout height of 20 and a measured height of 12 give an offset of 4;
				// Far would give 8.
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
			// Only positive offsets move the origin, so text larger than its box keeps the
			// caller's x and y.
			if (offsetX > 0f)
			{
				x = x + offsetX;
			}
			if (offsetY > 0f)
			{
				y = y + offsetY;
			}
		}
		bool noClip;
		if (float.IsPositiveInfinity(width))
		{
			noClip = true;
		}
		else if (format == null)
		{
			noClip = false;
		}
		else
		{
			noClip = (format.FormatFlags & StringFormatFlags.NoClip) != 0;
		}
		if (noClip)
		{
			DrawTextElement(text, font, brush, x, y);
			return;
		}
		DrawTextElement(text, font, brush, x, y);
	}

	/// <summary>
	/// Point sizes pass through unchanged, while Pixel and Display sizes are converted by
	/// UnitConverter using the renderer's resolution value. Any other unit throws, and the result
	/// is multiplied by the hxi factor.
	/// </summary>
	private float GetFontSize(Font font)
	{
		float size = 10f;
		if (font.Unit == GraphicsUnit.Point)
		{
			size = font.Size;
		}
		else if (font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display)
		{
			size = (float)UnitConverter.auiq((double)font.Size, (double)this.__n7902699be42c8a8e46fbbb45());
		}
		else
		{
			throw new NotSupportedException();
		}
		return size * hxi;
	}

	protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, Image image)
	{
	}

	private void DrawTextElement(string text, Font font, Brush brush, float x, float y)
	{
		TextElement element = new TextElement();
		element.__nad48ff99415b2f007dc35b7e(RendererBase.hyg(hxj.jxb().Clone()));
		element.__nad48ff99415b2f007dc35b7e(text);
		element.__nad48ff99415b2f007dc35b7e(((FontFactory)ServiceLocator.__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c(font.Name, GetFontSize(font), font.Style));
		// Brushes other than SolidBrush fall back to black.
		if (brush is SolidBrush)
		{
			element.__nad48ff99415b2f007dc35b7e(ColorEncoder.__ne7f6c011776e8db7cd330b54(((SolidBrush)brush).Color));
		}
		else
		{
			element.__nad48ff99415b2f007dc35b7e(ColorEncoder.__ne7f6c011776e8db7cd330b54(Color.Black));
		}
		// The position is set last because the y value adds an amount read back from the element
		// after its other properties have been assigned.
		element.__nad48ff99415b2f007dc35b7e(new PointF(this.hyg(x), this.hyg(y + element.__nf6e0a1e2ac41945a9aa7ff8a().__n6f4b6612125fb3a0daecd279())));
		((ElementContainer)hxn).__n7b1a278f5abe8e9da907fc9c(element);
	}

	/// <summary>
	/// This overload leaves the value unchanged, whereas the single-argument overload below
	/// converts it.
	/// </summary>
	internal override float __n5feceb66ffc86f38d952786c(float value, float dpi)
	{
		return value;
	}

	internal override float __n5feceb66ffc86f38d952786c(float value)
	{
		return this.hyg(value, __n7902699be42c8a8e46fbbb45());
	}

	/// <summary>
	/// If hxz is set, it is called first. With no matrix yet, a uniform 0.75 scale matrix is
	/// installed; otherwise 0.75 on both axes is applied to the existing matrix.
	/// </summary>
	public override Canvas GetCanvas()
	{
		if (hxz != null)
		{
			hxz.__n3d914f9348c9cc0ff8a79716();
		}
		if (Matrix2.__n19581e27de7ced00ff1ce50b(hxm.__nad48ff99415b2f007dc35b7e(), null))
		{
			hxm.__nad48ff99415b2f007dc35b7e(new Matrix2(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else
		{
			hxm.__nad48ff99415b2f007dc35b7e().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
		}
		return hxm;
	}

	/// <summary>
	/// The page size is converted from the pixel dimensions hxu and hxv. Only ImageFormat.Emf takes
	/// the metafile path; every other format is rasterised.
	/// </summary>
	public override void Export()
	{
		float width = (float)UnitConverter.auiq((double)hxu, (double)__n7902699be42c8a8e46fbbb45());
		float height = (float)UnitConverter.auiq((double)hxv, (double)this.__n2c624232cdd221771294dfbb());
		Page page = new Page(new SizeF(width, height), 0);
		((ElementContainer)page).__n7b1a278f5abe8e9da907fc9c(hxm);
		GraphicsUnit pageUnit = GraphicsUnit.Pixel;
		if (hxw.Equals(ImageFormat.Emf))
		{
			SaveAsEmf(page, pageUnit);
			return;
		}
		SaveAsRaster(page, pageUnit);
	}

	private void SaveAsRaster(Page page, GraphicsUnit pageUnit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			// The bitmap is hxu by hxv pixels and is saved in format hxw; the finally block
			// disposes it even when painting fails.
			bitmap = new Bitmap(hxu, hxv);
			graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = pageUnit;
			Painter painter = new Painter();
			painter.__n4ec9599fc203d176a301536c(page, graphics);
			bitmap.Save(hxy, hxw);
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

	private void SaveAsEmf(Page page, GraphicsUnit pageUnit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics metafileGraphics = null;
		try
		{
			// A metafile needs a reference device context, so a 1×1 bitmap at resolution hya
			// supplies one. The frame is hxu by hxv pixels.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(hya, hya);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			metafile = new Metafile(hxy, hdc, new RectangleF(0f, 0f, (float)hxu, (float)hxv), MetafileFrameUnit.Pixel, EmfType.attm);
			metafileGraphics = Graphics.FromImage(metafile);
			metafileGraphics.PageUnit = pageUnit;
			Painter painter = new Painter();
			painter.__n4ec9599fc203d176a301536c(page, metafileGraphics);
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
			// The device context is released before its Graphics is disposed, as GDI+ requires.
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
