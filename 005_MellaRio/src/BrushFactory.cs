/*
 * Builds GDI+ fill brushes for an element of a ChartArea and fills paths with them, working out
 * theme-based colors on first use. Its fill kind, fore and back colors and TextureFill2 helper are
 * exposed through IPaddingStyle. The first brush request runs ApplyThemeColor, which sets
 * backColor from theme keys chosen by the chart area's method_20() value and then clears
 * needsThemeColor, so colors set later through set_Shadow stay in place. Every fill method ends in
 * DrawPath, which creates a brush, passes it with the target path to
 * chartArea.method_29().imethod_84, and releases it through ReleaseBrush. Image kinds go through
 * the texture helper; all other kinds produce a SolidBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet;

internal class BrushFactory: IDisposable, IPaddingStyle
{
	/// <summary>
	/// Owning chart area: the source of theme colors, of the method_20() value that selects them,
	/// and of the drawing target used by DrawPath.
	/// </summary>
	private ChartArea chartArea;

	/// <summary>
	/// Chooses the ApplyThemeColor branch, and only const_7 lets HasAlternateFill return true.
	/// </summary>
	private FillKind fillKind;

	/// <summary>
	/// Used for solid brushes only when HasAlternateFill is true; otherwise backColor is used.
	/// </summary>
	private Color foreColor;

	/// <summary>
	/// Builds and releases brushes for image kinds; it is disposed in DisposeCore.
	/// </summary>
	private TextureFill2 texture;

	private Color backColor;

	/// <summary>
	/// Value0 makes the color getters return Color.Empty, Value1 is the only kind ApplyThemeColor
	/// acts on, and Value3–Value5 are the image kinds.
	/// </summary>
	private FontWeight2 kind;

	private bool enabled;

	/// <summary>
	/// Cleared by set_Enabled; decides which object chain HasAlternateFill queries.
	/// </summary>
	internal bool isDefault;

	/// <summary>
	/// Cast to DataPoint when fillKind is const_7, so for that kind it must be a DataPoint or the
	/// cast throws.
	/// </summary>
	private object parent;

	/// <summary>
	/// Stays true until ApplyThemeColor gets past its guard, so theme resolution runs at most once.
	/// </summary>
	private bool needsThemeColor;

	private bool disposed;

	/// <summary>
	/// Starts as a Value1 fill with empty colors and needsThemeColor set, so the first brush
	/// request resolves theme colors; the texture helper receives this instance as its owner.
	/// </summary>
	internal BrushFactory(ChartArea chartArea, object parent, FillKind fillKind)
	{
		this.needsThemeColor = true;
		this.chartArea = chartArea;
		this.parent = parent;
		this.fillKind = fillKind;
		this.backColor = Color.Empty;
		this.foreColor = Color.Empty;
		this.enabled = false;
		this.isDefault = true;
		this.kind = FontWeight2.Value1;
		this.texture = new TextureFill2(this);
	}

	internal ChartArea Owner()
	{
		return this.chartArea;
	}

	internal FillKind FillType()
	{
		return this.fillKind;
	}

	bool IPaddingStyle.get_Enabled()
	{
		return this.enabled;
	}

	/// <summary>
	/// Any explicit assignment, even of false, marks the style as non-default, which switches the
	/// lookup chain used by HasAlternateFill.
	/// </summary>
	void IPaddingStyle.set_Enabled(bool value)
	{
		this.enabled = value;
		this.isDefault = false;
	}

	/// <summary>
	/// Value0 hides the stored color without erasing it, so switching kind back brings it back.
	/// </summary>
	Color IPaddingStyle.get_Color()
	{
		if (this.kind == FontWeight2.Value0)
		{
			return Color.Empty;
		}
		return this.foreColor;
	}

	public void set_Color(Color value)
	{
		this.foreColor = value;
	}

	internal TextureFill2 Texture()
	{
		return this.texture;
	}

	IFillPatterns IPaddingStyle.get_Container()
	{
		return this.texture;
	}

	Color IPaddingStyle.get_Shadow()
	{
		if (this.kind == FontWeight2.Value0)
		{
			return Color.Empty;
		}
		return this.backColor;
	}

	public void set_Shadow(Color value)
	{
		this.backColor = value;
	}

	FontWeight2 IPaddingStyle.get_Kind()
	{
		return this.kind;
	}

	public void set_Kind(FontWeight2 value)
	{
		this.kind = value;
	}

	/// <summary>
	/// Value3, Value4 and Value5 are rendered by the texture helper instead of a solid color.
	/// </summary>
	internal bool UsesImage()
	{
		if (this.kind != FontWeight2.Value3 && this.kind != FontWeight2.Value5 && this.kind != FontWeight2.Value4)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Image kinds count as opaque and Value0 as translucent. Otherwise only backColor's alpha
	/// decides: A = 251 gives false and A = 250 gives true.
	/// </summary>
	internal bool IsTranslucent()
	{
		if (this.UsesImage())
		{
			return false;
		}
		if (this.kind == FontWeight2.Value0)
		{
			return true;
		}
		if ((int) this.backColor.A > 250)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Two non-image fills match when their texture Type, method_5 and method_6 values agree. A mix
	/// of image and non-image fills never matches. Two image fills are compared pixel by pixel.
	/// </summary>
	public bool IsEqualTo(BrushFactory other)
	{
		if (!this.UsesImage() && !other.UsesImage())
		{
			if (this.Texture().Type != other.Texture().Type)
			{
				return false;
			}
			Color color = this.Texture().method_5();
			if (!color.Equals(other.Texture().method_5()))
			{
				return false;
			}
			color = this.Texture().method_6();
			if (!color.Equals(other.Texture().method_6()))
			{
				return false;
			}
			return true;
		}
		if (this.UsesImage() != other.UsesImage())
		{
			return false;
		}
		// Paints each fill into its own 100×100 bitmap. CreateBrushF runs ApplyThemeColor on both
		// instances, so comparing them can resolve their theme colors as a side effect.
		Bitmap image = UtilityMethods.smethod_20(100, 100);
		Graphics graphics = Graphics.FromImage(image);
		RectangleF rect = new RectangleF(0f, 0f, 100f, 100f);
		Brush brush = this.CreateBrushF(rect);
		graphics.FillRectangle(brush, rect);
		Bitmap image2 = UtilityMethods.smethod_20(100, 100);
		Graphics graphics2 = Graphics.FromImage(image2);
		Brush brush2 = other.CreateBrushF(rect);
		graphics2.FillRectangle(brush2, rect);
		BitmapComparer comparer = new BitmapComparer();
		bool result = comparer.method_5(image, image2);
		// Brushes, graphics and bitmaps are disposed only after the comparer has read both
		// bitmaps.
		brush.Dispose();
		brush2.Dispose();
		graphics.Dispose();
		graphics2.Dispose();
		image.Dispose();
		image2.Dispose();
		return result;
	}

	/// <summary>
	/// Has effect only while the kind is still Value1.
	/// </summary>
	internal void TrySetBackColor(Color color)
	{
		if (this.kind == FontWeight2.Value1)
		{
			this.set_Shadow(color);
		}
	}

	/// <summary>
	/// Does nothing unless the kind is Value1 and resolution is still pending. Every assigned color
	/// is forced to alpha 255 while keeping its RGB values.
	/// </summary>
	internal void ApplyThemeColor()
	{
		if (this.kind != FontWeight2.Value1 || !this.needsThemeColor)
		{
			return;
		}
		// The "dk1" value serves as the base color for several branches and as the argument to
		// method_7.
		Color color = this.chartArea.method_16().method_0().method_3("dk1");
		switch (this.fillKind)
		{
		// method_20() up to 32 uses "bg1", 33–40 uses "lt1", and anything above uses "dk1".
		case FillKind.const_0:
			if (this.chartArea.method_20() <= 32)
			{
				this.backColor = this.chartArea.method_16().method_0().method_3("bg1");
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 40)
			{
				this.backColor = this.chartArea.method_16().method_0().method_3("lt1");
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else
			{
				this.backColor = color;
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			break;
		case FillKind.const_1:
			// Outside the listed chart kinds, and when method_17() is false, the background
			// follows ApplyStyleBackColor. Otherwise the fill becomes Value0, which hides both
			// colors.
			if (!this.chartArea.method_17() && this.chartArea.method_25() != ChartKind.const_44 && this.chartArea.method_25() != ChartKind.const_35 && this.chartArea.method_25() != ChartKind.const_36 && this.chartArea.method_25() != ChartKind.const_49 && this.chartArea.method_25() != ChartKind.const_46 && this.chartArea.method_25() != ChartKind.const_75)
			{
				this.ApplyStyleBackColor(true);
			}
			else
			{
				// Changing the kind here also stops TrySetBackColor and later ApplyThemeColor
				// calls from acting.
				this.kind = FontWeight2.Value0;
			}
			break;
		// With useBackground false, values up to 32 leave backColor as it was.
		case FillKind.const_3:
		case FillKind.const_4:
			this.ApplyStyleBackColor(false);
			break;
		// Values run in blocks of eight. The first value of a block uses method_7(dk1, 0.25), the
		// second method_7(dk1, 0.05), and the rest use accent(value − offset) with method_7 at
		// 0.25. For example, 5 gives 5 − 2 = 3, so "accent3". Values below 1 or above 48 leave
		// backColor unchanged.
		case FillKind.const_14:
			if (this.chartArea.method_20() == 1)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 2)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.05);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 8)
			{
				int num2 = this.chartArea.method_20() - 2;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num2.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_7(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 9)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 10)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.05);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 16)
			{
				int num3 = this.chartArea.method_20() - 10;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num3.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_7(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 17)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 18)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.05);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 24)
			{
				int num4 = this.chartArea.method_20() - 18;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num4.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_7(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 25)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 26)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.05);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 32)
			{
				int num5 = this.chartArea.method_20() - 26;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num5.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_7(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 40)
			{
				// In this branch 33–40 and 42 use "lt1", and 41 uses dk1 at 0.25.
				this.backColor = this.chartArea.method_16().method_0().method_3("lt1");
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 41)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 42)
			{
				this.backColor = this.chartArea.method_16().method_0().method_3("lt1");
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 48)
			{
				int num6 = this.chartArea.method_20() - 42;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num6.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_7(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			break;
		// Same block layout as const_14, but with factors 0.85 and 0.95, and accents go through
		// method_8 instead of method_7. For example, 20 gives 20 − 18 = 2, so "accent2" passed
		// through method_8 at 0.25.
		case FillKind.const_15:
			if (this.chartArea.method_20() == 1)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.85);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 2)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.95);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 8)
			{
				int num7 = this.chartArea.method_20() - 2;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num7.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_8(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 9)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.85);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 10)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.95);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 16)
			{
				int num8 = this.chartArea.method_20() - 10;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num8.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_8(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 17)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.85);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 18)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.95);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 24)
			{
				int num9 = this.chartArea.method_20() - 18;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num9.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_8(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 25)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.85);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 26)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.95);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 32)
			{
				int num10 = this.chartArea.method_20() - 26;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num10.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_8(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 33)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.85);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 34)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.95);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 40)
			{
				int num11 = this.chartArea.method_20() - 34;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num11.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_8(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 41)
			{
				this.backColor = this.chartArea.method_16().method_0().method_7(color, 0.85);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() == 42)
			{
				// Value 42 takes dk1 unchanged, apart from the forced alpha.
				this.backColor = color;
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			else if (this.chartArea.method_20() <= 48)
			{
				int num12 = this.chartArea.method_20() - 42;
				this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num12.ToString());
				this.backColor = this.chartArea.method_16().method_0().method_8(this.backColor, 0.25);
				this.backColor = Color.FromArgb(255, this.backColor);
			}
			break;
		case FillKind.const_16:
			// The factor passed is method_20() − 51, as a double; for example, 53 passes 2.
			color = this.chartArea.method_16().method_0().method_7(color, this.chartArea.method_20() - 51);
			this.TrySetBackColor(color);
			break;
		}
		// Cleared for every fill kind, including those with no branch, so a later set_Shadow value
		// is never overwritten.
		this.needsThemeColor = false;
	}

	/// <summary>
	/// Values up to 32 set "bg1" only when useBackground is true. 33–34 use dk1 at 0.2, 35–40 use
	/// accent(value − 34) at 0.2, and anything higher uses dk1 at 0.95.
	/// </summary>
	private void ApplyStyleBackColor(bool useBackground)
	{
		if (this.chartArea.method_20() <= 32)
		{
			if (useBackground)
			{
				this.backColor = this.chartArea.method_16().method_0().method_3("bg1");
				this.backColor = Color.FromArgb(255, this.backColor);
			}
		}
		else if (this.chartArea.method_20() <= 34)
		{
			this.backColor = this.chartArea.method_16().method_0().method_3("dk1");
			this.backColor = this.chartArea.method_16().method_0().method_7(this.backColor, 0.2);
			this.backColor = Color.FromArgb(255, this.backColor);
		}
		else if (this.chartArea.method_20() <= 40)
		{
			// For example, 37 gives 37 − 34 = 3, so "accent3".
			int num = this.chartArea.method_20() - 34;
			this.backColor = this.chartArea.method_16().method_0().method_3("accent" + num.ToString());
			this.backColor = this.chartArea.method_16().method_0().method_7(this.backColor, 0.2);
			this.backColor = Color.FromArgb(255, this.backColor);
		}
		else
		{
			this.backColor = this.chartArea.method_16().method_0().method_3("dk1");
			this.backColor = this.chartArea.method_16().method_0().method_7(this.backColor, 0.95);
			this.backColor = Color.FromArgb(255, this.backColor);
		}
	}

	internal void FillRectangle(Rectangle rectangle)
	{
		this.FillRectangleF(new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height));
	}

	internal void FillRectangleF(RectangleF rectangle)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rectangle);
		this.FillPathWithScale(path, 1f);
	}

	internal void FillPath(GraphicsPath path)
	{
		this.FillPathWithScale(path, 1f);
	}

	/// <summary>
	/// The same path sets both the filled area and the brush geometry.
	/// </summary>
	internal void FillPathWithScale(GraphicsPath path, float scale)
	{
		this.DrawPath(path, scale, path);
	}

	internal void FillRectangleWithPath(Rectangle rectangle, GraphicsPath brushPath)
	{
		RectangleF rectangleF = new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);
		this.FillRectangleFWithPath(rectangleF, brushPath);
	}

	/// <summary>
	/// The rectangle is the area that gets filled, while brushPath shapes the brush, so an image
	/// fill can span a larger region than the one painted.
	/// </summary>
	internal void FillRectangleFWithPath(RectangleF rectangle, GraphicsPath brushPath)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rectangle);
		this.DrawPath(path, 1f, brushPath);
	}

	internal void FillPathWithClip(GraphicsPath path, GraphicsPath brushPath)
	{
		this.DrawPath(path, 1f, brushPath);
	}

	/// <summary>
	/// Skipped when the texture type is Value0 or either path is null. The brush is released right
	/// after imethod_84 returns.
	/// </summary>
	internal void DrawPath(GraphicsPath path, float scale, GraphicsPath brushPath)
	{
		if (this.Texture().Type != FontWeight2.Value0 && path != null && brushPath != null)
		{
			Brush brush = this.CreateBrushForPathScaled(brushPath, scale);
			this.chartArea.method_29().imethod_84(brush, path);
			this.ReleaseBrush(brush);
		}
	}

	internal Brush CreateBrush(Rectangle rectangle)
	{
		RectangleF rectangleF = new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);
		return this.CreateBrushF(rectangleF);
	}

	internal Brush CreateBrushF(RectangleF rectangle)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rectangle);
		return this.CreateBrushForPathScaled(path, 1f);
	}

	internal Brush CreateBrushForPath(GraphicsPath path)
	{
		return this.CreateBrushForPathScaled(path, 1f);
	}

	/// <summary>
	/// Resolves theme colors before choosing between the image path and the solid path. For a solid
	/// brush, alpha is kept and only RGB is scaled.
	/// </summary>
	internal Brush CreateBrushForPathScaled(GraphicsPath path, float scale)
	{
		this.ApplyThemeColor();
		bool alternate = this.HasAlternateFill();
		if (this.UsesImage())
		{
			return this.texture.method_6(path, alternate, scale);
		}
		Color color = this.backColor;
		if (alternate)
		{
			color = this.foreColor;
		}
		// For example, R = 200 with scale 0.5 gives 100. A scale that pushes a channel above 255
		// makes Color.FromArgb throw ArgumentException.
		return new SolidBrush(Color.FromArgb((int)color.A, (int)((float)(int)color.R * scale), (int)((float)(int)color.G * scale), (int)((float)(int)color.B * scale)));
	}

	/// <summary>
	/// Must be given a brush from CreateBrushForPathScaled on this same instance. Image brushes are
	/// handed back to the texture helper, and solid brushes are disposed here.
	/// </summary>
	private void ReleaseBrush(Brush brush)
	{
		if (this.UsesImage())
		{
			this.texture.method_7(brush);
			return;
		}
		brush.Dispose();
	}

	/// <summary>
	/// True only for const_7 fills whose DataPoint reports method_8(). A non-default style checks
	/// the chart area's chain; a default style checks the point's own chain.
	/// </summary>
	internal bool HasAlternateFill()
	{
		bool result = false;
		if (this.fillKind == FillKind.const_7 && !this.isDefault)
		{
			DataPoint point = (DataPoint)this.parent;
			if (this.chartArea.method_26().method_0().method_3().method_12() && point.method_8())
			{
				result = true;
			}
		}
		else if (this.fillKind == FillKind.const_7 && this.isDefault)
		{
			DataPoint point = (DataPoint)this.parent;
			if (point.method_1().method_0().method_3().method_4().method_12() && point.method_8())
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// The finalizer only marks the object disposed; the texture is released only through an
	/// explicit Dispose.
	/// </summary>
	~BrushFactory()
	{
		this.DisposeCore(false);
	}

	void IDisposable.Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The texture is disposed at most once, and only when called with disposing true.
	/// </summary>
	protected virtual void DisposeCore(bool disposing)
	{
		if (!this.disposed && disposing && this.texture != null)
		{
			this.texture.Dispose();
		}
		this.disposed = true;
	}
}
