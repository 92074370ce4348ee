/*
 * Fills a rectangle and draws two lines inside it: one between two adjustable points and one
 * vertical line at the first point's x. The constructor mirrors the drawing per the CornerRadius
 * value. Draw gets the points from four segment values or from default fractions, then shifts the
 * rectangle so that points with negative coordinates stay inside the drawn area. After filling and
 * drawing the lines, Draw calls PaintOutline. PaintOutline repeats the same offset math so the
 * outline lands on the same rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShapePainter : ShapeBase
{
internal FlippedShapePainter(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
{
// Case 3 mirrors both axes within the bounds (x becomes Width minus x), case 2 mirrors vertically
// only, and case 4 mirrors horizontally only. Any other value adds no transform.
switch (Layout2.CornerRadius)
{
case 3:
Drawing2.MultiplyTransform(new Matrix(-1f, 0f, 0f, -1f, Layout2.Bounds().Width, Layout2.Bounds().Height));
break;

case 2:
Drawing2.MultiplyTransform(new Matrix( 1f, 0f, 0f, -1f, 0f, Layout2.Bounds().Height));
break;

case 4:
Drawing2.MultiplyTransform(new Matrix(-1f, 0f, 0f,  1f, Layout2.Bounds().Width, 0f));
break;
}
}
internal override void Draw()
{
GraphicsPath gp = new GraphicsPath();

float x  = Layout2.X2();
float y  = Layout2.Y2();
float cx = Layout2.Width2();
float fy = Layout2.Height2();

float dx1 = 0f;
float dy1 = 0f;
float dx2 = 0f;
float dy2 = 0f;

// Four values are read, so a list with one to three entries uses the defaults.
if ( ( Layout2.Segments != null ) && ( Layout2.Segments.Values2.Count > 3 ) )
{
// Segment values are fractions in units of 1/100000, with index order dy1, dx1, dy2, dx2. For
// example, a value of 50000 with a width of 200 gives 100.
dx1 = System.Convert.ToSingle ( Layout2.Segments.Values2[1] ) / 100000f * Layout2.Width2();
dx2 = System.Convert.ToSingle ( Layout2.Segments.Values2[3] ) / 100000f * Layout2.Width2();
dy1 = System.Convert.ToSingle ( Layout2.Segments.Values2[0] ) / 100000f * Layout2.Height2();
dy2 = System.Convert.ToSingle ( Layout2.Segments.Values2[2] ) / 100000f * Layout2.Height2();
}
else
{
// With a width of 120 and a height of 80, this gives dx1 = -10, dx2 = -46, dy1 = 15 and dy2 = 90.
dx1 =  -0.08333f * Layout2.Width2();
dx2 =  -0.38333f * Layout2.Width2();
dy1 =   0.18750f * Layout2.Height2();
dy2 =   1.12500f * Layout2.Height2();
}

float minX = ( dx1 > dx2 ) ? dx2 : dx1;
float maxX = ( dx1 < dx2 ) ? dx2 : dx1;
float minY = ( dy1 > dy2 ) ? dy2 : dy1;
float maxY = ( dy1 < dy2 ) ? dy2 : dy1;

float ox = 0f;
float oy = 0f;

float overX = 0f;
float overY = 0f;

// For those defaults, ox = 46 moves the rectangle right past the leftmost point, overY = 90 - 80 =
// 10, and oy stays 0.
if ( minX < 0f ) ox = -minX;
if ( maxX > cx ) overX = maxX - cx;
if ( maxY > fy ) overY = maxY - fy;
if ( minY < 0f ) oy = -minY;

// Mirroring the points about the width moves the overshoot to the far side, so overX replaces ox.
if ( Layout2.IsFlippedHorizontally() )
{
dx1 = -dx1 + cx;
dx2 = -dx2 + cx;
ox = overX;
}

if ( Layout2.IsFlippedVertically() )
{
dy1 = -dy1 + fy;
dy2 = -dy2 + fy;
oy = overY;
}

RectangleF E  = new RectangleF ( x + ox, y + oy, cx, fy );

GraphicsPath fillPath = new GraphicsPath();
fillPath.AddRectangle ( E );

// The brush is built even when the fill is none. The fill itself only happens inside the check
// below.
Brush B = ShapeRenderer2.CreateBrush ( Layout2.FillStyle(), fillPath );

Pen P = ShapeRenderer2.CreatePen ( Layout2.StrokeStyle() );

if ( !Layout2.FillStyle().IsNone() )
{
gp.AddRectangle ( E );

Drawing2.FillPath ( B, gp );
}

Drawing2.DrawLine ( P, ( x + dx1 + ox ), ( y + dy1 + oy ), ( x + dx2 + ox ), ( y + dy2 + oy ) );
// This second line is vertical at dx1 and spans the full height.
Drawing2.DrawLine ( P, ( x + dx1 + ox ), ( y + oy ),       ( x + dx1 + ox ), ( y + fy + oy ) );

PaintOutline();
}
internal override void PaintOutline()
{
float x  = Layout2.X2();
float y  = Layout2.Y2();
float cx = Layout2.Width2();
float fy = Layout2.Height2();

float dx1 = 0f;
float dy1 = 0f;
float dx2 = 0f;
float dy2 = 0f;

if ( ( Layout2.Segments != null ) && ( Layout2.Segments.Values2.Count > 3 ) )
{
dx1 = System.Convert.ToSingle ( Layout2.Segments.Values2[1] ) / 100000f * Layout2.Width2();
dx2 = System.Convert.ToSingle ( Layout2.Segments.Values2[3] ) / 100000f * Layout2.Width2();
dy1 = System.Convert.ToSingle ( Layout2.Segments.Values2[0] ) / 100000f * Layout2.Height2();
dy2 = System.Convert.ToSingle ( Layout2.Segments.Values2[2] ) / 100000f * Layout2.Height2();
}
else
{
dx1 =  -0.08333f * Layout2.Width2();
dx2 =  -0.38333f * Layout2.Width2();
dy1 =   0.18750f * Layout2.Height2();
dy2 =   1.12500f * Layout2.Height2();
}

float minX = ( dx1 > dx2 ) ? dx2 : dx1;
float maxX = ( dx1 < dx2 ) ? dx2 : dx1;
float minY = ( dy1 > dy2 ) ? dy2 : dy1;
float maxY = ( dy1 < dy2 ) ? dy2 : dy1;

float ox = 0f;
float oy = 0f;

float overX = 0f;
float overY = 0f;

if ( minX < 0f ) ox = -minX;
if ( maxX > cx ) overX = maxX - cx;
if ( maxY > fy ) overY = maxY - fy;
if ( minY < 0f ) oy = -minY;

// The points are not used past here, so only the offsets are mirrored. These offsets must match
// Draw, or the outline drifts off the fill.
if ( Layout2.IsFlippedHorizontally() )
{
ox = overX;
}

if ( Layout2.IsFlippedVertically() )
{
oy = overY;
}

RectangleF E  = new RectangleF ( x + ox, y + oy, cx, fy );

if ( !Layout2.StrokeStyle().IsNone() )
{
// Insetting by half the stroke width keeps the stroke inside E.
E.Inflate ( -(Layout2.StrokeStyle().Width() / 2f), -(Layout2.StrokeStyle().Width() / 2f) );
}

float lineOffset = ShapeRenderer2.GetOffset ( Layout2.BorderStyle() );

ShapeKind2 kind = Layout2.BorderKind();

// Leading and Centered kinds shift the rectangle right, None and Trailing narrow it, and other
// kinds leave it unchanged.
if ( ( kind == ShapeKind2.Leading ) || ( kind == ShapeKind2.Centered ) )
{
E.X += lineOffset;
}
else if ( ( kind == ShapeKind2.None ) || ( kind == ShapeKind2.Trailing ) )
{
E.Width -= lineOffset;
}

// shadow offset

float dropx = 0f;
float dropy = 0f;

if ( ( Layout2.Shadow != null ) && ( Layout2.Shadow.Kind() == ShadowKind.Outer ) )
{
ShapeBase.GetShadowOffset ( Layout2, out dropx, out dropy );
}

// The offset is nonzero only for an outer shadow.
E.X -= dropx;
E.Y -= dropy;

ShapeRenderer2.DrawOutline ( Drawing2, Layout2, E, Layout2.Outline(), Layout2.Rotation(), Layout2.BorderStyle(), Layout2.BorderWeight(), Layout2.BorderKind(), Layout2.BorderColor() );
}
}
