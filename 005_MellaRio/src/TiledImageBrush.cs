/*
 * Stores the settings for filling a shape with an image and turns them into a GDI+ TextureBrush
 * for a given path. Most numeric setters pin their input to a fixed range, so stored values always
 * lie inside it. IsEqual compares only the settings that matter for the current mode. CreateBrush
 * picks one of four ways to build the brush: locked, stretched, tiled or scaled. The image
 * assigned to BackgroundImage is disposed along with this object.
 */
using System;
using System.Drawing;

internal class TiledImageBrush : PictureWriter
{
    private Image image;

    private int rotation;

    private bool locked;

    private double offsetX;

    private double offsetY;

    private double opacity;

    private double density;

    private ImageAnchor anchor;

    private FillMode3 fillMode;

    private ImageLayout layout;

    private double skew;

    private double shear;

    private double tilt;

    private double gap;

    private double scale;

    private bool disposed;

    public Image BackgroundImage
    {
		get
		{
			return this.image;
		}
		set
		{
			this.image = value;
		}
	}

	public int Rotation
    {
		get
		{
			return this.rotation;
		}
		set
		{
			this.rotation = value;
		}
	}

	public bool Locked
    {
		get
		{
			return this.locked;
		}
		set
		{
			this.locked = value;
		}
	}

	public double OffsetX
    {
		get
		{
			return this.offsetX;
		}
		set
		{
			// Out-of-range input is pinned, not rejected: 3000 is stored as 2112 and -5000 as
			// -2112.
			this.offsetX = this.Clamp(value, -2112.0, 2112.0);
		}
	}

	public double OffsetY
    {
		get
		{
			return this.offsetY;
		}
		set
		{
			this.offsetY = this.Clamp(value, -2112.0, 2112.0);
		}
	}

	public double Opacity
    {
		get
		{
			return this.opacity;
		}
		set
		{
			// Opacity and Density share the range 0 to 100, so 150 is stored as 100 and -1 as 0.
			this.opacity = this.Clamp(value, 0.0, 100.0);
		}
	}

	public double Density
    {
		get
		{
			return this.density;
		}
		set
		{
			this.density = this.Clamp(value, 0.0, 100.0);
		}
	}

	public ImageAnchor Anchor
    {
		get
		{
			return this.anchor;
		}
		set
		{
			this.anchor = value;
		}
	}

	public FillMode3 FillMode
    {
		get
		{
			return this.fillMode;
		}
		set
		{
			this.fillMode = value;
		}
	}

	public ImageLayout Layout
    {
		get
		{
			return this.layout;
		}
		set
		{
			this.layout = value;
		}
	}

	public double Skew
    {
		get
		{
			return this.skew;
		}
		set
		{
			// Skew, Shear, Tilt and Gap share the range -100 to 100.
			this.skew = this.Clamp(value, -100.0, 100.0);
		}
	}

	public double Shear
    {
		get
		{
			return this.shear;
		}
		set
		{
			this.shear = this.Clamp(value, -100.0, 100.0);
		}
	}

	public double Tilt
    {
		get
		{
			return this.tilt;
		}
		set
		{
			this.tilt = this.Clamp(value, -100.0, 100.0);
		}
	}

	public double Gap
    {
		get
		{
			return this.gap;
		}
		set
		{
			this.gap = this.Clamp(value, -100.0, 100.0);
		}
	}

	/// <summary>
	/// NaN fails both comparisons, so it comes back unchanged rather than pinned.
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
		get
		{
			return this.scale;
		}
		set
		{
			// Negative input becomes 0, so CreateBrush must still guard against a zero scale;
			// input above 1E+09 is capped.
			if (value < 0.0)
			{
				this.scale = 0.0;
			}
			else
			{
				if (value > 1E+09)
				{
					this.scale = 1E+09;
				}
				else
				{
					this.scale = value;
				}
			}
		}
	}

	public bool IsEqual(TiledImageBrush other)
    {
        if (other == null)
        {
            return false;
        }
        // Images are compared only by pixel size, and only when both are set; a null image on
        // either side skips this check.
        if (this.image != null && other.image != null && this.image.Size != other.image.Size)
        {
            return false;
        }
        if (this.rotation != other.Rotation || this.locked != other.Locked)
        {
            return false;
        }
        // When locked, the offsets, opacity, density, anchor and fill mode decide equality, and
        // the layout settings are ignored.
        if (this.locked)
        {
            return this.offsetX == other.OffsetX && this.opacity == other.Opacity && this.offsetY == other.OffsetY && this.density == other.Density && this.Anchor == other.Anchor && this.FillMode == other.FillMode;
        }
        if (this.Layout != other.Layout)
        {
            return false;
        }
        // Stretched compares skew, shear, tilt and gap, Scaled compares only scale, and any other
        // layout needs no further checks.
        if (this.Layout == ImageLayout.Stretched)
        {
            return this.Skew == other.Skew && this.shear == other.shear && this.Tilt == other.Tilt && this.Gap == other.Gap;
        }
        if (this.Layout == ImageLayout.Scaled)
        {
            return this.Scale == other.Scale;
        }
        return true;
    }

    /// <summary>
    /// Offsets, opacity, density, skew, shear, tilt and gap stay at 0; scale starts at 1 so the
    /// scaled layout keeps the image's height-to-width ratio.
    /// </summary>
    public TiledImageBrush()
    {
        this.rotation = 0;
        this.locked = false;
        this.anchor = ImageAnchor.SourceOver;
        this.fillMode = FillMode3.Default;
        this.layout = ImageLayout.Stretched;
        this.scale = 1.0;
    }

    /// <summary>
    /// BackgroundImage must be set before this is called, because every branch reads its size or
    /// draws it.
    /// </summary>
    internal Brush CreateBrush(System.Drawing.Drawing2D.GraphicsPath path, float ratio)
    {
        if (this.locked)
        {
            // Moving the brush origin to the top-left of the path bounds makes the first tile
            // start at the shape's corner instead of at the device origin.
            RectangleF tileBounds = PathBounds.adsg(path);
            TextureBrush tileBrush = new TextureBrush(this.image, System.Drawing.Drawing2D.WrapMode.Tile);
            System.Drawing.Drawing2D.Matrix tileMatrix = new System.Drawing.Drawing2D.Matrix();
            tileMatrix.Translate(tileBounds.X, tileBounds.Y);
            tileBrush.Transform = tileMatrix;
            return tileBrush;
        }
        if (this.layout == ImageLayout.Stretched)
        {
            RectangleF bounds = PathBounds.adsg(path);
            // The bitmap is cut to whole pixels and the image fills it fully, so its aspect ratio
            // is not kept.
            Bitmap bitmap = new Bitmap((int)bounds.Width, (int)bounds.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            RectangleF destRect = new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height);
            RectangleF srcRect = new RectangleF(0f, 0f, (float)this.image.Width, (float)this.image.Height);
            graphics.DrawImage(this.image, destRect, srcRect, GraphicsUnit.Pixel);
            graphics.Dispose();
            TextureBrush brush = new TextureBrush(bitmap);
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Translate(bounds.X, bounds.Y);
            brush.Transform = matrix;
            bitmap.Dispose();
            return brush;
        }
        if (this.layout == ImageLayout.Tiled)
        {
            RectangleF bounds = PathBounds.adsg(path);
            // Width matches the bounds and height keeps the image ratio: for a 200x100 image and
            // bounds 300 wide, the bitmap is 300x150.
            Bitmap bitmap = new Bitmap((int)bounds.Width, (int)(this.image.Height * bounds.Width / this.image.Width));
            Graphics graphics = Graphics.FromImage(bitmap);
            RectangleF destRect = new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height);
            RectangleF srcRect = new RectangleF(0f, 0f, (float)this.image.Width, (float)this.image.Height);
            graphics.DrawImage(this.image, destRect, srcRect, GraphicsUnit.Pixel);
            graphics.Dispose();
            // With bounds 400 high and a tile 150 high, the remainder is 100, so the shift is
            // Y-50. Tiles then sit at Y-50, Y+100 and Y+250, and the last one ends exactly at the
            // bottom edge.
            int remainder = (int)bounds.Height % bitmap.Height;
            TextureBrush brush = new TextureBrush(bitmap);
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Translate(bounds.X, bounds.Y - (bitmap.Height - remainder));
            brush.Transform = matrix;
            bitmap.Dispose();
            return brush;
        }
        RectangleF scaledBounds = PathBounds.adsg(path);
        // Height is also divided by scale, with a non-positive scale treated as 1: with scale 2,
        // the 300x150 case above gives a tile 300x75.
        Bitmap scaledBitmap = new Bitmap((int)scaledBounds.Width, (int)(this.image.Height * scaledBounds.Width / this.image.Width / (this.scale > 0.0 ? this.scale : 1.0)));
        Graphics scaledGraphics = Graphics.FromImage(scaledBitmap);
        RectangleF scaledDest = new RectangleF(0f, 0f, (float)scaledBitmap.Width, (float)scaledBitmap.Height);
        RectangleF scaledSrc = new RectangleF(0f, 0f, (float)this.image.Width, (float)this.image.Height);
        scaledGraphics.DrawImage(this.image, scaledDest, scaledSrc, GraphicsUnit.Pixel);
        scaledGraphics.Dispose();
        // This uses the same bottom alignment as the tiled branch, so any partial tile falls at
        // the top of the shape.
        int scaledRemainder = (int)scaledBounds.Height % scaledBitmap.Height;
        TextureBrush scaledBrush = new TextureBrush(scaledBitmap);
        System.Drawing.Drawing2D.Matrix scaledMatrix = new System.Drawing.Drawing2D.Matrix();
        scaledMatrix.Translate(scaledBounds.X, scaledBounds.Y - (scaledBitmap.Height - scaledRemainder));
        scaledBrush.Transform = scaledMatrix;
        scaledBitmap.Dispose();
        return scaledBrush;
    }

    /// <summary>
    /// The finalizer passes false, so it only marks the object disposed; the managed image may
    /// already have been finalized and is not touched.
    /// </summary>
    ~TiledImageBrush()
    {
        this.Dispose(false);
    }
    
    /// <summary>
    /// Disposing also disposes the image assigned to BackgroundImage, so the caller must not use
    /// that image afterwards.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
    
    protected virtual void Dispose(bool disposing)
    {
        // The flag turns repeat calls into no-ops, so the image is disposed at most once.
        if (!this.disposed)
        {
            if (disposing)
            {
                if (this.image != null)
                {
                    this.image.Dispose();
                }
            }
            this.disposed = true;
        }
    }
}
