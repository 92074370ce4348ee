/*
 * Draws a frame plus a line whose two end points come from the shape's adjustments, and lays the
 * shape's text inside that frame. The constructor mirrors the drawing surface according to the
 * flip mode. BuildShapePath and DrawContent repeat the same point and offset arithmetic, so any
 * change to one must be made to the other. That arithmetic moves the frame right or down far
 * enough for end points lying before its left or top edge to land at non-negative positions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
class MirroredShape2 : ShapePainter2
{
internal MirroredShape2(RenderContext2 context,float originX,float originY,ShapeStyle5 style) 
: base(context,originX,originY,style)
{
// Mode 3 mirrors both axes, 2 only the vertical one and 4 only the horizontal one; 1 and any other
// value leave the transform unchanged.
switch((ShapeData.FlipMode))
{
case 3:
{
Matrix flipBoth;
// Scaling by -1 plus a translation by the frame size maps x to width minus x and y to height minus
// y, so the mirrored drawing stays in the frame's box.
flipBoth = (new Matrix(-1.0f,0.0f,0.0f,-1.0f,ShapeData.GetFrame().Width,ShapeData.GetFrame().Height));
Graphics.MultiplyTransform(flipBoth);
return;
}
case 2:
{
Matrix flipVertical;
flipVertical = (new Matrix(1.0f,0.0f,0.0f,-1.0f,0.0f,ShapeData.GetFrame().Height));
Graphics.MultiplyTransform(flipVertical);
return;
}
default:
return;
case 4:
{
Matrix flipHorizontal;
flipHorizontal = (new Matrix(-1.0f,0.0f,0.0f,1.0f,ShapeData.GetFrame().Width,0.0f));
Graphics.MultiplyTransform(flipHorizontal);
break;
}
case 1:
break;
}
}
internal override GraphicsPath BuildShapePath(RectangleF bounds) 
{
GraphicsPath path;
float left,top,width,height;
path = (new GraphicsPath());
left = (bounds.X);
top = (bounds.Y);
width = (bounds.Width);
height = (bounds.Height);
float x1,x2,y1,y2;
x1 = (0.0f);
x2 = (0.0f);
y1 = (0.0f);
y2 = (0.0f);
// Adjustment values are in 1/100000 of the size, in the order y1, x1, y2, x2. A list with fewer
// than four values uses the defaults.
if(ShapeData.Adjustments!=null&&ShapeData.Adjustments.Values.Count>3)
{
x1 = (Convert.ToSingle(ShapeData.Adjustments.Values[1])/100000.0f*ShapeData.GetWidth());
x2 = (Convert.ToSingle(ShapeData.Adjustments.Values[3])/100000.0f*ShapeData.GetWidth());
y1 = (Convert.ToSingle(ShapeData.Adjustments.Values[0])/100000.0f*ShapeData.GetHeight());
y2 = (Convert.ToSingle(ShapeData.Adjustments.Values[2])/100000.0f*ShapeData.GetHeight());
}
else
{
x1 = (-0.08333f*ShapeData.GetWidth());
x2 = (-0.38333f*ShapeData.GetWidth());
y1 = (0.1875f*ShapeData.GetHeight());
y2 = (1.125f*ShapeData.GetHeight());
}
float minX,maxX,minY,maxY;
// With the defaults, width 120 and height 80 give x1 -10, x2 -46, y1 15 and y2 90. So offsetX
// becomes 46, overflowY becomes 10 and offsetY stays 0.
minX = (x1>x2?x2:x1);
maxX = (x1<x2?x2:x1);
minY = (y1>y2?y2:y1);
maxY = (y1<y2?y2:y1);
float offsetX,overflowX,offsetY,overflowY;
offsetX = (0.0f);
overflowX = (0.0f);
offsetY = (0.0f);
overflowY = (0.0f);
if(minX<0.0f)
{
offsetX = (-minX);
}
if(maxX>width)
{
overflowX = (maxX-width);
}
if(maxY>height)
{
overflowY = (maxY-height);
}
if(minY<0.0f)
{
offsetY = (-minY);
}
// Mirroring turns a point past the right edge into one before the left edge, so the shift then
// comes from the right-side overflow instead of the left-side minimum.
if(ShapeData.IsFlippedHorizontally())
{
x1 = (-x1+width);
x2 = (-x2+width);
offsetX = (overflowX);
}
if(ShapeData.IsFlippedVertically())
{
y1 = (-y1+height);
y2 = (-y2+height);
offsetY = (overflowY);
}
RectangleF frame;
frame = (new RectangleF(left+offsetX,top+offsetY,width,height));
path.AddRectangle(frame);
// Joins the two adjustment points, then starts a separate figure for a vertical line at x1
// spanning the full frame height.
path.AddLine(left+x1+offsetX,top+y1+offsetY,left+x2+offsetX,top+y2+offsetY);
path.StartFigure();
path.AddLine(left+x1+offsetX,top+offsetY,left+x1+offsetX,top+height+offsetY);
return path;
}
internal override void DrawContent() 
{
float left,top,width,height,x1,x2,y1,y2;
left = (ShapeData.GetLeft());
top = (ShapeData.GetTop());
width = (ShapeData.GetWidth());
height = (ShapeData.GetHeight());
x1 = (0.0f);
x2 = (0.0f);
y1 = (0.0f);
y2 = (0.0f);
if(ShapeData.Adjustments!=null&&ShapeData.Adjustments.Values.Count>3)
{
x1 = (Convert.ToSingle(ShapeData.Adjustments.Values[1])/100000.0f*ShapeData.GetWidth());
x2 = (Convert.ToSingle(ShapeData.Adjustments.Values[3])/100000.0f*ShapeData.GetWidth());
y1 = (Convert.ToSingle(ShapeData.Adjustments.Values[0])/100000.0f*ShapeData.GetHeight());
y2 = (Convert.ToSingle(ShapeData.Adjustments.Values[2])/100000.0f*ShapeData.GetHeight());
}
else
{
x1 = (-0.08333f*ShapeData.GetWidth());
x2 = (-0.38333f*ShapeData.GetWidth());
y1 = (0.1875f*ShapeData.GetHeight());
y2 = (1.125f*ShapeData.GetHeight());
}
float minX,maxX,minY,maxY;
minX = (x1>x2?x2:x1);
maxX = (x1<x2?x2:x1);
minY = (y1>y2?y2:y1);
maxY = (y1<y2?y2:y1);
float offsetX,overflowX,offsetY,overflowY;
offsetX = (0.0f);
overflowX = (0.0f);
offsetY = (0.0f);
overflowY = (0.0f);
if(minX<0.0f)
{
offsetX = (-minX);
}
if(maxX>width)
{
overflowX = (maxX-width);
}
if(maxY>height)
{
overflowY = (maxY-height);
}
if(minY<0.0f)
{
offsetY = (-minY);
}
// The text only needs the frame offsets, so the points themselves are not mirrored here.
if(ShapeData.IsFlippedHorizontally())
{
offsetX = (overflowX);
}
if(ShapeData.IsFlippedVertically())
{
offsetY = (overflowY);
}
RectangleF textBounds;
textBounds = (new RectangleF(left+offsetX,top+offsetY,width,height));
if(!ShapeData.GetLine().IsNoLine())
{
// Insets the box by half the outline width on every side so the text stays off the stroke.
textBounds.Inflate(-(ShapeData.GetLine().GetWidth()/2.0f),-(ShapeData.GetLine().GetWidth()/2.0f));
}
float lineSpacing;
lineSpacing = (LabelLayout3.LineSpacing(ShapeData.GetFont()));
// A left or both indent moves the box right by one line spacing; alignment 0 or a right indent
// narrows it by the same amount instead.
if(ShapeData.GetHorizontalAlignment()==ShapeKind2.LeftIndent||ShapeData.GetHorizontalAlignment()==ShapeKind2.BothIndent)
{
textBounds.X += lineSpacing;
}
else if(ShapeData.GetHorizontalAlignment()==0||ShapeData.GetHorizontalAlignment()==ShapeKind2.RightIndent)
{
textBounds.Width -= lineSpacing;
}
float shiftX,shiftY;
shiftX = (0.0f);
shiftY = (0.0f);
// Only when the parent's placement is 0 is the offset from ComputeOffset taken off the box
// position; otherwise the shift stays zero.
if(ShapeData.Parent!=null&&ShapeData.Parent.GetPlacement()==0)
{
ShapePainter2.ComputeOffset(ShapeData,out shiftX,out shiftY);
}
textBounds.X -= shiftX;
textBounds.Y -= shiftY;
LabelLayout3.DrawRotatedText(Graphics,ShapeData,textBounds,ShapeData.GetText(),ShapeData.GetTextFormat(),ShapeData.GetFont(),ShapeData.GetTextColor(),ShapeData.GetHorizontalAlignment(),ShapeData.GetVerticalAlignment());
}
}
