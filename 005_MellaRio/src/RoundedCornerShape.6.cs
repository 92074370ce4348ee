/*
 * Draws a shape from a FormulaContext with an optional fill and outline, then the base class text.
 * When transform.tmy is 4, the constructor builds a horizontal mirror matrix and passes it to the
 * canvas. Draw takes one value from transform.tnk and combines it with fixed tables of guides,
 * color stops, handles and channel data. It asks the context for paths sized to the shape's
 * bounds, then fills and strokes the second path with anti-aliasing on. Afterwards it puts the
 * earlier smoothing mode back.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedCornerShape : ShapeBase2
{
    internal RoundedCornerShape(RenderContext2 context, float width, float height, spr័ data)
        : base(context, width, height, data)
    {
        switch (transform.tmy)
        {
            case 4:
            {
                // Matrix (-1,0,0,1,w,0) maps x to w - x and leaves y unchanged. With w from
                // transform.ᜣ().Width set to 100, x=10 maps to 90 and x=100 maps to 0.
                Matrix mirror = new Matrix(-1F, 0F, 0F, 1F, transform.ᜣ().Width, 0F);
                canvas.ᜁ(mirror);
                break;
            }
        }
    }
    internal override void Draw()
    {
        // num falls back to 8333 when transform.tnk is null or its ᜀ list is empty. Otherwise the
        // first entry goes through Convert.ToInt64, so an entry of 5000 gives 5000.
        long num = 0L;
        RectangleF rectangleF;
        SmoothingMode smoothingMode;
        Pen pen;
        Brush brush;
        GraphicsPath[] graphicsPathArray;
        int num2;

        if (transform.tnk == null)
        {
            num = 8333L;
        }
        else if (transform.tnk.ᜀ.Count <= 0)
        {
            num = 8333L;
        }
        else
        {
            num = Convert.ToInt64(transform.tnk.ᜀ[0]);
        }

        // The value built from num is the only input that varies between calls; every other table
        // passed to FormulaContext is fixed.
        ChartSeriesValue[] definedNames = new[] { new ChartSeriesValue("", num) };
        DataPoint2[] guides = new[] { new DataPoint2("", (sprẙ)0, 50000L, -27273042329603L, -27273042329604L, false), new DataPoint2("", (sprẙ)11, 0L, 27273042316901L, -27273042329612L, false), new DataPoint2("", (sprẙ)0, -27273042329604L, -27273042329613L, 100000L, false), new DataPoint2("", (sprẙ)1, -27273042329611L, 0L, -27273042329614L, false), new DataPoint2("", (sprẙ)7, -27273042329602L, 2700000L, 0L, false), new DataPoint2("", (sprẙ)13, -27273042329614L, 2700000L, 0L, false), new DataPoint2("", (sprẙ)1, -27273042329610L, 0L, -27273042329616L, false), new DataPoint2("", (sprẙ)1, -27273042329614L, 0L, -27273042329617L, false), new DataPoint2("", (sprẙ)1, -27273042329611L, -27273042329617L, -27273042329614L, false), new DataPoint2("", (sprẙ)0, -27273042329601L, 1L, 4L, true), new DataPoint2("", (sprẙ)0, -27273042329601L, 1L, 2L, true), new DataPoint2("", (sprẙ)0, -27273042329601L, 3L, 4L, true) };
        ColorStop[] colorStops = new[] { 
            new ColorStop(-27273042329610L, -27273042329609L, -27273042329621L),
            new ColorStop(-27273042329608L, -27273042329607L, -27273042329622L),
            new ColorStop(-27273042329610L, -27273042329611L, -27273042329623L) };
        sprṡ[] handles = new[] { new sprṡ(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, -27273042329612L, -27273042329608L, -27273042329614L) };
        ChannelData[] channels = new[] { new ChannelData(new[] { TextAlignment.ᜁ, TextAlignment.ᜃ, TextAlignment.ᜂ, 
            TextAlignment.ᜃ, default(TextAlignment) }, new long[]{-27273042329610L, -27273042329611L, -27273042329602L, -27273042329614L, -27273042329621L, -27273042329621L, -27273042329608L, -27273042329614L, -27273042329602L, -27273042329614L, -27273042329622L, -27273042329621L}, 0L, 0L, FillMode.ᜁ, false, false), new ChannelData(new[] { 
            TextAlignment.ᜁ, TextAlignment.ᜃ, TextAlignment.ᜂ, TextAlignment.ᜃ }, new long[]{-27273042329610L, -27273042329611L, -27273042329602L, -27273042329614L, -27273042329621L, -27273042329621L, -27273042329608L, -27273042329614L, -27273042329602L, -27273042329614L, -27273042329622L, -27273042329621L}, 0L, 0L, FillMode.ᜀ, true, true) };
        PointPair firstPair = new PointPair(-27273042329618L, -27273042329619L);
        PointPair secondPair = new PointPair(-27273042329610L, -27273042329620L);
        FormulaContext formulaContext = new FormulaContext(definedNames, guides, colorStops, handles, channels, firstPair, secondPair);
        // ChartPosition.ᜁ is handed to the context before RenderShapes is called.
        formulaContext.ᜀ(ChartPosition.ᜁ);

        // Bounds combine the base's originalLeft and originalTop with the width and height from
        // transform.ᜏ().
        rectangleF = new RectangleF(originalLeft, originalTop, transform.ᜏ().Width, transform.ᜏ().Height);
        // The current mode is saved before anti-aliasing is switched on, so the last line of Draw
        // can put it back.
        smoothingMode = canvas.__n01485efd6a05ab365aec7ee8();
        canvas.ᜀ(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        pen = BrushFactory3.ᜀ(transform.ᜊ());
        graphicsPathArray = formulaContext.RenderShapes(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        num2 = graphicsPathArray.Length;
        // An empty result ends drawing here: no fill, outline or text is drawn, and the saved
        // smoothing mode is not put back.
        if (num2 == 0)
        {
            return;
        }

        // Fill and outline both use graphicsPathArray[1]. The fill call comes first, then the pen
        // call, so the outline is issued after the fill.
        brush = BrushFactory3.ᜀ(transform.ᜮ(), graphicsPathArray[1]);
        if (!transform.ᜮ().ᜂ())
        {
            canvas.ᜀ(brush, graphicsPathArray[1]);
        }
        if (!transform.ᜊ().ᜊ())
        {
            canvas.ᜀ(pen, graphicsPathArray[1]);
        }
        // Text comes after the fill and outline; only then is the saved smoothing mode restored.
        base.DrawText();
        canvas.ᜀ(smoothingMode);
    }
}
