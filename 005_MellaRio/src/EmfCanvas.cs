/*
 * Builds a tree of text elements during drawing and renders it to an EMF metafile or a raster
 * image on save. Each DrawString call measures and aligns the text, then appends a TextElement to
 * the current container, carrying the current transform, a cached font and a colour. Save wraps
 * the root group in a point-sized page and picks the output path from the image format. GetCanvas
 * releases the measuring context and scales the root transform by 0.75. Image drawing and region
 * combining draw nothing, and FillRegion throws.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Canvas that extends the OutWindowsSys to overload methods for EMF files.
/// </summary>
internal class EmfCanvas : OutWindowsSys
{
	public EmfCanvas(int width, int height, ImageFormat format, ConverterSetting setting, Stream stream, IExportContext context)
		: base(width, height, format, setting, stream, context)
	{
	}

	public override Bitmap GetGraphicBitmapInformation()
	{
		return null;
	}

	public override void DrawImage(Image image, Rectangle rect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
	{
	}

	public override void FillRegion(Brush brush, Region region)
	{
		throw new NotSupportedException();
	}

	protected override void CombineRegion(Region region, CombineMode cMode)
	{
	}

	protected override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
	{
		if (brush == null)
			throw new ArgumentNullException("brush");

		if (font == null)
			throw new ArgumentNullException("font");

		// Near line alignment skips measuring entirely, so text is placed at (x, y) as given.
		if ((format != null) && (format.LineAlignment != StringAlignment.Near))
		{
			SizeF sizeF = MeasureString(text, font, new SizeF(width, height));
			float layoutWidth = width;
			float layoutHeight = height;

			// An infinite width zeroes both layout sizes, so every offset is zero or negative and
			// no shift is applied.
			if (float.IsPositiveInfinity(width))
				layoutWidth = layoutHeight = 0f;

			if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
				throw new ArgumentNullException("");

			float offsetX = 0f;
			float offsetY = 0f;

			// Example: layoutHeight 100 and a measured height of 20 with Center give offsetY =
			// (100 - 20) / 2 = 40.
			if (format.LineAlignment == StringAlignment.Center)
				offsetY = (layoutHeight - sizeF.Height) / 2.0F;
			else if (format.LineAlignment == StringAlignment.Far)
				offsetY = layoutHeight - sizeF.Height;

			if (format.Alignment == StringAlignment.Center)
				offsetX = (layoutWidth - sizeF.Width) / 2.0F;
			else if (format.Alignment == StringAlignment.Far)
				offsetX = layoutWidth - sizeF.Width;

			// Offsets are applied only when positive, so text larger than its box stays at the
			// left or top edge rather than moving outward.
			if (offsetX > 0f)
				x += offsetX;

			if (offsetY > 0f)
				y += offsetY;
		}

		DrawString(text, font, brush, x, y);
	}

	/// <summary>
	/// EMF-specific font Conversion to Points.
	/// </summary>
	/// <param name="font"></param>
	/// <returns></returns>
	private float EMF_FontConverter(Font font)
	{
		// Point sizes pass through unchanged, and Pixel or Display sizes are converted using the
		// horizontal DPI. Any other unit throws, and the result is multiplied by fontSizeScale.
		float Size;
		switch (font.Unit)
		{
			case GraphicsUnit.Point:
				Size = font.Size;
				break;
			case GraphicsUnit.Pixel:
			case GraphicsUnit.Display:
				Size = (float)FontHelper.PixelsToPoints(font.Size, GetDpiX());
				break;
			default:
				throw new NotSupportedException();
		}

		return Size * fontSizeScale;
	}

	protected override void DrawImage(float x, float y, float width, float height, Image image)
	{
	}

	/// <summary>
	/// Draws a text with the specified brush and font as a text element of the drawing.
	/// </summary>
	private void DrawString(string text, Font font, Brush brush, float x, float y)
	{
		TextElement item = new TextElement();
		// The transform is cloned so that later changes to the canvas state do not alter this
		// element.
		item.SetTransform(ToAffineMatrix(currentState.GetTransform().Clone()));
		item.SetText(text);
		item.SetFont(((FontCache)FontCacheProvider.GetInstance()).GetFont(font.Name, EMF_FontConverter(font), font.Style));

		// Any brush other than a SolidBrush is drawn in black.
		if (brush is SolidBrush)
			item.SetColor(ColorHelper.FromColor(((SolidBrush)brush).Color));
		else
			item.SetColor(ColorHelper.FromColor(Color.Black));

		// Adding the font ascent moves y from the top of the text box to the baseline.
		item.SetLocation(new PointF(ConvertUnits(x), ConvertUnits(y + item.GetFont().GetAscent())));

		((GraphicsContainer)currentContainer).AddElement(item);
	}

	internal override float GetMatrix_X(float x1, float y2)
	{
		return x1;
	}

	internal override float GetMatrix_Y(float baseY)
	{
		// The vertical value is mapped with the horizontal DPI, not the vertical one.
		return MapY(baseY, GetDpiX());
	}

	private void DrawPath(Pen pen, Brush brush, GraphicsPath path)
	{
	}

	public override DrawingGroup GetCanvas()
	{
		if (measureContext != null)
			measureContext.Release();

		// With no existing transform, a pure 0.75 scale is set; otherwise the existing transform
		// is scaled.
		if (root.GetTransform() == null)
			root.SetTransform(new AffineMatrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		else
			root.GetTransform().Scale(0.75f, 0.75f);

		return root;
	}

	public override void Save()
	{
		// The page size is in points, converted from the pixel dimensions with the separate X and
		// Y DPI.
		float width = (float)FontHelper.PixelsToPoints(imageWidth, GetDpiX());
		float height = (float)FontHelper.PixelsToPoints(imageHeight, GetDpiY());
		DrawingPage page = new DrawingPage(new SizeF(width, height), 0);
		page.AddElement(root);
		GraphicsUnit unit = GraphicsUnit.Pixel;

		// Only the Emf format produces a metafile; every other format is rasterised to a bitmap of
		// the same pixel size.
		if (imageFormat.Equals(ImageFormat.Emf))
		{
			SaveAsMetafile(page, unit);
			return;
		}

		SaveAsImage(page, unit);
	}

	private void SaveAsImage(DrawingPage page, GraphicsUnit unit)
	{
		using (Bitmap bitmap = new Bitmap(imageWidth, imageHeight))
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.PageUnit = unit;
			GraphicsRenderer renderer = new GraphicsRenderer();
			renderer.Render(page, graphics);
			bitmap.Save(outputStream, imageFormat);
		}
	}

	private void SaveAsMetafile(DrawingPage page, GraphicsUnit unit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics metafileGraphics = null;

		try
		{
			// A 1x1 bitmap at the canvas resolution supplies the reference device context that the
			// metafile is created against.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(resolution, resolution);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			metafile = new Metafile(outputStream, hdc, new RectangleF(0f, 0f, imageWidth, imageHeight), MetafileFrameUnit.Pixel, MetafileExporter.MetafileType);
			metafileGraphics = Graphics.FromImage(metafile);
			metafileGraphics.PageUnit = unit;
			GraphicsRenderer renderer = new GraphicsRenderer();
			renderer.Render(page, metafileGraphics);
		}
		finally
		{
			// The null and zero checks let cleanup run after a failure at any step, and the HDC is
			// released before its Graphics is disposed.
			if (metafile != null)
				metafile.Dispose();

			if (metafileGraphics != null)
				metafileGraphics.Dispose();

			if (hdc != IntPtr.Zero)
				graphics.ReleaseHdc(hdc);

			if (graphics != null)
				graphics.Dispose();

			if (bitmap != null)
				bitmap.Dispose();
		}
	}
}
