/*
 * Holds the settings for filling a shape with an image and turns them into a GDI+ texture brush
 * placed over a path's bounds. Numeric setters clamp their input, so the stored values always stay
 * within fixed ranges. IsSameAs compares only the settings that matter for the current mode:
 * tiling first, then the fill style. CreateBrush has four branches: tiled, stretch, fit, and a
 * final scaled case. Each non-tiled branch draws the image into a temporary bitmap, and every
 * branch moves the brush origin to the bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ImageFill : ComponentBase
{
	private Image image;

	private int angle;

	private bool isTiled;

	private double offsetX;

	private double offsetY;

	private double opacity;

	private double brightness;

	private ImageLayout layout;

	private ImageQuality quality;

	private BrushStyle fillStyle;

	private double skew;

	private double tilt;

	private double shear;

	private double yaw;

	private double scale;

	private bool disposed;

	public Image Image
	{
		get
		{
			return image;
		}
		set
		{
			image = value;
		}
	}

	public int Angle
	{
		get
		{
			return angle;
		}
		set
		{
			angle = value;
		}
	}

	public bool IsTiled
	{
		get
		{
			return isTiled;
		}
		set
		{
			isTiled = value;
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
			// Values outside ±2112 are pinned to the nearer limit, so 3000 is stored as 2112.
			offsetX = Clamp(value, -2112.0, 2112.0);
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
			offsetY = Clamp(value, -2112.0, 2112.0);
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

	public ImageLayout Layout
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

	public ImageQuality Quality
	{
		get
		{
			return quality;
		}
		set
		{
			quality = value;
		}
	}

	public BrushStyle FillStyle
	{
		get
		{
			return fillStyle;
		}
		set
		{
			fillStyle = value;
		}
	}

	public double Skew
	{
		get
		{
			return skew;
		}
		set
		{
			skew = Clamp(value, -100.0, 100.0);
		}
	}

	public double Tilt
	{
		get
		{
			return tilt;
		}
		set
		{
			tilt = Clamp(value, -100.0, 100.0);
		}
	}

	public double Shear
	{
		get
		{
			return shear;
		}
		set
		{
			shear = Clamp(value, -100.0, 100.0);
		}
	}

	public double Yaw
	{
		get
		{
			return yaw;
		}
		set
		{
			yaw = Clamp(value, -100.0, 100.0);
		}
	}

	public double Scale
	{
		get
		{
			return scale;
		}
		set
		{
			// Only the lower bound of 0 and the upper cap of 1e9 apply, so 0 itself is accepted;
			// CreateBrush treats it as 1.
			if (value < 0.0)
			{
				scale = 0.0;
			}
			else if (value > 1000000000.0)
			{
				scale = 1000000000.0;
			}
			else
			{
				scale = value;
			}
		}
	}

	public ImageFill()
	{
		// The image starts null, and CreateBrush reads its width and height, so the image must be
		// assigned before a brush is built.
		angle = 0;
		isTiled = false;
		layout = ImageLayout.Center;
		quality = ImageQuality.Default;
		fillStyle = BrushStyle.Stretch;
		scale = 1.0;
	}

	/// <summary>
	/// Both bounds are inclusive, and NaN fails both comparisons, so it is returned unchanged.
	/// </summary>
	private double Clamp(double value, double minimum, double maximum)
	{
		if (value < minimum)
		{
			return minimum;
		}
		if (value > maximum)
		{
			return maximum;
		}
		return value;
	}

	public bool IsSameAs(ImageFill other)
	{
		if (other == null)
		{
			return false;
		}
		// Images are compared only by pixel size and only when both are non-null; if either is
		// null this check is skipped.
		if (image != null && other.image != null && image.Size != other.image.Size)
		{
			return false;
		}
		if (angle != other.Angle)
		{
			return false;
		}
		if (isTiled != other.IsTiled)
		{
			return false;
		}
		// In tiled mode only offsets, opacity, brightness, layout and quality decide the result,
		// and the fill style and distortion values are ignored.
		if (isTiled)
		{
			if (offsetX != other.OffsetX)
			{
				return false;
			}
			if (opacity != other.Opacity)
			{
				return false;
			}
			if (offsetY != other.OffsetY)
			{
				return false;
			}
			if (brightness != other.Brightness)
			{
				return false;
			}
			if (Layout != other.Layout)
			{
				return false;
			}
			return Quality == other.Quality;
		}
		if (FillStyle != other.FillStyle)
		{
			return false;
		}
		if (FillStyle == BrushStyle.Stretch)
		{
			if (Skew != other.Skew)
			{
				return false;
			}
			if (tilt != other.tilt)
			{
				return false;
			}
			if (Shear != other.Shear)
			{
				return false;
			}
			return Yaw == other.Yaw;
		}
		// Fit compares nothing beyond the fill style, so it falls through to true.
		if (FillStyle == BrushStyle.Scale)
		{
			return Scale == other.Scale;
		}
		return true;
	}

	internal Brush CreateBrush(GraphicsPath path, float zoom)
	{
		if (isTiled)
		{
			// The image keeps its own size and repeats. The translation starts the pattern at the
			// shape's top-left corner instead of the graphics origin.
			RectangleF rectangleF3 = PathConverter.GetBounds(path);
			TextureBrush textureBrush3 = new TextureBrush(image, WrapMode.Tile);
			Matrix matrix3 = new Matrix();
			matrix3.Translate(rectangleF3.X, rectangleF3.Y);
			textureBrush3.Transform = matrix3;
			return textureBrush3;
		}
		if (fillStyle == BrushStyle.Stretch)
		{
			RectangleF rectangleF = PathConverter.GetBounds(path);
			// Bounds are truncated to whole pixels, so bounds of 120.7×80.2 give a 120×80 bitmap.
			Bitmap bitmap = new Bitmap((int)rectangleF.Width, (int)rectangleF.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			RectangleF dstRect = new RectangleF(0f, 0f, bitmap.Width, bitmap.Height);
			RectangleF srcRect = new RectangleF(0f, 0f, image.Width, image.Height);
			// The whole source is squeezed into the bitmap, so the image fills the bounds without
			// keeping its aspect ratio.
			graphics.DrawImage(image, dstRect, srcRect, GraphicsUnit.Pixel);
			graphics.Dispose();
			TextureBrush textureBrush = new TextureBrush(bitmap);
			Matrix matrix = new Matrix();
			matrix.Translate(rectangleF.X, rectangleF.Y);
			textureBrush.Transform = matrix;
			bitmap.Dispose();
			return textureBrush;
		}
		if (fillStyle == BrushStyle.Fit)
		{
			RectangleF rectangleF2 = PathConverter.GetBounds(path);
			// The width matches the bounds and the height keeps the image's aspect ratio. For
			// example, a 200×100 image over bounds 300 wide gives a 300×150 tile.
			Bitmap bitmap2 = new Bitmap((int)rectangleF2.Width, (int)(image.Height * rectangleF2.Width / image.Width));
			Graphics graphics2 = Graphics.FromImage(bitmap2);
			RectangleF dstRect2 = new RectangleF(0f, 0f, bitmap2.Width, bitmap2.Height);
			RectangleF srcRect2 = new RectangleF(0f, 0f, image.Width, image.Height);
			graphics2.DrawImage(image, dstRect2, srcRect2, GraphicsUnit.Pixel);
			graphics2.Dispose();
			int num = (int)rectangleF2.Height % bitmap2.Height;
			TextureBrush textureBrush2 = new TextureBrush(bitmap2);
			Matrix matrix2 = new Matrix();
			// The shift puts a tile edge on the bottom of the bounds. For example, with Y=10,
			// height 400 and a tile of 150, num is 100 and the origin is -40, so tile edges fall
			// at 110, 260 and 410. A partial tile is cut at the top.
			matrix2.Translate(rectangleF2.X, rectangleF2.Y - (float)(bitmap2.Height - num));
			textureBrush2.Transform = matrix2;
			bitmap2.Dispose();
			return textureBrush2;
		}
		RectangleF rectangleF4 = PathConverter.GetBounds(path);
		// This is Fit with the tile height divided by scale. For example, a 200×100 image, width
		// 300 and scale 2 give a height of 75; a scale of 0 counts as 1.
		Bitmap bitmap3 = new Bitmap((int)rectangleF4.Width, (int)(image.Height * rectangleF4.Width / image.Width / (scale > 0.0 ? scale : 1.0)));
		Graphics graphics3 = Graphics.FromImage(bitmap3);
		RectangleF dstRect3 = new RectangleF(0f, 0f, bitmap3.Width, bitmap3.Height);
		RectangleF srcRect3 = new RectangleF(0f, 0f, image.Width, image.Height);
		graphics3.DrawImage(image, dstRect3, srcRect3, GraphicsUnit.Pixel);
		graphics3.Dispose();
		int num2 = (int)rectangleF4.Height % bitmap3.Height;
		TextureBrush textureBrush4 = new TextureBrush(bitmap3);
		Matrix matrix4 = new Matrix();
		matrix4.Translate(rectangleF4.X, rectangleF4.Y - (float)(bitmap3.Height - num2));
		textureBrush4.Transform = matrix4;
		bitmap3.Dispose();
		return textureBrush4;
	}

	~ImageFill()
	{
		// A finalizer run passes false, so the image is not disposed there; only the flag is set.
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		// Repeated calls return here and do nothing.
		if (disposed)
		{
			return;
		}
		if (disposing && image != null)
		{
			image.Dispose();
		}
		disposed = true;
	}
}
