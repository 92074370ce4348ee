/// <summary>
/// Defines an exception type, a renderer that draws a filled rectangle with a line segment
/// positioned by adjustment values, a label style held by a chart canvas, a builder for a record of
/// consecutive blank cells, and a format token that prints elapsed hours. The renderer's
/// constructor can register a mirroring matrix; its draw method fills the rectangle, strokes the
/// line and then calls DrawBorder, which recomputes the same offsets so the border lines up with
/// the fill. The label style owns its font, and Dispose releases it.
/// </summary>
[System.Runtime.InteropServices.Guid("ebc25cf6-9120-4283-b972-0e5520d00008")]
internal class WorkbookException : BaseWorkbookException
{
	public WorkbookException()
	{
	}

	public WorkbookException(string message)
		: base(message)
	{
	}

	protected WorkbookException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		: base(info, context)
	{
	}
}
internal class FlippedShapeRenderer : ShapeRenderer
{
	internal FlippedShapeRenderer(RenderContext context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
		// Each matrix maps (x, y) to (a*x + tx, d*y + ty): case 3 mirrors both axes, case 2 only
		// the vertical, case 4 only the horizontal. The offset puts the mirrored shape back into
		// the 0..Width or 0..Height range. Any other value registers no matrix.
		switch (hbg.aqdb)
		{
		case 3:
			this.hbc.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, this.hbg.aqfg().Width, this.hbg.aqfg().Height));
			break;
		case 2:
		{
			System.Drawing.Drawing2D.Matrix a = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, this.hbg.aqfg().Height);
			this.hbc.__n6b86b273ff34fce19d6b804e(a);
			break;
		}
		case 4:
		{
			System.Drawing.Drawing2D.Matrix a = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, this.hbg.aqfg().Width, 0f);
			this.hbc.__n6b86b273ff34fce19d6b804e(a);
			break;
		}
		}
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float x = hbg.aqeg();
		float y = hbg.aqeh();
		float num = hbg.aqec();
		float num2 = hbg.aqee();
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		// Start and end Y are scaled by aqee and start and end X by aqec. The defaults are used
		// when aqdo is null or holds three or fewer entries. Otherwise each entry counts in
		// hundred-thousandths, so an mcw[0] of 50000 puts startY at half of aqee.
		if (hbg.aqdo == null)
		{
			num3 = 0.1875f * hbg.aqee();
			num4 = -0.08333f * hbg.aqec();
			num5 = 1.125f * hbg.aqee();
			num6 = -0.38333f * hbg.aqec();
		}
		else
		{
			num3 = 0.1875f * hbg.aqee();
			num4 = -0.08333f * hbg.aqec();
			num5 = 1.125f * hbg.aqee();
			num6 = -0.38333f * hbg.aqec();
			if (hbg.aqdo.mcw.Count > 3)
			{
				num3 = System.Convert.ToSingle(hbg.aqdo.mcw[0]) / 100000f * hbg.aqee();
				num4 = System.Convert.ToSingle(hbg.aqdo.mcw[1]) / 100000f * hbg.aqec();
				num5 = System.Convert.ToSingle(hbg.aqdo.mcw[2]) / 100000f * hbg.aqee();
				num6 = System.Convert.ToSingle(hbg.aqdo.mcw[3]) / 100000f * hbg.aqec();
			}
		}
		float startX = num4;
		float endX = num6;
		float startY = num3;
		float endY = num5;
		float minX = (startX > endX) ? endX : startX;
		float maxX = (startX < endX) ? endX : startX;
		float minY = (startY > endY) ? endY : startY;
		float maxY = (startY < endY) ? endY : startY;
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		// When the line runs left of or above the rectangle, the rectangle and line are pushed by
		// that amount so nothing lands at a negative coordinate. With width 100 and the defaults,
		// minX is -38.333, so offsetX becomes 38.333.
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > num)
		{
			overflowX = maxX - num;
		}
		if (maxY > num2)
		{
			overflowY = maxY - num2;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		// When mirrored, X coordinates reflect across the width, and the overflow measured before
		// reflection becomes the offset.
		if (hbg.aqff())
		{
			startX = -startX + num;
			endX = -endX + num;
			offsetX = overflowX;
		}
		if (hbg.aqfe())
		{
			startY = -startY + num2;
			endY = -endY + num2;
			offsetY = overflowY;
		}
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x + offsetX, y + offsetY, num, num2);
		System.Drawing.Pen linePen = GdiHelper.ojo(hbg.aqel());
		System.Drawing.Drawing2D.GraphicsPath shapePath = new System.Drawing.Drawing2D.GraphicsPath();
		shapePath.AddRectangle(rect);
		System.Drawing.Brush shapeBrush = GdiHelper.ojo(hbg.aqek(), shapePath);
		// The rectangle is filled only when adek() is false. The line and border are drawn either
		// way.
		if (!hbg.aqek().adek())
		{
			graphicsPath.AddRectangle(rect);
			hbc.__n5feceb66ffc86f38d952786c(shapeBrush, graphicsPath);
		}
		hbc.__n6b86b273ff34fce19d6b804e(linePen, x + startX + offsetX, y + startY + offsetY, x + endX + offsetX, y + endY + offsetY);
		DrawBorder();
	}

	internal override void DrawBorder()
	{
		float x = hbg.aqeg();
		float y = hbg.aqeh();
		float width = hbg.aqec();
		float height = hbg.aqee();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		// The adjustment values and offsets repeat those in the draw method so the border matches
		// the filled rectangle. However, only the offsets take mirroring into account here, not
		// the line coordinates.
		if (hbg.aqdo == null || hbg.aqdo.mcw.Count <= 3)
		{
			num = 0.1875f * hbg.aqee();
			num2 = -0.08333f * hbg.aqec();
			num3 = 1.125f * hbg.aqee();
			num4 = -0.38333f * hbg.aqec();
		}
		else
		{
			num = System.Convert.ToSingle(hbg.aqdo.mcw[0]) / 100000f * hbg.aqee();
			num2 = System.Convert.ToSingle(hbg.aqdo.mcw[1]) / 100000f * hbg.aqec();
			num3 = System.Convert.ToSingle(hbg.aqdo.mcw[2]) / 100000f * hbg.aqee();
			num4 = System.Convert.ToSingle(hbg.aqdo.mcw[3]) / 100000f * hbg.aqec();
		}
		float minX = (num2 > num4) ? num4 : num2;
		float maxX = (num2 < num4) ? num4 : num2;
		float minY = (num > num3) ? num3 : num;
		float maxY = (num < num3) ? num3 : num;
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (hbg.aqff())
		{
			offsetX = overflowX;
		}
		if (hbg.aqfe())
		{
			offsetY = overflowY;
		}
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x + offsetX, y + offsetY, width, height);
		// Unless ajsx() is true, the rectangle shrinks by half of ajtd() on each side.
		if (!hbg.aqel().ajsx())
		{
			rect.Inflate(-(hbg.aqel().ajtd() / 2f), -(hbg.aqel().ajtd() / 2f));
		}
		float lineWidth = GdiHelper.ojo(hbg.aqem());
		// For ChartType 7 or 9 the left edge moves right by lineWidth. For 0 or 8 the right edge
		// moves left.
		if (hbg.aqeo() == (ChartType)7 || hbg.aqeo() == (ChartType)9)
		{
			rect.X += lineWidth;
		}
		else if (hbg.aqeo() == (ChartType)0 || hbg.aqeo() == (ChartType)8)
		{
			rect.Width -= lineWidth;
		}
		float shiftX = 0f;
		float shiftY = 0f;
		// The shifts stay zero unless aqdd exists and its aqea() is 0.
		if (hbg.aqdd != null && (int)hbg.aqdd.aqea() == 0)
		{
			ShapeRenderer.hbk(hbg, out shiftX, out shiftY);
		}
		rect.X -= shiftX;
		rect.Y -= shiftY;
		GdiHelper.ojo(hbc, hbg, rect, hbg.aqex(), hbg.aqes(), hbg.aqem(), hbg.aqen(), hbg.aqeo(), hbg.aqep());
	}
}
internal class ChartLabelStyle : DisposableStyle
{
	private ChartCanvas owner;

	private System.Drawing.Font font;

	private bool autoColor = true;

	private System.Drawing.Color color;

	private string label = "";

	private int scale = 100;

	private int angle = 0;

	private bool locked = false;

	private int maxLength;

	private bool visible = true;

	private bool hasAngle = true;

	private bool disposed = false;

	internal ChartLabelStyle(ChartCanvas canvas)
	{
		owner = canvas;
		autoColor = true;
		color = canvas.aqmc().akak().rlz().aluq("");
	}

	~ChartLabelStyle()
	{
		Dispose2(false);
	}

	internal ChartCanvas Owner()
	{
		return owner;
	}

	public System.Drawing.Font Font()
	{
		// Built on first access and cached, so later calls return the same instance until a Set
		// overload replaces it.
		if (font == null)
		{
			font = MathHelper.adtr(Owner().aqmc().akan());
			Set(owner.aqmc().__n8527a891e224136950ff32ca().__n4e07408562bedb8b60ce05c1());
		}
		return font;
	}

	public void Set(System.Drawing.Font value)
	{
		font = value;
	}

	public System.Drawing.Color Color()
	{
		// While autoColor is on, the colour comes from the owner and depends on whether a value is
		// above 40. Calling Set(Color) turns autoColor off for good.
		return (!autoColor) ? color : ((owner.aqmc().__n785f3ec7eb32f30b90cd0fcf() > 40) ? owner.aqmc().akak().rlz().aluq("") : owner.aqmc().akak().rlz().aluq(""));
	}

	public void Set(System.Drawing.Color value)
	{
		autoColor = false;
		color = value;
	}

	public string Label()
	{
		return label;
	}

	/// <summary>
	/// Each Set overload is chosen by argument type: a string sets the label, a bool sets the
	/// locked flag and an int sets the maximum length.
	/// </summary>
	public void Set(string value)
	{
		label = value;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public int Scale()
	{
		return scale;
	}

	public void SetScale(int value)
	{
		scale = value;
	}

	/// <summary>
	/// Returns the stored angle only while hasAngle is false. The default state therefore reports
	/// 0.
	/// </summary>
	public int Angle()
	{
		return (!hasAngle) ? angle : 0;
	}

	public void SetAngle(int value)
	{
		angle = value;
		hasAngle = false;
	}

	public bool Locked()
	{
		return locked;
	}

	public void Set(bool value)
	{
		locked = value;
	}

	public bool HasAngle()
	{
		return hasAngle;
	}

	public void SetHasAngle(bool value)
	{
		// Passing true also resets the stored angle to 0, so a later switch back to false reports
		// 0 until SetAngle runs.
		if (value)
		{
			angle = 0;
		}
		hasAngle = value;
	}

	internal int MaxLength()
	{
		return maxLength;
	}

	internal void Set(int value)
	{
		maxLength = value;
	}

	internal float MeasureWidth()
	{
		return MathHelper.adts(owner.aqmc().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Font()));
	}

	public void Dispose()
	{
		Dispose2(true);
		System.GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeated calls do nothing. The finalizer passes false, so the font
	/// is released only through Dispose.
	/// </summary>
	protected virtual void Dispose2(bool disposing)
	{
		if (!disposed)
		{
			if (disposing && font != null)
			{
				font.Dispose();
			}
			disposed = true;
		}
	}
}
internal class MultipleBlankCellsRecord : BiffRecord2
{
	internal MultipleBlankCellsRecord(ushort row, short firstColumn, short lastColumn, System.Collections.ArrayList formatIndexes)
	{
		fvk(190);
		// The layout is: row in bytes 0-1, firstColumn in bytes 2-3, one 16-bit format index per
		// column from byte 4, and lastColumn in the last two bytes. For example, columns 3 to 5
		// give num 3 and 12 bytes, with the indexes at 4-9 and lastColumn at 10-11. Multi-byte
		// values use BitConverter's machine byte order.
		int num = lastColumn - firstColumn + 1;
		fvg((short)(6 + 2 * num));
		fvc = new byte[fvf()];
		fvc[0] = System.BitConverter.GetBytes(row)[0];
		fvc[1] = System.BitConverter.GetBytes(row)[1];
		fvc[2] = System.BitConverter.GetBytes(firstColumn)[0];
		fvc[3] = System.BitConverter.GetBytes(firstColumn)[1];
		for (int i = 0; i < num; i++)
		{
			// The list needs at least num entries, and each must be a boxed ushort; otherwise the
			// unboxing cast throws.
			ushort num2 = (ushort)formatIndexes[i];
			System.Array.Copy(System.BitConverter.GetBytes(num2), 0, fvc, 2 * i + 4, 2);
		}
		fvc[fvf() - 2] = System.BitConverter.GetBytes(lastColumn)[0];
		fvc[fvf() - 1] = System.BitConverter.GetBytes(lastColumn)[1];
	}
}
internal class ElapsedHourToken : NumberFormatToken
{
	private static readonly System.Text.RegularExpressions.Regex hourRegex;

	public ElapsedHourToken()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string format, int startIndex)
	{
		return __n5feceb66ffc86f38d952786c(hourRegex, format, startIndex);
	}

	public override string __n5feceb66ffc86f38d952786c(ref double value, bool flag, System.Globalization.CultureInfo culture, FormatContext context)
	{
		// The value is in days and is converted to hours, truncated toward zero. For example, 1.75
		// gives 42 and -0.5 gives -12. The ref value is read but not changed.
		double num = value * 24.0;
		double num2 = ((value > 0.0) ? System.Math.Floor(num) : System.Math.Ceiling(num));
		num = num2;
		return ((int)num).ToString();
	}

	public override string __n5feceb66ffc86f38d952786c(string text, bool flag)
	{
		return string.Empty;
	}

	internal override MellaRio.Core.FormatParser.FormatTokens.TokenType __n5feceb66ffc86f38d952786c()
	{
		return MellaRio.Core.FormatParser.FormatTokens.TokenType.Hour24;
	}

	static ElapsedHourToken()
	{
		// Matches a run of one or more capital H characters.
		hourRegex = new System.Text.RegularExpressions.Regex("H+", System.Text.RegularExpressions.RegexOptions.Compiled);
	}
}
