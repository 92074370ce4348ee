/// <summary>
/// Fits a node's child shapes into the extent available to it, working out each child's size and
/// offset per axis from its size, edge and center properties. Each child is measured, which also
/// stores OffsetX/OffsetY on its item, then its sizes are rewritten through ApplyConstraints and
/// multiplied by scale factors that are applied only when LayoutBase.ein accepts them. After
/// fitting, the one-argument override takes the children's combined bounds as the node's extent. It
/// then stores anchored children's offsets relative to their anchors, positions the unanchored
/// children, and places the anchored ones again from their anchors' new origins. It returns false,
/// after node.ehv(), when ein matches the node against its occupied, available or requested extent,
/// and true otherwise.
/// </summary>
internal class ShapeAutoFitter : LayoutBase
{
    public void ScaleToFit(LayoutNode node)
    {
        // The node's own Width and Height are used, with a fallback to the ehg() node's values for
        // any that are zero.
        Extent available = GetAvailableExtent(node);
        // With apply set to true, constraint results are written through eht rather than ehv,
        // before any child is measured.
        ApplyConstraints(node, true, null);
        foreach (LayoutNode child in node.ega())
        {
            // Measure also writes OffsetX and OffsetY onto the child's item. It stores the
            // available length as the size on any axis that has no position properties.
            Extent size = Measure(child, available);
            child.ehf().gpd(size.asty());
            child.ehf().gpc(size.astw());
            // For example, 200 available over a measured 400 gives 0.5.
            double scaleX = available.asty() / size.asty();
            double scaleY = available.astw() / size.astw();
            // The smaller ratio lets both axes fit: ratios of 0.5 and 0.8 give 0.5.
            double scale = System.Math.Min(scaleX, scaleY);

            // The measured width is recorded only when Width is unset and the child's algorithm is
            // a LayoutPass.
            if (!child.ehu(ShapeProperty.Width) && child.ehi() is LayoutPass)
            {
                child.ehv(ShapeProperty.Width, size.asty());
            }
            if (!child.ehu(ShapeProperty.Height) && child.ehi() is LayoutPass)
            {
                child.ehv(ShapeProperty.Height, size.astw());
            }

            // The scaling branch runs only when ein accepts the uniform scale, even if one
            // per-axis ratio alone would pass.
            if (LayoutBase.ein(scale))
            {
                // Under this predicate both sizes get the same factor, so proportions hold.
                // Otherwise per-axis factors are used, and only for a node with no ehb() parent.
                if (child.ehi().__ne7f6c011776e8db7cd330b54())
                {
                    if (child.ehu(ShapeProperty.Width))
                    {
                        child.ehh(ShapeProperty.Width, child.ehr(ShapeProperty.Width) * scale);
                    }
                    if (child.ehu(ShapeProperty.Height))
                    {
                        child.ehh(ShapeProperty.Height, child.ehr(ShapeProperty.Height) * scale);
                    }
                }
                else if (node.ehb() == null)
                {
                    if (child.ehu(ShapeProperty.Width) && LayoutBase.ein(scaleX))
                    {
                        child.ehh(ShapeProperty.Width, child.ehr(ShapeProperty.Width) * scaleX);
                    }
                    if (child.ehu(ShapeProperty.Height) && LayoutBase.ein(scaleY))
                    {
                        child.ehh(ShapeProperty.Height, child.ehr(ShapeProperty.Height) * scaleY);
                    }
                }

                // The child is measured again after resizing, so its item's gpd/gpc values reflect
                // the scaled size and not the first measurement.
                size = Measure(child, available);
                child.ehf().gpd(size.asty());
                child.ehf().gpc(size.astw());
            }

            // Constraints run again after each child, because its new size can be the source value
            // for a sibling's constraint.
            ApplyConstraints(node, true, null);
        }
    }

    /// <summary>
    /// Constraints run with apply false, so values go through ehv, and the combined result of the
    /// written-value checks is returned.
    /// </summary>
    public override bool ShouldFit(LayoutNode node)
    {
        return ApplyConstraints(node, false, null);
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutNode node)
    {
        Extent available = GetAvailableExtent(node);
        // Children already fitted are collected here, and ApplyConstraints skips them as targets
        // when GeometryHelper.bcar holds for the constrained property.
        System.Collections.Generic.List<LayoutNode> placed = new System.Collections.Generic.List<LayoutNode>();
        foreach (LayoutNode child in node.ega())
        {
            // Constraints run before each child is fitted, so the child sees sizes produced by the
            // children placed before it.
            ApplyConstraints(node, false, placed);
            FitChild(child, available);
            placed.Add(child);
        }

        // Passing null excludes no child, so the bounds cover all children.
        Bounds2 bounds = ComputeChildBounds(node, null);
        node.ehf().gon(bounds.aoum());
        node.ehf().gph(bounds.aoun());
        node.ehf().gpd(bounds.aoum());
        node.ehf().gpc(bounds.aoun());
        // The order matters: relative offsets are taken from the measured offsets before
        // PositionChildren moves anything, then anchored children are rebuilt from their anchors'
        // new origins.
        StoreRelativeOffsets(node);
        PositionChildren(node);
        ApplyRelativeOffsets(node);
        node.ehf().gpd();
        LayoutBase.ein(node, Context.augz(), Context.auha());
        // The occupied extent comes from ehs of Width and Height, which are read after
        // positioning.
        Extent occupied = new Extent(node.ehs(ShapeProperty.Width), node.ehs(ShapeProperty.Height));
        if (ein(node, occupied))
        {
            node.ehv();
            return false;
        }

        // Under a TreeLayout parent, a match against the available extent records Context.augy()
        // on the item as AspectRatio.
        if (node.ehb() != null && node.ehb().ehi() is TreeLayout && ein(node, available))
        {
            node.ehf().goo(FormatProperty.AspectRatio, Context.augy());
            node.ehv();
            return false;
        }

        // Under a TreeLayoutPass parent, the per-axis ratios are stored as ScaleX/ScaleY, which
        // ResolveConstraintValue later multiplies into relative constraint values.
        if (node.ehb() != null && node.ehb().ehi() is TreeLayoutPass)
        {
            Extent requested = new Extent(node.eht(ShapeProperty.Width), node.eht(ShapeProperty.Height));
            if (ein(node, requested))
            {
                // For example, a requested width of 300 over a gpf() of 600 stores ScaleX 0.5.
                double scaleX = requested.asty() / node.ehf().gpf();
                double scaleY = requested.astw() / node.ehf().gpi();
                if (LayoutBase.ein(scaleX))
                {
                    node.ehf().goo(FormatProperty.ScaleX, scaleX);
                }
                if (LayoutBase.ein(scaleY))
                {
                    node.ehf().goo(FormatProperty.ScaleY, scaleY);
                }
                node.ehv();
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Scales the children toward a given extent. With a nonzero Context.augy(), one uniform factor
    /// scales Width, Height, Left and Top, so positions shrink together with sizes. Otherwise the X
    /// ratio is tried before the Y ratio, and only the first one ein accepts is applied, so at most
    /// one axis changes per call. Returns false when no factor is accepted.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(LayoutNode node, Extent extent)
    {
        double scaleX = extent.asty() / node.ehf().gpf();
        double scaleY = extent.astw() / node.ehf().gpi();

        if (Context.augy() != 0.0)
        {
            // For example, an extent of 100x50 over an item of 200x200 gives ratios of 0.5 and
            // 0.25, so 0.25 is used.
            double scale = System.Math.Min(scaleX, scaleY);
            if (!LayoutBase.ein(scale))
            {
                return false;
            }
            foreach (LayoutNode child in node.ega())
            {
                child.ehb(scale, new ShapeProperty[] { ShapeProperty.Width, ShapeProperty.Height, ShapeProperty.Left, ShapeProperty.Top });
            }
            return true;
        }

        if (LayoutBase.ein(scaleX))
        {
            foreach (LayoutNode child in node.ega())
            {
                child.ehb(scaleX, ShapeProperty.Width);
            }
            return true;
        }

        if (LayoutBase.ein(scaleY))
        {
            foreach (LayoutNode child in node.ega())
            {
                child.ehb(scaleY, ShapeProperty.Height);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Measures one child and either records its size, when the unset-size predicate path applies,
    /// or rescales its Width/Height toward the measured size. The child is marked through ehv() and
    /// ehq() only if something changed.
    /// </summary>
    private void FitChild(LayoutNode child, Extent available)
    {
        Extent size = Measure(child, available);
        // The measured height goes into gow and the measured width into gou.
        child.ehf().gow(size.astw());
        child.ehf().gou(size.asty());
        bool changed = false;

        if (child.ehi().__n4e07408562bedb8b60ce05c1())
        {
            if (!child.ehu(ShapeProperty.Width))
            {
                child.ehv(ShapeProperty.Width, size.asty());
            }
            if (!child.ehu(ShapeProperty.Height))
            {
                child.ehv(ShapeProperty.Height, size.astw());
            }
            // The child counts as changed when its item's gor()/gom() differ from the measured
            // height/width.
            if (child.ehf().gor() != size.astw() || child.ehf().gom() != size.asty())
            {
                changed = true;
            }
        }
        else
        {
            // The current size is the smaller of gpf and gpc. For example, measured 150 over
            // min(200, 300) gives a scale of 0.75.
            double width = System.Math.Min(child.ehf().gpf(), child.ehf().gpc());
            double height = System.Math.Min(child.ehf().gpi(), child.ehf().gph());
            // A zero current size yields 1.0 instead of dividing by zero.
            double scaleX = width != 0.0 ? size.asty() / width : 1.0;
            double scaleY = height != 0.0 ? size.astw() / height : 1.0;

            if (LayoutBase.ein(scaleX))
            {
                child.ehb(scaleX, ShapeProperty.Width);
                changed = true;
            }
            if (LayoutBase.ein(scaleY))
            {
                child.ehb(scaleY, ShapeProperty.Height);
                changed = true;
            }
        }

        if (changed)
        {
            child.ehv();
            child.ehq();
        }
    }

    /// <summary>
    /// Resolves every constraint of the node's ehj() set onto its targets. With apply true, values
    /// are written through eht. With apply false, they are written through ehv, and result is ANDed
    /// with whether each checked property's new value differs from the constraint value. Returns
    /// true when the node has no constraint set.
    /// </summary>
    private bool ApplyConstraints(LayoutNode node, bool apply, System.Collections.Generic.List<LayoutNode> placed)
    {
        bool result = true;
        if (node.ehj() == null)
        {
            return result;
        }

        // The ranges are new on each call and keyed by target and property, so several constraints
        // on one property combine: AtMost and AtLeast adjust the bounds, while Equal and Fixed
        // overwrite the maximum.
        ValueRangeCollection ranges = new ValueRangeCollection();
        ConstraintSpec[] constraints = node.ehj().tzo();
        for (int index = 0; index < constraints.Length; index++)
        {
            ConstraintSpec constraint = constraints[index];
            LayoutNode source = constraint.alki(node);
            if (source == null)
            {
                continue;
            }

            System.Collections.Generic.List<LayoutNode> targets = constraint.alkh(node);
            foreach (LayoutNode target in targets)
            {
                if (placed != null && placed.Contains(target) && GeometryHelper.bcar(constraint.aljw()))
                {
                    continue;
                }

                // For example, a source width of 400 and a factor of 0.5 give a value of 200.
                double factor = source.ehb(constraint);
                double value = ResolveConstraintValue(source, target, constraint) * factor;
                // A value of zero is skipped, so a constraint that resolves to nothing never
                // writes a zero size.
                if (value == 0.0)
                {
                    continue;
                }

                double current = target.eht(constraint.aljw());
                ValueRange range = ranges.GetOrAdd(target, constraint.aljw());
                // The range changes only when ein accepts the pair of current and new value.
                // Otherwise it keeps earlier bounds or its defaults.
                if (LayoutBase.ein(current, value))
                {
                    switch (constraint.alkg())
                    {
                        case AlignmentMode.Equal:
                            range.SetMaximum(value);
                            // When a node constrains itself, the source's own range is lowered so
                            // that source times factor does not exceed the target. For example,
                            // with factor 2, a target maximum of 100 and a source maximum of 80,
                            // 100 is less than 160, so the source maximum becomes 50.
                            if (ReferenceEquals(target, source))
                            {
                                ValueRange sourceRange = ranges.GetOrAdd(source, constraint.alkb());
                                if (LayoutBase.ein(range.Maximum(), sourceRange.Maximum() * factor) &&
                                    range.Maximum() < sourceRange.Maximum() * factor)
                                {
                                    sourceRange.SetMaximum(range.Maximum() / factor);
                                    if (apply)
                                    {
                                        source.eht(constraint.alkb(), sourceRange.Maximum());
                                    }
                                    else
                                    {
                                        source.ehv(constraint.alkb(), sourceRange.Maximum());
                                    }
                                }
                            }
                            break;
                        case AlignmentMode.AtMost:
                            range.AdjustMaximum(value);
                            break;
                        case AlignmentMode.AtLeast:
                            range.AdjustMinimum(value);
                            break;
                        case AlignmentMode.Fixed:
                            range.SetMaximum(value);
                            break;
                    }
                }

                // Nothing is written unless ein accepts the current value against the range
                // maximum.
                if (!LayoutBase.ein(current, range.Maximum()))
                {
                    continue;
                }

                if (apply)
                {
                    target.eht(constraint.aljw(), range.Maximum());
                }
                else
                {
                    target.ehv(constraint.aljw(), range.Maximum());
                    if (target.ehi().ein(constraint.aljw()) || GeometryHelper.bcaq(constraint.aljw()))
                    {
                        result &= target.eht(constraint.aljw()) != value;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Each anchored child gets RelativeX/RelativeY equal to its offset minus its anchor's offset.
    /// For example, child 120 and anchor 100 give 20.
    /// </summary>
    private void StoreRelativeOffsets(LayoutNode node)
    {
        foreach (LayoutNode child in node.ega())
        {
            LayoutItem2 anchor = FindAnchorItem(child.ehf());
            if (anchor == null)
            {
                continue;
            }

            double anchorX = anchor.goo(FormatProperty.OffsetX);
            double anchorY = anchor.goo(FormatProperty.OffsetY);
            LayoutItem2 item = child.ehf();
            double itemX = item.goo(FormatProperty.OffsetX);
            double itemY = item.goo(FormatProperty.OffsetY);
            item.goo(FormatProperty.RelativeX, itemX - anchorX);
            item.goo(FormatProperty.RelativeY, itemY - anchorY);
        }
    }

    /// <summary>
    /// Only unanchored children are placed here. Anchored ones are skipped and are placed later by
    /// ApplyRelativeOffsets.
    /// </summary>
    private void PositionChildren(LayoutNode node)
    {
        foreach (LayoutNode child in node.ega())
        {
            if (HasAnchor(child))
            {
                continue;
            }

            LayoutItem2 item = child.ehf();
            // The child's item values are clamped to the parent item's gom()/gor(), so they never
            // exceed the parent.
            item.gou(System.Math.Min(item.gpe(), node.ehf().gom()));
            item.gow(System.Math.Min(item.gph(), node.ehf().gor()));
            ArrangeMode arrange = child.ehi().eio().qeu();
            AnchorMode anchor = child.ehi().eio().qes();

            // Under the ModerateEffect style, the Default anchor is treated as Center.
            if (eig().tyz().__n7902699be42c8a8e46fbbb45() == Spire.Presentation.Diagrams.SmartArtStyleType.ModerateEffect &&
                anchor == AnchorMode.Default)
            {
                anchor = AnchorMode.Center;
            }

            // Positioning starts from the centered offset. Under the __ne7 predicate, an axis with
            // a Default mode and no edge properties keeps the item's own goj()/gol() coordinate
            // instead.
            Vector2 offset = GetCenteredOffset(child);
            double x = offset.aqnb();
            double y = offset.aqnc();

            if (child.ehi().__ne7f6c011776e8db7cd330b54())
            {
                if (anchor == AnchorMode.Default && !child.ehu(ShapeProperty.Left) && !child.ehu(ShapeProperty.Right))
                {
                    x = item.goj();
                }
                if (arrange == ArrangeMode.Default && !child.ehu(ShapeProperty.Top) && !child.ehu(ShapeProperty.Bottom))
                {
                    y = item.gol();
                }
            }

            item.goo(new Vector2(x, y));
            // LayoutBase.eiu computes the final position from the anchor and arrange modes after
            // the offset has been stored.
            Vector2 position = LayoutBase.eiu(child, anchor, arrange);
            item.goi(position.aqnb(), position.aqnc());
        }
    }

    /// <summary>
    /// Each anchored child is placed at its anchor's origin plus its stored relative offset,
    /// multiplied by the anchor node's egf() vector. For example, origin 300, relative 20 and scale
    /// 1.5 give 330.
    /// </summary>
    private void ApplyRelativeOffsets(LayoutNode node)
    {
        foreach (LayoutNode child in node.ega())
        {
            if (!HasAnchor(child))
            {
                continue;
            }

            LayoutItem2 item = child.ehf();
            LayoutItem2 anchor = FindAnchorItem(item);
            Vector2 scale = anchor.gpb().egf();
            double offsetX = item.goo(FormatProperty.RelativeX) * scale.aqnb();
            double offsetY = item.goo(FormatProperty.RelativeY) * scale.aqnc();
            Vector2 origin = anchor.gon();
            item.goo(new Vector2(origin.aqnb() + offsetX, origin.aqnc() + offsetY));
        }
    }

    /// <summary>
    /// A zero Width or Height falls back to the ehg() node's value. With a nonzero Context.augy(),
    /// GeometryHelper.bcap derives the extent from augy and both dimensions.
    /// </summary>
    private Extent GetAvailableExtent(LayoutNode node)
    {
        double width = node.eht(ShapeProperty.Width);
        if (width == 0.0)
        {
            width = node.ehg().eht(ShapeProperty.Width);
        }

        double height = node.eht(ShapeProperty.Height);
        if (height == 0.0)
        {
            height = node.ehg().eht(ShapeProperty.Height);
        }

        if (Context.augy() == 0.0)
        {
            return new Extent(width, height);
        }
        return GeometryHelper.bcap(Context.augy(), width, height);
    }

    /// <summary>
    /// Both axes share the offset out variable, so OffsetX must be stored before the height call
    /// overwrites it.
    /// </summary>
    private static Extent Measure(LayoutNode node, Extent available)
    {
        double offset;
        double width = ComputeAxis(node, available.asty(), ShapeProperty.Width, ShapeProperty.WidthOffset,
            ShapeProperty.Left, ShapeProperty.LeftOffset, ShapeProperty.Right, ShapeProperty.RightOffset,
            ShapeProperty.CenterX, ShapeProperty.CenterXOffset, out offset);
        node.ehf().goo(FormatProperty.OffsetX, offset);
        double height = ComputeAxis(node, available.astw(), ShapeProperty.Height, ShapeProperty.HeightOffset,
            ShapeProperty.Top, ShapeProperty.TopOffset, ShapeProperty.Bottom, ShapeProperty.BottomOffset,
            ShapeProperty.CenterY, ShapeProperty.CenterYOffset, out offset);
        node.ehf().goo(FormatProperty.OffsetY, offset);
        return new Extent(width, height);
    }

    /// <summary>
    /// Cases are tried in order: explicit size, start edge, end edge, center, then nothing set. An
    /// edge or center whose value is zero counts as unset, although a nonzero start offset alone
    /// counts as a start.
    /// </summary>
    private static double ComputeAxis(LayoutNode node, double available, ShapeProperty size, ShapeProperty sizeOffset,
        ShapeProperty start, ShapeProperty startOffset, ShapeProperty end, ShapeProperty endOffset,
        ShapeProperty center, ShapeProperty centerOffset, out double offset)
    {
        offset = 0.0;
        double length = 0.0;

        if (node.ehu(size))
        {
            // The length is |size + sizeOffset|, and the offset comes from the start, else end
            // minus length, else center minus half the length. For example, size 100 with center
            // 300 gives offset 250.
            length = System.Math.Abs(node.eht(sizeOffset) + node.eht(size));
            if ((node.ehu(start) && node.eht(start) != 0.0) || node.eht(startOffset) != 0.0)
            {
                offset += node.eht(startOffset) + node.eht(start);
            }
            else if (node.ehu(end) && node.eht(end) != 0.0)
            {
                offset += node.eht(endOffset) + node.eht(end) - length;
            }
            else if (node.ehu(center) && node.eht(center) != 0.0)
            {
                offset += node.eht(centerOffset) + node.eht(center) - length / 2.0;
            }
            return length;
        }

        if ((node.ehu(start) && node.eht(start) != 0.0) || node.eht(startOffset) != 0.0)
        {
            if (node.ehu(end) && node.eht(end) != 0.0)
            {
                // For example, start 50 and end 250 give a length of 200.
                length = System.Math.Abs(node.eht(end) + node.eht(endOffset) - (node.eht(start) + node.eht(startOffset)));
            }
            else if (node.ehu(center) && node.eht(center) != 0.0)
            {
                // The length is twice the start-to-center distance: start 50 and center 150 give
                // 200.
                length = System.Math.Abs((node.eht(center) + node.eht(centerOffset) - (node.eht(start) + node.eht(startOffset))) * 2.0);
            }
            else
            {
                // Only a start is set, so the length runs to the available extent: 500 available
                // and start 100 give 400.
                length = System.Math.Abs(available - (node.eht(start) + node.eht(startOffset)) + node.eht(endOffset));
            }
            offset = node.eht(startOffset) + node.eht(start);
            return length;
        }

        if (node.ehu(end) && node.eht(end) != 0.0)
        {
            if (node.ehu(center) && node.eht(center) != 0.0)
            {
                length = System.Math.Abs((node.eht(center) + node.eht(centerOffset) - (node.eht(end) + node.eht(endOffset))) * 2.0);
                // The offset mirrors the end about the center. For example, center 200 and end 300
                // give length 200 and offset 100.
                offset = System.Math.Abs((node.eht(center) + node.eht(centerOffset)) * 2.0 - (node.eht(end) + node.eht(endOffset)));
            }
            else
            {
                // With only an end, the span runs from 0 to the end and the offset stays 0.
                length = System.Math.Abs(node.eht(end) + node.eht(endOffset));
            }
            return length;
        }

        if (node.ehu(center) && node.eht(center) != 0.0)
        {
            // A center alone gives a zero length with the offset at the center.
            offset = node.eht(center);
            return 0.0;
        }

        // With no properties set, the whole available length is taken and written back to the node
        // as its size.
        length = available;
        node.eht(size, length);
        return length;
    }

    /// <summary>
    /// Returns default bounds when there are no children, or when every child is the excluded one
    /// and left stays at MaxValue.
    /// </summary>
    private static Bounds2 ComputeChildBounds(LayoutNode node, LayoutNode excluded)
    {
        if (node.ega().Count == 0)
        {
            return default(Bounds2);
        }

        double left = double.MaxValue;
        double top = double.MaxValue;
        foreach (LayoutNode child in node.ega())
        {
            if (ReferenceEquals(child, excluded))
            {
                continue;
            }
            left = System.Math.Min(left, child.ehf().goo(FormatProperty.OffsetX));
            top = System.Math.Min(top, child.ehf().goo(FormatProperty.OffsetY));
        }

        double width = 0.0;
        double height = 0.0;
        if (left == double.MaxValue || top == double.MaxValue)
        {
            return default(Bounds2);
        }

        foreach (LayoutNode child in node.ega())
        {
            if (ReferenceEquals(child, excluded))
            {
                continue;
            }
            LayoutItem2 item = child.ehf();
            // For example, children at x 10 (width 50) and x 40 (width 100) give left 10 and width
            // max(50, 130) = 130.
            double childWidth = System.Math.Min(item.gpf(), item.gom());
            double childHeight = System.Math.Min(item.gpi(), item.gor());
            width = System.Math.Max(width, item.goo(FormatProperty.OffsetX) - left + childWidth);
            height = System.Math.Max(height, item.goo(FormatProperty.OffsetY) - top + childHeight);
        }

        return new Bounds2(left, top, left + width, top + height);
    }

    /// <summary>
    /// Non-Relative constraints use the source's raw property value. Relative ones check two
    /// tree-parent cases and otherwise fall back to ehm.
    /// </summary>
    private double ResolveConstraintValue(LayoutNode source, LayoutNode target, ConstraintSpec constraint)
    {
        if (constraint.alka() != AnchorType.Relative)
        {
            return source.eht(constraint.alkb());
        }

        LayoutNode parent = source.ehb();
        ShapeProperty reference = constraint.aljw();

        // The stored factor is returned only when it is nonzero and excluding the target shrinks
        // the bounds' aoun (for Top) or aoum (for Left).
        if (GeometryHelper.bcar(constraint.alkb()) &&
            (reference == ShapeProperty.Top || reference == ShapeProperty.Left) &&
            parent != null && parent.ehi() is TreeLayout)
        {
            FormatProperty factorProperty = constraint.alkb() == ShapeProperty.Width
                ? FormatProperty.WidthFactor
                : FormatProperty.HeightFactor;
            double factor = source.ehf().goo(factorProperty);
            Bounds2 others = ComputeChildBounds(source, target);
            Bounds2 all = ComputeChildBounds(source, null);
            bool smaller;
            if (reference != ShapeProperty.Left)
            {
                smaller = others.aoun() < all.aoun();
            }
            else
            {
                smaller = others.aoum() < all.aoum();
            }

            if (factor != 0.0 && smaller)
            {
                return factor;
            }
            return source.ehm(constraint.alkb());
        }

        // The ScaleX/ScaleY stored by the fit pass multiply the source value. A zero scale falls
        // through to ehm.
        if (GeometryHelper.bcar(constraint.alkb()) && parent != null && parent.ehi() is TreeLayoutPass)
        {
            FormatProperty scaleProperty = constraint.alkb() == ShapeProperty.Width
                ? FormatProperty.ScaleX
                : FormatProperty.ScaleY;
            double scale = source.ehf().goo(scaleProperty);
            if (scale != 0.0)
            {
                return source.eht(constraint.alkb()) * scale;
            }
        }

        return source.ehm(constraint.alkb());
    }

    /// <summary>
    /// Under the first predicate, the offset is half the difference between gom/gor and gpc/gpg.
    /// Under the second, it is clamped to zero or less: gpf 100 and gpc 140 give -20, while gpf 140
    /// gives 0. The stored OffsetX/OffsetY are then added.
    /// </summary>
    private static Vector2 GetCenteredOffset(LayoutNode node)
    {
        LayoutItem2 item = node.ehf();
        double x = 0.0;
        double y = 0.0;

        if (node.ehi().__n4e07408562bedb8b60ce05c1())
        {
            x = (item.gom() - item.gpc()) / 2.0;
            y = (item.gor() - item.gpg()) / 2.0;
        }
        else if (node.ehi().__ne7f6c011776e8db7cd330b54())
        {
            x = System.Math.Min(0.0, (item.gpf() - item.gpc()) / 2.0);
            y = System.Math.Min(0.0, (item.gpi() - item.gpg()) / 2.0);
        }

        return new Vector2(x + item.goo(FormatProperty.OffsetX), y + item.goo(FormatProperty.OffsetY));
    }

    /// <summary>
    /// Starts at gpr() and climbs while both the item's node and its parent satisfy the predicate,
    /// returning the highest such item. Returns null when gpr() is null.
    /// </summary>
    private LayoutItem2 FindAnchorItem(LayoutItem2 start)
    {
        LayoutItem2 item = start.gpr();
        if (item == null)
        {
            return item;
        }

        LayoutNode parent = item.gpb().ehb();
        while (item.gpb().ehi().__n4e07408562bedb8b60ce05c1() && parent != null &&
               parent.ehi().__n4e07408562bedb8b60ce05c1())
        {
            item = parent.ehf();
            parent = parent.ehb();
        }

        return item;
    }

    private static bool HasAnchor(LayoutNode node) => node.ehf().goz() && node.ehf().gpr() != null;

    /// <summary>
    /// The cast throws InvalidCastException when eio() returns any other type.
    /// </summary>
    private CompositeSettings Context
    {
        get { return (CompositeSettings)eio(); }
    }
}
