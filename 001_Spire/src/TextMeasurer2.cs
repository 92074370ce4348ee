/*
 * Measures text, regions and font heights through one GDI+ Graphics surface, which it either
 * creates itself or receives from the caller. The parameterless constructor creates a 1×1 bitmap
 * and draws on it, so measurements work without a visible window. Each MeasureString overload
 * holds the lock object from LockProvider.rek() around the call, but region, font-height and
 * character-range calls take no lock. Results come back in the current PageUnit and Transform, so
 * set those before measuring.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Threading;

internal class TextMeasurer2 : ITextMeasure {
	/// <summary>
	/// Set only by the parameterless constructor; stays null when a Graphics is passed in.
	/// </summary>
	private Bitmap bitmap;
	private Graphics graphics;
	internal TextMeasurer2() {
		// A one-pixel image is enough, because only measuring is done on it and no text is
		// rendered into it.
		bitmap = new Bitmap(1, 1);
		graphics = Graphics.FromImage(bitmap);
	}

	/// <summary>
	/// Uses the caller's Graphics as it is, so its current page unit and transform apply to every
	/// measurement.
	/// </summary>
	internal TextMeasurer2(Graphics graphics) {
		this.graphics = graphics;
	}

	public GraphicsUnit PageUnit {
		get {
			return graphics.PageUnit;
		}
		set {
			graphics.PageUnit = value;
		}
	}

	public Matrix Transform {
		get {
			return graphics.Transform;
		}
		set {
			graphics.Transform = value;
		}
	}

	public RectangleF GetRegionBounds(Region region) {
		return region.GetBounds(graphics);
	}

	public bool IsVisibleRegion(Region region) {
		return !region.IsEmpty(graphics);
	}

	public float GetFontHeight(Font font) {
		return font.GetHeight(graphics);
	}

	public Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat format) {
		return graphics.MeasureCharacterRanges(text, font, layoutRect, format);
	}

	public SizeF MeasureString(string text, Font font) {
		// Monitor.Enter is called before the try, so Exit runs only once the lock is actually
		// held; the result is copied out under the lock.
		object obj = LockProvider.rek();
		Monitor.Enter(obj);
		SizeF result;
		try {
			result = graphics.MeasureString(text, font);
		} finally {
			Monitor.Exit(obj);
		}
		return result;
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea) {
		object obj = LockProvider.rek();
		Monitor.Enter(obj);
		SizeF result;
		try {
			result = graphics.MeasureString(text, font, layoutArea);
		} finally {
			Monitor.Exit(obj);
		}
		return result;
	}

	public SizeF MeasureString(string text, Font font, int width) {
		object obj = LockProvider.rek();
		Monitor.Enter(obj);
		SizeF result;
		try {
			result = graphics.MeasureString(text, font, width);
		} finally {
			Monitor.Exit(obj);
		}
		return result;
	}

	public SizeF MeasureString(string text, Font font, PointF origin, StringFormat format) {
		object obj = LockProvider.rek();
		Monitor.Enter(obj);
		SizeF result;
		try {
			result = graphics.MeasureString(text, font, origin, format);
		} finally {
			Monitor.Exit(obj);
		}
		return result;
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format) {
		object obj = LockProvider.rek();
		Monitor.Enter(obj);
		SizeF result;
		try {
			result = graphics.MeasureString(text, font, layoutArea, format);
		} finally {
			Monitor.Exit(obj);
		}
		return result;
	}

	public SizeF MeasureString(string text, Font font, int width, StringFormat format) {
		object obj = LockProvider.rek();
		Monitor.Enter(obj);
		SizeF result;
		try {
			result = graphics.MeasureString(text, font, width, format);
		} finally {
			Monitor.Exit(obj);
		}
		return result;
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled) {
		object obj = LockProvider.rek();
		Monitor.Enter(obj);
		SizeF result;
		try {
			result = graphics.MeasureString(text, font, layoutArea, format, out charactersFitted, out linesFilled);
		} finally {
			Monitor.Exit(obj);
		}
		return result;
	}

	public float GetFontAscent(Font font) {
		return 0f;
	}

	public float GetFontDescent(Font font) {
		return 0f;
	}

	public GraphicsUnit GetPageUnit() {
		return PageUnit;
	}

	/// <summary>
	/// Changes the unit of every later measurement; for example, a width measured under Point comes
	/// back smaller than the same width under Pixel on a screen above 72 dpi.
	/// </summary>
	public void SetPageUnit(GraphicsUnit value) {
		PageUnit = value;
	}

	public Matrix GetTransform() {
		return Transform;
	}

	public void SetTransform(Matrix value) {
		Transform = value;
	}

	/// <summary>
	/// The font's line spacing on this surface, in its page units (GDI+ Font.GetHeight).
	/// </summary>
	public float GetLineSpacing(Font font) {
		return font.GetHeight(graphics);
	}

	/// <summary>
	/// Disposes the Graphics whichever constructor supplied it, including one passed in by the
	/// caller; after this, any measuring call finds graphics null and throws.
	/// </summary>
	public void Reset() {
		if (graphics != null) {
			graphics.Dispose();
			graphics = null;
		}
		if (bitmap != null) {
			bitmap.Dispose();
			bitmap = null;
		}
	}
}
