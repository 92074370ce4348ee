/*
 * Draws a curved connector by describing its geometry as formula data and letting FormulaContext
 * turn that data into paths sized to the shape bounds. Draw reads one adjust value and builds the
 * guides, one handle and a single path made of a move followed by two cubic Bezier segments. It
 * then renders the paths and strokes them with the shape's line format. No fill is painted, the
 * text is drawn through the base class, and anti-aliasing is on while drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class CurvedConnector3Shape : ShapeBase2
{
    internal CurvedConnector3Shape(RenderContext2 context, float left, float top, AutoShapeData shape) : base(context, left, top, shape)
    {
    }

    internal override void Draw()
    {
        int stringKey = 11;
        long adjustValue = 0L;
        // The adjust value falls back to 50000 when the shape has no adjustments or an empty list.
        // Otherwise only the first value is used, converted to a long.
        if (transform.Adjustments == null)
        {
            adjustValue = 50000L;
        }
        else if (transform.Adjustments.Values.Count <= 0)
        {
            adjustValue = 50000L;
        }
        else
        {
            adjustValue = Convert.ToInt64(transform.Adjustments.Values[0]);
        }

        ChartSeriesValue[] adjustValues = new ChartSeriesValue[1]
        {
            new ChartSeriesValue(RecordTableEnumerator.Decrypt("", stringKey), adjustValue)
        };
        // Five guides, each combining its three operands with the given operator.
        DataPoint2[] guides = new DataPoint2[5]
        {
            new DataPoint2(RecordTableEnumerator.Decrypt("", stringKey), FormulaOperator.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new DataPoint2(RecordTableEnumerator.Decrypt("", stringKey), FormulaOperator.AddDivide, -27273042329608L, -27273042329612L, 2L, false),
            new DataPoint2(RecordTableEnumerator.Decrypt("", stringKey), FormulaOperator.AddDivide, -27273042329610L, -27273042329612L, 2L, false),
            new DataPoint2(RecordTableEnumerator.Decrypt("", stringKey), FormulaOperator.MultiplyDivide, -27273042329603L, 3L, 4L, false),
            new DataPoint2(RecordTableEnumerator.Decrypt("", stringKey), FormulaOperator.MultiplyDivide, -27273042329603L, 1L, 4L, true)
        };
        ShapeHandle[] handles = new ShapeHandle[1]
        {
            new ShapeHandle(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
        };
        ChannelData[] paths = new ChannelData[1];
        // One MoveTo and two CubicBezierTo commands use 1 + 3 + 3 = 7 coordinate pairs, which
        // matches the 14 values passed to the path below.
        TextAlignment[] commands = new TextAlignment[3]
        {
            TextAlignment.MoveTo,
            TextAlignment.CubicBezierTo,
            TextAlignment.CubicBezierTo
        };
        paths[0] = new ChannelData(commands, new long[] { -27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329616L, -27273042329612L, -27273042329607L, -27273042329612L, -27273042329615L, -27273042329614L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, FillMode.Normal, true, true);

        // The two point pairs repeat the first and last coordinate pairs of the path.
        FormulaContext formulaContext = new FormulaContext(adjustValues, guides, (ColorStop[])null, handles, paths, new PointPair(-27273042329608L, -27273042329609L), new PointPair(-27273042329610L, -27273042329611L));
        formulaContext.SetPosition(ChartPosition.Relative);

        // The bounds take the shape's own position and the transform's size, and the formula paths
        // are scaled to this rectangle.
        RectangleF bounds = new RectangleF(originalLeft, originalTop, transform.GetBounds().Width, transform.GetBounds().Height);
        SmoothingMode smoothingMode = canvas.GetSmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath fillPath = new GraphicsPath();
        fillPath.AddRectangle(bounds);
        BrushFactory3.CreateBrush(transform.GetFillFormat(), fillPath);
        Pen pen = BrushFactory3.CreatePen(transform.GetLineFormat());
        GraphicsPath[] shapePaths = formulaContext.RenderShapes(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int count = shapePaths.Length;
        // With no rendered paths the method returns here, before the text is drawn and before the
        // saved smoothing mode is put back.
        if (count == 0)
        {
            return;
        }
        for (int index = 0; index < count; index++)
        {
            // Each path is only stroked, never filled, and only when a line is set.
            if (!transform.GetLineFormat().IsNone())
            {
                canvas.DrawPath(pen, shapePaths[index]);
            }
        }
        base.DrawText();
        canvas.SetSmoothingMode(smoothingMode);
    }
}
