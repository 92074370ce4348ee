/*
 * Describes the look of one legend entry: a LegendLineSource exposed as the ISlideItem Owner, a
 * LegendFontSource border exposed as Format, a pixel thickness exposed as Index and a fill style
 * exposed as Mode. The constructor converts a 5-point default thickness into pixels,
 * IsEquivalentTo compares two entries through these parts, and disposal releases the
 * LegendLineSource.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class LegendEntrySource : IDisposable, ISlideItem
{
 private LegendLineSource textFormat;

 private LegendFontSource border;

 private Color firstColor;

 private Color secondColor;

 private int thickness;

 private WeekDay fillStyle;

 private FontWeight2 style;

 private object tag;

 private bool disposed;

 internal LegendEntrySource(ChartModel chartModel, object data)
 {
	firstColor = Color.Empty;
	secondColor = Color.Empty;
	style = FontWeight2.Value1;
	tag = data;
	float num;
	if (chartModel.method_174() == null)
	{
	 num = 96f;
	}
	else
	{
	 num = chartModel.method_174().imethod_149();
	}
	// Converts 5 points to pixels at the chart's resolution, rounding half up: with the 96
	// fallback used when method_174 returns null, 5*96/72 = 6.67, plus 0.5 gives 7.17, truncated
	// to 7.
	thickness = (int)(5f * num / 72f + 0.5f);
	textFormat = new LegendLineSource(chartModel);
	border = new LegendFontSource(chartModel);
 }

 [SpecialName]
 internal LegendLineSource TextFormat()
 {
	return textFormat;
 }

 [SpecialName]
 IPaddingStyle ISlideItem.Owner()
 {
	return textFormat;
 }

 [SpecialName]
 internal LegendFontSource Border()
 {
	return border;
 }

 [SpecialName]
 IShapeStyle ISlideItem.Format()
 {
	return border;
 }

 [SpecialName]
 int ISlideItem.Index()
 {
	return thickness;
 }

 [SpecialName]
 public void Thickness(int value)
 {
	thickness = value;
 }

 [SpecialName]
 WeekDay ISlideItem.Mode()
 {
	if (style == FontWeight2.Value0)
	{
	 return WeekDay.Value5;
	}
	return fillStyle;
 }

 [SpecialName]
 public void FillStyle(WeekDay value)
 {
	fillStyle = value;
 }

 [SpecialName]
 public bool HasFill()
 {
	if (((ISlideItem)this).Mode() == WeekDay.Value5)
	{
	 return false;
	}
	return true;
 }

 /// <summary>
 /// Mode, text format, border and thickness are compared only when both entries have a fill; if
 /// either or both lack one, it returns true without comparing anything.
 /// </summary>
 public bool IsEquivalentTo(LegendEntrySource other)
 {
	if (HasFill() == other.HasFill() && HasFill())
	{
	 if (((ISlideItem)this).Mode() != ((ISlideItem)other).Mode())
	 {
	  return false;
	 }
	 if (!textFormat.method_5(other.TextFormat()))
	 {
	  return false;
	 }
	 if (!border.IsEquivalentTo(other.Border()))
	 {
	  return false;
	 }
	 if (((ISlideItem)this).Mode() != ((ISlideItem)other).Mode())
	 {
	  return false;
	 }
	 if (((ISlideItem)this).Index() != ((ISlideItem)other).Index())
	 {
	  return false;
	 }
	}
	return true;
 }

 ~LegendEntrySource()
 {
	DisposeManaged(disposing: false);
 }

 void IDisposable.Dispose()
 {
	DisposeManaged(disposing: true);
	GC.SuppressFinalize(this);
 }

 /// <summary>
 /// The disposed flag turns repeated calls into no-ops, and textFormat.method_18 runs only on the
 /// Dispose path, never from the finalizer.
 /// </summary>
 protected virtual void DisposeManaged(bool disposing)
 {
	if (!disposed)
	{
	 if (disposing && textFormat != null)
	 {
	  textFormat.method_18();
	 }
	 disposed = true;
	}
 }
}
