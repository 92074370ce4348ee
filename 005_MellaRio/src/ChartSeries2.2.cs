/*
 * Holds the fill state of a chart series: a color (default black), a fill mode (default
 * Automatic), a format object and a visibility flag. The mode gates what callers see, so with mode
 * None FillColor reports Color.Empty and HasFill reports false, while the stored color stays
 * untouched.
 */
using System;
using Spire.License;
using LanvoDex;
using System.Drawing;
using System.Web;

internal partial class ChartSeries2 : TextFormatTarget
{
	private ChartSeries parent;

	private Color fillColor;

	private spr4324 format;

	private DrawingElement2 fillMode;

	private bool visible = true;

	internal ChartSeries2(ChartSeries A_0)
	{
		fillMode = DrawingElement2.Automatic;
		parent = A_0;
		fillColor = Color.Black;
		format = new spr4324();
	}

	internal ChartSeries Parent()
	{
		return parent;
	}

	public FillTarget Target()
	{
		return null;
	}

	public Color FillColor()
	{
		if (fillMode != DrawingElement2.None)
		{
			return fillColor;
		}
		return Color.Empty;
	}

	public void FillColor(Color A_0)
	{
		fillColor = A_0;
	}

	public bool HasFill()
	{
		if (fillMode != DrawingElement2.None)
		{
			return true;
		}
		return false;
	}

	internal spr4324 Format()
	{
		return format;
	}

	public spr1594 FillFormat()
	{
		return format;
	}

	public DrawingElement2 FillMode()
	{
		return fillMode;
	}

	public void FillMode(DrawingElement2 A_0)
	{
		fillMode = A_0;
	}

	public bool Visible()
	{
		return visible;
	}

	public void Visible(bool A_0)
	{
		visible = A_0;
	}

	/// <summary>
	/// The color is taken when the mode is Automatic, or when the series is visible and has any
	/// mode other than None; an invisible series with an explicit mode keeps its own color.
	/// </summary>
	internal void ApplyAutomaticColor(Color A_0)
	{
		if (fillMode == DrawingElement2.Automatic || (Visible() && FillMode() != DrawingElement2.None))
		{
			FillColor(A_0);
		}
	}

	/// <summary>
	/// Two fills that both lack a fill count as equal, whatever their stored colors. Otherwise
	/// mode, the two format values and the reported color must all match.
	/// </summary>
	public bool IsSameFill(ChartSeries2 A_0)
	{
		if (HasFill() != A_0.HasFill())
		{
			return false;
		}
		if (!HasFill() || !A_0.HasFill())
		{
			return true;
		}
		if (FillMode() != A_0.FillMode())
		{
			return false;
		}
		if (FillFormat().__nd4735e3a265e16eee03f5971() != A_0.FillFormat().__nd4735e3a265e16eee03f5971())
		{
			return false;
		}
		Color color = FillColor();
		if (!color.Equals(A_0.FillColor()))
		{
			return false;
		}
		if (FillFormat().__n5feceb66ffc86f38d952786c() != A_0.FillFormat().__n5feceb66ffc86f38d952786c())
		{
			return false;
		}
		return true;
	}
}
