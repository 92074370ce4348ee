/*
 * Records drawing calls (images, metafiles and text) as spr䟎 containers and spr䟔 text elements,
 * and later renders them to an output stream as a raster image or a metafile. Each draw method
 * takes the current transform and clip, wraps the content and appends it to currentContainer.
 * RenderToStream, RenderWithOptions and RenderDefaultSize set a 0.75 x/y scale on the root
 * container (RenderToBitmap sets it itself), place it on a spr䟝 page sized in points, and pick
 * raster or metafile output by image format. GetBitmap and RenderToBitmap rewind the stream and
 * load a Bitmap from it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet;

internal partial class ImageStreamRenderer : GraphicsRenderTarget, IGraphicsCanvas
{
	/// <summary>
	/// All arguments go straight to the base class; this class adds no fields of its own.
	/// </summary>
	public ImageStreamRenderer(int width, int height, System.Drawing.Imaging.ImageFormat imageFormat, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting, Stream stream, IGraphicsHolder graphicsHolder) : base(width, height, imageFormat, converterSetting, stream, graphicsHolder)
	{
	}

	public override Bitmap GetBitmap()
	{
		// Reset runs before the stream is read. If there is no output stream, the result is null.
		this.Reset();
		if (this.outputStream != null)
		{
			this.outputStream.Seek(0L, SeekOrigin.Begin);
			return UtilityMethods.LoadBitmap(this.outputStream);
		}
		return null;
	}

	public override void DrawImage(System.Drawing.Image image, System.Drawing.RectangleF destRect, RectangleF srcRect, GraphicsUnit unit)
	{
		MemoryStream memoryStream = new MemoryStream();
		// MemoryBmp has no encoder, so in-memory bitmaps are saved as PNG; every other image keeps
		// its own raw format. The bytes are then wrapped in a spr䟚 the size of the image in
		// pixels.
		image.Save(memoryStream, image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp) ? System.Drawing.Imaging.ImageFormat.Png : image.RawFormat);
		spr䟚 metafile = spr䟚.ᜀ(new PointF(0f, 0f), new SizeF((float)image.Size.Width, (float)image.Size.Height), (Stream)memoryStream);
		this.DrawMetafile(metafile, destRect, srcRect, unit);
	}

	public override void DrawMetafile(spr䟚 metafile, System.Drawing.RectangleF destRect, RectangleF srcRect, GraphicsUnit unit)
	{
		spr䟞 clip = null;
		// The rectangle at -4194304 with size 8388608 is what GDI+ reports for an unbounded clip.
		// When the clip bounds equal it, no clip object is attached.
		if (!this.GetClipBounds().Equals(new RectangleF(-4194304f, -4194304f, 8388608f, 8388608f)))
		{
			clip = spr䟞.ᜂ(this.GetClipBounds());
		}
		this.DrawMetafileClipped(metafile, destRect, srcRect, unit, clip);
	}

	public override void DrawMetafileClipped(spr䟚 metafile, System.Drawing.RectangleF destRect, RectangleF srcRect, GraphicsUnit unit, spr䟞 clip)
	{
		spr䟎 container = new spr䟎();
		float scaleX = 1f;
		float scaleY = 1f;
		// The ratios map the source size onto the destination size. A 100-wide source drawn 200
		// wide gives scaleX 2. Only the source width and height are used here, not its X and Y.
		scaleX = destRect.Width / srcRect.Width;
		scaleY = destRect.Height / srcRect.Height;
		container.ᜀ(metafile);
		float[] elements = this.GetTransform().Elements;
		// The six elements of the current transform are copied, so the content follows whatever
		// transform is active at the time of the call.
		container.ᜀ(new spr䎮(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]));
		float x = destRect.X;
		float y = destRect.Y;
		// The destination origin is passed first and the two ratios second, both to the object
		// that ᜄ() returns.
		container.ᜄ().ᜁ(x, y);
		container.ᜄ().ᜀ(scaleX, scaleY);
		if (clip != null)
		{
			container.ᜀ(clip);
		}
		((spr䟑)this.currentContainer).ᜀ(container);
	}

	public override void FillRegion2(System.Drawing.Brush brush, System.Drawing.Region region)
	{
		// Region fills are not supported by this target.
		throw new NotSupportedException();
	}

	protected override void CombineClip(System.Drawing.Region region, CombineMode combineMode)
	{
		switch (combineMode)
		{
		// Replace sets a new clip region. The other modes change, in place, the region that
		// GetClipRegion returns. Complement keeps the part of the argument outside that region.
		// Unknown modes do nothing.
		case CombineMode.Replace:
			this.SetClipRegion(region);
			return;
		case CombineMode.Intersect:
			this.GetClipRegion().Intersect(region);
			return;
		case CombineMode.Union:
			this.GetClipRegion().Union(region);
			return;
		case CombineMode.Xor:
			this.GetClipRegion().Xor(region);
			return;
		case CombineMode.Exclude:
			this.GetClipRegion().Exclude(region);
			return;
		case CombineMode.Complement:
			this.GetClipRegion().Complement(region);
			return;
		default:
			return;
		}
	}

	protected override void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, float width, float height, StringFormat format)
	{
		// Plain DrawString has no text decoration, so it passes null.
		this.DrawStringStyled(text, font, null, brush, x, y, width, height, format);
	}

	protected override void DrawStringStyled(string text, System.Drawing.Font font, TextDecoration decoration, System.Drawing.Brush brush, float x, float y, float width, float height, StringFormat format)
	{
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		// A negative width or height, or null or empty text, draws nothing and raises no error.
		if (!(width < 0f) && height >= 0f && !string.IsNullOrEmpty(text))
		{
			// Converts the point size to a 96-dpi pixel size. A 12 pt font gives 12 * 96 / 72 =
			// 16.
			float emSize = font.SizeInPoints * 96f / 72f;
			Font drawFont = new Font(font.FontFamily, emSize, font.Style);
			// If a substitute family is found for characters the font cannot handle, it replaces
			// the family and keeps the size and style. The caller's font is still passed on for
			// measuring and name mapping.
			string familyName = ImageStreamRenderer.ResolveFontFamily(text, font, null);
			if (!string.IsNullOrEmpty(familyName))
			{
				drawFont = new Font(familyName, emSize, font.Style);
			}
			this.DrawTextCore(text, drawFont, decoration, brush, x, y, width, height, format, font);
		}
	}

	internal static string ResolveFontFamily(string text, System.Drawing.Font font, FontCache fontCache)
	{
		spr䎠 pdfFont = null;
		if (fontCache != null)
		{
			// Without a cache, the font is looked up through spr䢹.ᜄ(). "Microsoft Sans Serif" is
			// passed as the last argument in both cases.
			pdfFont = fontCache.GetStyledFont(font.FontFamily.Name, font.Size, font.Style, "Microsoft Sans Serif");
		}
		else
		{
			pdfFont = spr䢹.ᜄ().ᜀ(font.FontFamily.Name, font.Size, font.Style, "Microsoft Sans Serif");
		}
		pdfFont = ImageStreamRenderer.ResolveFontForText(text, pdfFont);
		return pdfFont.ᜀ().ᜄ();
	}

	internal static spr䎠 ResolveFontForText(string text, spr䎠 baseFont)
	{
		if (baseFont == null)
		{
			return null;
		}
		spr䎠 result = null;
		// Fallback chain: the base font, then Simsun, Arial Unicode MS, Cambria Math, and last the
		// family FontFactory finds for the characters. A candidate is kept only when its
		// ᜀ().ᜂ(text) test passes.
		if (!baseFont.ᜀ().ᜂ(text))
		{
			result = spr䢹.ᜄ().ᜀ("Simsun", baseFont.ᜍ(), baseFont.ᜄ(), "Microsoft Sans Serif");
			if (result == null || !result.ᜀ().ᜂ(text))
			{
				result = spr䢹.ᜄ().ᜀ("Arial Unicode MS", baseFont.ᜍ(), baseFont.ᜄ(), "Microsoft Sans Serif");
				if (result == null || !result.ᜀ().ᜂ(text))
				{
					result = spr䢹.ᜄ().ᜀ("Cambria Math", baseFont.ᜍ(), baseFont.ᜄ(), "Microsoft Sans Serif");
					if (result == null || !result.ᜀ().ᜂ(text))
					{
						if (!string.IsNullOrEmpty(text))
						{
							FontFace face = FontFactory.FindFontForChars(text.ToCharArray(), 0, baseFont.ᜅ(), false);
							if (face != null && FontFactory.SupportsText(face.FamilyName(), baseFont.ᜅ(), text))
							{
								result = spr䢹.ᜄ().ᜀ(face.FamilyName(), baseFont.ᜍ(), baseFont.ᜄ(), "Microsoft Sans Serif");
							}
						}
					}
				}
			}
		}
		// If no candidate passes, the base font is returned unchanged, so the result is non-null
		// whenever baseFont is non-null.
		if (result == null || !result.ᜀ().ᜂ(text))
		{
			result = baseFont;
		}
		return result;
	}

	internal static float GetFontSizeInPixels(System.Drawing.Font font, float dpi, int scale)
	{
		float size = 10f;
		// Point sizes are used as they are. Pixel and Display sizes are converted with the given
		// dpi. Any other unit throws. The result is multiplied by scale, so 12 pt at scale 2 gives
		// 24.
		if (font.Unit == GraphicsUnit.Point)
		{
			size = font.Size;
		}
		else
		{
			if (font.Unit != GraphicsUnit.Pixel && font.Unit != GraphicsUnit.Display)
			{
				throw new NotSupportedException();
			}
			size = (float)UnitConverter2.PixelsToPoints((double)font.Size, (double)dpi);
		}
		return size * (float)scale;
	}

	protected override void DrawImageRect(float x, float y, float width, float height, System.Drawing.Image image)
	{
		spr䟎 container = new spr䟎();
		MemoryStream memoryStream = new MemoryStream();
		// Unlike DrawImage, this path starts from a fresh spr䎮 and does not copy the current
		// graphics transform.
		System.Drawing.Imaging.ImageFormat rawFormat = image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp) ? System.Drawing.Imaging.ImageFormat.Png : image.RawFormat;
		image.Save(memoryStream, rawFormat);
		spr䟚 metafile = spr䟚.ᜀ(new PointF(0f, 0f), new SizeF((float)image.Size.Width, (float)image.Size.Height), memoryStream);
		container.ᜀ(metafile);
		float scaleX = 1f;
		float scaleY = 1f;
		// The scale is the requested size over the image's pixel size. A 100x50 image drawn at
		// 200x200 gives 2 and 4.
		scaleX = width / (float)image.Size.Width;
		scaleY = height / (float)image.Size.Height;
		container.ᜀ(new spr䎮());
		container.ᜄ().ᜁ(x, y);
		container.ᜄ().ᜀ(scaleX, scaleY);
		if (!this.GetClipBounds().Equals(new RectangleF(-4194304f, -4194304f, 8388608f, 8388608f)))
		{
			container.ᜀ(spr䟞.ᜂ(this.GetClipBounds()));
		}
		((spr䟑)this.currentContainer).ᜀ(container);
	}

	private void DrawTextCore(string text, System.Drawing.Font font, TextDecoration decoration, System.Drawing.Brush brush, float x, float y, float width, float height, StringFormat format, System.Drawing.Font originalFont)
	{
		spr䎠 pdfFont;
		// When the original font was mapped to another name and CellFormatter.FontNameMap has the
		// original name as a value, the original name is looked up instead. The size always comes
		// from the font that was passed in.
		if (originalFont != null && originalFont.Name != originalFont.OriginalFontName && CellFormatter.FontNameMap.ContainsValue(originalFont.OriginalFontName))
		{
			pdfFont = spr䢹.ᜄ().ᜀ(originalFont.OriginalFontName, ImageStreamRenderer.GetFontSizeInPixels(font, this.GetDpiX(), this.scaleFactor), font.Style);
		}
		else
		{
			pdfFont = spr䢹.ᜄ().ᜀ(font.Name, ImageStreamRenderer.GetFontSizeInPixels(font, this.GetDpiX(), this.scaleFactor), font.Style);
		}
		Color color;
		// Only solid brushes carry a color here. Gradient, texture and other brushes draw text in
		// black.
		if (brush is SolidBrush)
		{
			color = ((SolidBrush)brush).Color;
		}
		else
		{
			color = Color.Black;
		}
		int underline = font.Underline ? 1 : 0;
		SizeF textSize = pdfFont.ᜂ(text);
		// Wrapping starts only with a finite positive width, a format without NoWrap, and measured
		// text wider than the width by more than 1 unit.
		bool wrap = !float.IsPositiveInfinity(width) && format != null && (format.FormatFlags & StringFormatFlags.NoWrap) == 0 && width > 0f && textSize.Width > width + 1f;
		if (text.ToLower().Contains("\r\n") || text.ToLower().Contains("\n"))
		{
			wrap = true;
		}
		SizeF measuredSize = this.MeasureStringSize(text, originalFont, new SizeF(width, height));
		// Text measuring taller than twice ᜑ() is also wrapped, even when it is no wider than the
		// box.
		if (!wrap && measuredSize.Height > pdfFont.ᜑ() * 2f)
		{
			wrap = true;
		}
		if (format != null && (format.LineAlignment != StringAlignment.Near || format.Alignment != StringAlignment.Near))
		{
			float areaWidth = width;
			float areaHeight = height;
			// With unlimited width the area is taken as 0. Every offset then comes out zero or
			// negative and is ignored, so the text stays at x, y.
			if (float.IsPositiveInfinity(width))
			{
				areaWidth = 0f;
				areaHeight = 0f;
			}
			if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
			{
				// Vertical text direction throws here.
				throw new ArgumentNullException("DrawString in Vertical not supported.");
			}
			float offsetX = 0f;
			float offsetY = 0f;
			if (format.LineAlignment == StringAlignment.Center)
			{
				// Centering example: an area 20 high and text 14 high give offsetY 3. Negative
				// offsets are dropped, so text taller than its box keeps its top at y.
				offsetY = (areaHeight - measuredSize.Height) / 2f;
			}
			else if (format.LineAlignment == StringAlignment.Far)
			{
				offsetY = areaHeight - measuredSize.Height;
			}
			y = ((offsetY > 0f) ? (y + offsetY) : y);
			// Horizontal alignment is applied here only for single-line text. Wrapped lines are
			// aligned one by one later.
			if (!wrap)
			{
				if (format.Alignment == StringAlignment.Center)
				{
					offsetX = (areaWidth - measuredSize.Width) / 2f;
				}
				else if (format.Alignment == StringAlignment.Far)
				{
					offsetX = areaWidth - measuredSize.Width;
				}
				x = ((offsetX > 0f) ? (x + offsetX) : x);
			}
		}
		else if (format == null && float.IsPositiveInfinity(width) && float.IsInfinity(height))
		{
			// A draw with no format and no size limit is shifted 2 right and 1 up.
			x += 2f;
			y -= 1f;
		}
		spr䟞 clip = null;
		// Unbounded or NoClip text uses the current clip, if any. Otherwise the text is clipped to
		// its own layout rectangle.
		if (float.IsPositiveInfinity(width) || (format != null && (format.FormatFlags & StringFormatFlags.NoClip) != 0))
		{
			RectangleF clipBounds = this.GetClipBounds();
			if (!clipBounds.Equals(new RectangleF(-4194304f, -4194304f, 8388608f, 8388608f)))
			{
				clip = spr䟞.ᜂ(this.GetClipBounds());
			}
		}
		else
		{
			clip = spr䟞.ᜂ(new RectangleF(x, y, width, height));
		}
		if (wrap)
		{
			float lineWidth = 0f;
			float charWidth = 0f;
			float drawX = x;
			float drawY = y;
			// The height is padded by two text heights so the measured size can exceed the box.
			// Multi-line text is then truncated only when it overflows.
			SizeF wrappedSize = this.MeasureStringSize(text, originalFont, new SizeF(width, height + textSize.Height * 2f));
			if (format != null && format.Trimming == StringTrimming.EllipsisCharacter && ((!text.ToLower().Contains("\r\n") && !text.ToLower().Contains("\n")) || wrappedSize.Height > height))
			{
				string visibleText = string.Empty;
				// The width starts with the width of "..", so the visible prefix always leaves
				// room for it. Example: width 50, ".." 6, characters 10 each. After four
				// characters the total is 46, the fifth makes 56, and "abcd.." is drawn.
				lineWidth = pdfFont.ᜁ("..");
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					charWidth = pdfFont.ᜁ((int)c);
					lineWidth += charWidth;
					if (lineWidth > width)
					{
						if (format.Alignment == StringAlignment.Center)
						{
							drawX += (width - (lineWidth - charWidth)) / 2f;
						}
						else if (format.Alignment == StringAlignment.Far)
						{
							drawX += width - (lineWidth - charWidth);
						}
						PointF position = new PointF(this.ConvertX(drawX), this.ConvertX(drawY + pdfFont.ᜎ()));
						this.AddTextElement(position, pdfFont, color, decoration, visibleText + "..", clip, underline);
						break;
					}
					visibleText += c.ToString();
					// If the whole text fits, it is drawn without "..". Its alignment still counts
					// the reserved ".." width.
					if (i == text.Length - 1)
					{
						if (format.Alignment == StringAlignment.Center)
						{
							drawX += (width - lineWidth) / 2f;
						}
						else if (format.Alignment == StringAlignment.Far)
						{
							drawX += width - lineWidth;
						}
						PointF position = new PointF(this.ConvertX(drawX), this.ConvertX(drawY + pdfFont.ᜎ()));
						this.AddTextElement(position, pdfFont, color, decoration, visibleText, clip, underline);
					}
				}
			}
			else
			{
				// Otherwise the text is split over several lines and drawn one line per call.
				this.DrawWrappedLines(text, pdfFont, x, y, width, height, format, clip, underline, color, decoration);
			}
		}
		else
		{
			// The baseline is y plus ᜎ() of the font. ConvertX returns its input unchanged, so it
			// also serves for y.
			PointF position = new PointF(this.ConvertX(x), this.ConvertX(y + pdfFont.ᜎ()));
			this.AddTextElement(position, pdfFont, color, decoration, text, clip, underline);
		}
	}

	private void DrawWrappedLines(string text, spr䎠 pdfFont, float x, float y, float width, float height, System.Drawing.StringFormat format, spr䟞 clip, int underline, System.Drawing.Color color, TextDecoration decoration)
	{
		float charWidth = 0f;
		float lineWidth = 0f;
		int lastSpace = 0;
		string line = string.Empty;
		string rest = string.Empty;
		float drawX = x;
		float drawY = y;
		int index = 0;
		bool isLineBreak = false;
		bool lineFound = false;
		for (; index < text.Length; index++)
		{
			char c = text[index];
			if (c == ' ')
			{
				lastSpace = index;
			}
			charWidth = pdfFont.ᜁ((int)c);
			isLineBreak = false;
			// A break at index 0 is skipped. After a "\r\n" split the rest begins with '\n', and
			// this keeps it from ending an empty line.
			if (char.ToLower(c) == '\r' || char.ToLower(c) == '\n')
			{
				if (index == 0)
				{
					continue;
				}
				isLineBreak = true;
			}
			lineWidth += charWidth;
			if (lineWidth > width || isLineBreak || index == text.Length - 1)
			{
				lineFound = true;
				break;
			}
		}
		if (!lineFound)
		{
			return;
		}
		// Split choice, in order: the whole text if it fits; up to a line break, which is dropped;
		// up to the last space seen, which is dropped; one character if even the first is too
		// wide; else up to the overflowing character, which starts the next line.
		if (index == text.Length - 1 && lineWidth <= width)
		{
			line = text;
		}
		else if (isLineBreak)
		{
			line = text.Substring(0, index);
			rest = text.Substring(index + 1);
		}
		else if (lastSpace > 0)
		{
			line = text.Substring(0, lastSpace);
			if (lastSpace + 1 <= text.Length - 1)
			{
				rest = text.Substring(lastSpace + 1);
			}
		}
		else if (index == 0)
		{
			line = text.Substring(0, 1);
			rest = text.Substring(1);
		}
		else
		{
			line = text.Substring(0, index);
			rest = text.Substring(index);
		}
		// Stray CR or LF characters are removed before measuring, so they do not add to the width
		// used for alignment.
		line = line.Replace("\r", "").Replace("\n", "");
		charWidth = pdfFont.ᜁ(line);
		if (format != null)
		{
			if (format.Alignment == StringAlignment.Center)
			{
				drawX += (width - charWidth) / 2f;
			}
			else if (format.Alignment == StringAlignment.Far)
			{
				drawX += width - charWidth;
			}
		}
		PointF position = new PointF(this.ConvertX(drawX), this.ConvertX(drawY + pdfFont.ᜎ()));
		this.AddTextElement(position, pdfFont, color, decoration, line, clip, underline);
		drawX = x;
		// Each following line moves down by ᜑ(). Recursion ends when the rest is empty or only
		// whitespace, and it does not check the box height.
		drawY += pdfFont.ᜑ();
		if (!string.IsNullOrEmpty(rest.Trim()))
		{
			this.DrawWrappedLines(rest, pdfFont, drawX, drawY, width, height, format, clip, underline, color, decoration);
		}
	}

	internal ArrayList SplitTextWords(string text)
	{
		ArrayList arrayList = new ArrayList();
		// Every character belongs to either a non-space run or a whitespace run, so the pieces
		// join back into the input. "ab  c" gives "ab", "  ", "c", and empty text gives an empty
		// list.
		Regex regex = new Regex("(\\S+|\\s+)");
		int length = text.Length;
		int position = 0;
		while (position < length)
		{
			Match match = regex.Match(text, position);
			if (!match.Success)
			{
				break;
			}
			arrayList.Add(match.Value);
			position += match.Length;
		}
		return arrayList;
	}

	private void AddTextElement(PointF position, spr䎠 pdfFont, System.Drawing.Color color, TextDecoration decoration, string text, spr䟞 clip, int underline)
	{
		spr䟔 element = new spr䟔(pdfFont, color, position, text);
		if (decoration != null)
		{
			element.ᜀ(new spr䎰(decoration.GetColor(), decoration.GetLineStyle()));
		}
		// The element gets the same ᜂ(text) size used for wrapping, the underline flag, a clone of
		// the current graphics matrix and the clip. Later changes to the graphics state therefore
		// do not affect it.
		element.ᜀ(pdfFont.ᜂ(text));
		element.ᜌ = underline;
		element.ᜀ(GraphicsRenderTarget.ConvertMatrix(this.graphicsState.GetMatrix().Clone()));
		element.ᜀ(clip);
		((spr䟑)this.currentContainer).ᜀ(element);
	}

	internal override float ConvertHorizontal(float value, float dpi)
	{
		// No unit conversion is done: the dpi is ignored and values pass through unchanged.
		return value;
	}

	internal override float ConvertX(float value)
	{
		return this.ConvertHorizontal(value, this.GetDpiX());
	}

	public override spr䟎 ApplyDefaultTransform()
	{
		if (this.graphicsHolder != null)
		{
			// Any held graphics object is released before the root container is prepared for
			// output.
			this.graphicsHolder.Release();
		}
		// With no matrix on the root container, a plain 0.75 scale is set. Otherwise only elements
		// 0 and 3 become 0.75 and the other four are kept.
		if (spr䎮.ᜁ(this.rootContainer.ᜄ(), null))
		{
			this.rootContainer.ᜀ(new spr䎮(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else
		{
			float[] array = this.rootContainer.ᜄ().ᜐ();
			array[0] = 0.75f;
			array[3] = 0.75f;
			this.rootContainer.ᜀ(new spr䎮(array[0], array[1], array[2], array[3], array[4], array[5]));
		}
		return this.rootContainer;
	}

	public override void RenderToStream()
	{
		this.RenderWithOptions(false);
	}

	public void RenderWithOptions(bool applyQuality)
	{
		this.ApplyDefaultTransform();
		// The page size is converted from pixels at a fixed 96 dpi, whatever GetDpiX and GetDpiY
		// return.
		float width = (float)UnitConverter2.PixelsToPoints((double)this.pixelWidth, 96.0);
		float height = (float)UnitConverter2.PixelsToPoints((double)this.pixelHeight, 96.0);
		spr䟝 page = new spr䟝(new SizeF(width, height), 0);
		page.ᜀ(this.rootContainer);
		GraphicsUnit unit = GraphicsUnit.Pixel;
		if (this.outputStream == null)
		{
			this.outputStream = new MemoryStream();
		}
		// EMF output, and WMF when UtilityMethods.CanRasterizeWmf() is false, go to metafile
		// rendering. Every other format, including rasterizable WMF, is drawn into a bitmap.
		if (!this.imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf) && (!this.imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf) || UtilityMethods.CanRasterizeWmf()))
		{
			this.RenderRaster(page, unit, applyQuality);
		}
		else
		{
			this.RenderMetafile(page, unit);
		}
		// The stream is rewound so callers such as GetBitmap read from the start.
		this.outputStream.Seek(0L, SeekOrigin.Begin);
	}

	public System.Drawing.Bitmap RenderToBitmap(spr䟎 container)
	{
		// Replaces the recorded root container with the one given and sets the same 0.75 scale as
		// ApplyDefaultTransform. It does not release the graphics holder.
		this.rootContainer = container;
		if (spr䎮.ᜁ(this.rootContainer.ᜄ(), null))
		{
			this.rootContainer.ᜀ(new spr䎮(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else
		{
			float[] array = this.rootContainer.ᜄ().ᜐ();
			array[0] = 0.75f;
			array[3] = 0.75f;
			this.rootContainer.ᜀ(new spr䎮(array[0], array[1], array[2], array[3], array[4], array[5]));
		}
		this.RenderDefaultSize();
		if (this.outputStream != null)
		{
			this.outputStream.Seek(0L, SeekOrigin.Begin);
			return UtilityMethods.LoadBitmap(this.outputStream);
		}
		return null;
	}

	public void RenderDefaultSize()
	{
		// Unlike RenderWithOptions, the page size uses the renderer's own dpi. It also never
		// applies extra quality settings.
		float width = (float)UnitConverter2.PixelsToPoints((double)this.pixelWidth, (double)this.GetDpiX());
		float height = (float)UnitConverter2.PixelsToPoints((double)this.pixelHeight, (double)this.GetDpiY());
		spr䟝 page = new spr䟝(new SizeF(width, height), 0);
		page.ᜀ(this.rootContainer);
		GraphicsUnit unit = GraphicsUnit.Pixel;
		if (this.outputStream == null)
		{
			this.outputStream = new MemoryStream();
		}
		if (!this.imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf) && (!this.imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf) || UtilityMethods.CanRasterizeWmf()))
		{
			this.RenderRaster(page, unit, false);
		}
		else
		{
			this.RenderMetafile(page, unit);
		}
		this.outputStream.Seek(0L, SeekOrigin.Begin);
	}

	private void RenderRaster(spr䟝 page, GraphicsUnit unit, bool applyQuality)
	{
		Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		try
		{
			// The bitmap is enlarged by dpi / 96, so 800 px at 144 dpi becomes 1200 px.
			// ScaleTransform then lets content laid out at 96 dpi fill it.
			bitmap = UtilityMethods.CreateBitmap((int)((float)this.pixelWidth * this.GetDpiX() / 96f), (int)((float)this.pixelHeight * this.GetDpiY() / 96f), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			graphics.ScaleTransform(this.GetDpiX() / 96f, this.GetDpiY() / 96f);
			UtilityMethods.SetPageUnit(graphics, unit);
			spr䢋 renderer = new spr䢋();
			renderer.ᜈ = true;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			renderer.ᜀ(page, graphics);
			if (applyQuality)
			{
				GraphicsQuality.Apply(graphics);
			}
			// Only a WMF request reaches the metafile check, and its bitmap is written as PNG. EMF
			// never reaches this method from the two callers.
			if (!this.imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf) && !this.imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf))
			{
				bitmap.Save(this.outputStream, this.imageFormat);
			}
			else
			{
				bitmap.Save(this.outputStream, System.Drawing.Imaging.ImageFormat.Png);
			}
		}
		finally
		{
			// The Graphics and the Bitmap are disposed even when rendering or saving throws.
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
