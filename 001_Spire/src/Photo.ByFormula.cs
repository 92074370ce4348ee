/*
 * Lays out stacked series for a chart area by keeping, for each category, a running total of
 * absolute values across the series and turning it into a y coordinate against the value axis. The
 * result is a table whose first row is the baseline and each later row is one series layer, with
 * one point array per category from ComputeOffsetPoints. The public PlaceBranch handles
 * index-spaced categories and hands date category axes to the private overload, which places
 * points by their date distance from the axis minimum. Both overloads also record a label anchor
 * for each present value, midway between a layer and the one below it. They then pass the table to
 * RenderCurveList and the anchors to ChartLayoutEngine.ApplyPlacements, in that order.
 */
using System;
using System.Collections;
using System.Drawing;

    internal partial struct ChartAreaLayout{
        internal static void PlaceBranch(RenderContext3 context,ChartModel2 model,float baseline,double baseValue,int pointCount,bool percent)
        {
            // This check runs before the date-axis branch, so fewer than two points means nothing
            // is drawn or placed on either path.
            if(pointCount<2)
            {
                return;
            }
            ChartBuilder seriesList;
            seriesList=model.cxl();
            ValueAxis valueAxis;
            valueAxis=model.cxn();
            ValueAxis categoryAxis;
            categoryAxis=model.cxf();
            // The date overload counts its categories from the series list itself, so pointCount
            // is not passed on.
            if(categoryAxis.__n4e07408562bedb8b60ce05c1()==LabelPosition.Date)
            {
                PlaceBranch(context,model,baseline,baseValue,percent);
                return;
            }
            // Both settings are percentages, so 150 becomes 1.5 and 50 becomes 0.5.
            float widthFactor=model.__n535fa30d7e25dd8a49f15367()/100f;
            float spacingFactor=model.__nc2356069e9d1e79ca9243781()/100f;
            float flOrigin;
            // The origin is the y coordinate of value zero: with axso 300, axss 200, axis maximum
            // 100 and minimum -50, the ratio is 100/150, so the origin is 300-133.3=166.7 when the
            // flag is set and 100+133.3=233.3 otherwise.
            if(valueAxis.__n2c624232cdd221771294dfbb())
            {
                flOrigin=(float)model.cxr().axso()-(float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()/(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()-valueAxis.__nf5ca38f748a1d6eaf726b8a4())*model.cxr().axss();
            }
            else
            {
                flOrigin=(float)(model.cxr().axso()-model.cxr().axss())+(float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()/(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()-valueAxis.__nf5ca38f748a1d6eaf726b8a4())*model.cxr().axss();
            }
            ArrayList alPlacement;
            alPlacement=new ArrayList();
            // When set, each point sits in the middle of its own slot; otherwise points sit on
            // slot edges and the first and last touch the ends of axsq.
            bool bBetween=categoryAxis.__n5feceb66ffc86f38d952786c()||model.__n624b60c58c9d8bfb6ff1886c();
            int iSlotCnt;
            if(bBetween)
            {
                iSlotCnt=pointCount;
            }
            else
            {
                // With 5 points and axsq 400, edge placement gives 4 slots of 100 (x offsets
                // 0..400), while centred placement gives 5 slots of 80 (offsets 40..360); a count
                // of 0 is raised to 1 to avoid dividing by zero.
                iSlotCnt=pointCount-1;
                if(iSlotCnt==0)
                {
                    iSlotCnt=1;
                }
            }
            float flSlotWidth;
            flSlotWidth=model.cxr().axsq()/iSlotCnt;
            float vHalfBarWidth;
            // For example a slot of 80 with width factor 1.5 and spacing factor 0.5 gives
            // 80*1.5/1.5=80.
            vHalfBarWidth=flSlotWidth*widthFactor/(1f+spacingFactor);
            ArrayList alTable;
            alTable=new ArrayList();
            ArrayList alBase;
            alBase=new ArrayList();
            // The baseline row uses the same x positions as the series loop below, so layer 0
            // lines up index for index with every series layer in alTable.
            for(int k=0;k<pointCount;k++)
            {
                float flPos;
                flPos=model.cxr().axsm()+flSlotWidth*k;
                if(bBetween)
                {
                    flPos+=flSlotWidth/2f;
                }
                PointF[] tmp;
                tmp=ComputeOffsetPoints(model,flPos,vHalfBarWidth,baseline,context);
                alBase.Add(tmp);
            }
            alTable.Add(alBase);
            IList liDat;
            liDat=seriesList.atjl();
            DataPoint2[] fData;
            // Each entry is overwritten for every present value, so after the loop it holds that
            // series' last present point, or null if it had none.
            fData=new DataPoint2[liDat.Count];
            ArrayList alPrevious;
            alPrevious=alBase;
            for(int i=0;i<liDat.Count;i++)
            {
                ChartSeries2 vTmp;
                vTmp=(ChartSeries2)liDat[i];
                int iSeries;
                iSeries=vTmp.axvf();
                PointCollection vItems;
                vItems=vTmp.axuv();
                ArrayList alPara;
                alPara=new ArrayList();
                for(int k=0;k<pointCount;k++)
                {
                    float flPos;
                    flPos=flSlotWidth*k;
                    flPos=model.cxr().axsm()+flPos;
                    if(bBetween)
                    {
                        flPos+=flSlotWidth/2f;
                    }
                    int iRow;
                    iRow=k;
                    // Positions still run left to right by k, but the data row is read from the
                    // other end when this category-axis flag is set.
                    if(categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        iRow=pointCount-1-k;
                    }
                    DataPoint2 vItem;
                    vItem=vItems.ahyk(iRow);
                    double nDividend=0d;
                    double nDivisor=0d;
                    // Absent points and points with the __n5fe flag set still get a coordinate
                    // below but no label anchor.
                    bool bHasValue=vItem!=null&&!vItem.__n5feceb66ffc86f38d952786c();
                    if(bHasValue)
                    {
                        fData[i]=vItem;
                        // The stack height is the absolute value of this point plus those of the
                        // same row in every earlier series: values 20, 30, 50 give heights 20, 50
                        // and 100 for series 0, 1 and 2.
                        nDividend=Math.Abs(vItem.__n3fdba35f04dc8c462986c992());
                        for(int j=0;j<i;j++)
                        {
                            DataPoint2 vBelow;
                            vBelow=((ChartSeries2)liDat[j]).axuv().ahyk(iRow);
                            if(vBelow!=null)
                            {
                                nDividend+=Math.Abs(vBelow.__n3fdba35f04dc8c462986c992());
                            }
                        }
                    }
                    // The divisor is the category total across all series, used only for percent
                    // stacking.
                    for(int j=0;j<liDat.Count;j++)
                    {
                        DataPoint2 vDenominator;
                        vDenominator=((ChartSeries2)liDat[j]).axuv().ahyk(iRow);
                        if(vDenominator!=null)
                        {
                            nDivisor+=Math.Abs(vDenominator.__n3fdba35f04dc8c462986c992());
                        }
                    }
                    float flHeight;
                    if(percent)
                    {
                        // When every value in this category is zero or absent, the layer still
                        // gets a point at zero height for the category, so later indexes into
                        // this layer and into alPrevious keep lining up with k.
                        if(nDivisor==0d)
                        {
                            nDivisor=1d;
                        }
                        // Example: with totals 50 of 100 and an axis of 0 to 100 over axss 200,
                        // the height is 50*100/100/100*200=100.
                        flHeight=(float)nDividend*100f/(float)nDivisor/(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()-valueAxis.__nf5ca38f748a1d6eaf726b8a4())*model.cxr().axss();
                    }
                    else
                    {
                        flHeight=(float)nDividend/(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()-valueAxis.__nf5ca38f748a1d6eaf726b8a4())*model.cxr().axss();
                    }
                    // With the value-axis flag set, heights grow in the opposite screen direction,
                    // matching the flipped origin formula above.
                    if(valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        flHeight=-flHeight;
                    }
                    PointF[] vCoordinate;
                    // The layer's y is the origin shifted by the stack height, so each layer sits
                    // on top of the previous cumulative total.
                    vCoordinate=ComputeOffsetPoints(model,flPos,vHalfBarWidth,flOrigin-flHeight,context);
                    alPara.Add(vCoordinate);
                    if(!bHasValue)
                    {
                        continue;
                    }
                    PointF pntBegin;
                    pntBegin=new PointF(0f,0f);
                    PointF[] AlPntPara;
                    AlPntPara=(PointF[])alPrevious[k];
                    int iSide=1;
                    // The angle picks which of the two offset points supplies the label anchor:
                    // index 0 below 90 or from 270 up, index 1 otherwise.
                    if(model.__n785f3ec7eb32f30b90cd0fcf()<90||model.__n785f3ec7eb32f30b90cd0fcf()>=270)
                    {
                        iSide=0;
                    }
                    pntBegin.X=vCoordinate[iSide].X;
                    // The anchor's y is midway between this layer and the layer beneath it, so the
                    // label sits inside its own band.
                    pntBegin.Y=(AlPntPara[iSide].Y+vCoordinate[iSide].Y)/2f;
                    // Each record is series number, data row (after any reversal) and anchor
                    // point, the shape ApplyPlacements receives.
                    alPlacement.Add(new object[]{iSeries,iRow,pntBegin});
                }
                alTable.Add(alPara);
                alPrevious=alPara;
            }
            // Curves are rendered from the full table before the labels are applied.
            RenderCurveList(context,model,fData,alTable);
            ChartLayoutEngine.ApplyPlacements(context,model,alPlacement);
        }
        private static void PlaceBranch(RenderContext3 context,ChartModel2 model,float baseline,double baseValue,bool percent)
        {
            ChartBuilder seriesList;
            seriesList=model.cxl();
            ValueAxis valueAxis;
            valueAxis=model.cxn();
            ValueAxis categoryAxis;
            categoryAxis=model.cxf();
            float widthFactor=model.__n535fa30d7e25dd8a49f15367()/100f;
            float spacingFactor=model.__nc2356069e9d1e79ca9243781()/100f;
            float flOrigin;
            if(valueAxis.__n2c624232cdd221771294dfbb())
            {
                flOrigin=(float)model.cxr().axso()-(float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()/(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()-valueAxis.__nf5ca38f748a1d6eaf726b8a4())*model.cxr().axss();
            }
            else
            {
                flOrigin=(float)(model.cxr().axso()-model.cxr().axss())+(float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()/(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()-valueAxis.__nf5ca38f748a1d6eaf726b8a4())*model.cxr().axss();
            }
            ArrayList alPlacement;
            alPlacement=new ArrayList();
            PairedIndex vUnit;
            // The unit and the axis minimum and maximum, cast to int, drive every slot calculation
            // in this overload.
            vUnit=categoryAxis.__n4523540f1504cd17100c4835();
            int iMinDate;
            iMinDate=(int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
            int iMaxDate;
            iMaxDate=(int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
            bool bBetween=categoryAxis.__n5feceb66ffc86f38d952786c()||model.__n624b60c58c9d8bfb6ff1886c();
            int iSlotCnt;
            if(bBetween)
            {
                // The slot count is the number of date units between the axis maximum and minimum,
                // plus one for centred placement so the last date gets its own slot.
                iSlotCnt=ChartLabelLayout3.CalculateDateDifference(vUnit,iMaxDate,iMinDate,model.__n9f14025af0065b30e47e23eb())+1;
            }
            else
            {
                iSlotCnt=ChartLabelLayout3.CalculateDateDifference(vUnit,iMaxDate,iMinDate,model.__n9f14025af0065b30e47e23eb());
                if(iSlotCnt==0)
                {
                    iSlotCnt=1;
                }
            }
            float flSlotWidth;
            flSlotWidth=model.cxr().axsq()/iSlotCnt;
            float vHalfBarWidth;
            vHalfBarWidth=flSlotWidth*widthFactor/(1f+spacingFactor);
            ArrayList alCat;
            // Categories come from the series list's atjc values, grouped by BuildNestedList, and
            // their count replaces pointCount here.
            alCat=ChartLayoutHelper.BuildNestedList((IList)model.cxl().atjc(),model.__n9f14025af0065b30e47e23eb());
            int iCatCnt;
            iCatCnt=alCat.Count;
            ArrayList alTable;
            alTable=new ArrayList();
            ArrayList alBase;
            alBase=new ArrayList();
            for(int k=0;k<iCatCnt;k++)
            {
                int p;
                // Each category must print as an integer; otherwise int.Parse throws a
                // FormatException.
                p=int.Parse(alCat[k].ToString());
                p=ChartLabelLayout3.TruncateDateToUnit(vUnit,p,model.__n9f14025af0065b30e47e23eb());
                int dec;
                // The slot index is the category's distance from the axis minimum in date units,
                // so gaps between dates leave empty slots rather than packing points together.
                dec=ChartLabelLayout3.CalculateDateDifference(vUnit,p,iMinDate,model.__n9f14025af0065b30e47e23eb());
                float flPos;
                flPos=model.cxr().axsm()+(float)(flSlotWidth*dec);
                if(bBetween)
                {
                    flPos+=flSlotWidth/2f;
                }
                PointF[] tmp;
                tmp=ComputeOffsetPoints(model,flPos,vHalfBarWidth,baseline,context);
                alBase.Add(tmp);
            }
            alTable.Add(alBase);
            IList liDat;
            liDat=seriesList.atjl();
            DataPoint2[] fData;
            fData=new DataPoint2[liDat.Count];
            ArrayList alPrevious;
            alPrevious=alBase;
            for(int i=0;i<liDat.Count;i++)
            {
                ChartSeries2 vTmp;
                vTmp=(ChartSeries2)liDat[i];
                int iSeries;
                iSeries=vTmp.axvf();
                PointCollection vItems;
                vItems=vTmp.axuv();
                ArrayList alPara;
                alPara=new ArrayList();
                for(int k=0;k<iCatCnt;k++)
                {
                    int p;
                    p=int.Parse(alCat[k].ToString());
                    p=ChartLabelLayout3.TruncateDateToUnit(vUnit,p,model.__n9f14025af0065b30e47e23eb());
                    int dec;
                    dec=ChartLabelLayout3.CalculateDateDifference(vUnit,p,iMinDate,model.__n9f14025af0065b30e47e23eb());
                    float flPos;
                    flPos=model.cxr().axsm()+(float)(flSlotWidth*dec);
                    if(bBetween)
                    {
                        flPos+=flSlotWidth/2f;
                    }
                    int iRow;
                    iRow=k;
                    if(categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        iRow=iCatCnt-1-k;
                    }
                    DataPoint2 vItem;
                    vItem=vItems.ahyk(iRow);
                    double nDividend=0d;
                    double nDivisor=0d;
                    bool bHasValue=vItem!=null&&!vItem.__n5feceb66ffc86f38d952786c();
                    if(bHasValue)
                    {
                        fData[i]=vItem;
                        nDividend=Math.Abs(vItem.__n3fdba35f04dc8c462986c992());
                        for(int j=0;j<i;j++)
                        {
                            DataPoint2 vBelow;
                            vBelow=((ChartSeries2)liDat[j]).axuv().ahyk(iRow);
                            if(vBelow!=null)
                            {
                                nDividend+=Math.Abs(vBelow.__n3fdba35f04dc8c462986c992());
                            }
                        }
                    }
                    for(int j=0;j<liDat.Count;j++)
                    {
                        DataPoint2 vDenominator;
                        vDenominator=((ChartSeries2)liDat[j]).axuv().ahyk(iRow);
                        // Unlike the index-spaced overload, points with the __n5fe flag set are
                        // left out of the divisor here.
                        if(vDenominator==null||vDenominator.__n5feceb66ffc86f38d952786c())
                        {
                            continue;
                        }
                        nDivisor+=Math.Abs(vDenominator.__n3fdba35f04dc8c462986c992());
                    }
                    float flHeight;
                    if(percent)
                    {
                        // An all-zero category still gets a point, at zero height, so indexes keep lining up.
                        if(nDivisor==0d)
                        {
                            nDividend=0d;
                            nDivisor=1d;
                        }
                        flHeight=(float)nDividend*100f/(float)nDivisor/(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()-valueAxis.__nf5ca38f748a1d6eaf726b8a4())*model.cxr().axss();
                    }
                    else
                    {
                        flHeight=(float)nDividend/(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()-valueAxis.__nf5ca38f748a1d6eaf726b8a4())*model.cxr().axss();
                    }
                    if(valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        flHeight=-flHeight;
                    }
                    PointF[] vCoordinate;
                    vCoordinate=ComputeOffsetPoints(model,flPos,vHalfBarWidth,flOrigin-flHeight,context);
                    alPara.Add(vCoordinate);
                    if(!bHasValue)
                    {
                        continue;
                    }
                    PointF pntBegin;
                    pntBegin=new PointF(0f,0f);
                    PointF[] AlPntPara;
                    // alPrevious always has an entry for every k, because the coordinate is added
                    // before the skip for missing values.
                    AlPntPara=(PointF[])alPrevious[k];
                    int iSide=1;
                    if(model.__n785f3ec7eb32f30b90cd0fcf()<90||model.__n785f3ec7eb32f30b90cd0fcf()>=270)
                    {
                        iSide=0;
                    }
                    pntBegin.X=vCoordinate[iSide].X;
                    pntBegin.Y=(AlPntPara[iSide].Y+vCoordinate[iSide].Y)/2f;
                    alPlacement.Add(new object[]{iSeries,iRow,pntBegin});
                }
                alTable.Add(alPara);
                alPrevious=alPara;
            }
            RenderCurveList(context,model,fData,alTable);
            ChartLayoutEngine.ApplyPlacements(context,model,alPlacement);
        }
    }
