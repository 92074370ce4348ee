/*
 * Scales and lays out the children of a layout node along one axis, horizontal when the options'
 * qff() is LeftToRight or RightToLeft and vertical otherwise. The parameterless override runs in a
 * fixed order: it stretches flow runs, measures the children, writes a size to the node's item,
 * and derives a scale from the target extent. It then places the children, shifts any negative
 * offsets back to zero, and scales the children and the flow-rule nodes. The Extent overload
 * instead scales the children by the ratio of a given extent to current item values, then pushes
 * that extent into every ShapeAutoFitter in the subtree.
 */
using System;
using System.Collections.Generic;

internal class LayoutPass : LayoutBase
{
    /// <summary>
    /// Returns true when either general ratio passes LayoutBase.ein. For example, an asty() of 200
    /// over a gpc() of 100 gives a num of 2.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(LayoutNode A_0, Extent A_1)
    {
        double num = A_1.asty() / A_0.ehf().gpc();
        double num2 = A_1.astw() / A_0.ehf().gpg();
        foreach (LayoutNode item in A_0.ega())
        {
            if (item.ehi() is StackArrangement)
            {
                // StackArrangement children use their own gpf()/gpi() as denominators, and fall
                // back to 1.0 when those are zero so the division cannot be by zero.
                double num3 = ((item.ehf().gpf() != 0.0) ? (A_1.asty() / item.ehf().gpf()) : 1.0);
                double num4 = ((item.ehf().gpi() != 0.0) ? (A_1.astw() / item.ehf().gpi()) : 1.0);
                if (LayoutBase.ein(num3))
                {
                    item.ehb(num3, ShapeProperty.Width);
                }
                if (LayoutBase.ein(num4))
                {
                    item.ehb(num4, ShapeProperty.Height);
                }
            }
            else
            {
                if (LayoutBase.ein(num))
                {
                    item.ehb(num, ShapeProperty.Width);
                }
                if (LayoutBase.ein(num2))
                {
                    item.ehb(num2, ShapeProperty.Height);
                }
            }
        }
        // Runs after the children are scaled, so fitter nodes receive the extent last.
        ApplyExtent(A_0, A_1);
        return LayoutBase.ein(num) || LayoutBase.ein(num2);
    }

    /// <summary>
    /// Walks depth first through the whole subtree, A_0 included. Each ShapeAutoFitter gets asty()
    /// as Width and astw() as Height, and non-fitter nodes are still descended into.
    /// </summary>
    private static void ApplyExtent(LayoutNode A_0, Extent A_1)
    {
        if (A_0.ehi() is ShapeAutoFitter)
        {
            A_0.ehs(ShapeProperty.Width, A_1.asty());
            A_0.ehs(ShapeProperty.Height, A_1.astw());
        }
        foreach (LayoutNode item in A_0.ega())
        {
            ApplyExtent(item, A_1);
        }
    }

    /// <summary>
    /// Returns true when the scale fails the ein check and the children are left unscaled, and
    /// false after the scaling path has run.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(LayoutNode A_0)
    {
        StretchFlowRuns(A_0);
        Extent measured = MeasureChildren(A_0);
        Extent preferred = A_0.ehf().goo(true);
        Extent maximum = A_0.ehf().goo(false);
        Extent extent;
        // Horizontal layouts take the preferred asty() and the measured astw(), and cap only the
        // gon() value by the maximum; vertical layouts mirror this on the other component.
        if (IsHorizontal())
        {
            extent = new Extent(preferred.asty(), measured.astw());
            A_0.ehf().gon(Math.Min(maximum.asty(), extent.asty()));
            A_0.ehf().gph(extent.astw());
        }
        else
        {
            extent = new Extent(measured.asty(), preferred.astw());
            A_0.ehf().gon(extent.asty());
            A_0.ehf().gph(Math.Min(maximum.astw(), extent.astw()));
        }
        A_0.ehf().gpd(extent.asty());
        A_0.ehf().gpc(extent.astw());
        Extent target = GetTargetExtent(A_0);
        // A zero measured size yields a ratio of 1.0 instead of dividing by zero. A target of 300
        // over an extent of 150 gives 2, and an infinite target (zero size) gives an infinite
        // ratio.
        double num = ((extent.asty() == 0.0) ? 1.0 : (target.asty() / extent.asty()));
        double num2 = ((extent.astw() == 0.0) ? 1.0 : (target.astw() / extent.astw()));
        bool uniform = GetOptions().qfi() == DirectionMode.Uniform;
        // Uniform mode takes the smaller ratio, so ratios of 2 and 1.5 give 1.5. Otherwise a
        // horizontal layout uses the astw() ratio and a vertical one the asty() ratio.
        double scale = (uniform ? Math.Min(num, num2) : (IsHorizontal() ? num2 : num));
        LayoutBase.ein(A_0, GetOptions().qfj(), GetOptions().qfk());
        ArrangeChildren(A_0);
        // Both minima start at 0, so only negative goj()/gol() values from children with a
        // positive gom() or gor() can lower them.
        double num3 = 0.0;
        double num4 = 0.0;
        foreach (LayoutNode item in A_0.ega())
        {
            LayoutItem2 layoutItem = item.ehf();
            if (layoutItem.gom() > 0.0 || layoutItem.gor() > 0.0)
            {
                double num5 = layoutItem.goj();
                double num6 = layoutItem.gol();
                if (num5 < num3)
                {
                    num3 = num5;
                }
                if (num6 < num4)
                {
                    num4 = num6;
                }
            }
        }
        // Shifts every child by the negated minima. For example, a minimum goj() of -10 moves all
        // children by +10, leaving the leftmost at 0.
        if (num3 != 0.0 || num4 != 0.0)
        {
            foreach (LayoutNode item2 in A_0.ega())
            {
                item2.ehf().goi(0.0 - num3, 0.0 - num4);
            }
        }
        // When the scale fails the check, a node that has a parent gets the measured extent
        // through ehv, and the children keep their current sizes.
        if (!LayoutBase.ein(scale))
        {
            if (A_0.ehb() != null)
            {
                A_0.ehv(ShapeProperty.Width, extent.asty());
                A_0.ehv(ShapeProperty.Height, extent.astw());
            }
            return true;
        }
        // Horizontal layouts always scale Height and scale Width only in Uniform mode; vertical
        // layouts do the reverse. The arrangement is then told the same scale.
        foreach (LayoutNode item3 in A_0.ega())
        {
            if (IsHorizontal())
            {
                if (uniform)
                {
                    item3.ehb(scale, ShapeProperty.Width);
                }
                item3.ehb(scale, ShapeProperty.Height);
            }
            else
            {
                if (uniform)
                {
                    item3.ehb(scale, ShapeProperty.Height);
                }
                item3.ehb(scale, ShapeProperty.Width);
            }
            item3.ehi().ein(item3, scale);
        }
        // Gathers nodes from every flow rule into one list, and the Contains check keeps a node
        // named by several rules from being scaled twice.
        if (A_0.ehk() != null)
        {
            List<LayoutNode> list = new List<LayoutNode>();
            FlowRule[] array = A_0.ehk().adpk();
            for (int i = 0; i < array.Length; i++)
            {
                foreach (LayoutNode node in array[i].azwb(A_0))
                {
                    if (!list.Contains(node))
                    {
                        list.Add(node);
                    }
                }
            }
            foreach (LayoutNode node2 in list)
            {
                node2.ehf().gqa();
                // After gqa(), margins are scaled only when gpq() is false and gpk() is true.
                if (!node2.ehf().gpq() && node2.ehf().gpk())
                {
                    node2.ehb(scale, new ShapeProperty[]
                    {
                        ShapeProperty.MarginLeft,
                        ShapeProperty.MarginTop,
                        ShapeProperty.MarginRight,
                        ShapeProperty.MarginBottom
                    });
                }
            }
        }
        A_0.ehv();
        return false;
    }

    /// <summary>
    /// A zero width or height becomes positive infinity, meaning no limit. A non-NaN ehv value
    /// raises the limit only when it is larger, so 80 with 120 gives 120, while infinity stays
    /// infinity.
    /// </summary>
    private Extent GetTargetExtent(LayoutNode A_0)
    {
        double num = A_0.eht(ShapeProperty.Width);
        double num2 = A_0.eht(ShapeProperty.Height);
        if (num == 0.0)
        {
            num = double.PositiveInfinity;
        }
        if (num2 == 0.0)
        {
            num2 = double.PositiveInfinity;
        }
        double num3 = A_0.ehv(ShapeProperty.Width);
        double num4 = A_0.ehv(ShapeProperty.Height);
        if (!double.IsNaN(num3) && num3 > num)
        {
            num = num3;
        }
        if (!double.IsNaN(num4) && num4 > num2)
        {
            num2 = num4;
        }
        return new Extent(num, num2);
    }

    private void ArrangeChildren(LayoutNode A_0)
    {
        LayoutPhase phase = GetOptions().qff();
        // RightToLeft and BottomToTop walk the children from last to first, so the first child
        // placed at offset 0 is the last one in the list.
        bool reverse = phase == LayoutPhase.RightToLeft || phase == LayoutPhase.BottomToTop;
        int count = A_0.ega().Count;
        // Running offsets along the stacking axis; only num2 advances in horizontal mode and only
        // num in vertical mode.
        double num = 0.0;
        double num2 = 0.0;
        for (int i = (reverse ? (count - 1) : 0); reverse ? (i >= 0) : (i < count); i += (reverse ? (-1) : 1))
        {
            LayoutNode node = (LayoutNode)A_0.ega()[i];
            if (IsHorizontal())
            {
                num2 += PlaceHorizontally(node, num2, A_0.ehf().gpg(), GetOptions().qfg());
            }
            else
            {
                num += PlaceVertically(node, num, A_0.ehf().gpc(), GetOptions().qfh());
            }
        }
    }

    /// <summary>
    /// The anchor sets the cross position: Center with A_2 = 100 and gpc() = 40 gives 30, End gives
    /// 60, and any other mode gives 0. The returned gpg() advances the caller's offset.
    /// </summary>
    private double PlaceVertically(LayoutNode A_0, double A_1, double A_2, AnchorMode A_3)
    {
        double val = 0.0;
        if (A_3 == AnchorMode.Center)
        {
            val = (A_2 - A_0.ehf().gpc()) / 2.0;
        }
        else if (A_3 == AnchorMode.End)
        {
            val = A_2 - A_0.ehf().gpc();
        }
        A_0.ehf().goo(new Vector2(val, A_1));
        return A_0.ehf().gpg();
    }

    /// <summary>
    /// Mirror of PlaceVertically: the anchor works on gpg() against A_2, the offset goes in the
    /// first component, and gpc() is returned.
    /// </summary>
    private double PlaceHorizontally(LayoutNode A_0, double A_1, double A_2, ArrangeMode A_3)
    {
        double val = 0.0;
        if (A_3 == ArrangeMode.Center)
        {
            val = (A_2 - A_0.ehf().gpg()) / 2.0;
        }
        else if (A_3 == ArrangeMode.End)
        {
            val = A_2 - A_0.ehf().gpg();
        }
        A_0.ehf().goo(new Vector2(A_1, val));
        return A_0.ehf().gpc();
    }

    /// <summary>
    /// Spacing is weighted by the absolute gom()/gor() of a reference sibling, which is the nearest
    /// sibling after A_0, else before it, that has a nonzero gom() or gor(). A_0 itself is the
    /// fallback.
    /// </summary>
    public override Vector2 ComputeNodeSize(LayoutNode A_0)
    {
        double num = 0.0;
        double num2 = 0.0;
        LayoutNode reference = null;
        LayoutNode parent = A_0.ehb();
        if (parent != null)
        {
            // efv() is treated as one-based, so index is A_0's position in the parent's list, and
            // both searches skip A_0.
            int index = A_0.efv() - 1;
            for (int i = index + 1; i < parent.ega().Count; i++)
            {
                LayoutNode sibling = (LayoutNode)parent.ega()[i];
                if (sibling.ehf().gom() != 0.0 || sibling.ehf().gor() != 0.0)
                {
                    reference = sibling;
                    break;
                }
            }
            if (reference == null)
            {
                for (int j = index - 1; j >= 0; j--)
                {
                    LayoutNode sibling2 = (LayoutNode)parent.ega()[j];
                    if (sibling2.ehf().gom() != 0.0 || sibling2.ehf().gor() != 0.0)
                    {
                        reference = sibling2;
                        break;
                    }
                }
            }
        }
        if (reference == null)
        {
            reference = A_0;
        }
        double num5 = Math.Abs(reference.ehf().gom());
        double num6 = Math.Abs(reference.ehf().gor());
        Vector2 spacing = A_0.ege();
        double num9 = A_0.ehf().gom();
        double num10 = A_0.ehf().gor();
        Vector2 margin = A_0.egd();
        // Horizontal example: margin (2,3), spacing (4,5), gom() 2, gor() 1 and reference gor() -3
        // give x = (2+4)*2 = 12 and y = 3*1 + 5*3 = 18.
        if (IsHorizontal())
        {
            num = (margin.aqnb() + spacing.aqnb()) * num9;
            num2 = margin.aqnc() * num10 + spacing.aqnc() * num6;
        }
        else
        {
            num = margin.aqnb() * num9 + spacing.aqnb() * num5;
            num2 = (margin.aqnc() + spacing.aqnc()) * num10;
        }
        return new Vector2(num, num2);
    }

    /// <summary>
    /// Stretches the children of each non-Fixed flow rule along the cross axis (Height when
    /// horizontal, Width when vertical). Each run is scaled so that it fills whatever the target
    /// leaves after the sizes of all children outside the run.
    /// </summary>
    private void StretchFlowRuns(LayoutNode A_0)
    {
        ShapeProperty property = (IsHorizontal() ? ShapeProperty.Height : ShapeProperty.Width);
        if (A_0.ehk() == null)
        {
            return;
        }
        FlowRule[] array = A_0.ehk().adpk();
        for (int i = 0; i < array.Length; i++)
        {
            FlowRule rule = array[i];
            if (rule.azvv() == AnchorType.Fixed || property != rule.azvx())
            {
                continue;
            }
            Extent target = GetTargetExtent(A_0);
            List<LayoutNode> list = rule.azwa(A_0);
            double num2 = 0.0;
            double num3 = 0.0;
            double num4 = 0.0;
            double num5 = 0.0;
            // Assumes azwa returns at least one node; first is inclusive and last exclusive, both
            // as list indexes.
            int first = list[0].efv() - 1;
            int last = list[list.Count - 1].efv();
            // The list is refilled from the index span, so children lying between the run's ends
            // are stretched even if azwa did not return them.
            list.Clear();
            // Sizes outside the run are summed: every child before it, plus every child after it.
            for (int j = 0; j < first; j++)
            {
                LayoutNode node = (LayoutNode)A_0.ega()[j];
                num2 += node.ehf().gpc();
                num3 += node.ehf().gpg();
            }
            for (int m = last; m < A_0.ega().Count; m++)
            {
                LayoutNode node2 = (LayoutNode)A_0.ega()[m];
                num2 += node2.ehf().gpc();
                num3 += node2.ehf().gpg();
            }
            for (int k = first; k < last; k++)
            {
                LayoutNode node3 = (LayoutNode)A_0.ega()[k];
                list.Add(node3);
                num4 += node3.ehf().gpc();
                num5 += node3.ehf().gpg();
            }
            foreach (LayoutNode item in list)
            {
                double remainingWidth = target.asty() - num2;
                double remainingHeight = target.astw() - num3;
                // With a target height of 300, 100 outside the run and 50 inside, the scale is
                // (300 - 100) / 50 = 4.
                double scale = (IsHorizontal() ? (remainingHeight / num5) : (remainingWidth / num4));
                if (LayoutBase.ein(scale))
                {
                    item.ehb(scale, property);
                    item.ehv();
                    item.ehq();
                }
            }
        }
    }

    /// <summary>
    /// Stacks the children on both axes at once and takes, per axis, the distance from the earliest
    /// start to the furthest end among children with a positive size. For example, gpg() sizes 10,
    /// 0 and 20 span 0 to 30, giving 30. An axis with no positive size measures 0.
    /// </summary>
    private static Extent MeasureChildren(LayoutNode A_0)
    {
        double num = 0.0;
        double num2 = 0.0;
        double num3 = double.MaxValue;
        double num4 = double.MaxValue;
        double num5 = double.MinValue;
        double num6 = double.MinValue;
        foreach (LayoutNode item in A_0.ega())
        {
            double num7 = item.ehf().gpc();
            double num8 = item.ehf().gpg();
            if (num8 > 0.0)
            {
                num3 = Math.Min(num3, num);
                num5 = Math.Max(num5, num + num8);
            }
            num += num8;
            if (num7 > 0.0)
            {
                num4 = Math.Min(num4, num2);
                num6 = Math.Max(num6, num2 + num7);
            }
            num2 += num7;
        }
        double num9 = 0.0;
        double num10 = 0.0;
        if (num3 != double.MaxValue && num5 != double.MinValue)
        {
            num10 = Math.Abs(num5 - num3);
        }
        if (num4 != double.MaxValue && num6 != double.MinValue)
        {
            num9 = Math.Abs(num6 - num4);
        }
        return new Extent(num9, num10);
    }

    /// <summary>
    /// The cast assumes eio() returns a LayoutOptions2.
    /// </summary>
    private LayoutOptions2 GetOptions()
    {
        return (LayoutOptions2)eio();
    }

    private bool IsHorizontal()
    {
        return GetOptions().qff() == LayoutPhase.RightToLeft || GetOptions().qff() == LayoutPhase.LeftToRight;
    }
}
