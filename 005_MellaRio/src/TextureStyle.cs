/*
 * Holds the settings for a texture fill, keeps most numeric settings inside fixed ranges, and
 * turns them into a GDI+ brush for a shape. The property setters clamp values through Clamp or the
 * Zoom bounds, so stored values always stay in range. IsSameAs compares two styles, and which
 * fields it checks depends on Enabled and then on Tiling. CreateBrush reads the image and the
 * path's bounds and builds a TextureBrush placed at the bounds' top-left corner. The caller owns
 * the returned brush.
 */
using System.Drawing;

using System.Drawing.Drawing2D;



internal class TextureStyle
{
	private Image thumbnail;

	private int order;

	private bool enabled;

	private double rotation;

	private double pitch;

	private double opacity;

	private double brightness;

	private TileMode mode;

	private LayoutKind layout;

	private TilingKind tiling;

	private double offsetX;

	private double offsetY;

	private double skewX;

	private double skewY;

	private double zoom;

	public Image Thumbnail
	{
		get
		{
			return thumbnail;
		}
		set
		{
			thumbnail = value;
		}
	}

	public int Order
	{
		get
		{
			return order;
		}
		set
		{
			order = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public double Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			// Rotation and Pitch keep values in ±2112, so setting 3000 stores 2112.
			rotation = Clamp(value, -2112.0, 2112.0);
		}
	}

	public double Pitch
	{
		get
		{
			return pitch;
		}
		set
		{
			pitch = Clamp(value, -2112.0, 2112.0);
		}
	}

	public double Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = Clamp(value, 0.0, 100.0);
		}
	}

	public double Brightness
	{
		get
		{
			return brightness;
		}
		set
		{
			brightness = Clamp(value, 0.0, 100.0);
		}
	}

	public TileMode Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
		}
	}

	public LayoutKind Layout
	{
		get
		{
			return layout;
		}
		set
		{
			layout = value;
		}
	}

	public TilingKind Tiling
	{
		get
		{
			return tiling;
		}
		set
		{
			tiling = value;
		}
	}

	public double OffsetX
	{
		get
		{
			return offsetX;
		}
		set
		{
			// Both offsets and both skews are held in ±100.
			offsetX = Clamp(value, -100.0, 100.0);
		}
	}

	public double OffsetY
	{
		get
		{
			return offsetY;
		}
		set
		{
			offsetY = Clamp(value, -100.0, 100.0);
		}
	}

	public double SkewX
	{
		get
		{
			return skewX;
		}
		set
		{
			skewX = Clamp(value, -100.0, 100.0);
		}
	}

	public double SkewY
	{
		get
		{
			return skewY;
		}
		set
		{
			skewY = Clamp(value, -100.0, 100.0);
		}
	}

	/// <summary>
	/// Doubles not set here start at 0, but zoom starts at 1.
	/// </summary>
	public TextureStyle()
	{
		order = 0;
		enabled = false;
		mode = TileMode.None;
		layout = LayoutKind.Default;
		tiling = TilingKind.Stretch;
		zoom = 1.0;
	}

	/// <summary>
	/// Max is tested first. A NaN value fails both tests and is returned unchanged.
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

	public double Zoom
	{
		get
		{
			return zoom;
		}
		set
		{
			// Zoom has no upper range like the others: it is floored at 0 and capped at 1e9, so -5
			// stores 0.
			if (value < 0.0)
			{
				zoom = 0.0;
			}
			else if (value > 1000000000.0)
			{
				zoom = 1000000000.0;
			}
			else
			{
				zoom = value;
			}
		}
	}

	public bool IsSameAs(TextureStyle other)
	{
		if (other == null)
		{
			return false;
		}
		// Thumbnail sizes count only when both thumbnails exist, so a null thumbnail on either
		// side never makes two styles differ.
		if (thumbnail != null && other.thumbnail != null && thumbnail.Size != other.thumbnail.Size)
		{
			return false;
		}
		if (order != other.Order)
		{
			return false;
		}
		if (enabled != other.Enabled)
		{
			return false;
		}
		// An enabled style compares only rotation, opacity, pitch, brightness, mode and layout,
		// and ignores every tiling field.
		if (enabled)
		{
			if (rotation != other.Rotation)
			{
				return false;
			}
			if (opacity != other.Opacity)
			{
				return false;
			}
			if (pitch != other.Pitch)
			{
				return false;
			}
			if (brightness != other.Brightness)
			{
				return false;
			}
			if (Mode != other.Mode)
			{
				return false;
			}
			return Layout == other.Layout;
		}
		if (Tiling != other.Tiling)
		{
			return false;
		}
		// A disabled style with matching tiling compares zoom for Zoomed, offsets and skews for
		// Stretch, and nothing more for any other tiling kind.
		if (Tiling != TilingKind.Stretch)
		{
			if (Tiling != TilingKind.Zoomed)
			{
				return true;
			}
			return Zoom == other.Zoom;
		}
		if (OffsetX != other.OffsetX)
		{
			return false;
		}
		if (offsetY != other.offsetY)
		{
			return false;
		}
		if (SkewX != other.SkewX)
		{
			return false;
		}
		return SkewY == other.SkewY;
	}

	internal Brush CreateBrush(Image image, GraphicsPath path)
	{
		// The enabled case tiles the raw image at its own size, with the tile origin moved to the
		// bounds' corner.
		if (enabled)
		{
			RectangleF rectangleF = GeometryHelper.GetBounds(path);
			TextureBrush textureBrush = new TextureBrush(image, WrapMode.Tile);
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
			matrix.Translate(rectangleF.X, rectangleF.Y);
			textureBrush.Transform = matrix;
			return textureBrush;
		}
		if (tiling == TilingKind.Stretch)
		{
			RectangleF rectangleF = GeometryHelper.GetBounds(path);
			// Bounds are truncated to whole pixels. A width or height below 1 gives a zero-size
			// Bitmap, which the constructor rejects.
			Bitmap bitmap = new Bitmap((int)rectangleF.Width, (int)rectangleF.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			RectangleF destRect = new RectangleF(0f, 0f, bitmap.Width, bitmap.Height);
			RectangleF srcRect = new RectangleF(0f, 0f, image.Width, image.Height);
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			graphics.Dispose();
			TextureBrush textureBrush = new TextureBrush(bitmap);
			textureBrush.TranslateTransform(rectangleF.X, rectangleF.Y);
			bitmap.Dispose();
			return textureBrush;
		}
		if (tiling == TilingKind.FitWidth)
		{
			RectangleF rectangleF2 = GeometryHelper.GetBounds(path);
			// The tile takes the bounds' width and keeps the image's aspect ratio, so a 100x50
			// image in 200-wide bounds gives a 200x100 tile.
			Bitmap bitmap2 = new Bitmap((int)rectangleF2.Width, (int)(image.Height * rectangleF2.Width / image.Width));
			Graphics graphics2 = Graphics.FromImage(bitmap2);
			RectangleF destRect2 = new RectangleF(0f, 0f, bitmap2.Width, bitmap2.Height);
			RectangleF srcRect2 = new RectangleF(0f, 0f, image.Width, image.Height);
			graphics2.DrawImage(image, destRect2, srcRect2, GraphicsUnit.Pixel);
			graphics2.Dispose();
			// The shift lines a tile edge up with the bottom of the bounds. For Y=10, height 250
			// and tile 100, num2 is 50, so tiles start at -40, 60 and 160, and 260 is the bottom.
			int num2 = (int)rectangleF2.Height % bitmap2.Height;
			TextureBrush textureBrush2 = new TextureBrush(bitmap2);
			System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix();
			matrix2.Translate(rectangleF2.X, rectangleF2.Y - (float)(bitmap2.Height - num2));
			textureBrush2.Transform = matrix2;
			bitmap2.Dispose();
			return textureBrush2;
		}
		// Any tiling kind other than Stretch or FitWidth ends up here, including Zoomed.
		RectangleF rectangleF3 = GeometryHelper.GetBounds(path);
		// Zoom divides the fitted height, so zoom 2.0 halves the tile: a 100x50 image in a
		// 200-wide shape is fitted to 100 high, then 50. Zoom 0 is drawn at the default zoom of 1.
		int height = (int)(image.Height * rectangleF3.Width / image.Width / (zoom > 0.0 ? zoom : 1.0));
		Bitmap bitmap3 = new Bitmap((int)rectangleF3.Width, height);
		Graphics graphics3 = Graphics.FromImage(bitmap3);
		RectangleF destRect3 = new RectangleF(0f, 0f, bitmap3.Width, bitmap3.Height);
		RectangleF srcRect3 = new RectangleF(0f, 0f, image.Width, image.Height);
		graphics3.DrawImage(image, destRect3, srcRect3, GraphicsUnit.Pixel);
		graphics3.Dispose();
		// Uses the same bottom alignment as FitWidth. When the height divides evenly, the shift is
		// one whole tile.
		int num = (int)rectangleF3.Height % bitmap3.Height;
		TextureBrush textureBrush3 = new TextureBrush(bitmap3);
		System.Drawing.Drawing2D.Matrix matrix3 = new System.Drawing.Drawing2D.Matrix();
		matrix3.Translate(rectangleF3.X, rectangleF3.Y - (float)(bitmap3.Height - num));
		textureBrush3.Transform = matrix3;
		bitmap3.Dispose();
		return textureBrush3;
	}
}
