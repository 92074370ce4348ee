/*
 * Lays out and draws the value labels for a stacked ribbon-style chart. LayoutLabels walks each
 * period index returned by SeriesFactory.awyi. For every series row in that period it computes the
 * segment's start and length from MathHelper.adut. It inserts that segment into a per-period list
 * kept sorted by InsertLabel and draws the segments in that order through RenderRibbonSegments.
 * Each segment's anchor from GetSegmentAnchor is also collected into one list for the whole chart,
 * which PlaceLabels uses at the end to size and position every label box.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
private static void LayoutLabels(RenderContext context, ChartArea area, float origin, double scale)
{
Calendar strcs = area.akbe();
CellContext2 strss = area.akbg();
CellContext2 strss2 = area.akaz();
ArrayList arrayList = new ArrayList();
int intColumnFirst = (int)strss2.__nb17ef6d19c7a5b1ee83b907c();
int intColumnLast = (int)strss2.__nf5ca38f748a1d6eaf726b8a4();
DateUnit strws2 = strss2.__nd4735e3a265e16eee03f5971();
// The date difference is inclusive, hence the +1. For example, first column 3 and last column 7
// with a difference of 4 gives 5 slots, and single19 is the width of one slot.
int num21 = CellTextRenderer.GetDateDifference(strws2, intColumnFirst, intColumnLast, area.__n7a61b53701befdae0eeeffae()) + 1;
float single19 = area.akbk().afti() / (float)num21;
float single20 = area.akbk().aftg(true, num21, 1);
float single21 = area.akbk().aftl();
float single22 = single20 * area.__n670671cd97404156226e5079() / 100f;
ArrayList arrayList3 = SeriesFactory.awyi(area.akbe().omk(), area.__n7a61b53701befdae0eeeffae());
int count2 = arrayList3.Count;
for (int intIndex2 = 0; intIndex2 < count2; intIndex2++)
{
ArrayList arrayList2 = new ArrayList();
// When the __n2c624232cdd221771294dfbb flag on strss2 is set, the period list is read from its
// end, reversing the order along the axis.
int i4 = int.Parse(arrayList3[strss2.__n2c624232cdd221771294dfbb() ? count2 - 1 - intIndex2 : intIndex2].ToString());
int intList12 = CellTextRenderer.GetPeriodStart(strws2, i4, area.__n7a61b53701befdae0eeeffae());
int num18 = CellTextRenderer.GetDateDifference(strws2, intList12, (int)strss2.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae());
if (strss2.__n2c624232cdd221771294dfbb())
{
// Mirrors the slot offset for the reversed order: with num21 = 5, an offset of 1 becomes 3.
num18 = num21 - 1 - num18;
}
float single18 = single19 * (float)num18;
float single17 = single18 + single22 / 2f;
// The slot position plus half of single22 is measured back from aftf, so offsets grow in the
// opposite direction to aftf.
single17 = area.akbk().aftf() - single17;
IList iList2 = strcs.omt();
for (int intId = 0; intId < iList2.Count; intId++)
{
CellFormat3 strrstRow = (CellFormat3)iList2[intId];
int intType2 = strrstRow.afwj();
ItemGroup strstrKey2 = strrstRow.afvv();
int i5 = intIndex2;
if (strss2.__n2c624232cdd221771294dfbb())
{
i5 = count2 - 1 - i5;
}
DataPoint strxfItem3 = strstrKey2.hhe(i5);
if (strxfItem3 == null || strxfItem3.__n5feceb66ffc86f38d952786c())
{
continue;
}
double total = MathHelper.adut(iList2, i5);
// Skipping a zero total avoids dividing by zero in the percentage calculation below.
if (total == 0.0)
{
continue;
}
double num6 = strxfItem3.__n8527a891e224136950ff32ca();
double num7 = num6;
if (!MathHelper.adut(ref num6, out num7, iList2, intId, i5, strss, total))
{
continue;
}
// Both values become a percent of the period total, divided by the span between strss's two bounds
// and scaled by aftg. single5 is the segment's length and single13 the offset of its end.
float single5 = (float)num6 * 100f / (float)total / (float)(strss.__nb17ef6d19c7a5b1ee83b907c() - strss.__nf5ca38f748a1d6eaf726b8a4()) * area.akbk().aftg();
float single13 = (float)num7 * 100f / (float)total / (float)(strss.__nb17ef6d19c7a5b1ee83b907c() - strss.__nf5ca38f748a1d6eaf726b8a4()) * area.akbk().aftg();
float single4;
if (!strss.__n2c624232cdd221771294dfbb())
{
single4 = origin + (single13 - single5);
}
else
{
// With strss's flag set, the segment extends back from origin, so its length is negated.
single4 = origin - (single13 - single5);
single5 = -single5;
}
// The array holds the data point, position, start, length and value, which the drawing loop below
// reads by index in that order.
InsertLabel(num6, new object[]
{
strxfItem3,
single17,
single4,
single5,
num7
}, arrayList2, strss);
PointF anchor = GetSegmentAnchor(area, single17, single20, single21, single4, single5);
// Each entry holds the row type, the period index and the anchor, which PlaceLabels reads in that
// order.
arrayList.Add(new object[]
{
intType2,
i5,
anchor
});
}
for (int intIndex3 = 0; intIndex3 < arrayList2.Count; intIndex3++)
{
object[] arrys2 = (object[])arrayList2[intIndex3];
DataPoint strxfItem2 = (DataPoint)arrys2[0];
RenderRibbonSegments(context, strxfItem2, area, (float)arrys2[1], single20, single21, (float)arrys2[2], (float)arrys2[3], (double)arrys2[4]);
}
arrayList2.Clear();
}
PlaceLabels(context, area, arrayList);
}

private static void InsertLabel(double value, object[] label, ArrayList labels, CellContext2 context)
{
context.aqni();
// The sort key is the segment's end (start plus length), and the list stays in ascending order of
// it.
float single = (float)label[2] + (float)label[3];
if (labels.Count == 0)
{
labels.Add(label);
return;
}
for (int intIndex = 0; intIndex < labels.Count; intIndex++)
{
object[] arrys = (object[])labels[intIndex];
float num = (float)arrys[2] + (float)arrys[3];
if (single < num)
{
labels.Insert(intIndex, label);
return;
}
if (single == num)
{
// On equal ends, the value's sign decides the order, and the flag on the context inverts that
// rule.
bool insertBefore = context.__n2c624232cdd221771294dfbb() ? value > 0.0 : value < 0.0;
labels.Insert(insertBefore ? intIndex : intIndex + 1, label);
return;
}
// Reaching the last entry without finding a larger end means the label belongs at the tail.
if (intIndex == labels.Count - 1)
{
labels.Add(label);
return;
}
}
}

private static PointF ComputeLabelAnchor(ChartArea area, float position, float width, float depth, float start, float length)
{
float num = start + length;
float num2 = area.akbk().aftk();
float single;
int intFormulaOptions;
// The segment end is compared with aftk. single is twice its distance from aftk, and the option
// code depends on which side of aftk the start and the end fall.
if (num <= num2)
{
single = 2f * (num2 - num);
intFormulaOptions = start > num2 ? 0 : 3;
}
else
{
single = 2f * (num - num2);
intFormulaOptions = start > num2 ? 1 : 2;
}
PointF pointF2 = ArcPointCalculator.aofd(area, position, single, depth, intFormulaOptions);
PointF baseline = ArcPointCalculator.aofd(area, position, 1f, depth, 0);
// The depth is projected by the sine of the area's angle, which is converted from degrees to
// radians.
float rise = depth * (float)Math.Sin(area.__n59e19706d51d39f66711c265() * 3.1415926535897931 / 180.0);
return new PointF(pointF2.X, baseline.Y - (width + rise) / 2f);
}

private static PointF GetSegmentAnchor(ChartArea area, float position, float width, float depth, float start, float length)
{
// The anchor uses the segment's midpoint rather than its end.
float num = start + length / 2f;
float num2 = area.akbk().aftk();
if (num <= num2)
{
float single = 2f * (num2 - num);
return ArcPointCalculator.aofd(area, position - width / 2f, single, depth, 0);
}
float value = 2f * (num - num2);
return ArcPointCalculator.aofd(area, position - width / 2f, value, depth, 1);
}

private static void PlaceLabels(RenderContext context, ChartArea area, ArrayList labels)
{
Calendar strcs = area.akbe();
for (int i = 0; i < labels.Count; i++)
{
object[] arrys2 = (object[])labels[i];
int num = (int)arrys2[0];
int num2 = (int)arrys2[1];
PointF pointF2 = (PointF)arrys2[2];
LabelBox strkspr = strcs.omn(num).afvv().hhe(num2).aqkq();
SizeF size = TextFormatter3.xfy(context, area.akaz(), strcs, num, num2, (int)area.akbk().aftg());
float single3 = -size.Width / 2f;
if (area.__n6b51d431df5d7f141cbececc() == CellKind4.Bar
|| area.__n6b51d431df5d7f141cbececc() == CellKind4.Bar3D
|| area.__n6b51d431df5d7f141cbececc() == CellKind4.BarStacked100
|| area.__n6b51d431df5d7f141cbececc() == CellKind4.BarStacked)
{
// Bar kinds start the label at the anchor, while other kinds centre it horizontally.
single3 = 0f;
}
// The box is vertically centred on the anchor, and its coordinates are truncated to integers.
strkspr.atsj().hhr = new Rectangle((int)(pointF2.X + single3), (int)(pointF2.Y - size.Height / 2f), (int)size.Width, (int)size.Height);
strkspr.atsj().hin();
TextFormatter3.xfy(context, area.akaz(), strcs, num, num2, strkspr.atsj().hhq);
}
}
}
