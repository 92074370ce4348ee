/// <summary>
/// Turns drawing calls into element records and renders them to the output stream as either an EMF
/// or a raster image in the format it was given. Text drawing is the main active path: it measures
/// the text, shifts the origin for line and horizontal alignment, then builds a RenderBuffer from a
/// transform clone, the text, a cached font, a colour and a position, and passes it to jom.
/// CreateGraphicsState applies a 0.75 scale to the state held in jol. ExportImage wraps jol in a
/// PageContainer sized from jot and jou, and an ElementRenderer draws it onto a bitmap or a
/// metafile.
/// </summary>
internal class GdiImageExporter : ImageExporterBase2 {
	public GdiImageExporter(int width, int height, System.Drawing.Imaging.ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, System.IO.Stream stream, ExportContext context) : base(width, height, format, setting, stream, context) {
	}
	public override System.Drawing.Bitmap __n5feceb66ffc86f38d952786c() {
		return null;
	}
	public override void __n5feceb66ffc86f38d952786c(System.Drawing.Image image, System.Drawing.Rectangle destination, int sourceX, int sourceY, int sourceWidth, int sourceHeight, System.Drawing.GraphicsUnit unit) {
	}
	/// <summary>
	/// Filling a region is not supported here, so callers get an exception rather than a silent
	/// no-op.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(System.Drawing.Brush brush, System.Drawing.Region region) {
		throw new System.NotSupportedException();
	}
	protected override void __n5feceb66ffc86f38d952786c(System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode mode) {
	}
	protected override void __n5feceb66ffc86f38d952786c(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, float width, float height, System.Drawing.StringFormat format) {
		if (brush == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		if (font == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		// Near line alignment, or no format at all, leaves x and y as given, so measuring is
		// skipped.
		if (format != null && format.LineAlignment != System.Drawing.StringAlignment.Near) {
			System.Drawing.SizeF size = this.jpf(text, font, new System.Drawing.SizeF(width, height));
			float layoutWidth = width, layoutHeight = height;
			// An infinite width means an unbounded layout box, so both sizes drop to 0; the
			// centred or far offsets then come out negative and are ignored below.
			if (float.IsPositiveInfinity(width)) {
				layoutWidth = layoutHeight = 0f;
			}
			if ((format.FormatFlags & System.Drawing.StringFormatFlags.DirectionVertical) != 0) {
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
			}
			float offsetX = 0f, offsetY = 0f;
			// Example: layoutHeight 100 and measured height 20 give offsetY 40 for Center and 80
			// for Far.
			if (format.LineAlignment == System.Drawing.StringAlignment.Center) {
				offsetY = (layoutHeight - size.Height) / 2f;
			} else if (format.LineAlignment == System.Drawing.StringAlignment.Far) {
				offsetY = layoutHeight - size.Height;
			}
			if (format.Alignment == System.Drawing.StringAlignment.Center) {
				offsetX = (layoutWidth - size.Width) / 2f;
			} else if (format.Alignment == System.Drawing.StringAlignment.Far) {
				offsetX = layoutWidth - size.Width;
			}
			// Only positive offsets are applied, so text larger than its box stays at the given
			// origin instead of moving up or left.
			if (offsetX > 0f) {
				x = x + offsetX;
			}
			if (offsetY > 0f) {
				y = y + offsetY;
			}
		}
		this.DrawTextAt(text, font, brush, x, y);
	}
	/// <summary>
	/// Point sizes pass through and Pixel or Display sizes are converted with UnitConverter.awhn;
	/// either result is then multiplied by joh. Any other font unit throws NotSupportedException.
	/// </summary>
	private float GetScaledFontSize(System.Drawing.Font font) {
		float size;
		if (font.Unit == System.Drawing.GraphicsUnit.Point) {
			size = font.Size;
		} else if (font.Unit == System.Drawing.GraphicsUnit.Pixel || font.Unit == System.Drawing.GraphicsUnit.Display) {
			size = (float) UnitConverter.awhn((double) font.Size, (double) __n19581e27de7ced00ff1ce50b());
		} else {
			throw new System.NotSupportedException();
		}
		return size * joh;
	}
	protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, System.Drawing.Image image) {
	}
	/// <summary>
	/// Non-solid brushes fall back to black because only a single colour is recorded.
	/// </summary>
	private void DrawTextAt(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y) {
		RenderBuffer element = new RenderBuffer();
		element.__n454f63ac30c8322997ef025e(ImageExporterBase2.jpf(joi.lot().Clone()));
		element.__n454f63ac30c8322997ef025e(text);
		element.__n454f63ac30c8322997ef025e(((FontCache) ServiceLocator.__n4b227777d4dd1fc61c6f884f()).__n5feceb66ffc86f38d952786c(font.Name, this.GetScaledFontSize(font), font.Style));
		if (brush is System.Drawing.SolidBrush) {
			element.__n454f63ac30c8322997ef025e(ColorSpec.__ne7f6c011776e8db7cd330b54(((System.Drawing.SolidBrush) brush).Color));
		}
		else {
			element.__n454f63ac30c8322997ef025e(ColorSpec.__ne7f6c011776e8db7cd330b54(System.Drawing.Color.Black));
		}
		// The y position adds a value read back from the element, so the font and other parts must
		// be set before this line.
		element.__n454f63ac30c8322997ef025e(new System.Drawing.PointF(this.jpf(x), this.jpf(y + element.__n89aa1e580023722db67646e8().__n785f3ec7eb32f30b90cd0fcf())));
		((ElementWriter) jom).__n5ef6fdf32513aa7cd11f72be(element);
	}
	/// <summary>
	/// The scale argument is ignored and the value is returned unchanged; the one-argument overload
	/// below is the one that converts.
	/// </summary>
	internal override float __n5feceb66ffc86f38d952786c(float value, float scale) {
		return value;
	}
	internal override float __n5feceb66ffc86f38d952786c(float value) {
		return this.jpf(value, this.__n19581e27de7ced00ff1ce50b());
	}
	/// <summary>
	/// If jol has no matrix, a fresh 0.75 scale matrix is installed; otherwise the same 0.75
	/// factors go to the existing matrix, so the state is returned after joy's method has run.
	/// </summary>
	public override GraphicsContext CreateGraphicsState() {
		if (joy != null) {
			joy.__n6b86b273ff34fce19d6b804e();
		}
		if (Matrix2D.__n19581e27de7ced00ff1ce50b(jol.__n454f63ac30c8322997ef025e(), null)) {
			jol.__n454f63ac30c8322997ef025e(new Matrix2D(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else {
			jol.__n454f63ac30c8322997ef025e().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
		}
		return jol;
	}
	/// <summary>
	/// The page size is converted from the pixel dimensions jot and jou; only an EMF target takes
	/// the metafile path, and every other format is rasterised.
	/// </summary>
	public override void ExportImage() {
		float pageWidth = (float) UnitConverter.awhn((double) jot, (double) __n19581e27de7ced00ff1ce50b());
		float pageHeight = (float) UnitConverter.awhn((double) jou, (double) __n4a44dc15364204a80fe80e90());
		PageContainer container = new PageContainer(new System.Drawing.SizeF(pageWidth, pageHeight), 0);
		((ElementWriter) container).__n5ef6fdf32513aa7cd11f72be(jol);
		System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;
		if (jov.Equals(System.Drawing.Imaging.ImageFormat.Emf)) {
			this.RenderToMetafile(container, unit);
		}
		else {
			this.RenderToBitmap(container, unit);
		}
	}
	private void RenderToBitmap(PageContainer container, System.Drawing.GraphicsUnit unit) {
		System.Drawing.Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		try {
			// The bitmap is jot by jou pixels and is saved to jox in format jov once rendering is
			// done; graphics is disposed before the bitmap it draws on.
			bitmap = new System.Drawing.Bitmap(jot, jou);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			graphics.PageUnit = unit;
			ElementRenderer renderer = new ElementRenderer();
			renderer.__n9400f1b21cb527d7fa3d3eab(container, graphics);
			bitmap.Save(jox, jov);
		} finally {
			if (graphics != null) {
				graphics.Dispose();
			}
			if (bitmap != null) {
				bitmap.Dispose();
			}
		}
	}
	private void RenderToMetafile(PageContainer container, System.Drawing.GraphicsUnit unit) {
		System.Drawing.Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		System.IntPtr hdc = System.IntPtr.Zero;
		System.Drawing.Imaging.Metafile metafile = null;
		System.Drawing.Graphics metafileGraphics = null;
		try {
			// The 1×1 bitmap exists only to supply a reference device context at resolution joz
			// for the metafile, which records into jox with a frame of jot by jou pixels.
			bitmap = new System.Drawing.Bitmap(1, 1);
			bitmap.SetResolution(joz, joz);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			metafile = new System.Drawing.Imaging.Metafile(jox, hdc, new System.Drawing.RectangleF(0f, 0f, (float) jot, (float) jou), System.Drawing.Imaging.MetafileFrameUnit.Pixel, MetafileWriter.avsi);
			metafileGraphics = System.Drawing.Graphics.FromImage(metafile);
			metafileGraphics.PageUnit = unit;
			ElementRenderer renderer = new ElementRenderer();
			renderer.__n9400f1b21cb527d7fa3d3eab(container, metafileGraphics);
		} finally {
			if (metafile != null) {
				metafile.Dispose();
			}
			if (metafileGraphics != null) {
				metafileGraphics.Dispose();
			}
			// The device context must be released before its Graphics is disposed, because GetHdc
			// and ReleaseHdc have to be paired on a live Graphics.
			if (hdc != System.IntPtr.Zero) {
				graphics.ReleaseHdc(hdc);
			}
			if (graphics != null) {
				graphics.Dispose();
			}
			if (bitmap != null) {
				bitmap.Dispose();
			}
		}
	}
}
