/*
 * Positions a node's children in a flex-style layout using options read from the rule's
 * FlexLayoutSettings. The overload that takes only a node picks one of three arrangements. If a
 * secondary direction is set on the other axis from the primary one, ArrangeBranches splits the
 * children into alternating pairs and puts each pair on its own line. Otherwise AlignNodes aligns
 * the children, and then either ArrangeCompact packs each one against the shapes of earlier ones
 * or ArrangeLinear stacks them with a fixed gap. The other overloads report which shape properties
 * the rule uses and pass a scale factor, with property lists, to the node and its children through
 * ehb.
 */
using System;
using System.Collections.Generic;

internal class FlexLayoutRule : LayoutBase
{
    /// <summary>
    /// Returns true for SecondarySiblingSpacing and Spacing and false for every other property.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(ShapeProperty property)
    {
        return property == ShapeProperty.SecondarySiblingSpacing || property == ShapeProperty.Spacing;
    }

    /// <summary>
    /// Passes the scale to the node alone with four spacing and padding properties; unlike the
    /// Extent overload it skips children and does not check the scale.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(LayoutNode node, double scale)
    {
        node.ehb(scale, new ShapeProperty[] { ShapeProperty.Spacing, ShapeProperty.SecondarySiblingSpacing, ShapeProperty.SiblingSpacing, ShapeProperty.BeginPadding });
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutNode node, Extent available)
    {
        // Takes the smaller of the two ratios so one factor fits both dimensions: ratios of 0.5
        // and 0.8 give 0.5. A zero gom() or gor() yields infinity or NaN under double division,
        // and Math.Min returns NaN if either ratio is NaN.
        double scale = Math.Min(available.asty() / node.ehf().gom(), available.astw() / node.ehf().gor());
        // Returning here leaves every node untouched, since no ehb call happens before this check.
        if (!LayoutBase.ein(scale))
        {
            return false;
        }
        // Children receive Width and EndPadding, and the parent then receives the same four
        // properties as in the two-argument overload.
        foreach (LayoutNode child in node.ega())
        {
            child.ehb(scale, new ShapeProperty[] { ShapeProperty.Width, ShapeProperty.EndPadding });
        }
        node.ehb(scale, new ShapeProperty[] { ShapeProperty.Spacing, ShapeProperty.SecondarySiblingSpacing, ShapeProperty.SiblingSpacing, ShapeProperty.BeginPadding });
        return true;
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutNode node)
    {
        // With no primary direction nothing is positioned, and the gpd and ein calls at the end
        // are skipped as well.
        if (Settings.aotw() == LayoutPhase.None)
        {
            return true;
        }
        List<LayoutNode> children = node.ehw();
        if (children.Count <= 0)
        {
            return true;
        }
        // This gap separates pairs in the branch path and separates consecutive children in the
        // compact and linear paths.
        double spacing = node.eht(ShapeProperty.SecondarySiblingSpacing);
        bool primaryVertical = Settings.aotw() == LayoutPhase.FromTop || Settings.aotw() == LayoutPhase.FromBottom;
        bool secondaryVertical = Settings.aoty() == LayoutPhase.FromTop || Settings.aoty() == LayoutPhase.FromBottom;
        // Branches are used only when aoty() is set and lies on the other axis from aotw(), for
        // example FromLeft with FromTop; two vertical directions, or aoty() None, take the else
        // path.
        if (Settings.aoty() != LayoutPhase.None && primaryVertical != secondaryVertical)
        {
            double nodeSpacing = node.eht(ShapeProperty.SiblingSpacing);
            // The vector returned by ArrangeBranches is written to the node's ehf() item as
            // OffsetX and OffsetY.
            Vector2 span = ArrangeBranches(children, spacing, nodeSpacing);
            node.ehf().goo(FormatProperty.OffsetX, span.aqnb());
            node.ehf().goo(FormatProperty.OffsetY, span.aqnc());
        }
        else
        {
            // Compact and Dense both choose ArrangeCompact; any other packing value chooses
            // ArrangeLinear.
            PackingMode packing = node.ehb(eip());
            bool compact = packing == PackingMode.Compact || packing == PackingMode.Dense;
            Extent extent = node.ehf().goo(true);
            // The extent's asty() and astw() go in as AlignNodes' width and height, in that order,
            // before the chosen arrangement calls goi again on each child.
            AlignNodes(children, Settings.aotw(), Settings.aotx(), extent.asty(), extent.astw());
            if (compact)
            {
                ArrangeCompact(children, spacing);
            }
            else
            {
                ArrangeLinear(children, spacing);
            }
        }
        node.ehf().gpd();
        LayoutBase.ein(node, Settings.qes(), Settings.qeu());
        return true;
    }

    /// <summary>
    /// Splits nodes by index parity into two columns and records each column's largest gpc() and
    /// gpg(). It then places the nodes two at a time, along aotw() inside a pair and along aoty()
    /// from one pair to the next. It offsets the positions by the bounds, aligns the columns and
    /// the pairs, and returns an offset of half the node gap beyond the first column.
    /// </summary>
    private Vector2 ArrangeBranches(IList<LayoutNode> nodes, double branchSpacing, double nodeSpacing)
    {
        double evenWidth = 0.0;
        double evenHeight = 0.0;
        double oddWidth = 0.0;
        double oddHeight = 0.0;
        int count = nodes.Count;
        // For a count of 5 this gives 3, which fits the even list (indexes 0, 2, 4); the odd list
        // uses 2 of its slots.
        int capacity = (int)Math.Ceiling(nodes.Count / 2.0);
        List<LayoutNode> evenNodes = new List<LayoutNode>(capacity);
        List<LayoutNode> oddNodes = new List<LayoutNode>(capacity);
        for (int i = 0; i < count; i++)
        {
            LayoutNode node = nodes[i];
            double width = node.ehf().gpc();
            double height = node.ehf().gpg();
            // Even indexes always take slot 0 of a pair and odd ones slot 1, so these maxima are
            // per-slot column sizes.
            if (i % 2 == 0)
            {
                if (evenWidth < width)
                {
                    evenWidth = width;
                }
                if (evenHeight < height)
                {
                    evenHeight = height;
                }
                evenNodes.Add(node);
            }
            else
            {
                if (oddWidth < width)
                {
                    oddWidth = width;
                }
                if (oddHeight < height)
                {
                    oddHeight = height;
                }
                oddNodes.Add(node);
            }
        }

        int index = 0;
        double x = 0.0;
        double y = 0.0;
        Point2D[] positions = new Point2D[count];
        while (index < count)
        {
            // These are the maxima of the one or two nodes in this pair; with an odd count the
            // last node forms a pair by itself.
            double pairHeight = 0.0;
            double pairWidth = 0.0;
            for (int k = index; k < count && k < index + 2; k++)
            {
                LayoutItem2 item = nodes[k].ehf();
                if (pairWidth < item.gpc())
                {
                    pairWidth = item.gpc();
                }
                if (pairHeight < item.gpg())
                {
                    pairHeight = item.gpg();
                }
            }
            // In a reversed secondary direction the line coordinate moves back by the pair's
            // extent before any node is placed; the forward directions add it after the pair, in
            // the switch below.
            if (Settings.aoty() == LayoutPhase.FromBottom)
            {
                y -= pairHeight;
            }
            else if (Settings.aoty() == LayoutPhase.FromRight)
            {
                x -= pairWidth;
            }
            // The slot loop also advances index, so the outer loop runs ceil(count / 2) times.
            // Steps use the column maximum, not the node's own size: for FromLeft with evenWidth
            // 40 and nodeSpacing 10, slot 0 sits at x = 0 and slot 1 at x = 50.
            for (int slot = 0; slot < 2 && index < count; slot++, index++)
            {
                double cellWidth = slot == 0 ? evenWidth : oddWidth;
                double cellHeight = slot == 0 ? evenHeight : oddHeight;
                switch (Settings.aotw())
                {
                    // Reversed primary directions subtract the cell extent before placing the
                    // node, then subtract the gap afterwards.
                    case LayoutPhase.FromBottom:
                        y -= cellHeight;
                        positions[index] = new Point2D(x, y);
                        y -= nodeSpacing;
                        break;

                    case LayoutPhase.FromLeft:
                        positions[index] = new Point2D(x, y);
                        x += cellWidth + nodeSpacing;
                        break;

                    case LayoutPhase.FromRight:
                        x -= cellWidth;
                        positions[index] = new Point2D(x, y);
                        x -= nodeSpacing;
                        break;

                    case LayoutPhase.FromTop:
                        positions[index] = new Point2D(x, y);
                        y += cellHeight + nodeSpacing;
                        break;
                }
            }
            // After each pair the primary coordinate is reset to 0 and the secondary coordinate
            // advances by the pair's extent plus branchSpacing. In the reversed directions the
            // pair's extent is taken before placing it, so only branchSpacing is added here. This
            // starts the next pair on a new line.
            switch (Settings.aoty())
            {
                case LayoutPhase.FromBottom:
                    x = 0.0;
                    y -= branchSpacing;
                    break;

                case LayoutPhase.FromLeft:
                    y = 0.0;
                    x += branchSpacing + pairWidth;
                    break;

                case LayoutPhase.FromRight:
                    y = 0.0;
                    x -= branchSpacing;
                    break;

                case LayoutPhase.FromTop:
                    x = 0.0;
                    y += branchSpacing + pairHeight;
                    break;
            }
        }

        // Every stored point is offset by subtracting the bounds' aoue() and aouf() before it is
        // passed to goi.
        Bounds2 bounds = BoundsCalculator.awpw(positions);
        for (int i = 0; i < count; i++)
        {
            Point2D position = positions[i];
            nodes[i].ehf().goi(position.afid() - bounds.aoue(), position.afie() - bounds.aouf());
        }

        // Columns are aligned on the secondary direction with the aotx() side, using the column
        // maxima; pairs are then aligned on the primary direction with the aotz() side, using
        // their own maxima.
        AlignNodes(evenNodes, Settings.aoty(), Settings.aotx(), evenWidth, evenHeight);
        AlignNodes(oddNodes, Settings.aoty(), Settings.aotx(), oddWidth, oddHeight);

        List<LayoutNode> pair = new List<LayoutNode>();
        // The condition i + 1 < count means a trailing unpaired node, when count is odd, gets no
        // pair alignment.
        for (int i = 0; i + 1 < count; i += 2)
        {
            LayoutNode first = nodes[i];
            LayoutNode second = nodes[i + 1];
            pair.Clear();
            pair.Add(first);
            pair.Add(second);
            double width = Math.Max(first.ehf().gpc(), second.ehf().gpc());
            double height = Math.Max(first.ehf().gpg(), second.ehf().gpg());
            AlignNodes(pair, Settings.aotw(), Settings.aotz(), width, height);
        }

        // Forward directions use the even column's extent and reversed ones the odd column's. For
        // example, FromLeft with evenWidth 40 and nodeSpacing 10 returns (45, 0); any other
        // direction returns the zero vector.
        switch (Settings.aotw())
        {
            case LayoutPhase.FromBottom:
                return new Vector2(0.0, oddHeight + nodeSpacing / 2.0);

            case LayoutPhase.FromLeft:
                return new Vector2(evenWidth + nodeSpacing / 2.0, 0.0);

            case LayoutPhase.FromRight:
                return new Vector2(oddWidth + nodeSpacing / 2.0, 0.0);

            case LayoutPhase.FromTop:
                return new Vector2(0.0, evenHeight + nodeSpacing / 2.0);

            default:
                return default(Vector2);
        }
    }

    /// <summary>
    /// Reversed directions walk from the last child to the first but still count up from 0, so the
    /// last child sits at the origin. With heights 20 and 30 and a spacing of 5, FromTop places
    /// them at 0 and 25; FromBottom places the second at 0 and the first at 35.
    /// </summary>
    private void ArrangeLinear(IList<LayoutNode> nodes, double spacing)
    {
        LayoutPhase direction = Settings.aotw();
        double x = 0.0;
        double y = 0.0;
        bool reversed = direction == LayoutPhase.FromBottom || direction == LayoutPhase.FromRight;
        if (reversed)
        {
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                LayoutItem2 item = nodes[i].ehf();
                switch (direction)
                {
                    case LayoutPhase.FromBottom:
                    case LayoutPhase.FromTop:
                        item.goi(x, y);
                        y += item.gpg() + spacing;
                        break;

                    case LayoutPhase.FromLeft:
                    case LayoutPhase.FromRight:
                        item.goi(x, y);
                        x += item.gpc() + spacing;
                        break;
                }
            }
        }
        else
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                LayoutItem2 item = nodes[i].ehf();
                switch (direction)
                {
                    case LayoutPhase.FromBottom:
                    case LayoutPhase.FromTop:
                        item.goi(x, y);
                        y += item.gpg() + spacing;
                        break;

                    case LayoutPhase.FromLeft:
                    case LayoutPhase.FromRight:
                        item.goi(x, y);
                        x += item.gpc() + spacing;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Walks the children in primary order, reversed for FromBottom and FromRight, adding each
    /// placed child's gpz() shapes to placed. The next child's coordinate on the primary axis is
    /// the clearance it needs against every overlapping shape, plus spacing. The last child's
    /// shapes are never collected, since no later child is measured against them.
    /// </summary>
    private void ArrangeCompact(IList<LayoutNode> nodes, double spacing)
    {
        List<Bounds2> placed = new List<Bounds2>();
        double x = 0.0;
        double y = 0.0;
        LayoutPhase direction = Settings.aotw();
        bool vertical = direction == LayoutPhase.FromTop || direction == LayoutPhase.FromBottom;
        bool reversed = direction == LayoutPhase.FromBottom || direction == LayoutPhase.FromRight;
        int step = reversed ? -1 : 1;
        for (int i = reversed ? nodes.Count - 1 : 0; reversed ? i >= 0 : i < nodes.Count; i += step)
        {
            LayoutNode node = nodes[i];
            node.ehf().goi(x, y);
            bool hasNext = reversed ? i + step >= 0 : i + step < nodes.Count;
            if (hasNext)
            {
                placed.AddRange(node.ehf().gpz());
                if (vertical)
                {
                    // The coordinate is replaced, not accumulated, and the cross-axis coordinate
                    // stays at 0 throughout.
                    y = spacing + GetVerticalOffset(placed, nodes[i + step].ehf().gpz());
                }
                else
                {
                    x = spacing + GetHorizontalOffset(placed, nodes[i + step].ehf().gpz());
                }
            }
        }
    }

    /// <summary>
    /// Vertical directions with side Right call goi(width - gpc(), 0) on each node, and horizontal
    /// directions with side Bottom call goi(0, height - gpg()); every other combination leaves the
    /// nodes alone. For example, width 40 and gpc() 25 give 15.
    /// </summary>
    private static void AlignNodes(IList<LayoutNode> nodes, LayoutPhase direction, BranchSide side, double width, double height)
    {
        bool vertical = direction == LayoutPhase.FromTop || direction == LayoutPhase.FromBottom;
        bool horizontal = direction == LayoutPhase.FromLeft || direction == LayoutPhase.FromRight;
        if (vertical)
        {
            if (side == BranchSide.Right)
            {
                foreach (LayoutNode node in nodes)
                {
                    node.ehf().goi(width - node.ehf().gpc(), 0.0);
                }
            }
        }
        else if (horizontal && side == BranchSide.Bottom)
        {
            foreach (LayoutNode node in nodes)
            {
                node.ehf().goi(0.0, height - node.ehf().gpg());
            }
        }
    }

    /// <summary>
    /// For every candidate and placed pair whose aoue()..aoug() ranges overlap, takes other.aouh()
    /// minus current.aouf() and keeps the largest value, even a negative one, because the start is
    /// double.MinValue. For example, aouh() 50 and aouf() 10 give 40. If no pair overlaps,
    /// including empty inputs, the result is 0.
    /// </summary>
    private static double GetVerticalOffset(IEnumerable<Bounds2> placed, IEnumerable<Bounds2> candidate)
    {
        double offset = double.MinValue;
        bool found = false;
        foreach (Bounds2 current in candidate)
        {
            foreach (Bounds2 other in placed)
            {
                // Overlap is tested by whether the cross-axis ranges of the candidate and a placed
                // shape intersect, edges included.
                if (current.aoue() <= other.aoug() && current.aoug() >= other.aoue())
                {
                    offset = Math.Max(offset, other.aouh() - current.aouf());
                    found = true;
                }
            }
        }
        return found ? offset : 0.0;
    }

    /// <summary>
    /// The mirror of GetVerticalOffset with the axes swapped: overlap is tested on aouf()..aouh()
    /// and the clearance is aoug() minus aoue().
    /// </summary>
    private static double GetHorizontalOffset(IEnumerable<Bounds2> placed, IEnumerable<Bounds2> candidate)
    {
        double offset = double.MinValue;
        bool found = false;
        foreach (Bounds2 current in candidate)
        {
            foreach (Bounds2 other in placed)
            {
                if (current.aouf() <= other.aouh() && current.aouh() >= other.aouf())
                {
                    offset = Math.Max(offset, other.aoug() - current.aoue());
                    found = true;
                }
            }
        }
        return found ? offset : 0.0;
    }

    private FlexLayoutSettings Settings
    {
        // Casts on every read, so if eio() returns any other non-null type an InvalidCastException
        // is thrown.
        get { return (FlexLayoutSettings)eio(); }
    }
}
