/*
 * Lays out the stacked line series of one axis group inside a rectangle and returns the plotted
 * points of the requested series. Each series of the group returned for the two stacked line types
 * is walked category by category. Each value is stacked on the same-sign values of the series
 * below it and turned into pixels. Error bars, drop lines and markers are recorded, and the series
 * is drawn, only for the requested series. Every series' point row is kept, so a final pass over
 * categories can add high-low lines and up/down bars across the series.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2 {
  /// <summary>
  /// Returns one object array per plotted point of the given series: series index, point index,
  /// pixel location and category axis.
  /// </summary>
  static ArrayList RenderSeries(RenderContext2 context, ChartSeries3 series, Rectangle bounds, float baseLineY) {
    ChartModel2 chart = series.Chart();
    ChartType_Chart[] stackedTypes = new ChartType_Chart[2] {
      ChartType_Chart.LineStacked, ChartType_Chart.LineStackedWithDataMarkers };
    ChartGrouping group = series.AxisGroup();
    ChartBuilder allSeries = chart.Series();
    float gapRatio = series.GapWidth() / 100f;
    AxisScale categoryAxis;
    AxisScale valueAxis;
    ArrayList categories;
    if ( group == ChartGrouping.Primary ) {
      categoryAxis = chart.PrimaryCategoryAxis();
      valueAxis = chart.PrimaryValueAxis();
      categories = ChartLayoutHelper2.CollectDescendants( chart.Series().PrimaryCategories(),
          chart.IsDateAxis() );
    } else {
      categoryAxis = chart.SecondaryCategoryAxis();
      valueAxis = chart.SecondaryValueAxis();
      categories = ChartLayoutHelper2.CollectDescendants( chart.Series().SecondaryCategories(),
          chart.IsDateAxis() );
    }
    // Pixel Y of value zero, found from the share of the axis range above zero; e.g. Max 100, Min
    // -50, height 300 gives Y + 200, or Bottom - 200 when the axis is reversed.
    float zeroY;
    if ( valueAxis.IsReversed() )
      zeroY = bounds.Bottom - ( float )valueAxis.Max() /
          ( float )( valueAxis.Max() - valueAxis.Min() ) * bounds.Height;
    else
      zeroY = bounds.Y + ( float )valueAxis.Max() /
          ( float )( valueAxis.Max() - valueAxis.Min() ) * bounds.Height;
    double valueMin = valueAxis.Min();
    double valueMax = valueAxis.Max();
    bool hasDropLines = series.HasDropLines();
    OutlineFormat dropLines = series.DropLines();
    OutlineFormat highLowLines = series.HighLowLines();
    AxisLabel upBars = series.UpBars();
    AxisLabel downBars = series.DownBars();
    int categoryCount = categories.Count;
    SeriesRange baseUnit = categoryAxis.BaseUnit();
    int axisMin = ( int )categoryAxis.Min();
    int axisMax = ( int )categoryAxis.Max();
    int slotCount;
    if ( categoryAxis.IsBetweenCategories() || chart.HasBarSeries() ) {
      slotCount = AxisLabelLayout.GetCategoryOffset( baseUnit, axisMax, axisMin, chart.IsDateAxis() ) + 1;
    } else {
      slotCount = AxisLabelLayout.GetCategoryOffset( baseUnit, axisMax, axisMin, chart.IsDateAxis() );
      if ( slotCount == 0 )
        slotCount = 1;
    }
    double slotWidth = ( double )bounds.Width / ( double )slotCount;
    float majorWidth = 0f;
    ArrayList result = new ArrayList();
    ArrayList pointRows = new ArrayList();
    IList groupSeries = allSeries.GetSeries( group, stackedTypes );
    for ( int seriesIndex = 0; seriesIndex < groupSeries.Count; seriesIndex++ ) {
      ChartSeries3 current = ( ChartSeries3 )groupSeries[seriesIndex];
      int stackIndex = allSeries.GetStackIndex( current, group, stackedTypes );
      int currentIndex = current.Index();
      ArrayList points = new ArrayList();
      // Hidden and blank points are left out of the sum and of the division.
      double mean = 0d;
      int averagedCount = 0;
      for ( int k = 0; k < categoryCount; k++ ) {
        DataPoint3 row = current.Points().GetPoint( k );
        if ( row != null && !row.IsBlank() && !row.IsHidden() ) {
          mean += row.Value();
          averagedCount++;
        }
      }
      // Without this guard a series whose points are all blank, hidden or missing would divide by
      // zero.
      if (averagedCount > 0) {
        mean /= averagedCount;
      }
      for ( int pointIndex = 0; pointIndex < categoryCount; pointIndex++ ) {
        DataPoint3 point = current.Points().GetPoint( pointIndex );
        // A null placeholder is kept for missing or blank points; the category pass skips nulls.
        if ( point == null || point.IsBlank() ) {
          points.Add( null );
          continue;
        }
        // Category values must be integer text; anything else makes int.Parse throw.
        int category = int.Parse( categories[pointIndex].ToString() );
        category = AxisLabelLayout.AlignToBaseUnit( baseUnit, category, chart.IsDateAxis() );
        int offset = AxisLabelLayout.GetCategoryOffset( baseUnit, category, axisMin, chart.IsDateAxis() );
        float position = ( float )( slotWidth * offset );
        majorWidth = ( float )( slotWidth * AxisLabelLayout.GetCategoryOffset( baseUnit,
            AxisLabelLayout.NextMajorValue( categoryAxis.BaseUnit(), categoryAxis.MajorTimeUnit(),
                ( int )categoryAxis.MajorUnit(), category, chart.IsDateAxis() ),
            category, chart.IsDateAxis() ) );
        if ( categoryAxis.IsBetweenCategories() || chart.HasBarSeries() )
          position += ( float )( slotWidth / 2d );
        float x;
        if ( categoryAxis.IsReversed() )
          x = bounds.X + bounds.Width - position;
        else
          x = bounds.X + position;
        double value = point.Value();
        double stacked = value;
        // Positive values stack on the positive values of lower series and negative values on the
        // non-positive ones; e.g. lower values 3, -2 and 5 with a value of 4 give 12, while a
        // value of -1 gives -3.
        if ( value >= 0d ) {
          for ( int k = 0; k < stackIndex; k++ ) {
            DataPoint3 below = ( ( ChartSeries3 )groupSeries[k] ).Points().GetPoint( pointIndex );
            if ( below == null )
              continue;
            double belowValue = below.Value();
            if ( belowValue > 0d )
              stacked += belowValue;
          }
        } else {
          for ( int k = 0; k < stackIndex; k++ ) {
            DataPoint3 below = ( ( ChartSeries3 )groupSeries[k] ).Points().GetPoint( pointIndex );
            if ( below == null )
              continue;
            double belowValue = below.Value();
            if ( belowValue <= 0d )
              stacked += belowValue;
          }
        }
        // Distance from the zero line in pixels; e.g. stacked 12, range 150 and height 300 give
        // 24.
        float height = ( float )Math.Abs( stacked ) /
            ( float )( valueAxis.Max() - valueAxis.Min() ) * bounds.Height;
        DataLabel4 errorBars = series.ErrorBars();
        PointF barOrigin = new PointF( x, zeroY );
        float plus = 0f;
        float minus = 0f;
        // Lengths convert data amounts to pixels as pixels per tick interval divided by the major
        // unit; e.g. height 300, six ticks, major unit 20 and amount 10 give 60 / 20 * 10 = 30.
        if ( errorBars != null ) {
          double length;
          switch ( errorBars.Type() ) {
            case LabelPosition2.Custom: {
              double amount = 0d;
              // A failed read or conversion is logged and leaves amount unchanged.
              try {
                amount = errorBars.PlusValues().Count > pointIndex
                    ? Convert.ToDouble( errorBars.PlusValues()[pointIndex] ) : 0d;
              } catch ( Exception ex ) {
                ErrorLogger.Log( ex );
              }
              length = bounds.Height / ( valueAxis.Ticks.Count - 1 ) * ( amount / valueAxis.MajorUnit() );
              float.TryParse( length.ToString(), out plus );
              try {
                amount = errorBars.MinusValues().Count > pointIndex
                    ? Convert.ToDouble( errorBars.MinusValues()[pointIndex] ) : 0d;
              } catch ( Exception ex ) {
                ErrorLogger.Log( ex );
              }
              length = bounds.Height / ( valueAxis.Ticks.Count - 1 ) * ( amount / valueAxis.MajorUnit() );
              float.TryParse( length.ToString(), out minus );
              break;
            }
            case LabelPosition2.Fixed:
              length = bounds.Height / ( valueAxis.Ticks.Count - 1 ) *
                  ( errorBars.Value() / valueAxis.MajorUnit() );
              float.TryParse( length.ToString(), out plus );
              minus = plus;
              break;
            case LabelPosition2.Percentage:
              length = bounds.Height / ( valueAxis.Ticks.Count - 1 ) *
                  ( point.Value() / valueAxis.MajorUnit() * ( errorBars.Value() / 100d ) );
              float.TryParse( length.ToString(), out plus );
              minus = plus;
              break;
            case LabelPosition2.StandardDeviation: {
              length = bounds.Height / ( valueAxis.Ticks.Count - 1 ) * errorBars.Value();
              float.TryParse( length.ToString(), out plus );
              minus = plus;
              float meanY = baseLineY - ( float )( mean / ( valueMax - valueMin ) * bounds.Height );
              if ( current.Equals( series ) )
                errorBars.AddBar( new PointF( barOrigin.X, meanY ), plus, minus );
              break;
            }
            // Standard error bars have a fixed length: 1.2 tick intervals when the plot is at
            // least as wide as it is tall, otherwise 0.8.
            case LabelPosition2.StandardError:
              if ( bounds.Height <= bounds.Width )
                plus = ( float )( bounds.Height / ( valueAxis.Ticks.Count - 1 ) * 1.2 );
              else
                plus = ( float )( bounds.Height / ( valueAxis.Ticks.Count - 1 ) * 0.8 );
              minus = plus;
              break;
          }
          // Moves the bar origin from the zero line to the point's end, using the same direction
          // rules as pointY below.
          if ( errorBars.Type() != LabelPosition2.StandardDeviation ) {
            if ( valueAxis.IsReversed() ) {
              if ( value < 0d )
                barOrigin.Y -= height;
              else
                barOrigin.Y += height;
            } else {
              if ( value < 0d )
                barOrigin.Y += height;
              else
                barOrigin.Y -= height;
            }
          }
        }
        if ( errorBars != null && current.Equals( series ) &&
            errorBars.Type() != LabelPosition2.StandardDeviation )
          errorBars.AddBar( barOrigin, plus, minus );
        float pointY;
        if ( valueAxis.IsReversed() )
          pointY = value < 0d ? zeroY - height : zeroY + height;
        else
          pointY = value < 0d ? zeroY + height : zeroY - height;
        PointF location = new PointF( x, pointY );
        // Inserts before the first non-null point with a larger X, so the row stays ordered left
        // to right; if none is larger, the point is appended.
        if ( points.Count == 0 ) {
          points.Add( location );
        } else {
          int insertAt = 0;
          for ( ; insertAt < points.Count; insertAt++ ) {
            if ( points[insertAt] != null && location.X < ( ( PointF )points[insertAt] ).X ) {
              points.Insert( insertAt, location );
              break;
            }
          }
          if ( insertAt == points.Count )
            points.Add( location );
        }
        // Only the requested series gets drop lines, marker moves and result entries; the other
        // series are computed for stacking and for the category pass.
        if ( current.Equals( series ) ) {
          if ( hasDropLines )
            dropLines.AddLine( x, pointY, x, baseLineY );
          point.Marker().MoveTo( ( float )x, ( float )pointY );
          result.Add( new object[] { currentIndex, pointIndex, location, categoryAxis } );
        }
      }
      if ( current.Equals( series ) )
        DrawRadarSeries( context, current, points, bounds );
      pointRows.Add( points );
    }
    // For each category, gathers that entry from every series row. maxY keeps the largest pixel Y
    // and minY the smallest, and both need at least two rows with a point.
    for ( int category = 0; category < categoryCount; category++ ) {
      bool hasMax = false;
      bool hasMin = false;
      float maxY = 0f;
      float minY = 0f;
      float centerX = 0f;
      bool hasFirst = false;
      bool hasLast = false;
      float firstY = 0f;
      float lastY = 0f;
      for ( int row = 0; row < pointRows.Count; row++ ) {
        ArrayList rowPoints = ( ArrayList )pointRows[row];
        if ( rowPoints.Count <= category || rowPoints[category] == null )
          continue;
        PointF location = ( PointF )rowPoints[category];
        centerX = location.X;
        if ( !hasMax ) {
          maxY = location.Y;
          hasMax = true;
        } else if ( !hasMin ) {
          if ( maxY < location.Y ) {
            minY = maxY;
            maxY = location.Y;
          } else {
            minY = location.Y;
          }
          hasMin = true;
        } else {
          if ( maxY < location.Y )
            maxY = location.Y;
          if ( minY > location.Y )
            minY = location.Y;
        }
        // First and last come only from row 0 and the final row. A single row never sets hasLast,
        // so up/down bars need at least two rows.
        if ( row == 0 ) {
          firstY = location.Y;
          hasFirst = true;
        } else if ( row == pointRows.Count - 1 ) {
          lastY = location.Y;
          hasLast = true;
        }
      }
      if ( series.HasHighLowLines() && hasMax && hasMin )
        highLowLines.AddLine( centerX, maxY, centerX, minY );
      if ( series.HasUpDownBars() && hasFirst && hasLast ) {
        // Bar width is the major width shrunk by the gap; e.g. 100 pixels with a gap width of 150
        // give 100 / 2.5 = 40.
        int barWidth = ( int )( majorWidth / ( 1f + gapRatio ) );
        RectangleF barBounds = default( RectangleF );
        // When the first series' point is at or above the last one on screen, the box uses the
        // down-bar format; otherwise it uses the up-bar format.
        if ( firstY <= lastY ) {
          barBounds.Width = ( float )barWidth;
          barBounds.Height = lastY - firstY;
          barBounds.X = centerX - barBounds.Width / 2f;
          barBounds.Y = firstY;
          ClampLabelBounds( context, downBars, barBounds );
        } else {
          barBounds.Width = ( float )barWidth;
          barBounds.Height = firstY - lastY;
          barBounds.X = centerX - barBounds.Width / 2f;
          barBounds.Y = lastY;
          ClampLabelBounds( context, upBars, barBounds );
        }
      }
    }
    // The result holds entries for the requested series only, in category order, with blank points
    // left out.
    return result;
  }
}
