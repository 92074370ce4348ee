/*
 * Holds a chart element's fill settings: a fill mode, a fill color, a visibility flag and a
 * ShapeFormat, tied to its parent ChartData2. A fill mode of None hides the stored color, so
 * GetFillColor returns Color.Empty and HasFill returns false. IsSameAs compares two instances
 * field by field.
 */
using System;
using System.Drawing;

internal class ShapeFormat2 : ChartElement
{
	internal ShapeFormat2( ChartData2 parent )
	{
		// Starts as a solid black fill; visible defaults to true through its field initializer.
		fillMode = FrameKind.Solid;
		model = parent;
		fillColor = Color.Black;
		format = new ShapeFormat();
	}

	internal ChartData2 Model()
	{
		return model;
	}

	public BrushFactoryBase GetBrushFactory()
	{
		return null;
	}

	public Color GetFillColor()
	{
		if( fillMode == FrameKind.None )
			{
				return Color.Empty;
			}

		return fillColor;
	}

	public void FillColor( Color myColor )
	{
		fillColor = myColor;
	}

	public bool HasFill()
	{
		if( fillMode == FrameKind.None )
			{
				return false;
			}

		return true;
	}

	internal ShapeFormat Formats()
	{
		return format;
	}

	public FormatBase Format()
	{
		return format;
	}

	public FrameKind FillMode()
	{
		return fillMode;
	}

	public void SetFillMode( FrameKind normalPatternNow )
	{
		fillMode = normalPatternNow;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible( bool rotationVerticalString )
	{
		visible = rotationVerticalString;
	}

	internal void ApplyFillColor( Color aK )
	{
		// Only a solid fill accepts the color; other modes keep the stored one.
		if( fillMode == FrameKind.Solid )
			{
				FillColor( aK );
			}
	}

	public bool IsSameAs( ShapeFormat2 objDB )
	{
		// Two unfilled shapes compare equal without looking at color or format.
		if( HasFill() != objDB.HasFill() )
			{
				return false;
			}

		if( !HasFill() )
			{
				return true;
			}

		if( !objDB.HasFill() )
			{
				return true;
			}

		if( FillMode() != objDB.FillMode() )
			{
				return false;
			}

		if( Format().Style() != objDB.Format().Style() )
			{
				return false;
			}

		Color color = GetFillColor();

		if( !color.Equals( ( object )objDB.GetFillColor() ) )
			{
				return false;
			}

		if( Format().GetColor() != objDB.Format().GetColor() )
			{
				return false;
			}

		return true;
	}

	private ChartData2 model = null;

	private Color fillColor;

	private ShapeFormat format;

	private FrameKind fillMode;

	private bool visible = true;
}
