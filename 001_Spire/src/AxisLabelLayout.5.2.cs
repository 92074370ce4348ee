internal partial struct AxisLabelLayout
{
/// <summary>
/// Draws one short vertical tick at x = A_3 around y = A_4; A_0 and A_5 are not read. Its length is
/// scaled from the Size read through A_1.ahyc(). Cross draws both halves. Inside and Outside each
/// draw one half, chosen by whether A_2 matches textBody.ahxk, so flipping A_2 mirrors the tick.
/// </summary>
private static void LayoutColumn(RenderContext2 A_0, AxisScale A_1, bool A_2, float A_3, float A_4, System.Drawing.Rectangle A_5)
{
float tickLength;
AxisScale textBody;
bool drawUp, drawDown;
LayoutMode mode;

textBody = ResolveTextBody(A_1);
drawUp = false;
drawDown = false;
// Any mode other than the three cases leaves both flags false, so nothing is drawn.
mode = A_1.__n4523540f1504cd17100c4835();
switch (mode)
{
case LayoutMode.Cross:
drawUp = true;
drawDown = true;
break;
case LayoutMode.Inside:
if (A_2 != textBody.ahxk)
{
drawDown = true;
}
else
{
drawUp = true;
}
break;
case LayoutMode.Outside:
if (A_2 != textBody.ahxk)
{
drawUp = true;
}
else
{
drawDown = true;
}
break;
}
tickLength = ScaleByPointTwoEight(A_1.ahyc().__n5feceb66ffc86f38d952786c().Size);
if (drawUp)
{
A_1.ahxy().__n5feceb66ffc86f38d952786c(A_3, A_4 - tickLength, A_3, A_4);
}
if (drawDown)
{
A_1.ahxy().__n5feceb66ffc86f38d952786c(A_3, A_4, A_3, A_4 + tickLength);
}
}
/// <summary>
/// Draws the axis line across A_4 at y = A_3, then a label and a possible major tick for each entry
/// of ahxh, then walks the minor positions. Positions run rightwards from A_4.X, or leftwards from
/// the right edge when __n2c624232cdd221771294dfbb() is true.
/// </summary>
private static void LayoutCategoryAxis(RenderContext2 A_0, AxisScale A_1, bool A_2, float A_3, System.Drawing.Rectangle A_4)
{
System.Collections.ArrayList categories;

ChartModel2 chart;

TextStyle2 style;

System.Collections.ArrayList labels;

System.Collections.ArrayList[] labelRows;

bool customLabels;

int intervalCount, minValue, maxValue;

SeriesRange range;

double unitWidth;

float labelTop, labelOffset, textTop;

float tickStep, labelCenter, labelLeft, tickPosition;

System.Drawing.SizeF maxSize;

int index, value, intervals;

float labelShift;

string text;

System.Drawing.Color color;

string labelText;

bool linked;

float textHeight;

System.Drawing.Size measured;

System.Drawing.RectangleF textRect;

float gridPosition;

bool drawColumn;

int previous, nextMajor, current;

float step;


categories = A_1.ahxh;
chart = A_1.ahxw();
A_1.ahxy().__n5feceb66ffc86f38d952786c(A_4.X, A_3, A_4.Right, A_3);
labelTop = 0f;
labelOffset = A_1.ahyc().tcr();
// An ahxi of 0 disables labels below; any other value pushes the labels further out by a
// size-scaled gap.
if (A_1.ahxi != 0)
{
labelOffset += ScaleByPointFour(A_1.ahyc().__n5feceb66ffc86f38d952786c().Size);
}
textTop = 0f;
// An ahxi of 1 places labels under A_4 and 2 places them above it, where labelTop also subtracts
// the height ahxd so the box ends at the gap. A value of 3 places them beside the axis line, above
// it when A_2 is true.
if (A_1.ahxi == 1)
{
labelTop = A_4.Bottom + labelOffset;
textTop = A_4.Bottom + labelOffset;
}
else if (A_1.ahxi == 2)
{
labelTop = A_4.Y - labelOffset - A_1.ahxd;
textTop = A_4.Y - labelOffset;
}
else if (A_1.ahxi == 3)
{
if (A_2)
{
labelTop = A_3 - labelOffset - A_1.ahxd;
textTop = A_3 - labelOffset;
}
else
{
labelTop = A_3 + labelOffset;
textTop = A_3 + labelOffset;
}
}
style = A_1.ahyc();
if (A_1.ahxx() != 0)
{
labels = chart.aghe().avlx();
labelRows = chart.aghe().avma();
}
else
{
labels = chart.aghe().avlv();
labelRows = chart.aghe().avlz();
}
customLabels = false;
// Item-based label text is used when the style flag is set or label rows exist, but only if the
// label list is non-empty.
if (style.__n4e07408562bedb8b60ce05c1() && labels.Count > 0)
{
customLabels = true;
}
if (labelRows != null && labelRows.Length > 0 && labels.Count > 0)
{
customLabels = true;
}
minValue = (int)A_1.__nb17ef6d19c7a5b1ee83b907c();
maxValue = (int)A_1.__nf5ca38f748a1d6eaf726b8a4();
range = A_1.__n4523540f1504cd17100c4835();
// In these chart states one extra interval is counted; otherwise a zero count is raised to 1 so
// the division for unitWidth never divides by zero.
if (chart.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
{
intervalCount = CountIntervals(range, minValue, maxValue, A_1.ahxw().__n9f14025af0065b30e47e23eb()) + 1;
}
else
{
intervalCount = CountIntervals(range, minValue, maxValue, A_1.ahxw().__n9f14025af0065b30e47e23eb());
if (intervalCount == 0)
{
intervalCount = 1;
}
}
// Example: a width of 400 over 8 intervals gives a unitWidth of 50. A category for which
// CountIntervals returns 3 gets a labelShift of 150, plus 25 when the half-unit shift applies.
// That gives a labelCenter of X + 175, or X + Width − 175 when reversed.
unitWidth = A_4.Width / (double)intervalCount;
tickStep = 0f;
labelCenter = 0f;
labelLeft = 0f;
if (!A_1.__n2c624232cdd221771294dfbb())
{
tickPosition = A_4.X;
}
else
{
tickPosition = A_4.X + A_4.Width;
}
maxSize = new System.Drawing.SizeF(A_1.ahxb, A_1.ahxd);
for (index = 0; index < categories.Count; index++)
{
value = System.Convert.ToInt32(A_1.ahxh[index]);
intervals = CountIntervals(range, value, maxValue, A_1.ahxw().__n9f14025af0065b30e47e23eb());
labelShift = (float)(unitWidth * intervals);
tickStep = (float)(unitWidth * CountIntervals(range, AdvanceTick(range, A_1.__ne629fa6598d732768f7c726b(), (int)A_1.__n8527a891e224136950ff32ca(), value, A_1.ahxw().__n9f14025af0065b30e47e23eb()), value, A_1.ahxw().__n9f14025af0065b30e47e23eb()));
if (A_1.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
{
labelShift += (float)(unitWidth / 2d);
}
if (!A_1.__n2c624232cdd221771294dfbb())
{
labelCenter = A_4.X + labelShift;
labelLeft = labelCenter;
tickPosition += tickStep;
}
else
{
labelCenter = A_4.X + A_4.Width - labelShift;
labelLeft = labelCenter;
tickPosition -= tickStep;
}
if (A_1.ahxi != 0 && index % A_1.__n535fa30d7e25dd8a49f15367() == 0)
{
color = style.__n6b86b273ff34fce19d6b804e();
if (customLabels)
{
// Categories beyond the end of the label list get empty text with linked false.
if (index < labels.Count)
{
labelText = ((Item)labels[index]).__nd4735e3a265e16eee03f5971();
linked = ((Item)labels[index]).__n6b86b273ff34fce19d6b804e();
}
else
{
labelText = "";
linked = false;
}
text = TextFormatter.cud(A_1.ahxh[index], labelText, linked);
color = TextFormatter.cud(A_1.ahxh[index], labelText, color);
}
else
{
text = FormatLabel(A_1, A_1.ahxh[index]);
color = TextFormatter.cud(A_1.ahxh[index], style.__nd4735e3a265e16eee03f5971(), color);
}
textHeight = A_1.ahxd;
measured = TextMeasurer2.aemw(A_0, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), maxSize, Alignment.Center, Alignment.Center);
// The text box keeps the full ahxd height unless the measured text is shorter.
if (measured.Height < A_1.ahxd)
{
textHeight = measured.Height;
}
textRect = new System.Drawing.RectangleF(labelCenter - A_1.ahxb / 2f, labelTop, A_1.ahxb, textHeight);
// Angles of 0, 90 and -90 are drawn into the rounded box centred on labelCenter; any other angle
// goes through DrawWrappedText anchored at (labelLeft, textTop).
if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
{
DrawRotatedRectText(A_0, System.Drawing.Rectangle.Round(textRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, Alignment.Center, Alignment.Center);
}
else
{
DrawWrappedText(A_0, text, new System.Drawing.PointF(labelLeft, textTop), new System.Drawing.SizeF(A_1.ahxb, textHeight), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, A_1.ahxq());
}
}
// tickPosition accumulates one tickStep per category. A tick is drawn only on every n-th category,
// and only while it lies within A_4 horizontally.
if (index % A_1.__nb7a56873cd771f2c446d369b() == 0 && tickPosition >= A_4.X && tickPosition <= A_4.X + A_4.Width)
{
ArrangeHeader(A_0, A_1, A_2, tickPosition, A_3, A_4);
}
}
if (!A_1.__n2c624232cdd221771294dfbb())
{
gridPosition = A_4.X;
}
else
{
gridPosition = A_4.X + A_4.Width;
}
// The minor-tick walk restarts at the start edge from maxValue, advancing by the minor unit each
// pass while nextMajor tracks the next major value.
previous = maxValue;
nextMajor = AdvanceTick(range, A_1.__ne629fa6598d732768f7c726b(), (int)A_1.__n8527a891e224136950ff32ca(), maxValue, A_1.ahxw().__n9f14025af0065b30e47e23eb());
do
{
drawColumn = true;
current = AdvanceTick(range, A_1.__n9400f1b21cb527d7fa3d3eab(), (int)A_1.__n4ec9599fc203d176a301536c(), previous, A_1.ahxw().__n9f14025af0065b30e47e23eb());
// A minor position equal to a major one is skipped, since major ticks are drawn in the category
// loop above, and nextMajor moves on.
if (current == nextMajor)
{
drawColumn = false;
nextMajor = AdvanceTick(range, A_1.__ne629fa6598d732768f7c726b(), (int)A_1.__n8527a891e224136950ff32ca(), nextMajor, A_1.ahxw().__n9f14025af0065b30e47e23eb());
}
// If current has passed nextMajor, it is advanced so the next comparison still looks ahead.
if (current >= nextMajor)
{
nextMajor = AdvanceTick(range, A_1.__ne629fa6598d732768f7c726b(), (int)A_1.__n8527a891e224136950ff32ca(), nextMajor, A_1.ahxw().__n9f14025af0065b30e47e23eb());
}
step = (float)(unitWidth * CountIntervals(range, current, previous, A_1.ahxw().__n9f14025af0065b30e47e23eb()));
if (!A_1.__n2c624232cdd221771294dfbb())
{
gridPosition += step;
}
else
{
gridPosition -= step;
}
// The walk ends once the position leaves A_4's horizontal span, so the final step past the edge
// draws nothing.
if (drawColumn && gridPosition >= A_4.X && gridPosition <= A_4.X + A_4.Width)
{
LayoutColumn(A_0, A_1, A_2, gridPosition, A_3, A_4);
}
previous = current;
}
while (gridPosition >= A_4.X && gridPosition <= A_4.X + A_4.Width);
}
}
