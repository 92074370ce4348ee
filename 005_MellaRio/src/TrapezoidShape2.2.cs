/*
 * Builds the outline of a trapezoid whose narrow edge is pulled in at both ends by an inset. The
 * inset comes from the shape's first adjustment value, or is a quarter of the shorter side when
 * there is none. Style.Variant decides whether the top or the bottom edge is the narrow one. The
 * points are placed relative to OriginX and OriginY, and only the size of bounds is used.
 */
using System;
using MellaRio.Base.Drawing;

using System.Drawing;
using System.Drawing.Drawing2D;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormat;
using MellaRio.Core.Spreadsheet.CellDataValidation;
using MellaRio.Core.Spreadsheet.Worksheet;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Parsing;
using MellaRio.Core.Parsing.Excel;
using MellaRio.Core.Parsing.Excel.Operator;
using MellaRio.Utilities;
using Spire.License;
using Spire.License.Utilities;
using MellaRio.Core;



internal class TrapezoidShape2 : ShapePainter2
{
internal TrapezoidShape2(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style) { }
internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds){
float inset;
System.Drawing.Drawing2D.GraphicsPath path;
System.Drawing.PointF[] points;
path = new System.Drawing.Drawing2D.GraphicsPath();
if (Style.Adjustments == null)
{
// With the default, a 100 by 80 box gives an inset of 80 * 0.25 = 20; an adjustment of 50000 would
// give 40.
inset = System.Math.Min(bounds.Width, bounds.Height) * 0.25f;
}
else if (Style.Adjustments.Values.Count <= 0)
{
inset = System.Math.Min(bounds.Width, bounds.Height) * 0.25f;
}
else
{
inset = System.Math.Min(bounds.Width, bounds.Height) * (System.Convert.ToSingle(Style.Adjustments.Values[0]) / 100000.0f);
}
// A zero or negative inset returns a plain rectangle at the position of bounds instead of the
// origin.
if (inset <= 0)
{
path.AddRectangle(bounds);
path.CloseFigure();
return path;
}
points = new System.Drawing.PointF[4];
// Variants 1 and 4 narrow the top edge by the inset at both ends, for example from x+20 to x+80 on
// a box 100 wide. Variants 2 and 3 narrow the bottom edge instead. Any other variant adds no
// lines, so only an empty figure is closed.
if (Style.Variant == 1 || Style.Variant == 4)
{
points[0] = new System.Drawing.PointF(inset + OriginX, OriginY);
points[1] = new System.Drawing.PointF(bounds.Width - inset + OriginX, OriginY);
points[2] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
points[3] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
path.AddLine(points[0], points[1]);
path.AddLine(points[1], points[2]);
path.AddLine(points[2], points[3]);
path.AddLine(points[3], points[0]);
}
else if (Style.Variant == 2 || Style.Variant == 3)
{
points[0] = new System.Drawing.PointF(OriginX, OriginY);
points[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
points[2] = new System.Drawing.PointF(bounds.Width - inset + OriginX, bounds.Height + OriginY);
points[3] = new System.Drawing.PointF(inset + OriginX, bounds.Height + OriginY);
path.AddLine(points[0], points[1]);
path.AddLine(points[1], points[2]);
path.AddLine(points[2], points[3]);
path.AddLine(points[3], points[0]);
}
path.CloseFigure();
return path;
}
}
