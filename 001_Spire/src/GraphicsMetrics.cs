/*
 * Answers text and geometry measurement questions through a System.Drawing Graphics: string sizes,
 * font heights, region bounds and emptiness, and per-character regions. Each answer depends on
 * that Graphics' current PageUnit and Transform. The parameterless constructor creates and owns
 * both a 1x1 bitmap and a Graphics drawn on it. The other constructor takes a caller's Graphics
 * and no bitmap, but Dispose still disposes that Graphics. Every MeasureString overload runs
 * inside a lock on the object returned by GraphicsLock.ᜀ(); the region, height and character-range
 * calls run without it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

class GraphicsMetrics : IGraphicsMetrics
{
	private Bitmap bitmap;
	private Graphics graphics;

	internal GraphicsMetrics()
	{
		// A 1x1 bitmap is enough because this class only measures and never draws, and
		// Graphics.FromImage needs an image to bind to.
		this.bitmap = new Bitmap ( 1, 1 );
		this.graphics = Graphics.FromImage ( this.bitmap );
	}

	internal GraphicsMetrics( Graphics graphics )
	{
		// The bitmap stays null here, so Dispose releases only this Graphics, which the caller
		// therefore hands over.
		this.graphics = graphics;
	}

	public GraphicsUnit PageUnit
	{
		get { return this.graphics.PageUnit; }
		set { this.graphics.PageUnit = value; }
	}

	public Matrix Transform
	{
		// The Graphics.Transform getter returns a copy, so changes to the returned Matrix take
		// effect only once it is assigned back.
		get { return this.graphics.Transform; }
		set { this.graphics.Transform = value; }
	}

	Matrix IGraphicsMetrics.ᜁ ()
	{
		return this.Transform;
	}

	public RectangleF GetRegionBounds( Region region )
	{
		// The bounds come out in the coordinate space set by PageUnit and Transform, so changing
		// either one first changes the result.
		return region.GetBounds ( this.graphics );
	}

	public bool IsRegionEmpty( Region region )
	{
		return region.IsEmpty ( this.graphics );
	}

	public float GetFontHeight( Font font )
	{
		return font.GetHeight ( this.graphics );
	}

	float IGraphicsMetrics.ᜀ ( Font font )
	{
		return this.GetFontHeight ( font );
	}

	public Region[] MeasureCharacterRegions( string text, Font font, RectangleF layoutRect, StringFormat format )
	{
		return this.graphics.MeasureCharacterRanges ( text, font, layoutRect, format );
	}

	public SizeF MeasureString( string text, Font font )
	{
		lock ( GraphicsLock.ᜀ () )
		{
			return this.graphics.MeasureString ( text, font );
		}
	}

	public SizeF MeasureString( string text, Font font, SizeF layoutArea )
	{
		lock ( GraphicsLock.ᜀ () )
		{
			return this.graphics.MeasureString ( text, font, layoutArea );
		}
	}

	public SizeF MeasureString( string text, Font font, int width )
	{
		lock ( GraphicsLock.ᜀ () )
		{
			return this.graphics.MeasureString ( text, font, width );
		}
	}

	public SizeF MeasureString( string text, Font font, PointF origin, StringFormat format )
	{
		lock ( GraphicsLock.ᜀ () )
		{
			return this.graphics.MeasureString ( text, font, origin, format );
		}
	}

	public SizeF MeasureString( string text, Font font, SizeF layoutArea, StringFormat format )
	{
		lock ( GraphicsLock.ᜀ () )
		{
			return this.graphics.MeasureString ( text, font, layoutArea, format );
		}
	}

	public SizeF MeasureString( string text, Font font, int width, StringFormat format )
	{
		lock ( GraphicsLock.ᜀ () )
		{
			return this.graphics.MeasureString ( text, font, width, format );
		}
	}

	/// <summary>
	/// charactersFitted and linesFilled report how much of text fit inside layoutArea under format.
	/// </summary>
	public SizeF MeasureString( string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled )
	{
		lock ( GraphicsLock.ᜀ () )
		{
			return this.graphics.MeasureString ( text, font, layoutArea, format, out charactersFitted, out linesFilled );
		}
	}

	public float GetLineSpacing( Font font )
	{
		return 0.0f;
	}

	float IGraphicsMetrics.ᜁ ( Font font )
	{
		return this.GetLineSpacing ( font );
	}

	public float GetFontOffset( Font font )
	{
		return 0.0f;
	}

	public void Dispose()
	{
		// Nulling each field after disposing it makes a second Dispose call do nothing.
		if ( this.graphics != null )
		{
			this.graphics.Dispose ();
			this.graphics = null;
		}
		if ( this.bitmap != null )
		{
			this.bitmap.Dispose ();
			this.bitmap = null;
		}
	}
}
