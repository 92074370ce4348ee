/*
 * Holds the settings for filling a shape with an image and turns them into a GDI+ TextureBrush
 * fitted to a path's bounds. Setters keep numeric settings within fixed ranges, through Clamp or,
 * for scale, their own checks. IsSameAs compares two fills only on the settings that their
 * mirrored flag and fill mode make relevant. CreateBrush checks the mirrored flag first, then the
 * fill mode, to choose how the image is resampled and where the tiles are anchored. Dispose(true)
 * also disposes the image given to SetImage, so callers must not use that image after disposing
 * the fill.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class TextureFill : IRenderContext
{
	private Image image;
	private int step;
	private bool mirrored;
	private double angle;
	private double tilt;
	private double contrast;
	private double brightness;
	private Anchor anchor;
	private ImageSource quality;
	private FillMode2 fillMode;
	private double panX;
	private double panY;
	private double shiftY;
	private double shiftX;
	private double scale;
	private bool disposed;
	/// <summary>
	/// Fields not set here start at zero. Angle, tilt, contrast, brightness, pan and shift
	/// therefore begin at 0, while scale begins at 1.
	/// </summary>
	public TextureFill()
	{
		this.step = 0;
		this.mirrored = false;
		this.anchor = global::Anchor.Bottom;
		this.quality = ImageSource.Default;
		this.fillMode = FillMode2.Stretch;
		this.scale = 1.0;
	}
	public Image GetImage()
	{
		return this.image;
	}
	public void SetImage(Image value)
	{
		this.image = value;
	}
	public int Step()
	{
		return this.step;
	}
	public void SetStep(int value)
	{
		this.step = value;
	}
	public bool Mirrored()
	{
		return this.mirrored;
	}
	public void SetMirrored(bool value)
	{
		this.mirrored = value;
	}
	public double Angle()
	{
		return this.angle;
	}
	public void SetAngle(double value)
	{
		// Values outside ±2112 are pinned to the nearer end, not rejected. Tilt uses the same
		// range.
		this.angle = this.Clamp(value, -2112.0, 2112.0);
	}
	public double Tilt()
	{
		return this.tilt;
	}
	public void SetTilt(double value)
	{
		this.tilt = this.Clamp(value, -2112.0, 2112.0);
	}
	public double Contrast()
	{
		return this.contrast;
	}
	public void SetContrast(double value)
	{
		this.contrast = this.Clamp(value, 0.0, 100.0);
	}
	public double Brightness()
	{
		return this.brightness;
	}
	public void SetBrightness(double value)
	{
		this.brightness = this.Clamp(value, 0.0, 100.0);
	}
	public Anchor Anchor()
	{
		return this.anchor;
	}
	public void SetAnchor(Anchor value)
	{
		this.anchor = value;
	}
	public ImageSource Quality()
	{
		return this.quality;
	}
	public void SetQuality(ImageSource value)
	{
		this.quality = value;
	}
	public FillMode2 FillMode()
	{
		return this.fillMode;
	}
	public void SetFillMode(FillMode2 value)
	{
		this.fillMode = value;
	}
	public double PanX()
	{
		return this.panX;
	}
	public void SetPanX(double value)
	{
		// Pan and shift values share the range -100 to 100.
		this.panX = this.Clamp(value, -100.0, 100.0);
	}
	public double PanY()
	{
		return this.panY;
	}
	public void SetPanY(double value)
	{
		this.panY = this.Clamp(value, -100.0, 100.0);
	}
	public double ShiftY()
	{
		return this.shiftY;
	}
	public void SetShiftY(double value)
	{
		this.shiftY = this.Clamp(value, -100.0, 100.0);
	}
	public double ShiftX()
	{
		return this.shiftX;
	}
	public void SetShiftX(double value)
	{
		this.shiftX = this.Clamp(value, -100.0, 100.0);
	}
	/// <summary>
	/// NaN fails both comparisons, so it is returned unchanged and can reach the stored field.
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
	public double Scale()
	{
		return this.scale;
	}
	public void SetScale(double value)
	{
		// Scale is held within 0 to 1E+09. Zero is allowed here; the brush then draws tiles at the
		// default scale of 1.
		if (value > 1E+09)
		{
			this.scale = 1E+09;
			return;
		}
		if (value < 0.0)
		{
			this.scale = 0.0;
			return;
		}
		this.scale = value;
	}
	/// <summary>
	/// Images are compared only by size, and only when both are set; a null image on either side
	/// skips that check. Once step and mirrored match, mirrored fills are decided by angle,
	/// contrast, tilt, brightness, anchor and quality. Non-mirrored fills compare pan and shift for
	/// Stretch, scale for Tile, and nothing more for other modes.
	/// </summary>
	public bool IsSameAs(TextureFill other)
	{
		if (other == null)
		{
			return false;
		}
		if (this.image != null && other.image != null && this.image.Size != other.image.Size)
		{
			return false;
		}
		if (this.step != other.Step() || this.mirrored != other.Mirrored())
		{
			return false;
		}
		if (this.mirrored)
		{
			return this.angle == other.Angle() && this.contrast == other.Contrast() && this.tilt == other.Tilt() && this.brightness == other.Brightness() && this.Anchor() == other.Anchor() && this.Quality() == other.Quality();
		}
		if (this.FillMode() != other.FillMode())
		{
			return false;
		}
		if (this.FillMode() == FillMode2.Stretch)
		{
			return this.PanX() == other.PanX() && this.panY == other.panY && this.ShiftY() == other.ShiftY() && this.ShiftX() == other.ShiftX();
		}
		if (this.FillMode() == FillMode2.Tile)
		{
			return this.Scale() == other.Scale();
		}
		return true;
	}
	/// <summary>
	/// Every branch builds a new TextureBrush; the non-mirrored branches also build a bitmap and
	/// Graphics, freed once the brush is made. The caller owns the brush. The image must be non-null
	/// here, and for the fit-width and scaled branches its width must be nonzero.
	/// </summary>
	internal Brush CreateBrush(GraphicsPath path, float factor)
	{
		// The mirrored branch ignores the fill mode and does no resampling. It tiles the image at
		// its own pixel size, with the first tile's top-left at the top-left of the bounds.
		if (this.mirrored)
		{
			RectangleF rectangleF = PathBounds.adrq(path);
			TextureBrush textureBrush3 = new TextureBrush(this.image, WrapMode.Tile);
			Matrix matrix3 = new Matrix();
			matrix3.Translate(rectangleF.X, rectangleF.Y);
			textureBrush3.Transform = matrix3;
			return textureBrush3;
		}
		if (this.fillMode == FillMode2.Stretch)
		{
			RectangleF rectangleF = PathBounds.adrq(path);
			// Float-to-int casts truncate, so bounds under one pixel in either direction produce a
			// zero size, which Bitmap rejects.
			Bitmap bitmap = new Bitmap((int)rectangleF.Width, (int)rectangleF.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			RectangleF dstRect = new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height);
			RectangleF srcRect = new RectangleF(0f, 0f, (float)this.image.Width, (float)this.image.Height);
			graphics.DrawImage(this.image, dstRect, srcRect, GraphicsUnit.Pixel);
			graphics.Dispose();
			// The whole image is scaled into one bitmap the size of the bounds, so a single tile
			// exactly covers the path's bounding box.
			TextureBrush textureBrush = new TextureBrush(bitmap);
			Matrix matrix = new Matrix();
			matrix.Translate(rectangleF.X, rectangleF.Y);
			textureBrush.Transform = matrix;
			bitmap.Dispose();
			return textureBrush;
		}
		if (this.fillMode == FillMode2.FitWidth)
		{
			RectangleF rectangleF = PathBounds.adrq(path);
			// The height keeps the image's aspect ratio at the width of the bounds. For example, a
			// 200x100 image in bounds 300 wide gives a 300x150 tile.
			Bitmap bitmap2 = new Bitmap((int)rectangleF.Width, (int)((float)this.image.Height * rectangleF.Width / (float)this.image.Width));
			Graphics graphics2 = Graphics.FromImage(bitmap2);
			RectangleF dstRect2 = new RectangleF(0f, 0f, (float)bitmap2.Width, (float)bitmap2.Height);
			RectangleF srcRect2 = new RectangleF(0f, 0f, (float)this.image.Width, (float)this.image.Height);
			graphics2.DrawImage(this.image, dstRect2, srcRect2, GraphicsUnit.Pixel);
			graphics2.Dispose();
			// num is the height left over after whole tiles fit. Shifting the origin up by (tile
			// height - num) lines a tile's bottom edge up with the bottom of the bounds. With
			// bounds Y=20, height 400 and a 150-high tile: num=100, origin Y=20-50=-30, and
			// -30+3*150=420, which is the bottom.
			int num = (int)rectangleF.Height % bitmap2.Height;
			TextureBrush textureBrush2 = new TextureBrush(bitmap2);
			Matrix matrix2 = new Matrix();
			matrix2.Translate(rectangleF.X, rectangleF.Y - (float)(bitmap2.Height - num));
			textureBrush2.Transform = matrix2;
			bitmap2.Dispose();
			return textureBrush2;
		}
		// Every fill mode other than Stretch and FitWidth reaches this branch.
		RectangleF bounds = PathBounds.adrq(path);
		// Dividing by scale makes each tile shorter as scale grows; a scale of 0 is drawn at the
		// default scale of 1.
		Bitmap scaledBitmap = new Bitmap((int)bounds.Width, (int)((double)((float)this.image.Height * bounds.Width / (float)this.image.Width) / (this.scale > 0.0 ? this.scale : 1.0)));
		Graphics scaledGraphics = Graphics.FromImage(scaledBitmap);
		RectangleF scaledDstRect = new RectangleF(0f, 0f, (float)scaledBitmap.Width, (float)scaledBitmap.Height);
		RectangleF scaledSrcRect = new RectangleF(0f, 0f, (float)this.image.Width, (float)this.image.Height);
		scaledGraphics.DrawImage(this.image, scaledDstRect, scaledSrcRect, GraphicsUnit.Pixel);
		scaledGraphics.Dispose();
		// The tile keeps the full bounds width and only its height is divided by scale, with the
		// same bottom alignment as fit-width. For example, scale 2 makes the 150-high tile 75
		// high: num2=400%75=25, origin Y=20-(75-25)=-30, and -30+6*75=420.
		int num2 = (int)bounds.Height % scaledBitmap.Height;
		TextureBrush scaledBrush = new TextureBrush(scaledBitmap);
		Matrix scaledMatrix = new Matrix();
		scaledMatrix.Translate(bounds.X, bounds.Y - (float)(scaledBitmap.Height - num2));
		scaledBrush.Transform = scaledMatrix;
		scaledBitmap.Dispose();
		return scaledBrush;
	}
	~TextureFill()
	{
		this.Dispose(false);
	}
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}
	/// <summary>
	/// The finalizer passes false and leaves the image untouched, because other managed objects may
	/// already be finalized at that point. Once disposed is set, further calls do nothing.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!this.disposed)
		{
			if (disposing && this.image != null)
			{
				this.image.Dispose();
			}
			this.disposed = true;
		}
	}
}
