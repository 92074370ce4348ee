/*
 * Lays out pie-chart data labels: for each point it measures the label, finds the middle angle of
 * its slice and places the label rectangle at the centre, just inside the rim or just outside it,
 * storing the result in the label's uzs and uzt. The entry method that takes bounds by ref lays
 * labels out, may shrink the bounds so outside labels have room, and lays them out again. It then
 * runs rounds over the groups of label indices from ᜀ(pie, bounds). Positions are built as y-up
 * offsets from the centre and turned into screen coordinates at the end. Two helpers shift the
 * rectangle's corner by angle so the label sits beside its anchor point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct spr᪵
{
    /// <summary>
    /// Lays labels out inside bounds and may shrink bounds in place for the caller. It then runs up
    /// to ten group rounds, stopping early once no groups remain or ᜂ resolves every grouped label.
    /// </summary>
    internal static void ᜀ(hh renderer, ayk chart, ref Rectangle bounds, auh pie)
    {
        ArrayList groups;
        // This first layout is needed because the margin and overflow passes read each label's uzs
        // from it.
        ᜀ(renderer, chart, bounds, pie);
        if (pie.ᜯ().ᝄ().ᜋ())
        {
            // The margin is what the margin pass accumulates, capped at 30% of the width, so a
            // width of 400 gives at most 120 on each side.
            float margin = ᜀ(bounds, pie);
            if (margin > bounds.Width * 0.3f)
            {
                margin = bounds.Width * 0.3f;
            }
            // Labels are laid out in the rectangle shrunk by the margin on every side, and groups
            // are taken after that. The layout is then redone in the full bounds, so the overflow
            // pass measures full-size positions.
            RectangleF innerBounds = new RectangleF(bounds.X + margin, bounds.Y + margin, bounds.Width - 2f * margin, bounds.Height - 2f * margin);
            ᜀ(renderer, chart, innerBounds, pie);
            groups = ᜀ(pie, bounds);
            ᜀ(renderer, chart, bounds, pie);
            float overflow = 0f;
            for (int index = 0; index < pie.ᜏ().Count; index++)
            {
                // A point counts as grouped if its index appears in any group list; grouped points
                // add nothing to the overflow.
                bool grouped = false;
                for (int groupIndex = 0; groupIndex < groups.Count && !grouped; groupIndex++)
                {
                    ArrayList group = (ArrayList)groups[groupIndex];
                    for (int item = 0; item < group.Count; item++)
                    {
                        if ((int)group[item] == index)
                        {
                            grouped = true;
                            break;
                        }
                    }
                }
                if (grouped)
                {
                    continue;
                }
                bkf point = pie.ᜏ().ᜁ(index);
                bpa label = point.ᜠ();
                if (label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜀ || label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜄ)
                {
                    ᜀ(bounds, label.uzs, ref overflow);
                }
            }
            // Overflow is capped like the margin and then cut from all four sides. The casts
            // truncate, so an overflow of 10.7 moves X by 10 and shrinks Width by 21.
            if (overflow > bounds.Width * 0.3f)
            {
                overflow = bounds.Width * 0.3f;
            }
            bounds.X += (int)overflow;
            bounds.Width -= (int)(overflow * 2f);
            bounds.Y += (int)overflow;
            bounds.Height -= (int)(overflow * 2f);
        }
        // Final layout in the settled bounds. The radius argument uses integer division, so a
        // width of 401 passes 200.
        ᜀ(renderer, chart, bounds, pie);
        ᜀ(pie, (double)(bounds.Width / 2));
        groups = ᜀ(pie, bounds);
        // Each round copies the current group lists, so later changes to groups don't reach the
        // snapshot, then lets ᜂ fill resolved and regroups. After ten rounds it returns in
        // whatever state it reached.
        for (int attempt = 0; attempt < 10; attempt++)
        {
            if (groups.Count <= 0)
            {
                return;
            }
            ᜀ(pie, (double)(bounds.Width / 2), groups);
            ArrayList snapshot = new ArrayList();
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                ArrayList group = (ArrayList)groups[groupIndex];
                ArrayList copy = new ArrayList();
                for (int item = 0; item < group.Count; item++)
                {
                    copy.Add(group[item]);
                }
                snapshot.Add(copy);
            }
            ArrayList resolved = new ArrayList();
            ᜂ(pie, groups, bounds, bounds, resolved);
            ᜀ(pie, (double)(bounds.Width / 2), snapshot, resolved);
            groups = ᜀ(pie, bounds);
            int labelCount = 0;
            foreach (ArrayList group in groups)
            {
                labelCount += group.Count;
            }
            // The method is finished when resolved holds as many entries as all the regrouped
            // lists hold indices.
            if (resolved.Count == labelCount)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Passes sprឈ.ᜁ(bounds) to the float overload.
    /// </summary>
    internal static float ᜀ(Rectangle bounds, auh pie)
    {
        return ᜀ(sprឈ.ᜁ(bounds), pie);
    }

    /// <summary>
    /// Accumulates, through ᜀ(bounds, uzs, ref margin), the label rectangles of ungrouped points
    /// placed with sprᵰ.ᜀ or sprᵰ.ᜄ. It reads uzs from the latest layout, so a layout must run
    /// first, and it returns 0 when no label qualifies.
    /// </summary>
    internal static float ᜀ(RectangleF bounds, auh pie)
    {
        ArrayList groups = ᜀ(pie, bounds);
        float margin = 0f;
        for (int index = 0; index < pie.ᜏ().Count; index++)
        {
            bool grouped = false;
            for (int groupIndex = 0; groupIndex < groups.Count && !grouped; groupIndex++)
            {
                ArrayList group = (ArrayList)groups[groupIndex];
                for (int item = 0; item < group.Count; item++)
                {
                    if ((int)group[item] == index)
                    {
                        grouped = true;
                        break;
                    }
                }
            }
            if (grouped)
            {
                continue;
            }
            bkf point = pie.ᜏ().ᜁ(index);
            bpa label = point.ᜠ();
            if (label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜀ || label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜄ)
            {
                ᜀ(bounds, label.uzs, ref margin);
            }
        }
        return margin;
    }

    internal static void ᜀ(hh renderer, ayk chart, Rectangle bounds, auh pie)
    {
        RectangleF rectangle = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        ᜀ(renderer, chart, rectangle, pie);
    }

    /// <summary>
    /// Slices start at 90 degrees minus the pie's angle property and run clockwise. Each label's
    /// position kind picks its distance from the centre.
    /// </summary>
    internal static void ᜀ(hh renderer, ayk chart, RectangleF bounds, auh pie)
    {
        // pointCount only feeds the measurement call, while the loops run over the collection's
        // Count.
        int pointCount = pie.oys();
        double total = 0d;
        sprἤ points = pie.ᜏ();
        for (int index = 0; index < points.Count; index++)
        {
            // Absolute values are summed so negative points still take a share.
            total += Math.Abs(points.ᜀ(index).ᜎ());
        }
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Angles are in degrees, counter-clockwise from the positive x-axis with y up. startAngle
        // decreases as slices are laid, and rotation tracks its negation for the fit check.
        double startAngle = 90f - pie.__n844e20388dd97f9e974f1348();
        double rotation = -startAngle;
        float textFactor = chart.__n353581f5e56762bc03effb33();
        for (int index = 0; index < points.Count; index++)
        {
            bkf point = points.ᜁ(index);
            bpa label = point.ᜠ();
            float sizeLimit;
            // The size limit is 20% of chart.ᜢ(), or 17.5% when that label flag is set.
            if (!label.vaa().ᜣ().ᜂ())
            {
                sizeLimit = chart.ᜢ() * 0.2f;
            }
            else
            {
                sizeLimit = chart.ᜢ() * 0.175f;
            }
            // With a zero total every label is measured as a 1% share, which avoids dividing by
            // zero.
            double ratio = (total == 0d) ? 0.01 : Math.Abs(points.ᜀ(index).ᜎ()) / total;
            SizeF labelSize = ᜀ(renderer, chart.ᜪ(), pointCount, index, ratio, sizeLimit, textFactor, 0d);
            double sweepAngle = ᜀ(points.ᜀ(index).ᜎ(), total);
            // C# % keeps the dividend's sign. With a pie angle of 0 the first slice starts at 90,
            // so a 90-degree sweep gives a mid angle of 45 and the next slice starts at 0.
            double midAngle = (startAngle - sweepAngle / 2d) % 360d;
            double midRadians = midAngle * Math.PI / 180d;
            label.uzx = midRadians;
            double explosion = point.__n8e460346e8391531988bbcb9() / 100f;
            double radius;
            // Unless the chart property equals aha.ᜬ, the radius shrinks so an exploded slice
            // still ends at the edge: width 200 with explosion 25 gives radius 80 and offset 20,
            // which add up to 100.
            if (chart.__n8b3ded6986c981496ff2e029() != aha.ᜬ)
            {
                radius = bounds.Width / 2d / (1d + explosion);
            }
            else
            {
                radius = bounds.Width / 2d;
            }
            double offset = radius * explosion;
            double labelX = 0d;
            double labelY = 0d;
            double distance;
            switch (label.__n01485efd6a05ab365aec7ee8())
            {
                // Centred kind: the anchor is at half the radius, and the shifts put the label's
                // centre on it.
                case sprᵰ.ᜁ:
                    distance = offset + radius * 0.5;
                    labelX = distance * Math.Cos(midRadians);
                    labelY = distance * Math.Sin(midRadians);
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    break;
                // 0.96 of the radius is just inside the rim and 1.04 is just outside. ᜀ and ᜁ then
                // shift the corner so the label lies inward or outward of that point.
                case sprᵰ.ᜃ:
                    distance = offset + radius * 0.96;
                    labelX = distance * Math.Cos(midRadians);
                    labelY = distance * Math.Sin(midRadians);
                    ᜀ(ref labelX, ref labelY, midAngle, labelSize);
                    break;
                case sprᵰ.ᜄ:
                case sprᵰ.ᜉ:
                    distance = offset + radius * 1.04;
                    labelX = distance * Math.Cos(midRadians);
                    labelY = distance * Math.Sin(midRadians);
                    ᜁ(ref labelX, ref labelY, midAngle, labelSize);
                    break;
                case sprᵰ.ᜂ:
                // The inside spot is tried first. If the fit check fails, the alternative point is
                // used as a centre-relative, y-up offset like the others. An empty PointF, (0,0),
                // means none was found, and the label moves outside.
                default:
                    distance = offset + radius * 0.96;
                    labelX = distance * Math.Cos(midRadians);
                    labelY = distance * Math.Sin(midRadians);
                    ᜀ(ref labelX, ref labelY, midAngle, labelSize);
                    RectangleF candidate = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                    bool fits = ᜀ(renderer, (float)rotation, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, candidate, label);
                    if (!fits)
                    {
                        PointF alternative = ᜀ(renderer, (float)rotation, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, labelSize, label);
                        if (!alternative.IsEmpty)
                        {
                            labelX = alternative.X;
                            labelY = alternative.Y;
                        }
                        else
                        {
                            distance = offset + radius * 1.04;
                            labelX = distance * Math.Cos(midRadians);
                            labelY = distance * Math.Sin(midRadians);
                            ᜁ(ref labelX, ref labelY, midAngle, labelSize);
                        }
                    }
                    break;
            }
            // Converts to screen coordinates by flipping y, so the value built so far is the
            // label's top edge measured upward.
            labelX = centerX + labelX;
            labelY = centerY - labelY;
            // For ᜉ labels the rounded rectangle goes to vaa().fic and fis() is called. The
            // position is then read back from fib, while the measured size is kept.
            if (label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ)
            {
                label.vaa().fic = new Rectangle(sprឈ.ᜅ(labelX), sprឈ.ᜅ(labelY), sprឈ.ᜅ(labelSize.Width), sprឈ.ᜅ(labelSize.Height));
                label.vaa().fis();
                labelX = label.vaa().fib.X;
                labelY = label.vaa().fib.Y;
            }
            RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            // The next slice begins where this one ended.
            rotation += sweepAngle;
            startAngle -= sweepAngle;
            label.uzs = labelBounds;
            label.uzt = labelBounds;
        }
    }

    /// <summary>
    /// Outside shift: the label grows away from the pie. Left-side angles move x by the full width,
    /// and x blends over 45-degree bands at the top and bottom, so at -90 it moves by half,
    /// centring the label. In the upper half y rises by the full height, which puts the label above
    /// the point, and at 0 or -180 it rises by half. An angle that matches no range is left
    /// unshifted.
    /// </summary>
    private static void ᜁ(ref double x, ref double y, double angle, SizeF size)
    {
        if (angle <= -67.5 && angle >= -112.5)
        {
            x -= (-67.5 - angle) * size.Width / 45d;
        }
        else if (angle <= -112.5 && angle >= -247.5)
        {
            x -= size.Width;
        }
        else if (angle <= -247.5 && angle >= -292.5)
        {
            x -= (angle - -292.5) * size.Width / 45d;
        }
        else if (angle >= 67.5 && angle <= 90d)
        {
            x -= (angle - 67.5) * size.Width / 45d;
        }

        // Ranges are checked in order, so a boundary such as -315 takes the earlier branch; both
        // branches give the full height there.
        if (angle <= -135d && angle >= -225d)
        {
            y += (-135d - angle) * size.Height / 90d;
        }
        else if (angle <= -225d && angle >= -315d)
        {
            y += size.Height;
        }
        else if (angle <= 90d && angle >= 45d)
        {
            y += size.Height;
        }
        else if (angle < -315d && angle >= -360d)
        {
            y += (angle - -405d) * size.Height / 90d;
        }
        else if (angle <= 45d && angle >= -45d)
        {
            y += (angle - -45d) * size.Height / 90d;
        }
    }

    /// <summary>
    /// Inside shift, the mirror of the outside one, so the label extends toward the centre.
    /// Right-side angles move x by the full width and left-side ones not at all, with a blend at
    /// the top and bottom (half at -90). In the lower half y rises by the full height, in the upper
    /// half the label hangs below, and at 0 and -180 it rises by half.
    /// </summary>
    private static void ᜀ(ref double x, ref double y, double angle, SizeF size)
    {
        if (angle >= -112.5 && angle <= -67.5)
        {
            x -= (angle - -112.5) * size.Width / 45d;
        }
        else if (angle >= -292.5 && angle <= -247.5)
        {
            x -= (-247.5 - angle) * size.Width / 45d;
        }
        else if (angle > 67.5 && angle <= 90d)
        {
            x -= (112.5 - angle) * size.Width / 45d;
        }
        else if (angle >= -67.5 && angle <= 67.5)
        {
            x -= size.Width;
        }
        else if (angle <= -292.5)
        {
            x -= size.Width;
        }

        if (angle <= 22.5 && angle >= -22.5)
        {
            y += (22.5 - angle) * size.Height / 45d;
        }
        else if (angle <= -337.5)
        {
            y += (-337.5 - angle) * size.Height / 45d;
        }
        else if (angle >= -202.5 && angle <= -157.5)
        {
            y += (angle - -202.5) * size.Height / 45d;
        }
        else if (angle >= -157.5 && angle <= -22.5)
        {
            y += size.Height;
        }
    }
}
