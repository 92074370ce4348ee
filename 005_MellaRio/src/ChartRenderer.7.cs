internal partial struct ChartRenderer
{
 /// <summary>
 /// Lays out one category row per entry of the category list, turns every visible point into a bar
 /// segment, and collects one label per segment. Labels are rendered only after every row is drawn.
 /// </summary>
 private static void LayoutSeries(ShapeContext context, ChartModel chart, float baseAngle,
 double offset)
 {
 AxisCollection axes = chart.aioo();
 AxisScale valueScale = chart.aioq();
 AxisScale categoryScale = chart.aioj();
 System.Collections.ArrayList labels = new System.Collections.ArrayList();
 int categoryMax = (int)categoryScale.__nb17ef6d19c7a5b1ee83b907c();
 int categoryMin = (int)categoryScale.__nf5ca38f748a1d6eaf726b8a4();
 AxisInfo categoryInfo = categoryScale.__nd4735e3a265e16eee03f5971();
 // Category count is the span between the axis maximum and minimum, plus one so both ends count.
 // It divides the full height into equal rows.
 int categoryCount = LayoutMath.srb(categoryInfo, categoryMax, categoryMin,
 chart.__n9f14025af0065b30e47e23eb()) + 1;
 float rowHeight = chart.aiou().aehg() / categoryCount;
 float barHeight = chart.aiou().aehe(true, categoryCount, 1);
 float radius = chart.aiou().aehj();
 // The gap is a percentage of the bar height. For example, bar height 40 with a setting of 25
 // gives a gap of 10, split evenly above and below the bar.
 float gap = barHeight * chart.__nb7a56873cd771f2c446d369b() / 100f;
 System.Collections.ArrayList categories = ArrayHelper2.avkx(chart.aioo().nbw(),
 chart.__n9f14025af0065b30e47e23eb());
 int rowCount = categories.Count;
 for(int row = 0; row < rowCount; row++)
 {
 System.Collections.ArrayList segments = new System.Collections.ArrayList();
 int category = int.Parse(categories[row].ToString());
 category = LayoutMath.sqz(categoryInfo, category, chart.__n9f14025af0065b30e47e23eb());
 int position = LayoutMath.srb(categoryInfo, category,
 (int)categoryScale.__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
 float rowOffset = (float)(rowHeight * position);
 float top = rowOffset + gap / 2f;
 // The offset is measured downward from the aehd() reference. For example, row height 50, position
 // 2 and gap 10 give 105, so top = aehd() - 105.
 top = chart.aiou().aehd() - top;
 System.Collections.IList elements = axes.ncf();
 for(int index = 0; index < elements.Count; index++)
 {
 ChartElement element = (ChartElement)elements[index];
 int elementId = element.aekh();
 BarGroup group = element.aejt();
 int pointIndex = row;
 if(categoryScale.__n2c624232cdd221771294dfbb())
 pointIndex = rowCount - 1 - pointIndex;
 DataPoint point = group.fzi(pointIndex);
 if(point == null || point.__n5feceb66ffc86f38d952786c())
 continue;
 double total = CurrencyFormatter.achw(elements, pointIndex);
 // A category whose total is zero has no share to divide, so the point is skipped.
 if(total == 0d)
 continue;
 double value = point.__n8527a891e224136950ff32ca();
 double cumulativeValue;
 if(!CurrencyFormatter.achw(ref value, out cumulativeValue, elements, index,
 pointIndex, valueScale, total))
 continue;
 // Size and cumulative length are the percentage of the total, divided by the value axis span and
 // multiplied by aehe(). For example, value 25 of total 100 on a 0–100 axis, with aehe() of 200,
 // gives 25*100/100/100*200 = 50.
 float size = (float)value * 100f / (float)total / (float)(valueScale.
 __nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) *
 chart.aiou().aehe();
 float cumulative = (float)cumulativeValue * 100f / (float)total / (float)(valueScale.
 __nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) *
 chart.aiou().aehe();
 float start;
 // On a reversed value axis, segments grow from baseAngle in the negative direction, so the sweep
 // is negated.
 if(valueScale.__n2c624232cdd221771294dfbb())
 {
 start = baseAngle - (cumulative - size);
 size = -size;
 }
 else
 {
 start = baseAngle + (cumulative - size);
 }
 object[] segment = new object[5];
 segment[0] = point;
 segment[1] = (object)top;
 segment[2] = (object)start;
 segment[3] = (object)size;
 segment[4] = (object)cumulativeValue;
 // Segments are kept sorted here rather than drawn at once. Drawing them in sorted order after the
 // element loop fixes the paint order within the row.
 InsertSegment(value, segment, segments, valueScale);
 System.Drawing.PointF anchor = ComputeLabelAnchor(chart, top, barHeight, radius, start, size);
 object[] label = new object[3];
 label[0] = (object)elementId;
 label[1] = (object)pointIndex;
 label[2] = (object)anchor;
 labels.Add((object)label);
 }
 for(int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
 {
 object[] segment = (object[])segments[segmentIndex];
 DataPoint segmentPoint = (DataPoint)segment[0];
 LayoutPoint(context, segmentPoint, chart, (float)segment[1], barHeight, radius,
 (float)segment[2], (float)segment[3], (double)segment[4]);
 }
 segments.Clear();
 }
 RenderLabels(context, chart, labels);
 }
 /// <summary>
 /// Keeps the list sorted by ascending segment end (start + sweep). For example, existing ends 10
 /// and 30 and a new end of 20 put the new segment at index 1.
 /// </summary>
 private static void InsertSegment(double value, object[] segment, System.Collections.ArrayList
 segments, AxisScale scale)
 {
 scale.aozy();
 float end = (float)segment[2] + (float)segment[3];
 if(segments.Count == 0)
 {
 segments.Add((object)segment);
 return;
 }
 for(int index = 0; index < segments.Count; index++)
 {
 object[] current = (object[])segments[index];
 float currentEnd = (float)current[2] + (float)current[3];
 if(end < currentEnd)
 {
 segments.Insert(index, (object)segment);
 return;
 }
 // On equal ends, a reversed scale puts positive values before the existing segment. Otherwise
 // negative values go before it, and everything else goes after it.
 if(end == currentEnd)
 {
 if(scale.__n2c624232cdd221771294dfbb())
 {
 if(value > 0d)
 {
 segments.Insert(index, (object)segment);
 return;
 }
 segments.Insert(index + 1, (object)segment);
 return;
 }
 if(value < 0d)
 {
 segments.Insert(index, (object)segment);
 return;
 }
 segments.Insert(index + 1, (object)segment);
 return;
 }
 // This is reached only when the new end is past every existing end, so the segment is appended.
 if(index == segments.Count - 1)
 {
 segments.Add((object)segment);
 return;
 }
 }
 }
 /// <summary>
 /// Positions a callout from the segment end's distance to the middle value. The quadrant depends
 /// on which side of the middle the end falls and whether the sweep runs backward. For example,
 /// middle 100, start 120 and sweep -40 give end 80, distance 40 and quadrant 0.
 /// </summary>
 private static System.Drawing.PointF ComputeCalloutPoint(ChartModel chart, float top, float height,
 float radius, float start, float sweep)
 {
 float end = start + sweep;
 float middle = chart.aiou().aehi();
 float distance;
 int quadrant;
 if(end <= middle)
 {
 distance = 2f * (middle - end);
 quadrant = start > end ? 0 : 3;
 }
 else
 {
 distance = 2f * (end - middle);
 quadrant = start > end ? 1 : 2;
 }
 System.Drawing.PointF callout = ArcPointCalculator.amry(chart, top, distance, radius, quadrant);
 System.Drawing.PointF basePoint = ArcPointCalculator.amry(chart, top, 1f, radius, 0);
 // The depth is radius times the sine of the chart angle, which is given in degrees and converted
 // to radians. The returned Y is centred on the bar height plus that depth, below the base point.
 float depth = radius * (float)System.Math.Sin(chart.
 __n5f9c4ab08cac7457e9111a30() * 3.141592653589793 / 180d);
 return new System.Drawing.
 PointF(callout.X, basePoint.Y - (height + depth) / 2f);
 }
 /// <summary>
 /// Anchors a label at the middle of the sweep, vertically halfway down the bar. For example, start
 /// 60, sweep 20 and middle 100 give midpoint 70, distance 60 and quadrant 0.
 /// </summary>
 private static System.Drawing.PointF ComputeLabelAnchor(ChartModel chart, float top, float height,
 float radius, float start, float sweep)
 {
 float distance;
 start += sweep / 2f;
 float middle;
 middle = chart.aiou().aehi();
 if(start <= middle)
 {
 distance = 2f * (middle - start);
 return ArcPointCalculator.amry(chart, top - height / 2f, distance, radius, 0);
 }
 distance = 2f * (start - middle);
 return ArcPointCalculator.amry(chart, top - height / 2f, distance, radius, 1);
 }
 /// <summary>
 /// Each label entry holds the element id, the point index and an anchor. These locate the point's
 /// layout, and the measured size is centred on the anchor.
 /// </summary>
 private static void RenderLabels(ShapeContext context, ChartModel chart, System.Collections.ArrayList labels)
 {
 AxisCollection axes;
 int index;
 object[] entry;
 int elementId, pointIndex;
 System.Drawing.PointF center;
 ElementLayout layout;
 System.Drawing.SizeF size;
 axes = chart.aioo();
 for(index = 0; index < labels.Count; index++)
 {
 entry = (object[])labels[index];
 elementId = (int)entry[0];
 pointIndex = (int)entry[1];
 center = (System.Drawing.PointF)entry[2];
 layout = axes.
 nbz(elementId).aejt().fzi(pointIndex).aoxg();
 size = LabelMetrics.vuo(context, chart.aioj(), axes, elementId, pointIndex,
 (int)chart.aiou().aehe());
 // The rectangle is centred on the anchor, and its corner and size are truncated to whole pixels.
 layout.aset().
 fzv = new System.Drawing.Rectangle((int)(center.X -
 size.Width / 2f), (int)(center.Y - size.Height / 2f),
 (int)size.Width, (int)size.Height);
 layout.aset().gas();
 LabelMetrics.vuo(context, chart.aioj(), axes, elementId, pointIndex,
 layout.aset().fzu);
 }
 }
 /// <summary>
 /// Chooses the drawing for the element's step kind. Box and Cylinder keep both scales at 1, while
 /// the pyramid and cone kinds first narrow the scales. Any other kind draws nothing.
 /// </summary>
 private static void LayoutPoint(ShapeContext context, DataPoint point, ChartModel chart, float top, float height, float radius, float start, float sweep, double endValue)
 {
 ChartElement element;
 double startScale, endScale;
 StepKind kind;
 element = point.aoxc().fzi();
 startScale = 1d;
 endScale = 1d;
 kind = element.__ne629fa6598d732768f7c726b();
 switch(kind)
 {
 case StepKind.Box:
  DrawCubeFaces(context, point, chart, top, height, radius, start, sweep, (float)startScale, (float)endScale);
  return;
 case StepKind.PyramidToPoint:
  ScaleToPoint(element, point, endValue, ref startScale, ref endScale);
  DrawCubeFaces(context, point, chart, top, height, radius, start,
  sweep, (float)startScale, (float)endScale);
  return;
 case StepKind.PyramidToMaximum:
  ScaleToMaximum(element, point, endValue, ref startScale, ref endScale);
  DrawCubeFaces(context, point, chart, top, height, radius, start,
  sweep, (float)startScale, (float)endScale);
  return;
 case StepKind.Cylinder:
  DrawRingSegments(context, point, chart, top, height, radius, start, sweep, (float)startScale, (float)endScale);
  return;
 case StepKind.ConeToPoint:
  ScaleToPoint(element, point, endValue, ref startScale, ref endScale);
  DrawRingSegments(context, point, chart, top, height, radius, start,
  sweep, (float)startScale, (float)endScale);
  return;
 case StepKind.ConeToMaximum:
  ScaleToMaximum(element, point, endValue, ref startScale, ref endScale);
  DrawRingSegments(context, point, chart, top, height, radius, start,
  sweep, (float)startScale, (float)endScale);
  return;
 }
 }
 private static void ScaleToPoint(ChartElement element, DataPoint point, double endValue, ref double startScale, ref double endScale)
 {
 // Without either total flag set, the shape tapers fully: the start scale is 0 and the end scale
 // stays at 1.
 if(!element.aekl() && !element.aekn())
 {
 startScale = 0d;
 return;
 }
 double positiveTotal, negativeTotal;
 ArcPointCalculator.amrx(element.aekg(), point.aoxi(), out positiveTotal, out negativeTotal);
 ScaleByTotal(point, positiveTotal, negativeTotal, endValue, ref startScale, ref endScale);
 }
 private static void ScaleToMaximum(ChartElement element, DataPoint point, double endValue, ref double startScale, ref double endScale)
 {
 double positiveTotal, negativeTotal;
 // The aekl flag takes precedence over aekn, and each flag uses a different totals source. If
 // neither is set, the start scale comes from the point and the end scale stays at 1.
 if(element.aekl())
 {
 ArcPointCalculator.amry(element.aekg(), point.aoxi(), out positiveTotal, out negativeTotal);
 ScaleByTotal(point, positiveTotal, negativeTotal, endValue, ref startScale, ref endScale);
 return;
 }
 if(element.aekn())
 {
 ArcPointCalculator.amrx(element.aekg(), point.aoxi(), out positiveTotal, out negativeTotal);
 ScaleByTotal(point, positiveTotal, negativeTotal, endValue, ref startScale, ref endScale);
 return;
 }
 startScale = (float)ArcPointCalculator.amry(point);
 endScale = 1d;
 }
 /// <summary>
 /// The scales are the share of the category total still remaining at the segment's start and at
 /// its end. For example, total 100, cumulative end 60 and value 20 give a start scale of 0.4 and
 /// an end scale of 0.6.
 /// </summary>
 private static void ScaleByTotal(DataPoint point, double positiveTotal, double negativeTotal, double endValue, ref double startScale, ref double endScale)
 {
 // Positive values use the positive total. Zero and negative values use the negative total.
 double total = point.__n8527a891e224136950ff32ca() > 0d ? positiveTotal : negativeTotal;
 // A zero total would divide by zero, so the shape is drawn unscaled instead.
 if(total == 0d)
 {
 startScale = 1d;
 endScale = 1d;
 return;
 }
 startScale = (total - endValue) / total;
 endScale = (total - (endValue - point.
 __n8527a891e224136950ff32ca())) / total;
 }
}
