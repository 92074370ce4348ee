internal partial class ChartDataWriter : ShapeBase, Spire.Presentation.Charts.IChart {
    /// <summary>
    /// Builds a 12-slot colour table and passes it, with a style index, to the layout. When the
    /// chart part has a Colors related part, the first relationship of the matching type supplies
    /// the scheme. Otherwise, including when no relationship matches, the parent theme's colour
    /// scheme is used. Both paths fill the slots in the same order, so the layout receives the same
    /// positional meaning either way.
    /// </summary>
    private void ApplyThemeColors(PrintLayout layout) {
        System.Drawing.Color[] colors = new System.Drawing.Color[12];
        if (ChartPart.Space.RelatedParts.Colors != null) {
            foreach (AnimationItem relationship in ChartPart.GetRelationships()) {
                // Only relationships whose type equals the decoded string are used; every other
                // relationship is skipped.
                if (relationship.GetRelationType() != Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("", 14)) {
                    continue;
                }
                // The target id is resolved against the current presentation's package. Both casts
                // throw InvalidCastException if the part or its Info is not the expected type.
                var resource = (CachedResource)
                        Spire.Presentation.Presentation.Current.Package.Parts[relationship.GetTargetId()];
                var record = (EffectListRecord2)
                        (object)resource.Info;
                var scheme = new Spire.Presentation.Drawing.ColorScheme(this);
                // The scheme is parsed from the related part's XML, not from the theme, so a chart
                // can carry colours that differ from its slide's theme.
                scheme.Load
                    (
                    record.GetXml(),
                    Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("", 14),
                    Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("", 14)
                    );
                colors[0] = scheme.Light1.Color;
                colors[1] = scheme.Dark1.Color;
                colors[2] = scheme.Light2.Color;
                colors[3] = scheme.Dark2.Color;
                colors[4] = scheme.Accent1.Color;
                colors[5] = scheme.Accent2.Color;
                colors[6] = scheme.Accent3.Color;
                colors[7] = scheme.Accent4.Color;
                colors[8] = scheme.Accent5.Color;
                colors[9] = scheme.Accent6.Color;
                colors[10] = scheme.HyperlinkColor.Color;
                colors[11] = scheme.FollowedHyperlink.Color;
                // colorsApplied is set only on this path; the theme fallback below leaves it
                // unchanged.
                colorsApplied = true;
                layout.SetColorScheme(colors);
                // The style index is the chart style enum value plus one, so an enum value of 2 is
                // written as 3.
                layout.SetStyleIndex((int)GetChartStyle() + 1);
                // Returning here means later matching relationships are ignored and the theme
                // fallback is skipped.
                return;
            }
        }

        // Reached when the Colors part is null or no relationship matched.
        colors[0] = Parent.Theme.ColorScheme.Light1.Color;
        colors[1] = Parent.Theme.ColorScheme.Dark1.Color;
        colors[2] = Parent.Theme.ColorScheme.Light2.Color;
        colors[3] = Parent.Theme.ColorScheme.Dark2.Color;
        colors[4] = Parent.Theme.ColorScheme.Accent1.Color;
        colors[5] = Parent.Theme.ColorScheme.Accent2.Color;
        colors[6] = Parent.Theme.ColorScheme.Accent3.Color;
        colors[7] = Parent.Theme.ColorScheme.Accent4.Color;
        colors[8] = Parent.Theme.ColorScheme.Accent5.Color;
        colors[9] = Parent.Theme.ColorScheme.Accent6.Color;
        colors[10] = Parent.Theme.ColorScheme.HyperlinkColor.Color;
        colors[11] = Parent.Theme.ColorScheme.FollowedHyperlink.Color;
        layout.SetColorScheme(colors);
        layout.SetStyleIndex((int)GetChartStyle() + 1);
    }

    /// <summary>
    /// Draws the chart's user shapes on top of it, and does nothing when there is no UserShapes
    /// part. The first matching relationship's part is searched for elements with the ResolvedLabel
    /// tag. Each element becomes a shape in a temporary group, and the group is drawn once.
    /// </summary>
    private void DrawShapes(ShapeRenderer3 renderer, SlideTransitionState state) {
        if (ChartPart.Space.RelatedParts.UserShapes == null) {
            return;
        }

        foreach (AnimationItem relationship in ChartPart.GetRelationships()) {
            if (relationship.GetRelationType() !=
                Spire.Presentation.Collections.AnimationEffectCollection.Decrypt
                    ("", 19)) {
                continue;
            }

            var resource = (CachedResource)
                    Spire.Presentation.Presentation.Current.Package.Parts[relationship.GetTargetId()];
            var document = (TypeRegistryPart)
                    (object)resource.Info;
            var nodes = document.GetElementsByTagName
                (EffectXmlElement.ResolvedLabel, Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("", 19));
            // The group is created fresh on every call and is never stored, so the shapes exist
            // only for this draw.
            var group = new Spire.Presentation.GroupShape(Parent);
            foreach (ElementNode node in nodes) {
                LayoutHolder holder;
                Spire.Presentation.Shape shape;
                shape =
                    group.Shapes.AddFromXml
                        (Parent, node, null);
                // Shape positions are stored relative to the chart, so the chart's own offset is
                // added. For example, a shape Left of 10 on a chart at Left 100 is drawn at 110.
                shape.Left = shape.Left + Left;
                shape.Top = shape.Top + Top;
                holder = (LayoutHolder) shape;
                // The cast requires every added shape to be a LayoutHolder, and its text frame
                // must have at least one paragraph. A NaN font height means none was set, so it
                // defaults to 11.
                if (float.IsNaN(holder.GetTextFrame().
                        Paragraphs[0].ParagraphProperties.
                        DefaultTextRangeProperties.FontHeight))
                    holder.GetTextFrame().
                        Paragraphs[0].ParagraphProperties.
                        DefaultTextRangeProperties.FontHeight = 11f;
            }
            // The group is drawn after all nodes are added, and the return stops at the first
            // matching relationship.
            group.Draw(renderer, state);

            return;
        }
    }

    /// <summary>
    /// Copies the legend's visibility, dock position, outline, placement, size, fill and font into
    /// the layout. SetFirstPageVisible receives the has-legend flag.
    /// </summary>
    private void WriteChartLayout(PrintLayout layout) {
        layout.SetFirstPageVisible
            (GetHasLegend());
        // TopRight maps to Corner and None to NotDocked. Any other position value leaves the
        // layout's legend position as it was.
        switch (GetChartLegend().Position) {
            case
                Spire.Presentation.Charts.ChartLegendPositionType.None:
                layout.GetLegend().
                        SetPosition(Alignment2.NotDocked);
                break;
            case Spire.Presentation.Charts.ChartLegendPositionType.Bottom:
                layout.GetLegend().
                        SetPosition(Alignment2.Bottom);
                break;
            case Spire.Presentation.Charts.ChartLegendPositionType.Left:
                layout.GetLegend().
                        SetPosition(Alignment2.Left);
                break;
            case Spire.Presentation.Charts.ChartLegendPositionType.Right:
                layout.GetLegend().
                        SetPosition(Alignment2.Right);
                break;
            case Spire.Presentation.Charts.ChartLegendPositionType.Top:
                layout.GetLegend().
                        SetPosition(Alignment2.Top);
                break;
            case
                Spire.Presentation.Charts.ChartLegendPositionType.TopRight:
                layout.GetLegend().
                        SetPosition(Alignment2.Corner);
                break;
        }

        // The outline is written only when it is solid. Unlike the plot-area method, a non-solid
        // legend outline is not reset to None.
        if (GetChartLegend().ChartEffectFormat.Line.FillFormat.
                FillType == Spire.Presentation.Drawing.FillFormatType.Solid) {
            layout.GetLegend().
                    GetFrame().GetLine()
                    .SetColor(GetChartLegend().
                        ChartEffectFormat.Line.FillFormat.SolidFillColor.Color);
            layout.GetLegend().
                    GetFrame().GetLine()
                    .SetKind(FrameKind.Solid);
            layout.GetLegend().
                    GetFrame().GetLine()
                    .SetAutomatic(false);
        }

        // NaN marks an unset coordinate. A set value is multiplied by 4000 and truncated, so 0.25
        // becomes 1000, and automatic X placement is turned off.
        if (!float.IsNaN(GetChartLegend().Left)) {
            layout.GetLegend().GetFrame().
                SetX
                    ((int) (GetChartLegend().Left*4000));
            layout.GetLegend().GetFrame().
                SetAutoX(false);
        }

        if (!float.IsNaN(GetChartLegend().Top)) {
            layout.GetLegend().GetFrame().
                SetY
                    ((int) (GetChartLegend().Top*4000));
            layout.GetLegend().GetFrame().
                SetAutoY(false);
        }

        // Size is applied only when both width and height are set; one alone is ignored. A width
        // of 0.5 and a height of 0.3 become 2000 and 1200.
        if (!float.IsNaN(GetChartLegend().Width) && !float.IsNaN(GetChartLegend().Height)) {
            layout.GetLegend().GetFrame().
                SetAutoSize(false);
            layout.GetLegend().GetFrame().
                SetWidth
                    ((int) (GetChartLegend().Width*4000));
            layout.GetLegend().GetFrame().
                SetHeight
                    ((int) (GetChartLegend().Height*4000));
        }

        // As with the outline, a non-solid legend fill leaves the layout's fill untouched.
        if (GetChartLegend().ChartEffectFormat.Fill.FillType ==
            Spire.Presentation.Drawing.FillFormatType.Solid) {
            layout.GetLegend().GetFrame().
                GetFill().
                SetColor(GetChartLegend().
                    ChartEffectFormat.Fill.SolidColor.Color);
            layout.GetLegend().GetFrame().
                GetFill().
                SetKind(FrameKind.Solid);
        }

        // The font is always written, whatever the other legend settings are, and is built from
        // the legend's text properties with both flags false.
        layout.GetLegend().GetFrame().
            SetFont(this.BuildFont((Spire.Presentation.
            ITextFrameProperties) GetChartLegend().TextProperties, false,
                false));
    }

    /// <summary>
    /// Does nothing when there are no bar settings. A missing gap width is written as 0, but a
    /// missing overlap leaves the page height unchanged.
    /// </summary>
    private void WriteLineProperties(PrintLayout layout) {
        if (GetBarSettings() == null) return;
        if (GetBarSettings().GapWidth != null)
            layout.SetSpacing
                (GetBarSettings().GapWidth.Value);
        else
            layout.SetSpacing(0);
        if (GetBarSettings().Overlap != null)
            layout.SetPageHeight
                (GetBarSettings().Overlap.Value);
    }

    /// <summary>
    /// The chart-level EffectFormat goes to the TitleText frame, and the plot area's format goes to
    /// the plot-area frame. Only solid lines and fills carry a colour. Any other fill type, such as
    /// a gradient, is written as kind None, so nothing is drawn rather than something approximated.
    /// </summary>
    private void WritePlotAreaFormat(PrintLayout layout) {
        if (EffectFormat.Line.FillFormat.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
        {
            layout.TitleText().GetLine()
                .SetColor(EffectFormat.Line.FillFormat.SolidFillColor.Color);
            layout.TitleText().GetLine()
                .SetKind(FrameKind.Solid);
            layout.TitleText().GetLine()
                .SetAutomatic(false);
        } else {
            layout.TitleText().GetLine()
                .SetKind(FrameKind.None);
        }

        if (EffectFormat.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
        {
            layout.TitleText().GetFill()
                .SetColor(EffectFormat.Fill.InternalSolidColor.Color);
            layout.TitleText().GetFill()
                .SetKind(FrameKind.Solid);
        } else {
            layout.TitleText().GetFill()
                .SetKind(FrameKind.None);
        }

        if (PlotArea.Format.Line.FillFormat.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
        {
            ChartElement line = layout.GetPlotAreaFrame().
                GetLine();
            // A scheme-typed line colour is resolved through the parent's scheme, so it follows
            // the slide's theme. Other colour types use the stored Color directly. Fills below
            // take InternalSolidColor without this check.
            if (PlotArea.Format.Line.FillFormat.SolidFillColor.ColorTypePptx ==
                ColorType.Scheme)
                line.SetColor
                    (Parent.GetSchemeColor(PlotArea.Format.Line.FillFormat.SolidFillColor.SchemeColor).
                        Color);
            else
                line.SetColor(PlotArea.Format.Line.FillFormat.
                    SolidFillColor.Color);
            layout.GetPlotAreaFrame().GetLine()
                .SetKind(FrameKind.Solid);
            // Turning off automatic keeps the layout from replacing the explicit colour with its
            // default line styling.
            layout.GetPlotAreaFrame().GetLine()
                .SetAutomatic(false);
        } else {
            layout.GetPlotAreaFrame().GetLine()
                .SetKind(FrameKind.None);
        }

        if (PlotArea.Format.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
        {
            layout.GetPlotAreaFrame().GetFill()
                .SetColor(PlotArea.Format.Fill.InternalSolidColor.Color);
            layout.GetPlotAreaFrame().GetFill()
                .SetKind(FrameKind.Solid);
        } else {
            layout.GetPlotAreaFrame().GetFill()
                .SetKind(FrameKind.None);
        }
    }
}
