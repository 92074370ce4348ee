/*
 * Draws a fixed outline shape from built-in geometry tables, mirrored when the shape's flip flags
 * ask for it. The constructor runs the base setup and then multiplies a reflection matrix into the
 * shared canvas transform, so later drawing on that canvas goes through the mirror. Draw gathers
 * adjust values, guide formulas, connection entries, handles and three path sources into a
 * FormulaContext. That context turns them into GraphicsPath objects sized to the shape frame. Draw
 * then strokes one of those paths with a pen built from the line format and calls the base text
 * drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class FlippedShapeRenderer2 : ShapeBase2
{
    /// <summary>
    /// Runs the base constructor first so that transform and canvas are set before the flip flags
    /// are read; a flag value other than 4, 3 or 2 leaves the canvas unchanged.
    /// </summary>
    internal FlippedShapeRenderer2(RenderContext2 A_0, float A_1, float A_2, ShapeInfo A_3)
        : base(A_0, A_1, A_2, A_3)
    {
        // Mirror the base shape according to its flip flags
        switch (transform.m_flags)
        {
            // A value of 4 reflects across the vertical axis and shifts right by the rectangle
            // width, so x maps to width - x; with width 100, a point at x 10 lands at 90 and y is
            // unchanged.
            case 4:
                Matrix mat = new Matrix(-1, 0, 0, 1, transform.GetRectangle().Width, 0);
                // MultiplyTransform without an order argument prepends, so the reflection is
                // applied to shape coordinates before any transform the canvas already holds.
                canvas.MultiplyTransform(mat);
                break;
            // A value of 3 reflects both axes, mapping (x, y) to (width - x, height - y); in a 100
            // by 40 rectangle, (10, 5) becomes (90, 35).
            case 3:
                Matrix mat2 = new Matrix(-1, 0, 0, -1, transform.GetRectangle().Width, transform.GetRectangle().Height);
                canvas.MultiplyTransform(mat2);
                break;
            // A value of 2 reflects only vertically: y maps to height - y, so with height 40 a
            // point at y 5 lands at 35 and x stays as it is.
            case 2:
                Matrix mat3 = new Matrix(1, 0, 0, -1, 0, transform.GetRectangle().Height);
                canvas.MultiplyTransform(mat3);
                break;
        }
    }

    internal override void Draw()
    {
        // Every name lookup below passes this same key and the same first argument to
        // RecordTableEnumerator.b, so all entries get identical arguments.
        int stringKey = 14;
        long index0;
        long index1;
        long index2;

        // The && short-circuits, so a null custom shape never reaches the Count check; values past
        // the third are ignored.
        if (transform.m_oCustomShape != null && transform.m_oCustomShape.adjustValues.Count > 2)
        {
            // Convert.ToInt64 rounds a fractional double to the nearest even integer, so 2.5
            // becomes 2, and it throws OverflowException for values outside the long range.
            index0 = Convert.ToInt64(transform.m_oCustomShape.adjustValues[0]);
            index1 = Convert.ToInt64(transform.m_oCustomShape.adjustValues[1]);
            index2 = Convert.ToInt64(transform.m_oCustomShape.adjustValues[2]);
        }
        else
        {
            // Defaults apply whenever fewer than three adjust values exist, so a custom shape with
            // only two values has both dropped and all three defaults used.
            index0 = 25000;
            index1 = 50000;
            index2 = 12500;
        }

        // The three adjust values are wrapped in the order they were read, so index0 becomes entry
        // 0 of the list handed to FormulaContext.
        ChartSeriesValue[] _As_Values = new ChartSeriesValue[3]{
            new ChartSeriesValue(RecordTableEnumerator.b("", stringKey), index0),
            new ChartSeriesValue(RecordTableEnumerator.b("", stringKey), index1),
            new ChartSeriesValue(RecordTableEnumerator.b("", stringKey), index2)
        };

        // Forty-seven guide entries, each an operator with three long operands that mix small
        // literals such as 2 or 100000 with large values passed through exactly as written. The
        // last four entries are the only ones whose final flag is true.
        DataPoint2[] _As_Guides = new DataPoint2[47]{
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.Pin, 0L, 27273042316901L, 100000L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.Pin, 25000L, 27273042316902L, 75000L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, 100000L, 0L, -27273042329612L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329614L, 1L, 2L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329612L, 0L, -27273042329615L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.Maximum, 0L, -27273042329616L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.Pin, -27273042329617L, 27273042316903L, -27273042329612L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329606L, 0L, -27273042329619L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329620L, -27273042329655L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329621L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329655L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329603L, -27273042329618L, 100000L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, 4L, -27273042329625L, -27273042329602L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329621L, -27273042329621L, -27273042329602L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329621L, 0L, -27273042329627L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329626L, -27273042329628L, 1L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329621L, 1L, 2L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329626L, -27273042329630L, 1L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329630L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329627L, 0L, -27273042329625L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329620L, -27273042329620L, -27273042329602L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329620L, 0L, -27273042329635L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329626L, -27273042329636L, 1L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329637L, -27273042329634L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329625L, -27273042329634L, -27273042329638L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329639L, -27273042329625L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329640L, -27273042329634L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329627L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329625L, 14L, 16L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddDivide, -27273042329643L, -27273042329642L, 2L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329637L, -27273042329642L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329638L, -27273042329642L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329620L, 1L, 2L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329626L, -27273042329647L, 1L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329648L, -27273042329642L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329647L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329641L, -27273042329642L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329629L, -27273042329634L, 0L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329627L, -27273042329627L, -27273042329652L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329625L, false),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329602L, 1L, 8L, true),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new DataPoint2(RecordTableEnumerator.b("", stringKey), GuideOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };

        // Four connection entries of three long values each; the last one has 0 as its third
        // value.
        ColorStop[] _AS_CnnLst = new ColorStop[4]{
            new ColorStop(-27273042329606L, -27273042329627L, -27273042329656L),
            new ColorStop(-27273042329655L, -27273042329644L, -27273042329657L),
            new ColorStop(-27273042329606L, -27273042329611L, -27273042329658L),
            new ColorStop(-27273042329624L, -27273042329644L, 0L)
        };

        // The first and third handles fill their first three numeric slots with long.MaxValue and
        // the second fills slots four to six with it. The bounds beside them repeat those of Pin
        // guides: 0 and 100000 from the first guide, 25000 and 75000 from the second, and the two
        // large values from the seventh.
        AdjustHandle[] _AS_Handles = new AdjustHandle[3]{
            new AdjustHandle(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329606L, -27273042329627L),
            new AdjustHandle(false, 27273042316902L, 25000L, 75000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329611L),
            new AdjustHandle(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, -27273042329617L, -27273042329612L, -27273042329608L, -27273042329654L)
        };

        // Each path source pairs a list of path commands with a flat list of coordinate values,
        // read two per point.
        ChannelData[] shapeSource = new ChannelData[3];
        // The 40 values match the commands at two per point: one MoveTo point, seven LineTo points
        // and six QuadBezierTo commands of two points each give 20 points. The path is closed and
        // uses the normal fill mode.
        shapeSource[0] = new ChannelData(
            new TextAlignment[15] {
                TextAlignment.MoveTo,TextAlignment.QuadBezierTo,TextAlignment.LineTo,TextAlignment.QuadBezierTo,
                TextAlignment.LineTo,TextAlignment.QuadBezierTo,TextAlignment.LineTo,TextAlignment.LineTo,
                TextAlignment.QuadBezierTo,TextAlignment.LineTo,TextAlignment.QuadBezierTo,TextAlignment.LineTo,
                TextAlignment.QuadBezierTo,TextAlignment.LineTo,TextAlignment.Close
            },
            new long[]
            {
                -27273042329608L,-27273042329609L,-27273042329630L,-27273042329631L,
                -27273042329621L,-27273042329629L,-27273042329620L,-27273042329638L,
                -27273042329606L,-27273042329641L,-27273042329623L,-27273042329638L,
                -27273042329622L,-27273042329629L,-27273042329632L,-27273042329631L,
                -27273042329610L,-27273042329609L,-27273042329624L,-27273042329644L,
                -27273042329610L,-27273042329642L,-27273042329650L,-27273042329649L,
                -27273042329623L,-27273042329645L,-27273042329623L,-27273042329646L,
                -27273042329606L,-27273042329651L,-27273042329620L,-27273042329646L,
                -27273042329620L,-27273042329645L,-27273042329647L,-27273042329649L,
                -27273042329608L,-27273042329642L,-27273042329655L,-27273042329644L
            },
            0L,
            0L,
            FillMode.Normal,
            false,false);
        // The 18 values give 9 points: one MoveTo, four LineTo and two QuadBezierTo commands of
        // two points each. Its first and last points use the same two values, and it is built with
        // the DarkenLess fill mode.
        shapeSource[1] = new ChannelData(
            new TextAlignment[8] {
                TextAlignment.MoveTo,
                TextAlignment.LineTo,
                TextAlignment.LineTo,
                TextAlignment.QuadBezierTo,
                TextAlignment.LineTo,
                TextAlignment.LineTo,
                TextAlignment.QuadBezierTo,
                TextAlignment.Close
            },
            new long[]
            {
                -27273042329621L,-27273042329652L,-27273042329621L,-27273042329629L,
                -27273042329620L,-27273042329638L,-27273042329606L,-27273042329641L,
                -27273042329623L,-27273042329638L,-27273042329622L,-27273042329629L,
                -27273042329622L,-27273042329652L,-27273042329606L,-27273042329653L,
                -27273042329621L,-27273042329652L
            },
            0L,
            0L,
            FillMode.DarkenLess,
            false,false);
        // The first 15 commands and first 40 values repeat shapeSource[0] exactly. Four extra
        // MoveTo and LineTo pairs then add 16 values, for 56 in all. This source differs from the
        // others in using FillMode.None and setting the next flag to true.
        shapeSource[2] = new ChannelData(
            new TextAlignment[23] {
                TextAlignment.MoveTo,TextAlignment.QuadBezierTo,TextAlignment.LineTo,TextAlignment.QuadBezierTo,
                TextAlignment.LineTo,TextAlignment.QuadBezierTo,TextAlignment.LineTo,TextAlignment.LineTo,
                TextAlignment.QuadBezierTo,TextAlignment.LineTo,TextAlignment.QuadBezierTo,TextAlignment.LineTo,
                TextAlignment.QuadBezierTo,TextAlignment.LineTo,TextAlignment.Close,TextAlignment.MoveTo,
                TextAlignment.LineTo,TextAlignment.MoveTo,TextAlignment.LineTo,TextAlignment.MoveTo,
                TextAlignment.LineTo,TextAlignment.MoveTo,TextAlignment.LineTo
            },
            new long[]
            {
                -27273042329608L,-27273042329609L,-27273042329630L,-27273042329631L,
                -27273042329621L,-27273042329629L,-27273042329620L,-27273042329638L,
                -27273042329606L,-27273042329641L,-27273042329623L,-27273042329638L,
                -27273042329622L,-27273042329629L,-27273042329632L,-27273042329631L,
                -27273042329610L,-27273042329609L,-27273042329624L,-27273042329644L,
                -27273042329610L,-27273042329642L,-27273042329650L,-27273042329649L,
                -27273042329623L,-27273042329645L,-27273042329623L,-27273042329646L,
                -27273042329606L,-27273042329651L,-27273042329620L,-27273042329646L,
                -27273042329620L,-27273042329645L,-27273042329647L,-27273042329649L,
                -27273042329608L,-27273042329642L,-27273042329655L,-27273042329644L,

                -27273042329620L,-27273042329645L,-27273042329620L,-27273042329638L,
                -27273042329623L,-27273042329638L,-27273042329623L,-27273042329645L,
                -27273042329621L,-27273042329629L,-27273042329621L,-27273042329652L,
                -27273042329622L,-27273042329652L,-27273042329622L,-27273042329629L
            },
            0L,
            0L,
            FillMode.None,
            true,
            false);

        // Gathers every table built above, in a fixed argument order, plus two point pairs whose
        // values also appear among the guide operands.
        FormulaContext formula = new FormulaContext(_As_Values, _As_Guides, _AS_CnnLst, _AS_Handles, shapeSource,
            new PointPair(-27273042329620L, -27273042329627L),
            new PointPair(-27273042329623L, -27273042329646L));
        // Stretch is set before RenderShapes so the paths are produced under that positioning.
        formula.SetPosition(ChartPosition.Stretch);

        // The drawing rectangle takes its origin from the original left and top and its size from
        // GetFrame, while the constructor's mirror was sized from GetRectangle.
        RectangleF rect = new RectangleF(originalLeft, originalTop, transform.GetFrame().Width, transform.GetFrame().Height);

        // The current mode is saved so it can be put back after drawing.
        SmoothingMode oldMode = canvas.SmoothingMode;
        canvas.SmoothingMode = SmoothingMode.AntiAlias;
        // The pen is built before the paths are rendered and before the line format is checked for
        // IsNone.
        Pen pen = BrushFactory3.CreatePen(transform.GetLineFormat());
        // The rectangle's position and size are passed as separate values, and the returned array
        // holds the generated paths.
        GraphicsPath[] paths = formula.RenderShapes(rect.X, rect.Y, rect.Width, rect.Height);
        // An empty result ends Draw here, so nothing is stroked and the base text drawing is not
        // called.
        if (paths.Length == 0)
        {
            return;
        }

        // The outline is stroked only when the line format is not none, and only the second
        // returned path is drawn.
        if (!transform.GetLineFormat().IsNone())
        {
            canvas.DrawPath(pen, paths[1]);
        }

        // Text is drawn after the outline so it lands on top of it, and anti-aliasing is still on
        // at this point.
        base.DrawText();
        // Restores the mode saved before drawing, so later users of the canvas get the setting
        // they had.
        canvas.SmoothingMode = oldMode;
    }
}
