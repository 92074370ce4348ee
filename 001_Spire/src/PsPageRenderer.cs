/*
 * Turns drawing calls for slide content into a tree of vector records (path geometries, text runs,
 * pictures and jump actions) gathered in one root DrawingGroup, which GetDrawingGroup hands back
 * to the caller. Each draw call first records the shapes's bounds in controlBounds and sets the
 * shared m_fill and m_stroke fields, then AddPath or AddTextRun builds the record, stamps it with
 * the current transform and appends it to the root group. Hyperlinks work as state: SetHyperlink
 * and SetSecondaryHyperlink must be called before the draw calls they should affect, and stay
 * active until cleared. Images can be resized for PDF output and recoloured for transparency
 * before they are stored as PictureData.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Text;

using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Converter.Entity;
using Spire.Presentation.Collections;


internal class PsPageRenderer : Canvas
{
	#region Constants
	/// <summary>
	/// Cap on width times height used by LimitSize: 1024 * 1024 * 2 = 2,097,152.
	/// </summary>
	const int maxEMFCoordinates = 1024 * 1024 * 2;
	#endregion

	
	#region Fields
	readonly private float cropValueX;
	readonly private float cropValueY;
	/// <summary>
	/// Page size in the width and height units passed to the constructor; PixelWidth and
	/// PixelHeight truncate it.
	/// </summary>
	private SizeF m_size;

	/// <summary>
	/// Fill and stroke set by the draw methods just before AddPath reads them, so they are only
	/// meaningful for the call that set them.
	/// </summary>
	private FillShade m_fill;
	private LineStyle m_stroke;

	/// <summary>
	/// Transform handed out by Transform(); records take Transform().Clone() when they are created.
	/// </summary>
	private ClipState m_transform;
	private DrawingGroup m_metafile;

	/// <summary>
	/// Link applied to text runs (SetHyperlink); clickOverCanvas, set by SetSecondaryHyperlink, is
	/// applied to path geometry in AddPath.
	/// </summary>
	private ClickHyperlink mouseOverCanvas;
	private ClickHyperlink clickOverCanvas;

	private readonly bool m_forPdf;
	/// <summary>
	/// Bounds of the most recent shape or linked text run; CreateJumpAction uses it as the
	/// clickable area, so it must be set before a link record is built.
	/// </summary>
	private RectangleF controlBounds;
	#endregion
	

	
	#region Methods

	internal PsPageRenderer(int width, int height, float cropValueX, float cropValueY, bool forPdf)
		: base(null)
	{
		this.m_metafile = new DrawingGroup();

		this.cropValueX = cropValueX;
		this.cropValueY = cropValueY;

		this.m_forPdf = forPdf;

		// Width and height divided by 72 give the page size in inches, and ApplyResolution divides
		// this by m_size, so the root scale is 1/72 on each axis (e.g. 720 / 72 = 10 inches, 10 /
		// 720 = 1/72).
		SizeF inches = new SizeF((float)MathHelper.Divide(width, 72d), (float)MathHelper.Divide(height, 72d));
		this.m_size = new SizeF(width, height);

		this.m_transform = new ClipState();
		this.controlBounds = new RectangleF();

		ApplyResolution(inches);
	}


	public override void DrawPath(GraphicsPath path, LineFormat2 line, FillBrush rule)
	{
		bool hasStroke = false;
		bool hasFill = false;

		this.controlBounds = path.GetBounds();


		FillMode fillMode = FillMode.Alternate;
		if (rule != null)
		{
			// Fill type 0 counts as no fill, so the shape keeps hasFill false.
			if ((int)rule.GetFillType() != 0)
			{
				if (rule.GetFillType() == FillType.Picture)
				{
					PictureFillFormat fill = null;
					// Uses the first PictureFillFormat among the rule's fill formats; without one,
					// the picture rule falls back to an ordinary fill shade.
					for (int index = 0; index < rule.GetFillFormats().Length; index++)
					{
						PictureFillFormat candidate = rule.GetFillFormats()[index] as PictureFillFormat;
						if (candidate != null)
						{
							fill = candidate;
							break;
						}
					}

					if (fill == null)
					{
						m_fill = rule.CreateFillShade();
						hasFill = true;
					}
					else
					{
						#region crop picture
						// Crop values are percentages: CropLeft 10 becomes 0.1.
						double cropLeft = fill.CropLeft / 100f;
						double cropRight = fill.CropRight / 100f;
						double cropTop = fill.CropTop / 100f;
						double cropBottom = fill.CropBottom / 100f;
						Image image = rule.GetImage();

						// Example: a 200-pixel-wide image with left crop 0.1 and right crop 0.2
						// gives x = 20, width = 200 * 0.7 = 140 and sourceX = 20.
						if (cropLeft > 0 || cropRight > 0 || cropTop > 0 || cropBottom > 0)
						{
							float x = (float)(image.Size.Width * cropLeft);
							float y = (float)(image.Size.Height * cropTop);
							float width = (float)(image.Size.Width * (1d - cropLeft - cropRight));
							float height = (float)(image.Size.Height * (1d - cropTop - cropBottom));
							int sourceX = 0;
							int sourceY = 0;
							if (cropLeft > 0)
							{
								sourceX = Convert.ToInt32(image.Size.Width * cropLeft);
							}
							if (cropTop > 0)
							{
								sourceY = Convert.ToInt32(image.Size.Height * cropTop);
							}

							// The translation by -x, -y moves the destination back to the bitmap
							// origin; the destination is half a pixel wider on every side, so the
							// copied region overlaps the bitmap edges.
							RectangleF destRect = new RectangleF(x - 0.5f, y - 0.5f, width + 1f, height + 1f);
							Bitmap cropped = new Bitmap((int)width, (int)height);
							Graphics graphics = Graphics.FromImage(cropped);
							graphics.TranslateTransform(-x, -y);
							graphics.DrawImage(image, destRect,
								new RectangleF(sourceX, sourceY, (int)(width + 1f), (int)(height + 1f)),
								GraphicsUnit.Pixel);
							image = cropped;
						}
						#endregion

						// The picture goes straight into the root group at the rule's bounds, with
						// no transform of its own, and hasFill stays false, so the path below is
						// added only if it has a stroke.
						MemoryStream stream = new MemoryStream();
						image.Save(stream, ImageFormat.Png);
						RectangleF bounds = rule.GetBounds();
						PictureData picture = PictureData.FromStream(bounds.Location, bounds.Size, stream);
						DrawingGroup group = new DrawingGroup();
						group.Add(picture);
						this.GetDrawingGroup().Add(group);
					}
				}
				else
				{
					m_fill = rule.CreateFillShade();
					hasFill = true;
				}
			}
		}

		if (line != null)
		{
			if (line.Visible())
			{
				// A line end type other than 0 at either end turns the line into an outline: the
				// pen widens the path, and the stroke is not drawn.
				if ((int)line.EndType() != 0 || (int)line.BeginType() != 0)
				{
					Pen img = line.CreatePen();
					path.Widen(img);

					// With no fill rule, the widened outline is filled with the line colour using
					// winding fill; with a rule, the widened outline gets the rule's fill as set
					// above.
					if (rule == null)
					{
						m_fill = new ImageBrush(BrushFactory2.CreateSolid(line.FillColor()));
						hasFill = true;
						m_stroke = null;
						fillMode = FillMode.Winding;
					}
				}
				else
				{
					m_stroke = line.CreateStroke();
					hasStroke = true;
				}
			}
		}


		PointF[] points = path.PathPoints;
		PathPointType[] pathTypes = new PathPointType[path.PathTypes.Length];

		for (int k = 0; k < path.PathTypes.Length; k++)
		{
			pathTypes[k] = (PathPointType)path.PathTypes[k];
		}

		ArrayList paths = new ArrayList();
		PathItem figure = null;
		// Splits the flat point list into figures at each Start point; points before the first
		// Start are skipped, and a CloseSubpath flag on any point marks its figure closed.
		for (int i = 0; i < pathTypes.Length; i++)
		{
			if (pathTypes[i] == PathPointType.Start)
			{
				figure = new PathItem();
				paths.Add(figure);
			}

			if (figure == null)
			{
				continue;
			}

			if ((pathTypes[i] & PathPointType.CloseSubpath) == PathPointType.CloseSubpath)
			{
				figure.SetClosed(true);
			}

			figure.AddPoint(points[i], pathTypes[i]);
		}

		PathGeometry geometry = new PathGeometry();
		foreach (PathItem item in paths)
		{
			PathBuilder.AddFigure(ref geometry, item.GetPoints(), item.GetTypes(), item.IsClosed());
		}

		this.AddPath(geometry, hasStroke, hasFill, fillMode);
	}


	public override void DrawRectangle(Rectangle rectangle, LineFormat2 line, FillBrush rule)
	{
		RectangleF rf = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		this.FillRectangle(rf, line, rule);
	}

	public override void FillRectangle(RectangleF rectangle, LineFormat2 line, FillBrush rule)
	{
		// Sets controlBounds, then the fill, then the stroke, so a link added by AddPath uses this
		// rectangle.
		controlBounds = rectangle;
		bool hasStroke = false;
		bool hasFill = false;
		if (rule != null)
		{
			if ((int)rule.GetFillType() != 0)
			{
				m_fill = rule.CreateFillShade();
				hasFill = true;
			}
		}

		if (line != null)
		{
			if (line.Visible())
			{
				m_stroke = line.CreateStroke();
				hasStroke = true;
			}
		}

		PathGeometry path = PathGeometry.FromRectangle(rectangle);
		this.AddPath(path, hasStroke, hasFill);
	}


	public override void StrokeRectangle(Rectangle rectangle, LineFormat2 line, FillBrush rule)
	{
		RectangleF rf = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		StrokeRectangleF(rf, line, rule);
    }

	public override void StrokeRectangleF(RectangleF rectangle, LineFormat2 line, FillBrush rule)
	{
		// Same steps as FillRectangle: a visible line gives a stroke and a fill type other than 0
		// gives a fill.
		controlBounds = rectangle;
		bool hasStroke = false;
		bool hasFill = false;
		if (rule != null)
		{
			if ((int)rule.GetFillType() != 0)
			{
				m_fill = rule.CreateFillShade();
				hasFill = true;
			}
		}

		if (line != null)
		{
			if (line.Visible())
			{
				m_stroke = line.CreateStroke();
				hasStroke = true;
			}
		}

		PathGeometry path = PathGeometry.FromRectangle(rectangle);
		this.AddPath(path, hasStroke, hasFill);
	}

    public override void DrawImageSource(ImageSource imageInfo, RectangleF destRect, RectangleF cropRect, ImageEffect gamma)
	{
		SizeF size = new SizeF(destRect.Width, destRect.Height);
		DrawingGroup group = new DrawingGroup();
		byte[] imageData = this.GetImageBytes(imageInfo, size);
		
		// Crop margins come from the effect; without one all four margins are zero.
		CropMargins paramCrop;
		if (gamma != null)
		{
			paramCrop = gamma.Margins();
		}
		else
		{
			paramCrop = new CropMargins(0, 0, 0, 0);
		}

		PictureData record = new PictureData(destRect.Location, destRect.Size, imageData, paramCrop);
		group.Add(record);
		// The group keeps the transform current at this call, while the picture keeps the
		// untransformed destination rectangle.
		group.SetTransform(this.Transform().Clone());

		this.m_metafile.Add(group);
    }
	public override void DrawTextRange(PictureImageData imageInfo, RectangleF destRect, RectangleF cropRect, ImageEffect gamma)
	{
		;
    }

	public override void DrawText(PictureImageData imageInfo, RectangleF destRect, ImageEffect gamma)
	{
		// Same steps as DrawImageSource, but the PictureImageData overload of GetImageBytes never
		// applies a transparent colour.
		SizeF size = new SizeF(destRect.Width, destRect.Height);
		DrawingGroup group = new DrawingGroup();
		byte[] imageData = this.GetImageBytes(imageInfo, size);

		CropMargins paramCrop;
		if (gamma != null)
		{
			paramCrop = gamma.Margins();
		}
		else
		{
			paramCrop = new CropMargins(0, 0, 0, 0);
		}

		PictureData record = new PictureData(destRect.Location, destRect.Size, imageData, paramCrop);
		group.Add(record);
		group.SetTransform(this.Transform().Clone());

		this.m_metafile.Add(group);
    }

	private void AddTextRun(FontSpec font, FillBrush brush, LineFormat2 pen, Color color, PointF point, string text, float baseLine)
	{
		TextRun2 records;
		SizeF textSize;

		// A leading character 8237 and a trailing 8236 are removed only as a pair, and only when
		// the text is longer than one character.
		if (text.Length > 1 && text[0] == (char)8237 && text[text.Length - 1] == (char)8236)
		{
			text = text.Substring(1, text.Length - 2);
		}

		using (TextMeasurer measurer = new TextMeasurer())
		{
			Font gdiFont = new Font(font.GetFamilyName(), font.GetSize(), font.GetStyle());
			// Measurement runs while holding the shared GraphicsLock sync root, so only one caller
			// measures at a time.
			lock (GraphicsLock.GetSyncRoot())
			{
				textSize = measurer.MeasureString(text, gdiFont);
			}

			records = new TextRun2(font, new ArgbColor(color.ToArgb()),
				ArgbColor.Empty, point, text, textSize, baseLine);
		}

		// The run stores the current transform; its location is the given point, which DrawString
		// has already moved for escapement.
		records.SetTransform(this.Transform().Clone());
		records.SetLocation(point);

		// Only links with an address attach to text; the clickable box starts one ascent above the
		// location point, so it covers the glyphs rather than starting at the baseline.
		if (mouseOverCanvas != null && mouseOverCanvas.Address != null)
		{
			#region link to a special location

			// 获得字符串的外边框
			PointF location = records.GetLocation();
			PointF topLeft = new PointF(location.X, location.Y - records.GetMetrics().GetAscent());
			this.controlBounds = new RectangleF(topLeft, records.GetSize());

			records.SetAction(CreateJumpAction(mouseOverCanvas));
			#endregion
		}

		this.m_metafile.Add(records);
	}

	/// <summary>
	/// 绘制文本
	/// </summary>
	public override void DrawString(string text, RectangleF rect, TextRenderer format)
	{
		StringBuilder textBuilder = new StringBuilder();
		// Drops every character 8237, 8238, 8205 and 8236 from the text before it is measured and
		// recorded.
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] != 8237)	// 从左到右
			{
				if (text[i] != 8238)	// 从右到左
				{
					if (text[i] != 8205)
					{
						if (text[i] != 8236)
						{
							textBuilder.Append(text[i]);
						}
					}
				}
			}
		}
		text = textBuilder.ToString();

		FontInfo fontFormat;
		System.Drawing.Color color;
		System.Drawing.Brush brush;
		float weight;
		PointF origin;
		FontSpec fontInfo;

		fontFormat = format.GetFontInfo();
		color = format.GetColor();

		if (format.GetFill() != null)
		{
			brush = format.GetFill().CreateBrush();
			if (brush is SolidBrush)
			{
				color = ((SolidBrush)brush).Color;
			}

			// A gradient fill is reduced to one colour, the integer mean of its stops: stops
			// (255,255,0,0) and (255,0,0,255) give (255,127,0,127).
			if (brush is LinearGradientBrush)
			{
				LinearGradientBrush gradient = (LinearGradientBrush)brush;
				Color[] colors;
				if (gradient.InterpolationColors != null)
				{
					colors = gradient.InterpolationColors.Colors;
				}
				else
				{
					colors = gradient.LinearColors;
				}

				int alpha = 0;
				int red = 0;
				int green = 0;
				int blue = 0;
				for (int i = 0; i < colors.Length; i++)
				{
					alpha += colors[i].A;
					red += colors[i].R;
					green += colors[i].G;
					blue += colors[i].B;
				}

				// Without stops, the colour is all zeros, which is transparent black.
				if (colors.Length > 0)
				{
					alpha /= colors.Length;
					red /= colors.Length;
					green /= colors.Length;
					blue /= colors.Length;
				}

				color = Color.FromArgb(alpha, red, green, blue);
			}
		}
		else
		{
			System.Console.WriteLine(TextLineFormatCollection.b("", 10));
		}


		// Escapement is a percentage of the font height: escapement 30 with font height 20 moves
		// the origin 6 units up; a negative value moves it down.
		weight = format.GetEscapement() / 100f;
		origin = rect.Location;
		origin.Y -= format.GetFontHeight() * weight;

		// The font size is scaled by 1.3333… before the font is looked up.
		fontInfo = FontFactory.GetInstance().GetFont(fontFormat.GetFontName(), fontFormat.GetSize() * 1.3333333333333333333333333333333f, fontFormat.GetStyle());
		this.AddTextRun(fontInfo, format.GetFill(), format.GetOutline(), color, origin, text, format.GetBaseline());
	}

	public override void SetHyperlink(ClickHyperlink link)
	{
		this.mouseOverCanvas = link;
	}

	public override void ClearHyperlink()
	{
		this.mouseOverCanvas = null;
	}


	public override void SetSecondaryHyperlink(ClickHyperlink link)
	{
		this.clickOverCanvas = link;
	}

	public override void ClearSecondaryHyperlink()
	{
		this.clickOverCanvas = null;
	}

	protected override void Refresh()
	{
	}
	#endregion


	#region Properties
	public override float OffsetX()
	{
		return cropValueX;
	}

	public override float OffsetY()
	{
		return cropValueY;
	}

	public override int PixelWidth()
	{
		return (int)m_size.Width;
	}

	public override int PixelHeight()
	{
		return (int)m_size.Height;
	}


	protected override ClipState Transform()
	{
		return m_transform;
	}

	/// <summary>
	/// Stores a clone of the new transform and then calls Refresh, which does nothing here.
	/// </summary>
	protected override void Transform(ClipState value)
	{
		m_transform = value.Clone();
		Refresh();
	}

	internal DrawingGroup GetDrawingGroup()
	{
		return m_metafile;
	}
	#endregion


	#region Methods

	private void ApplyResolution(SizeF inches)
	{
		// Divides the inch size by the page size, so each axis scales by 1/72 for any nonzero
		// width and height.
		float scaleX = inches.Width / m_size.Width;
		float scaleY = inches.Height / m_size.Height;

		m_metafile.SetTransform(new ClipState(scaleX, 0, 0, scaleY, 0, 0));
	}

	private void AddPath(PathGeometry path, bool hasStroke, bool hasFill)
	{
		this.AddPath(path, hasStroke, hasFill, FillMode.Alternate);
	}
	private void AddPath(PathGeometry path, bool hasStroke, bool hasFill, FillMode fillMode)
	{
		// A shape with neither stroke nor fill adds no record, and its click link is dropped as
		// well.
		if (!hasStroke && !hasFill)
		{
			return;
		}

		if (hasStroke)
		{
			path.SetLine(m_stroke);
		}
		else
		{
			path.SetLine(null);
		}


		// 填充
		if (hasFill)
		{
			path.SetFill(m_fill);
		}
		else
		{
			path.SetFill(null);
		}

		// A secondary link becomes a jump action over controlBounds as set by the draw call that
		// led here.
		if (clickOverCanvas != null)
		{
			path.SetAction(CreateJumpAction(clickOverCanvas));
		}

		path.SetFillMode(fillMode);
		// The geometry takes Transform().Clone() at this call, so later transform changes leave
		// earlier records as they were.
		path.SetTransform(this.Transform().Clone());
		m_metafile.Add(path);
	}


	/// <summary>
	/// 链接
	/// </summary>
	private JumpAction CreateJumpAction(ClickHyperlink input)
	{
		JumpAction record = null;

		PresentationSlide targetSlide;

		// Address-based actions carry input.Address; the slide-navigation cases map to the jump
		// type numbers given in the code; action types not listed return null.
		switch (input.ActionType)
		{
			case HyperlinkActionType.Hyperlink:
			case HyperlinkActionType.OpenFile:
			case HyperlinkActionType.OpenPresentation:
				record = new JumpAction(controlBounds, input.Address);
				break;

			case HyperlinkActionType.GotoFirstSlide:
				record = new JumpAction(controlBounds, (LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType)3);
				break;

			case HyperlinkActionType.GotoPrevSlide:
				record = new JumpAction(controlBounds, (LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType)2);
				break;

			case HyperlinkActionType.GotoNextSlide:
				record = new JumpAction(controlBounds, (LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType)1);
				break;

			case HyperlinkActionType.GotoLastSlide:
				record = new JumpAction(controlBounds, (LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType)4);
				break;

			case HyperlinkActionType.GotoLastViewedSlide:
				record = new JumpAction(controlBounds, (LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType)5);
				break;

			case HyperlinkActionType.GotoSlide:
				targetSlide = input.TargetSlide;
				if (targetSlide != null)
				{
					// Slide numbers are turned into zero-based indexes: slide 3 becomes 2. If no
					// target slide is set, no action is created.
					record = new JumpAction(controlBounds, targetSlide.GetSlideNumber() - 1);
				}
				break;
		}

		return record;
	}
	#endregion


	#region Helper Methods
	private static byte[] ResizeImage(byte[] data, SizeF targetSize)
	{
		// The bitmap is rendered at one eighth of the target size: 800 by 600 becomes 100 by 75.
		SizeF size = new SizeF(targetSize.Width / 8, targetSize.Height / 8);
		return BitmapTiler.Render(data, size, true);
	}

	private static SizeF LimitSize(SizeF A_0)
	{
		// If the area is over the cap, both sides are divided by the square root of the ratio, so
		// the proportions stay the same and the area equals the cap: 2048 by 2048 has ratio 2,
		// factor about 1.414, and becomes about 1448 by 1448.
		float size = A_0.Width * A_0.Height;
		if (size > maxEMFCoordinates)
		{
			float factor = (float)Math.Sqrt(size / maxEMFCoordinates);
			A_0.Width /= factor;
			A_0.Height /= factor;
		}

		return A_0;
	}

	private static byte[] MakeTransparent(byte[] data, Color color)
	{
		// Color.Empty means no transparent colour, and the input bytes are returned unchanged.
		if (color != Color.Empty)
		{
			MemoryStream memStream = new MemoryStream(data);
			Bitmap bmp = new Bitmap(memStream);

			bmp.MakeTransparent(color);
			Guid bmpFormat = bmp.RawFormat.Guid;
			// JPEG, EXIF and in-memory bitmaps also have the colour passed to
			// TransparencyHelper.ReplaceColor with the value 99, after MakeTransparent.
			if (bmpFormat.Equals(ImageFormat.Jpeg.Guid) ||
				bmpFormat.Equals(ImageFormat.Exif.Guid) ||
				bmpFormat.Equals(ImageFormat.MemoryBmp.Guid))
			{
				TransparencyHelper.ReplaceColor(bmp, color, 99);
			}

			// png 图像格式
			MemoryStream ms = new MemoryStream();
			// Whatever the input format, the result is returned as PNG bytes.
			bmp.Save(ms, ImageFormat.Png);
			ms.Position = 0;
			bmp.Dispose();

			byte[] imageData = new byte[ms.Length];
			ms.Read(imageData, 0, imageData.Length);
			ms.SetLength(0);		// free
			return imageData;
		}
		else
		{
			return data;
		}
	}


	private byte[] GetImageBytes(ImageSource imageInfo, SizeF size)
	{
		byte[] image = imageInfo.GetData();

		// EMF and WMF data are turned into a bitmap only for PDF output; all other formats, and
		// all output that is not for PDF, keep their original bytes.
		if (imageInfo.GetFormat() == ImageFormat.Emf || imageInfo.GetFormat() == ImageFormat.Wmf)
		{
			if (m_forPdf)
			{
				image = ResizeImage(image, size);
			}
		}

		return MakeTransparent(image, imageInfo.GetTransparentColor());
	}

	private byte[] GetImageBytes(PictureImageData imageInfo, SizeF size)
	{
		byte[] image = imageInfo.GetData();

		if (imageInfo.GetFormat() == TextRenderer.imageFormatEMF || imageInfo.GetFormat() == TextRenderer.imageFormatWMF)
		{
			if (m_forPdf)
			{
				image = ResizeImage(image, size);
			}
		}

		return MakeTransparent(image, Color.Empty);
	}
	#endregion
}
