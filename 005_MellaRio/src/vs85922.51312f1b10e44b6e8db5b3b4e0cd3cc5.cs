/// <summary>
/// Paints chart text labels and measures their size. RenderLabel and RenderLabelLayout each lay out
/// their cell, fill its bounds with a brush built from the cell's sizer, outline it when the border
/// is visible, and pass the caption to DrawRotatedText. MeasureLabel and MeasureText get text sizes
/// from TextMeasurer, and MeasureLabel also writes the result into the layout's originalBounds.
/// DrawRotatedText picks a strategy from the absolute angle: straight text, a 90-degree swap about
/// the centre, stacked text, or a free rotation of a measured box.
/// </summary>
internal struct LabelRenderer
{
    public static void RenderLabel(ChartModel4 model, RenderState2 state)
    {
        CellLayout layout;
        RenderContext2 context;
        System.Drawing.Rectangle bounds;
        System.Drawing.Brush brush;
        System.Drawing.Text.TextRenderingHint previousHint;
        // Nothing is drawn when the area's source is a ChartSeries2 and the plot area has a
        // positive size.
        if ((state.ChartArea().GetSource() is ChartSeries2)
            && model.GetPlotArea().HasPositiveSize())
        {
            return;
        }
        layout = state.ChartArea();
        if (!state.IsVisible())
        {
            return;
        }
        context = model.GetContext();
        // Bounds are laid out before they are read, so the fill, the border and the text all use
        // the same fresh rectangle.
        state.ChartArea().LayoutBounds();
        bounds = state.ChartArea().bounds;
        brush = BrushFactory.CreateBrush(state.ChartArea().GetSizer(), PathConverter.ToRectangleF(bounds));
        // The finally block disposes the brush even if FillRectangle throws.
        try
        {
            context.FillRectangle(brush, bounds);
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        if (state.ChartArea().GetBorder().IsVisible())
        {
            context.DrawRectangle(LineRenderer.CreatePen(state.ChartArea().GetBorder()), bounds);
        }
        // The current hint is saved so it can be restored after the text is drawn.
        previousHint = model.GetContext().GetTextRenderingHint();
        // Anti-aliased text is switched on only when both the chart area's sizer and the label's
        // sizer are transparent.
        if (model.GetChartArea().GetSizer().IsTransparent()
            && state.ChartArea().GetSizer().IsTransparent())
        {
            model.GetContext().SetTextRenderingHint(System.Drawing.Text.TextRenderingHint.AntiAlias);
        }
        DrawRotatedText(model.GetContext(), layout.bounds, state.Caption(), state.SelectedIndex(), layout.ResolveFont(), layout.GetForeColor(), state.HorizontalAlignment(), state.EndStyle());
        // The saved hint is restored under the same transparency test that switched anti-aliasing
        // on.
        if (model.GetChartArea().GetSizer().IsTransparent()
            && layout.GetSizer().IsTransparent())
        {
            model.GetContext().SetTextRenderingHint(previousHint);
        }
    }

    public static void RenderLabelLayout(ChartModel4 model, LayoutState state)
    {
        RenderContext2 context;
        CellLayout layout;
        System.Drawing.Rectangle bounds;
        System.Drawing.Brush brush;
        // A source of 0 means there is nothing to render.
        if (state.GetSource() == 0)
        {
            return;
        }
        if (!state.GetIsReady())
        {
            return;
        }
        context = model.GetContext();
        layout = state.GetSession();
        layout.LayoutBounds();
        bounds = layout.bounds;
        brush = BrushFactory.CreateBrush(layout.GetSizer(), PathConverter.ToRectangleF(bounds));
        try
        {
            context.FillRectangle(brush, bounds);
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        if (layout.GetBorder().IsVisible())
        {
            context.DrawRectangle(LineRenderer.CreatePen(layout.GetBorder()), bounds);
        }
        DrawRotatedText(model.GetContext(), layout.bounds, state.GetLabel(), state.GetRotation(), layout.ResolveFont(), layout.GetForeColor(), state.GetLayout(), state.GetVerticalAlignment());
    }

    public static System.Drawing.Size MeasureLabel(ChartModel4 model, LayoutState state, System.Drawing.SizeF maxSize, System.Drawing.Rectangle fallbackBounds)
    {
        CellLayout layout;
        System.Drawing.Size size;
        layout = state.GetSession();
        // A label with a source of 0, or one that is not ready, keeps a 0x0 size.
        size = new System.Drawing.Size(0, 0);
        if ((state.GetSource() != 0)
            && state.GetIsReady())
        {
            size = TextMeasurer.MeasureText(model.GetContext(), state.GetLabel(), state.GetRotation(), layout.ResolveFont(), maxSize, state.GetLayout(), state.GetVerticalAlignment());
            // Fallback dimensions are recorded only for a label that was actually measured.
            layout.SetFallbackWidth(fallbackBounds.Width);
            layout.SetFallbackHeight(fallbackBounds.Height);
        }
        // The size is written even when it is 0x0, so a hidden label takes up no layout space.
        layout.originalBounds.Size = size;
        return size;
    }

    public static System.Drawing.Size MeasureText(RenderContext2 context, RenderState2 state, System.Drawing.SizeF maxSize)
    {
        System.Drawing.Size size = TextMeasurer.MeasureText(context, state.Caption(), state.SelectedIndex(), state.ChartArea().ResolveFont(), maxSize, state.HorizontalAlignment(), state.EndStyle());
        return size;
    }

    public static void DrawRotatedText(RenderContext2 context, System.Drawing.Rectangle bounds, string text, int angle, System.Drawing.Font font, System.Drawing.Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        System.Drawing.StringFormat format;
        double diagonal;
        System.Drawing.SizeF textSize;
        int absoluteAngle;
        format = new System.Drawing.StringFormat();
        format.Alignment = TextMeasurer.ToStringAlignment(horizontalAlignment);
        format.LineAlignment = TextMeasurer.ToStringAlignment(verticalAlignment);
        // The sign is dropped only when choosing a case, because the rotation below still uses
        // -angle and so keeps its direction.
        absoluteAngle = System.Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
            return;
        }
        if (absoluteAngle == 90)
        {
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-angle));
            // The drawing box is centred on the new origin with width and height swapped. For
            // bounds 20 wide and 100 tall at (0,0), the origin moves to (10,50) and the box
            // becomes (-50,-10,100,20), which covers the original area after the 90-degree turn.
            bounds = new System.Drawing.Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
            context.ResetTransform();
            return;
        }
        // An angle magnitude of 255 draws stacked text and skips rotation.
        if (absoluteAngle == 255)
        {
            TextMeasurer.DrawStackedText(context, text, font, color, (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
            return;
        }
        // The diagonal is the longest line the rectangle can hold at any angle. For a 30x40
        // rectangle it is 50, which is used as the measuring width.
        diagonal = System.Math.Sqrt(System.Math.Pow((double)bounds.Width, 2) + System.Math.Pow((double)bounds.Height, 2));
        // NoWrap keeps the measurement to a single line so the box can be rotated as a whole.
        format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
        textSize = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.RotateTransform((float)(-angle));
        // The box is centred on the origin, so the text turns about the label's centre.
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(-textSize.Width / 2, -textSize.Height / 2, textSize.Width, textSize.Height);
        context.DrawString(text, font, new System.Drawing.SolidBrush(color), textBounds, format);
        // ResetTransform clears the whole transform, including any that was in place before this
        // call.
        context.ResetTransform();
    }
}
