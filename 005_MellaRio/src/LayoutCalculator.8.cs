/*
 * Grows a chart axis scale's value list so the minus and plus amounts around each data point fit
 * inside it, and sets placement modes on a chart's four axis scales. CollectValues walks every
 * series and point. It turns each accumulator's setting into a minus and a plus amount and adjusts
 * stacked and percent-stacked point values. It then adds whole steps above or below the scale's
 * current ends. ProcessNodeState picks a ContentMode from a child node and two flags, and
 * ResolveNode maps the mode read through oeh() into a NodeFlag. BuildEntries creates one
 * EntryBuilder per series, in list order.
 */
using System;
using System.Xml.Schema;
using System.Collections;
using System.Collections.Generic;

internal partial class LayoutCalculator
{
    #region Methods

    /// <summary>
    /// The list in scale.odt is kept in descending order: larger steps are inserted at index 0 and
    /// smaller ones appended. After each growth, the matching end of the scale is set from the
    /// first or last item. Points are matched across series by the shared index j.
    /// </summary>
    private static void CollectValues(AxisScale scale, SeriesCollection renderer)
    {
        ArrayList values = scale.odt;
        // flag selects the accessors: mbq() and the __n8527a891… point value for a Value or
        // SecondaryValue scale, otherwise mbr() and __n7a61b537…. Stacking is done only when flag
        // is set.
        bool flag = scale.oeo() == CellKind2.Value || scale.oeo() == CellKind2.SecondaryValue;

        IList groups = renderer.aqby();
        int index = 0;

        while (index < groups.Count)
        {
            ChartSeries2 objGroup = (ChartSeries2)groups[index];
            TokenKind3 groupTypeValue = objGroup.__n4a44dc15364204a80fe80e90();
            Accumulator axis = flag ? objGroup.mbq() : objGroup.mbr();

            // A series with no accumulator or with ChangeKind.None adds nothing. index still
            // advances, so the stacking loops below keep counting it among the earlier groups.
            if (axis != null && axis.__n4e07408562bedb8b60ce05c1() != ChangeKind.None)
            {
                int j = 0;
                while (j < objGroup.mbw().Count)
                {
                    DataPoint point = objGroup.mbw().obx(j);
                    double pointValue = flag
                        ? point.__n8527a891e224136950ff32ca()
                        : point.__n7a61b53701befdae0eeeffae();

                    double minusValue = 0d;
                    double plusValue = 0d;
                    // Custom reads per-point amounts by index j and uses 0 when a list is shorter
                    // than the point list. Percentage scales the single amount by the point's
                    // magnitude: amount 10 with point -40 gives 4 on both sides. Any other
                    // position leaves both amounts at 0.
                    switch (axis.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelPosition.Custom:
                            minusValue = axis.__n4b227777d4dd1fc61c6f884f().Count > j
                                ? axis.awme(axis.__n4b227777d4dd1fc61c6f884f()[j])
                                : 0d;
                            plusValue = axis.__nef2d127de37b942baad06145().Count > j
                                ? axis.awme(axis.__nef2d127de37b942baad06145()[j])
                                : 0d;
                            break;

                        case LabelPosition.Fixed:
                            minusValue = axis.__nd4735e3a265e16eee03f5971();
                            plusValue = minusValue;
                            break;

                        case LabelPosition.Percentage:
                            minusValue = axis.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
                            plusValue = axis.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
                            break;
                    }

                    // Only earlier groups (k < index) that have a point at j are added, and only
                    // when their value has the same sign as the point, with zero counted as
                    // negative. Earlier values 5 and -3 with a point of 4 give 9.
                    if (flag && (groupTypeValue == TokenKind3.BarStacked || groupTypeValue == TokenKind3.ColumnStacked))
                    {
                        double stackedValue = pointValue;
                        for (int k = 0; k < index; k++)
                        {
                            DataPoint previous = ((ChartSeries2)groups[k]).mbw().obx(j);
                            if (previous == null)
                            {
                                continue;
                            }

                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue > 0d && pointValue > 0d)
                            {
                                stackedValue += previousValue;
                            }
                            if (previousValue <= 0d && pointValue <= 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                        pointValue = stackedValue;
                    }
                    else if (flag && (groupTypeValue == TokenKind3.BarStacked100 || groupTypeValue == TokenKind3.ColumnStacked100))
                    {
                        double stackedValue = pointValue;
                        double total = 0d;
                        for (int k = 0; k < index; k++)
                        {
                            DataPoint previous = ((ChartSeries2)groups[k]).mbw().obx(j);
                            if (previous == null)
                            {
                                continue;
                            }

                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue > 0d && pointValue > 0d)
                            {
                                stackedValue += previousValue;
                            }
                            if (previousValue <= 0d && pointValue <= 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }

                        // The total covers every group at j, later ones included, unlike the
                        // same-sign sum above, which stops at the current group.
                        for (int k = 0; k < groups.Count; k++)
                        {
                            DataPoint other = ((ChartSeries2)groups[k]).mbw().obx(j);
                            if (other != null)
                            {
                                total += Math.Abs(other.__n8527a891e224136950ff32ca());
                            }
                        }

                        // Percent-stacked: the point and both error sizes become percentages of
                        // the sum of absolute values at index j over every group. With values 30,
                        // -10 and 60 the total is 100, so a 5-unit error stays 5. A zero total
                        // yields infinity or NaN for the point, and no error sizes.
                        pointValue = stackedValue * 100d / total;
                        plusValue = total != 0d ? plusValue * 100d / total : 0d;
                        minusValue = total != 0d ? minusValue * 100d / total : 0d;
                    }

                    // A plus amount reaching past the upper end grows the scale by whole steps
                    // until it covers point plus amount. With upper end 100, step 20, point 95 and
                    // plus 15, the target is 110: 120 is inserted, 140 exceeds 130, so the upper
                    // end becomes 120.
                    if (plusValue > 0d && plusValue + pointValue >= scale.__nb17ef6d19c7a5b1ee83b907c()
                        && (axis.__n4e07408562bedb8b60ce05c1() == ChangeKind.Both
                            || axis.__n4e07408562bedb8b60ce05c1() == ChangeKind.Plus))
                    {
                        double next = scale.__nb17ef6d19c7a5b1ee83b907c() + scale.__n8527a891e224136950ff32ca();
                        while (next <= plusValue + pointValue + scale.__n8527a891e224136950ff32ca())
                        {
                            values.Insert(0, next);
                            next += scale.__n8527a891e224136950ff32ca();
                        }
                        scale.__n4e07408562bedb8b60ce05c1((double)values[0]);
                    }

                    // A negative minus amount extends upward by its magnitude. It applies only
                    // when the ChangeKind is Both or Minus.
                    if (minusValue < 0d && -minusValue + pointValue >= scale.__nb17ef6d19c7a5b1ee83b907c()
                        && (axis.__n4e07408562bedb8b60ce05c1() == ChangeKind.Both
                            || axis.__n4e07408562bedb8b60ce05c1() == ChangeKind.Minus))
                    {
                        double next = scale.__nb17ef6d19c7a5b1ee83b907c() + scale.__n8527a891e224136950ff32ca();
                        while (next <= -minusValue + pointValue + scale.__n8527a891e224136950ff32ca())
                        {
                            values.Insert(0, next);
                            next += scale.__n8527a891e224136950ff32ca();
                        }
                        scale.__n4e07408562bedb8b60ce05c1((double)values[0]);
                    }

                    // A positive minus amount reaching below the lower end appends steps downward
                    // and then sets the lower end from the last item. With lower end 0, step 10,
                    // point 5 and minus 12, the target is -7: -10 is appended because -10 >= -17,
                    // -20 is not, so the end becomes -10.
                    if (minusValue > 0d && pointValue - minusValue <= scale.__nf5ca38f748a1d6eaf726b8a4()
                        && (axis.__n4e07408562bedb8b60ce05c1() == ChangeKind.Both
                            || axis.__n4e07408562bedb8b60ce05c1() == ChangeKind.Minus))
                    {
                        double next = scale.__nf5ca38f748a1d6eaf726b8a4() - scale.__n8527a891e224136950ff32ca();
                        while (next >= pointValue - minusValue - scale.__n8527a891e224136950ff32ca())
                        {
                            values.Add(next);
                            next -= scale.__n8527a891e224136950ff32ca();
                        }
                        scale.__nef2d127de37b942baad06145((double)values[values.Count - 1]);
                    }

                    // A negative plus amount extends downward, mirroring the minus case above. It
                    // applies only when the ChangeKind is Both or Plus.
                    if (plusValue < 0d && pointValue + plusValue <= scale.__nf5ca38f748a1d6eaf726b8a4()
                        && (axis.__n4e07408562bedb8b60ce05c1() == ChangeKind.Both
                            || axis.__n4e07408562bedb8b60ce05c1() == ChangeKind.Plus))
                    {
                        double next = scale.__nf5ca38f748a1d6eaf726b8a4() - scale.__n8527a891e224136950ff32ca();
                        while (next >= pointValue + plusValue - scale.__n8527a891e224136950ff32ca())
                        {
                            values.Add(next);
                            next -= scale.__n8527a891e224136950ff32ca();
                        }
                        scale.__nef2d127de37b942baad06145((double)values[values.Count - 1]);
                    }

                    ++j;
                }
            }

            ++index;
        }
    }

    /// <summary>
    /// The first and third scales take isHorz, and the second and fourth take isMajXorMag. Each
    /// value becomes ProcessNodeState's orientation flag for that scale.
    /// </summary>
    private static void ApplyFlagsToChildren(ChartData2 renderer, bool isHorz, bool isMajXorMag)
    {
        ProcessNodeState(renderer.__n4a44dc15364204a80fe80e90(), isHorz);

        ProcessNodeState(renderer.afnd(), isMajXorMag);
        ProcessNodeState(renderer.afnj(), isHorz);
        ProcessNodeState(renderer.afnk(), isMajXorMag);
    }

    /// <summary>
    /// Nothing is set when GetChildNode returns null. Otherwise the child's AutoSizeMode and its
    /// own boolean choose between the vertical pair, Top and Bottom, and the horizontal pair, Left
    /// and Right. isHorz and oej() then choose within the pair.
    /// </summary>
    internal static void ProcessNodeState(AxisScale shape, bool isHorz)
    {
        #region "Calculate Chart Orientation"

        AxisScale macribbon = LabelLayout.GetChildNode(shape);
        if (macribbon == null)
        {
            return;
        }

        bool isInside = macribbon.__nef2d127de37b942baad06145() == AutoSizeMode.Inside;
        // When the child's Inside test disagrees with its boolean, the result is Top or Bottom,
        // otherwise Left or Right. For example, horizontal with oej() gives Top, while vertical
        // with oej() gives Bottom.
        if (isInside != macribbon.__n44cb730c420480a0477b505a())
        {
            if (isHorz)
            {
                if (shape.oej())
                {
                    shape.oei(ContentMode.Top);
                }
                else
                {
                    shape.oei(ContentMode.Bottom);
                }
            }
            else
            {
                if (shape.oej())
                {
                    shape.oei(ContentMode.Bottom);
                }
                else
                {
                    shape.oei(ContentMode.Top);
                }
            }
        }
        else
        {
            if (isHorz)
            {
                if (shape.oej())
                {
                    shape.oei(ContentMode.Right);
                }
                else
                {
                    shape.oei(ContentMode.Left);
                }
            }
            else
            {
                if (shape.oej())
                {
                    shape.oei(ContentMode.Left);
                }
                else
                {
                    shape.oei(ContentMode.Right);
                }
            }
        }

        // When that value casts to 0, the mode read back through oeh() is turned one step: Left
        // becomes Bottom, Bottom becomes Left, Right becomes Top and Top becomes Right.
        if ((int)shape.__n6f4b6612125fb3a0daecd279() == 0)
        {
            switch (shape.oeh())
            {
                case ContentMode.Left:
                {
                    shape.oei(ContentMode.Bottom);
                    break;
                }
                case ContentMode.Right:
                {
                    shape.oei(ContentMode.Top);
                    break;
                }
                case ContentMode.Top:
                {
                    shape.oei(ContentMode.Right);
                    break;
                }
                case ContentMode.Bottom:
                {
                    shape.oei(ContentMode.Left);
                    break;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Each of the same four scales that ApplyFlagsToChildren handles has its current ContentMode
    /// converted into a NodeFlag.
    /// </summary>
    private static void ResolveTree(ChartData2 renderer)
    {
        ResolveNode(renderer.__n4a44dc15364204a80fe80e90());
        ResolveNode(renderer.afnd());
        ResolveNode(renderer.afnj());
        ResolveNode(renderer.afnk());
    }
    /// <summary>
    /// Right and Top lead to Top or Bottom, and Left and Bottom lead to Right or Left. odv true
    /// picks the first of each pair. A mode outside these four sets no flag.
    /// </summary>
    private static void ResolveNode(AxisScale outline)
    {
        #region Calculate Chart Orientation
        if (outline.oeh() == ContentMode.Right)
        {
            if (outline.odv)
            {
                outline.oei(NodeFlag.Top);
            }
            else
            {
                outline.oei(NodeFlag.Bottom);
            }
        }

        if (outline.oeh() == ContentMode.Top)
        {
            if (outline.odv)
            {
                outline.oei(NodeFlag.Top);
            }
            else
            {
                outline.oei(NodeFlag.Bottom);
            }
        }

        if (outline.oeh() == ContentMode.Left)
        {
            if (outline.odv)
            {
                outline.oei(NodeFlag.Right);
            }
            else
            {
                outline.oei(NodeFlag.Left);
            }
        }

        if (outline.oeh() == ContentMode.Bottom)
        {
            if (outline.odv)
            {
                outline.oei(NodeFlag.Right);
            }
            else
            {
                outline.oei(NodeFlag.Left);
            }
        }
        #endregion
    }

    /// <summary>
    /// Each builder is created with the renderer, __ne629fa65… and its position i in afnh's list.
    /// It is then given the series' value, the Group marker and the series itself before it joins
    /// afnf's collection, so the collection follows the series order.
    /// </summary>
    internal static void BuildEntries(ChartData2 renderer)
    {
        ArrayList list = renderer.afnh().aqby();
        EntryList groupCollection = renderer.afnf().awnc();
        int i = 0;
        while (i < list.Count)
        {
            ChartSeries2 groupRenderer = (ChartSeries2)list[i];
            EntryBuilder axisGroup = new EntryBuilder(renderer, renderer.__ne629fa6598d732768f7c726b(), i);
            axisGroup.__n5feceb66ffc86f38d952786c(groupRenderer.__n19581e27de7ced00ff1ce50b());
            axisGroup.__n5feceb66ffc86f38d952786c(EntryMarker.Group);
            axisGroup.__n5feceb66ffc86f38d952786c(groupRenderer);
            groupCollection.__n5feceb66ffc86f38d952786c(axisGroup);
            ++i;
        }
    }
    #endregion
}
