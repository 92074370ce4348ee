/// <summary>
/// Renders a page of drawables either to an EMF metafile or to a bitmap, written to the stream ifl.
/// Text drawing builds a ContentStream carrying the font, colour and position, and adds it to the
/// container ifa. Image drawing and clipping do nothing, and filling a region throws.
/// GetRenderTarget scales the shared canvas iez by 0.75. ExportImage places iez on a PageCanvas and
/// picks the metafile or bitmap path from ifj.
/// </summary>
internal class EmfImageExporter : ImageExporterBase
{
	public EmfImageExporter(int width, int height, System.Drawing.Imaging.ImageFormat imageFormat, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, System.IO.Stream stream, ExportSettings settings)
		: base(width, height, imageFormat, setting, stream, settings)
	{
	}

	public override System.Drawing.Bitmap __n5feceb66ffc86f38d952786c()
	{
		return null;
	}

	public override void __n5feceb66ffc86f38d952786c(System.Drawing.Image image, System.Drawing.Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, System.Drawing.GraphicsUnit srcUnit)
	{
	}

	public override void __n5feceb66ffc86f38d952786c(System.Drawing.Brush brush, System.Drawing.Region region)
	{
		throw new System.NotSupportedException();
	}

	protected override void __n5feceb66ffc86f38d952786c(System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode combineMode)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, float width, float height, System.Drawing.StringFormat format)
	{
		if (brush == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		if (font == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		// Offsets are computed only for a format whose line alignment is not Near. Otherwise x and
		// y are used as passed, whatever the horizontal alignment.
		if (format != null && format.LineAlignment != System.Drawing.StringAlignment.Near)
		{
			System.Drawing.SizeF textSize = this.ift(text, font, new System.Drawing.SizeF(width, height));
			float layoutWidth = width;
			float layoutHeight = height;
			// An infinite width means an unbounded layout. Both layout sizes become zero, so any
			// centring offset comes out negative and is dropped below.
			if (float.IsPositiveInfinity(width))
			{
				layoutWidth = (layoutHeight = 0f);
			}
			bool isVertical = (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionVertical) != 0;
			// Vertical text is rejected with an exception instead of being laid out.
			if (isVertical)
			{
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
			float offsetX = 0f;
			float offsetY = 0f;
			if (format.LineAlignment == System.Drawing.StringAlignment.Center)
			{
				// For example, a layout height of 100 and a text height of 20 give offsetY = 40.
				offsetY = (layoutHeight - textSize.Height) / 2f;
			}
			else if (format.LineAlignment == System.Drawing.StringAlignment.Far)
			{
				offsetY = layoutHeight - textSize.Height;
			}
			if (format.Alignment == System.Drawing.StringAlignment.Center)
			{
				offsetX = (layoutWidth - textSize.Width) / 2f;
			}
			else if (format.Alignment == System.Drawing.StringAlignment.Far)
			{
				offsetX = layoutWidth - textSize.Width;
			}
			// Only positive offsets are applied. Text larger than its box therefore stays anchored
			// at the given x and y instead of shifting left or up.
			if (offsetX > 0f)
			{
				x = x + offsetX;
			}
			if (offsetY > 0f)
			{
				y = y + offsetY;
			}
		}
		DrawText(text, font, brush, x, y);
	}

	/// <summary>
	/// Point sizes are used as they are. Pixel and Display sizes are converted through
	/// UnitConverter using the value from __n19581e27de7ced00ff1ce50b. Any other unit throws. The
	/// result is then scaled by iev.
	/// </summary>
	private float GetFontSize(System.Drawing.Font font)
	{
		float result;
		if (font.Unit == System.Drawing.GraphicsUnit.Point)
		{
			result = font.Size;
		}
		else
		{
			if (font.Unit == System.Drawing.GraphicsUnit.Pixel || font.Unit == System.Drawing.GraphicsUnit.Display)
			{
				result = (float)UnitConverter.auvd((double)font.Size, (double)__n19581e27de7ced00ff1ce50b());
			}
			else
			{
				throw new System.NotSupportedException();
			}
		}
		return result * iev;
	}

	protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, System.Drawing.Image image)
	{
	}

	/// <summary>
	/// Builds one ContentStream from a cloned resource, the text, the factory font and a colour. It
	/// then places the stream and adds it to ifa.
	/// </summary>
	private void DrawText(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y)
	{
		ContentStream content = new ContentStream();
		content.__nd6d824abba4afde81129c71d(ImageExporterBase.ift(ResourceStore.kes().Clone()));
		content.__nd6d824abba4afde81129c71d(text);
		content.__nd6d824abba4afde81129c71d(((FontFactory)ServiceLocator.__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c(font.Name, this.GetFontSize(font), font.Style));
		// Gradient, texture and hatch brushes have no single colour, so they fall back to black.
		if (brush is System.Drawing.SolidBrush)
		{
			content.__nd6d824abba4afde81129c71d(ColorConverter.__ne7f6c011776e8db7cd330b54(((System.Drawing.SolidBrush)brush).Color));
		}
		else
		{
			content.__nd6d824abba4afde81129c71d(ColorConverter.__ne7f6c011776e8db7cd330b54(System.Drawing.Color.Black));
		}
		// The y coordinate adds a value read back from the content stream after the text and font
		// are set. Both coordinates then pass through ift.
		content.__nd6d824abba4afde81129c71d(new System.Drawing.PointF(this.ift(x), this.ift(y + content.__n9f1f9dce319c4700ef28ec8c().__n6f4b6612125fb3a0daecd279())));
		((Container)ifa).__n29db0c6782dbd5000559ef4d((Drawable)content);
	}

	/// <summary>
	/// The dpi argument is ignored and the value is returned unchanged.
	/// </summary>
	internal override float __n5feceb66ffc86f38d952786c(float value, float dpi)
	{
		return value;
	}

	internal override float __n5feceb66ffc86f38d952786c(float value)
	{
		return this.ift(value, __n19581e27de7ced00ff1ce50b());
	}

	/// <summary>
	/// Calls ifm if it exists, then applies a 0.75 scale on both axes to iez's matrix. A missing
	/// matrix is replaced, but an existing one is multiplied, so a second call yields 0.5625.
	/// </summary>
	public override Canvas GetRenderTarget()
	{
		if (ifm != null)
		{
			ifm.__n6b86b273ff34fce19d6b804e();
		}
		if (Matrix.__n19581e27de7ced00ff1ce50b(iez.__nd6d824abba4afde81129c71d(), (Matrix)null))
		{
			iez.__nd6d824abba4afde81129c71d(new Matrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else
		{
			iez.__nd6d824abba4afde81129c71d().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
		}
		return iez;
	}

	public override void ExportImage()
	{
		// The page is sized from ifh and ifi, which the bitmap path also uses as its pixel size.
		float pageWidth = (float)UnitConverter.auvd((double)ifh, (double)__n19581e27de7ced00ff1ce50b());
		float pageHeight = (float)UnitConverter.auvd((double)ifi, (double)__n4a44dc15364204a80fe80e90());
		PageCanvas page = new PageCanvas(new System.Drawing.SizeF(pageWidth, pageHeight), 0);
		((Container)page).__n29db0c6782dbd5000559ef4d((Drawable)iez);
		System.Drawing.GraphicsUnit pageUnit = System.Drawing.GraphicsUnit.Pixel;
		// Only the EMF format takes the metafile path. Every other ImageFormat is rendered into a
		// Bitmap and saved in that format.
		if (ifj.Equals(System.Drawing.Imaging.ImageFormat.Emf))
		{
			this.ExportMetafile(page, pageUnit);
			return;
		}
		this.ExportBitmap(page, pageUnit);
	}

	/// <summary>
	/// Renders into an ifh by ifi bitmap and saves it to ifl in format ifj. The finally block
	/// disposes the graphics and the bitmap even when rendering or saving throws.
	/// </summary>
	private void ExportBitmap(PageCanvas page, System.Drawing.GraphicsUnit pageUnit)
	{
		System.Drawing.Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		try
		{
			bitmap = new System.Drawing.Bitmap(ifh, ifi);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			graphics.PageUnit = pageUnit;
			Renderer renderer = new Renderer();
			renderer.__n9400f1b21cb527d7fa3d3eab((Drawable)page, graphics);
			bitmap.Save(ifl, ifj);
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

	private void ExportMetafile(PageCanvas page, System.Drawing.GraphicsUnit pageUnit)
	{
		System.Drawing.Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		System.IntPtr intPtr = System.IntPtr.Zero;
		System.Drawing.Imaging.Metafile metafile = null;
		System.Drawing.Graphics graphics2 = null;
		try
		{
			// The 1 by 1 bitmap only supplies a reference device context at resolution ifn. The
			// metafile records into ifl with an ifh by ifi pixel frame.
			bitmap = new System.Drawing.Bitmap(1, 1);
			bitmap.SetResolution(ifn, ifn);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			intPtr = graphics.GetHdc();
			metafile = new System.Drawing.Imaging.Metafile(ifl, intPtr, new System.Drawing.RectangleF(0f, 0f, (float)ifh, (float)ifi), System.Drawing.Imaging.MetafileFrameUnit.Pixel, MetafileFlags.aufy);
			graphics2 = System.Drawing.Graphics.FromImage(metafile);
			graphics2.PageUnit = pageUnit;
			Renderer renderer = new Renderer();
			renderer.__n9400f1b21cb527d7fa3d3eab((Drawable)page, graphics2);
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (graphics2 != null)
			{
				graphics2.Dispose();
			}
			// The device context must be released before the Graphics that lent it is disposed.
			// GDI+ rejects calls on a Graphics while its HDC is still held.
			if (intPtr != System.IntPtr.Zero)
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
