/*
 * Draws the information action button: the full frame rectangle, a circle centred in it and an "i"
 * glyph made of a dot, top bar, stem and base, all sized from the frame's shorter side. BuildPath
 * emits five subpaths in order. The first is the rectangle with the circle in normal fill, then
 * the circle with the glyph darkened, then the glyph lightened. The last two are the circle with
 * the glyph, and finally the rectangle, both with PathFillMode.None and the last BeginPath flag
 * set.
 */
using System;using System.Collections.Generic;
internal class InformationButtonGeometry:ShapeBase3
{
public InformationButtonGeometry(ShapeContext context):base(context)
{
}
[System.Runtime.CompilerServices.SpecialName]public override PresetShapeType Kind()
{
return PresetShapeType.ActionButtonInformation;
}
public override PathBuilder2 BuildPath()
{
// The radius is 3/8 of the shorter side, and circleTop and circleLeft are the corner of the
// circle's bounding box; for a 256 by 256 frame the radius is 96 and both corners are 128-96=32.
var radius=GeometryMath2.MulDiv(Math.Min(Context().Frame().Height(),Context().Frame().Width()),3,8);
var circleTop=GeometryMath2.AddSub(Context().Frame().Height()/2,0,radius);
var circleLeft=GeometryMath2.AddSub(Context().Frame().Width()/2,0,radius);
// The glyph box equals the circle's diameter, and every offset below is a fraction of it measured
// from that corner; with 192 here the stem spans 110 to 146 and the bar 92 to 164, both centred on
// 128.
var glyphSize=GeometryMath2.MulDiv(Math.Min(Context().Frame().Height(),Context().Frame().Width()),3,4);
var dotOffset=GeometryMath2.MulDiv(glyphSize,1,32);
var barOffset=GeometryMath2.MulDiv(glyphSize,5,16);
var stemOffset=GeometryMath2.MulDiv(glyphSize,3,8);
var stemLeftOffset=GeometryMath2.MulDiv(glyphSize,13,32);
var stemRightOffset=GeometryMath2.MulDiv(glyphSize,19,32);
var barRightOffset=GeometryMath2.MulDiv(glyphSize,11,16);
var stemBottomOffset=GeometryMath2.MulDiv(glyphSize,13,16);
var baseOffset=GeometryMath2.MulDiv(glyphSize,7,8);
var dotTop=GeometryMath2.AddSub(circleTop,dotOffset,0);
var barTop=GeometryMath2.AddSub(circleTop,barOffset,0);
var stemTop=GeometryMath2.AddSub(circleTop,stemOffset,0);
var stemBottom=GeometryMath2.AddSub(circleTop,stemBottomOffset,0);
var baseBottom=GeometryMath2.AddSub(circleTop,baseOffset,0);
var barLeft=GeometryMath2.AddSub(circleLeft,barOffset,0);
var stemLeft=GeometryMath2.AddSub(circleLeft,stemLeftOffset,0);
var stemRight=GeometryMath2.AddSub(circleLeft,stemRightOffset,0);
var barRight=GeometryMath2.AddSub(circleLeft,barRightOffset,0);
var dotRadius=GeometryMath2.MulDiv(glyphSize,3,32);
var path=new PathBuilder2(Context());
path.BeginPath(Context().Frame().Width(),Context().Frame().Height(),PathFillMode.Normal,false,false);
path.MoveTo(0,0);
path.LineTo(Context().Frame().Width(),0);
path.LineTo(Context().Frame().Width(),Context().Frame().Height());
path.LineTo(0,Context().Frame().Height());
path.Close();
path.MoveTo(Context().Frame().Width()/2,circleTop);
// Angles are in 60000ths of a degree: the arc starts at 270°, which is the top point just moved
// to, and sweeps a full 360°.
path.ArcTo(radius,radius,1.62E+07,2.16E+07);
path.Close();
path.BeginPath(Context().Frame().Width(),Context().Frame().Height(),PathFillMode.Darken,false,false);
path.MoveTo(Context().Frame().Width()/2,circleTop);
path.ArcTo(radius,radius,1.62E+07,2.16E+07);
path.Close();
path.MoveTo(Context().Frame().Width()/2,dotTop);
path.ArcTo(dotRadius,dotRadius,1.62E+07,2.16E+07);
// Outline of the glyph body: the top bar reaches left of the stem from barTop to stemTop, the stem
// runs down to stemBottom, and the base spans barLeft to barRight down to baseBottom.
path.MoveTo(barLeft,barTop);
path.LineTo(barLeft,stemTop);
path.LineTo(stemLeft,stemTop);
path.LineTo(stemLeft,stemBottom);
path.LineTo(barLeft,stemBottom);
path.LineTo(barLeft,baseBottom);
path.LineTo(barRight,baseBottom);
path.LineTo(barRight,stemBottom);
path.LineTo(stemRight,stemBottom);
path.LineTo(stemRight,barTop);
path.Close();
path.BeginPath(Context().Frame().Width(),Context().Frame().Height(),PathFillMode.Lighten,false,false);
path.MoveTo(Context().Frame().Width()/2,dotTop);
path.ArcTo(dotRadius,dotRadius,1.62E+07,2.16E+07);
// Same glyph outline as the darkened pass, traced in the opposite direction.
path.MoveTo(barLeft,barTop);
path.LineTo(stemRight,barTop);
path.LineTo(stemRight,stemBottom);
path.LineTo(barRight,stemBottom);
path.LineTo(barRight,baseBottom);
path.LineTo(barLeft,baseBottom);
path.LineTo(barLeft,stemBottom);
path.LineTo(stemLeft,stemBottom);
path.LineTo(stemLeft,stemTop);
path.LineTo(barLeft,stemTop);
path.Close();
path.BeginPath(Context().Frame().Width(),Context().Frame().Height(),PathFillMode.None,false,true);
path.MoveTo(Context().Frame().Width()/2,circleTop);
path.ArcTo(radius,radius,1.62E+07,2.16E+07);
path.Close();
path.MoveTo(Context().Frame().Width()/2,dotTop);
path.ArcTo(dotRadius,dotRadius,1.62E+07,2.16E+07);
path.MoveTo(barLeft,barTop);
path.LineTo(stemRight,barTop);
path.LineTo(stemRight,stemBottom);
path.LineTo(barRight,stemBottom);
path.LineTo(barRight,baseBottom);
path.LineTo(barLeft,baseBottom);
path.LineTo(barLeft,stemBottom);
path.LineTo(stemLeft,stemBottom);
path.LineTo(stemLeft,stemTop);
path.LineTo(barLeft,stemTop);
path.Close();
path.BeginPath(Context().Frame().Width(),Context().Frame().Height(),PathFillMode.None,false,true);
path.MoveTo(0,0);
path.LineTo(Context().Frame().Width(),0);
path.LineTo(Context().Frame().Width(),Context().Frame().Height());
path.LineTo(0,Context().Frame().Height());
path.Close();
path.SetTextRect(new GuideSet(0,0,Context().Frame().Width(),Context().Frame().Height()));
return path;
}
/// <summary>
/// No guides are added; every value is derived inside BuildPath.
/// </summary>
protected override void AddGuides(GeometryMath2.GuideCollection guides)
{
}
}
