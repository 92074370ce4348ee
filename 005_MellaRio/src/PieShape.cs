/*
 * Builds the outline of a pie slice as a GraphicsPath. The slice's start and end angles come from
 * the style's first two adjustment values, or run from 0 to 270 degrees when there are none. The
 * ellipse sits at the painter's origin and takes the size of the given bounds.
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



internal class PieShape : ShapePainter2
{
internal PieShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style) { }
internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds){
float x = default(float), y = default(float), width = default(float), height = default(float);
System.Drawing.Drawing2D.GraphicsPath path = default(System.Drawing.Drawing2D.GraphicsPath);
float startAngle = default(float), endAngle = default(float);
// The position comes from OriginX and OriginY; bounds contributes only its width and height.
x = OriginX;
y = OriginY;
width = bounds.Width;
height = bounds.Height;
path = new System.Drawing.Drawing2D.GraphicsPath();
startAngle = 0;
endAngle = 0;
if (Style.Adjustments == null)
{
startAngle = 0;
endAngle = 270;
}
else if (Style.Adjustments.Values.Count <= 0)
{
startAngle = 0;
endAngle = 270;
}
else
{
// Dividing by 60000 gives the degrees that AddPie expects; for example 16200000 becomes 270.
startAngle = System.Convert.ToSingle(Style.Adjustments.Values[0]) / 60000.0f;
endAngle = System.Convert.ToSingle(Style.Adjustments.Values[1]) / 60000.0f;
}
// When the end does not exceed the start, the sweep wraps past 360: start 270 and end 0 give 360 +
// 0 - 270 = 90 degrees. Equal angles sweep a full 360.
if (endAngle > startAngle)
{
path.AddPie(x, y, width, height, startAngle, endAngle - startAngle);
}
else
{
path.AddPie(x, y, width, height, startAngle, 360.0f + endAngle - startAngle);
}
path.CloseFigure();
return path;
}
}
