/*
 * Turns drawing calls for paths, rectangles, images and text into a list of output elements
 * instead of painting pixels. Each draw call takes the current fill, outline and transform and
 * adds one new element to the shared element list. That list has its own transform, which scales
 * from the given pixel size to the converted page size. Fill and outline live in fields that each
 * draw method sets just before AddPath reads them. The text frame and paragraph tags, once set,
 * attach bullet or link positions built from the most recent bounds. Images may be rendered from
 * metafiles and are re-encoded as PNG when a transparent key color is given.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Entity;

internal class PageRenderer : ShapeRenderer3 {

	/// <summary>
	/// Passed as the second argument to MathUtil.ToPixels and as the dpi argument when brushes are
	/// built.
	/// </summary>
	private float pageHeight = 576.0f;
	private float width;
	private float height;
	private SizeF originalSize;
	/// <summary>
	/// Fill and outline are scratch fields that are overwritten on each draw call and keep their
	/// last value afterwards. AddPath only uses them when the matching has-flag is true, so an old
	/// brush is never attached by mistake.
	/// </summary>
	private BrushSource fill;
	private IBrushSource outline;
	private TransformMatrix transform;
	private ElementList elements = new ElementList();
	private TagCoordinator textFrame;
	private TagCoordinator paragraph;
	private bool preferBitmap;
	/// <summary>
	/// Bounds of the most recent shape or text run. CreateBullet reads them, so each draw method
	/// updates them before any bullet is built.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Static, so it is shared by every instance until DisposeBrushes empties it.
	/// </summary>
	private static SortedList brushCache;
	private AnimationEffect2 renderContext;

	// 构造函数
	internal PageRenderer(int pixelWidth, int pixelHeight, float width, float height, bool preferBitmap) :
		this(pixelWidth, pixelHeight, width, height, 576.0f, preferBitmap) {
	}

	// 构造函数
	internal PageRenderer(int pixelWidth, int pixelHeight, float width, float height, float pageHeight, bool preferBitmap)
		: base(null) {
		this.width = width;
		this.height = height;
		this.pageHeight = pageHeight;
		this.preferBitmap = preferBitmap;
		// Both pixel dimensions are converted with the page height as the reference. ApplyScale
		// then divides them by originalSize, which is why originalSize must be assigned before
		// that call. A zero pixel size gives a float infinity or NaN scale rather than an
		// exception.
		SizeF scaledSize = new SizeF((float)MathUtil.ToPixels((double)pixelWidth, (double)this.pageHeight), (float)MathUtil.ToPixels((double)pixelHeight, (double)this.pageHeight));
		originalSize = new SizeF((float)pixelWidth, (float)pixelHeight);
		transform = new TransformMatrix();
		bounds = new RectangleF(0.0f, 0.0f, 0.0f, 0.0f);
		ApplyScale(scaledSize);
	}

	static PageRenderer() {
		brushCache = new SortedList();
	}

	// 方法
	public override void DrawPath(GraphicsPath path, LineFormat2 lineFormat, ShapeFill shapeFill) {
		// An empty path returns early and leaves bounds, fill and outline unchanged.
		if (path.PointCount == 0) {
			return;
		}
		bool hasOutline = false;
		bool hasFill = false;
		bounds = path.GetBounds();
		FillMode fillMode = FillMode.Alternate;
		if (shapeFill != null && shapeFill.FillType() != FillType.NoFill) {
			fill = CreateBrush(shapeFill, pageHeight);
			hasFill = true;
		}
		if (lineFormat != null && lineFormat.HasLine()) {
			// With no shape fill and an arrowhead at either end, the stroke is widened into an
			// outline shape. That shape is filled with the line color and has no separate outline.
			// Winding fill keeps overlapping parts of the widened outline solid instead of
			// cancelling them out as alternate fill would.
			if (shapeFill == null && (lineFormat.EndType() != LineArrowType.None || lineFormat.BeginType() != LineArrowType.None)) {
				Pen pen = lineFormat.GetPen();
				path.Widen(pen);
				fill = new SolidBrushSource(ArgbColorValue.FromColor(lineFormat.Color()));
				hasFill = true;
				outline = null;
				fillMode = FillMode.Winding;
			} else {
				outline = lineFormat.GetStrokePen();
				hasOutline = true;
			}
		}

		PointF[] points = path.PathPoints;
		// The path type bytes combine a point type with flag bits such as CloseSubpath, so the
		// flags are tested with a mask.
		PathPointType[] types = new PathPointType[path.PathTypes.Length];
		for (int i = 0; i < path.PathTypes.Length; i++) {
			types[i] = (PathPointType)path.PathTypes[i];
		}

		ArrayList subpaths = new ArrayList();
		PathRecorder2 current = null;
		// Each Start point opens a new recorder. Points that come before the first Start are
		// skipped because current is still null. A point carrying the close flag marks its
		// recorder closed and is still added with its full type value.
		for (int i = 0; i < types.Length; i++) {
			if (types[i] == PathPointType.Start) {
				current = new PathRecorder2();
				subpaths.Add(current);
			}
			if (current == null) {
				continue;
			}
			if ((types[i] & PathPointType.CloseSubpath) == PathPointType.CloseSubpath) {
				current.Closed(true);
			}
			current.AddPoint(points[i], types[i]);
		}

		PathBuilder3 builder = new PathBuilder3();
		foreach (PathRecorder2 recorder in subpaths) {
			// All subpaths are added to one builder, so a single path call produces one element.
			PathBuilder.BuildPath(ref builder, recorder.GetPoints(), recorder.GetPathTypes(), recorder.Closed());
		}
		AddPath(builder, hasOutline, hasFill, fillMode);
	}

	// 方法
	public override void DrawRectangle(Rectangle rect, LineFormat2 lineFormat, ShapeFill shapeFill) {
		RectangleF rectF = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
		DrawRectangle(rectF, lineFormat, shapeFill);
	}

	// 方法
	public override void DrawRectangle(RectangleF rect, LineFormat2 lineFormat, ShapeFill shapeFill) {
		// Unlike DrawPath, there is no arrowhead handling here, and the rectangle always uses
		// alternate fill.
		bounds = rect;
		bool hasOutline = false;
		bool hasFill = false;
		if (shapeFill != null && shapeFill.FillType() != FillType.NoFill) {
			fill = CreateBrush(shapeFill, pageHeight);
			hasFill = true;
		}
		if (lineFormat != null && lineFormat.HasLine()) {
			outline = lineFormat.GetStrokePen();
			hasOutline = true;
		}
		PathBuilder3 builder = PathBuilder3.FromRectangle(rect);
		AddPath(builder, hasOutline, hasFill);
	}

	// 方法
	public override void ApplyBounds(Rectangle rect, LineFormat2 lineFormat, ShapeFill shapeFill) {
		RectangleF rectF = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
		ApplyBoundsCore(rectF, lineFormat, shapeFill);
	}

	// 方法
	public override void ApplyBoundsF(RectangleF rect, LineFormat2 lineFormat, ShapeFill shapeFill) {
		// Follows the same steps as DrawRectangle for a float rectangle: a fill if present, a
		// stroke pen if there is a line, then one rectangle path.
		bounds = rect;
		bool hasOutline = false;
		bool hasFill = false;
		if (shapeFill != null && shapeFill.FillType() != FillType.NoFill) {
			fill = CreateBrush(shapeFill, pageHeight);
			hasFill = true;
		}
		if (lineFormat != null && lineFormat.HasLine()) {
			outline = lineFormat.GetStrokePen();
			hasOutline = true;
		}
		PathBuilder3 builder = PathBuilder3.FromRectangle(rect);
		AddPath(builder, hasOutline, hasFill);
	}

	// 方法
	public override void DrawImage(PictureBase picture, RectangleF destination, RectangleF source, ImageAttributes attributes) {
		SizeF size = new SizeF(destination.Width, destination.Height);
		// Each image sits in its own group that holds a clone of the current transform. Later
		// transform changes therefore do not move images that were already added.
		ElementList group = new ElementList();
		byte[] data = GetImageData(picture, size);
		// With no attributes the crop box is all zero.
		BoundingBox crop = (attributes == null) ? new BoundingBox(0.0, 0.0, 0.0, 0.0) : attributes.GetCropBounds();
		ImageElement image = new ImageElement(destination.Location, destination.Size, data, crop);
		((IElementCollection)group).Add(image);
		group.SetTransform(GetTransform().Clone());
		((IElementCollection)elements).Add(group);
	}

	// 方法
	public override void DrawImage(BitmapImageData picture, RectangleF destination, RectangleF source, ImageAttributes attributes) {
		SizeF size = new SizeF(destination.Width, destination.Height);
		ElementList group = new ElementList();
		byte[] data = GetImageData(picture, size);
		BoundingBox crop = (attributes == null) ? new BoundingBox(0.0, 0.0, 0.0, 0.0) : attributes.GetCropBounds();
		ImageElement image = new ImageElement(destination.Location, destination.Size, data, crop);
		((IElementCollection)group).Add(image);
		group.SetTransform(GetTransform().Clone());
		((IElementCollection)elements).Add(group);
	}

	// 方法
	private void AddText(TextRun2 run, Color color, PointF location, string text) {
		TextElement element;
		using (TextMeasurer4 measurer = new TextMeasurer4()) {
			// This font is only used to measure the run. The measuring itself runs inside the
			// shared lock.
			Font font = new Font(run.FontName(), run.FontSize(), run.FontStyle());
			SizeF size;
			lock (LockProvider.SyncRoot()) {
				size = measurer.MeasureString(text, font);
			}
			ArgbColorValue foreground = new ArgbColorValue(color.ToArgb());
			ArgbColorValue background = ArgbColorValue.Empty;
			element = new TextElement(run, foreground, background, location, text, size, 0.0f);
		}
		element.SetTransform(GetTransform().Clone());
		element.SetLocation(location);
		if (textFrame != null) {
			PointF position = element.GetLocation();
			// When a text frame tag is set, bounds becomes the text box. Its top is the location's
			// Y minus the run's ascent, so the location is treated as the baseline. The bullet is
			// then built from those bounds.
			bounds = new RectangleF(new PointF(position.X, position.Y - element.GetTextRun().Ascent()), element.GetSize());
			element.SetBullet(CreateBullet(textFrame));
		}
		((IElementCollection)elements).Add(element);
	}

	// 方法
	public override void DrawString(string text, RectangleF layout, TextStyle2 style) {
		FontHolder fontInfo = style.GetFontInfo();
		Color foreColor = style.ForeColor();
		// Scale is a percentage, so 50 gives 0.5, and the baseline offset is multiplied by it.
		float scale = style.Scale() / 100.0f;
		PointF location = layout.Location;
		location.Y -= style.BaselineOffset() * scale;
		// Multiplying the size by 4/3 converts points to pixels at 96 DPI, so 12 pt becomes 16.
		TextRun2 run = ((ITextFactory)FontCatalog.Instance()).CreateTextRun(fontInfo.Name(), fontInfo.Size() * 4.0f / 3.0f, fontInfo.Style());

		if (style.HasShadow()) {
			PointF direction = GetShadowOffset();
			Color shadowColor;
			// Dark text, with brightness below 0.5, gets a white shadow; other text gets black at
			// alpha 70. The shadow is added first so the main text lies above it. The offset is
			// the direction times fontHeight/20, so a font height of 40 moves the shadow 2 units
			// per direction component.
			if (foreColor.GetBrightness() < 0.5) {
				shadowColor = Color.White;
			} else {
				shadowColor = Color.FromArgb(70, 0, 0, 0);
			}
			float fontHeight = fontInfo.GetFont().GetHeight(graphics);
			PointF shadowLocation = new PointF(location.X + direction.X * fontHeight / 20.0f, location.Y + direction.Y * fontHeight / 20.0f);
			AddText(run, shadowColor, shadowLocation, text);
			AddText(run, foreColor, location, text);
			return;
		}

		if (style.HasEmboss()) {
			PointF direction = GetShadowOffset();
			Color embossColor = style.EmbossColor();
			// The darker color scales each channel by 0.6 with rounding, so R 200 becomes 120. The
			// lighter color moves each channel 40% toward white: R 200 becomes 255 −
			// (int)(55·0.6+0.5) = 222. Light and dark copies are offset by fontHeight/60 in
			// opposite directions, and the plain text is added last so it sits on top.
			Color darker = Color.FromArgb((int)embossColor.A, (int)(embossColor.R * 0.6 + 0.5), (int)(embossColor.G * 0.6 + 0.5), (int)(embossColor.B * 0.6 + 0.5));
			Color lighter = Color.FromArgb((int)embossColor.A, 255 - (int)((255 - embossColor.R) * 0.6 + 0.5), 255 - (int)((255 - embossColor.G) * 0.6 + 0.5), 255 - (int)((255 - embossColor.B) * 0.6 + 0.5));
			float fontHeight = fontInfo.GetFont().GetHeight(graphics);
			PointF lightLocation = new PointF(location.X - direction.X * fontHeight / 60.0f, location.Y - direction.Y * fontHeight / 60.0f);
			PointF darkLocation = new PointF(location.X + direction.X * fontHeight / 60.0f, location.Y + direction.Y * fontHeight / 60.0f);
			AddText(run, lighter, lightLocation, text);
			AddText(run, darker, darkLocation, text);
			AddText(run, foreColor, location, text);
			return;
		}

		AddText(run, foreColor, location, text);
	}

	// 方法
	public override void SetTextFrame(TagCoordinator value) {
		textFrame = value;
	}

	// 方法
	public override void ClearCurrentHyperlink() {
		// Clears the text frame tag, so text drawn afterwards gets no bullet.
		textFrame = null;
	}

	// 方法
	public override void SetParagraph(TagCoordinator value) {
		paragraph = value;
	}

	// 方法
	public override void ClearHoverHyperlink() {
		// Clears the paragraph tag, so later paths get no bullet.
		paragraph = null;
	}

	// 方法
	protected override void OnTransformChanged() {
	}

	// 方法
	public override float GetWidth() {
		return width;
	}

	// 方法
	public override float GetTop() {
		return height;
	}

	// 方法
	public override int OriginalWidth() {
		return (int)originalSize.Width;
	}

	// 方法
	public override int Height() {
		return (int)originalSize.Height;
	}

	// 方法
	protected override TransformMatrix GetTransform() {
		return transform;
	}

	// 方法
	protected override void SetTransform(TransformMatrix value) {
		// Stores a clone so that later changes the caller makes to the matrix do not affect this
		// renderer.
		transform = value.Clone();
		OnTransformChanged();
	}

	// 方法
	internal ElementList GetElements() {
		return elements;
	}

	// 方法
	private void ApplyScale(SizeF size) {
		// The element list's scale is the converted size divided by the pixel size on each axis,
		// and it has no translation.
		float scaleX = size.Width / originalSize.Width;
		float scaleY = size.Height / originalSize.Height;
		elements.SetTransform(new TransformMatrix(scaleX, 0.0f, 0.0f, scaleY, 0.0f, 0.0f));
	}

	// 方法
	private void AddPath(PathBuilder3 builder, bool hasOutline, bool hasFill) {
		AddPath(builder, hasOutline, hasFill, FillMode.Alternate);
	}

	// 方法
	private void AddPath(PathBuilder3 builder, bool hasOutline, bool hasFill, FillMode fillMode) {
		// When there is neither outline nor fill, nothing is added, not even a bullet.
		if (!hasOutline && !hasFill) {
			return;
		}
		if (hasOutline) {
			builder.SetOutline(outline);
		} else {
			builder.SetOutline(null);
		}
		if (hasFill) {
			builder.SetFill(fill);
		} else {
			builder.SetFill(null);
		}
		// The paragraph bullet uses the bounds the calling draw method has just set.
		if (paragraph != null) {
			builder.SetBullet(CreateBullet(paragraph));
		}
		builder.SetFillMode(fillMode);
		builder.SetTransform(GetTransform().Clone());
		((IElementCollection)elements).Add(builder);
	}

	// 方法
	private BulletPosition CreateBullet(TagCoordinator tag) {
		BulletPosition bullet = null;
		// Navigation tags carry the owner kind. Link tags prefer the tag text. Failing that, a
		// stored id above zero is made zero-based, so 3 becomes 2. Any other case returns null,
		// and the element then gets a null bullet.
		switch (tag.GetOwnerItem()) {
			case BulletKind.Navigation:
				bullet = new BulletPosition(bounds, tag.GetOwnerKind());
				break;
			case BulletKind.Link:
				if (tag.BuildTagText() != null) {
					bullet = new BulletPosition(bounds, tag.BuildTagText());
				} else if (tag.ResolveStoredId() > 0) {
					bullet = new BulletPosition(bounds, tag.ResolveStoredId() - 1);
				}
				break;
		}
		return bullet;
	}

	// 方法
	private static byte[] ConvertMetafile(Metafile metafile, SizeF size) {
		// Renders at one eighth of the destination size, so 800×600 is rendered at 100×75.
		SizeF scaledSize = new SizeF(size.Width / 8.0f, size.Height / 8.0f);
		return ImageInfoReader.RenderMetafile(metafile, scaledSize, true);
	}

	// 方法
	private static BrushSource CreateBrush(ShapeFill shapeFill, float dpi) {
		BrushSource brush = null;
		if (shapeFill == null) {
			return brush;
		}
		switch (shapeFill.FillType()) {
			case FillType.Solid:
				brush = shapeFill.RenderSolid();
				break;
			case FillType.Gradient:
				brush = shapeFill.RenderGradient();
				break;
			case FillType.Texture:
			case FillType.Picture:
				brush = CreateImageBrush(shapeFill, dpi);
				break;
			case FillType.Pattern:
				brush = shapeFill.RenderAtDpi(dpi);
				break;
		}
		// Fill types not listed above leave the brush null, and null is returned.
		if (brush == null) {
			return brush;
		}
		// Only brushes that implement ISolidFill are turned into images. The fill bounds are
		// painted with the GDI brush into a 96-DPI bitmap, encoded as PNG and moved to the bounds'
		// top-left corner. Sizes are truncated to int, and a width or height under 1 makes the
		// Bitmap constructor throw ArgumentException.
		ISolidFill solidFill = brush as ISolidFill;
		if (solidFill == null) {
			return brush;
		}

		SizeF size = new SizeF(shapeFill.Bounds().Width, shapeFill.Bounds().Height);
		RectangleF area = new RectangleF(0.0f, 0.0f, size.Width, size.Height);
		Bitmap bitmap = new Bitmap((int)size.Width, (int)size.Height);
		bitmap.SetResolution(96.0f, 96.0f);
		Graphics canvas = Graphics.FromImage(bitmap);
		canvas.FillRectangle(shapeFill.CreateBrush(), area);
		EncodedImage image;
		using (MemoryStream stream = new MemoryStream()) {
			bitmap.Save(stream, ImageFormat.Png);
			image = new EncodedImage(stream.ToArray());
		}
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate(shapeFill.Bounds().Left, shapeFill.Bounds().Top);
		((ITransformable)image).SetTransform(matrix);
		canvas.Dispose();
		bitmap.Dispose();
		return image;
	}

	// 方法
	private static SizeF LimitSize(SizeF size) {
		// Caps the area at 2097152 while keeping the aspect ratio. For 2048×2048 the area is
		// 4194304, the factor is √2, and the result is about 1448×1448.
		float area = size.Width * size.Height;
		if (area > 2097152.0f) {
			float factor = (float)Math.Sqrt((double)(area / 2097152.0f));
			size.Width /= factor;
			size.Height /= factor;
		}
		return size;
	}

	// 方法
	internal static EncodedImage CreateImageBrush(ShapeFill shapeFill, float dpi) {
		EncodedImage image = null;
		switch (shapeFill.FillType()) {
			case FillType.Texture: {
				Image texture = shapeFill.GetImage();
				image = new EncodedImage(shapeFill.GetImageBytes());
				// Makes sure a matrix exists before it is changed in place below.
				if (TransformMatrix.AreEqual(((ITransformable)image).GetTransform(), null)) {
					((ITransformable)image).SetTransform(new TransformMatrix());
				}
				RectangleF tile = shapeFill.ComputePictureBounds(dpi);
				// Rotation above 0.1 is applied about the fill center through prepended translate,
				// rotate and translate back steps. The tile translation is prepended after that,
				// and the scale maps the texture's pixel size onto the tile. A 100-pixel texture
				// in a 200-wide tile gets an X scale of 2.
				if (Math.Abs(shapeFill.Rotation()) > 0.1) {
					((ITransformable)image).GetTransform().Translate(shapeFill.Center().X, shapeFill.Center().Y, MatrixOrder.Prepend);
					((ITransformable)image).GetTransform().Rotate(shapeFill.Rotation(), MatrixOrder.Prepend);
					((ITransformable)image).GetTransform().Translate(-shapeFill.Center().X, -shapeFill.Center().Y, MatrixOrder.Prepend);
				}
				((ITransformable)image).GetTransform().Translate(tile.X, tile.Y, MatrixOrder.Prepend);
				((ITransformable)image).GetTransform().Scale(tile.Width / texture.Width, tile.Height / texture.Height);
				break;
			}
			case FillType.Picture: {
				SizeF imageSize = shapeFill.GetImageSize();
				// Clamp wrapping stops the picture from repeating. It is scaled to fill the fill
				// bounds instead of a computed tile.
				image = new EncodedImage(shapeFill.GetImageBytes(), WrapMode.Clamp);
				if (TransformMatrix.AreEqual(((ITransformable)image).GetTransform(), null)) {
					((ITransformable)image).SetTransform(new TransformMatrix());
				}
				if (Math.Abs(shapeFill.Rotation()) > 0.1) {
					((ITransformable)image).GetTransform().Translate(shapeFill.Center().X, shapeFill.Center().Y, MatrixOrder.Prepend);
					((ITransformable)image).GetTransform().Rotate(shapeFill.Rotation(), MatrixOrder.Prepend);
					((ITransformable)image).GetTransform().Translate(-shapeFill.Center().X, -shapeFill.Center().Y, MatrixOrder.Prepend);
				}
				((ITransformable)image).GetTransform().Translate(shapeFill.Bounds().X, shapeFill.Bounds().Y, MatrixOrder.Prepend);
				((ITransformable)image).GetTransform().Scale(shapeFill.Bounds().Width / imageSize.Width, shapeFill.Bounds().Height / imageSize.Height, MatrixOrder.Prepend);
				break;
			}
		}
		return image;
	}

	// 方法
	private static byte[] MakeTransparent(byte[] data, Color transparentColor) {
		// Color.Empty means there is no key color, and the original bytes are returned unchanged.
		if (transparentColor == Color.Empty) {
			return data;
		}
		MemoryStream input = new MemoryStream(data);
		Bitmap bitmap = new Bitmap((Stream)input);
		bitmap.MakeTransparent(transparentColor);
		Guid format = bitmap.RawFormat.Guid;
		// JPEG, EXIF and in-memory bitmaps get an extra ReplaceColor pass with the key color. The
		// output is always PNG, so the transparency is kept.
		if (format.Equals(ImageFormat.Jpeg.Guid) || format.Equals(ImageFormat.Exif.Guid) || format.Equals(ImageFormat.MemoryBmp.Guid)) {
			TransformConverter.ReplaceColor(bitmap, transparentColor, 99);
		}
		MemoryStream output = new MemoryStream();
		bitmap.Save(output, ImageFormat.Png);
		output.Position = 0L;
		bitmap.Dispose();
		// The stream is rewound first so that the whole PNG is copied into the result array.
		byte[] result = new byte[output.Length];
		output.Read(result, 0, result.Length);
		output.SetLength(0L);
		return result;
	}

	// 方法
	private byte[] GetImageData(PictureBase picture, SizeF size) {
		byte[] data;
		// Metafiles are only rendered to a bitmap when preferBitmap is set; otherwise the raw
		// bytes pass through. The picture's FillColor is used as the transparent key.
		if ((picture.Format() == ImageFormat.Emf || picture.Format() == ImageFormat.Wmf) && preferBitmap) {
			data = ConvertMetafile(picture.Thumbnail() as Metafile, size);
		} else {
			data = picture.GetBytes();
		}
		return MakeTransparent(data, picture.FillColor());
	}

	// 方法
	private byte[] GetImageData(BitmapImageData picture, SizeF size) {
		byte[] data;
		// A metafile is loaded and converted only when the format name matches the stored constant
		// and preferBitmap is set. The key color is always empty, so no transparency is applied.
		if (picture.FormatName() == AnimationEffectCollection.b("", 9) && preferBitmap) {
			data = ConvertMetafile(picture.LoadImage() as Metafile, size);
		} else {
			data = picture.RawData();
		}
		return MakeTransparent(data, Color.Empty);
	}

	// 方法
	internal static void DisposeBrushes() {
		// Each cached value is cast to Brush and disposed, and then the cache is cleared for all
		// instances.
		foreach (DictionaryEntry entry in brushCache) {
			((Brush)entry.Value).Dispose();
		}
		brushCache.Clear();
	}

	// 方法
	internal AnimationEffect2 RenderContext() {
		return renderContext;
	}

	// 方法
	internal void SetRenderContext(AnimationEffect2 value) {
		renderContext = value;
	}
}
