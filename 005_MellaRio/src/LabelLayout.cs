/*
 * Turns each data point of one chart series into a pixel location inside bounds, draws its
 * horizontal and vertical error bars, then draws the connecting path and point markers and returns
 * the points whose label is enabled. The series' axis group picks which pair of axes supplies the
 * category and value ranges. Both ranges map linearly onto bounds, and an axis flag can pass min,
 * max and base through MathHelper.ayjq first. Skipped points keep a null slot in the points list
 * so it stays aligned with data indexes. A single pen is replaced per drawn point, and the last
 * one draws the whole path.
 */
using System;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;
internal partial struct LabelLayout {
   internal static ArrayList BuildLabelPositions (RenderContext2 context, ChartModel3 model, Rectangle bounds, float baseY, double baseValue, int pointCount) {
      ChartModel4 plotArea;
      LegendPosition group;
      ChartSeries2 valueAxis;
      ChartSeries2 categoryAxis;
      double valueMin;
      double valueMax;
      double categoryMin;
      double categoryMax;
      ArrayList labelPoints;
      double categoryWidth;
      int count;
      Pen pen;
      ArrayList points;
      DataPointCollection2 dataPoints;
      int index;
      DataPoint3 point;
      double pointX;
      double pointY;
      double offset;
      BarSeries xErrorBars;
      BarSeries yErrorBars;
      PointF errorOrigin;
      double minusValue;
      double plusValue;
      float minusExtent;
      float plusExtent;
      PointF location;
      LabelInfo labelInfo;
      plotArea = model.mvq ();
      group = model.mwh ();
      // Secondary series read both axes from different plot-area accessors than the default group.
      if (group  ==  LegendPosition.Secondary) {
         categoryAxis = plotArea.__n4a44dc15364204a80fe80e90 ();
         valueAxis = plotArea.ahcu ();
      }
      else {
         categoryAxis = plotArea.ahco ();
         valueAxis = plotArea.ahcv ();
      }
      // The base value is transformed together with the value range, so the base and the axis
      // limits are in the same space before the offset is computed.
      if (valueAxis.__ne7f6c011776e8db7cd330b54 ()) {
         valueMin = MathHelper.ayjq (valueAxis.__nf5ca38f748a1d6eaf726b8a4 ());
         valueMax = MathHelper.ayjq (valueAxis.__nb17ef6d19c7a5b1ee83b907c ());
         baseValue = MathHelper.ayjq (baseValue);
      }
      else {
         valueMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4 ();
         valueMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c ();
      }
      if (categoryAxis.__ne7f6c011776e8db7cd330b54 ()) {
         categoryMin = MathHelper.ayjq (categoryAxis.__nf5ca38f748a1d6eaf726b8a4 ());
         categoryMax = MathHelper.ayjq (categoryAxis.__nb17ef6d19c7a5b1ee83b907c ());
      }
      else {
         categoryMin = categoryAxis.__nf5ca38f748a1d6eaf726b8a4 ();
         categoryMax = categoryAxis.__nb17ef6d19c7a5b1ee83b907c ();
      }
      model.__n9400f1b21cb527d7fa3d3eab ();
      model.__nef2d127de37b942baad06145 ();
      model.mwb ();
      model.__n4b227777d4dd1fc61c6f884f ();
      model.mwd ();
      labelPoints = new ArrayList ();
      // Pixels per category unit, for example a width of 400 over a range of 0 to 10 gives 40.
      categoryWidth = bounds.Width / (categoryMax - categoryMin);
      count = pointCount;
      // With this flag the loop count comes from the category maximum instead of pointCount. With
      // the centring flag one extra slot is added, so 400 / 11 ≈ 36.4 pixels per unit.
      if (categoryAxis.ozo) {
         count = (int) categoryAxis.__nb17ef6d19c7a5b1ee83b907c ();
         if (categoryAxis.__n5feceb66ffc86f38d952786c ()) {
            categoryWidth = bounds.Width / (categoryMax - categoryMin + 1);
         }
      }
      pen = null;
      points = new ArrayList ();
      dataPoints = model.mvy ();
      for (index = 0; index < count; index++) {
         point = dataPoints.GetAt (index);
         // Missing or flagged points add null rather than being dropped, keeping points[index]
         // matched to dataPoints index for the drawing calls.
         if (point  ==  null || point.__n5feceb66ffc86f38d952786c () || point.__n6b86b273ff34fce19d6b804e () || point.yes ()) {
            points.Add (null);
            continue;
         }
         // The previous point's pen is disposed before a new one replaces it, so only one pen is
         // alive at a time.
         if (pen != null) {
            pen.Dispose ();
         }
         pen = LineRenderer.CreatePen (point.yep ());
         // With width 40, x value 3 and minimum 0, X is 120. Centring adds 20 for 140, and a
         // reversed axis mirrors it to bounds.X + 400 - 140.
         pointX = (float) categoryWidth * (point.__n7a61b53701befdae0eeeffae () - categoryMin);
         if (categoryAxis.__n5feceb66ffc86f38d952786c ()) {
            pointX += (float) categoryWidth / 2f;
         }
         if (categoryAxis.__n44cb730c420480a0477b505a ()) {
            pointX = bounds.X + bounds.Width - pointX;
         }
         else {
            pointX = bounds.X + pointX;
         }
         pointY = baseY;
         // Signed pixel distance from the base, for example value 50, base 0, range 0 to 100 and
         // height 200 give 100. It is subtracted from baseY, or added when the value axis is
         // reversed.
         offset = (point.__n8527a891e224136950ff32ca () - baseValue) / (valueMax - valueMin) * bounds.Height;
         xErrorBars = model.mvt ();
         // The error origin gets the same vertical offset as the point, computed before pointY
         // itself is moved.
         errorOrigin = new PointF ((float) pointX, baseY);
         if (valueAxis.__n44cb730c420480a0477b505a ()) {
            errorOrigin.Y += (float) offset;
         }
         else {
            errorOrigin.Y -= (float) offset;
         }
         minusValue = 0;
         plusValue = 0;
         minusExtent = 0;
         plusExtent = 0;
         if (xErrorBars != null) {
            // Only the three handled modes set amounts, and any other mode leaves both sides at
            // zero.
            switch (xErrorBars.__ne7f6c011776e8db7cd330b54 ()) {
            case LabelMode.Custom:
               // Custom amounts are per index, and a list shorter than the data counts as zero for
               // the rest.
               if (xErrorBars.__n4b227777d4dd1fc61c6f884f ().Count > index) {
                  minusValue = xErrorBars.ayli (xErrorBars.__n4b227777d4dd1fc61c6f884f () [index]);
               }
               else {
                  minusValue = 0;
               }
               if (xErrorBars.__nef2d127de37b942baad06145 ().Count > index) {
                  plusValue = xErrorBars.ayli (xErrorBars.__nef2d127de37b942baad06145 () [index]);
               }
               else {
                  plusValue = 0;
               }
               break;
            case LabelMode.Fixed:
               minusValue = xErrorBars.__nd4735e3a265e16eee03f5971 ();
               plusValue = minusValue;
               break;
            // A percentage of the absolute x value, for example 10 with x = -3 gives 0.3 on each
            // side.
            case LabelMode.Percentage:
               minusValue = xErrorBars.__nd4735e3a265e16eee03f5971 () * Math.Abs (point.__n7a61b53701befdae0eeeffae ()) / 100;
               plusValue = minusValue;
               break;
            }
            // Horizontal amounts are in category units, so they scale by pixels per category.
            minusExtent = (float) (minusValue * categoryWidth);
            plusExtent = (float) (plusValue * categoryWidth);
            xErrorBars.ayli (errorOrigin, minusExtent, plusExtent);
         }
         yErrorBars = model.mvs ();
         minusValue = 0;
         plusValue = 0;
         minusExtent = 0;
         plusExtent = 0;
         if (yErrorBars != null) {
            switch (yErrorBars.__ne7f6c011776e8db7cd330b54 ()) {
            case LabelMode.Custom:
               if (yErrorBars.__n4b227777d4dd1fc61c6f884f ().Count > index) {
                  minusValue = yErrorBars.ayli (yErrorBars.__n4b227777d4dd1fc61c6f884f () [index]);
               }
               else {
                  minusValue = 0;
               }
               if (yErrorBars.__nef2d127de37b942baad06145 ().Count > index) {
                  plusValue = yErrorBars.ayli (yErrorBars.__nef2d127de37b942baad06145 () [index]);
               }
               else {
                  plusValue = 0;
               }
               break;
            case LabelMode.Fixed:
               minusValue = yErrorBars.__nd4735e3a265e16eee03f5971 ();
               plusValue = minusValue;
               break;
            case LabelMode.Percentage:
               minusValue = yErrorBars.__nd4735e3a265e16eee03f5971 () * Math.Abs (point.__n8527a891e224136950ff32ca ()) / 100;
               plusValue = minusValue;
               break;
            }
            // Vertical amounts scale like the point offset, for example 5 on a range of 100 with
            // height 200 gives 10 pixels.
            minusExtent = (float) minusValue / (float) (valueMax - valueMin) * bounds.Height;
            plusExtent = (float) plusValue / (float) (valueMax - valueMin) * bounds.Height;
            yErrorBars.ayli (errorOrigin, minusExtent, plusExtent);
         }
         if (valueAxis.__n44cb730c420480a0477b505a ()) {
            pointY += offset;
         }
         else {
            pointY -= offset;
         }
         location = new PointF ((float) pointX, (float) pointY);
         points.Add (location);
         // Each label entry holds model.mwj(), the data index, the pixel location and the category
         // axis.
         labelInfo = point.yeq ();
         if (labelInfo.abnd ()) {
            labelPoints.Add (new object [] {model.mwj (), index, location, categoryAxis});
         }
      }
      // When every point was skipped no pen exists yet, so the series-level pen from model.mvu()
      // is used.
      if (pen  ==  null) {
         pen = LineRenderer.CreatePen (model.mvu ());
      }
      // The path and markers both read the same points list, including its null gaps.
      ChartLayout2.DrawPathSegments (context, model, points, pen, bounds);
      ChartLayout2.DrawVisiblePoints (context, model, points, bounds);
      if (pen != null) {
         pen.Dispose ();
      }
      return labelPoints;
   }
}
