/*
 * Records drawing calls as elements in a drawing tree, then renders that tree on export into
 * either an EMF metafile or a raster image written to the output stream. Text calls become
 * elements: the text override aligns the position within its box, and DrawTextRecord appends a
 * text element to avxu. The image-drawing and clip overrides do nothing, and region fills throw
 * NotSupportedException. GetTransform scales the avxt group; ExportImage wraps avxt in a Document
 * and picks the output path from avyd.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class EmfGraphics : GraphicsExportBase
{
	public EmfGraphics(int width, int height, ImageFormat imageFormat, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Stream imageStream, ExportContext context) : base(width, height, imageFormat, setting, imageStream, context)
	{
	}
	public override Bitmap __n5feceb66ffc86f38d952786c()
	{
		// No bitmap surface is exposed; callers get null.
		return null;
	}
	public override void __n5feceb66ffc86f38d952786c(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
	{
	}
	public override void __n5feceb66ffc86f38d952786c(Brush brush, Region region)
	{
		throw new NotSupportedException();
	}
	protected override void __n5feceb66ffc86f38d952786c(Region region, System.Drawing.Drawing2D.CombineMode combineMode)
	{
	}
	protected override void __n5feceb66ffc86f38d952786c(string output, Font font, Brush brush, float x, float y, float w, float h, StringFormat stringFormat)
	{
		if (brush == null)
		{
			throw new ArgumentNullException();
		}
		if (font == null)
		{
			throw new ArgumentNullException();
		}
		// Alignment is applied only when LineAlignment is not Near; with Near, horizontal
		// Alignment is ignored as well and the text is drawn at (x, y).
		if (stringFormat != null && stringFormat.LineAlignment != StringAlignment.Near)
		{
			SizeF sizeF = this.avyn(output, font, new SizeF(w, h));
			float num2 = w;
			float num4 = h;
			// An unbounded width zeroes the box, so every offset comes out non-positive and the
			// point stays where it is.
			if (float.IsPositiveInfinity(w))
			{
				num2 = num4 = 0f;
			}
			bool flag = (stringFormat.FormatFlags & StringFormatFlags.DirectionVertical) != (StringFormatFlags)0;
			if (flag)
			{
				throw new ArgumentNullException();
			}
			float num = 0f;
			float num3 = 0f;
			// Offsets compare the measured size with the box: for a box height of 20 and a text
			// height of 12, Center gives 4 and Far gives 8.
			if (stringFormat.LineAlignment == StringAlignment.Center)
			{
				num3 = (num4 - sizeF.Height) / 2f;
			}
			else if (stringFormat.LineAlignment == StringAlignment.Far)
			{
				num3 = num4 - sizeF.Height;
			}
			if (stringFormat.Alignment == StringAlignment.Center)
			{
				num = (num2 - sizeF.Width) / 2f;
			}
			else if (stringFormat.Alignment == StringAlignment.Far)
			{
				num = num2 - sizeF.Width;
			}
			// Only positive offsets are applied, so text larger than its box keeps the original
			// corner rather than moving up or left.
			if (num > 0f)
			{
				x += num;
			}
			if (num3 > 0f)
			{
				y += num3;
			}
		}
		this.DrawTextRecord(output, font, brush, x, y);
	}
	/// <summary>
	/// Returns a size in points. Point sizes pass through unchanged, and pixel and display sizes go
	/// through UnitConverter.ahwu with the value from __n4fc82b26aecb47d2868c4efb. The result is
	/// multiplied by avxp, and any other unit throws.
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
			size = (float)UnitConverter.ahwu((double)font.Size, (double)this.__n4fc82b26aecb47d2868c4efb());
			break;
		default:
			throw new NotSupportedException();
		}
		return size * this.avxp;
	}
	protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, Image image)
	{
	}
	/// <summary>
	/// Builds one text element from a clone taken through avxq.gmr(), the string, a font from the
	/// factory, a color and a start point; brushes other than SolidBrush fall back to black.
	/// </summary>
	private void DrawTextRecord(string output, Font font, Brush brush, float x, float y)
	{
		CommandBuilder builder = new CommandBuilder();
		builder.__nad48ff99415b2f007dc35b7e(GraphicsExportBase.avyn(this.avxq.gmr().Clone()));
		builder.__nad48ff99415b2f007dc35b7e(output);
		builder.__nad48ff99415b2f007dc35b7e(((FontFactory)ServiceLocator.__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c(font.Name, this.GetFontSize(font), font.Style));
		if (brush is SolidBrush)
		{
			builder.__nad48ff99415b2f007dc35b7e(ColorHelper.__ne7f6c011776e8db7cd330b54(((SolidBrush)brush).Color));
		}
		else
		{
			builder.__nad48ff99415b2f007dc35b7e(ColorHelper.__ne7f6c011776e8db7cd330b54(Color.Black));
		}
		// The y coordinate is shifted by a value the builder reports after the font has been
		// added, and both coordinates then pass through avyn.
		builder.__nad48ff99415b2f007dc35b7e(new PointF(this.avyn(x), this.avyn(y + builder.__nf6e0a1e2ac41945a9aa7ff8a().__n6f4b6612125fb3a0daecd279())));
		((DrawingNode)this.avxu).__n7b1a278f5abe8e9da907fc9c((DrawingElement)builder);
	}
	internal override float __n5feceb66ffc86f38d952786c(float value, float dpi)
	{
		// Returns the value unchanged; dpi is not used.
		return value;
	}
	internal override float __n5feceb66ffc86f38d952786c(float value)
	{
		return this.avyn(value, this.__n4fc82b26aecb47d2868c4efb());
	}
	/// <summary>
	/// Each call scales the transform by 0.75 again, so two calls leave 0.5625; when no matrix is
	/// set yet, a fresh 0.75 scale matrix is installed instead.
	/// </summary>
	public override DrawingGroup GetTransform()
	{
		if (this.avyg != null)
		{
			this.avyg.__n6b86b273ff34fce19d6b804e();
		}
		if (Matrix.__n19581e27de7ced00ff1ce50b(this.avxt.__nad48ff99415b2f007dc35b7e(), (Matrix)null))
		{
			this.avxt.__nad48ff99415b2f007dc35b7e(new Matrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else
		{
			this.avxt.__nad48ff99415b2f007dc35b7e().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
		}
		return this.avxt;
	}
	public override void ExportImage()
	{
		// The document size is avyb by avyc converted through UnitConverter.ahwu, with width and
		// height each using its own factor.
		float width = (float)UnitConverter.ahwu((double)this.avyb, (double)this.__n4fc82b26aecb47d2868c4efb());
		float height = (float)UnitConverter.ahwu((double)this.avyc, (double)this.__n6b51d431df5d7f141cbececc());
		Document document = new Document(new SizeF(width, height), 0);
		((DrawingNode)document).__n7b1a278f5abe8e9da907fc9c((DrawingElement)this.avxt);
		GraphicsUnit unit = GraphicsUnit.Pixel;
		// Only ImageFormat.Emf takes the metafile path; every other format is rasterized.
		if (this.avyd.Equals(ImageFormat.Emf))
		{
			this.SaveAsMetafile(document, unit);
			return;
		}
		this.SaveAsBitmap(document, unit);
	}
	/// <summary>
	/// Rasterizes at avyb by avyc pixels and saves to avyf in format avyd; the finally block
	/// disposes both objects even when rendering fails.
	/// </summary>
	private void SaveAsBitmap(Document document, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			bitmap = new Bitmap(this.avyb, this.avyc);
			graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = unit;
			PageRenderer renderer = new PageRenderer();
			renderer.__n4ec9599fc203d176a301536c((DrawingElement)document, graphics);
			bitmap.Save(this.avyf, this.avyd);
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
	private void SaveAsMetafile(Document document, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics metafileGraphics = null;
		try
		{
			// The 1x1 bitmap, at resolution avyh, only supplies a reference device context for the
			// metafile, whose frame is avyb by avyc pixels and whose output goes to avyf.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(this.avyh, this.avyh);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			metafile = new Metafile(this.avyf, hdc, new RectangleF(0f, 0f, (float)this.avyb, (float)this.avyc), MetafileFrameUnit.Pixel, MetafileOptions.aorl);
			metafileGraphics = Graphics.FromImage(metafile);
			metafileGraphics.PageUnit = unit;
			PageRenderer renderer = new PageRenderer();
			renderer.__n4ec9599fc203d176a301536c((DrawingElement)document, metafileGraphics);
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
			// The device context is released back to the Graphics that issued it before that
			// Graphics is disposed.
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
