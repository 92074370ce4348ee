/*
 * Holds the settings of a picture fill and turns them into a GDI+ texture brush for a path.
 * Numeric setters clamp into fixed ranges, and IsEqual compares only the settings that the current
 * layout uses. CreateBrush picks one of three layouts: tiling the picture as is when Tiled is set,
 * stretching it over the path bounds, or repeating a strip fitted to the bounds width. Disposing
 * the fill disposes the assigned picture.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
internal class ImageFill : FillBase
{
	private Image image;
	private int level;
	private bool tiled;
	private double offsetX;
	private double offsetY;
	private double percent;
	private double strength;
	private ImageFitMode fit;
	private PaperSize3 kind;
	private FlagPairResult tiling;
	private double shiftX;
	private double shiftY;
	private double rotation;
	private double skew;
	private double scale;
	private bool disposed;
	/// <summary>
	/// Starts in the Stretch layout with a scale of 1, so a new fill draws the picture over the
	/// whole path bounds.
	/// </summary>
	public ImageFill()
	{
		level = 0;
		tiled = false;
		fit = ImageFitMode.Stretch;
		kind = default(PaperSize3);
		tiling = FlagPairResult.Stretch;
		scale = 1.0;
	}
	public Image Picture
	{
		get { return image; }
		set { image = value; }
	}
	public int Level
	{
		get { return level; }
		set { level = value; }
	}
	public bool Tiled
	{
		get { return tiled; }
		set { tiled = value; }
	}
	public double OffsetX
	{
		get { return offsetX; }
		// Offsets are kept within plus or minus 2112, so 3000 is stored as 2112; Percent and
		// Strength keep 0 to 100, and the shift, rotation and skew setters keep minus 100 to 100.
		set { offsetX = Clamp(value, -2112.0, 2112.0); }
	}
	public double OffsetY
	{
		get { return offsetY; }
		set { offsetY = Clamp(value, -2112.0, 2112.0); }
	}
	public double Percent
	{
		get { return percent; }
		set { percent = Clamp(value, 0.0, 100.0); }
	}
	public double Strength
	{
		get { return strength; }
		set { strength = Clamp(value, 0.0, 100.0); }
	}
	public ImageFitMode Fit
	{
		get { return fit; }
		set { fit = value; }
	}
	public PaperSize3 Kind
	{
		get { return kind; }
		set { kind = value; }
	}
	public FlagPairResult Tiling
	{
		get { return tiling; }
		set { tiling = value; }
	}
	public double ShiftX
	{
		get { return shiftX; }
		set { shiftX = Clamp(value, -100.0, 100.0); }
	}
	public double ShiftY
	{
		get { return shiftY; }
		set { shiftY = Clamp(value, -100.0, 100.0); }
	}
	public double Rotation
	{
		get { return rotation; }
		set { rotation = Clamp(value, -100.0, 100.0); }
	}
	public double Skew
	{
		get { return skew; }
		set { skew = Clamp(value, -100.0, 100.0); }
	}
	/// <summary>
	/// Returns min below the range, max above it, and the value otherwise; NaN fails both tests and
	/// is returned unchanged.
	/// </summary>
	private double Clamp(double value, double min, double max)
	{
		if (value < min)
		{
			return min;
		}
		if (value > max)
		{
			return max;
		}
		return value;
	}
	public double Scale
	{
		get { return scale; }
		// Negative scales become 0 and anything above one billion is capped; CreateBrush treats a
		// scale of 0 like FitWidth.
		set
		{
			if (value < 0.0)
			{
				scale = 0.0;
			}
			else if (value > 1000000000.0)
			{
				scale = 1.0E+09;
			}
			else
			{
				scale = value;
			}
		}
	}
	/// <summary>
	/// When Tiled is set, only the tiled settings are compared. Otherwise the Tiling value decides:
	/// Stretch compares shift, rotation and skew, Scaled compares scale, and any other value needs
	/// nothing more.
	/// </summary>
	public bool IsEqual(ImageFill other)
	{
		if (other == null)
		{
			return false;
		}
		// Pictures are compared by pixel size only, and only when both fills have one.
		if (image != null && other.image != null && image.Size != other.image.Size)
		{
			return false;
		}
		if (level != other.Level)
		{
			return false;
		}
		if (tiled != other.Tiled)
		{
			return false;
		}
		if (tiled)
		{
			return offsetX == other.OffsetX
				&& percent == other.Percent
				&& offsetY == other.OffsetY
				&& strength == other.Strength
				&& Fit == other.Fit
				&& Kind == other.Kind;
		}
		if (Tiling != other.Tiling)
		{
			return false;
		}
		if (Tiling == FlagPairResult.Stretch)
		{
			return ShiftX == other.ShiftX
				&& shiftY == other.shiftY
				&& Rotation == other.Rotation
				&& Skew == other.Skew;
		}
		if (Tiling == FlagPairResult.Scaled)
		{
			return Scale == other.Scale;
		}
		return true;
	}
	/// <summary>
	/// Each call makes a new brush aligned to the top left of the bounds from PathConverter.adtb,
	/// and outside tiled mode a new bitmap too.
	/// </summary>
	internal Brush CreateBrush(GraphicsPath path, float width)
	{
		RectangleF bounds = PathConverter.adtb(path);
		if (tiled)
		{
			TextureBrush tileBrush = new TextureBrush(image, WrapMode.Tile);
			Matrix tileMatrix = new Matrix();
			tileMatrix.Translate(bounds.X, bounds.Y);
			tileBrush.Transform = tileMatrix;
			return tileBrush;
		}
		if (tiling == FlagPairResult.Stretch)
		{
			Bitmap stretched = RenderImage((int)bounds.Width, (int)bounds.Height);
			TextureBrush stretchBrush = new TextureBrush(stretched);
			Matrix stretchMatrix = new Matrix();
			stretchMatrix.Translate(bounds.X, bounds.Y);
			stretchBrush.Transform = stretchMatrix;
			return stretchBrush;
		}
		float fittedHeight = image.Height * bounds.Width / image.Width;
		// FitWidth keeps the aspect ratio at the bounds width; otherwise the height is divided by
		// Scale, and a Scale of zero keeps the fitted height.
		int stripHeight = (tiling == FlagPairResult.FitWidth || scale == 0.0) ? (int)fittedHeight : (int)(fittedHeight / scale);
		Bitmap strip = RenderImage((int)bounds.Width, stripHeight);
		// Example: with 200 by 150 bounds and a 100 by 50 picture at scale 1, the strip is 200 by
		// 100 and the remainder is 50. The brush then starts 50 pixels above the bounds, so a
		// strip ends exactly at the bottom edge.
		int remainder = (int)bounds.Height % strip.Height;
		TextureBrush brush = new TextureBrush(strip);
		Matrix matrix = new Matrix();
		matrix.Translate(bounds.X, bounds.Y - (strip.Height - remainder));
		brush.Transform = matrix;
		return brush;
	}
	private Bitmap RenderImage(int bitmapWidth, int bitmapHeight)
	{
		Bitmap bitmap = new Bitmap(bitmapWidth, bitmapHeight);
		Graphics graphics = Graphics.FromImage(bitmap);
		RectangleF target = new RectangleF(0f, 0f, bitmap.Width, bitmap.Height);
		RectangleF source = new RectangleF(0f, 0f, image.Width, image.Height);
		graphics.DrawImage(image, target, source, GraphicsUnit.Pixel);
		return bitmap;
	}
	~ImageFill()
	{
		Dispose(false);
	}
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		// Only an explicit Dispose releases the picture. The finalizer path just marks the fill
		// disposed, and later calls return at once.
		if (disposing && image != null)
		{
			image.Dispose();
		}
		disposed = true;
	}
}
