/*
 * Widens a value axis so every enabled error bar fits, adds each chart series to the model's entry
 * collection as a node, and picks a label position for each of four axes. BuildSeriesValues walks
 * every series and point and works out how far the bar reaches below and above the point, after
 * stacking and, for 100% stacked charts, percentage scaling. It then adds ticks in steps of the
 * axis unit until that reach is covered and writes the new outermost tick back to the axis.
 * WriteChildren passes each axis to ApplyFormat, which combines a swap flag, the axis's own flag
 * and the resolved orientation.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;

/// <summary>
/// Lays out chart axes and series.
/// </summary>
internal partial class ChartLayoutHelper {
    /// <summary>
    /// Extends the range of the value axis so that the error bars
    /// of every series fit inside it.
    /// </summary>
    /// <param name="axis"></param>
    /// <param name="data"></param>
    private static void BuildSeriesValues(ValueAxis axis, ChartBuilder data)
    {
        // Higher ticks are inserted at the front of this list and lower ones appended, so entry 0
        // and the last entry are read back as the new bounds.
        ArrayList tickValues = axis.pci;
        // Both stacked groupings use the error bar from axup and the point value from
        // __n3fdba35f04dc8c462986c992. Every other grouping uses axuq and
        // __n19581e27de7ced00ff1ce50b.
        bool isStacked = axis.pcy() == Weekday.Stacked ||
		axis.pcy() == Weekday.PercentStacked;

        IList list = data.atjl();

        for (int column = 0; column < list.Count; column++)
        {
            ChartSeries2 series = (ChartSeries2)list[column];
            ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
            DataLabel2 errorBar = isStacked ? series.axup() : series.axuq();
            // A series with no error bar, or with direction None, leaves the axis unchanged.
            if (errorBar == null || errorBar.__n4b227777d4dd1fc61c6f884f() == ErrorBarDirectionCode.None)
            {
                continue;
            }

            for (int i = 0; i < series.axuv().Count; i++)
            {
                DataPoint2 point = series.axuv().ahyk(i);
                double value = isStacked ? point.__n3fdba35f04dc8c462986c992() : point.__n19581e27de7ced00ff1ce50b();
                double minusValue = 0d;
                double plusValue = 0d;

                switch (errorBar.__n7902699be42c8a8e46fbbb45())
                {
                    // Custom bars read the minus and plus amounts for point i from two separate
                    // lists. A list shorter than i+1 gives 0 for that side, and a failed
                    // conversion is logged rather than stopping the layout.
                    case TabStop.Custom:
                        double customValue = 0d;
                        try
                        {
                            customValue = errorBar.__nef2d127de37b942baad06145().Count <= i ? 0d : Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[i]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.aepy(ex);
                        }
                        minusValue = customValue;
                        try
                        {
                            customValue = errorBar.__ne7f6c011776e8db7cd330b54().Count <= i ? 0d : Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[i]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.aepy(ex);
                        }
                        plusValue = customValue;
                        break;
                    // Fixed bars use one amount on both sides.
                    case TabStop.Fixed:
                        minusValue = errorBar.__nd4735e3a265e16eee03f5971();
                        plusValue = minusValue;
                        break;
                    // Percentage bars scale by the point's magnitude, so 10 on a value of -50
                    // gives 5 below and 5 above.
                    case TabStop.Percentage:
                        minusValue = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        plusValue = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        break;
                }

                if (isStacked)
                {
                    // Only the column and bar stacked types are accumulated here. Other stacked
                    // chart types keep the point's own value.
                    if (chartType == ChartType_Chart.ColumnStacked || chartType == ChartType_Chart.BarStacked)
                    {
                        //Add the values of the previous series that lie on the same side of zero
                        double stackValue = value;
                        // Only earlier series count, and only when they are on the same side of
                        // zero, with zero grouped with the negatives. For example, earlier values
                        // 3, -2 and 4 give 12 for a current 5 and -3 for a current -1. Series
                        // lacking point i are skipped.
                        for (int previous = 0; previous < column; previous++)
                        {
                            DataPoint2 previousPoint = ((ChartSeries2)list[previous]).axuv().ahyk(i);
                            if (previousPoint == null)
                            {
                                continue;
                            }
                            double previousValue = previousPoint.__n3fdba35f04dc8c462986c992();
                            if (previousValue > 0d && value > 0d)
                            {
                                stackValue += previousValue;
                            }
                            if (previousValue <= 0d && value <= 0d)
                            {
                                stackValue += previousValue;
                            }
                        }
                        value = stackValue;
                    }
                    else if (chartType == ChartType_Chart.Column100PercentStacked || chartType == ChartType_Chart.Bar100PercentStacked)
                    {
                        double stackValue = value;
                        double total = 0d;
                        for (int previous = 0; previous < column; previous++)
                        {
                            DataPoint2 previousPoint = ((ChartSeries2)list[previous]).axuv().ahyk(i);
                            if (previousPoint == null)
                            {
                                continue;
                            }
                            double previousValue = previousPoint.__n3fdba35f04dc8c462986c992();
                            if (previousValue > 0d && value > 0d)
                            {
                                stackValue += previousValue;
                            }
                            if (previousValue <= 0d && value <= 0d)
                            {
                                stackValue += previousValue;
                            }
                        }
                        // The category total sums the absolute values of point i across all
                        // series, later ones included. Values 2, 3 and 5 give 10, so the third
                        // series' stack of 10 becomes 100 and an error amount of 1 becomes 10.
                        for (int k = 0; k < list.Count; k++)
                        {
                            DataPoint2 totalPoint = ((ChartSeries2)list[k]).axuv().ahyk(i);
                            if (totalPoint != null)
                            {
                                total += Math.Abs(totalPoint.__n3fdba35f04dc8c462986c992());
                            }
                        }
                        //Convert to percentages of the category total
                        value = stackValue * 100d / total;
                        // A zero total drops both error amounts to 0.
                        plusValue = total != 0d ? plusValue * 100d / total : 0d;
                        minusValue = total != 0d ? minusValue * 100d / total : 0d;
                    }
                }

                ErrorBarDirectionCode direction;

                // A positive plus amount whose end reaches the bound from
                // __nb17ef6d19c7a5b1ee83b907c extends the high side, but only for direction Plus
                // or Both.
                if (plusValue > 0d && plusValue + value >= axis.__nb17ef6d19c7a5b1ee83b907c())
                {
                    direction = errorBar.__n4b227777d4dd1fc61c6f884f();
                    if (direction == ErrorBarDirectionCode.Both || direction == ErrorBarDirectionCode.Plus)
                    {
                        // Ticks start one unit above the bound and continue while they are within
                        // one unit past the bar end. With bound 10, unit 2, value 9 and plus 4,
                        // the end is 13, so 12 and then 14 are inserted at the front and 14 is
                        // written back.
                        double tick = axis.__nb17ef6d19c7a5b1ee83b907c() + axis.__n8527a891e224136950ff32ca();
                        while (tick <= plusValue + value + axis.__n8527a891e224136950ff32ca())
                        {
                            tickValues.Insert(0, tick);
                            tick += axis.__n8527a891e224136950ff32ca();
                        }
                        axis.__n4e07408562bedb8b60ce05c1((double)tickValues[0]);
                    }
                }

                // A negative minus amount lands on the high side, so it is tested against the high
                // bound and extends it for direction Minus or Both.
                if (minusValue < 0d && -minusValue + value >= axis.__nb17ef6d19c7a5b1ee83b907c())
                {
                    direction = errorBar.__n4b227777d4dd1fc61c6f884f();
                    if (direction == ErrorBarDirectionCode.Both || direction == ErrorBarDirectionCode.Minus)
                    {
                        double tick = axis.__nb17ef6d19c7a5b1ee83b907c() + axis.__n8527a891e224136950ff32ca();
                        while (tick <= -minusValue + value + axis.__n8527a891e224136950ff32ca())
                        {
                            tickValues.Insert(0, tick);
                            tick += axis.__n8527a891e224136950ff32ca();
                        }
                        axis.__n4e07408562bedb8b60ce05c1((double)tickValues[0]);
                    }
                }

                // A positive minus amount whose low end reaches the bound from
                // __nf5ca38f748a1d6eaf726b8a4 extends the low side. With bound 0, unit 2, value 1
                // and minus 3, the end is -2, so -2 and -4 are appended and -4 is written back.
                if (minusValue > 0d && value - minusValue <= axis.__nf5ca38f748a1d6eaf726b8a4())
                {
                    direction = errorBar.__n4b227777d4dd1fc61c6f884f();
                    if (direction == ErrorBarDirectionCode.Both || direction == ErrorBarDirectionCode.Minus)
                    {
                        double tick = axis.__nf5ca38f748a1d6eaf726b8a4() - axis.__n8527a891e224136950ff32ca();
                        while (tick >= value - minusValue - axis.__n8527a891e224136950ff32ca())
                        {
                            tickValues.Add(tick);
                            tick -= axis.__n8527a891e224136950ff32ca();
                        }
                        axis.__nef2d127de37b942baad06145((double)tickValues[tickValues.Count - 1]);
                    }
                }

                // A negative plus amount mirrors the case above: it pushes the low side down for
                // direction Plus or Both.
                if (plusValue < 0d && value + plusValue <= axis.__nf5ca38f748a1d6eaf726b8a4())
                {
                    direction = errorBar.__n4b227777d4dd1fc61c6f884f();
                    if (direction == ErrorBarDirectionCode.Both || direction == ErrorBarDirectionCode.Plus)
                    {
                        double tick = axis.__nf5ca38f748a1d6eaf726b8a4() - axis.__n8527a891e224136950ff32ca();
                        while (tick >= value + plusValue - axis.__n8527a891e224136950ff32ca())
                        {
                            tickValues.Add(tick);
                            tick -= axis.__n8527a891e224136950ff32ca();
                        }
                        axis.__nef2d127de37b942baad06145((double)tickValues[tickValues.Count - 1]);
                    }
                }
            }
        }
    }
	
	/// <summary>
	/// Adds one node per series of model.cxl() to the entry collection of model.cxi(), in list
	/// order. Each node is built from the series index, the result of __n19581e27de7ced00ff1ce50b,
	/// TwoWay.Series and the series itself.
	/// </summary>
	internal static void ExportRecords(ChartModel2 model)
	{
		System.Collections.IList chartObjList = model.cxl().atjl();
        EntryCollection2 entries = model.cxi().aeps();
		for (int i = 0; i < chartObjList.Count;i++)
		{
			ChartSeries2 chtObj = (ChartSeries2)chartObjList[i];
			ChartNode node = new ChartNode(i);
			node.__n5feceb66ffc86f38d952786c(chtObj.__n19581e27de7ced00ff1ce50b());
			node.__n5feceb66ffc86f38d952786c(TwoWay.Series);
			node.__n5feceb66ffc86f38d952786c(chtObj);
			entries.__n5feceb66ffc86f38d952786c(node);
		}
	}
    

    /// <summary>
    /// The first and third axes (cxf, cxn) use firstSwapped, and the second and fourth (cxg, cxo)
    /// use secondSwapped.
    /// </summary>
    private static void WriteChildren(ChartModel2 model, bool firstSwapped, bool secondSwapped) {
		ApplyFormat(model.cxf(), firstSwapped);
		ApplyFormat(model.cxg(), secondSwapped);
		ApplyFormat(model.cxn(), firstSwapped);
		ApplyFormat(model.cxo(), secondSwapped);

	}
    
    /// <summary>
    /// Sets the axis position through pcs. A style that does not resolve leaves the axis untouched.
    /// </summary>
    private static void ApplyFormat(ValueAxis axis, bool swapped)
    {
        ValueAxis tempProp = ChartLabelLayout3.ResolveLabelStyle(axis);
        if (tempProp == null)
        {
            return;
        }
        bool isReversed = tempProp.__nef2d127de37b942baad06145() == ValueKind.MaxMin;
        // A MaxMin orientation that disagrees with the style's own flag selects an End position,
        // and agreement selects a Start position.
        if (isReversed != tempProp.__n2c624232cdd221771294dfbb())
        {
            // Inner is chosen when swapped equals axis.pct() and Outer otherwise, so the pct
            // result has opposite meanings for swapped and unswapped axes.
            if (swapped)
            {
                if (axis.pct())
                {
                    axis.pcs(LineJoin.InnerEnd);
                }
                else
                {
                    axis.pcs(LineJoin.OuterEnd);
                }
            }
            else
            {
                if (axis.pct())
                {
                    axis.pcs(LineJoin.OuterEnd);
                }
                else
                {
                    axis.pcs(LineJoin.InnerEnd);
                }
            }
        }
        else
        {
            if (swapped)
            {
                if (axis.pct())
                {
                    axis.pcs(LineJoin.InnerStart);
                }
                else
                {
                    axis.pcs(LineJoin.OuterStart);
                }
            }
            else
            {
                if (axis.pct())
                {
                    axis.pcs(LineJoin.OuterStart);
                }
                else
                {
                    axis.pcs(LineJoin.InnerStart);
                }
            }
        }
        // When __n6f4b6612125fb3a0daecd279 returns 0, the position read back by pcr() has its
        // Start and End reversed while keeping Inner or Outer, so OuterStart becomes OuterEnd.
        if (axis.__n6f4b6612125fb3a0daecd279() == 0)
        {
            switch (axis.pcr())
            {
                case LineJoin.OuterStart:
                    axis.pcs(LineJoin.OuterEnd);
                    break;
                case LineJoin.InnerStart:
                    axis.pcs(LineJoin.InnerEnd);
                    break;
                case LineJoin.InnerEnd:
                    axis.pcs(LineJoin.InnerStart);
                    break;
                case LineJoin.OuterEnd:
                    axis.pcs(LineJoin.OuterStart);
                    break;
            }
        }
    }
}
