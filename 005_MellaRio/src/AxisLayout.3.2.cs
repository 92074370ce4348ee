/*
 * Draws a complete chart into the given layout context in a fixed order. It first lays out the
 * sheet when needed, then splits the series into primary and secondary axis groups and works out
 * offsets for each group from one copy of the plot bounds. From there it lays out the axes, builds
 * shapes for each series by chart kind, and draws clipped paths and data labels. It then flushes
 * the collected shapes, draws the axes and per-series text, places the legend and draws it. For
 * each group, the chart kind of its first series steers all axis work for that group. The text
 * rendering hint read at the start is written back after each section that switches to AntiAlias.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct AxisLayout
{
    internal static void Render(LayoutContext layout)
    {
        // Sheet layout runs only while rdb is false, and always before the plot bounds and axes
        // below are read.
        if (!layout.rdb)
        {
            LayoutSheet(layout);
        }

        // The hint is captured before any drawing, so every AntiAlias section below can restore it
        // as previousHint.
        TextRenderingHint previousHint = layout.ᝅ().__ndaa8f60f065c43639695d66b();
        TextPainter.ᜀ(layout);
        RenderContext context = layout.ᝅ();
        SeriesCollection allSeries = layout.ᜪ();
        // With no series, or a MaxChildCount of 0, the method returns here. The sheet layout and
        // TextPainter.ᜀ(layout) have already run, but no axes, shapes or legend are drawn.
        if (layout.ᜪ().Count == 0 || MaxChildCount(layout.ᜪ().ᜏ()) == 0)
        {
            return;
        }

        //Split the series between the primary and secondary axes
        SeriesCollection primarySeries = new SeriesCollection(layout);
        SeriesCollection secondarySeries = new SeriesCollection(layout);
        // Any axis kind other than Primary lands in the secondary group, so the secondary group is
        // the fallback for every non-primary value.
        foreach (DataSeries series in allSeries)
        {
            if (series.ᝁ() != AxisKind.Primary)
            {
                secondarySeries.ᜀ(series);
            }
            else
            {
                primarySeries.ᜀ(series);
            }
        }

        // The first primary series decides the chart kind used for the whole primary axis layout.
        // With no primary series the same placeholder as for the secondary group stands in.
        DataSeries firstPrimary = primarySeries.Count > 0 ? primarySeries.ᜁ(0) : new DataSeries(layout, null, ChartKind.Line);
        // The Line-kind placeholder keeps firstSecondary non-null, so the pac() and pai() checks
        // below still work when the secondary group is empty.
        DataSeries firstSecondary = new DataSeries(layout, null, ChartKind.Line);
        if (secondarySeries.Count > 0)
        {
            firstSecondary = (DataSeries)secondarySeries.ᜀ(0);
        }

        // This flag comes only from the first series' chart kind, and it picks the grouped or
        // ungrouped branch for every later axis call of that group.
        bool primaryGrouped = IsGroupable(firstPrimary.pac());
        bool secondaryGrouped = IsGroupable(firstSecondary.pac());
        int primaryDepth = MaxChildCount(primarySeries.ᜏ());
        int secondaryDepth = MaxChildCount(secondarySeries.ᜏ());
        // skipSeries is read before ᝄ().ᜐ() runs. When it is true, the shape-building loop runs no
        // iterations, but paths, labels, axes and legend are still drawn.
        bool skipSeries = layout.ᝄ().fkf();
        layout.ᝄ().ᜐ();
        // Rectangle is a struct, so plotBounds is a copy taken after ᜐ(). The legend code further
        // down reads fjk again instead of using this copy.
        Rectangle plotBounds = layout.ᝄ().fjk;
        // Horizontal values use X and Width, and vertical ones use Y and Height, of the same
        // bounds. rdh() feeds the primary values and ᜦ() the secondary ones.
        float primaryHorizontal = InterpolateValue(layout.rdh(), plotBounds.X, plotBounds.Width, primaryGrouped);
        double primaryCrossValue = layout.rdh().__nf49f21b85715087a7275ff65();
        float secondaryHorizontal = InterpolateValue(layout.ᜦ(), plotBounds.X, plotBounds.Width, secondaryGrouped);
        double secondaryCrossValue = layout.ᜦ().__nf49f21b85715087a7275ff65();
        float primaryVertical = InterpolateValue(layout.rdh(), plotBounds.Y, plotBounds.Height, primaryGrouped);
        float secondaryVertical = InterpolateValue(layout.ᜦ(), plotBounds.Y, plotBounds.Height, secondaryGrouped);
        // Value offsets use the overload that also takes the group's series collection.
        float primaryValueOffset = InterpolateValue(layout.rde(), plotBounds.Y, plotBounds.Height, primaryGrouped, primarySeries);
        float secondaryValueOffset = InterpolateValue(layout.rdf(), plotBounds.Y, plotBounds.Height, secondaryGrouped, secondarySeries);
        float primaryCategoryOffset;
        float secondaryCategoryOffset;

        // For Bar and BarStacked the grouped flag is passed inverted and no series collection is
        // given.
        if (firstPrimary.pac() == ChartKind.BarStacked || firstPrimary.pac() == ChartKind.Bar)
        {
            primaryCategoryOffset = InterpolateValue(layout.rde(), plotBounds.X, plotBounds.Width, !primaryGrouped);
        }
        else
        {
            primaryCategoryOffset = InterpolateValue(layout.rde(), plotBounds.X, plotBounds.Width, primaryGrouped, primarySeries);
        }

        if (firstSecondary.pac() == ChartKind.BarStacked || firstSecondary.pac() == ChartKind.Bar)
        {
            secondaryCategoryOffset = InterpolateValue(layout.rdf(), plotBounds.X, plotBounds.Width, !secondaryGrouped);
        }
        else
        {
            secondaryCategoryOffset = InterpolateValue(layout.rdf(), plotBounds.X, plotBounds.Width, secondaryGrouped, secondarySeries);
            // When ᜦ().tte is not 3 and equals rdh().tte, the secondary category offset is shifted
            // by the primary label width. For example, an offset of 400 with a width of 30 becomes
            // 370.
            if (layout.ᜦ().tte != 3 && layout.ᜦ().tte == layout.rdh().tte)
            {
                Size labelSize = IndexMath.ᜁ(context, layout.rdh(), firstPrimary, primaryGrouped);
                secondaryCategoryOffset -= labelSize.Width;
            }
        }

        //Lay out the axes
        if (firstPrimary.pac() == ChartKind.Radar || firstPrimary.pac() == ChartKind.RadarFilled)
        {
            // Radar kinds get a single call on rdh() with the depth. Other kinds get two calls,
            // rde() first and then rdh().
            IndexMath.ᜀ(context, layout.rdh(), plotBounds, primaryDepth);
        }
        else
        {
            IndexMath.ᜀ(context, layout.rde(), plotBounds, primaryGrouped, firstPrimary);
            IndexMath.ᜀ(context, layout.rdh(), plotBounds, primaryGrouped, firstPrimary);
        }

        if (firstSecondary.pac() == ChartKind.Radar || firstSecondary.pac() == ChartKind.RadarFilled)
        {
            IndexMath.ᜀ(context, layout.ᜦ(), plotBounds, secondaryDepth);
        }
        else
        {
            IndexMath.ᜀ(context, layout.rdf(), plotBounds, secondaryGrouped, firstSecondary);
            IndexMath.ᜀ(context, layout.ᜦ(), plotBounds, secondaryGrouped, firstSecondary);
        }

        //Build the shapes of every series by its chart kind
        int depth = 0;
        float horizontal = 0f;
        float vertical = 0f;
        double crossValue = 0d;
        // The order returned by ᜆ() is the one used by all four per-series loops below.
        IList orderedSeries = allSeries.ᜆ();
        // Shapes are collected into four lists: lines, areas (which also take bars and columns),
        // pies (which also take scatter and doughnut), and radar. Each list is flushed once, after
        // the paths and labels are drawn.
        ArrayList lineShapes = new ArrayList();
        ArrayList areaShapes = new ArrayList();
        ArrayList pieShapes = new ArrayList();
        ArrayList radarShapes = new ArrayList();
        bool surfaceDrawn = false;
        for (int index = 0; index < orderedSeries.Count && !skipSeries; index++)
        {
            DataSeries current = (DataSeries)orderedSeries[index];
            if (current.ᝁ() != AxisKind.Primary)
            {
                depth = secondaryDepth;
                horizontal = secondaryHorizontal;
                crossValue = secondaryCrossValue;
                vertical = secondaryVertical;
            }
            else
            {
                depth = primaryDepth;
                horizontal = primaryHorizontal;
                crossValue = primaryCrossValue;
                vertical = primaryVertical;
            }

            // When rct is set, position and cross value depend on whether rdh() is the same object
            // as rcu, not on the series' own axis. Depth keeps the series' group value.
            if (layout.rct)
            {
                if (!object.ReferenceEquals(layout.rdh(), layout.rcu))
                {
                    horizontal = secondaryHorizontal;
                    crossValue = secondaryCrossValue;
                    vertical = secondaryVertical;
                }
                else
                {
                    horizontal = primaryHorizontal;
                    crossValue = primaryCrossValue;
                    vertical = primaryVertical;
                }
            }

            // The checks run in order and the first match wins. A series whose kind matches none
            // of them adds no shapes.
            if (current.ᜁ(new ChartKind[] { ChartKind.Line }))
            {
                lineShapes.AddRange(BezierMath.ᜁ(context, current, plotBounds, vertical, crossValue, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.LineStacked }))
            {
                lineShapes.AddRange(BezierMath.ᜁ(context, current, plotBounds, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.LineStacked100 }))
            {
                lineShapes.AddRange(BezierMath.ᜀ(context, current, plotBounds, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.Area, ChartKind.Area3D }))
            {
                areaShapes.AddRange(BezierMath.ᜀ(context, current, plotBounds, vertical, crossValue, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.AreaStacked, ChartKind.AreaStacked3D }))
            {
                areaShapes.AddRange(BezierMath.ᜁ(context, current, plotBounds, vertical, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.AreaStacked100, ChartKind.AreaStacked1003D }))
            {
                areaShapes.AddRange(BezierMath.ᜀ(context, current, plotBounds, vertical, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.Scatter }))
            {
                pieShapes.AddRange(ParagraphBuilder.ᜀ(context, layout, current, plotBounds, horizontal, crossValue, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.Pie }))
            {
                pieShapes.AddRange(ParagraphBuilder.ᜁ(context, layout, current, plotBounds, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.Doughnut }))
            {
                pieShapes.AddRange(ParagraphBuilder.ᜀ(context, layout, current, plotBounds, depth));
            }
            else if (current.ᜀ(new ChartKind[] { ChartKind.Bar }))
            {
                areaShapes.AddRange(RowBuilder.ᜀ(context, current, plotBounds, vertical, crossValue, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.Column }))
            {
                areaShapes.AddRange(ColumnRenderer.ᜀ(context, layout, current, plotBounds, vertical, crossValue, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.ColumnStacked }))
            {
                areaShapes.AddRange(ColumnRenderer.ᜁ(context, layout, current, plotBounds, vertical, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.ColumnStacked100 }))
            {
                areaShapes.AddRange(ColumnRenderer.ᜀ(context, layout, current, plotBounds, vertical, depth));
            }
            else if (current.ᜀ(new ChartKind[] { ChartKind.SurfaceContour, ChartKind.Surface }) && !surfaceDrawn)
            {
                SurfaceRenderer.ᜀ(context, plotBounds, current);
                surfaceDrawn = true;
            }
            else if (current.ᜀ(new ChartKind[] { ChartKind.Radar, ChartKind.RadarFilled }))
            {
                radarShapes.AddRange(CellBuilder.ᜀ(context, current, plotBounds, depth));
            }
            else if (current.ᜁ(new ChartKind[] { ChartKind.BarStacked, ChartKind.BarStacked100 }))
            {
                areaShapes.AddRange(ChartLayout.ᜀ(context, current, plotBounds, vertical, crossValue, depth));
            }
        }

        // Both paths of every series are drawn clipped to plotBounds, even when skipSeries stopped
        // the shape loop.
        for (int index = 0; index < orderedSeries.Count; index++)
        {
            DataSeries current = (DataSeries)orderedSeries[index];
            RenderDefaults.DrawClippedPath(context, current.ozt(), current.pac(), plotBounds);
            RenderDefaults.DrawClippedPath(context, current.ozu(), current.pac(), plotBounds);
        }

        //Draw the data labels
        for (int index = 0; index < orderedSeries.Count; index++)
        {
            DataSeries current = (DataSeries)orderedSeries[index];
            // The axis values are reselected here without the rct override, so labels follow each
            // series' own axis group.
            if (current.ᝁ() != AxisKind.Primary)
            {
                depth = secondaryDepth;
                horizontal = secondaryHorizontal;
                crossValue = secondaryCrossValue;
                vertical = secondaryVertical;
            }
            else
            {
                depth = primaryDepth;
                horizontal = primaryHorizontal;
                crossValue = primaryCrossValue;
                vertical = primaryVertical;
            }

            // Only series whose ᜈ() has entries get labels. Scatter, Pie and Doughnut labels are
            // placed with the horizontal value, and all others with the vertical value.
            if (current.ᜈ().Count > 0)
            {
                if (current.pac() == ChartKind.Scatter || current.pac() == ChartKind.Pie || current.pac() == ChartKind.Doughnut)
                {
                    TextPainter.ᜀ(context, current, plotBounds, horizontal, crossValue);
                }
                else
                {
                    TextPainter.ᜁ(context, current, plotBounds, vertical, crossValue);
                }
            }
        }

        // The shape lists are drawn after paths and labels, in the order lines, areas, pies,
        // radar.
        BezierMath.ᜂ(context, layout, lineShapes);
        BezierMath.ᜁ(context, layout, areaShapes);
        ParagraphBuilder.ᜀ(context, layout, plotBounds, pieShapes);
        CellBuilder.ᜀ(context, layout, radarShapes);
        if (layout.ᝀ().ᜉ())
        {
            layout.ᝀ().ᜁ();
        }

        // AntiAlias applies to the axis drawing below only when ᜰ().fjy().ᜃ() is true. The same
        // condition restores previousHint after the axes.
        if (layout.ᜰ().fjy().ᜃ())
        {
            layout.ᝅ().ᜀ(TextRenderingHint.AntiAlias);
        }

        //Draw the axes
        if (firstPrimary.pai())
        {
            // When the first primary series reports pai(), this call replaces all three rde()
            // branches below.
            IndexMath.ᜁ(context, primarySeries, layout.rde(), plotBounds);
        }
        else if (layout.rde().ᜥ() && firstPrimary.pac() != ChartKind.Radar && firstPrimary.pac() != ChartKind.RadarFilled)
        {
            // The rde() axis is drawn only when ᜥ() holds and the kind is not radar. Grouped axes
            // use the horizontal value and depth, Bar and BarStacked use the vertical value and
            // the first series, and all others use the vertical value, depth and grouped flag.
            if (primaryGrouped)
            {
                IndexMath.ᜀ(context, layout.rde(), layout.rdh().ᜐ(), primaryHorizontal, plotBounds, primaryDepth);
            }
            else if (firstPrimary.pac() == ChartKind.Bar || firstPrimary.pac() == ChartKind.BarStacked)
            {
                IndexMath.ᜀ(context, layout.rde(), layout.rdh().ᜐ(), primaryVertical, plotBounds, firstPrimary);
            }
            else
            {
                IndexMath.ᜀ(context, layout.rde(), layout.rdh().ᜐ(), primaryVertical, plotBounds, primaryDepth, primaryGrouped);
            }
        }

        // The secondary group mirrors the primary steps, using rdf() and ᜦ().
        if (firstSecondary.pai())
        {
            IndexMath.ᜁ(context, secondarySeries, layout.rdf(), plotBounds);
        }
        else if (layout.rdf().ᜥ() && firstSecondary.pac() != ChartKind.Radar && firstSecondary.pac() != ChartKind.RadarFilled)
        {
            if (secondaryGrouped)
            {
                IndexMath.ᜀ(context, layout.rdf(), layout.ᜦ().ᜐ(), secondaryHorizontal, plotBounds, secondaryDepth);
            }
            else if (firstSecondary.pac() == ChartKind.Bar || firstSecondary.pac() == ChartKind.BarStacked)
            {
                IndexMath.ᜀ(context, layout.rdf(), layout.ᜦ().ᜐ(), secondaryVertical, plotBounds, firstSecondary);
            }
            else
            {
                IndexMath.ᜀ(context, layout.rdf(), layout.ᜦ().ᜐ(), secondaryVertical, plotBounds, secondaryDepth, secondaryGrouped);
            }
        }

        // For rdh(), grouped charts use the value offset, radar kinds use the primary series
        // collection, and the rest use the category offset.
        if (layout.rdh().ᜥ())
        {
            if (primaryGrouped)
            {
                IndexMath.ᜁ(context, layout.rdh(), layout.rde().ᜐ(), primaryValueOffset, plotBounds, firstPrimary);
            }
            else if (firstPrimary.pac() == ChartKind.Radar || firstPrimary.pac() == ChartKind.RadarFilled)
            {
                IndexMath.ᜀ(context, primarySeries, layout.rdh(), plotBounds);
            }
            else
            {
                IndexMath.ᜂ(context, layout.rdh(), layout.rde().ᜐ(), primaryCategoryOffset, plotBounds, firstPrimary);
            }
        }

        if (layout.ᜦ().ᜥ())
        {
            if (secondaryGrouped)
            {
                IndexMath.ᜁ(context, layout.ᜦ(), layout.rdf().ᜐ(), secondaryValueOffset, plotBounds, firstSecondary);
            }
            else if (firstSecondary.pac() == ChartKind.Radar || firstSecondary.pac() == ChartKind.RadarFilled)
            {
                IndexMath.ᜀ(context, secondarySeries, layout.ᜦ(), plotBounds);
            }
            else
            {
                IndexMath.ᜂ(context, layout.ᜦ(), layout.rdf().ᜐ(), secondaryCategoryOffset, plotBounds, firstSecondary);
            }
        }

        if (layout.ᜰ().fjy().ᜃ())
        {
            layout.ᝅ().ᜀ(previousHint);
        }

        for (int index = 0; index < orderedSeries.Count; index++)
        {
            // AntiAlias is set and restored around each series' text only when both the ᜰ() and
            // ᝄ() flags hold, so every series starts from previousHint.
            if (layout.ᜰ().fjy().ᜃ() && layout.ᝄ().fjy().ᜃ())
            {
                layout.ᝅ().ᜀ(TextRenderingHint.AntiAlias);
            }

            DataSeries current = (DataSeries)orderedSeries[index];
            TextPainter.ᜀ(context, current);
            if (layout.ᜰ().fjy().ᜃ() && layout.ᝄ().fjy().ᜃ())
            {
                layout.ᝅ().ᜀ(previousHint);
            }
        }

        if (layout.rde().ᜫ().ᜉ())
        {
            layout.rde().ᜫ().ᜁ();
        }

        if (layout.rdh().ᜫ().ᜉ())
        {
            layout.rdh().ᜫ().ᜁ();
        }

        // The finishing calls for the secondary axes also need at least one secondary series. The
        // primary axes need only ᜉ().
        if (layout.rdf().ᜫ().ᜉ() && secondarySeries.Count > 0)
        {
            layout.rdf().ᜫ().ᜁ();
        }

        if (layout.ᜦ().ᜫ().ᜉ() && secondarySeries.Count > 0)
        {
            layout.ᜦ().ᜫ().ᜁ();
        }

        //Place the legend
        if (layout.ᜠ())
        {
            // When keepTop holds, only X and Width are taken from fjk and Y keeps its value.
            // Otherwise Y moves to fjk.Bottom, so Y 50 with Height 300 gives 350.
            bool keepTop = CanExportAsText(layout.rde()) || ValidateCellValue(layout.__n8b3ded6986c981496ff2e029());
            if (keepTop)
            {
                layout.ᜈ().wil.X = layout.ᝄ().fjk.X;
                layout.ᜈ().wil.Width = layout.ᝄ().fjk.Width;
            }
            else
            {
                layout.ᜈ().wil.X = layout.ᝄ().fjk.X;
                layout.ᜈ().wil.Y = layout.ᝄ().fjk.Bottom;
                layout.ᜈ().wil.Width = layout.ᝄ().fjk.Width;
            }

            // ColumnSizer receives the adjusted coordinates together with the primary grouped
            // flag.
            ColumnSizer.ᜀ(context, layout.ᜈ(), layout.ᜈ().wil.X, layout.ᜈ().wil.Y, layout.ᜈ().wil.Width, primaryGrouped);
        }

        bool legendFlag = layout.rdg().jiv;
        if (layout.__nf49f21b85715087a7275ff65())
        {
            if (layout.ᜰ().fjy().ᜃ() && layout.rdg().ᜂ().fjy().ᜃ())
            {
                layout.ᝅ().ᜀ(TextRenderingHint.AntiAlias);
            }

            // The single-source legend path is used only when there are no secondary series and
            // either the first primary series is a surface kind or jiv is set.
            if (secondarySeries.Count == 0
                && (firstPrimary.pac() == ChartKind.SurfaceContour || firstPrimary.pac() == ChartKind.Surface || legendFlag))
            {
                DataSeries legendSource = firstPrimary;
                // For Surface and SurfaceWireframe, the scan starts at index 1 and switches
                // legendSource whenever a series' ᜋ() count exceeds the current source's ᜏ()
                // count. Each later row is compared against the newly chosen source.
                if (firstPrimary.ᝇ() == ChartKind.Surface || firstPrimary.ᝇ() == ChartKind.SurfaceWireframe)
                {
                    for (int row = 1; row < layout.ᜪ().Count; row++)
                    {
                        if (layout.ᜪ().ᜀ(row).ᜋ() != null
                            && legendSource.ᜏ() != null
                            && layout.ᜪ().ᜀ(row).ᜋ().Count > legendSource.ᜏ().Count)
                        {
                            legendSource = layout.ᜪ().ᜁ(row);
                        }
                    }
                }

                CellPainter.ᜄ(context, layout.rdg(), legendSource);
            }
            else
            {
                CellPainter.ᜀ(context, layout.rdg(), primaryGrouped, firstPrimary);
            }

            // This restores the hint that was set before the legend, under the same two-flag
            // condition.
            if (layout.ᜰ().fjy().ᜃ() && layout.rdg().ᜂ().fjy().ᜃ())
            {
                layout.ᝅ().ᜀ(previousHint);
            }
        }

        // After all drawing, ᜰ().fjk is passed to ᜰ().ᜣ().ᜀ as the last step.
        layout.ᜰ().ᜣ().ᜀ(layout.ᜰ().fjk);
    }
}
