/*
 * Widens chart value axes so error bars fit, sets each axis's placement style and then its Action,
 * and queues one Job per series. ProcessLevels walks every series and point, turns error-bar
 * settings into plus and minus amounts, and applies stacked or percent-stacked sums before testing
 * them against the axis bounds. When an amount goes past a bound, it adds whole steps of ticks to
 * the axis's own level list. EmitNode stores a BorderStyle through opr, and ProcessNode reads it
 * back through opq, so WalkTrees must run before WalkNodes. BuildSchedule fills the chart's
 * placement list in series order.
 */
using System;
using System.Collections;

internal partial class LayoutEngine2
{
    /// <summary>
    /// Edits axis.opc in place, so the tick levels added here persist on the axis. Tick ends are
    /// pushed to the front of the list and bottom ends are appended to the back.
    /// </summary>
    private static void ProcessLevels(ValueAxis axis,SeriesCollection seriesCollection)
    {
        ArrayList levels=axis.opc;
        // Left and right axes are the vertical ones. Only they use mmv error bars and the point
        // accessor named like the axis step, and only they apply stacking below.
        bool vertical=axis.opy()==CellKind4.Left||axis.opy()==CellKind4.Right;
        IList seriesList=seriesCollection.aqqr();
        for(int seriesIndex=0;seriesIndex<seriesList.Count;seriesIndex++)
        {
            DataSeries series=(DataSeries)seriesList[seriesIndex];
            ElementKind2 kind=series.mnn();
            LabelPainter errorBars=vertical?series.mmv():series.mmw();
            // Series with no error bars, or whose mode is None, cannot widen the axis.
            if(errorBars==null||errorBars.__n4e07408562bedb8b60ce05c1()==ValueKind4.None)
                continue;
            for(int pointIndex=0;pointIndex<series.mnb().Count;pointIndex++)
            {
                DataPoint3 point=series.mnb().ong(pointIndex);
                double value=vertical?point.__n8527a891e224136950ff32ca():point.__n19581e27de7ced00ff1ce50b();
                double minus=0d;
                double plus=0d;
                switch(errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelPosition2.Custom:
                        // Custom amounts are read per point through axbm. A point past the end of
                        // either list gets 0 on that side.
                        minus=errorBars.__n4b227777d4dd1fc61c6f884f().Count>pointIndex?errorBars.axbm(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]):0d;
                        plus=errorBars.__nef2d127de37b942baad06145().Count>pointIndex?errorBars.axbm(errorBars.__nef2d127de37b942baad06145()[pointIndex]):0d;
                        break;
                    case LabelPosition2.FixedValue:
                        minus=errorBars.__nd4735e3a265e16eee03f5971();
                        plus=minus;
                        break;
                    case LabelPosition2.Percentage:
                        // For example, an amount of 10 with a value of -50 gives 5 on each side.
                        // Taking Math.Abs keeps the amounts positive for negative points.
                        minus=errorBars.__nd4735e3a265e16eee03f5971()*Math.Abs(value)/100d;
                        plus=errorBars.__nd4735e3a265e16eee03f5971()*Math.Abs(value)/100d;
                        break;
                }

                // Earlier series at the same point index are added only when their sign matches
                // this value, and zero counts with the negatives. For example, earlier values 30
                // and -10 with this value 20 stack to 50.
                if(vertical&&(kind==ElementKind2.LineStacked||kind==ElementKind2.ColumnStacked))
                {
                    double stackedValue=value;
                    for(int previous=0;previous<seriesIndex;previous++)
                    {
                        DataPoint3 previousPoint=((DataSeries)seriesList[previous]).mnb().ong(pointIndex);
                        if(previousPoint==null)
                            continue;
                        double previousValue=previousPoint.__n8527a891e224136950ff32ca();
                        if(previousValue>0d&&value>0d)
                            stackedValue+=previousValue;
                        if(previousValue<=0d&&value<=0d)
                            stackedValue+=previousValue;
                    }
                    value=stackedValue;
                }
                else if(vertical&&(kind==ElementKind2.LineStacked100||kind==ElementKind2.ColumnStacked100))
                {
                    double stackedValue=value;
                    double total=0d;
                    for(int previous=0;previous<seriesIndex;previous++)
                    {
                        DataPoint3 previousPoint=((DataSeries)seriesList[previous]).mnb().ong(pointIndex);
                        if(previousPoint==null)
                            continue;
                        double previousValue=previousPoint.__n8527a891e224136950ff32ca();
                        if(previousValue>0d&&value>0d)
                            stackedValue+=previousValue;
                        if(previousValue<=0d&&value<=0d)
                            stackedValue+=previousValue;
                    }
                    // The total is the sum of absolute values over all series, this one included.
                    // For example, 30 and then 20 stack to 50 out of a total of 50, which gives
                    // 100. A plus amount of 5 becomes 10.
                    for(int other=0;other<seriesList.Count;other++)
                    {
                        DataPoint3 otherPoint=((DataSeries)seriesList[other]).mnb().ong(pointIndex);
                        if(otherPoint==null)
                            continue;
                        total+=Math.Abs(otherPoint.__n8527a891e224136950ff32ca());
                    }
                    value=stackedValue*100d/total;
                    plus=plus*100d/total;
                    minus=minus*100d/total;
                }

                // Ticks start one step above the bound read by __nb17ef6d19c7a5b1ee83b907c. The
                // loop always inserts at least once, because the test above guarantees that the
                // first tick is at most the end plus one step. For example, with bound 100, step
                // 20 and end 150, it inserts 120, 140 and 160, and 160 ends up first.
                if(plus>0d&&plus+value>=axis.__nb17ef6d19c7a5b1ee83b907c()
                    &&(errorBars.__n4e07408562bedb8b60ce05c1()==ValueKind4.Both||errorBars.__n4e07408562bedb8b60ce05c1()==ValueKind4.Plus))
                {
                    double tick=axis.__nb17ef6d19c7a5b1ee83b907c()+axis.__n8527a891e224136950ff32ca();
                    while(tick<=plus+value+axis.__n8527a891e224136950ff32ca())
                    {
                        levels.Insert(0,tick);
                        tick+=axis.__n8527a891e224136950ff32ca();
                    }
                    // Because each tick goes in at index 0, levels[0] holds the largest tick just
                    // added.
                    axis.opr((double)levels[0]);
                }

                // A negative custom minus amount reaches upward, so it is handled the same way as
                // the plus side.
                if(minus<0d&&-minus+value>=axis.__nb17ef6d19c7a5b1ee83b907c()
                    &&(errorBars.__n4e07408562bedb8b60ce05c1()==ValueKind4.Both||errorBars.__n4e07408562bedb8b60ce05c1()==ValueKind4.Minus))
                {
                    double tick=axis.__nb17ef6d19c7a5b1ee83b907c()+axis.__n8527a891e224136950ff32ca();
                    while(tick<=-minus+value+axis.__n8527a891e224136950ff32ca())
                    {
                        levels.Insert(0,tick);
                        tick+=axis.__n8527a891e224136950ff32ca();
                    }
                    axis.opr((double)levels[0]);
                }

                // This mirrors the top side, below the bound read by __nf5ca38f748a1d6eaf726b8a4.
                // For example, with bound 0, step 20, value 10 and minus 25, the low end of -15
                // appends only -20, since -40 falls below -35.
                if(minus>0d&&value-minus<=axis.__nf5ca38f748a1d6eaf726b8a4()
                    &&(errorBars.__n4e07408562bedb8b60ce05c1()==ValueKind4.Both||errorBars.__n4e07408562bedb8b60ce05c1()==ValueKind4.Minus))
                {
                    double tick=axis.__nf5ca38f748a1d6eaf726b8a4()-axis.__n8527a891e224136950ff32ca();
                    while(tick>=value-minus-axis.__n8527a891e224136950ff32ca())
                    {
                        levels.Add(tick);
                        tick-=axis.__n8527a891e224136950ff32ca();
                    }
                    // The last entry is the lowest tick appended, and it is passed back to the
                    // axis.
                    axis.__n4e07408562bedb8b60ce05c1((double)levels[levels.Count-1]);
                }

                // A negative plus amount reaches downward, so it extends the bottom like the minus
                // side does.
                if(plus<0d&&value+plus<=axis.__nf5ca38f748a1d6eaf726b8a4()
                    &&(errorBars.__n4e07408562bedb8b60ce05c1()==ValueKind4.Both||errorBars.__n4e07408562bedb8b60ce05c1()==ValueKind4.Plus))
                {
                    double tick=axis.__nf5ca38f748a1d6eaf726b8a4()-axis.__n8527a891e224136950ff32ca();
                    while(tick>=value+plus-axis.__n8527a891e224136950ff32ca())
                    {
                        levels.Add(tick);
                        tick-=axis.__n8527a891e224136950ff32ca();
                    }
                    axis.__n4e07408562bedb8b60ce05c1((double)levels[levels.Count-1]);
                }
            }
        }
    }

    /// <summary>
    /// The flags alternate, so the first and third axes share one flag and the second and fourth
    /// share the other.
    /// </summary>
    private static void WalkTrees(ChartModel chart,bool firstOutside,bool secondOutside)
    {
        EmitNode(chart.agaw(),firstOutside);
        EmitNode(chart.agax(),secondOutside);
        EmitNode(chart.agbd(),firstOutside);
        EmitNode(chart.agbe(),secondOutside);
    }

    internal static void EmitNode(ValueAxis axis,bool outside)
    {
        ValueAxis crossAxis=DashPainter.ResolveCellFormat(axis);
        // Axes with no crossing axis keep their current style.
        if(crossAxis==null)
            return;
        // The crossing axis's Maximum setting decides far or near, and its boolean flag inverts
        // that choice. For example, Maximum together with a true flag gives near.
        bool far=(crossAxis.__n4e07408562bedb8b60ce05c1()==Level.Maximum)!=crossAxis.__n2c624232cdd221771294dfbb();
        if(far)
        {
            // An outside request gives Far, or FarInner when zalnenor is set. An inside request
            // swaps the two.
            if(outside)
                axis.opr(axis.zalnenor()?BorderStyle.FarInner:BorderStyle.Far);
            else
                axis.opr(axis.zalnenor()?BorderStyle.Far:BorderStyle.FarInner);
        }
        else
        {
            if(outside)
                axis.opr(axis.zalnenor()?BorderStyle.NearInner:BorderStyle.Near);
            else
                axis.opr(axis.zalnenor()?BorderStyle.Near:BorderStyle.NearInner);
        }
        // When __n6f4b6612125fb3a0daecd279 is nonzero, the style chosen above stands. When it is
        // zero, the style is mirrored to the opposite side and keeps its inner or outer kind.
        if((int)axis.__n6f4b6612125fb3a0daecd279()!=0)
            return;
        switch(axis.opq())
        {
            case BorderStyle.Near:
                axis.opr(BorderStyle.Far);
                break;
            case BorderStyle.NearInner:
                axis.opr(BorderStyle.FarInner);
                break;
            case BorderStyle.FarInner:
                axis.opr(BorderStyle.NearInner);
                break;
            case BorderStyle.Far:
                axis.opr(BorderStyle.Near);
                break;
        }
    }

    private static void WalkNodes(ChartModel chart)
    {
        ProcessNode(chart.agaw());
        ProcessNode(chart.agax());
        ProcessNode(chart.agbd());
        ProcessNode(chart.agbe());
    }

    /// <summary>
    /// The near or far side does not affect the result. Only the inner or outer kind and the ope
    /// flag pick one of the four Actions.
    /// </summary>
    private static void ProcessNode(ValueAxis axis)
    {
        if(axis.opq()==BorderStyle.NearInner)
            axis.opr(axis.ope?Action.InnerForward:Action.InnerReverse);
        if(axis.opq()==BorderStyle.FarInner)
            axis.opr(axis.ope?Action.InnerForward:Action.InnerReverse);
        if(axis.opq()==BorderStyle.Near)
            axis.opr(axis.ope?Action.OuterForward:Action.OuterReverse);
        if(axis.opq()==BorderStyle.Far)
            axis.opr(axis.ope?Action.OuterForward:Action.OuterReverse);
    }

    /// <summary>
    /// Jobs are added in series order, and each one carries its series index, so job order matches
    /// the list returned by aqqr.
    /// </summary>
    internal static void BuildSchedule(ChartModel chart)
    {
        ArrayList seriesList=chart.agbb().aqqr();
        PlacementList placements=chart.__ne7f6c011776e8db7cd330b54().axck();
        for(int index=0;index<seriesList.Count;index++)
        {
            DataSeries series=(DataSeries)seriesList[index];
            // Each job is given the series' value from __n19581e27de7ced00ff1ce50b,
            // ModeKind3.Enabled and the series itself, through one overloaded method, before ond
            // adds it to the list.
            Job job=new Job(chart,chart.__ne629fa6598d732768f7c726b(),index);
            job.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
            job.__n5feceb66ffc86f38d952786c(ModeKind3.Enabled);
            job.__n5feceb66ffc86f38d952786c(series);
            placements.ond(job);
        }
    }
}
