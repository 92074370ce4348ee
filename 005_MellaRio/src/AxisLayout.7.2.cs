/*
 * Sizes a pair of data series inside a bounding rectangle. When either series reports ᜮ, it
 * divides the rectangle's width into percentage shares, sets three layout values and returns
 * early. Otherwise, when either series reports pai, it stores a text-size vector on each visible
 * axis and may shrink the bounds by the largest category label. It then makes the bounds square
 * and enforces a minimum size.
 */
using System.Drawing;

internal partial struct AxisLayout
{
    private static void LayoutLegendEntries(RenderContext renderContext, LayoutContext layout, DataSeries firstSeries, DataSeries secondSeries, ref Rectangle bounds)
    {
        if (firstSeries.ᜮ() || secondSeries.ᜮ())
        {
            spr‿ firstKind = firstSeries.ᝇ();
            spr‿ secondKind = secondSeries.ᝇ();
            int columnPct = 75;
            int rowPct = 100;
            // Both series adjust the bounds before any width is divided, so the later arithmetic
            // sees the adjusted rectangle.
            spr᪴.ᜀ(layout, ref bounds, firstSeries);
            spr᪴.ᜀ(layout, ref bounds, secondSeries);
            // If both series match, the second series' percentages win, because they are assigned
            // last.
            if (firstKind == spr‿.ᜮ || secondKind == spr‿.ᜮ)
            {
                if (firstKind == spr‿.ᜮ)
                {
                    columnPct = firstSeries.__n7e6de8310002e8a3b1672ab1();
                    rowPct = firstSeries.ᜁ();
                }
                if (secondKind == spr‿.ᜮ)
                {
                    columnPct = secondSeries.__n7e6de8310002e8a3b1672ab1();
                    rowPct = secondSeries.ᜁ();
                }
                // Integer division on shares of the width: with Width 600, columnPct 50 and rowPct
                // 100, the result is 100*600/(200+100+100) = 150.
                int axisWidth = 100 * bounds.Width / (200 + 2 * columnPct + rowPct);
                // Above 100 percent, the derived spacing is capped at half the height. ᜁ is then
                // scaled back from ᜉ by 100/columnPct; the division is safe because columnPct
                // exceeds 100 here.
                if (columnPct > 100)
                {
                    int spacing = columnPct * axisWidth / 100;
                    if (spacing > bounds.Height / 2)
                        layout.ᜂ(bounds.Height / 2);
                    else
                        layout.ᜂ(spacing);
                    layout.ᜁ(layout.ᜉ() * 100 / columnPct);
                    layout.ᜄ((int)(layout.rdk() * rowPct / 100f));
                    return;
                }
                // Otherwise the width itself is capped at half the height, and the other two
                // values are scaled from rdk by their percentages.
                if (axisWidth > bounds.Height / 2)
                    layout.ᜁ(bounds.Height / 2);
                else
                    layout.ᜁ(axisWidth);
                layout.ᜂ((int)(layout.rdk() * columnPct / 100f));
                layout.ᜄ((int)(layout.rdk() * rowPct / 100f));
                return;
            }

            // If neither series matches this kind either, no layout values are set and only the
            // bounds are squared.
            if (firstKind != spr‿.ᜱ && secondKind != spr‿.ᜱ)
            {
                RenderDefaults.ToSquareRectangle(ref bounds);
                return;
            }

            if (firstKind == spr‿.ᜱ)
            {
                columnPct = firstSeries.__n7e6de8310002e8a3b1672ab1();
                // This branch halves the row percentage and uses a smaller base share. With Width
                // 400, columnPct 50 and ᜁ returning 100, rowPct becomes 50 and plotWidth is
                // 100*400/200 = 200.
                rowPct = firstSeries.ᜁ() / 2;
            }
            if (secondKind == spr‿.ᜱ)
            {
                columnPct = secondSeries.__n7e6de8310002e8a3b1672ab1();
                rowPct = secondSeries.ᜁ() / 2;
            }
            int plotWidth = 100 * bounds.Width / (100 + columnPct + rowPct);
            if (columnPct > 100)
            {
                int spacing = columnPct * plotWidth / 100;
                if (spacing > bounds.Height / 2)
                    layout.ᜂ(bounds.Height / 2);
                else
                    layout.ᜂ(spacing);
                layout.ᜁ(layout.ᜉ() * 100 / columnPct);
                layout.ᜄ((int)(layout.rdk() * rowPct / 100f));
                return;
            }
            if (plotWidth > bounds.Height / 2)
                layout.ᜁ(bounds.Height / 2);
            else
                layout.ᜁ(plotWidth);
            layout.ᜂ((int)(layout.rdk() * columnPct / 100f));
            layout.ᜄ((int)(layout.rdk() * rowPct / 100f));
            return;
        }

        // If neither series reports pai, the bounds are left completely untouched, including the
        // final squaring and minimum size.
        if (!firstSeries.pai() && !secondSeries.pai())
            return;

        // The vector's width is 20 percent of ᜢ; its height comes from the layout.
        SizeF vec = new SizeF(layout.ᜢ() * 0.2f, (float)layout.__n353581f5e56762bc03effb33());
        // Axes whose visibility equals ᜃ are skipped below.
        bool hasFirstAxis = layout.rde().__n6235e2d6b703075f237d6e78() != VisibilityState.ᜃ;
        bool hasSecondAxis = layout.rdf().__n6235e2d6b703075f237d6e78() != VisibilityState.ᜃ;

        if (layout.ᝄ().ᜢ())
        {
            // The largest width and the largest height are tracked separately across every label
            // on both axes, so they may come from different labels.
            Size minSize = Size.Empty;
            int firstMargin = 0;
            int secondMargin = 0;
            if (firstSeries.pai() && hasFirstAxis)
            {
                layout.rde().tsx = vec.Width;
                layout.rde().tsy = vec.Height;
                Size letterSize = TextMeasurer2.ᜂ(renderContext, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), layout.rde().ᜆ().ᜉ());
                // Half the measured width of the sample string is stored on the axis, then read
                // back as that axis's margin.
                layout.rde().ᜆ().ᜀ(letterSize.Width / 2);
                firstMargin = layout.rde().ᜆ().ᜀ();
                for (int idx = 0; idx < layout.rde().ttd.Count; idx++)
                {
                    string catName = layout.rde().ttd[idx].ToString();
                    Font font = layout.rde().ᜆ().ᜉ();
                    int rotationAngle = layout.rde().ᜆ().ᜈ();
                    // Each category label is measured at the axis's rotation angle, so rotated
                    // labels change which dimension grows.
                    Size measuredSize = TextMeasurer2.ᜀ(layout.ᝅ(), catName, rotationAngle, font, vec, sprἂ.ᜁ, sprἂ.ᜁ);
                    if (measuredSize.Width > minSize.Width)
                        minSize.Width = measuredSize.Width;
                    if (measuredSize.Height > minSize.Height)
                        minSize.Height = measuredSize.Height;
                }
            }
            if (secondSeries.pai() && hasSecondAxis)
            {
                layout.rdf().tsx = vec.Width;
                layout.rdf().tsy = vec.Height;
                Size letterSize = TextMeasurer2.ᜂ(renderContext, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), layout.rdf().ᜆ().ᜉ());
                layout.rdf().ᜆ().ᜀ(letterSize.Width / 2);
                secondMargin = layout.rdf().ᜆ().ᜀ();
                for (int idx = 0; idx < layout.rdf().ttd.Count; idx++)
                {
                    string catName = layout.rdf().ttd[idx].ToString();
                    Font font = layout.rdf().ᜆ().ᜉ();
                    int rotationAngle = layout.rdf().ᜆ().ᜈ();
                    Size measuredSize = TextMeasurer2.ᜀ(layout.ᝅ(), catName, rotationAngle, font, vec, sprἂ.ᜁ, sprἂ.ᜁ);
                    if (measuredSize.Width > minSize.Width)
                        minSize.Width = measuredSize.Width;
                    if (measuredSize.Height > minSize.Height)
                        minSize.Height = measuredSize.Height;
                }
            }
            // The margin is added only if some label had a nonzero size, and the larger of the two
            // axis margins is used.
            if (minSize != Size.Empty)
            {
                if (firstMargin < secondMargin)
                    firstMargin = secondMargin;
                minSize.Width += firstMargin;
                minSize.Height += firstMargin;
            }
            // A negative Inflate shrinks every side. For example, Width 300 with minSize.Width 40
            // becomes 220.
            bounds.Inflate(-minSize.Width, -minSize.Height);
        }
        else
        {
            // Without ᜢ, the vector is still stored on the axes, but the bounds are not shrunk.
            if (firstSeries.pai() && hasFirstAxis)
            {
                layout.rde().tsx = vec.Width;
                layout.rde().tsy = vec.Height;
            }
            if (secondSeries.pai() && hasSecondAxis)
            {
                layout.rdf().tsx = vec.Width;
                layout.rdf().tsy = vec.Height;
            }
        }

        // The bounds are squared first, then each side is held at 15 or more. A square smaller
        // than 15 therefore stays square after the clamp.
        RenderDefaults.ToSquareRectangle(ref bounds);
        int minRectSize = 15;
        if (bounds.Width < minRectSize)
            bounds.Width = minRectSize;
        if (bounds.Height < minRectSize)
            bounds.Height = minRectSize;
    }
}
