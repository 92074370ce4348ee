/*
 * Strokes an outline that is described as geometry data rather than drawn directly: three adjust
 * values, six formulas, three adjust handles and one six-command path are packed into a
 * ChartFrame, which turns them into GraphicsPaths for the shape's bounds. The bounds take the
 * frame's size and are placed either at Left/Top or at the negated anchor origin. Each built path
 * is stroked with the line pen only when the line is not empty, under anti-aliasing, and the
 * earlier smoothing mode is restored after base.Draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class GradientBarRenderer : ShapeBase
{
    #region Constructors

    internal GradientBarRenderer(RenderContext context, float left, float top, ShapeData data)
        : base(context, left, top, data)
    {
    }

    #endregion

    #region Methods

    internal override void Render()
    {
        int stringKey = 19;
        long adjust1 = 0L, adjust2 = 0L, adjust3 = 0L;

        // Values[0] is taken as soon as any value exists; the second and third values fall back to
        // the same defaults used when no values exist at all.
        if (ShapeContext.AdjustValues != null && ShapeContext.AdjustValues.Values.Count > 0)
        {
            adjust1 = Convert.ToInt64(ShapeContext.AdjustValues.Values[0]);
            adjust2 = ShapeContext.AdjustValues.Values.Count > 1 ? Convert.ToInt64(ShapeContext.AdjustValues.Values[1]) : -670584L;
            adjust3 = ShapeContext.AdjustValues.Values.Count > 2 ? Convert.ToInt64(ShapeContext.AdjustValues.Values[2]) : 75000L;
        }
        else
        {
            adjust1 = -25532L;
            adjust2 = -670584L;
            adjust3 = 75000L;
        }

        NamedValue[] adjusts = new NamedValue[]
        {
            new NamedValue(RecordTableEnumerator.Decode("", stringKey), adjust1),
            new NamedValue(RecordTableEnumerator.Decode("", stringKey), adjust2),
            new NamedValue(RecordTableEnumerator.Decode("", stringKey), adjust3)
        };

        // The MultiplyDivide entries carry 100000 as their third operand, and the AddDivide
        // entries carry 2.
        ColorStop[] formulas = new ColorStop[]
        {
            new ColorStop(RecordTableEnumerator.Decode("", stringKey), FormulaOperation.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new ColorStop(RecordTableEnumerator.Decode("", stringKey), FormulaOperation.MultiplyDivide, -27273042329602L, 27273042316903L, 100000L, false),
            new ColorStop(RecordTableEnumerator.Decode("", stringKey), FormulaOperation.AddDivide, -27273042329612L, -27273042329613L, 2L, false),
            new ColorStop(RecordTableEnumerator.Decode("", stringKey), FormulaOperation.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new ColorStop(RecordTableEnumerator.Decode("", stringKey), FormulaOperation.AddDivide, -27273042329609L, -27273042329615L, 2L, false),
            new ColorStop(RecordTableEnumerator.Decode("", stringKey), FormulaOperation.AddDivide, -27273042329611L, -27273042329615L, 2L, false)
        };

        // The first and third handles fill their first three limit fields and leave the next three
        // at long.MaxValue; the second handle does the reverse.
        AdjustHandle[] handles = new AdjustHandle[]
        {
            new AdjustHandle(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329616L),
            new AdjustHandle(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L),
            new AdjustHandle(false, 27273042316903L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329617L)
        };

        Alignment[] commands = new Alignment[]
        {
            Alignment.MoveTo,
            Alignment.LineTo,
            Alignment.LineTo,
            Alignment.LineTo,
            Alignment.LineTo,
            Alignment.LineTo
        };

        // The twelve longs form six coordinate pairs, one per command: a MoveTo followed by five
        // LineTo segments. The first and last pairs match the two GridPoints passed to ChartFrame.
        LabelSet[] paths = new LabelSet[]
        {
            new LabelSet(commands, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329615L, -27273042329613L, -27273042329615L, -27273042329613L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, FillMode.Normal, true, true)
        };

        ChartFrame chartFrame = new ChartFrame(adjusts, formulas, null, handles, paths, new GridPoint(-27273042329608L, -27273042329609L), new GridPoint(-27273042329610L, -27273042329611L));
        chartFrame.SetColorScheme(ColorScheme.Secondary);

        float left = 0f, top = 0f;

        // Offset or child shapes are positioned by Left and Top; otherwise the anchor's X and Y
        // are subtracted so that the bounds sit relative to the anchor.
        if (ShapeContext.HasOffset || ShapeContext.IsChild)
        {
            left = Left;
            top = Top;
        }
        else
        {
            RectangleF anchor = ShapeContext.GetAnchor();
            left = -anchor.X;
            top = -anchor.Y;
        }

        RectangleF frame = ShapeContext.GetFrame();
        RectangleF bounds = new RectangleF(left, top, frame.Width, frame.Height);

        SmoothingMode mode = GraphicsCanvas.GetSmoothingMode();
        GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);

        BrushFactory2.GetBrush(ShapeContext.GetFill(), boundsPath);
        Pen pen = BrushFactory2.GetPen(ShapeContext.GetLine());

        GraphicsPath[] outlines = chartFrame.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int count = outlines.Length;

        // With no built paths, nothing is stroked and base.Draw is not called.
        if (count == 0)
        {
            return;
        }

        for (int index = 0; index < count; index++)
        {
            // The line check runs once per path, so an empty line skips every stroke while
            // base.Draw still runs.
            if (!ShapeContext.GetLine().IsEmpty())
            {
                GraphicsCanvas.DrawPath(pen, outlines[index]);
            }
        }

        base.Draw();
        GraphicsCanvas.SetSmoothingMode(mode);
    }
    #endregion
}
