/*
 * Holds a legend border's colour, visibility, style and BorderLineFormat for a ChartModel, exposed
 * through IShapeStyle. A style of FontWeight2.Value0 hides the border: HasBorder becomes false and
 * ForeColor reports Color.Empty, while the stored colour is kept.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class LegendFontSource : IShapeStyle
{
 private ChartModel owner;

 private Color color;

 private BorderLineFormat lineFormat;

 private bool visible = true;

 private FontWeight2 style;

 internal LegendFontSource(ChartModel chartModel)
 {
	style = FontWeight2.Value1;
	owner = chartModel;
	color = System.Drawing.Color.Black;
	lineFormat = new BorderLineFormat();
 }

 [SpecialName]
 internal ChartModel Owner()
 {
	return owner;
 }

 [SpecialName]
 IGradientFormat IShapeStyle.Gradient()
 {
	return null;
 }

 [SpecialName]
 Color IShapeStyle.ForeColor()
 {
	if (style == FontWeight2.Value0)
	{
	 return System.Drawing.Color.Empty;
	}
	return color;
 }

 [SpecialName]
 public void Color(Color value)
 {
	color = value;
 }

 [SpecialName]
 public bool HasBorder()
 {
	if (style == FontWeight2.Value0)
	{
	 return false;
	}
	return true;
 }

 [SpecialName]
 internal BorderLineFormat LineFormat()
 {
	return lineFormat;
 }

 [SpecialName]
 IThreeDFormat IShapeStyle.ThreeDFormat()
 {
	return lineFormat;
 }

 [SpecialName]
 FontWeight2 IShapeStyle.FillType()
 {
	return style;
 }

 [SpecialName]
 public void Style(FontWeight2 value)
 {
	style = value;
 }

 [SpecialName]
 bool IShapeStyle.Visible()
 {
	return visible;
 }

 [SpecialName]
 public void Visible(bool value)
 {
	visible = value;
 }

 /// <summary>
 /// Stores the colour when style is Value1, or when the item is visible and style is anything but
 /// Value0 (FillType returns style); with style Value0 the call never changes the colour.
 /// </summary>
 internal void ApplyColor(Color value)
 {
	if (style == FontWeight2.Value1 || (((IShapeStyle)this).Visible() && ((IShapeStyle)this).FillType() != FontWeight2.Value0))
	{
	 Color(value);
	}
 }

 /// <summary>
 /// When both have a border, compares style, line cap (Glow), visible colour and width (Depth)
 /// exactly; two borderless styles count as equivalent.
 /// </summary>
 public bool IsEquivalentTo(LegendFontSource other)
 {
	if (HasBorder() != other.HasBorder())
	{
	 return false;
	}
	if (HasBorder() && other.HasBorder())
	{
	 if (((IShapeStyle)this).FillType() != ((IShapeStyle)other).FillType())
	 {
	  return false;
	 }
	 if (LineFormat().Glow() != other.LineFormat().Glow())
	 {
	  return false;
	 }
	 if (!((IShapeStyle)this).ForeColor().Equals(((IShapeStyle)other).ForeColor()))
	 {
	  return false;
	 }
	 if (LineFormat().Depth() != other.LineFormat().Depth())
	 {
	  return false;
	 }
	}
	return true;
 }
}
