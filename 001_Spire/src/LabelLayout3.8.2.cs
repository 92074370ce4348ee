/*
 * Lays out a stacked line chart for one series and draws its parts. Each series that
 * GetNodesByKindAndTemplates returns for the axis group and the two line templates is stacked
 * point by point into a row of pixel points, and every row is kept in allRows. Only the series
 * passed in gets its error bars, drop lines, markers and path drawn. A second pass reads each
 * category across all rows to draw high-low lines and up/down bars. The returned ArrayList holds
 * one object[] per non-empty point of the passed series.
 */
using System;
using System.Drawing;
using System.Collections;
internal partial struct LabelLayout3
{
/// <summary>
/// bounds is the plot area in pixels, and bottomY is used only as the lower end of drop lines.
/// </summary>
private static ArrayList BuildLayout(RenderContext context, ChartSeries2 series,Rectangle bounds,
                      float bottomY)
  {
    ArrayList labels=new ArrayList();
    ChartModel2 chartData=series.Presentation();
    SymbolSet[] chartTypes=new SymbolSet[2];
    chartTypes[0]=SymbolSet.Line;
    chartTypes[1]=SymbolSet.LineMarkers;
    ArrowType2 axisGroup=series.Mode();
    NodeList nodes=chartData.GetNodeList();
    int nodeCount=nodes.Count;
    // Duration is read as a percentage, so 150 gives a gapRatio of 1.5, which later narrows the
    // up/down bars.
    float gapRatio=series.Duration()/100f;
    AxisRange categoryAxis;
    AxisRange valueAxis;
    ArrayList categories;
    // The primary group takes its category keys from GetNodes, and any other group takes them from
    // GetLinks.
    if(axisGroup==ArrowType2.Primary)
    {
      categoryAxis=chartData.PrimaryCategoryAxis();
      valueAxis=chartData.PrimaryValueAxis();
      categories=ListHelper.GetCategoryKeys(chartData.GetNodeList().GetNodes(),series.Presentation().
       Uses1904DateSystem());
    }
    else
    {
      categoryAxis=chartData.SecondaryCategoryAxis();
      valueAxis=chartData.SecondaryValueAxis();
      categories=ListHelper.GetCategoryKeys(chartData.GetNodeList().GetLinks(),series.Presentation().
       Uses1904DateSystem());
    }
    float baseY=0f;
    // baseY is the pixel row of value zero. On a normal axis with MaxValue 100, MinValue -50, Y 0
    // and Height 300, the result is 100/150*300 = 200, so zero sits 200 px below the top. A
    // reversed axis measures the same distance up from Bottom.
    if(valueAxis.IsReversed())
    {
      baseY=bounds.Bottom-(float)valueAxis.MaxValue/(float)(valueAxis.MaxValue-
       valueAxis.MinValue)*bounds.Height;
    }
    else
    {
      baseY=bounds.Y+(float)valueAxis.MaxValue/(float)(valueAxis.MaxValue-
       valueAxis.MinValue)*bounds.Height;
    }
    bool showDropLines=series.Loop();
    ShapeFormat2 dropLineFormat=series.Start();
    ShapeFormat2 highLowLineFormat=series.End2();
    BorderStyle3 upBarFormat=series.Fill();
    BorderStyle3 downBarFormat=series.Background();
    int categoryCount=categories.Count;
    CropMode baseUnit=categoryAxis.BaseUnit();
    int minCategory=(int)categoryAxis.MinValue,maxCategory=(int)
     categoryAxis.MaxValue;
    int slotCount;
    // In between-categories mode points sit in slot centres, so the span gets one extra slot.
    // Otherwise a zero span is raised to 1, which keeps slotWidth finite.
    if(categoryAxis.IsBetweenCategories()||chartData.HasCrossBetween())
    {
      slotCount=LayoutEngine.GetDateDifference(baseUnit,maxCategory,minCategory,series.Presentation().
       Uses1904DateSystem())+1;
    }
    else
    {
      slotCount=LayoutEngine.GetDateDifference(baseUnit,maxCategory,minCategory,series.Presentation().
       Uses1904DateSystem());
      if(slotCount==0)
      {
        slotCount=1;
      }
    }
    // Example: if GetDateDifference returns 4 in between mode, slotCount is 5, and a width of 500
    // gives a slotWidth of 100.
    double slotWidth=(double)bounds.Width/(double)slotCount;
    float unitWidth=0f;
    ArrayList allRows=new ArrayList();
    IList seriesList=nodes.GetNodesByKindAndTemplates(axisGroup,chartTypes);
    for(int seriesIndex=0;seriesIndex<seriesList.Count;seriesIndex++)
    {
      ChartSeries2 current=(ChartSeries2)seriesList[seriesIndex];
      // stackIndex is the series' position in the filtered list, and only series before it are
      // added into its stacked value.
      int stackIndex=nodes.IndexOfNodeByKindAndTemplates(current,axisGroup,chartTypes);
      int parentIndex=current.IndexInParent();
      // pen starts from the series format and is replaced by each non-null point's format, so the
      // path is drawn with the pen of the last non-null point.
      Pen pen=StrokeDrawing.CreatePen(current.Trigger());
      ArrayList points=new ArrayList();
      for(int pointIndex=0;pointIndex<categoryCount;pointIndex++)
      {
        DataPoint point=current.Values2().GetItem(pointIndex);
        // Null placeholders keep one entry per category, so row lists stay aligned by index for
        // the category pass.
        if(point==null)
        {
          points.Add(null);
          continue;
        }
        pen=StrokeDrawing.CreatePen(point.LineFormat());
        // Category keys must parse as integers. GetPeriodStart snaps the key before its distance
        // from minCategory is measured.
        int category=int.Parse(categories[pointIndex].ToString());
        category=LayoutEngine.GetPeriodStart(baseUnit,category,series.Presentation().Uses1904DateSystem());
        int distance=LayoutEngine.GetDateDifference(baseUnit,category,minCategory,series.Presentation().
         Uses1904DateSystem());
        float offsetX=(float)(slotWidth*distance);
        // unitWidth is the pixel width of one major unit from this category. Only the value from
        // the last processed point is left to size the up/down bars.
        unitWidth=(float)(slotWidth*LayoutEngine.GetDateDifference(baseUnit,LayoutEngine.AddDateInterval(
         categoryAxis.BaseUnit(),categoryAxis.MajorUnitScale(),(int)categoryAxis.MajorUnit(),
         category,series.Presentation().Uses1904DateSystem()),category,series.Presentation().
         Uses1904DateSystem()));
        // The half slot centres the point: with slotWidth 100 and distance 2, offsetX becomes 250.
        if(categoryAxis.IsBetweenCategories()||chartData.HasCrossBetween())
        {
          offsetX+=(float)(slotWidth/2d);
        }
        float pointX;
        if(categoryAxis.IsReversed())
        {
          pointX=bounds.X+bounds.Width-offsetX;
        }
        else
        {
          pointX=bounds.X+offsetX;
        }
        double pointValue=point.Value();
        double stackedValue=pointValue;
        // A value of zero or more stacks on earlier positive values, and a negative value stacks
        // on earlier zero-or-negative ones. With earlier values 3 and -2, a current 5 gives 8 and
        // a current -1 gives -3. The stacked value always has the same sign as pointValue, so the
        // later sign tests on pointValue hold.
        if(pointValue>=0d)
        {
          for(int k=0;k<stackIndex;k++)
          {
            DataPoint other=((ChartSeries2)seriesList[k]).Values2().GetItem(pointIndex);
            if(other!=null)
            {
              double otherValue=other.Value();
              if(otherValue>0d)
              {
                stackedValue+=otherValue;
              }
            }
          }
        }
        else
        {
          for(int k=0;k<stackIndex;k++)
          {
            DataPoint other=((ChartSeries2)seriesList[k]).Values2().GetItem(pointIndex);
            if(other!=null)
            {
              double otherValue=other.Value();
              if(otherValue<=0d)
              {
                stackedValue+=otherValue;
              }
            }
          }
        }
        // At this point pointY is only a pixel length. It becomes a screen Y after the error point
        // is placed.
        float pointY=(float)Math.Abs(stackedValue)/
         (float)(valueAxis.MaxValue-valueAxis.MinValue)*bounds.Height;
        ValueSeries errorBars=series.Path();
        PointF errorPoint=new PointF(pointX,baseY);
        double plusValue=0d;
        double minusValue=0d;
        float plusLength=0f;
        float minusLength=0f;
        // Error values are worked out for every stacked series, but they are rendered only for the
        // passed series.
        if(errorBars!=null&&!point.IsEmpty())
        {
          LabelMode valueType=errorBars.ValueType();
          if(valueType==LabelMode.Custom)
          {
            double errorValue=0d;
            try
            {
              // An index past the end of the list gives 0.
              if(errorBars.PlusValues().Count<=pointIndex)
              {
                errorValue=0d;
              }
              else
              {
                errorValue=Convert.ToDouble(errorBars.PlusValues()[pointIndex]);
              }
            }
            catch(Exception ex){GraphicsUtils.LogException(ex);}
            plusValue=errorValue;
            try
            {
              if(errorBars.MinusValues().Count<=pointIndex)
              {
                errorValue=0d;
              }
              else
              {
                errorValue=Convert.ToDouble(errorBars.MinusValues()[pointIndex]);
              }
            }
            catch(Exception ex){GraphicsUtils.LogException(ex);}
            minusValue=errorValue;
          }
          else
          if(valueType==LabelMode.FixedValue)
          {
            plusValue=errorBars.Value();
            minusValue=plusValue;
          }
          else
          if(valueType==LabelMode.Percentage)
          {
            // Example: Value 10 and pointValue -40 give 4 in both directions.
            plusValue=errorBars.Value()*Math.Abs(pointValue)/100d;
            minusValue=plusValue;
          }
          plusLength=(float)plusValue/(float)(valueAxis.MaxValue-valueAxis.MinValue)*bounds.Height;
          minusLength=(float)minusValue/(float)(valueAxis.MaxValue-valueAxis.MinValue)*bounds.Height;
          // errorPoint is offset from the zero line while pointY is still a length. Converting
          // pointY before this block would apply the offset twice.
          if(valueAxis.IsReversed())
          {
            if(pointValue<0d)
            {
              errorPoint.Y-=pointY;
            }
            else
            {
              errorPoint.Y+=pointY;
            }
          }
          else
          {
            if(pointValue<0d)
            {
              errorPoint.Y+=pointY;
            }
            else
            {
              errorPoint.Y-=pointY;
            }
          }
        }
        if(current.Equals(series)&&errorBars!=null&&!point.IsEmpty())
        {
          errorBars.Render(errorPoint,plusLength,minusLength);
        }
        // Screen Y grows downward, so on a normal axis positive values go up from baseY and
        // negative values go down. A reversed axis swaps the directions.
        if(valueAxis.IsReversed())
        {
          if(pointValue<0d)
          {
            pointY=baseY-pointY;
          }
          else
          {
            pointY=baseY+pointY;
          }
        }
        else
        {
          if(pointValue<0d)
          {
            pointY=baseY+pointY;
          }
          else
          {
            pointY=baseY-pointY;
          }
        }
        PointF location=new PointF(pointX,pointY);
        // Non-null points are kept in ascending X order. The new location goes before the first
        // non-null point with a larger X, or at the end if there is none. Nulls are skipped in the
        // comparison and stay where they are.
        if(points.Count==0)
        {
          points.Add(location);
        }
        else
        {
          int insertAt;
          for(insertAt=0;insertAt<points.Count;insertAt++)
          {
            if(points[insertAt]!=null)
            {
              PointF existing=(PointF)points[insertAt];
              if(location.X<existing.X)
              {
                points.Insert(insertAt,location);
                break;
              }
            }
          }
          if(insertAt==points.Count)
          {
            points.Add(location);
          }
        }
        // Drop lines, markers and labels come only from the passed series. Other rows serve
        // stacking and the category pass.
        if(current.Equals(series))
        {
          if(showDropLines)
          {
            StrokeDrawing.DrawSegment(context,pointX,pointY,pointX,bottomY,dropLineFormat);
          }
          ParagraphLayout.DrawBulletGlyph(context,pointX,pointY,point.Marker(),
           (float)point.Marker().Size());
          if(!point.IsEmpty())
          {
            // Each label entry holds, in order, the owning index, the point index, the pixel
            // location and the category axis.
            object[] label=new object[4];
            label[0]=parentIndex;
            label[1]=pointIndex;
            label[2]=location;
            label[3]=categoryAxis;
            labels.Add(label);
          }
        }
      }
      if(current.Equals(series))
      {
        RenderPathSegments(context,current,points,pen,bounds);
      }
      allRows.Add(points);
    }
    // The category pass reads the same list index from every row and skips rows with no point
    // there.
    for(int categoryIndex=0;categoryIndex<categoryCount;categoryIndex++)
    {
      bool hasMax=false;
      bool hasMin=false;
      float maxY=0f;
      float minY=0f;
      float lineX=0f;
      bool hasFirst=false;
      bool hasLast=false;
      float firstY=0f;
      float lastY=0f;
      for(int rowIndex=0;rowIndex<allRows.Count;rowIndex++)
      {
        ArrayList rowPoints=(ArrayList)allRows[rowIndex];
        if(rowPoints.Count<=categoryIndex||rowPoints[categoryIndex]==null)
        {
          continue;
        }
        PointF rowPoint=(PointF)rowPoints[categoryIndex];
        lineX=rowPoint.X;
        // maxY ends as the largest screen Y and minY as the smallest. minY is set only once a
        // second point is seen.
        if(!hasMax)
        {
          maxY=rowPoint.Y;
          hasMax=true;
        }
        else
        if(!hasMin)
        {
          if(maxY<rowPoint.Y)
          {
            minY=maxY;
            maxY=rowPoint.Y;
          }
          else
          {
            minY=rowPoint.Y;
          }
          hasMin=true;
        }
        else
        {
          if(maxY<rowPoint.Y)
          {
            maxY=rowPoint.Y;
          }
          if(minY>rowPoint.Y)
          {
            minY=rowPoint.Y;
          }
        }
        // Up/down bars compare the first row with the last row.
        if(rowIndex==0)
        {
          firstY=rowPoint.Y;
          hasFirst=true;
        }
        else
        if(rowIndex==allRows.Count-1)
        {
          lastY=rowPoint.Y;
          hasLast=true;
        }
      }
      // A high-low line needs at least two points in the category. lineX is the X of the last row
      // that has a point. FitWithin receives lineX twice by ref, and the segment is drawn only
      // when it returns true.
      if(series.Reversed()&&hasMax&&hasMin&&FitWithin(bounds,ref lineX,ref maxY,ref lineX,ref minY))
      {
        StrokeDrawing.DrawSegment(context,lineX,maxY,lineX,minY,highLowLineFormat);
      }
      // With a single row, index 0 takes the first branch, so hasLast stays false and no bar is
      // drawn. Bars need two or more rows with points.
      if(series.MinDelay()&&hasFirst&&hasLast)
      {
        // Example: unitWidth 60 and gapRatio 1.5 give 60/2.5 = 24 px, truncated to an int.
        int barWidth=(int)(unitWidth/(1f+gapRatio));
        RectangleF barRect=new RectangleF();
        // When firstY <= lastY, the first row's point is drawn at or above the last row's and the
        // bar uses downBarFormat. Otherwise it uses upBarFormat. Either way the rectangle spans
        // the two Y values and is centred on lineX.
        if(firstY<=lastY)
        {
          barRect.Width=barWidth;
          barRect.Height=lastY-firstY;
          barRect.X=lineX-barRect.Width/2f;
          barRect.Y=firstY;
          DrawCellBackground(context,downBarFormat,barRect);
        }
        else
        {
          barRect.Width=barWidth;
          barRect.Height=firstY-lastY;
          barRect.X=lineX-barRect.Width/2f;
          barRect.Y=lastY;
          DrawCellBackground(context,upBarFormat,barRect);
        }
      }
    }
    return labels;
  }
}
