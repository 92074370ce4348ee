/*
 * Records shape fill, line and shadow settings, and keeps a byte of bit flags showing which kinds
 * of setting were changed through their setters. Each flagging setter ORs in its own bit, and most
 * line-related ones also OR in bit 2. The class never clears a bit, so get_DirtyFlags reports
 * every flagged change since construction. Fill image path, visibility and the shadow-geometry
 * doubles are stored without any flag.
 */
using MellaRio;
using System.Runtime.CompilerServices;

internal class StyleShapeProperties
{
	/// <summary>
	/// Bit 1 is fill type. Bits 4, 8, 16 and 32 are weight, shadow style, line style and soft edge,
	/// and each comes with bit 2. Line color and line image path set bit 2 alone.
	/// </summary>
	private byte dirtyFlags;

	private ShapeFillType fillType;

	private double weight;

	private SchemeColor fillColor;

	private string fillImagePath;

	private SchemeColor lineColor;

	private string lineImagePath;

	private ShapeLineStyleType lineStyle;

	private bool visible;

	private TinyCode shadowStyle;

	private bool softEdge;

	/// <summary>
	/// Opacity, blur, distance, angle and both scales start at -1. Their setters store any value
	/// without a range check or a flag.
	/// </summary>
	private double opacity = -1d;

	private double blur = -1d;

	private double distance = -1d;

	private double angle = -1d;

	private double scaleX = -1d;

	private double scaleY = -1d;

	[SpecialName]
	internal ShapeFillType get_FillType()
	{
		return fillType;
	}

	[SpecialName]
	internal void set_FillType(ShapeFillType value)
	{
		fillType = value;
		dirtyFlags |= 1;
	}

	[SpecialName]
	internal double get_Weight()
	{
		return weight;
	}

	[SpecialName]
	internal void set_Weight(double value)
	{
		// Example: on a fresh instance, set_Weight leaves dirtyFlags at 6 (4 | 2).
		weight = value;
		dirtyFlags |= 4;
		dirtyFlags |= 2;
	}

	[SpecialName]
	internal SchemeColor get_FillColor()
	{
		return fillColor;
	}

	[SpecialName]
	internal void set_FillColor(SchemeColor value)
	{
		fillColor = value;
		// A zero color only stores the field, leaving fill type and flags alone. A non-zero color
		// goes through set_FillType, so dirtyFlags gains bit 1 and fillType becomes SolidColor.
		if (value != 0)
		{
			set_FillType(ShapeFillType.SolidColor);
		}
	}

	[SpecialName]
	internal string get_FillImagePath()
	{
		return fillImagePath;
	}

	[SpecialName]
	internal void set_FillImagePath(string value)
	{
		fillImagePath = value;
	}

	[SpecialName]
	internal double get_Opacity()
	{
		return opacity;
	}

	[SpecialName]
	internal void set_Opacity(double value)
	{
		opacity = value;
	}

	[SpecialName]
	internal double get_Blur()
	{
		return blur;
	}

	[SpecialName]
	internal void set_Blur(double value)
	{
		blur = value;
	}

	[SpecialName]
	internal double get_Distance()
	{
		return distance;
	}

	[SpecialName]
	internal void set_Distance(double value)
	{
		distance = value;
	}

	[SpecialName]
	internal SchemeColor get_LineColor()
	{
		return lineColor;
	}

	[SpecialName]
	internal void set_LineColor(SchemeColor value)
	{
		lineColor = value;
		dirtyFlags |= 2;
	}

	[SpecialName]
	internal string get_LineImagePath()
	{
		return lineImagePath;
	}

	[SpecialName]
	internal void set_LineImagePath(string value)
	{
		lineImagePath = value;
		dirtyFlags |= 2;
	}

	[SpecialName]
	internal double get_Angle()
	{
		return angle;
	}

	[SpecialName]
	internal void set_Angle(double value)
	{
		angle = value;
	}

	[SpecialName]
	internal double get_ScaleX()
	{
		return scaleX;
	}

	[SpecialName]
	internal void set_ScaleX(double value)
	{
		scaleX = value;
	}

	[SpecialName]
	internal double get_ScaleY()
	{
		return scaleY;
	}

	[SpecialName]
	internal void set_ScaleY(double value)
	{
		scaleY = value;
	}

	[SpecialName]
	internal ShapeLineStyleType get_LineStyle()
	{
		return lineStyle;
	}

	[SpecialName]
	internal void set_LineStyle(ShapeLineStyleType value)
	{
		lineStyle = value;
		dirtyFlags |= 16;
		dirtyFlags |= 2;
	}

	[SpecialName]
	internal bool get_Visible()
	{
		return visible;
	}

	[SpecialName]
	internal void set_Visible(bool value)
	{
		visible = value;
	}

	[SpecialName]
	internal TinyCode get_ShadowStyle()
	{
		return shadowStyle;
	}

	[SpecialName]
	internal void set_ShadowStyle(TinyCode value)
	{
		shadowStyle = value;
		dirtyFlags |= 8;
		dirtyFlags |= 2;
	}

	[SpecialName]
	internal bool get_SoftEdge()
	{
		return softEdge;
	}

	[SpecialName]
	internal void set_SoftEdge(bool value)
	{
		softEdge = value;
		dirtyFlags |= 32;
		dirtyFlags |= 2;
	}

	/// <summary>
	/// Setting the same property twice gives the same bits as setting it once, because bits are
	/// only ORed in.
	/// </summary>
	[SpecialName]
	internal byte get_DirtyFlags()
	{
		return dirtyFlags;
	}

	internal StyleShapeProperties()
	{
	}
}
