/*
 * Holds a border line's width, join, cap, dash, arrow style and start and end arrowhead settings,
 * read through getters whose names differ from the fields they return (Depth returns width, Glow
 * returns lineCap, TopBevel returns startArrowHead) and written through separately named setters.
 * Width is the only setter that alters its input, IsSameAs compares every field, and Clone builds
 * a copy by passing each getter's value into the matching setter on a new instance.
 */
using System;
using System.Runtime.CompilerServices;

internal class BorderLineFormat : ICloneable, IThreeDFormat
{
 private double width;

 private SortField lineJoin;

 private GlowKind lineCap;

 private RoleKind dashStyle;

 private OutputTarget2 arrowStyle;

 private EventSource startArrowHead;

 private CompressionLevel startArrowLength;

 private ShapeKind3 startArrowWidth;

 private EventSource endArrowHead;

 private CompressionLevel endArrowLength;

 private ShapeKind3 endArrowWidth;

 /// <summary>
 /// Starts with a width of 1.0 and both arrowheads at EventSource.Value0; dashStyle and arrowStyle
 /// are not assigned, so they keep their enum default of zero.
 /// </summary>
 internal BorderLineFormat()
 {
	width = 1.0;
	lineJoin = SortField.Value0;
	lineCap = GlowKind.Value6;
	startArrowHead = EventSource.Value0;
	startArrowLength = CompressionLevel.Value0;
	startArrowWidth = ShapeKind3.Value0;
	endArrowHead = EventSource.Value0;
	endArrowLength = CompressionLevel.Value0;
	endArrowWidth = ShapeKind3.Value0;
 }

 [SpecialName]
 public double Depth()
 {
	return width;
 }

 [SpecialName]
 public void Width(double value)
 {
	if (value > 0.0 && value < 1.0)
	{
	 width = 1.0;
	}
	else
	{
	 width = value;
	}
 }

 [SpecialName]
 public SortField Shadow()
 {
	return lineJoin;
 }

 [SpecialName]
 public void LineJoin(SortField value)
 {
	lineJoin = value;
 }

 [SpecialName]
 public GlowKind Glow()
 {
	return lineCap;
 }

 [SpecialName]
 public void LineCap(GlowKind value)
 {
	lineCap = value;
 }

 [SpecialName]
 public RoleKind Reflection()
 {
	return dashStyle;
 }

 [SpecialName]
 public void DashStyle(RoleKind value)
 {
	dashStyle = value;
 }

 [SpecialName]
 public OutputTarget2 SoftEdge()
 {
	return arrowStyle;
 }

 [SpecialName]
 public void ArrowStyle(OutputTarget2 value)
 {
	arrowStyle = value;
 }

 [SpecialName]
 public EventSource TopBevel()
 {
	return startArrowHead;
 }

 [SpecialName]
 public void StartArrowHead(EventSource value)
 {
	startArrowHead = value;
 }

 [SpecialName]
 public CompressionLevel BottomBevel()
 {
	return startArrowLength;
 }

 [SpecialName]
 public void StartArrowLength(CompressionLevel value)
 {
	startArrowLength = value;
 }

 [SpecialName]
 public ShapeKind3 Material()
 {
	return startArrowWidth;
 }

 [SpecialName]
 public void StartArrowWidth(ShapeKind3 value)
 {
	startArrowWidth = value;
 }

 [SpecialName]
 public EventSource FrontBevel()
 {
	return endArrowHead;
 }

 [SpecialName]
 public void EndArrowHead(EventSource value)
 {
	endArrowHead = value;
 }

 [SpecialName]
 public CompressionLevel RearBevel()
 {
	return endArrowLength;
 }

 [SpecialName]
 public void EndArrowLength(CompressionLevel value)
 {
	endArrowLength = value;
 }

 [SpecialName]
 public ShapeKind3 LightRig()
 {
	return endArrowWidth;
 }

 [SpecialName]
 public void EndArrowWidth(ShapeKind3 value)
 {
	endArrowWidth = value;
 }

 /// <summary>
 /// Returns false at the first field that differs, comparing the double width exactly with !=. When
 /// all fields match it still returns true only if TopBevel and FrontBevel are both
 /// EventSource.Value0. A null other throws NullReferenceException.
 /// </summary>
 internal bool IsSameAs(BorderLineFormat other)
 {
	if (Depth() != other.Depth())
	{
	 return false;
	}
	if (Shadow() != other.Shadow())
	{
	 return false;
	}
	if (Glow() != other.Glow())
	{
	 return false;
	}
	if (Reflection() != other.Reflection())
	{
	 return false;
	}
	if (SoftEdge() != other.SoftEdge())
	{
	 return false;
	}
	if (TopBevel() != other.TopBevel())
	{
	 return false;
	}
	if (BottomBevel() != other.BottomBevel())
	{
	 return false;
	}
	if (Material() != other.Material())
	{
	 return false;
	}
	if (FrontBevel() != other.FrontBevel())
	{
	 return false;
	}
	if (RearBevel() != other.RearBevel())
	{
	 return false;
	}
	if (LightRig() != other.LightRig())
	{
	 return false;
	}
	if (TopBevel() == EventSource.Value0 && FrontBevel() == EventSource.Value0)
	{
	 return true;
	}
	return false;
 }

 /// <summary>
 /// Each value passes through its setter again, including the Width clamp, but a stored width has
 /// already been clamped or is the 1.0 default, so the copy matches the source. A new field has to
 /// be copied here as well as compared in IsSameAs.
 /// </summary>
 object ICloneable.Clone()
 {
	object obj = new BorderLineFormat();
	BorderLineFormat obj2 = (BorderLineFormat)obj;
	obj2.Width(Depth());
	obj2.LineJoin(Shadow());
	obj2.LineCap(Glow());
	obj2.DashStyle(Reflection());
	obj2.ArrowStyle(SoftEdge());
	obj2.StartArrowHead(TopBevel());
	obj2.StartArrowLength(BottomBevel());
	obj2.StartArrowWidth(Material());
	obj2.EndArrowHead(FrontBevel());
	obj2.EndArrowLength(RearBevel());
	obj2.EndArrowWidth(LightRig());
	return obj;
 }
}
