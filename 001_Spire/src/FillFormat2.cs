using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Fill settings of a table cell part.
/// </summary>
internal class FillFormat2 : IFillBrush
{
	private CacheContext owner;
	private spr᳭ kind;
	private Color baseColor;
	private sprῺ painter;
	private Color effectiveColor;
	private BrushKind mode;
	private bool hidden;
	internal bool needsRefresh;
	private object parent;
	private bool colorsPending = true;

	internal FillFormat2(CacheContext A_0, object A_1, spr᳭ A_2)
	{
		owner = A_0;
		parent = A_1;
		kind = A_2;

		effectiveColor = Color.Empty;
		baseColor = Color.Empty;
		hidden = false;
		needsRefresh = true;
		mode = BrushKind.ᜁ;

		painter = new sprῺ(this);
	}

	/// <summary>
	/// Gets the owner object.
	/// </summary>
	internal CacheContext Owner
	{
		get { return owner; }
	}

	/// <summary>
	/// Gets the part of the table this fill belongs to.
	/// </summary>
	internal spr᳭ Kind
	{
		get { return kind; }
	}

	public bool Hidden
	{
		get { return hidden; }
		set
		{
			hidden = value;
			needsRefresh = false;
		}
	}

	bool IFillBrush.ᜀ()
	{
		return this.Hidden;
	}

	void IFillBrush.ᜀ(bool A_0)
	{
		this.Hidden = A_0;
	}

	public Color BaseColor
	{
		get
		{
			if (mode == BrushKind.ᜀ)
				return Color.Empty;
			return baseColor;
		}
		set { baseColor = value; }
	}

	Color IFillBrush.ᜁ()
	{
		return this.BaseColor;
	}

	void IFillBrush.ᜀ(Color A_0)
	{
		this.BaseColor = A_0;
	}

	internal sprῺ Brushes
	{
		get { return painter; }
	}

	public IBrushProvider BrushProvider
	{
		get { return painter; }
	}

	IBrushProvider IFillBrush.ᜂ()
	{
		return this.BrushProvider;
	}

	public Color EffectiveColor
	{
		get
		{
			if (mode == BrushKind.ᜀ)
				return Color.Empty;
			return effectiveColor;
		}
		set { effectiveColor = value; }
	}

	Color IFillBrush.ᜃ()
	{
		return this.EffectiveColor;
	}

	public BrushKind Mode
	{
		get { return mode; }
		set { mode = value; }
	}

	/// <summary>
	/// Indicates whether the fill is painted by the brush provider.
	/// </summary>
	internal bool IsFilled
	{
		get
		{
			return mode == BrushKind.ᜃ
				|| mode == BrushKind.ᜅ
				|| mode == BrushKind.ᜄ;
		}
	}

	internal bool IsOpaque
	{
		get
		{
			if (IsFilled)
				return false;

			if (mode == BrushKind.ᜀ)
				return true;

			return effectiveColor.A <= 250;
		}
	}

	/// <summary>
	/// Determines if this instance fills the same way as another one.
	/// </summary>
	/// <param name="A_0">Second fill to compare.</param>
	/// <returns><c>True</c> if both instances are same.</returns>
	public bool Matches(FillFormat2 A_0)
	{
		if (IsFilled || A_0.IsFilled)
		{
			if (IsFilled != A_0.IsFilled)
				return false;

			Bitmap bmp1 = new Bitmap(100, 100);
			Graphics graphics1 = Graphics.FromImage(bmp1);
			RectangleF rc = new RectangleF(0f, 0f, 100f, 100f);
			Brush brush1 = CreateBrush(rc);
			graphics1.FillRectangle(brush1, rc);
			Bitmap bmp2 = new Bitmap(100, 100);
			Graphics graphics2 = Graphics.FromImage(bmp2);
			Brush brush2 = A_0.CreateBrush(rc);
			graphics2.FillRectangle(brush2, rc);
			ImageComparer comparer = new ImageComparer();
			bool result = comparer.CompareBitmaps(bmp1, bmp2);
			graphics1.Dispose();
			graphics2.Dispose();
			bmp1.Dispose();
			bmp2.Dispose();
			return result;
		}

		if (Mode != A_0.Mode)
			return false;

		if (!BaseColor.Equals(A_0.BaseColor))
			return false;

		return EffectiveColor.Equals(A_0.EffectiveColor);
	}

	/// <summary>
	/// Sets the fill color while the fill style is undefined.
	/// </summary>
	internal void ApplyColor(Color A_0)
	{
		if (mode == BrushKind.ᜁ)
		{
			EffectiveColor = A_0;
		}
	}

	/// <summary>
	/// Calculates the fill color from the table style.
	/// </summary>
	internal void RecomputeColors()
	{
		if (mode != BrushKind.ᜁ || !colorsPending)
			return;

		int keyId = 18;
		string key = Spire.Presentation.Collections.TextLineFormatCollection.b("", keyId);
		var palette = owner.ᜩ().ᜀ();
		Color baseTone = palette.ᜂ(key);
		int styleId;

		switch (kind)
		{
			case spr᳭.ᜀ:
				if (owner.__n9ba8e90e2376b82eff7294a5() > 40)
					effectiveColor = baseTone;
				else
					effectiveColor = palette.ᜂ(key);
				effectiveColor = Color.FromArgb(255, effectiveColor);
				break;
			case spr᳭.ᜁ:
				if (!owner.ᜪ())
					ApplyDefaultColor(true);
				else
					mode = BrushKind.ᜀ;
				break;
			case spr᳭.ᜃ:
			case spr᳭.ᜄ:
				ApplyDefaultColor(false);
				break;
			case spr᳭.ᜎ:
				styleId = owner.__n9ba8e90e2376b82eff7294a5();
				if (styleId > 48)
					break;

				if (styleId == 1 || styleId == 9 || styleId == 17 || styleId == 25 || styleId == 41)
					effectiveColor = palette.ᜀ(baseTone, 0.25);
				else if (styleId == 2 || styleId == 10 || styleId == 18 || styleId == 26)
					effectiveColor = palette.ᜀ(baseTone, 0.05);
				else if (styleId <= 8)
					effectiveColor = palette.ᜁ(palette.ᜂ(key + (styleId - 2)), 0.25);
				else if (styleId <= 16)
					effectiveColor = palette.ᜀ(palette.ᜂ(key + (styleId - 10)), 0.25);
				else if (styleId <= 24)
					effectiveColor = palette.ᜀ(palette.ᜂ(key + (styleId - 18)), 0.25);
				else if (styleId <= 32)
					effectiveColor = palette.ᜀ(palette.ᜂ(key + (styleId - 26)), 0.25);
				else if (styleId <= 40 || styleId == 42)
					effectiveColor = palette.ᜂ(key);
				else
					effectiveColor = palette.ᜀ(palette.ᜂ(key + (styleId - 42)), 0.25);
				effectiveColor = Color.FromArgb(255, effectiveColor);
				break;
			case spr᳭.ᜏ:
				styleId = owner.__n9ba8e90e2376b82eff7294a5();
				if (styleId > 48)
					break;

				if (styleId == 1 || styleId == 9 || styleId == 17 || styleId == 25 || styleId == 33 || styleId == 41)
					effectiveColor = palette.ᜀ(baseTone, 0.85);
				else if (styleId == 2 || styleId == 10 || styleId == 18 || styleId == 26 || styleId == 34)
					effectiveColor = palette.ᜀ(baseTone, 0.95);
				else if (styleId == 42)
					effectiveColor = baseTone;
				else if (styleId <= 8)
					effectiveColor = palette.ᜀ(palette.ᜂ(key + (styleId - 2)), 0.25);
				else if (styleId <= 16)
					effectiveColor = palette.ᜁ(palette.ᜂ(key + (styleId - 10)), 0.25);
				else if (styleId <= 24)
					effectiveColor = palette.ᜁ(palette.ᜂ(key + (styleId - 18)), 0.25);
				else if (styleId <= 32)
					effectiveColor = palette.ᜁ(palette.ᜂ(key + (styleId - 26)), 0.25);
				else if (styleId <= 40)
					effectiveColor = palette.ᜁ(palette.ᜂ(key + (styleId - 34)), 0.25);
				else
					effectiveColor = palette.ᜁ(palette.ᜂ(key + (styleId - 42)), 0.25);
				effectiveColor = Color.FromArgb(255, effectiveColor);
				break;
		}

		colorsPending = false;
	}

	/// <summary>
	/// Sets the default fill color.
	/// </summary>
	/// <param name="A_0">Whether styles up to 32 get a color as well.</param>
	private void ApplyDefaultColor(bool A_0)
	{
		int keyId = 9;
		int styleId = owner.__n9ba8e90e2376b82eff7294a5();

		if (styleId <= 32 && !A_0)
			return;

		string key = Spire.Presentation.Collections.TextLineFormatCollection.b("", keyId);
		var palette = owner.ᜩ().ᜀ();

		if (styleId > 40)
			effectiveColor = palette.ᜀ(palette.ᜂ(key), 0.95);
		else if (styleId > 34)
			effectiveColor = palette.ᜀ(palette.ᜂ(key + (styleId - 34)), 0.2);
		else if (styleId > 32)
			effectiveColor = palette.ᜀ(palette.ᜂ(key), 0.2);
		else
			effectiveColor = palette.ᜂ(key);

		effectiveColor = Color.FromArgb(255, effectiveColor);
	}

	/// <summary>
	/// Fills a region with current setting.
	/// </summary>
	/// <param name="A_0">Rectangle that determines fill area.</param>
	internal void ApplyToRectangle(Rectangle A_0)
	{
		ApplyToRectangle(new RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height));
	}

	/// <summary>
	/// Fills a region with current setting.
	/// </summary>
	/// <param name="A_0">Rectangle that determines fill area.</param>
	internal void ApplyToRectangle(RectangleF A_0)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(A_0);
		ApplyToPath(path, 1f);
	}

	/// <summary>
	/// Fills a region with current setting.
	/// </summary>
	/// <param name="A_0">Graphics path that determines fill area.</param>
	internal void ApplyToPath(GraphicsPath A_0)
	{
		ApplyToPath(A_0, 1f);
	}

	/// <summary>
	/// Fills a region with current setting.
	/// </summary>
	/// <param name="A_0">Path that determines region to be filled.</param>
	/// <param name="A_1">Intensity.</param>
	internal void ApplyToPath(GraphicsPath A_0, float A_1)
	{
		DrawFill(A_0, A_1, A_0);
	}

	/// <summary>
	/// Fills a rectangle with a brush built for another path.
	/// </summary>
	internal void ApplyToRectangle(Rectangle A_0, GraphicsPath A_1)
	{
		RectangleF rc = new RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height);
		ApplyToRectangle(rc, A_1);
	}

	/// <summary>
	/// Fills a rectangle with a brush built for another path.
	/// </summary>
	internal void ApplyToRectangle(RectangleF A_0, GraphicsPath A_1)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(A_0);
		DrawFill(path, 1f, A_1);
	}

	/// <summary>
	/// Fills a path with a brush built for another path.
	/// </summary>
	internal void ApplyToPath(GraphicsPath A_0, GraphicsPath A_1)
	{
		DrawFill(A_0, 1f, A_1);
	}

	/// <summary>
	/// Fills a path with a brush built for the brush path.
	/// </summary>
	/// <param name="A_0">Path to be filled.</param>
	/// <param name="A_1">Intensity.</param>
	/// <param name="A_2">Path the brush is built for.</param>
	internal void DrawFill(GraphicsPath A_0, float A_1, GraphicsPath A_2)
	{
		if (Mode != BrushKind.ᜀ
			&& A_0 != null
			&& A_2 != null)
		{
			Brush brush = CreateBrush(A_2, A_1);
			RenderContext5 context = owner.ᝀ();
			context.ᜀ(brush, A_0);
			ReleaseBrush(brush);
		}
	}

	/// <summary>
	/// Creates brush for specified rectangle.
	/// </summary>
	/// <param name="A_0">Rectangle that determines fill area.</param>
	internal Brush CreateBrush(Rectangle A_0)
	{
		RectangleF rc = new RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height);
		return CreateBrush(rc);
	}

	/// <summary>
	/// Creates brush for specified rectangle.
	/// </summary>
	/// <param name="A_0">Rectangle that determines fill area.</param>
	internal Brush CreateBrush(RectangleF A_0)
	{
		GraphicsPath gp = new GraphicsPath();
		gp.AddRectangle(A_0);

		return CreateBrush(gp, 1f);
	}

	/// <summary>
	/// Creates brush for specified path.
	/// </summary>
	/// <param name="A_0">Graphics path that determines fill area.</param>
	internal Brush CreateBrush(GraphicsPath A_0)
	{
		return CreateBrush(A_0, 1f);
	}

	/// <summary>
	/// Creates brush for specified path.
	/// </summary>
	/// <param name="A_0">Graphics path that determines fill area.</param>
	/// <param name="A_1">Intensity.</param>
	internal Brush CreateBrush(GraphicsPath A_0, float A_1)
	{
		RecomputeColors(); // Ensure colors are defined.
		bool useBase = NeedsUpdate(); // Decide what color should be used.

		if (IsFilled)
		{
			return painter.FillPath(A_0, useBase, A_1);
		}

		Color c = useBase ? baseColor : effectiveColor;
		return new SolidBrush(Color.FromArgb(c.A,
			(int)(c.R * A_1),
			(int)(c.G * A_1),
			(int)(c.B * A_1)));
	}

	/// <summary>
	/// Releases this brush.
	/// </summary>
	private void ReleaseBrush(Brush A_0)
	{
		if (IsFilled)
		{
			painter.ReleaseBrush(A_0);
		}
		else
		{
			A_0.Dispose();
		}
	}

	/// <summary>
	/// Indicates whether the base color is used instead of the style color.
	/// </summary>
	internal bool NeedsUpdate()
	{
		if (kind != spr᳭.ᜇ)
			return false;

		IBulletStyle style = (IBulletStyle)parent;

		if (needsRefresh)
			return style.ᜑ().ᜁ().ᜎ().ᜂ() && style.ᜊ();

		return Hidden && style.ᜊ();
	}
}
