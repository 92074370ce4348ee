/*
 * Copies a chart's legend settings and value range into a ChartModel. ApplyLegendFormatting reads
 * this chart's legend and writes its position, font, text color, per-entry fonts, solid fill and
 * border, manual layout and deleted entries into the model's legend frame and chart data.
 * ApplyValueRanges sets the model's range start and end from the chart's value range.
 */
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Drawing;

internal partial class PresentationChart : ChartElementBase, IChart
{
		private void ApplyLegendFormatting(ChartModel model)
		{
			string str = "";
			float single = 10f;
			FontStyle fontStyle = FontStyle.Regular;
			int num = 0;
			model.SetShowLegend(this.IsLegendVisible());
			ChartLegendPositionType position = this.GetLegend().Position;
			// The switch has no default case, so any other position leaves the model's legend
			// position unchanged.
			switch (position)
			{
				case ChartLegendPositionType.None:
				{
					model.GetLegendModel().SetPosition(GradientStop2.None);
					break;
				}
				case ChartLegendPositionType.Bottom:
				{
					model.GetLegendModel().SetPosition(GradientStop2.Bottom);
					break;
				}
				case ChartLegendPositionType.Left:
				{
					model.GetLegendModel().SetPosition(GradientStop2.Left);
					break;
				}
				case ChartLegendPositionType.TopRight:
				{
					model.GetLegendModel().SetPosition(GradientStop2.TopRight);
					break;
				}
				case ChartLegendPositionType.Right:
				{
					model.GetLegendModel().SetPosition(GradientStop2.Right);
					break;
				}
				case ChartLegendPositionType.Top:
				{
					model.GetLegendModel().SetPosition(GradientStop2.Top);
					break;
				}
			}
			// The frame font is set before the entry loop because that loop reads its name and
			// size as the defaults for each entry font.
			model.GetLegendModel().GetFrame().SetFont(this.CreateFont((ITextFrameProperties)this.GetLegend().TextProperties, false, false));
			if (this.GetLegend().TextProperties != null
				&& this.GetLegend().TextProperties.GetParagraphs().Count > 0
				&& this.GetLegend().TextProperties.GetParagraphs()[0].DefaultCharacterProperties != null)
			{
				Color textColor = this.ResolveFillColor(this.GetLegend().TextProperties.GetParagraphs()[0].DefaultCharacterProperties.Fill, model.GetColorContext());
				// Color.Empty from ResolveFillColor means no usable color, so the frame keeps its
				// current text color.
				if (textColor != Color.Empty)
				{
					model.GetLegendModel().GetFrame().SetTextColor(textColor);
				}
			}
			if (this.GetLegend().EntryTextProperties != null)
			{
				// Each non-null entry adds one Font and its own index to two parallel lists, so
				// the k-th font belongs to the k-th index. Null entries add to neither list, which
				// keeps the lists aligned. For example, entries [A, null, B] give fonts for
				// indices 0 and 2.
				for (num = 0; num < this.GetLegend().EntryTextProperties.Length; num++)
				{
					if (this.GetLegend().EntryTextProperties[num] == null)
					{
						continue;
					}
					if (this.GetLegend().EntryTextProperties[num].Format.IsBold == TriState.True)
					{
						fontStyle = FontStyle.Bold;
					}
					else
					{
						fontStyle = FontStyle.Regular;
					}
					// The name and size are reset for each entry so that one entry's override
					// never carries into the next.
					str = "";
					single = 10f;
					if (model.GetLegendModel().GetFrame().GetFont() != null)
					{
						str = model.GetLegendModel().GetFrame().GetFont().Name;
						single = model.GetLegendModel().GetFrame().GetFont().Size;
					}
					// The name comes first from the frame font, then from the theme's minor Latin
					// font if it is still empty. The entry's own Latin font overrides both when it
					// is set.
					if (str == "")
					{
						str = this.Parent.Parent.MasterTheme.FontScheme.MinorFont.LatinFont.FontName;
					}
					if (this.GetLegend().EntryTextProperties[num].Format.LatinFont != null
						&& this.GetLegend().EntryTextProperties[num].Format.LatinFont.FontName != null)
					{
						str = this.GetLegend().EntryTextProperties[num].Format.LatinFont.FontName;
					}
					// A NaN FontHeight means the entry sets no height, so the size stays at the
					// frame size, or at 10 without a frame font.
					if (!float.IsNaN(this.GetLegend().EntryTextProperties[num].FontHeight))
					{
						single = this.GetLegend().EntryTextProperties[num].FontHeight;
					}
					model.GetChartData().GetEntryFonts().Add(new Font(str, single, fontStyle));
					model.GetChartData().GetEntryFontIndices().Add(num);
				}
			}
			// Only solid fills and solid borders are copied. Other fill types leave the frame's
			// fill and border as they are.
			if (this.GetLegend().ChartEffectFormat.Fill.FillType == FillFormatType.Solid)
			{
				model.GetLegendModel().GetFrame().GetFill().SetColor(this.GetLegend().ChartEffectFormat.Fill.SolidColor.Color);
				model.GetLegendModel().GetFrame().GetFill().SetStyle(SixAlignment.Solid);
			}
			if (this.GetLegend().ChartEffectFormat.Line.FillFormat.FillType == FillFormatType.Solid)
			{
				model.GetLegendModel().GetFrame().GetBorder().SetColor(this.GetLegend().ChartEffectFormat.Line.FillFormat.SolidFillColor.Color);
				model.GetLegendModel().GetFrame().GetBorder().SetStyle(SixAlignment.Solid);
				model.GetLegendModel().GetFrame().GetBorder().SetAutomatic(false);
			}
			if (!float.IsNaN(this.GetLegend().Left))
			{
				model.GetLegendModel().GetFrame().SetHeight((int)((this.GetLegend().Left * 4000f) / this.ShapeRectangleRotated.Width));
				model.GetLegendModel().GetFrame().SetAutoX(false);
			}
			if (!float.IsNaN(this.GetLegend().Top))
			{
				// Offsets are scaled to 4000 units of the rotated shape rectangle. For example,
				// Top 50 on a height of 200 gives (50*4000)/200 = 1000.
				model.GetLegendModel().GetFrame().SetTop((int)((this.GetLegend().Top * 4000f) / this.ShapeRectangleRotated.Height));
				model.GetLegendModel().GetFrame().SetAutoY(false);
			}
			// The size is applied only when both width and height are set. If either is NaN, auto
			// size stays on.
			if (!float.IsNaN(this.GetLegend().Width) && !float.IsNaN(this.GetLegend().Height))
			{
				model.GetLegendModel().GetFrame().SetAutoSize(false);
				model.GetLegendModel().GetFrame().SetSizeX((int)((this.GetLegend().Width * 4000f) / this.ShapeRectangleRotated.Width));
				model.GetLegendModel().GetFrame().SetSizeY((int)((this.GetLegend().Height * 4000f) / this.ShapeRectangleRotated.Height));
			}
			if (this.GetLegend().LegendEntries != null)
			{
				for (int i = 0; i < this.GetLegend().LegendEntries.Count; i++)
				{
					// An entry is handled only when it has an index and its delete flag is set and
					// true.
					if (this.GetLegend().LegendEntries[i] == null
						|| this.GetLegend().LegendEntries[i].EntryIndex == null
						|| this.GetLegend().LegendEntries[i].EntryDelete == null
						|| !this.GetLegend().LegendEntries[i].EntryDelete.Value)
					{
						continue;
					}
					int entryIndex = this.GetLegend().LegendEntries[i].EntryIndex.Value;
					// If no series has this index, a placeholder series marked deleted is added,
					// so the hidden entry is still recorded in the chart data.
					ChartDataSeries series = model.GetChartData().GetSeries().FindByIndex(entryIndex);
					if (series != null)
					{
						if (!series.IsDeleted())
						{
							series.SetDeleted(true);
						}
					}
					else
					{
						ChartDataSeries hiddenSeries = new ChartDataSeries(model.GetChartData(), entryIndex);
						hiddenSeries.SetDeleted(true);
						model.GetChartData().GetSeries().Add(hiddenSeries);
					}
				}
			}
		}
		private void ApplyValueRanges(ChartModel model)
		{
			// A null value range leaves both range bounds of the model untouched.
			if (this.GetValueRange() != null)
			{
				if (this.GetValueRange().Minimum != null)
				{
					model.SetRangeStart(this.GetValueRange().Minimum.Value);
				}
				if (this.GetValueRange().Maximum != null)
				{
					model.SetRangeEnd(this.GetValueRange().Maximum.Value);
				}
				else
				{
					// A missing maximum sets the range end to 0, while a missing minimum leaves
					// the range start unchanged.
					model.SetRangeEnd(0);
				}
			}
		}
}
