/*
 * Paints a filled and outlined rectangle with two vertical bars inside it, draws the base content
 * on top, then puts back the caller's smoothing mode so anti-aliasing does not carry into later
 * drawing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
class FrameShape5 : ShapePainter2
{
internal FrameShape5(RenderContext2 context,float originX,float originY,ShapeStyle5 style) 
: base(context,originX,originY,style)
{
}
internal override void DrawShape() 
{
float x,y,width,height;
RectangleF bounds;
SmoothingMode oldMode;
GraphicsPath path;
Brush brush;
Pen pen;
x = (OriginX);
y = (OriginY);
width = (ShapeData.GetBounds()).Width;
height = (ShapeData.GetBounds()).Height;
bounds = (new RectangleF(x,y,width,height));
oldMode = (Graphics.GetSmoothingMode());
Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
path = (new GraphicsPath());
path.AddRectangle(bounds);
brush = (LabelLayout3.CreatePathBrush(ShapeData.GetFill(),path));
pen = (LabelLayout3.CreatePen(ShapeData.GetLine()));
if(!ShapeData.GetFill().IsNoFill())
{
Graphics.FillRectangle(brush,bounds);
}
if(!ShapeData.GetLine().IsNoLine())
{
Graphics.DrawRectangle(pen,x,y,width,height);
// The bars sit at one eighth and seven eighths of the width: for x 0 and width 80, at x 10 and x
// 70.
Graphics.DrawLine(pen,x+width/8.0f,y,x+width/8.0f,y+height);
Graphics.DrawLine(pen,x+7.0f*width/8.0f,y,x+7.0f*width/8.0f,y+height);
}
base.DrawContent();
Graphics.SetSmoothingMode(oldMode);
}


}
