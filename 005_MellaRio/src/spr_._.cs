internal partial struct sprᬾ
{
    /// <summary>
    /// Builds screen points for one series and for the series just before it in the same axis
    /// group. Each value is stacked on the values of all earlier series, and both point lists go to
    /// the overload ᜀ, which fills the returned list. Y is scaled by the span between
    /// valueAxis.__n353581f5e56762bc03effb33() and valueAxis.__n9ba8e90e2376b82eff7294a5(), and X
    /// comes from splitting the width into equal steps.
    /// </summary>
    internal static System.Collections.ArrayList ᜁ(hk context, ayr plotArea, aul series, System.Drawing.Rectangle bounds, float baseline, int pointCount)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // With fewer than two points nothing is computed and an empty list comes back, not null.
        if (pointCount < 2)
        {
            return result;
        }

        // The axis group picks which pair of axes is used (rdf/ᜦ or rde/rdh). It also filters the
        // series lists below, so stacking only counts series of the same group and of kind spr‿.ᜁ.
        blb axisGroup = series.ᝁ();
        spr‿ kind = spr‿.ᜁ;
        sprᤲ categoryAxis;
        sprᤲ valueAxis;
        if (axisGroup != blb.ᜀ)
        {
            categoryAxis = plotArea.rdf();
            valueAxis = plotArea.ᜦ();
        }
        else
        {
            categoryAxis = plotArea.rde();
            valueAxis = plotArea.rdh();
        }

        // When the category axis reports sprᡐ.ᜂ, X comes from parsed category values instead of
        // point indices, so the work moves to the private overload; pointCount is not passed on.
        if (categoryAxis.ᜉ() == sprᡐ.ᜂ)
        {
            return ᜁ(context, plotArea, series, bounds, baseline, axisGroup);
        }

        float zeroY;
        // zeroY is the pixel row of value zero, set by the fraction __n353581f5e56762bc03effb33()
        // / (that minus __n9ba8e90e2376b82eff7294a5()). It is measured up from the bottom when ᜐ()
        // is true and down from the top otherwise. Example: readings 10 and -10 over a box with Y
        // 100 and height 100 give a fraction of 0.5, so zeroY is 150 either way.
        if (valueAxis.ᜐ())
        {
            zeroY = bounds.Bottom - (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
        }

        spr⃭ seriesCollection = plotArea.ᜪ();
        _ = seriesCollection.Count;
        valueAxis.__n9ba8e90e2376b82eff7294a5();
        valueAxis.__n353581f5e56762bc03effb33();
        bool seriesFlag = series.__ndaa8f60f065c43639695d66b();
        aum seriesOption = series.ᜍ();
        int divisions = 0;
        int categoryCount = pointCount;
        // When tth is set, the category count comes from the category axis's
        // __n353581f5e56762bc03effb33() reading, truncated to int; the point loop still runs over
        // pointCount.
        if (categoryAxis.tth)
        {
            categoryCount = (int)categoryAxis.__n353581f5e56762bc03effb33();
        }

        // If ᜎ() or ᜠ() holds, each category gets a full slot and points sit in slot centres.
        // Otherwise points sit on slot edges, so n categories need n-1 gaps. The clamp to 1 keeps
        // the step finite when only one category is counted.
        if (categoryAxis.ᜎ() || plotArea.ᜠ())
        {
            divisions = categoryCount;
        }
        else
        {
            divisions = categoryCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        // Example: width 300 and 4 categories on edges give 3 divisions and a step of 100; with
        // centred slots it gives 4 divisions and a step of 75.
        double step = (double)bounds.Width / (double)divisions;
        System.Collections.ArrayList pointLists = new System.Collections.ArrayList();
        // allSeries is the ordered list of series in this axis group and kind, and its order
        // decides which series lie underneath in the stack.
        System.Collections.IList allSeries = seriesCollection.ᜀ(axisGroup, new spr‿[] { kind });
        System.Collections.ArrayList drawnSeries = new System.Collections.ArrayList();
        // Only the series directly before this one joins it; when seriesIndex is not above 0,
        // drawnSeries holds series alone.
        int seriesIndex = seriesCollection.ᜀ(series, axisGroup, new spr‿[] { kind });
        aul previousSeries = null;
        if (seriesIndex > 0)
        {
            previousSeries = seriesCollection.ᜀ(seriesIndex - 1, axisGroup, new spr‿[] { kind });
        }

        if (previousSeries != null)
        {
            drawnSeries.Add(previousSeries);
        }

        drawnSeries.Add(series);
        for (int i = 0; i < drawnSeries.Count; i++)
        {
            aul current = (aul)drawnSeries[i];
            // currentIndex is how many entries of allSeries lie below this series and bounds the
            // stacking loop. The values are looked up through seriesCollection.ᜁ(dataIndex) using
            // pae(), not read from current itself.
            int currentIndex = seriesCollection.ᜀ(current, axisGroup, new spr‿[] { kind });
            int dataIndex = current.pae();
            System.Collections.ArrayList points = new System.Collections.ArrayList();
            sprἢ values = seriesCollection.ᜁ(dataIndex).ᜏ();
            for (int point = 0; point < pointCount; point++)
            {
                bks value = values.ᜁ(point);
                // X is step times the point index plus one pixel, so point 2 at step 100 gives
                // 201, and centred slots add half a step (251). A reversed axis (ᜐ()) measures
                // from the right edge: with X 50 and width 300, 201 becomes 149.
                double x = (float)step * point + 1f;
                if (categoryAxis.ᜎ() || plotArea.ᜠ())
                {
                    x += (float)(step / 2d);
                }

                if (categoryAxis.ᜐ())
                {
                    x = bounds.X + bounds.Width - x;
                }
                else
                {
                    x = bounds.X + x;
                }

                // A missing value is placed on the baseline at its X, so the list keeps one entry
                // per point; it gets no stacking and no error bars.
                if (value == null)
                {
                    points.Add(new System.Drawing.PointF((float)x, baseline));
                    continue;
                }

                double ownValue = value.__nf49f21b85715087a7275ff65();
                double stacked = ownValue;
                // Adds the value at the same point index from every series below in allSeries;
                // missing values below count as zero.
                for (int below = 0; below < currentIndex; below++)
                {
                    bks belowValue = ((aul)allSeries[below]).ᜏ().ᜁ(point);
                    if (belowValue != null)
                    {
                        stacked += belowValue.__nf49f21b85715087a7275ff65();
                    }
                }

                // Height uses the magnitude of the stacked total on the same scale as zeroY, and
                // the sign then picks the direction. Example: stacked 4 with readings 10 and -10
                // over height 100 gives 20 pixels, so y is 130 when ᜐ() is false and 170 when
                // true. Zero takes the non-positive branch with height 0, so y equals zeroY.
                float height = (float)System.Math.Abs(stacked) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
                float y;
                if (valueAxis.ᜐ())
                {
                    if (stacked <= 0d)
                    {
                        y = zeroY - height;
                    }
                    else
                    {
                        y = zeroY + height;
                    }
                }
                else
                {
                    if (stacked <= 0d)
                    {
                        y = zeroY + height;
                    }
                    else
                    {
                        y = zeroY - height;
                    }
                }

                System.Drawing.PointF location = new System.Drawing.PointF((float)x, y);
                points.Add(location);
                // Error bars are computed only for series itself, not for the earlier series drawn
                // with it.
                if (!current.Equals(series))
                {
                    continue;
                }

                agy errorBars = series.ozt();
                double plus = 0d;
                double minus = 0d;
                float plusHeight = 0f;
                float minusHeight = 0f;
                if (errorBars != null)
                {
                    // spr᪹.ᜀ reads per-point entries from ᜅ() and ᜊ(), using 0 when a list is
                    // shorter than the point index. spr᪹.ᜁ uses one fixed amount both ways. spr᪹.ᜂ
                    // takes that amount as a percentage of the unstacked value, so 10 on a value
                    // of -40 gives 4. Any other mode leaves both at 0, but the location is still
                    // passed on.
                    switch (errorBars.ᜇ())
                    {
                        case spr᪹.ᜀ:
                            plus = errorBars.ᜅ().Count > point ? errorBars.ᜀ(errorBars.ᜅ()[point]) : 0d;
                            minus = errorBars.ᜊ().Count > point ? errorBars.ᜀ(errorBars.ᜊ()[point]) : 0d;
                            break;
                        case spr᪹.ᜁ:
                            plus = errorBars.ᜁ();
                            minus = plus;
                            break;
                        case spr᪹.ᜂ:
                            plus = errorBars.ᜁ() * System.Math.Abs(ownValue) / 100d;
                            minus = plus;
                            break;
                    }

                    // Bar lengths are scaled to pixels with the same span as point heights and
                    // handed to errorBars together with the stacked location.
                    plusHeight = (float)plus / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
                    minusHeight = (float)minus / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
                    errorBars.ᜀ(location, plusHeight, minusHeight);
                }
            }

            pointLists.Add(points);
        }

        // drawnSeries and pointLists line up index by index, the earlier series first when
        // present, and the overload ᜀ fills result from them.
        ᜀ(context, (System.Collections.IList)drawnSeries, (System.Collections.IList)pointLists, baseline, seriesFlag, seriesOption, result, categoryAxis, bounds);
        return result;
    }

    /// <summary>
    /// Used when the category axis reports sprᡐ.ᜂ. X comes from each category's integer value,
    /// adjusted through acm with the axis base unit, instead of from the point index, and points
    /// are kept sorted by X.
    /// </summary>
    private static System.Collections.ArrayList ᜁ(hk context, ayr plotArea, aul series, System.Drawing.Rectangle bounds, float baseline, blb axisGroup)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        spr‿ kind = spr‿.ᜁ;
        spr⃭ seriesCollection = plotArea.ᜪ();
        _ = seriesCollection.Count;
        // Without any series of this group and kind an empty list is returned. The flag and option
        // passed on later come from this first series, not from series as in the public method.
        aul firstSeries = plotArea.ᜪ().ᜀ(axisGroup, kind);
        if (firstSeries == null)
        {
            return result;
        }

        sprᤲ categoryAxis;
        sprᤲ valueAxis;
        System.Collections.ArrayList categories;
        // The category list comes from ᜊ() or ᜅ() depending on the axis group, and its length, not
        // a point count, bounds the point loop.
        if (axisGroup != blb.ᜀ)
        {
            categoryAxis = plotArea.rdf();
            valueAxis = plotArea.ᜦ();
            categories = sprᵡ.ᜀ(plotArea.ᜪ().ᜊ(), plotArea.__n7d47d6f177ecfcc035affa0d());
        }
        else
        {
            categoryAxis = plotArea.rde();
            valueAxis = plotArea.rdh();
            categories = sprᵡ.ᜀ(plotArea.ᜪ().ᜅ(), plotArea.__n7d47d6f177ecfcc035affa0d());
        }

        float zeroY;
        if (valueAxis.ᜐ())
        {
            zeroY = bounds.Bottom - (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
        }

        valueAxis.__n9ba8e90e2376b82eff7294a5();
        valueAxis.__n353581f5e56762bc03effb33();
        bool seriesFlag = firstSeries.__ndaa8f60f065c43639695d66b();
        aum seriesOption = firstSeries.ᜍ();
        int categoryCount = categories.Count;
        sprᬰ baseUnit = categoryAxis.ᜢ();
        int minimum = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
        int maximum = (int)categoryAxis.__n353581f5e56762bc03effb33();
        int divisions = 0;
        // Divisions come from acm.ᜁ applied to the base unit and the two category-axis readings
        // truncated to int. Centred slots add one, matching the n versus n-1 rule of the public
        // method, and zero is raised to 1.
        if (categoryAxis.ᜎ() || plotArea.ᜠ())
        {
            divisions = acm.ᜁ(baseUnit, maximum, minimum, plotArea.__n7d47d6f177ecfcc035affa0d()) + 1;
        }
        else
        {
            divisions = acm.ᜁ(baseUnit, maximum, minimum, plotArea.__n7d47d6f177ecfcc035affa0d());
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double step = (double)bounds.Width / (double)divisions;
        System.Collections.ArrayList pointLists = new System.Collections.ArrayList();
        System.Collections.IList allSeries = seriesCollection.ᜀ(axisGroup, new spr‿[] { kind });
        System.Collections.ArrayList drawnSeries = new System.Collections.ArrayList();
        int seriesIndex = seriesCollection.ᜀ(series, axisGroup, new spr‿[] { kind });
        aul previousSeries = null;
        if (seriesIndex > 0)
        {
            previousSeries = seriesCollection.ᜀ(seriesIndex - 1, axisGroup, new spr‿[] { kind });
        }

        if (previousSeries != null)
        {
            drawnSeries.Add(previousSeries);
        }

        drawnSeries.Add(series);
        for (int i = 0; i < drawnSeries.Count; i++)
        {
            aul current = (aul)drawnSeries[i];
            int currentIndex = seriesCollection.ᜀ(current, axisGroup, new spr‿[] { kind });
            int dataIndex = current.pae();
            System.Collections.ArrayList points = new System.Collections.ArrayList();
            for (int point = 0; point < categoryCount; point++)
            {
                bks value = seriesCollection.ᜁ(dataIndex).ᜏ().ᜁ(point);
                // Each category is read as an integer from its text, so int.Parse throws
                // FormatException for an entry that is not integer text. The value is then
                // adjusted by acm.ᜀ before its offset from minimum, in steps, is taken.
                int category = int.Parse(categories[point].ToString());
                category = acm.ᜀ(baseUnit, category, plotArea.__n7d47d6f177ecfcc035affa0d());
                int offset = acm.ᜁ(baseUnit, category, minimum, plotArea.__n7d47d6f177ecfcc035affa0d());
                // The half step for centred slots and the mirroring for ᜐ() follow the public
                // method, but without its extra one pixel.
                float offsetX = (float)(step * offset);
                acm.ᜁ(baseUnit, acm.ᜀ(categoryAxis.ᜢ(), categoryAxis.ᜡ(), (int)categoryAxis.ᜈ(), category, plotArea.__n7d47d6f177ecfcc035affa0d()), category, plotArea.__n7d47d6f177ecfcc035affa0d());
                if (categoryAxis.ᜎ() || plotArea.ᜠ())
                {
                    offsetX += (float)(step / 2d);
                }

                float x;
                if (categoryAxis.ᜐ())
                {
                    x = bounds.X + bounds.Width - offsetX;
                }
                else
                {
                    x = bounds.X + offsetX;
                }

                if (value == null)
                {
                    points.Add(new System.Drawing.PointF(x, baseline));
                    continue;
                }

                double ownValue = value.__nf49f21b85715087a7275ff65();
                // Stacking, scaling and the zero rule follow the public method exactly.
                double stacked = ownValue;
                for (int below = 0; below < currentIndex; below++)
                {
                    bks belowValue = ((aul)allSeries[below]).ᜏ().ᜁ(point);
                    if (belowValue != null)
                    {
                        stacked += belowValue.__nf49f21b85715087a7275ff65();
                    }
                }

                float height = (float)System.Math.Abs(stacked) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
                float y;
                if (valueAxis.ᜐ())
                {
                    if (stacked <= 0d)
                    {
                        y = zeroY - height;
                    }
                    else
                    {
                        y = zeroY + height;
                    }
                }
                else
                {
                    if (stacked <= 0d)
                    {
                        y = zeroY + height;
                    }
                    else
                    {
                        y = zeroY - height;
                    }
                }

                System.Drawing.PointF location = new System.Drawing.PointF(x, y);
                // Keeps points ordered by X: the new location goes before the first stored point
                // with a larger X, so equal X values stay in arrival order. Example: with stored X
                // 10 and 30, X 20 goes in at position 1, while X 40 runs off the end.
                if (points.Count == 0)
                {
                    points.Add(location);
                }
                else
                {
                    int position = 0;
                    for (; position < points.Count; position++)
                    {
                        if (points[position] == null)
                        {
                            continue;
                        }

                        System.Drawing.PointF existing = (System.Drawing.PointF)points[position];
                        if (location.X < existing.X)
                        {
                            points.Insert(position, location);
                            break;
                        }
                    }

                    // Reaching the end of the loop means no stored point had a larger X, so the
                    // location is appended.
                    if (position == points.Count)
                    {
                        points.Add(location);
                    }
                }

                // As in the public method, error bars are set only for series itself, and the
                // percentage mode uses the unstacked value.
                if (!current.Equals(series))
                {
                    continue;
                }

                agy errorBars = series.ozt();
                double plus = 0d;
                double minus = 0d;
                float plusHeight = 0f;
                float minusHeight = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.ᜇ())
                    {
                        case spr᪹.ᜀ:
                            plus = errorBars.ᜅ().Count > point ? errorBars.ᜀ(errorBars.ᜅ()[point]) : 0d;
                            minus = errorBars.ᜊ().Count > point ? errorBars.ᜀ(errorBars.ᜊ()[point]) : 0d;
                            break;
                        case spr᪹.ᜁ:
                            plus = errorBars.ᜁ();
                            minus = plus;
                            break;
                        case spr᪹.ᜂ:
                            plus = errorBars.ᜁ() * System.Math.Abs(ownValue) / 100d;
                            minus = plus;
                            break;
                    }

                    plusHeight = (float)plus / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
                    minusHeight = (float)minus / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
                    errorBars.ᜀ(location, plusHeight, minusHeight);
                }
            }

            pointLists.Add(points);
        }

        // Same hand-off as the public method: the point lists line up with drawnSeries, earlier
        // series first.
        ᜀ(context, (System.Collections.IList)drawnSeries, (System.Collections.IList)pointLists, baseline, seriesFlag, seriesOption, result, categoryAxis, bounds);
        return result;
    }
}
