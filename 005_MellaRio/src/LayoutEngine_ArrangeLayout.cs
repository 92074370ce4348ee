/*
 * Computes the whole on-screen layout of a chart in one pass, writing positions, sizes and axis
 * scales back into the LayoutContext. After validation, the series are split into a primary and a
 * secondary group, and each group's first item decides that group's orientation flag. A working
 * rectangle `area` starts as the chart bounds inset by EdgeMargin. The title, legend, axis titles,
 * data table, axis labels and label overflow each take their share of it in that order, mostly
 * through helpers that take it by ref. What remains becomes the plot area, which drives the final
 * title placement, tick rebuilds and the start and end points of all four axes.
 */
using System;
using System.Drawing;

internal partial struct LayoutEngine
{
/// <summary>
/// Returns without changing any layout state when there are no series or no spans. Any exception
/// from the validation step or from the helpers leaves IsArranged unset, because that flag is
/// written only as the last step of a full run.
/// </summary>
internal static void ArrangeLayout(LayoutContext context)
{
RenderContext render = context.GetRenderContext();
ItemCollection4 series = context.GetSeries();
// The first exit covers an empty series collection. The second covers series that exist but whose
// largest span count over all items is zero.
if (context.GetSeries().Count == 0)
{
return;
}
if (MaxSpanCount(context.GetSeries().Items()) == 0)
{
return;
}
// Validation runs before the series are split or anything is written to the context. Any message
// other than the empty string aborts the layout with an ArgumentException that carries that
// message.
string error = ExportText(context);
if (error != "")
{
throw new ArgumentException(error);
}
ItemCollection4 primary = new ItemCollection4(context);
ItemCollection4 secondary = new ItemCollection4(context);
// Every item lands in exactly one group. Items whose Group() is Primary go to primary, and any
// other value goes to secondary. Each group keeps the series order, so ItemAt(0) or ElementAt(0)
// of a group is its earliest item.
foreach (CellRecord5 item in series)
{
if (item.Group() == BorderStyle.Primary)
{
primary.Add(item);
}
else
{
secondary.Add(item);
}
}
// When the secondary format is hidden and IsValidFormulaList holds, both category axes share
// ticks. The primary category axis then builds its ticks from the whole series rather than the
// primary group, and the secondary category axis copies them later on.
if (!context.SecondaryFormat().IsVisible() && IsValidFormulaList(context))
{
context.SecondaryCategoryAxis().ShareTicks = true;
context.PrimaryCategoryAxis().ShareTicks = true;
}
// Sheet styles are applied before shapes are resized, and both steps finish before any text below
// is measured.
ApplySheetStyles(context, primary, secondary);
ResizeAllShapes(context);
if (context.Workbook().PrimaryEntries().Count > 0)
{
context.GetSeries().HasPrimaryEntries = true;
}
if (context.Workbook().SecondaryEntries().Count > 0)
{
context.GetSeries().HasSecondaryEntries = true;
}
context.GetSeries().ItemAt(CeilingToInt(context.GetSeries().ScaleX()));
context.GetSeries().ElementAt(CeilingToInt(context.GetSeries().ScaleY()));
context.GetSeries().ElementAt(ScaleToPowerOfTen(context.GetSeries().ScaleX()));
context.GetSeries().ItemAt(ScaleToPowerOfTen(context.GetSeries().ScaleY()));
// This is the same condition that set ShareTicks above. It is checked again because the two
// formats are linked only after styles and shapes are in place.
if (!context.SecondaryFormat().IsVisible() && IsValidFormulaList(context))
{
CopyProperties(context.SecondaryFormat(), context.PrimaryFormat());
MirrorNodes(context);
}
// Category lists are assigned to each group's category axis before the value axes are set up. The
// value-axis overloads also take the group's first item.
RoundingHelper.Assign(context.PrimaryCategoryAxis(), context.GetSeries().PrimaryCategories(), primary);
RoundingHelper.Assign(context.SecondaryCategoryAxis(), context.GetSeries().SecondaryCategories(), secondary);
// An empty group gets a new CellRecord5 of ValueKind.Line. Kind() therefore reads Line for it in
// every orientation and chart-kind test below, and the code never indexes an empty collection
// here.
CellRecord5 primaryFirst = primary.Count > 0 ? primary.ItemAt(0) : new CellRecord5(context, null, ValueKind.Line);
CellRecord5 secondaryFirst = new CellRecord5(context, null, ValueKind.Line);
if (secondary.Count > 0)
{
secondaryFirst = (CellRecord5)secondary.ElementAt(0);
}
RoundingHelper.Assign(context.PrimaryCategoryAxis(), context.PrimaryValueAxis(), primary, primaryFirst);
RoundingHelper.Assign(context.SecondaryCategoryAxis(), context.SecondaryValueAxis(), secondary, secondaryFirst);
// These two flags pick, for the rest of the method, whether each group's measurements use width or
// height. They also pick which way every axis line runs.
bool primaryVertical = IsResizableCategory(primaryFirst.Kind());
bool secondaryVertical = IsResizableCategory(secondaryFirst.Kind());
ProcessChildren(context, primaryVertical, secondaryVertical);
// The result is kept both on the legend and in a local variable. The local decides below whether
// the legend is built from a single series' points.
bool legendPlaced = BoxPainter.Arrange(context);
context.Legend().Placed = legendPlaced;
ApplyColorScale(context);
// Insets the bounds by EdgeMargin on all four sides. For example, bounds of (0, 0, 400, 300) with
// an EdgeMargin of 5 give an area of (5, 5, 390, 290).
Rectangle area = new Rectangle(EdgeMargin + context.GetBounds().X, EdgeMargin + context.GetBounds().Y, context.GetBounds().Width - EdgeMargin * 2, context.GetBounds().Height - EdgeMargin * 2);

if (context.Title().IsVisible())
{
// The title may use up to 80% of the area's width and 50% of its height. It is centred on the full
// chart width from GetWidth, not on the inset area. The area then loses the title height plus
// ExtraGap from the top. A title 20 high with an ExtraGap of 4 moves area.Y down by 24 and reduces
// its height by 24.
SizeF titleLimit = new SizeF(area.Width * 0.8f, area.Height * 0.5f);
Size titleSize = context.Title().Measure(titleLimit);
context.Title().GetShape().Bounds.X = (context.GetWidth() - titleSize.Width) / 2;
context.Title().GetShape().Bounds.Y = context.GetBounds().Y + EdgeMargin;
context.Title().GetShape().Bounds.Size = titleSize;
area.Y += titleSize.Height + ExtraGap;
area.Height -= titleSize.Height + ExtraGap;
}

if (context.HasLegend())
{
// A legend built from one series' points is used only when there is no secondary group. The first
// primary item must also be PieExploded or PieOfPie, or the earlier legend arrangement must have
// succeeded.
if (secondary.Count == 0 && (primaryFirst.Kind() == ValueKind.PieExploded || primaryFirst.Kind() == ValueKind.PieOfPie || legendPlaced))
{
CellRecord5 legendSource = primaryFirst;
// For PieOfPie or BarOfPie subkinds, the remaining series are scanned from index 1. A candidate
// replaces the current pick when it has more Values than the current pick has Points. Candidates
// with null Values, and any step where the current pick's Points is null, cause no change.
if (primaryFirst.SubKind() == ValueKind.PieOfPie || primaryFirst.SubKind() == ValueKind.BarOfPie)
{
for (int index = 1; index < context.GetSeries().Count; index++)
{
if (context.GetSeries().ElementAt(index).Values() != null && legendSource.Points() != null && context.GetSeries().ElementAt(index).Values().Count > legendSource.Points().Count)
{
legendSource = context.GetSeries().ItemAt(index);
}
}
}
BoxPainter.Arrange(render, context.Legend(), legendSource, ref area);
}
else
{
// The general legend path builds the layout first, then arranges the legend into area by ref, so
// the legend's space is removed from the plot.
BuildLayout(context);
BoxPainter.Arrange(render, context.Legend(), ref area);
}
}

// Rotation values are normalised before the title is measured. On a category axis that crosses at
// Maximum, -1 becomes 90. Otherwise, -1 becomes 0 and 89 becomes 90. The value-axis rule also
// appears in the else branch below, so it runs exactly once whenever either primary title is
// visible.
if (context.PrimaryCategoryAxis().TitleShape().IsVisible())
{
TurnShapeText(context.PrimaryCategoryAxis(), primaryVertical);
OffsetValue categoryRotation = context.PrimaryCategoryAxis().Rotation();
if (context.PrimaryCategoryAxis().CrossMode() == AnchorKind.Maximum)
{
if (categoryRotation.GetValue() == -1)
{
categoryRotation.SetValue(categoryRotation.GetValue() + 91);
}
}
else if (categoryRotation.GetValue() == -1 || categoryRotation.GetValue() == 89)
{
categoryRotation.SetValue(categoryRotation.GetValue() + 1);
}
// For a value axis whose CrossMode is not Automatic, 89 and -1 are each raised by 1, giving 90 and
// 0. With Automatic, only 89 changes, and it drops to 0.
OffsetValue valueRotation = context.PrimaryValueAxis().Rotation();
if (context.PrimaryValueAxis().CrossMode() != AnchorKind.Automatic)
{
if (valueRotation.GetValue() == 89 || valueRotation.GetValue() == -1)
{
valueRotation.SetValue(valueRotation.GetValue() + 1);
}
}
else if (valueRotation.GetValue() == 89)
{
valueRotation.SetValue(valueRotation.GetValue() - 89);
}
// Axis titles are measured against 90% of the full chart size, not against the area that remains.
SizeF limit = new SizeF(context.GetWidth() * 0.9f, context.GetHeight() * 0.9f);
Size titleSize = context.PrimaryCategoryAxis().TitleShape().Measure(limit);
// LabelsFlipped is cleared when exactly one of two things is true: the value axis crosses at
// Maximum, or it is reversed. This code only ever clears the flag and never sets it to true.
if ((context.PrimaryValueAxis().Crossing() == FlowState.Maximum) != context.PrimaryValueAxis().IsReversed())
{
context.PrimaryCategoryAxis().LabelsFlipped = false;
}
// PlaceShapeInRect takes area by ref, so each visible axis title takes its space before the next
// one is placed.
PlaceShapeInRect(context.PrimaryCategoryAxis(), ref area, primaryVertical, titleSize);
}
else if (context.PrimaryValueAxis().TitleShape().IsVisible())
{
OffsetValue valueRotation = context.PrimaryValueAxis().Rotation();
if (context.PrimaryValueAxis().CrossMode() != AnchorKind.Automatic)
{
if (valueRotation.GetValue() == 89 || valueRotation.GetValue() == -1)
{
valueRotation.SetValue(valueRotation.GetValue() + 1);
}
}
else if (valueRotation.GetValue() == 89)
{
valueRotation.SetValue(valueRotation.GetValue() - 89);
}
}

if (context.PrimaryValueAxis().TitleShape().IsVisible())
{
TurnShapeText(context.PrimaryValueAxis(), primaryVertical);
SizeF limit = new SizeF(context.GetWidth() * 0.9f, context.GetHeight() * 0.9f);
Size titleSize = context.PrimaryValueAxis().TitleShape().Measure(limit);
if ((context.PrimaryCategoryAxis().Crossing() == FlowState.Maximum) != context.PrimaryCategoryAxis().IsReversed())
{
context.PrimaryValueAxis().LabelsFlipped = false;
}
PlaceShapeInRect(context.PrimaryValueAxis(), ref area, primaryVertical, titleSize);
}

// Secondary titles are handled only when the secondary group has items. Otherwise an empty
// secondary group could still take space from the plot.
if (context.SecondaryCategoryAxis().TitleShape().IsVisible() && secondary.Count > 0)
{
TurnShapeText(context.SecondaryCategoryAxis(), secondaryVertical);
OffsetValue rotation = context.SecondaryCategoryAxis().Rotation();
if (context.SecondaryCategoryAxis().CrossMode() == AnchorKind.Maximum)
{
if (rotation.GetValue() == -1)
{
rotation.SetValue(rotation.GetValue() + 91);
}
}
else if (rotation.GetValue() == -1 || rotation.GetValue() == 89)
{
rotation.SetValue(rotation.GetValue() + 1);
}
SizeF limit = new SizeF(context.GetWidth() * 0.9f, context.GetHeight() * 0.9f);
Size titleSize = context.SecondaryCategoryAxis().TitleShape().Measure(limit);
// When the two groups have different orientations, the secondary category axis runs parallel to
// the primary value axis. Its flip is set to the opposite of that axis; otherwise it is set to the
// opposite of the primary category axis.
if (primaryVertical != secondaryVertical)
{
context.SecondaryCategoryAxis().LabelsFlipped = !context.PrimaryValueAxis().LabelsFlipped;
}
else
{
context.SecondaryCategoryAxis().LabelsFlipped = !context.PrimaryCategoryAxis().LabelsFlipped;
}
PlaceShapeInRect(context.SecondaryCategoryAxis(), ref area, secondaryVertical, titleSize);
}

if (context.SecondaryValueAxis().TitleShape().IsVisible() && secondary.Count > 0)
{
TurnShapeText(context.SecondaryValueAxis(), secondaryVertical);
OffsetValue rotation = context.SecondaryValueAxis().Rotation();
if (context.SecondaryValueAxis().CrossMode() != AnchorKind.Automatic)
{
if (rotation.GetValue() == 89 || rotation.GetValue() == -1)
{
rotation.SetValue(rotation.GetValue() + 1);
}
}
else if (rotation.GetValue() == 89)
{
rotation.SetValue(rotation.GetValue() - 89);
}
SizeF limit = new SizeF(context.GetWidth() * 0.9f, context.GetHeight() * 0.9f);
Size titleSize = context.SecondaryValueAxis().TitleShape().Measure(limit);
// This mirrors the secondary category rule. With different orientations the secondary value axis
// is parallel to the primary category axis, so it takes the opposite of that axis's flip.
if (primaryVertical != secondaryVertical)
{
context.SecondaryValueAxis().LabelsFlipped = !context.PrimaryCategoryAxis().LabelsFlipped;
}
else
{
context.SecondaryValueAxis().LabelsFlipped = !context.PrimaryValueAxis().LabelsFlipped;
}
PlaceShapeInRect(context.SecondaryValueAxis(), ref area, secondaryVertical, titleSize);
}

// The legend is arranged once more, against the area left after all titles. This overload receives
// area by value, so area itself does not change.
BoxPainter.Arrange(context.Legend(), area);
Rectangle chartBounds = new Rectangle(0, 0, context.GetWidth(), context.GetHeight());
// An automatic plot area is rebuilt from the stored PlotArea geometry instead of the carved area.
// Negative offsets are folded into Top or Left, and each fold resets the offset kind to 0.
if (!context.PlotArea().IsManual())
{
if (context.PlotArea().Offset().Y < 0)
{
BorderInfo2 plotArea = context.PlotArea();
int top = plotArea.Top();
plotArea.SetTop(top + context.PlotArea().Offset().Y);
context.PlotArea().SetOffsetKind(0);
}
if (context.PlotArea().Offset().X < 0)
{
BorderInfo2 plotArea = context.PlotArea();
int left = plotArea.Left();
plotArea.SetLeft(left + context.PlotArea().Offset().X);
context.PlotArea().SetOffsetKind(0);
}
// Keeps the far edges of the plot within 4000. With Left 3500 and Width 800, the right edge would
// be 4300, so Left becomes 3200.
if (context.PlotArea().Left() + context.PlotArea().Width() > 4000)
{
context.PlotArea().SetLeft(4000 - context.PlotArea().Width());
}
if (context.PlotArea().Top() + context.PlotArea().Height() > 4000)
{
context.PlotArea().SetTop(4000 - context.PlotArea().Height());
}
area.X = context.PlotArea().PixelLeft();
area.Y = context.PlotArea().PixelTop();
area.Width = context.PlotArea().PixelWidth();
area.Height = context.PlotArea().PixelHeight();
// The pixel rectangle is clipped to the chart's width and height. Only Width and Height are
// reduced; X and Y are kept.
if (area.Right > context.GetWidth())
{
area.Width = context.GetWidth() - area.X;
}
if (area.Bottom > context.GetHeight())
{
area.Height = context.GetHeight() - area.Y;
}
// The caption height comes from TextMeasurer using the primary category label font. Space is kept
// below the plot for one such line. With a chart height of 300, an area bottom of 295 and a
// caption height of 12, the gap is 5, so the height shrinks by 7.
SizeF captionSize = TextMeasurer.Measure(render, "", context.PrimaryCategoryAxis().LabelStyle().GetFont());
int captionHeight = (int)captionSize.Height;
if (context.GetHeight() - area.Bottom < captionHeight)
{
area.Height -= captionHeight - (context.GetHeight() - area.Bottom);
}
}

// plotFrame keeps this rectangle fixed while area keeps shrinking. Later overflow checks and
// label-box measurements refer to plotFrame rather than to the current area.
context.SetPlotBounds(area.X, area.Y, area.Width, area.Height);
context.PlotArea().Bounds = new Rectangle(area.X, area.Y, area.Width, area.Height);
Rectangle plotFrame = new Rectangle(area.X, area.Y, area.Width, area.Height);
bool scalesReset = false;
bool tableAllowed = IsArrayFormulaCandidate(context.PrimaryCategoryAxis()) || IsErrorKind(context.ChartKind());
int tableHeight = 0;
// The data table is laid out only when the area is not empty. If neither group is vertical and
// tableAllowed is false, both category axes get tick placement 0 and centred formats. In that case
// scalesReset is set, and it later skips category-axis label layout for both groups.
if (!RoundingHelper.IsEmpty(area) && context.HasDataTable())
{
FillEntries(context);
if (!primaryVertical && !secondaryVertical && !tableAllowed)
{
context.PrimaryCategoryAxis().TickPlacement = 0;
context.PrimaryFormat().SetHorizontalAlign(AlignMode.Center);
context.PrimaryFormat().SetVerticalAlign(AlignMode.Center);
context.SecondaryCategoryAxis().TickPlacement = 0;
context.SecondaryFormat().SetHorizontalAlign(AlignMode.Center);
context.SecondaryFormat().SetVerticalAlign(AlignMode.Center);
scalesReset = true;
}
Size keySize = BackgroundPainter.MeasureKey(render, context.DataTable());
context.DataTable().SetKeySize(keySize);
// The table body is measured in the area's width minus the key width, because the key takes the
// left side.
int bodyHeight = BackgroundPainter.MeasureBody(render, context.DataTable(), new Rectangle(area.X, area.Y, area.Width - keySize.Width, area.Height));
context.DataTable().SetBodyHeight(bodyHeight);
tableHeight = keySize.Height + bodyHeight;
// With a manual plot area, or a table that is not external, the area gives up the key width on the
// left and the table height at the bottom. When tableAllowed is true, the table sits directly
// below the shrunken area, and a further ResetState is taken from the height.
if (context.PlotArea().IsManual() || !context.IsDataTableExternal())
{
area.X += keySize.Width;
area.Width -= keySize.Width;
area.Height -= tableHeight;
if (tableAllowed)
{
context.DataTable().Area.X = area.X;
context.DataTable().Area.Y = area.Bottom;
context.DataTable().Area.Width = area.Width;
area.Height -= ResetState;
}
}
else
{
// With an automatic plot and an external table, the outer frame in AreaX, AreaWidth and AreaHeight
// grows to hold the table, and the plot area keeps its size.
context.AreaX -= keySize.Width;
context.AreaWidth += keySize.Width;
context.AreaHeight += tableHeight;
if (tableAllowed)
{
context.DataTable().Area.Y = area.Bottom + ResetState;
}
}
}

int primarySpan = MaxSpanCount(primary.Items());
int secondarySpan = MaxSpanCount(secondary.Items());
bool hasRange = false;
double rangeLow;
double rangeHigh;
// When ListsMatch holds, one range is computed over both groups for the axis chosen by
// PickFirstRange. That range is cached on the context. HasCachedRange then decides which value
// axis receives the range, and it also skips the separate secondary range computation further
// down.
if (ListsMatch(context, primary.Items(), secondary.Items()))
{
DataSeries rangeAxis = PickFirstRange(context);
hasRange = ComputeBounds(primary.Items(), secondary.Items(), out rangeLow, out rangeHigh, rangeAxis);
context.CachedLow = rangeLow;
context.CachedHigh = rangeHigh;
context.HasCachedRange = true;
context.CachedRangeAxis = rangeAxis;
}
else
{
hasRange = TryGetExtent(primary.Items(), out rangeLow, out rangeHigh, context.PrimaryValueAxis());
}
// These copies of the range are what BuildTicks receives near the end of the method.
double savedHigh = rangeHigh;
double savedLow = rangeLow;
// The auto flags are captured before any scale is laid out. Each re-layout writes them back before
// recomputing, so every retry starts from the same auto settings.
bool valueAutoMinimum = context.PrimaryValueAxis().IsAutoMinimum();
bool valueAutoMaximum = context.PrimaryValueAxis().IsAutoMaximum();
bool valueAutoMajor = context.PrimaryValueAxis().IsAutoMajorUnit();
bool valueAutoMinor = context.PrimaryValueAxis().IsAutoMinorUnit();
if (context.HasCachedRange)
{
// The cached range goes to whichever value axis CachedRangeAxis is, compared by reference. When it
// is not the primary value axis, the secondary value axis is laid out with the secondary group's
// first item.
if (!object.ReferenceEquals(context.CachedRangeAxis, context.PrimaryValueAxis()))
{
ApplyChartLayout(render, context.SecondaryValueAxis(), rangeHigh, rangeLow, hasRange, context.SecondaryValueAxis().Ticks, secondaryFirst.Kind(), area, secondaryVertical, secondary.ItemAt(0));
}
else
{
ApplyChartLayout(render, context.PrimaryValueAxis(), rangeHigh, rangeLow, hasRange, context.PrimaryValueAxis().Ticks, primaryFirst.Kind(), area, primaryVertical, primaryFirst);
}
// When both first items report UsesSameScale, each value axis is laid out again from its own
// group's extent. The result is then snapshotted.
if (primaryFirst.UsesSameScale() && secondaryFirst.UsesSameScale())
{
double extentLow;
double extentHigh;
bool primaryHasRange = TryGetExtent(primary.Items(), out extentLow, out extentHigh, context.PrimaryValueAxis());
ApplyChartLayout(render, context.PrimaryValueAxis(), extentHigh, extentLow, primaryHasRange, context.PrimaryValueAxis().Ticks, primaryFirst.Kind(), area, primaryVertical, primaryFirst);
hasRange = TryGetExtent(secondary.Items(), out extentLow, out extentHigh, context.SecondaryValueAxis());
ApplyChartLayout(render, context.SecondaryValueAxis(), extentHigh, extentLow, primaryHasRange, context.SecondaryValueAxis().Ticks, secondaryFirst.Kind(), area, secondaryVertical, secondary.ItemAt(0));
SnapshotValues(context.PrimaryValueAxis());
SnapshotValues(context.SecondaryValueAxis());
}
DataSeries lastRange = PickLastRange(context);
CopyProperties(lastRange, context.CachedRangeAxis);
}
else
{
ApplyChartLayout(render, context.PrimaryValueAxis(), rangeHigh, rangeLow, hasRange, context.PrimaryValueAxis().Ticks, primaryFirst.Kind(), area, primaryVertical, primaryFirst);
}

bool categoryAutoMinimum = context.PrimaryCategoryAxis().IsAutoMinimum();
bool categoryAutoMaximum = context.PrimaryCategoryAxis().IsAutoMaximum();
bool categoryAutoMajor = context.PrimaryCategoryAxis().IsAutoMajorUnit();
bool categoryAutoMinor = context.PrimaryCategoryAxis().IsAutoMinorUnit();
new ItemCollection4(context);
// With ShareTicks, the primary category ticks cover every series, so the secondary axis can reuse
// them unchanged.
if (context.PrimaryCategoryAxis().ShareTicks)
{
FillArrayValues(render, context.PrimaryCategoryAxis(), context.PrimaryCategoryAxis().Ticks, area, primaryFirst.Kind(), series, primaryVertical);
}
else
{
FillArrayValues(render, context.PrimaryCategoryAxis(), context.PrimaryCategoryAxis().Ticks, area, primaryFirst.Kind(), primary, primaryVertical);
}

// Pie and doughnut first items get no value-axis labels. The label box is limited by the size of
// plotFrame, and ArrangeWithMargins removes the label space from area by ref.
if (!RoundingHelper.IsEmpty(area) && primaryFirst.Kind() != ValueKind.Pie && primaryFirst.Kind() != ValueKind.Doughnut)
{
ApplyLayoutState(context.PrimaryValueAxis(), context.PrimaryCategoryAxis(), primary, context);
Size labelSize = ValueFormatter.MeasureCaption(render, context.PrimaryValueAxis(), primaryFirst, primaryVertical);
TurnShapeBody(context.PrimaryValueAxis(), primaryVertical);
SizeF limit = new SizeF(plotFrame.Width, plotFrame.Height);
Size boxSize = context.PrimaryValueAxis().LabelBox().Measure(limit);
ArrangeWithMargins(context, render, context.PrimaryValueAxis(), labelSize, boxSize, ref area, primaryVertical);
}

if (!RoundingHelper.IsEmpty(area) && !scalesReset && context.PrimaryCategoryAxis().IsVisible() && primaryFirst.Kind() != ValueKind.Pie && primaryFirst.Kind() != ValueKind.Doughnut)
{
ApplyLayoutState(context.PrimaryCategoryAxis(), context.PrimaryValueAxis(), primary, context);
Size labelSize = ValueFormatter.MeasureLabels(render, context.PrimaryCategoryAxis(), area, chartBounds, primarySpan, primaryVertical, primaryFirst);
// The label band is font size plus padding plus spacing, rounded by adding 0.5 and truncating. For
// example, 10 + 2 + 3 + 0.5 = 15.5, which gives 15. Each category-name level adds one more band,
// so two names give 15 + 30 = 45.
int extent = (int)(context.PrimaryCategoryAxis().LabelFont().GetSize() + context.PrimaryCategoryAxis().LabelPadding() + context.PrimaryCategoryAxis().LabelSpacing() + 0.5);
if (context.GetSeries().CategoryNames() != null)
{
extent += extent * context.GetSeries().CategoryNames().Length;
}
// Scatter and bubble category axes carry a rotated label box, and its height is added to the band.
if (primaryFirst.Kind() == ValueKind.Bubble || primaryFirst.Kind() == ValueKind.Scatter)
{
TurnShapeBody(context.PrimaryCategoryAxis(), primaryVertical);
SizeF limit = new SizeF(plotFrame.Width, plotFrame.Height);
Size boxSize = context.PrimaryCategoryAxis().LabelBox().Measure(limit);
extent += boxSize.Height;
}
LayoutDockedBounds(context, render, context.PrimaryCategoryAxis(), labelSize, extent, ref area, primaryVertical, tableAllowed);
// With a manual plot, the primary value scale is rebuilt with the captured auto flags when four
// conditions hold: the minimum was automatic, there are more than 3 ticks, the measured label
// width exceeds the available length, and that length is not zero. The labels are remeasured only
// if the major unit grew.
if (context.PlotArea().IsManual() && context.PrimaryValueAxis().IsVisible() && primaryFirst.Kind() != ValueKind.Pie && primaryFirst.Kind() != ValueKind.Doughnut)
{
int labelWidth = MeasureLabelWidth(render, context.PrimaryValueAxis(), primaryVertical, primaryFirst, area);
int available = primaryVertical ? area.Width : area.Height;
if (valueAutoMinimum && context.PrimaryValueAxis().Ticks.Count > 3 && labelWidth > available && available != 0)
{
double majorUnit = context.PrimaryValueAxis().MajorUnit();
context.PrimaryValueAxis().Ticks.Clear();
context.PrimaryValueAxis().SetAutoMinimum(valueAutoMinimum);
context.PrimaryValueAxis().SetAutoMaximum(valueAutoMaximum);
context.PrimaryValueAxis().SetAutoMajorUnit(valueAutoMajor);
context.PrimaryValueAxis().SetAutoMinorUnit(valueAutoMinor);
ApplyChartLayout(render, context.PrimaryValueAxis(), rangeHigh, rangeLow, hasRange, context.PrimaryValueAxis().Ticks, primaryFirst.Kind(), area, primaryVertical, primaryFirst);
if (context.PrimaryValueAxis().MajorUnit() > majorUnit)
{
ValueFormatter.MeasureCaption(render, context.PrimaryValueAxis(), primaryFirst, primaryVertical);
}
}
}
}

if (secondary.Count > 0)
{
// Without a cached joint range, the secondary value axis is laid out from the secondary group's
// own extent.
if (!context.HasCachedRange)
{
double secondaryLow;
double secondaryHigh;
bool secondaryHasRange = TryGetExtent(secondary.Items(), out secondaryLow, out secondaryHigh, context.SecondaryValueAxis());
ApplyChartLayout(render, context.SecondaryValueAxis(), secondaryHigh, secondaryLow, secondaryHasRange, context.SecondaryValueAxis().Ticks, secondaryFirst.Kind(), area, secondaryVertical, secondary.ItemAt(0));
}
ComputeLevels(context.SecondaryValueAxis(), secondary);
// When ticks are shared, the secondary category axis copies the primary's ticks, major unit,
// crossing, minor-unit auto flag and number format.
if (context.PrimaryCategoryAxis().ShareTicks)
{
context.SecondaryCategoryAxis().Ticks = context.PrimaryCategoryAxis().Ticks;
context.SecondaryCategoryAxis().SetMajorUnit(context.PrimaryCategoryAxis().MajorUnit());
context.SecondaryCategoryAxis().SetCrossing(context.PrimaryCategoryAxis().CrossingValue());
context.SecondaryCategoryAxis().SetAutoMinorUnit(context.PrimaryCategoryAxis().AutoMinorUnit());
context.SecondaryCategoryAxis().SetNumberFormat(context.PrimaryCategoryAxis().NumberFormat());
}
else
{
FillArrayValues(render, context.SecondaryCategoryAxis(), context.SecondaryCategoryAxis().Ticks, area, secondaryFirst.Kind(), secondary, secondaryVertical);
}
ComputeLevels(context.SecondaryCategoryAxis(), secondary);
if (!RoundingHelper.IsEmpty(area) && context.SecondaryValueAxis().IsVisible() && secondaryFirst.Kind() != ValueKind.Pie && secondaryFirst.Kind() != ValueKind.Doughnut)
{
ApplyLayoutState(context.SecondaryValueAxis(), context.SecondaryCategoryAxis(), secondary, context);
Size labelSize = ValueFormatter.MeasureCaption(render, context.SecondaryValueAxis(), secondaryFirst, secondaryVertical);
TurnShapeBody(context.SecondaryValueAxis(), secondaryVertical);
SizeF limit = new SizeF(plotFrame.Width, plotFrame.Height);
Size boxSize = context.SecondaryValueAxis().LabelBox().Measure(limit);
ArrangeWithMargins(context, render, context.SecondaryValueAxis(), labelSize, boxSize, ref area, secondaryVertical);
}
if (!RoundingHelper.IsEmpty(area) && !scalesReset && context.SecondaryCategoryAxis().IsVisible() && secondaryFirst.Kind() != ValueKind.Pie && secondaryFirst.Kind() != ValueKind.Doughnut)
{
ApplyLayoutState(context.SecondaryCategoryAxis(), context.SecondaryValueAxis(), secondary, context);
Size labelSize = ValueFormatter.MeasureLabels(render, context.SecondaryCategoryAxis(), area, chartBounds, secondarySpan, secondaryVertical, secondaryFirst);
int extent = (int)(context.SecondaryCategoryAxis().LabelFont().GetSize() + context.SecondaryCategoryAxis().LabelPadding() + context.SecondaryCategoryAxis().LabelSpacing() + 0.5);
if (secondaryFirst.Kind() == ValueKind.Bubble || secondaryFirst.Kind() == ValueKind.Scatter)
{
TurnShapeBody(context.PrimaryCategoryAxis(), secondaryVertical);
SizeF limit = new SizeF(plotFrame.Width, plotFrame.Height);
Size boxSize = context.PrimaryCategoryAxis().LabelBox().Measure(limit);
extent += boxSize.Height;
}
// The secondary category tick placement is reset to 0 when it equals the placement of the primary
// axis running in the same direction. The exception is placement 3, which is kept.
if (primaryVertical != secondaryVertical)
{
if (context.SecondaryCategoryAxis().TickPlacement != 3 && context.SecondaryCategoryAxis().TickPlacement == context.PrimaryValueAxis().TickPlacement)
{
context.SecondaryCategoryAxis().TickPlacement = 0;
}
}
else if (context.SecondaryCategoryAxis().TickPlacement != 3 && context.SecondaryCategoryAxis().TickPlacement == context.PrimaryCategoryAxis().TickPlacement)
{
context.SecondaryCategoryAxis().TickPlacement = 0;
}
LayoutDockedBounds(context, render, context.SecondaryCategoryAxis(), labelSize, extent, ref area, secondaryVertical, tableAllowed);
}
}

// Primary value labels may reach past the ends of their axis. With a manual plot, area shrinks
// within plotFrame. Otherwise the outer frame grows and area is left alone. For example, with a
// leading overflow of 8 and a left gap of 3, the shift is 5: area.X rises by 5 and its width falls
// by 5.
if (!RoundingHelper.IsEmpty(area) && context.PrimaryValueAxis().IsVisible() && context.PrimaryValueAxis().TickLabelMode() != AnchorMode.None && primaryFirst.Kind() != ValueKind.Pie && primaryFirst.Kind() != ValueKind.Doughnut)
{
ValueFormatter.MeasureLabels(render, context.PrimaryValueAxis(), primaryFirst, primaryVertical);
float leading = context.PrimaryValueAxis().LeadingOverflow;
float trailing = context.PrimaryValueAxis().TrailingOverflow;
if (primaryVertical)
{
if (context.PlotArea().IsManual())
{
if (area.X - plotFrame.X < leading)
{
int shift = (int)(leading - (area.X - plotFrame.X));
area.X += shift;
area.Width -= shift;
}
if (plotFrame.Right - area.Right < trailing)
{
int shift = (int)(trailing - (plotFrame.Right - area.Right));
area.Width -= shift;
}
}
else
{
if (area.X - context.AreaX < leading)
{
int shift = (int)(leading - (area.X - context.AreaX));
context.AreaX -= shift;
context.AreaWidth += shift;
}
if (context.AreaX + context.AreaWidth - area.Right < trailing)
{
int shift = (int)(trailing - (context.AreaX + context.AreaWidth - area.Right));
context.AreaWidth += shift;
}
}
}
else if (context.PlotArea().IsManual())
{
if (area.Y - plotFrame.Y < trailing)
{
int shift = (int)(trailing - (area.Y - plotFrame.Y));
area.Y += shift;
area.Height -= shift;
}
if (plotFrame.Bottom - area.Bottom < leading)
{
int shift = (int)(leading - (plotFrame.Bottom - area.Bottom));
area.Height -= shift;
}
}
else
{
if (area.Y - context.AreaY < trailing)
{
int shift = (int)(trailing - (area.Y - context.AreaY));
context.AreaY -= shift;
context.AreaHeight += shift;
}
if (context.AreaY + context.AreaHeight - area.Bottom < leading)
{
int shift = (int)(leading - (context.AreaY + context.AreaHeight - area.Bottom));
context.AreaHeight += shift;
}
}
}

// This is the same overflow handling for the primary category axis, with the sides swapped
// relative to the value axis. It runs only when at least one overflow is positive.
if (!RoundingHelper.IsEmpty(area) && context.PrimaryCategoryAxis().IsVisible() && context.PrimaryCategoryAxis().TickLabelMode() != AnchorMode.None && primaryFirst.Kind() != ValueKind.Pie && primaryFirst.Kind() != ValueKind.Doughnut && (context.PrimaryCategoryAxis().LeadingOverflow > 0f || context.PrimaryCategoryAxis().TrailingOverflow > 0f))
{
float leading = context.PrimaryCategoryAxis().LeadingOverflow;
float trailing = context.PrimaryCategoryAxis().TrailingOverflow;
if (primaryVertical)
{
if (context.PlotArea().IsManual())
{
if (area.Y - plotFrame.Y < trailing)
{
int shift = (int)(trailing - (area.Y - plotFrame.Y));
area.Y += shift;
area.Height -= shift;
}
if (plotFrame.Bottom - area.Bottom < leading)
{
int shift = (int)(leading - (plotFrame.Bottom - area.Bottom));
area.Height -= shift;
}
}
else
{
if (area.Y - context.AreaY < trailing)
{
int shift = (int)(trailing - (area.Y - context.AreaY));
context.AreaY -= shift;
context.AreaHeight += shift;
}
if (context.AreaY + context.AreaHeight - area.Bottom < leading)
{
int shift = (int)(leading - (context.AreaY + context.AreaHeight - area.Bottom));
context.AreaHeight += shift;
}
}
}
else if (context.PlotArea().IsManual())
{
if (area.X - plotFrame.X < leading)
{
int shift = (int)(leading - (area.X - plotFrame.X));
area.X += shift;
area.Width -= shift;
}
if (plotFrame.Right - area.Right < trailing)
{
int shift = (int)(trailing - (plotFrame.Right - area.Right));
area.Width -= shift;
}
}
else
{
if (area.X - context.AreaX < leading)
{
int shift = (int)(leading - (area.X - context.AreaX));
context.AreaX -= shift;
context.AreaWidth += shift;
}
if (context.AreaX + context.AreaWidth - area.Right < trailing)
{
int shift = (int)(trailing - (context.AreaX + context.AreaWidth - area.Right));
context.AreaWidth += shift;
}
}
}

if (secondary.Count > 0)
{
// Secondary overflow is handled only for a manual plot. Half the largest label size is reserved at
// each end. With a MaxLabelWidth of 30 the half is 15, so a gap of 10 moves the edge in by 5.
if (!RoundingHelper.IsEmpty(area) && context.PlotArea().IsManual() && context.SecondaryValueAxis().IsVisible() && context.SecondaryValueAxis().TickLabelMode() != AnchorMode.None && secondaryFirst.Kind() != ValueKind.Pie && secondaryFirst.Kind() != ValueKind.Doughnut)
{
if (secondaryVertical)
{
float half = context.SecondaryValueAxis().MaxLabelWidth / 2f;
if (area.X - plotFrame.X < half)
{
int shift = (int)(half - (area.X - plotFrame.X));
area.X += shift;
area.Width -= shift;
}
if (plotFrame.Right - area.Right < half)
{
int shift = (int)(half - (plotFrame.Right - area.Right));
area.Width -= shift;
}
}
else
{
float half = context.SecondaryValueAxis().MaxLabelHeight / 2f;
if (area.Y - plotFrame.Y < half)
{
int shift = (int)(half - (area.Y - plotFrame.Y));
area.Y += shift;
area.Height -= shift;
}
if (plotFrame.Bottom - area.Bottom < half)
{
int shift = (int)(half - (plotFrame.Bottom - area.Bottom));
area.Height -= shift;
}
}
}
if (!RoundingHelper.IsEmpty(area) && context.PlotArea().IsManual() && context.SecondaryCategoryAxis().IsVisible() && context.SecondaryCategoryAxis().TickLabelMode() != AnchorMode.None && secondaryFirst.Kind() != ValueKind.Pie && secondaryFirst.Kind() != ValueKind.Doughnut && (context.SecondaryCategoryAxis().LeadingOverflow > 0f || context.SecondaryCategoryAxis().TrailingOverflow > 0f))
{
if (secondaryVertical)
{
float half = context.SecondaryCategoryAxis().MaxLabelHeight / 2f;
if (area.Y - plotFrame.Y < half)
{
int shift = (int)(half - (area.Y - plotFrame.Y));
area.Y += shift;
area.Height -= shift;
}
if (plotFrame.Bottom - area.Bottom < half)
{
int shift = (int)(half - (plotFrame.Bottom - area.Bottom));
area.Height -= shift;
}
}
else
{
float half = context.SecondaryCategoryAxis().MaxLabelWidth / 2f;
if (area.X - plotFrame.X < half)
{
int shift = (int)(half - (area.X - plotFrame.X));
area.X += shift;
area.Width -= shift;
}
if (plotFrame.Right - area.Right < half)
{
int shift = (int)(half - (plotFrame.Right - area.Right));
area.Width -= shift;
}
}
}
}

// An empty area is stored unchanged. Otherwise it is clipped to the frame, stored, and handed to
// FitShapeText by ref. PlotArea.Bounds is then set from whatever area results.
if (RoundingHelper.IsEmpty(area))
{
context.SetPlotBounds(new RectangleF(area.X, area.Y, area.Width, area.Height));
}
else
{
ClipToFrame(context, ref area);
context.SetPlotBounds(new RectangleF(area.X, area.Y, area.Width, area.Height));
FitShapeText(render, context, primaryFirst, secondaryFirst, ref area);
}
context.PlotArea().Bounds = new Rectangle(area.X, area.Y, area.Width, area.Height);
// The frame for titles is the outer area. With an external table it loses the table height minus
// ExtraGap, so a table 40 high with an ExtraGap of 4 takes 36.
Rectangle frame = new Rectangle(context.AreaX, context.AreaY, context.AreaWidth, context.AreaHeight);
if (context.IsDataTableExternal() && context.HasDataTable() && tableAllowed && tableHeight != 0)
{
frame.Height -= tableHeight - ExtraGap;
}
// Axis titles are pushed to the frame edges only for an automatic plot. After that, every visible
// title is aligned against the plot's updated outer bounds.
if (!RoundingHelper.IsEmpty(area) && !context.PlotArea().IsManual())
{
if (context.PrimaryCategoryAxis().TitleShape().IsVisible())
{
PositionShapeAtEdge(context.PrimaryCategoryAxis(), frame, primaryVertical);
}
if (context.SecondaryCategoryAxis().TitleShape().IsVisible() && secondary.Count > 0)
{
PositionShapeAtEdge(context.SecondaryCategoryAxis(), frame, secondaryVertical);
}
if (context.PrimaryValueAxis().TitleShape().IsVisible())
{
PositionShapeAtEdge(context.PrimaryValueAxis(), frame, primaryVertical);
}
if (context.SecondaryValueAxis().TitleShape().IsVisible() && secondary.Count > 0)
{
PositionShapeAtEdge(context.SecondaryValueAxis(), frame, secondaryVertical);
}
}
context.PlotArea().UpdateBounds();
Rectangle plotOuter = context.PlotArea().OuterBounds;
if (!RoundingHelper.IsEmpty(area) && context.PrimaryCategoryAxis().TitleShape().IsVisible())
{
AlignShapeToRect(context.PrimaryCategoryAxis(), primaryVertical, plotOuter);
}
if (!RoundingHelper.IsEmpty(area) && context.PrimaryValueAxis().TitleShape().IsVisible())
{
AlignShapeToRect(context.PrimaryValueAxis(), primaryVertical, plotOuter);
}
if (!RoundingHelper.IsEmpty(area) && context.SecondaryCategoryAxis().TitleShape().IsVisible() && secondary.Count > 0)
{
AlignShapeToRect(context.SecondaryCategoryAxis(), secondaryVertical, plotOuter);
}
if (!RoundingHelper.IsEmpty(area) && context.SecondaryValueAxis().TitleShape().IsVisible() && secondary.Count > 0)
{
AlignShapeToRect(context.SecondaryValueAxis(), secondaryVertical, plotOuter);
}

// This repeats the value-scale retry, now against the final area, with the same four conditions
// and the same restored auto flags.
if (context.PlotArea().IsManual() && context.PrimaryValueAxis().IsVisible() && primaryFirst.Kind() != ValueKind.Pie && primaryFirst.Kind() != ValueKind.Doughnut)
{
int labelWidth = MeasureLabelWidth(render, context.PrimaryValueAxis(), primaryVertical, primaryFirst, area);
int available = primaryVertical ? area.Width : area.Height;
if (valueAutoMinimum && context.PrimaryValueAxis().Ticks.Count > 3 && labelWidth > available && available != 0)
{
double majorUnit = context.PrimaryValueAxis().MajorUnit();
context.PrimaryValueAxis().Ticks.Clear();
context.PrimaryValueAxis().SetAutoMinimum(valueAutoMinimum);
context.PrimaryValueAxis().SetAutoMaximum(valueAutoMaximum);
context.PrimaryValueAxis().SetAutoMajorUnit(valueAutoMajor);
context.PrimaryValueAxis().SetAutoMinorUnit(valueAutoMinor);
ApplyChartLayout(render, context.PrimaryValueAxis(), rangeHigh, rangeLow, hasRange, context.PrimaryValueAxis().Ticks, primaryFirst.Kind(), area, primaryVertical, primaryFirst);
if (context.PrimaryValueAxis().MajorUnit() > majorUnit)
{
ValueFormatter.MeasureCaption(render, context.PrimaryValueAxis(), primaryFirst, primaryVertical);
}
}
}
// Bubble charts with a manual plot get the same retry for the category axis. Its ticks are
// refilled from the primary group only.
if (context.PlotArea().IsManual() && context.PrimaryCategoryAxis().IsVisible() && primaryFirst.Kind() == ValueKind.Bubble)
{
int labelWidth = MeasureLabelWidth(render, context.PrimaryCategoryAxis(), true, primaryFirst, area);
int available = primaryVertical ? area.Width : area.Height;
if (categoryAutoMinimum && context.PrimaryCategoryAxis().Ticks.Count > 3 && labelWidth > available && available != 0)
{
context.PrimaryCategoryAxis().Ticks.Clear();
context.PrimaryCategoryAxis().SetAutoMinimum(categoryAutoMinimum);
context.PrimaryCategoryAxis().SetAutoMaximum(categoryAutoMaximum);
context.PrimaryCategoryAxis().SetAutoMajorUnit(categoryAutoMajor);
context.PrimaryCategoryAxis().SetAutoMinorUnit(categoryAutoMinor);
FillArrayValues(render, context.PrimaryCategoryAxis(), context.PrimaryCategoryAxis().Ticks, area, primaryFirst.Kind(), primary, primaryVertical);
}
}
// Value ticks are rebuilt from the saved range, using the area width as the axis length. This
// happens only for a vertical primary group whose minimum was automatic.
if (primaryVertical && valueAutoMinimum)
{
BuildTicks(context.PrimaryValueAxis(), savedHigh, savedLow, context.ChartKind(), area.Width, primaryVertical, series.ItemAt(0), valueAutoMajor, valueAutoMinor, valueAutoMinimum);
}
// ArrowBuilder runs only for chart kinds accepted by IsWhitespaceToken, and it receives all eight
// auto flags captured earlier.
if (IsWhitespaceToken(context.ChartKind()))
{
ArrowBuilder.Build(render, series, area, series.Style(), categoryAutoMinimum, categoryAutoMaximum, categoryAutoMajor, categoryAutoMinor, valueAutoMinimum, valueAutoMaximum, valueAutoMajor, valueAutoMinor);
}

// The axis lines are placed against the plot's outer bounds. valueX and valueY are where the
// primary value axis maps inside those bounds, and each category axis line is drawn through them.
// categoryX and categoryY play the same role for the value axis lines.
context.PlotArea().UpdateBounds();
area = context.PlotArea().OuterBounds;
float valueX = InterpolateShapeValue(context.PrimaryValueAxis(), area.X, area.Width, primaryVertical);
context.PrimaryValueAxis().Rotation();
InterpolateShapeValue(context.SecondaryValueAxis(), area.X, area.Width, secondaryVertical);
context.SecondaryValueAxis().Rotation();
float valueY = InterpolateShapeValue(context.PrimaryValueAxis(), area.Y, area.Height, primaryVertical);
InterpolateShapeValue(context.SecondaryValueAxis(), area.Y, area.Height, secondaryVertical);
float categoryY = InterpolateSpan(context.PrimaryCategoryAxis(), area.Y, area.Height, primaryVertical, primary);
InterpolateSpan(context.SecondaryCategoryAxis(), area.Y, area.Height, secondaryVertical, secondary);
float categoryX;
// Scatter and bubble category axes are numeric, so they are interpolated like value axes with the
// orientation flag inverted.
if (primaryFirst.Kind() == ValueKind.Scatter || primaryFirst.Kind() == ValueKind.Bubble)
{
categoryX = InterpolateShapeValue(context.PrimaryCategoryAxis(), area.X, area.Width, !primaryVertical);
}
else
{
categoryX = InterpolateSpan(context.PrimaryCategoryAxis(), area.X, area.Width, primaryVertical, primary);
}
if (secondaryFirst.Kind() == ValueKind.Scatter || secondaryFirst.Kind() == ValueKind.Bubble)
{
InterpolateShapeValue(context.SecondaryCategoryAxis(), area.X, area.Width, !secondaryVertical);
}
else
{
InterpolateSpan(context.SecondaryCategoryAxis(), area.X, area.Width, secondaryVertical, secondary);
}

// For a vertical group, the category axis is a vertical line at valueX that runs from the bottom
// to the top unless reversed. For a horizontal group, it runs from left to right at valueY unless
// reversed. The secondary axes below use the same primary crossing coordinates.
if (primaryVertical)
{
PointF start = new PointF(valueX, area.Y);
PointF end = new PointF(valueX, area.Bottom);
if (context.PrimaryCategoryAxis().IsReversed())
{
context.PrimaryCategoryAxis().SetStart(start);
context.PrimaryCategoryAxis().SetEnd(end);
}
else
{
context.PrimaryCategoryAxis().SetStart(end);
context.PrimaryCategoryAxis().SetEnd(start);
}
}
else
{
PointF start = new PointF(area.X, valueY);
PointF end = new PointF(area.Right, valueY);
if (context.PrimaryCategoryAxis().IsReversed())
{
context.PrimaryCategoryAxis().SetStart(end);
context.PrimaryCategoryAxis().SetEnd(start);
}
else
{
context.PrimaryCategoryAxis().SetStart(start);
context.PrimaryCategoryAxis().SetEnd(end);
}
}

if (secondaryVertical)
{
PointF start = new PointF(valueX, area.Y);
PointF end = new PointF(valueX, area.Bottom);
if (context.SecondaryCategoryAxis().IsReversed())
{
context.SecondaryCategoryAxis().SetStart(start);
context.SecondaryCategoryAxis().SetEnd(end);
}
else
{
context.SecondaryCategoryAxis().SetStart(end);
context.SecondaryCategoryAxis().SetEnd(start);
}
}
else
{
PointF start = new PointF(area.X, valueY);
PointF end = new PointF(area.Right, valueY);
if (context.SecondaryCategoryAxis().IsReversed())
{
context.SecondaryCategoryAxis().SetStart(end);
context.SecondaryCategoryAxis().SetEnd(start);
}
else
{
context.SecondaryCategoryAxis().SetStart(start);
context.SecondaryCategoryAxis().SetEnd(end);
}
}

// For a vertical group, the value axis is a horizontal line at categoryY that runs from left to
// right unless reversed. Otherwise it is a vertical line at categoryX that runs from the bottom to
// the top unless reversed.
if (primaryVertical)
{
PointF start = new PointF(area.X, categoryY);
PointF end = new PointF(area.Right, categoryY);
if (context.PrimaryValueAxis().IsReversed())
{
context.PrimaryValueAxis().SetStart(end);
context.PrimaryValueAxis().SetEnd(start);
}
else
{
context.PrimaryValueAxis().SetStart(start);
context.PrimaryValueAxis().SetEnd(end);
}
}
else
{
PointF start = new PointF(categoryX, area.Y);
PointF end = new PointF(categoryX, area.Bottom);
if (context.PrimaryValueAxis().IsReversed())
{
context.PrimaryValueAxis().SetStart(start);
context.PrimaryValueAxis().SetEnd(end);
}
else
{
context.PrimaryValueAxis().SetStart(end);
context.PrimaryValueAxis().SetEnd(start);
}
}

if (secondaryVertical)
{
PointF start = new PointF(area.X, categoryY);
PointF end = new PointF(area.Right, categoryY);
if (context.SecondaryValueAxis().IsReversed())
{
context.SecondaryValueAxis().SetStart(end);
context.SecondaryValueAxis().SetEnd(start);
}
else
{
context.SecondaryValueAxis().SetStart(start);
context.SecondaryValueAxis().SetEnd(end);
}
}
else
{
PointF start = new PointF(categoryX, area.Y);
PointF end = new PointF(categoryX, area.Bottom);
if (context.SecondaryValueAxis().IsReversed())
{
context.SecondaryValueAxis().SetStart(start);
context.SecondaryValueAxis().SetEnd(end);
}
else
{
context.SecondaryValueAxis().SetStart(end);
context.SecondaryValueAxis().SetEnd(start);
}
}

// IsArranged is set only after every axis has its endpoints and the shape group wrap is
// configured.
ConfigureShapeGroupWrap(context);
context.IsArranged = true;
}
}
