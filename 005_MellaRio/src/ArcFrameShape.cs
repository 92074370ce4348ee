/*
 * Builds a closed frame path: an elliptical arc sweeping 300 degrees inside the bounds, joined by
 * straight lines that square off one corner of the bounding box. ArcConstants.avqf picks the
 * corner, and any value other than 1 to 4 returns an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class ArcFrameShape : ShapeBase
{
internal ArcFrameShape(RenderContext context,float width,float height,ShapeFormat format)
:base(context,width,height,format)
{
}
internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
{
float x = bounds.X;
float y = bounds.Y;
float num = bounds.Width;
float height = bounds.Height;
GraphicsPath graphicsPath = new GraphicsPath();
double num2;
double num3;
// Corner by case: 3 is top-left, 2 is top-right, 4 is bottom-left and 1 is bottom-right.
switch(ArcConstants.avqf)
{
case 3:
// The sweep runs clockwise from the top. The lines then go across to the left edge, up to the
// corner and back to the top middle.
graphicsPath.AddArc(x,y,num,height,270f,300f);
num2=x+num/2f-num/2f*
Math.Cos(AngleMath.apoy(315.0));
num3=y+height/2f+height/2f*
Math.Sin(AngleMath.apoy(315.0));
graphicsPath.AddLine((float)num2,(float)num3,x,(float)num3);
graphicsPath.AddLine(x,(float)num3,x,y);
graphicsPath.AddLine(x,y,x+num/2f,y);
break;
case 2:
graphicsPath.AddArc(x,y,num,height,-45f,300f);
num2=x+num/2f+num/2f*
Math.Cos(AngleMath.apoy(315.0));
num3=y+height/2f+height/2f*
Math.Sin(AngleMath.apoy(315.0));
graphicsPath.AddLine(x+num/2f,y,x+num,y);
graphicsPath.AddLine(x+num,y,x+num,(float)num3);
graphicsPath.AddLine(x+num,(float)num3,(float)num2,(float)num3);
break;
case 4:
// A negative sweep runs counterclockwise from the bottom, mirroring case 3 vertically.
graphicsPath.AddArc(x,y,num,height,90f,-300f);
num2=x+num/2f-num/2f*
Math.Cos(AngleMath.apoy(315.0));
num3=y+height/2f-height/2f*
Math.Sin(AngleMath.apoy(315.0));
graphicsPath.AddLine((float)num2,(float)num3,x,(float)num3);
graphicsPath.AddLine(x,(float)num3,x,y+height);
graphicsPath.AddLine(x,y+height,x+num/2f,y+height);
break;
case 1:
graphicsPath.AddArc(x,y,num,height,45f,-300f);
num2=x+num/2f+num/2f*
Math.Cos(AngleMath.apoy(315.0));
num3=y+height/2f-height/2f*
Math.Sin(AngleMath.apoy(315.0));
graphicsPath.AddLine(x+num/2f,y+height,x+num,y+height);
graphicsPath.AddLine(x+num,y+height,x+num,(float)num3);
graphicsPath.AddLine(x+num,(float)num3,(float)num2,(float)num3);
break;
}
return graphicsPath;
}
}
