internal partial class PageRenderer
{

/// <summary>
/// Dispatches on context.ptw().rgc().adbw(): when it is true the page is filled from a ChartModel
/// through UpdateFromCharts, otherwise from a RenderContext2 through UpdateFromContent, and the
/// refresh flag is handed on unchanged.
/// </summary>
internal void RenderPage(WorkbookContext2 context, bool refresh)
{
// The return after UpdateFromCharts matters, because UpdateFromContent is written on the same line
// and would otherwise run as well.
if (context.ptw().rgc().adbw())
{ UpdateFromCharts(context, refresh); return; } UpdateFromContent(context, refresh);

}
/// <summary>
/// Reads a RenderContext2 from the context and copies its geometry into the context's elements:
/// page bounds, plot area, the four axis formats, the optional label bag and the entry formats.
/// </summary>
private void UpdateFromContent(WorkbookContext2 context, bool refresh)
{
ContentReader reader = new ContentReader(null);
// The using block disposes the reader on every exit, including the early return when no item is
// read; the finally block handles the item itself.
using (reader) { RenderContext2 item = null; try
{
item = reader.zfj(context);
// A null item leaves the context untouched; the finally block then sees a null item and skips its
// cleanup call.
if (item == null) return;
System.Drawing.Rectangle bounds = item.__n2c624232cdd221771294dfbb();
System.Drawing.Rectangle area = item.aepd().aemt();
// aepj() selects which rectangle goes to pph: the item's inner area when it is true, its outer
// bounds otherwise; ysz always receives the inner area.
if (item.aepj()) context.puh().pph(area.X, area.Y, area.Width, area.Height); else context.puh().pph(bounds.X, bounds.Y, bounds.Width, bounds.Height);
context.puh().ysz(area.X, area.Y, area.Width, area.Height);
System.Drawing.Rectangle plotArea = item.aepb().asht().aemt();
FormulaWriter writer = context.pup(); writer.pph(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
// Axis layouts are applied before the four style formats below, so the style passes run on formats
// whose size has already been set from the images.
ApplyAxisLayouts(context, item);
ApplyFormat(context.puk(), (StyleSource)item.aepe());
ApplyFormat(context.puj(), item.__n4b227777d4dd1fc61c6f884f(), item.__n9f14025af0065b30e47e23eb());
ApplyFormat(context.pul(), (StyleSource)item.aepf());
ApplyFormat(context.pum(), item.__nef2d127de37b942baad06145(), item.__n9f14025af0065b30e47e23eb());
// Text is copied only when abjw() is true and the source text is not empty, so an empty source
// never overwrites existing text.
PropertyBag3 properties = context.puf(); if (properties != null) { if (properties.abjw())
{
if (item.__n19581e27de7ced00ff1ce50b().__nd4735e3a265e16eee03f5971() != "")
properties.abjn(item.__n19581e27de7ced00ff1ce50b().__nd4735e3a265e16eee03f5971());
}
// Label geometry is written only when the bag already holds non-empty abjt() text.
if (properties.abjt() != null && properties.abjt() != "")
{
System.Drawing.Rectangle labelBounds = item.aeph().irr().__nef2d127de37b942baad06145();
properties.__n4e07408562bedb8b60ce05c1(labelBounds.X, labelBounds.Y, labelBounds.Width, labelBounds.Height);
System.Drawing.Rectangle labelArea = item.aeph().irr().aemt();
properties.pph(labelArea.X, labelArea.Y, labelArea.Width, labelArea.Height);
((ElementBase)properties).__n4e07408562bedb8b60ce05c1(labelArea.X);
properties.pph(labelArea.Y);
} }
// Entry formats come last and are matched to series by index through FindLayout.
ApplyEntryFormats(context.pud(), item.aepc());
}
finally
{
// Runs even when a step above throws, calling __n535fa30d7e25dd8a49f15367 on the item's
// __nd59eced1ded07f84c145592f object whenever both are non-null.
if (item != null && item.__nd59eced1ded07f84c145592f() != null)
item.__nd59eced1ded07f84c145592f().__n535fa30d7e25dd8a49f15367();
} }
}
/// <summary>
/// Pairs each of the four axis formats with its image: aeox to puj, aeoy to pum, aepe to puk and
/// aepf to pul.
/// </summary>
private void ApplyAxisLayouts(WorkbookContext2 context, RenderContext2 item)
{
ApplyFormat(context.puj(), item.aeox());
ApplyFormat(context.pum(), item.aeoy());
ApplyFormat(context.puk(), item.aepe());
ApplyFormat(context.pul(), item.aepf());

}
private void ApplyFormat(CellFormat3 format, ImageElement image)
{
// Sets the format's size from the image through Units.isg before the label bag is examined, so the
// size is set even when sco() returns null.
format.sba(Units.isg(image.nfn())); PropertyBag3 properties = format.sco(); if (properties != null)
{ if (properties.abjw())
{
if (image.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971() != "")
properties.abjn(image.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971());

}
if (properties.abjt() != null && properties.abjt() != "")
{
// Converts the label bounds with integer arithmetic, multiplying by 4000 before dividing so no
// precision is lost first. X and Width use one divisor, Y and Height the other; for example X 30
// with a divisor of 1200 gives 120000 / 1200 = 100. Any remainder is dropped.
System.Drawing.Rectangle bounds = image.nfp().irr().aelw;
bounds.X = bounds.X * 4000 / image.nfl().__n5feceb66ffc86f38d952786c(); bounds.Y = bounds.Y * 4000 / image.nfl().__n031b4af5197ec30a926f48cf(); bounds.Width = bounds.Width * 4000 / image.nfl().__n5feceb66ffc86f38d952786c(); bounds.Height = bounds.Height * 4000 / image.nfl().__n031b4af5197ec30a926f48cf(); properties.__n4e07408562bedb8b60ce05c1(bounds.X, bounds.Y, bounds.Width, bounds.Height);
// The unscaled area rectangle is passed to pph as it is; only the bounds above are scaled.
System.Drawing.Rectangle area = image.nfp().irr().aemt();
properties.pph(area.X, area.Y, area.Width, area.Height);
((ElementBase)properties).__n4e07408562bedb8b60ce05c1(area.X);
properties.pph(area.Y);
}
}

}
/// <summary>
/// Does the same work as UpdateFromContent for a ChartModel. It also sets the view node, and
/// afterwards it updates axis label layouts and applies all chart formats.
/// </summary>
private void UpdateFromCharts(WorkbookContext2 context, bool refresh)
{
ContentReader reader = new ContentReader(null);
using (reader) { ChartModel chart = null; try
{
chart = reader.zfk(context);
if (chart == null) return;
System.Drawing.Rectangle bounds = chart.__n4a44dc15364204a80fe80e90();
System.Drawing.Rectangle area = chart.aiop().gau();
// aioy() decides whether pph receives the inner area or the outer bounds. The same flag also gates
// UpdateViewNode.
if (chart.aioy()) context.puh().pph(area.X, area.Y, area.Width, area.Height); else context.puh().pph(bounds.X, bounds.Y, bounds.Width, bounds.Height);
context.puh().ysz(area.X, area.Y, area.Width, area.Height);
System.Drawing.Rectangle plotArea = chart.aion().qcj().gau();
FormulaWriter writer = context.pup(); writer.pph(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
ApplyFormat(context.puk(), (StyleSource)chart.aioq());
ApplyFormat(context.puj(), chart.__n4b227777d4dd1fc61c6f884f(), chart.__n9f14025af0065b30e47e23eb());
ApplyFormat(context.pul(), (StyleSource)chart.aior());
ApplyFormat(context.pum(), chart.__nef2d127de37b942baad06145(), chart.__n9f14025af0065b30e47e23eb());
// Runs after the four style formats and before the label bag is handled.
UpdateViewNode(context, chart);
PropertyBag3 properties = context.puf(); if (properties != null) { if (properties.abjw())
{
if (chart.__n2fca346db656187102ce806a().__nd4735e3a265e16eee03f5971() != "")
properties.abjn(chart.__n2fca346db656187102ce806a().__nd4735e3a265e16eee03f5971());
}
if (properties.abjt() != null && properties.abjt() != "")
{
System.Drawing.Rectangle labelBounds = chart.aiot().ailc().gav();
properties.__n4e07408562bedb8b60ce05c1(labelBounds.X, labelBounds.Y, labelBounds.Width, labelBounds.Height);
System.Drawing.Rectangle labelArea = chart.aiot().ailc().gau();
properties.pph(labelArea.X, labelArea.Y, labelArea.Width, labelArea.Height);
} }
// Axis label layouts are updated only after the main label bag has been handled.
UpdateAxisLayout(context.puj(), chart.aioj());
UpdateAxisLayout(context.pum(), chart.aiok());
UpdateAxisLayout(context.puk(), chart.aioq());
UpdateAxisLayout(context.pul(), chart.aior());
// Applies the same chart formats that UpdateCharts applies, here after all the geometry above has
// been set.
ApplyChartFormats(context, chart);
}
finally
{
if (chart != null && chart.__nd59eced1ded07f84c145592f() != null)
chart.__nd59eced1ded07f84c145592f().__n535fa30d7e25dd8a49f15367();
} }
}
/// <summary>
/// Copies an axis's title text and its scaled label rectangle into the format's property bag. The
/// divisors come from axis.aozy(), and nothing happens when sco() is null.
/// </summary>
private void UpdateAxisLayout(CellFormat3 format, AxisScale axis)
{
PropertyBag3 properties = format.sco(); if (properties != null)
{ if (properties.abjw())
{
if (axis.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971() != "")
properties.abjn(axis.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971());
}
if (properties.abjt() != null && properties.abjt() != "")
{
System.Drawing.Rectangle rectangle = axis.apad().ailc().fzv;
// Integer scaling by 4000 over aozy()'s divisors; fractions are truncated, not rounded.
rectangle.X = rectangle.X * 4000 / axis.aozy().__n5feceb66ffc86f38d952786c(); rectangle.Y = rectangle.Y * 4000 / axis.aozy().__n02d20bbd7e394ad5999a4ceb(); rectangle.Width = rectangle.Width * 4000 / axis.aozy().__n5feceb66ffc86f38d952786c(); rectangle.Height = rectangle.Height * 4000 / axis.aozy().__n02d20bbd7e394ad5999a4ceb(); properties.__n4e07408562bedb8b60ce05c1(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
System.Drawing.Rectangle rectangle2 = axis.apad().ailc().gau();
properties.pph(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
}
}

}
/// <summary>
/// Copies a StyleSource into an axis format. Part of this depends on whether the style's
/// __n4e07408562bedb8b60ce05c1 value is zero.
/// </summary>
private void ApplyFormat(CellFormat3 format, StyleSource style, bool primary)
{
// The sba call from __n535fa30d7e25dd8a49f15367 runs only when sck() is true and either scq() is
// zero or the style's alignment is Manual.
if ((int)format.scq() == 0 || style.__n4e07408562bedb8b60ce05c1() == Alignment3.Manual)
{
if (format.sck())
format.sba(style.__n535fa30d7e25dd8a49f15367());
}
format.sba(style.__n8527a891e224136950ff32ca());
// A non-zero style value sets sbi and sbn through ToAlignment; with zero, only the sba object call
// is made.
if ((int)style.__n4e07408562bedb8b60ce05c1() != 0)
{
format.sba((object)style.__nb17ef6d19c7a5b1ee83b907c());
format.sbi(ToAlignment(style.__ne629fa6598d732768f7c726b()));
format.sbn(ToAlignment(style.__nd4735e3a265e16eee03f5971()));
}
else
format.sba((object)style.__nb17ef6d19c7a5b1ee83b907c());
// sbi and sbj are called for every style, whichever branch ran above.
format.sbi(style.__n4ec9599fc203d176a301536c());
format.sbj((object)style.__nf5ca38f748a1d6eaf726b8a4());
if ((int)style.__n4e07408562bedb8b60ce05c1() != 0)
format.sba(ToAlignment(style.__n9400f1b21cb527d7fa3d3eab()));

}
/// <summary>
/// Text is always copied through sbr. Each other property is copied only when its own flag (sbo,
/// sbm, sbt, sbe) on the format is true, so cleared flags keep the format's current values.
/// </summary>
private void ApplyFormat(CellFormat3 format, StyleSource style)
{
format.sbr(style.__n19581e27de7ced00ff1ce50b());
if (format.sbo())
format.sba(style.__n8527a891e224136950ff32ca());
if (format.sbm())
format.sba((object)style.__nb17ef6d19c7a5b1ee83b907c());
if (format.sbt())
format.sbi(style.__n4ec9599fc203d176a301536c());
if (format.sbe())
format.sbj((object)style.__nf5ca38f748a1d6eaf726b8a4());

}
/// <summary>
/// Finds the chart element whose key equals index. It first tries the element stored at that
/// position, then falls back to a search that expects the collection sorted ascending by aekh().
/// </summary>
private ChartElement FindElement(AxisCollection axes, int index)
{
// An index at or past Count returns null at once, which also keeps the positional lookup below in
// range.
if (index >= axes.Count)
return null;
ChartElement element = axes.nbz(index);
if (element.__n5feceb66ffc86f38d952786c() == index)
return element;
return this.FindElement(axes, index, 0, axes.Count - 1);

}
/// <summary>
/// Searches low..high inclusive. Ranges of one or two elements are compared directly; larger ones
/// check both ends and the middle, then recurse into a half that leaves out the elements already
/// compared.
/// </summary>
private ChartElement FindElement(AxisCollection axes, int index, int low, int high)
{
switch (high - low)
{
case 0:
{
ChartElement element = axes.nbz(low);
if (index != element.aekh())
return null;
return element;
}
case 1:
{
ChartElement first = axes.nbz(low);
ChartElement last = axes.nbz(high);
if (index == first.aekh())
return first;
if (index == last.aekh())
return last;
return null;
}
}
// Both ends are compared first, so an index above the largest key or below the smallest returns
// null without recursing.
ChartElement lowest = axes.nbz(low);
ChartElement highest = axes.nbz(high);
if (index > highest.aekh())
return null;
if (index == highest.aekh())
return highest;
if (index <= lowest.aekh())
{
if (index != lowest.aekh())
return null;
return lowest;
}
// Example: low 0, high 9 gives middle 4. If the key there is below index, the search goes on in
// 5..8, because 9 has already been checked.
int middle = (high + low) / 2;
ChartElement center = axes.nbz(middle);
if (index > center.aekh())
{
// When middle sits next to high there is nothing between them that has not been checked, so the
// search fails.
if (high - middle == 1)
return null;
return this.FindElement(axes, index, middle + 1, high - 1);
}
if (index == center.aekh())
return center;
// Likewise, when middle sits next to low, low+1..middle-1 would be empty.
if (middle - low == 1)
return null;
return this.FindElement(axes, index, low + 1, middle - 1);

}
/// <summary>
/// Scales a rectangle by 4000 over the factor's two divisors in float. It adds 0.5 before the int
/// cast, which rounds non-negative results to the nearest integer: 10 * 4000 / 3 = 13333.33 becomes
/// 13333.
/// </summary>
private System.Drawing.Rectangle ScaleRectangle(System.Drawing.Rectangle source, ScaleFactor scale)
{
System.Drawing.Rectangle result = System.Drawing.Rectangle.Empty;
result.X = (int)(source.X * 4000f / scale.__n5feceb66ffc86f38d952786c() + 0.5); result.Y = (int)(source.Y * 4000f / scale.__n6b86b273ff34fce19d6b804e() + 0.5); result.Width = (int)(source.Width * 4000f / scale.__n5feceb66ffc86f38d952786c() + 0.5); result.Height = (int)(source.Height * 4000f / scale.__n6b86b273ff34fce19d6b804e() + 0.5); return result;

}
/// <summary>
/// Copies five chart metrics into the view node, scaled by 4000 over the chart's horizontal or
/// vertical divisor and rounded, but only when aioy() is true.
/// </summary>
private void UpdateViewNode(WorkbookContext2 context, ChartModel chart)
{
if (chart.aioy())
{
// mxy receives aehd minus half of aehg. For example aehd 100 and aehg 40 give 80 before scaling,
// while aehg itself goes unhalved to mxv.
ViewNodeSource node = context.pvg(); Metrics metrics = chart.aiou(); node.mxw((int)(metrics.aehi() * 4000f / chart.__n5feceb66ffc86f38d952786c() + 0.5)); node.mxy((int)((metrics.aehd() - metrics.aehg() / 2f) * 4000f / chart.__n02d20bbd7e394ad5999a4ceb() + 0.5)); node.mxz((int)(metrics.aehe() * 4000f / chart.__n5feceb66ffc86f38d952786c() + 0.5)); node.mxv((int)(metrics.aehg() * 4000f / chart.__n02d20bbd7e394ad5999a4ceb() + 0.5)); node.mxx((int)(metrics.aehf() * 4000f / chart.__n5feceb66ffc86f38d952786c() + 0.5));
}

}
/// <summary>
/// Maps Center and Far to the same-named Alignment values.
/// </summary>
private Alignment ToAlignment(AxisInfo info)
{
switch (info)
{case AxisInfo.Center: return Alignment.Center;
case AxisInfo.Far: return Alignment.Far;

}
// Every other AxisInfo value, including any added later, falls back to Near.
return Alignment.Near;

}
/// <summary>
/// Charts, by pwe() kind, go to UpdateCharts; every other kind goes to UpdateDefault.
/// </summary>
internal void RenderPage(WorkbookContext2 context)
{
if (context.pwe() == ValueKind.Chart)
UpdateCharts(context);
else
UpdateDefault(context);

}
/// <summary>
/// Reads the chart with zfb set on the reader before zfk runs, applies its formats, and under a
/// three-part condition resets the label and page geometry.
/// </summary>
private void UpdateCharts(WorkbookContext2 context)
{
ContentReader reader = new ContentReader(null);
using (reader) { reader.zfb = true; ChartModel chart = null; try
{
chart = reader.zfk(context);
// Called before the null check because ApplyChartFormats returns at once for a null chart.
ApplyChartFormats(context, chart);
// The reset runs only for a non-null chart whose aiop() flag is false and whose
// __n6f4b6612125fb3a0daecd279 flag is true.
if (chart != null && !chart.aiop().__n4fc82b26aecb47d2868c4efb() && chart.__n6f4b6612125fb3a0daecd279())
{
// The label element pue is cleared to empty text and a zero rectangle before puh gets the chart
// bounds and then the inner area.
context.pue().abjn(""); context.pue().pph(0, 0, 0, 0); System.Drawing.Rectangle bounds = chart.__n4a44dc15364204a80fe80e90(); context.puh().pph(bounds.X, bounds.Y, bounds.Width, bounds.Height); System.Drawing.Rectangle area = chart.aiop().gau();
context.puh().ysz(area.X, area.Y, area.Width, area.Height);
}
}
finally
{
if (chart != null && chart.__nd59eced1ded07f84c145592f() != null)
chart.__nd59eced1ded07f84c145592f().__n535fa30d7e25dd8a49f15367();
} }
}
/// <summary>
/// Applies fills and outlines from the chart to the context elements, then to the axes and entries,
/// and, when the status check passes, to the view nodes pvg and pve.
/// </summary>
private void ApplyChartFormats(WorkbookContext2 context, ChartModel chart)
{
if (chart == null)
return;
// enabled is computed once from context.pub() and gates the final block.
bool enabled = StatusChecker.ajws(context.pub()); ApplyFormat((ElementBase)context.pui(), chart.aiol(), context); ApplyFormat((ElementBase)context.puh(), chart.aiop(), context); ApplyFormat((ElementBase)context.pup(), chart.aion().qcj(), context);
// pue is formatted only when puf() returns a bag.
if (context.puf() != null)
ApplyFormat((ElementBase)context.pue(), chart.aiot().ailc(), context);
ApplyFormat(context.puj(), chart.aioj()); ApplyFormat(context.pum(), chart.aiok()); ApplyFormat(context.puk(), chart.aioq()); ApplyFormat(context.pul(), chart.aior()); ApplyEntryFormats(context.pud(), chart.aioo(), chart);
if (enabled)
{
// Before pvg and pve are formatted, puh's record is set to CellState.Auto if its mxd() is still
// zero.
if ((int)context.puh().ppc().mxd() == 0)
context.puh().ppc().mxc(CellState.Auto);
ApplyFormat((FormulaRecord2)context.pvg(), chart.aiov().aehb()); ApplyFormat(context.pvg().mxn(), chart.aiov().aeha(), context); ApplyFormat((FormulaRecord2)context.pve(), chart.aiom().ayks()); ApplyFormat(context.pve().mxn(), chart.aiom().aykr(), context);
}
}
/// <summary>
/// Applies the outline's pen to the element's ppc() record and its brush to ppa(), using the
/// context for width conversion.
/// </summary>
private void ApplyFormat(ElementBase element, Outline outline, WorkbookContext2 context)
{
ApplyFormat(element.ppc(), outline.gak());
ApplyFormat(element.ppa(), outline.gal(), context);

}
/// <summary>
/// Writes the pen colour into the record only while record.mxd() is zero, so any non-zero value
/// leaves the record unchanged.
/// </summary>
private void ApplyFormat(FormulaRecord2 record, IOutlinePen pen)
{
if ((int)record.mxd() != 0)
return;
switch (pen.ailz())
{
// For these five pen kinds no colour is copied; instead the source pen's stroke mode is set to
// None.
case PenKind.Gradient: case PenKind.Pattern: case PenKind.Texture: case PenKind.Picture: case PenKind.Background: pen.__n5feceb66ffc86f38d952786c(StrokeMode.None); return;
}
// An empty colour also sets the pen, not the record, to StrokeMode.None.
System.Drawing.Color color = pen.__n4e07408562bedb8b60ce05c1(); if (!color.IsEmpty)
record.mxc(pen.__n4e07408562bedb8b60ce05c1());
else
pen.__n5feceb66ffc86f38d952786c(StrokeMode.None);

}
/// <summary>
/// Copies the brush colour and line width into settings only while aolj() is zero. An empty colour
/// sets ChangeMode.None and stops.
/// </summary>
private void ApplyFormat(FormatSettings settings, FillBrush brush, WorkbookContext2 context)
{
if ((int)settings.aolj() != 0)
return;
System.Drawing.Color color = brush.__n5feceb66ffc86f38d952786c(); if (color.IsEmpty)
{ settings.aokm(ChangeMode.None); return; }
settings.aokm(brush.__n5feceb66ffc86f38d952786c());
// When aoll() is true, only the colour is copied.
if (settings.aoll())
return;
if (brush.LineFormatBase().__n5feceb66ffc86f38d952786c() == 0d)
return;
// A zero width is skipped. Otherwise the width is multiplied by 72 and divided by
// context.ptw().rid(): 4 with rid() of 96 gives 3.0.
settings.aolc(brush.LineFormatBase().__n5feceb66ffc86f38d952786c() * 72d / context.ptw().rid());

}
private void ApplyFormat(CellSource source, Layout2 layout)
{
// advd gets the size from Units.isg only while advf() is zero.
if ((int)source.advf() == 0)
source.advd(Units.isg(layout.__n4e07408562bedb8b60ce05c1()));
ApplyFormat(source.adve(), layout.acin());
ApplyFormat(source.advd(), layout.acio(), source.advo());

}
/// <summary>
/// Copies an axis's fills, outlines and fonts into its format, returning at once when the axis flag
/// is false.
/// </summary>
private void ApplyFormat(CellFormat3 format, AxisScale axis)
{
if (!axis.__n19581e27de7ced00ff1ce50b())
return;
if (format.sco() != null)
{
ApplyFormat((ElementBase)format.scp(), axis.apad().ailc(), format.say());
// After the outline is applied, a record still at zero is set to CellState.Auto.
if ((int)format.scp().ppc().mxd() == 0)
format.scp().ppc().mxc(CellState.Auto);
}
if (format.sbg() != null)
{
ApplyFormat((ElementBase)format.scf(), axis.__n4b227777d4dd1fc61c6f884f().aovs(), format.say());
if ((int)format.scf().ppc().mxd() == 0)
format.scf().ppc().mxc(CellState.Auto);
}
// scw and scy are both formatted from the same aozs source.
ApplyFormat(format.sbv(), axis.apaa(), format.say()); ApplyFormat(format.scw(), axis.aozs(), format.say()); ApplyFormat(format.scy(), axis.aozs(), format.say());

}
/// <summary>
/// For each entry it finds the chart element by index, copies visibility and formats, then per data
/// point copies scaled geometry, formats and padded label rectangles, and finally the run fonts.
/// </summary>
private void ApplyEntryFormats(EntryCollection entries, AxisCollection axes, ChartModel chart)
{
for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
{
IndexedEntry entry = entries.aicn(entryIndex); ChartElement element = this.FindElement(axes, entry.arne());
if (element == null)
continue;
// Entries with no matching element are skipped above, so only matched entries reach this point.
entry.arnz(element.__n19581e27de7ced00ff1ce50b());
// Entry-level formats apply only when ajwt(arou()) is false; point-level formats below also run
// when it is true.
if (!StatusChecker.ajwt(entry.arou()))
{
ApplyFormat(entry.arnl(), element.aejq()); ApplyFormat(entry.arno(), element.aejp(), entries.aicq()); ApplyFormat(entry.aroy(), element.aejr());
}
for (int pointIndex = 0; pointIndex < element.__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
{
DataPoint point = element.aejt().fzi(pointIndex); CellRecord record = entry.arnf().ioh(pointIndex);
if (record == null || point == null)
continue;
record.yvk(point.__n4fc82b26aecb47d2868c4efb());
record.yvm(point.__nb17ef6d19c7a5b1ee83b907c());
// These coordinates are cast to int without adding 0.5, so they truncate, unlike ScaleRectangle.
float x = point.__n2c624232cdd221771294dfbb().X * 4000f / element.aejl().__n5feceb66ffc86f38d952786c();
float y = point.__n2c624232cdd221771294dfbb().Y * 4000f / element.aejl().__n02d20bbd7e394ad5999a4ceb();
float width = point.__n2c624232cdd221771294dfbb().Width * 4000f / element.aejl().__n5feceb66ffc86f38d952786c();
float height = point.__n2c624232cdd221771294dfbb().Height * 4000f / element.aejl().__n02d20bbd7e394ad5999a4ceb();
record.yvk((int)x, (int)y);
record.yvm((int)width, (int)height);
// Point formats run when any of yvs, yvq or yvu is set, or when the entry-level check passed.
if (record.yvs() != null || record.yvq() != null || record.yvu() != null || StatusChecker.ajwt(entry.arou()))
{
ApplyFormat(record.yvr(), point.aoxe()); ApplyFormat(record.yvp(), point.aoxf(), entries.aicq()); ApplyFormat(record.yvt(), point.__n4b227777d4dd1fc61c6f884f());
}
if (point.aoxg().aseu())
{
System.Drawing.Rectangle labelBounds = point.aoxg().aset().fzv;
// The label is always padded by vun above and below, and also left and right when this flag is
// true. With vun of 2, Y 10 and height 20 become 8 and 24.
if (point.aoxg().__n8527a891e224136950ff32ca())
{ labelBounds.X -= LabelMetrics.vun; labelBounds.Width += 2 * LabelMetrics.vun; }
labelBounds.Y -= LabelMetrics.vun; labelBounds.Height += 2 * LabelMetrics.vun;
// The chart itself supplies the ScaleFactor divisors.
System.Drawing.Rectangle scaledBounds = this.ScaleRectangle(labelBounds, (ScaleFactor)chart);
record.ywc().__n4e07408562bedb8b60ce05c1(scaledBounds.X, scaledBounds.Y, scaledBounds.Width, scaledBounds.Height);
System.Drawing.Rectangle labelArea = point.aoxg().aset().fzu;
System.Drawing.Rectangle scaledArea = this.ScaleRectangle(labelArea, (ScaleFactor)chart);
record.ywc().pph(scaledArea.X, scaledArea.Y, scaledArea.Width, scaledArea.Height);
}
}
for (int runIndex = 0; runIndex < entry.aroj().Count; runIndex++)
{
// Runs are paired with cells by position, and a null cell skips that run.
RichTextRunBuilder run = entry.aroj().fsm(runIndex); Cell cell = element.aeju().__n6b86b273ff34fce19d6b804e(runIndex); if (cell != null)
ApplyFormat((FormatSettings)run, cell.zay(), entries.aicq());
}
}
}
private void UpdateDefault(WorkbookContext2 context)
{
}
/// <summary>
/// Same pairing as the Outline overload, here for a LayoutNode: aemk goes to the ppc() record and
/// aeml to ppa().
/// </summary>
private void ApplyFormat(ElementBase element, LayoutNode node, WorkbookContext2 context)
{
ApplyFormat(element.ppc(), node.aemk());
ApplyFormat(element.ppa(), node.aeml(), context);

}
/// <summary>
/// Like the pen overload without the kind check: the colour is copied only while mxd() is zero, and
/// an empty colour sets the palette to StrokeMode.None.
/// </summary>
private void ApplyFormat(FormulaRecord2 record, Palette palette)
{
if ((int)record.mxd() != 0)
return;
System.Drawing.Color color = palette.__n4e07408562bedb8b60ce05c1(); if (!color.IsEmpty)
record.mxc(palette.__n4e07408562bedb8b60ce05c1());
else
palette.gdi(StrokeMode.None);

}
/// <summary>
/// Same rules as the FillBrush overload, with the width read from dimension's nested value.
/// </summary>
private void ApplyFormat(FormatSettings settings, Dimension dimension, WorkbookContext2 context)
{
if ((int)settings.aolj() != 0)
return;
System.Drawing.Color color = dimension.__n5feceb66ffc86f38d952786c(); if (color.IsEmpty)
{ settings.aokm(ChangeMode.None); return; }
settings.aokm(dimension.__n5feceb66ffc86f38d952786c());
if (settings.aoll())
return;
if (dimension.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() == 0d)
return;
settings.aolc(dimension.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() * 72d / context.ptw().rid());

}
/// <summary>
/// Same as the Layout2 overload, reading from a Style.
/// </summary>
private void ApplyFormat(CellSource source, Style style)
{
if ((int)source.advf() == 0)
source.advd(Units.isg(style.__n4e07408562bedb8b60ce05c1()));
ApplyFormat(source.adve(), style.isd());
ApplyFormat(source.advd(), style.ise(), source.advo());

}
/// <summary>
/// The content counterpart: entry formats always apply, while point formats are skipped unless one
/// of the three point records is non-null.
/// </summary>
private void ApplyEntryFormats(EntryCollection entries, SeriesCollection series)
{
for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
{
IndexedEntry entry = entries.aicn(entryIndex); CellLayout layout = this.FindLayout(series, entry.arne());
if (layout == null)
continue;
entry.arnz(layout.__n19581e27de7ced00ff1ce50b()); ApplyFormat(entry.arnl(), layout.lcl()); ApplyFormat(entry.arno(), layout.lck(), entries.aicq()); ApplyFormat(entry.aroy(), layout.lcm());
for (int pointIndex = 0; pointIndex < layout.lco().Count; pointIndex++)
{
DataPoint3 point = layout.lco().ncu(pointIndex); CellRecord record = entry.arnf().ioh(pointIndex);
if (record == null || point == null)
continue;
record.yvk(point.__n4fc82b26aecb47d2868c4efb());
record.yvm(point.__nb17ef6d19c7a5b1ee83b907c());
// Divisors come from layout.lcg(), and the results truncate on the int cast.
float x = point.__n2c624232cdd221771294dfbb().X * 4000f / layout.lcg().__n5feceb66ffc86f38d952786c();
float y = point.__n2c624232cdd221771294dfbb().Y * 4000f / layout.lcg().__n031b4af5197ec30a926f48cf();
float width = point.__n2c624232cdd221771294dfbb().Width * 4000f / layout.lcg().__n5feceb66ffc86f38d952786c();
float height = point.__n2c624232cdd221771294dfbb().Height * 4000f / layout.lcg().__n031b4af5197ec30a926f48cf();
record.yvk((int)x, (int)y);
record.yvm((int)width, (int)height);
if (record.yvs() == null && record.yvq() == null && record.yvu() == null)
continue;
ApplyFormat(record.yvr(), point.vwv()); ApplyFormat(record.yvp(), point.vww(), entries.aicq()); ApplyFormat(record.yvt(), point.__n4b227777d4dd1fc61c6f884f()); }
}

}
/// <summary>
/// Fast path by position through __n71ee45a3c0db9a9865f7313d, then a search sorted by ldc(),
/// following the same rules as FindElement.
/// </summary>
private CellLayout FindLayout(SeriesCollection series, int index)
{
if (index >= series.Count)
return null;
CellLayout layout = series.apdg(index);
if (layout.__n71ee45a3c0db9a9865f7313d() == index)
return layout;
return this.FindLayout(series, index, 0, series.Count - 1);

}
/// <summary>
/// Mirrors the ranged FindElement search, with ldc() keys.
/// </summary>
private CellLayout FindLayout(SeriesCollection series, int index, int low, int high)
{
switch (high - low)
{
case 0:
{
CellLayout layout = series.apdg(low);
if (index != layout.ldc())
return null;
return layout;
}
case 1:
{
CellLayout first = series.apdg(low);
CellLayout last = series.apdg(high);
if (index == first.ldc())
return first;
if (index == last.ldc())
return last;
return null;
}
}
CellLayout lowest = series.apdg(low);
CellLayout highest = series.apdg(high);
if (index > highest.ldc())
return null;
if (index == highest.ldc())
return highest;
if (index <= lowest.ldc())
{
if (index != lowest.ldc())
return null;
return lowest;
}
int middle = (high + low) / 2;
CellLayout center = series.apdg(middle);
if (index > center.ldc())
{
if (high - middle == 1)
return null;
return this.FindLayout(series, index, middle + 1, high - 1);
}
if (index == center.ldc())
return center;
if (middle - low == 1)
return null;
return this.FindLayout(series, index, low + 1, middle - 1);

}

}
