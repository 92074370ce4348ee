/// <summary>
/// Places up to the first three children of a node and then calls gpd on the node's ehf(). The
/// first child stays at the origin, the second is offset from it by ComputeOffset following the
/// host's BranchSide and LinkSide, and the third is offset with centering. When a second child
/// exists and the third has content, the second is pushed past the third by the third's extent plus
/// the spacing. Positions are then translated so the smallest x and y among the first child and the
/// included children become 0, and each child receives its result through goi. This method never
/// positions children after the third.
/// </summary>
internal class TreeLayoutPass : LayoutBase
{
    /// <summary>
    /// Only NodeSpacing and ChildOffset are reported, matching the two properties read from the
    /// node below.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(ShapeProperty property)
    {
        return property == ShapeProperty.NodeSpacing || property == ShapeProperty.ChildOffset;
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutNode node)
    {
        double spacing = node.eht(ShapeProperty.NodeSpacing);
        double ratio = node.eht(ShapeProperty.ChildOffset);

        // With no children nothing is placed, but gpd is still called and true is returned.
        LayoutNode first = null;
        if (node.ega().Count > 0)
        {
            first = (LayoutNode)node.ega()[0];
        }

        if (first != null)
        {
            LayoutNode second = null;
            if (node.ega().Count > 1)
            {
                second = (LayoutNode)node.ega()[1];
            }
            LayoutNode third = null;
            if (node.ega().Count > 2)
            {
                third = (LayoutNode)node.ega()[2];
            }

            // firstPos is always (0, 0); the second child is offset without centering and the
            // third with centering, both measured from the first child.
            Vector2 firstPos = new Vector2();
            Vector2 secondPos = ComputeOffset(first, second, spacing, ratio, false);
            Vector2 thirdPos = ComputeOffset(first, third, spacing, ratio, true);

            // The minima start at double.MaxValue and take only the positions of children with
            // content (and the second child whenever it is pushed), plus the first child's origin
            // at the end, so both end up at most 0.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            if (second != null && HasContent(second))
            {
                if (minX > secondPos.aqnb())
                {
                    minX = secondPos.aqnb();
                }
                if (minY > secondPos.aqnc())
                {
                    minY = secondPos.aqnc();
                }
            }

            if (third != null && HasContent(third))
            {
                // A second child moves along the branch direction by the third child's gpg() for
                // Up or Down, or by its gpc() for Left or Right, plus spacing. For Down with
                // secondPos.y 60, third gpg() 30 and spacing 10, the new y is 100.
                if (second != null)
                {
                    switch (GetHost().aius())
                    {
                        case BranchSide.Down:
                            {
                                secondPos = new Vector2(secondPos.aqnb(), secondPos.aqnc() + third.ehf().gpg() + spacing);
                                break;
                            }
                        case BranchSide.Up:
                            {
                                secondPos = new Vector2(secondPos.aqnb(), secondPos.aqnc() - third.ehf().gpg() - spacing);
                                break;
                            }
                        case BranchSide.Right:
                            {
                                secondPos = new Vector2(secondPos.aqnb() + spacing + third.ehf().gpc(), secondPos.aqnc());
                                break;
                            }
                        case BranchSide.Left:
                            {
                                secondPos = new Vector2(secondPos.aqnb() - spacing - third.ehf().gpc(), secondPos.aqnc());
                                break;
                            }
                    }

                    if (minX > secondPos.aqnb())
                    {
                        minX = secondPos.aqnb();
                    }
                    if (minY > secondPos.aqnc())
                    {
                        minY = secondPos.aqnc();
                    }
                }

                if (minX > thirdPos.aqnb())
                {
                    minX = thirdPos.aqnb();
                }
                if (minY > thirdPos.aqnc())
                {
                    minY = thirdPos.aqnc();
                }
            }

            if (minX > firstPos.aqnb())
            {
                minX = firstPos.aqnb();
            }
            if (minY > firstPos.aqnc())
            {
                minY = firstPos.aqnc();
            }

            // Subtracting the minima gives every placed child non-negative coordinates; a child
            // without content keeps the (0, 0) offset from ComputeOffset, shifted like the rest.
            first.ehf().goi(firstPos.aqnb() - minX, firstPos.aqnc() - minY);
            if (second != null)
            {
                second.ehf().goi(secondPos.aqnb() - minX, secondPos.aqnc() - minY);
            }
            if (third != null)
            {
                third.ehf().goi(thirdPos.aqnb() - minX, thirdPos.aqnc() - minY);
            }
        }
        node.ehf().gpd();
        return true;
    }

    /// <summary>
    /// Returns the child's offset from the parent, or (0, 0) if either is null or lacks content.
    /// The branch switch sets one axis to clear the parent: for Down it is the parent's gpg() plus
    /// spacing, for Up it is minus the child's gpg() minus spacing, and Right and Left do the same
    /// with gpc().
    /// </summary>
    private Vector2 ComputeOffset(LayoutNode parent, LayoutNode child, double spacing, double ratio, bool centered)
    {
        double x = 0;
        double y = 0;

        if (parent != null && child != null && HasContent(parent) && HasContent(child))
        {
            bool vertical = GetHost().aius() == BranchSide.Down || GetHost().aius() == BranchSide.Up;
            switch (GetHost().aius())
            {
                case BranchSide.Down:
                    {
                        y = parent.ehf().gpg() + spacing;
                        break;
                    }
                case BranchSide.Up:
                    {
                        y = -child.ehf().gpg() - spacing;
                        break;
                    }
                case BranchSide.Right:
                    {
                        x = parent.ehf().gpc() + spacing;
                        break;
                    }
                case BranchSide.Left:
                    {
                        x = -child.ehf().gpc() - spacing;
                        break;
                    }
            }

            // Centered offsets take only the cross axis from ComputeCenter, x for Up or Down and y
            // for Left or Right, and keep the branch value on the other axis.
            if (centered)
            {
                Vector2 center = ComputeCenter(parent, child);
                if (vertical)
                {
                    x = center.aqnb();
                }
                else
                {
                    y = center.aqnc();
                }
            }
            else
            {
                // LinkSide Top and Bottom assign y, and Left and Right assign x, replacing any
                // value the branch switch set on that axis. For Top with parent gpg() 100 and
                // ratio 0.2, y is 20.
                switch (GetHost().aiut())
                {
                    case LinkSide.Top:
                        {
                            y = parent.ehf().gpg() * ratio;
                            break;
                        }
                    case LinkSide.Bottom:
                        {
                            y = parent.ehf().gpg() - (child.ehf().gpg() + parent.ehf().gpg() * ratio);
                            break;
                        }
                    case LinkSide.Left:
                        {
                            x = parent.ehf().gpc() * ratio;
                            break;
                        }
                    case LinkSide.Right:
                        {
                            x = -(child.ehf().gpc() - parent.ehf().gpc()) - parent.ehf().gpc() * ratio;
                            break;
                        }
                    case LinkSide.Anchored:
                        {
                            // Anchored and Centered both use ComputeCenter when its aqnf() is
                            // positive. Otherwise Anchored aligns using the child's got() bounds,
                            // and Centered splits the size difference, for example (200 - 80) / 2
                            // = 60 for x.
                            Vector2 anchor = ComputeCenter(parent, child);
                            if (anchor.aqnf() > 0.0)
                            {
                                if (vertical)
                                {
                                    x = anchor.aqnb();
                                }
                                else
                                {
                                    y = anchor.aqnc();
                                }
                            }
                            else
                            {
                                Bounds2 bounds = new Bounds2(child.ehf().got());
                                if (vertical)
                                {
                                    x = child.ehf().goj() - bounds.aoue() + (parent.ehf().gpc() - bounds.aoum()) / 2.0;
                                }
                                else
                                {
                                    y = child.ehf().gol() - bounds.aouf() + (parent.ehf().gpg() - bounds.aoun()) / 2.0;
                                }
                            }
                            break;
                        }
                    case LinkSide.Centered:
                        {
                            Vector2 center = ComputeCenter(parent, child);
                            if (center.aqnf() > 0.0)
                            {
                                if (vertical)
                                {
                                    x = center.aqnb();
                                }
                                else
                                {
                                    y = center.aqnc();
                                }
                            }
                            else
                            {
                                if (vertical)
                                {
                                    x = (parent.ehf().gpc() - child.ehf().gpc()) / 2.0;
                                }
                                else
                                {
                                    y = (parent.ehf().gpg() - child.ehf().gpg()) / 2.0;
                                }
                            }
                            break;
                        }
                }
            }
        }

        return new Vector2(x, y);
    }

    /// <summary>
    /// Returns half the parent's size minus the child's OffsetX and OffsetY, but only when the
    /// child's ehi() is a FlexLayoutRule and at least one offset is non-zero; otherwise it returns
    /// (0, 0). Parent gpc() 200, gpg() 100 and offsets 20 and 0 give (80, 50).
    /// </summary>
    static Vector2 ComputeCenter(LayoutNode parent, LayoutNode child)
    {
        FlexLayoutRule rule = child.ehi() as FlexLayoutRule;

        double x = child.ehf().goo(FormatProperty.OffsetX);
        double y = child.ehf().goo(FormatProperty.OffsetY);
        if (rule != null && (x != 0 || y != 0))
        {
            return new Vector2(parent.ehf().gpc() / 2.0 - x, parent.ehf().gpg() / 2.0 - y);
        }

        return new Vector2();
    }

    /// <summary>
    /// A node counts as having content when ehu() is true or it has at least one child.
    /// </summary>
    static bool HasContent(LayoutNode node)
    {
        return node.ehu() ? true : (node.ega().Count > 0);
    }

    private TreeHost GetHost()
    {
        return (TreeHost)eio();
    }
}
