/*
 * Lays out the children of a chart node by measuring each child against the space the node offers,
 * storing the resulting extents and offsets in each child's Metrics, and reconciling those values
 * with the node's style rules through ApplyRules. ArrangeShapes runs a measure-and-scale pass over
 * the children. The one-argument __n5feceb66ffc86f38d952786c fits each child, takes the union
 * bounds of all children, and positions them in three ordered steps: relative offsets, centered
 * positions, then anchor-scaled offsets. It then tries PlaceWithin against the target size, then
 * the available size, then the computed size. The two-argument overload scales or distributes
 * children by the ratio between a given size and the node's metrics. The methods share state
 * through each child's BoxModel and the ShapeProperty values written as current, result or target.
 */
using System;
using System.Collections.Generic;

internal class SmartArtLayoutEngine : ShapeBase
{
    /// <summary>
    /// For each child, measures it and stores astt/astr through gpa and goz. ContainerGeometry
    /// children without Width/Height results get the measured values as current values. When
    /// IsNearlyUnit accepts the smaller of the two available-to-measured ratios, result sizes are
    /// scaled into targets and the child is measured again. Rules are applied as results once
    /// before the loop and again after every child, so each later child sees values derived from
    /// earlier ones.
    /// </summary>
    public void ArrangeShapes(ChartNode2 node)
    {
        AvailableSize available = GetAvailableSize(node);
        // asResult true makes ApplyRules write through SetResult, and the null list means no child
        // is skipped.
        ApplyRules(node, true, null);
        foreach (ChartNode2 child in node.efw())
        {
            AvailableSize size = MeasureChild(child, available);
            child.Metrics.gpa(size.astt());
            child.Metrics.goz(size.astr());
            // Example: available astt 200 over measured 100 gives widthRatio 2; with heightRatio
            // 1.5, ratio is 1.5. A zero measured size yields infinity in double arithmetic rather
            // than an exception.
            double widthRatio = available.astt() / size.astt();
            double heightRatio = available.astr() / size.astr();
            double ratio = Math.Min(widthRatio, heightRatio);
            if (!child.HasResult(ShapeProperty.Width) && child.Visitor is ContainerGeometry)
            {
                child.SetCurrent(ShapeProperty.Width, size.astt());
            }
            if (!child.HasResult(ShapeProperty.Height) && child.Visitor is ContainerGeometry)
            {
                child.SetCurrent(ShapeProperty.Height, size.astr());
            }
            if (IsNearlyUnit(ratio))
            {
                // Unlocked visitors scale both dimensions by the common ratio, which keeps the
                // aspect. Otherwise only children of a parentless node are scaled, each dimension
                // by its own ratio and each gated separately by IsNearlyUnit.
                if (child.Visitor.IsUnlocked)
                {
                    if (child.HasResult(ShapeProperty.Width))
                    {
                        child.SetTarget(ShapeProperty.Width, child.GetResult(ShapeProperty.Width) * ratio);
                    }
                    if (child.HasResult(ShapeProperty.Height))
                    {
                        child.SetTarget(ShapeProperty.Height, child.GetResult(ShapeProperty.Height) * ratio);
                    }
                }
                else if (node.Parent == null)
                {
                    if (child.HasResult(ShapeProperty.Width) && IsNearlyUnit(widthRatio))
                    {
                        child.SetTarget(ShapeProperty.Width, child.GetResult(ShapeProperty.Width) * widthRatio);
                    }
                    if (child.HasResult(ShapeProperty.Height) && IsNearlyUnit(heightRatio))
                    {
                        child.SetTarget(ShapeProperty.Height, child.GetResult(ShapeProperty.Height) * heightRatio);
                    }
                }
                // Measuring again after the targets change keeps the stored gpa/goz values in step
                // with the scaled size.
                size = MeasureChild(child, available);
                child.Metrics.gpa(size.astt());
                child.Metrics.goz(size.astr());
            }
            ApplyRules(node, true, null);
        }
    }

    /// <summary>
    /// Applies the style rules once, writing through SetCurrent, and returns ApplyRules' settled
    /// flag.
    /// </summary>
    public override bool ApplyLayout(ChartNode2 node)
    {
        return ApplyRules(node, false, null);
    }

    /// <summary>
    /// Returns false as soon as one PlaceWithin attempt succeeds, after clearing pending state, and
    /// returns true when none succeeds. Before each child is fitted, rules are re-applied with the
    /// list of already placed children, so those children keep their values for properties accepted
    /// by GeometryHelper.bcam.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(ChartNode2 node)
    {
        AvailableSize available = GetAvailableSize(node);
        List<ChartNode2> placed = new List<ChartNode2>();
        foreach (ChartNode2 child in node.efw())
        {
            ApplyRules(node, false, placed);
            FitChild(child, available);
            placed.Add(child);
        }
        // Bounds are taken over all children, with none excluded, and the same aouh/aoui pair
        // feeds both gok/gpe and gpa/goz.
        BoundsRect bounds = GetChildBounds(node, null);
        node.Metrics.gok(bounds.aouh());
        node.Metrics.gpe(bounds.aoui());
        node.Metrics.gpa(bounds.aouh());
        node.Metrics.goz(bounds.aoui());
        // The order matters. Relative offsets are read from the measured OffsetX/OffsetY before
        // ApplyPositions overwrites positions. ApplyScaledOffsets then rebuilds anchored
        // children's positions from those relative offsets.
        ComputeRelativeOffsets(node);
        ApplyPositions(node);
        ApplyScaledOffsets(node);
        node.Metrics.gpa();
        ApplyAnchor(node, Fragment.augu(), Fragment.augv());
        AvailableSize target = new AvailableSize(node.GetTarget(ShapeProperty.Width), node.GetTarget(ShapeProperty.Height));
        // The first attempt uses the node's own target Width and Height.
        if (PlaceWithin(node, target))
        {
            node.ClearPending();
            return false;
        }
        // Under a NodeGeometry parent, the available size is tried next, and on success the
        // fragment's augt value is stored as AspectRatio.
        if (node.Parent != null && node.Parent.Visitor is NodeGeometry && PlaceWithin(node, available))
        {
            node.Metrics.gol(GeometryProperty.AspectRatio, Fragment.augt());
            node.ClearPending();
            return false;
        }
        // Under a LineGeometry parent, the computed Width/Height are tried. On success, the ratios
        // of computed size to gpc/gpf are kept as ScaleX/ScaleY, which ResolveRuleValue later
        // multiplies into Descendant rule values. Example: computed width 150 over gpc 100 gives
        // ScaleX 1.5, stored only if IsNearlyUnit(1.5) holds.
        if (node.Parent != null && node.Parent.Visitor is LineGeometry)
        {
            AvailableSize computed = new AvailableSize(node.ComputeValue(ShapeProperty.Width), node.ComputeValue(ShapeProperty.Height));
            if (PlaceWithin(node, computed))
            {
                double scaleX = computed.astt() / node.Metrics.gpc();
                double scaleY = computed.astr() / node.Metrics.gpf();
                if (IsNearlyUnit(scaleX))
                {
                    node.Metrics.gol(GeometryProperty.ScaleX, scaleX);
                }
                if (IsNearlyUnit(scaleY))
                {
                    node.Metrics.gol(GeometryProperty.ScaleY, scaleY);
                }
                node.ClearPending();
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// With a nonzero augt, every child's Width, Height, Left and Top are scaled by the smaller
    /// ratio, keeping proportions. Otherwise children are distributed by the width ratio when
    /// IsNearlyUnit accepts it, else by the height ratio, never both. Returns false, leaving
    /// children untouched, when the chosen ratio is rejected. Example: size 300×200 over gpc 200
    /// and gpf 100 gives ratios 1.5 and 2; with augt set, 1.5 is used.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(ChartNode2 node, AvailableSize size)
    {
        double widthRatio = size.astt() / node.Metrics.gpc();
        double heightRatio = size.astr() / node.Metrics.gpf();
        if (Fragment.augt() != 0.0)
        {
            double ratio = Math.Min(widthRatio, heightRatio);
            if (!IsNearlyUnit(ratio))
            {
                return false;
            }
            foreach (ChartNode2 child in node.efw())
            {
                child.Scale(ratio, new ShapeProperty[] { ShapeProperty.Width, ShapeProperty.Height, ShapeProperty.Left, ShapeProperty.Top });
            }
            return true;
        }
        if (IsNearlyUnit(widthRatio))
        {
            foreach (ChartNode2 child in node.efw())
            {
                child.Distribute(widthRatio, ShapeProperty.Width);
            }
            return true;
        }
        if (!IsNearlyUnit(heightRatio))
        {
            return false;
        }
        foreach (ChartNode2 child in node.efw())
        {
            child.Distribute(heightRatio, ShapeProperty.Height);
        }
        return true;
    }

    /// <summary>
    /// Measures one child and stores the measured values through got/gor. For visitors whose
    /// __n4e07408562bedb8b60ce05c1 is true, measured sizes become current Width/Height where no
    /// result exists, and a change is flagged when goo/goj differ from the measurement. Other
    /// visitors distribute each dimension by the ratio of measured size to a stored extent. Any
    /// change clears pending state and calls Tick.
    /// </summary>
    private void FitChild(ChartNode2 node, AvailableSize available)
    {
        AvailableSize size = MeasureChild(node, available);
        node.Metrics.got(size.astr());
        node.Metrics.gor(size.astt());
        bool changed = false;
        if (node.Visitor.__n4e07408562bedb8b60ce05c1())
        {
            if (!node.HasResult(ShapeProperty.Width))
            {
                node.SetCurrent(ShapeProperty.Width, size.astt());
            }
            if (!node.HasResult(ShapeProperty.Height))
            {
                node.SetCurrent(ShapeProperty.Height, size.astr());
            }
            if (node.Metrics.goo() != size.astr() || node.Metrics.goj() != size.astt())
            {
                changed = true;
            }
        }
        else
        {
            // The smaller of the two stored extents is the baseline for the ratio. Example:
            // min(120, 80) = 80, so a measured width of 100 gives widthRatio 1.25.
            double width = Math.Min(node.Metrics.gpc(), node.Metrics.goz());
            double height = Math.Min(node.Metrics.gpf(), node.Metrics.gpe());
            // A zero baseline gives ratio 1 instead of a division by zero.
            double widthRatio = (width == 0.0) ? 1.0 : (size.astt() / width);
            double heightRatio = (height == 0.0) ? 1.0 : (size.astr() / height);
            if (IsNearlyUnit(widthRatio))
            {
                node.Distribute(widthRatio, ShapeProperty.Width);
                changed = true;
            }
            if (IsNearlyUnit(heightRatio))
            {
                node.Distribute(heightRatio, ShapeProperty.Height);
                changed = true;
            }
        }
        if (changed)
        {
            node.ClearPending();
            node.Tick();
        }
    }

    /// <summary>
    /// For each style rule that has a source node, and each child the rule targets, computes
    /// expected as ResolveRuleValue times source.Measure(rule). It merges expected into a
    /// DoubleHolder from one SpacingCalculator that serves every rule of this call, then writes the
    /// holder's sey value back as a result or current value. Returns true at once when the node has
    /// no Style.
    /// </summary>
    private bool ApplyRules(ChartNode2 node, bool asResult, List<ChartNode2> placed)
    {
        bool settled = true;
        if (node.Style == null)
        {
            return settled;
        }
        SpacingCalculator calculator = new SpacingCalculator();
        LayoutRule[] rules = node.Style.tzi();
        for (int index = 0; index < rules.Length; index++)
        {
            LayoutRule rule = rules[index];
            ChartNode2 source = rule.alkc(node);
            if (source == null)
            {
                continue;
            }
            foreach (ChartNode2 child in rule.alkb(node))
            {
                // Children already fitted in the placement loop are not revisited for properties
                // accepted by GeometryHelper.bcam.
                if (placed != null && placed.Contains(child) && GeometryHelper.bcam(rule.aljq()))
                {
                    continue;
                }
                double factor = source.Measure(rule);
                double expected = ResolveRuleValue(source, child, rule) * factor;
                // A zero expected value contributes nothing, so neither the holder nor the child
                // is touched.
                if (expected == 0.0)
                {
                    continue;
                }
                double current = child.ComputeValue(rule.aljq());
                DoubleHolder value = calculator.sep(child, rule.aljq());
                // The expected value only enters the holder when IsRatioClose holds against the
                // child's current value. RouteKind chooses among sfa, sez and sey.
                if (IsRatioClose(current, expected))
                {
                    switch (rule.alka())
                    {
                        case RouteKind.None:
                            value.sfa(expected);
                            // When a rule targets its own source, the source's referenced property
                            // is lowered too if the new value is close to, but below, source value
                            // times factor. Dividing by factor converts it back to the source's
                            // scale. Example: factor 2, source 50, new value 90: 90 < 100, so the
                            // source becomes 45, provided IsRatioClose(90, 100) holds.
                            if (child == source)
                            {
                                DoubleHolder sourceValue = calculator.sep(source, rule.aljv());
                                if (IsRatioClose(value.sey(), sourceValue.sey() * factor) && value.sey() < sourceValue.sey() * factor)
                                {
                                    sourceValue.sfa(value.sey() / factor);
                                    if (asResult)
                                    {
                                        source.SetResult(rule.aljv(), sourceValue.sey());
                                    }
                                    else
                                    {
                                        source.SetCurrent(rule.aljv(), sourceValue.sey());
                                    }
                                }
                            }
                            break;
                        case RouteKind.Equal:
                            value.sez(expected);
                            break;
                        case RouteKind.GreaterOrEqual:
                            value.sey(expected);
                            break;
                        case RouteKind.LessOrEqual:
                            value.sfa(expected);
                            break;
                    }
                }
                // A holder value that is not close to the current value is dropped rather than
                // written.
                if (!IsRatioClose(current, value.sey()))
                {
                    continue;
                }
                // In result mode the settled flag is left unchanged.
                if (asResult)
                {
                    child.SetResult(rule.aljq(), value.sey());
                    continue;
                }
                child.SetCurrent(rule.aljq(), value.sey());
                if (child.Visitor.IsEnabledFor(rule.aljq()) || GeometryHelper.bcal(rule.aljq()))
                {
                    settled &= !(child.ComputeValue(rule.aljq()) == expected);
                }
            }
        }
        return settled;
    }

    /// <summary>
    /// For each child with an anchor, stores the child's offset relative to the anchor's offset.
    /// Example: child OffsetX 130 and anchor OffsetX 100 give RelativeX 30.
    /// </summary>
    private void ComputeRelativeOffsets(ChartNode2 node)
    {
        foreach (ChartNode2 child in node.efw())
        {
            BoxModel anchor = FindAnchorMetrics(child.Metrics);
            if (anchor != null)
            {
                double anchorX = anchor.gol(GeometryProperty.OffsetX);
                double anchorY = anchor.gol(GeometryProperty.OffsetY);
                BoxModel metrics = child.Metrics;
                double oldValue = metrics.gol(GeometryProperty.OffsetX);
                double oldValue2 = metrics.gol(GeometryProperty.OffsetY);
                metrics.gol(GeometryProperty.RelativeX, oldValue - anchorX);
                metrics.gol(GeometryProperty.RelativeY, oldValue2 - anchorY);
            }
        }
    }

    /// <summary>
    /// Places each unanchored child. It clamps gor/got to the parent's goj/goo, reads spacing and
    /// stage from the visitor's placement, and starts from the centered position. It stores that
    /// position and the anchor point from ComputeAnchor. Anchored children are left to
    /// ApplyScaledOffsets.
    /// </summary>
    private void ApplyPositions(ChartNode2 node)
    {
        foreach (ChartNode2 child in node.efw())
        {
            if (HasAnchor(child))
            {
                continue;
            }
            BoxModel metrics = child.Metrics;
            metrics.gor(Math.Min(metrics.gpb(), node.Metrics.goj()));
            metrics.got(Math.Min(metrics.gpe(), node.Metrics.goo()));
            LayoutSpacing spacing = child.Visitor.Placement.qer();
            Stage stage = child.Visitor.Placement.qep();
            // Under the ModerateEffect style, stage None becomes Anchored, so the horizontal
            // fallback to gog below never applies for that style.
            if (eic().tyt().__n7902699be42c8a8e46fbbb45() == Spire.Presentation.Diagrams.SmartArtStyleType.ModerateEffect && stage == Stage.None)
            {
                stage = Stage.Anchored;
            }

            LayoutSize position = GetCenteredPosition(child);
            double x = position.aqmw();
            double y = position.aqmx();
            // For unlocked visitors, an axis with no start/end results and no stage or spacing
            // falls back to the stored gog/goi coordinate instead of the centered one.
            if (child.Visitor.IsUnlocked)
            {
                if (stage == Stage.None && !child.HasResult(ShapeProperty.Left) && !child.HasResult(ShapeProperty.Right))
                {
                    x = metrics.gog();
                }
                if (spacing == LayoutSpacing.None && !child.HasResult(ShapeProperty.Top) && !child.HasResult(ShapeProperty.Bottom))
                {
                    y = metrics.goi();
                }
            }

            metrics.gol(new LayoutSize(x, y));
            LayoutSize anchor = ComputeAnchor(child, stage, spacing);
            metrics.gof(anchor.aqmw(), anchor.aqmx());
        }
    }

    /// <summary>
    /// Recomputes anchored children as the anchor's gok origin plus RelativeX/RelativeY times the
    /// scale from the anchor owner's egb. Example: origin (10, 20), relative (30, 5) and scale (2,
    /// 1) give (70, 25).
    /// </summary>
    private void ApplyScaledOffsets(ChartNode2 node)
    {
        foreach (ChartNode2 child in node.efw())
        {
            if (HasAnchor(child))
            {
                BoxModel metrics = child.Metrics;
                BoxModel anchor = FindAnchorMetrics(metrics);
                LayoutSize scale = anchor.goy().egb();
                double offsetX = metrics.gol(GeometryProperty.RelativeX) * scale.aqmw();
                double offsetY = metrics.gol(GeometryProperty.RelativeY) * scale.aqmx();
                LayoutSize origin = anchor.gok();
                metrics.gol(new LayoutSize(origin.aqmw() + offsetX, origin.aqmx() + offsetY));
            }
        }
    }

    /// <summary>
    /// A zero computed width or height falls back to the root node's value. With a nonzero augt,
    /// GeometryHelper.bcak derives the size from that value and both dimensions.
    /// </summary>
    private AvailableSize GetAvailableSize(ChartNode2 node)
    {
        double width = node.ComputeValue(ShapeProperty.Width);
        if (width == 0.0)
        {
            width = node.Root.ComputeValue(ShapeProperty.Width);
        }
        double height = node.ComputeValue(ShapeProperty.Height);
        if (height == 0.0)
        {
            height = node.Root.ComputeValue(ShapeProperty.Height);
        }
        if (Fragment.augt() != 0.0)
        {
            return GeometryHelper.bcak(Fragment.augt(), width, height);
        }
        return new AvailableSize(width, height);
    }

    /// <summary>
    /// Resolves the horizontal extent and then the vertical one with the same rules. As a side
    /// effect, each resolved position is written to OffsetX/OffsetY, which later steps read.
    /// </summary>
    private static AvailableSize MeasureChild(ChartNode2 node, AvailableSize available)
    {
        double offset;
        double num = ResolveExtent(node, available.astt(), ShapeProperty.Width, ShapeProperty.WidthOffset, ShapeProperty.Left, ShapeProperty.LeftOffset, ShapeProperty.Right, ShapeProperty.RightOffset, ShapeProperty.CenterX, ShapeProperty.CenterXOffset, out offset);
        node.Metrics.gol(GeometryProperty.OffsetX, offset);
        double height = ResolveExtent(node, available.astr(), ShapeProperty.Height, ShapeProperty.HeightOffset, ShapeProperty.Top, ShapeProperty.TopOffset, ShapeProperty.Bottom, ShapeProperty.BottomOffset, ShapeProperty.CenterY, ShapeProperty.CenterYOffset, out offset);
        node.Metrics.gol(GeometryProperty.OffsetY, offset);
        return new AvailableSize(num, height);
    }

    /// <summary>
    /// Resolves one axis from a size, a start edge, an end edge and a center, each with an offset.
    /// An edge counts only when its value is nonzero; the start also counts when only its offset is
    /// nonzero. An explicit size wins and picks the position from the start, else from the end,
    /// else from the center. Without a size, two present edges give the extent. Example: start 10
    /// and end 110 give extent 100 and position 10.
    /// </summary>
    private static double ResolveExtent(ChartNode2 node, double available, ShapeProperty size, ShapeProperty sizeOffset, ShapeProperty start, ShapeProperty startOffset, ShapeProperty end, ShapeProperty endOffset, ShapeProperty center, ShapeProperty centerOffset, out double position)
    {
        position = 0.0;
        double num = 0.0;
        bool hasStart = (node.HasResult(start) && node.ComputeValue(start) != 0.0) || node.ComputeValue(startOffset) != 0.0;
        bool hasEnd = node.HasResult(end) && node.ComputeValue(end) != 0.0;
        bool hasCenter = node.HasResult(center) && node.ComputeValue(center) != 0.0;
        if (node.HasResult(size))
        {
            // Example: Width 80 and Right 200 with no Left give position 200 − 80 = 120 in the end
            // branch.
            num = Math.Abs(node.ComputeValue(sizeOffset) + node.ComputeValue(size));
            if (hasStart)
            {
                position += (node.ComputeValue(startOffset) + node.ComputeValue(start));
            }
            else if (hasEnd)
            {
                position += (node.ComputeValue(endOffset) + node.ComputeValue(end) - num);
            }
            else if (hasCenter)
            {
                position += (node.ComputeValue(centerOffset) + node.ComputeValue(center) - num / 2.0);
            }
        }
        else if (hasStart)
        {
            if (hasEnd)
            {
                num = Math.Abs(node.ComputeValue(end) + node.ComputeValue(endOffset) - (node.ComputeValue(start) + node.ComputeValue(startOffset)));
            }
            else if (hasCenter)
            {
                num = Math.Abs((node.ComputeValue(center) + node.ComputeValue(centerOffset) - (node.ComputeValue(start) + node.ComputeValue(startOffset))) * 2.0);
            }
            else
            {
                num = Math.Abs(available - (node.ComputeValue(start) + node.ComputeValue(startOffset)) + node.ComputeValue(endOffset));
            }
            position = node.ComputeValue(startOffset) + node.ComputeValue(start);
        }
        else if (hasEnd)
        {
            if (hasCenter)
            {
                num = Math.Abs((node.ComputeValue(center) + node.ComputeValue(centerOffset) - (node.ComputeValue(end) + node.ComputeValue(endOffset))) * 2.0);
                position = Math.Abs((node.ComputeValue(center) + node.ComputeValue(centerOffset)) * 2.0 - (node.ComputeValue(end) + node.ComputeValue(endOffset)));
            }
            else
            {
                num = Math.Abs(node.ComputeValue(end) + node.ComputeValue(endOffset));
            }
        }
        else if (hasCenter)
        {
            num = 0.0;
            position = node.ComputeValue(center);
        }
        else
        {
            // With nothing set, the whole available extent is used and stored as the size result,
            // so later calls take the explicit-size branch.
            num = available;
            node.SetResult(size, num);
        }
        return num;
    }

    /// <summary>
    /// Returns default bounds when there are no children or every child is excluded. Left/top are
    /// the smallest offsets, and each extent is the largest offset minus left plus the child's
    /// smaller stored size. Example: children at x 0 width 50 and x 40 width 30 give left 0 and
    /// width max(50, 70) = 70.
    /// </summary>
    private static BoundsRect GetChildBounds(ChartNode2 node, ChartNode2 excluded)
    {
        if (node.efw().Count == 0)
        {
            return default(BoundsRect);
        }
        double left = double.MaxValue;
        double top = double.MaxValue;
        foreach (ChartNode2 child in node.efw())
        {
            if (child != excluded)
            {
                left = Math.Min(left, child.Metrics.gol(GeometryProperty.OffsetX));
                top = Math.Min(top, child.Metrics.gol(GeometryProperty.OffsetY));
            }
        }
        double width = 0.0;
        double height = 0.0;
        if (left == double.MaxValue)
        {
            return default(BoundsRect);
        }
        if (top == double.MaxValue)
        {
            return default(BoundsRect);
        }
        foreach (ChartNode2 child in node.efw())
        {
            if (child != excluded)
            {
                BoxModel metrics = child.Metrics;
                double childWidth = Math.Min(metrics.gpc(), metrics.goj());
                double childHeight = Math.Min(metrics.gpf(), metrics.goo());
                width = Math.Max(width, metrics.gol(GeometryProperty.OffsetX) - left + childWidth);
                height = Math.Max(height, metrics.gol(GeometryProperty.OffsetY) - top + childHeight);
            }
        }
        return new BoundsRect(left, top, left + width, top + height);
    }

    /// <summary>
    /// Non-Descendant rules take the source's computed value directly. Descendant rules on Top/Left
    /// under a NodeGeometry parent may use the stored reference width or height, chosen by
    /// comparing the source's bounds with and without the child. Under a LineGeometry parent, the
    /// value is multiplied by a stored nonzero scale. Any other case uses the source's current
    /// value.
    /// </summary>
    private double ResolveRuleValue(ChartNode2 source, ChartNode2 child, LayoutRule rule)
    {
        if (rule.alju() != Level2.Descendant)
        {
            return source.ComputeValue(rule.aljv());
        }
        ChartNode2 parent = source.Parent;
        ShapeProperty property = rule.aljq();
        if (GeometryHelper.bcam(rule.aljv()) && (property == ShapeProperty.Top || property == ShapeProperty.Left) && parent != null && parent.Visitor is NodeGeometry)
        {
            GeometryProperty reference = (rule.aljv() == ShapeProperty.Width) ? GeometryProperty.ReferenceWidth : GeometryProperty.ReferenceHeight;
            double value = source.Metrics.gol(reference);
            BoundsRect childBounds = GetChildBounds(source, child);
            BoundsRect allBounds = GetChildBounds(source, null);
            bool isLeading;
            if (property == ShapeProperty.Left)
            {
                isLeading = childBounds.aouh() < allBounds.aouh();
            }
            else
            {
                isLeading = childBounds.aoui() < allBounds.aoui();
            }
            if (value != 0.0 && isLeading)
            {
                return value;
            }
            return source.GetCurrent(rule.aljv());
        }
        if (GeometryHelper.bcam(rule.aljv()) && parent != null && parent.Visitor is LineGeometry)
        {
            GeometryProperty scaleProperty = (rule.aljv() == ShapeProperty.Width) ? GeometryProperty.ScaleX : GeometryProperty.ScaleY;
            double scale = source.Metrics.gol(scaleProperty);
            if (scale != 0.0)
            {
                return source.ComputeValue(rule.aljv()) * scale;
            }
        }
        return source.GetCurrent(rule.aljv());
    }

    /// <summary>
    /// Visitors whose __n4e07408562bedb8b60ce05c1 is true are centered by half the size difference
    /// on each axis. Unlocked visitors only shift by a negative half difference. Example: gpc 80
    /// and goz 100 give min(0, −10) = −10.
    /// </summary>
    private static LayoutSize GetCenteredPosition(ChartNode2 node)
    {
        BoxModel metrics = node.Metrics;
        double offsetX = 0.0;
        double offsetY = 0.0;
        if (node.Visitor.__n4e07408562bedb8b60ce05c1())
        {
            offsetX = (metrics.goj() - metrics.goz()) / 2.0;
            offsetY = (metrics.goo() - metrics.gpd()) / 2.0;
        }
        else if (node.Visitor.IsUnlocked)
        {
            offsetX = Math.Min(0.0, (metrics.gpc() - metrics.goz()) / 2.0);
            offsetY = Math.Min(0.0, (metrics.gpf() - metrics.gpd()) / 2.0);
        }
        return new LayoutSize(offsetX + metrics.gol(GeometryProperty.OffsetX), offsetY + metrics.gol(GeometryProperty.OffsetY));
    }

    /// <summary>
    /// Starts from the gpo metrics and climbs parents while both the current anchor's owner and the
    /// ancestor report __n4e07408562bedb8b60ce05c1. Returns null when there is no gpo.
    /// </summary>
    private BoxModel FindAnchorMetrics(BoxModel metrics)
    {
        BoxModel anchor = metrics.gpo();
        if (anchor == null)
        {
            return null;
        }
        ChartNode2 ancestor = anchor.goy().Parent;
        while (anchor.goy().Visitor.__n4e07408562bedb8b60ce05c1() && ancestor != null && ancestor.Visitor.__n4e07408562bedb8b60ce05c1())
        {
            anchor = ancestor.Metrics;
            ancestor = ancestor.Parent;
        }
        return anchor;
    }

    /// <summary>
    /// Requires gow to be true as well as a non-null gpo.
    /// </summary>
    private static bool HasAnchor(ChartNode2 node)
    {
        return node.Metrics.gow() && node.Metrics.gpo() != null;
    }

    /// <summary>
    /// Casts Placement to ChartFragment, so a Placement of another type throws InvalidCastException
    /// on access.
    /// </summary>
    private ChartFragment Fragment
    {
        get
        {
            return (ChartFragment)Placement;
        }
    }
}
