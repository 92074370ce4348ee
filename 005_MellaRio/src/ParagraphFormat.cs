/*
 * Stores the settings of a picture fill and turns an image into a TextureBrush that paints it. The
 * numeric setters clamp their input to fixed ranges. IsSameAs compares only the settings that the
 * tiled flag and anchor mode make relevant. CreateFillBrush tiles the image at its own size,
 * stretches it to the bounds, or scales it to the bounds width so that a tile edge falls on the
 * bottom of the bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ParagraphFormat
{
	private Image texture;
	private int repeatCount;
	private bool tiled;
	private double offsetX;
	private double offsetY;
	private double brightness;
	private double contrast;
	private BorderStyle placement;
	private PatternStyle wrapStyle;
	private TextAlignment5 anchorMode;
	private double hue;
	private double saturation;
	private double tint;
	private double shift;
	private double zoom;

	public ParagraphFormat()
	{
		// The offsets, brightness, contrast and color adjustments start at 0 and the texture at
		// null. Zoom starts at 1, which adds no scaling in CreateFillBrush.
		repeatCount = 0;
		tiled = false;
		placement = BorderStyle.Center;
		wrapStyle = PatternStyle.None;
		anchorMode = TextAlignment5.Stretch;
		zoom = 1.0;
	}

	public Image GetTexture()
	{
		return texture;
	}

	public void SetTexture(Image image)
	{
		texture = image;
	}

	public int GetRepeatCount()
	{
		return repeatCount;
	}

	public void SetRepeatCount(int value)
	{
		repeatCount = value;
	}

	public bool GetTiled()
	{
		return tiled;
	}

	public void SetTiled(bool value)
	{
		tiled = value;
	}

	public double GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(double value)
	{
		// Values outside ±2112 are pulled to the nearer limit, so 3000 becomes 2112.
		offsetX = Clamp(value, -2112.0, 2112.0);
	}

	public double GetOffsetY()
	{
		return offsetY;
	}

	public void SetOffsetY(double value)
	{
		offsetY = Clamp(value, -2112.0, 2112.0);
	}

	public double GetBrightness()
	{
		return brightness;
	}

	public void SetBrightness(double value)
	{
		brightness = Clamp(value, 0.0, 100.0);
	}

	public double GetContrast()
	{
		return contrast;
	}

	public void SetContrast(double value)
	{
		contrast = Clamp(value, 0.0, 100.0);
	}

	public BorderStyle GetPlacement()
	{
		return placement;
	}

	public void SetPlacement(BorderStyle value)
	{
		placement = value;
	}

	public PatternStyle GetWrapStyle()
	{
		return wrapStyle;
	}

	public void SetWrapStyle(PatternStyle value)
	{
		wrapStyle = value;
	}

	public TextAlignment5 GetAnchorMode()
	{
		return anchorMode;
	}

	public void SetAnchorMode(TextAlignment5 value)
	{
		anchorMode = value;
	}

	public double GetHue()
	{
		return hue;
	}

	public void SetHue(double value)
	{
		hue = Clamp(value, -100.0, 100.0);
	}

	public double GetSaturation()
	{
		return saturation;
	}

	public void SetSaturation(double value)
	{
		saturation = Clamp(value, -100.0, 100.0);
	}

	public double GetTint()
	{
		return tint;
	}

	public void SetTint(double value)
	{
		tint = Clamp(value, -100.0, 100.0);
	}

	public double GetShift()
	{
		return shift;
	}

	public void SetShift(double value)
	{
		shift = Clamp(value, -100.0, 100.0);
	}

	/// <summary>
	/// Returns max when the value is above it and min when it is below it. NaN fails both tests and
	/// is returned unchanged.
	/// </summary>
	private double Clamp(double value, double min, double max)
	{
		if (value > max)
		{
			return max;
		}
		if (value < min)
		{
			return min;
		}
		return value;
	}

	public double GetZoom()
	{
		return zoom;
	}

	public void SetZoom(double value)
	{
		// A value of 0 is kept, but CreateFillBrush treats a zoom of 0 as 1.
		if (value < 0.0)
		{
			zoom = 0.0;
		}
		else if (value > 1E+09)
		{
			zoom = 1E+09;
		}
		else
		{
			zoom = value;
		}
	}

	public bool IsSameAs(ParagraphFormat other)
	{
		if (other == null)
		{
			return false;
		}
		// Textures are compared only by pixel size, and only when both are set. A null texture on
		// either side never makes the result false.
		if (texture != null && other.texture != null && texture.Size != other.texture.Size)
		{
			return false;
		}
		if (repeatCount != other.GetRepeatCount())
		{
			return false;
		}
		if (tiled != other.GetTiled())
		{
			return false;
		}
		// A tiled fill is judged only by its offsets, brightness, contrast, placement and wrap
		// style. Its anchor mode, color adjustments and zoom are ignored.
		if (tiled)
		{
			return offsetX == other.GetOffsetX()
				&& brightness == other.GetBrightness()
				&& offsetY == other.GetOffsetY()
				&& contrast == other.GetContrast()
				&& GetPlacement() == other.GetPlacement()
				&& GetWrapStyle() == other.GetWrapStyle();
		}
		if (GetAnchorMode() != other.GetAnchorMode())
		{
			return false;
		}
		// Stretch compares the color adjustments and Zoom compares zoom. Any other mode, such as
		// FitWidth, matches on the checks above alone.
		if (GetAnchorMode() == TextAlignment5.Stretch)
		{
			return GetHue() == other.GetHue()
				&& saturation == other.saturation
				&& GetTint() == other.GetTint()
				&& GetShift() == other.GetShift();
		}
		if (GetAnchorMode() == TextAlignment5.Zoom)
		{
			return GetZoom() == other.GetZoom();
		}
		return true;
	}

	/// <summary>
	/// Draws the image argument, not the stored texture. Bounds sizes are cut down to whole pixels,
	/// and a side that becomes 0 makes the Bitmap constructor throw.
	/// </summary>
	internal Brush CreateFillBrush(Image image, RectangleF bounds)
	{
		if (tiled)
		{
			// When tiled, the picture repeats at its own size.
			return new TextureBrush(image, WrapMode.Tile);
		}
		if (anchorMode == TextAlignment5.Stretch)
		{
			// The brush gets no transform, so its tiles start at the drawing origin and not at
			// bounds.X and bounds.Y.
			Bitmap stretched = new Bitmap((int)bounds.Width, (int)bounds.Height);
			Graphics graphics = Graphics.FromImage(stretched);
			RectangleF destRect = new RectangleF(0f, 0f, stretched.Width, stretched.Height);
			RectangleF srcRect = new RectangleF(0f, 0f, image.Width, image.Height);
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			graphics.Dispose();
			TextureBrush stretchedBrush = new TextureBrush(stretched);
			stretched.Dispose();
			return stretchedBrush;
		}
		if (anchorMode == TextAlignment5.FitWidth)
		{
			// The height keeps the image's aspect ratio at the bounds width: a 200 by 100 image in
			// bounds 300 wide becomes 300 by 150.
			Bitmap fitted = new Bitmap((int)bounds.Width, (int)(image.Height * bounds.Width / image.Width));
			Graphics graphics = Graphics.FromImage(fitted);
			RectangleF destRect = new RectangleF(0f, 0f, fitted.Width, fitted.Height);
			RectangleF srcRect = new RectangleF(0f, 0f, image.Width, image.Height);
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			graphics.Dispose();
			int remainder = (int)bounds.Height % fitted.Height;
			TextureBrush brush = new TextureBrush(fitted);
			Matrix transform = new Matrix();
			// Moving the grid up by the tile height less the leftover puts a tile edge on the
			// bottom of the bounds. For example, with a height of 250 and tiles 100 high, the
			// leftover is 50, so tiles start at bounds.Y - 50 and one ends at bounds.Y + 250.
			transform.Translate(bounds.X, bounds.Y - (fitted.Height - remainder));
			fitted.Dispose();
			brush.Transform = transform;
			return brush;
		}
		// Every anchor mode other than Stretch and FitWidth ends up here. The width-fitted height
		// is divided by zoom, so a 200 by 100 image in bounds 300 wide gives a 300 by 75 tile at
		// zoom 2, anchored to the bottom as in FitWidth.
		Bitmap zoomed = new Bitmap((int)bounds.Width, (int)(image.Height * bounds.Width / image.Width / (zoom > 0.0 ? zoom : 1.0)));
		Graphics zoomGraphics = Graphics.FromImage(zoomed);
		RectangleF zoomDestRect = new RectangleF(0f, 0f, zoomed.Width, zoomed.Height);
		RectangleF zoomSrcRect = new RectangleF(0f, 0f, image.Width, image.Height);
		zoomGraphics.DrawImage(image, zoomDestRect, zoomSrcRect, GraphicsUnit.Pixel);
		zoomGraphics.Dispose();
		int zoomRemainder = (int)bounds.Height % zoomed.Height;
		TextureBrush zoomBrush = new TextureBrush(zoomed);
		Matrix zoomTransform = new Matrix();
		zoomTransform.Translate(bounds.X, bounds.Y - (zoomed.Height - zoomRemainder));
		zoomed.Dispose();
		zoomBrush.Transform = zoomTransform;
		return zoomBrush;
	}
}
