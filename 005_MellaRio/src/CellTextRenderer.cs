/*
 * Draws a TextCell's or ChartLabel's background, optional outline and text on the chart's canvas,
 * and measures the space that text needs. DrawCellContent and DrawLabelContent both fill the
 * BackgroundInfo rectangle with a short-lived brush and outline it when its line settings allow.
 * They then pass the text, angle, font, colour and both alignments to DrawRotatedText. The
 * measuring methods forward the same values to TextMeasurer2.MeasureRotatedText, so drawing and
 * measuring split on the absolute angle in the same way.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

internal partial struct CellTextRenderer
{
    /// <summary>
    /// Draws nothing when cell.method_0().method_1() is an Axis while chart.method_8().method_22()
    /// is true, and nothing when cell.method_2() is false.
    /// </summary>
    public static void DrawCellContent(ChartModel chart, TextCell cell)
    {
        if (cell.method_0().method_1() is Axis && chart.method_8().method_22())
        {
            return;
        }
        BackgroundInfo background = cell.method_0();
        if (cell.method_2())
        {
            IGraphicsCanvas canvas = chart.__n0961b355f556faa2ab4820cc();
            // method_10 runs before rectangle_0 is read, so the fill, the outline and the text all
            // use the rectangle as it stands after this call.
            cell.method_0().method_10();
            Rectangle bounds = cell.method_0().rectangle_0;
            Brush brush = BrushFactory2.smethod_1(cell.method_0().method_2(), FontFamilyResolver.smethod_6(bounds));
            canvas.FillRectangle(brush, bounds);
            // The brush serves only the fill, so it is released at once rather than held until the
            // text is drawn.
            brush.Dispose();
            if (cell.method_0().method_3().method_1())
            {
                canvas.DrawRectOutline(LineRenderer.smethod_5(cell.method_0().method_3()), bounds);
            }
            // The canvas's current hint is saved first so it can be put back after the text.
            // AntiAlias is set only when chart.method_3().method_2().method_4() and the
            // background's method_2().method_4() are both true.
            TextRenderingHint textRenderingHint = chart.__n0961b355f556faa2ab4820cc().GetTextRenderingHint();
            if (chart.method_3().method_2().method_4() && cell.method_0().method_2().method_4())
            {
                chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }
            CellTextRenderer.DrawRotatedText(chart.__n0961b355f556faa2ab4820cc(), background.rectangle_0, cell.__nd56948ceafc4437e12bcbb3e(), cell.__n37dca07f1381834a743e838e(), background.__n97a2ccfeb16caa06dc319504(), background.__n7b0c988c1f0347b8acaddab4(), cell.__nfa85d577b0068c57317ff9c8(), cell.__ndcf62860ec2b1aaf3cde99dc());
            if (chart.method_3().method_2().method_4() && background.method_2().method_4())
            {
                chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(textRenderingHint);
            }
        }
    }
    /// <summary>
    /// Draws only when the label's state is not Enum509.const_0 and its flag is set; the fill,
    /// outline and text steps follow the same order as DrawCellContent.
    /// </summary>
    public static void DrawLabelContent(ChartModel chart, ChartLabel label)
    {
        if (label.__n6866138ab8e1802c489bd226() != Enum509.const_0 && label.__nf762974b7992df08193c0f46())
        {
            IGraphicsCanvas canvas = chart.__n0961b355f556faa2ab4820cc();
            BackgroundInfo background = label.method_2();
            background.method_10();
            Rectangle bounds = background.rectangle_0;
            Brush brush = BrushFactory2.smethod_1(background.method_2(), FontFamilyResolver.smethod_6(bounds));
            canvas.FillRectangle(brush, bounds);
            brush.Dispose();
            if (background.method_3().method_1())
            {
                canvas.DrawRectOutline(LineRenderer.smethod_5(background.method_3()), bounds);
            }
            CellTextRenderer.DrawRotatedText(chart.__n0961b355f556faa2ab4820cc(), background.rectangle_0, label.__n8f27ac7eb9610663e6a6f6ff(), label.__nf871f101decdca0de12b42cb(), background.__n97a2ccfeb16caa06dc319504(), background.__n7b0c988c1f0347b8acaddab4(), label.__n15fe8e8cb987e5e19a777c09(), label.__n2b3bfdc9fdf932b75d01ebf4());
        }
    }
    /// <summary>
    /// When the label fails the same test DrawLabelContent uses, the result stays 0x0.
    /// rectangle_1.Size is written in both cases, so a hidden label's rectangle is sized to zero.
    /// method_11 and method_12 receive the bounds width and height only when text was measured.
    /// </summary>
    public static Size MeasureLabelSize(ChartModel chart, ChartLabel label, SizeF layoutSize, Rectangle bounds)
    {
        BackgroundInfo background = label.method_2();
        Size result = new Size(0, 0);
        if (label.__n6866138ab8e1802c489bd226() != Enum509.const_0 && label.__nf762974b7992df08193c0f46())
        {
            result = TextMeasurer2.MeasureRotatedText(chart.__n0961b355f556faa2ab4820cc(), label.__n8f27ac7eb9610663e6a6f6ff(), label.__nf871f101decdca0de12b42cb(), background.__n97a2ccfeb16caa06dc319504(), layoutSize, label.__n15fe8e8cb987e5e19a777c09(), label.__n2b3bfdc9fdf932b75d01ebf4());
            background.method_11(bounds.Width);
            background.method_12(bounds.Height);
        }
        background.rectangle_1.Size = result;
        return result;
    }
    public static Size MeasureCellSize(IGraphicsCanvas canvas, TextCell cell, SizeF layoutSize)
    {
        return TextMeasurer2.MeasureRotatedText(canvas, cell.__nd56948ceafc4437e12bcbb3e(), cell.__n37dca07f1381834a743e838e(), cell.method_0().__n97a2ccfeb16caa06dc319504(), layoutSize, cell.__nfa85d577b0068c57317ff9c8(), cell.__ndcf62860ec2b1aaf3cde99dc());
    }
    /// <summary>
    /// Picks a path from the absolute angle, but the rotation uses the signed angle, so +90 and -90
    /// share one case yet turn the text opposite ways. Any angle other than 0, 90 or 255 takes the
    /// general rotated path at the end.
    /// </summary>
    public static void DrawRotatedText(IGraphicsCanvas canvas, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignmentMode horizontal, TextAlignmentMode vertical)
    {
        StringFormat stringFormat = new StringFormat();
        stringFormat.Alignment = TextMeasurer2.ToStringAlignment(horizontal);
        stringFormat.LineAlignment = TextMeasurer2.ToStringAlignment(vertical);
        switch (Math.Abs(angle))
        {
            case 255:
                TextMeasurer2.DrawVerticalText(canvas, text, font, color, (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
                return;
            case 90:
                canvas.TranslateClipF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
                canvas.RotateTransform(-angle);
                // Width and height swap because the text now runs along the rotated axis, and the
                // rectangle is rebuilt around (0,0) because the canvas was given the centre of
                // bounds. Example: bounds (10,20,40,100) has centre (30,70) and becomes
                // (-50,-20,100,40).
                bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
                canvas.DrawStringFormattedRect(text, font, new SolidBrush(color), bounds, stringFormat);
                canvas.ResetClip();
                return;
            case 0:
                canvas.DrawStringFormattedRect(text, font, new SolidBrush(color), bounds, stringFormat);
                return;
        }
        // The diagonal is the longest straight line inside bounds; for a 30x40 rectangle it is 50,
        // and that becomes the measuring width.
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
        // NoWrap keeps the text on one line, so the measured size is a single rotated strip.
        stringFormat.FormatFlags = StringFormatFlags.NoWrap;
        SizeF sizeF = canvas.MeasureStringIntFormat(text, font, (int)diagonal, stringFormat);
        canvas.TranslateClipF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
        canvas.RotateTransform(-angle);
        // The layout rectangle is centred on (0,0), which after the translate and rotate puts the
        // text's middle on the centre of bounds.
        RectangleF layoutRectangle = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
        canvas.DrawStringFormattedRectF(text, font, new SolidBrush(color), layoutRectangle, stringFormat);
        canvas.ResetClip();
    }
}
