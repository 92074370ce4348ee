/*
 * Lays out horizontal bars for one series: each category gets a vertical band, and each bar's
 * width follows its value along the horizontal value axis. The series' kind picks the primary or
 * secondary category and value axes and its category list. For every category the bar's top is set
 * by the band and the series' position among same-kind bar siblings. Its length is measured from
 * the baseline past the same-sign values of earlier siblings. The bar is clipped to the plot area
 * and returned as a label-placement entry. Error bars and connector records are fed to the series
 * and to DrawConnector along the way.
 */
using System;

internal partial class LabelLayout2
{
	private static System.Collections.ArrayList ComputeBarLayout(RenderContext context, PrintLayout layout, ChartSeries2 series, System.Drawing.Rectangle plotArea, float baseline)
	{
		ArrowType2 kind = series.oey();
		SymbolSet tag = SymbolSet.Bar;
		EntryCollection2 entries = layout.GetPageList();
		entries.Count.GetType();

		AnimationEffect6 categoryAxis;
		AnimationEffect6 valueAxis;
		int seriesCount;
		System.Collections.ArrayList categories;
		if (kind == ArrowType2.Primary)
		{
			categoryAxis = layout.GetPageOneView();
			valueAxis = layout.GetPageThreeView();
			seriesCount = entries.CountOfKindAndTag(ArrowType2.Primary, tag);
			// Category entries are parsed with int.Parse later, so this list must hold
			// whole-number text.
			categories = LabelFormatter.pyb(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
		}
		else
		{
			categoryAxis = layout.GetPageTwoView();
			valueAxis = layout.GetPageFourView();
			seriesCount = entries.CountOfKindAndTag(ArrowType2.Secondary, tag);
			categories = LabelFormatter.pyb(layout.GetPageList().SecondaryItems(), layout.IsModifiedFlag());
		}

		valueAxis.MoveDistance();
		valueAxis.StartOffset();
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gap = series.__n4523540f1504cd17100c4835() / 100f;
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		int categoryCount = categories.Count;
		CropMode baseUnit = categoryAxis.Easing();
		int minCategory = (int)categoryAxis.MoveDistance();
		int maxCategory = (int)categoryAxis.StartOffset();

		int bandCount;
		// With either flag set, the span is counted inclusively, one band per period. Otherwise
		// bars sit on period boundaries and at least one band is kept.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.IsModified())
		{
			bandCount = AutoFitLayout.DiffInPeriodUnits(baseUnit, maxCategory, minCategory, layout.IsModifiedFlag()) + 1;
		}
		else
		{
			bandCount = AutoFitLayout.DiffInPeriodUnits(baseUnit, maxCategory, minCategory, layout.IsModifiedFlag());
			if (bandCount == 0)
			{
				bandCount = 1;
			}
		}

		double bandHeight = (double)plotArea.Height / (double)bandCount;
		System.Collections.ArrayList connectorPoints = new System.Collections.ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			AnimationSequence2 point = series.oeq().fie(index);
			// Overlap and gap are fractions of a bar, so the band holds seriesCount bars minus the
			// shared overlaps plus one gap. Example: 3 series, overlap 1.0, gap 1.5 gives 3 − 2 +
			// 1.5 = 2.5, so a 100-pixel band yields 40-pixel bars.
			float barHeight = (float)(bandHeight / (seriesCount - overlap * (seriesCount - 1) + gap));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gap;
			int categoryValue = int.Parse(categories[index].ToString());
			categoryValue = AutoFitLayout.NormalizeToPeriodStart(baseUnit, categoryValue, layout.IsModifiedFlag());
			int categoryIndex = AutoFitLayout.DiffInPeriodUnits(baseUnit, categoryValue, minCategory, layout.IsModifiedFlag());
			float bandOffset = (float)(bandHeight * categoryIndex);
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !layout.IsModified())
			{
				// Centres the bar on the period boundary instead of filling the band from it.
				bandOffset -= (float)(bandHeight / 2d);
			}

			float top;
			// The category axis direction decides whether bands run down from the top or up from
			// the bottom of the plot area.
			if (categoryAxis.IsLooping())
			{
				top = (float)(plotArea.Y + bandOffset + gapHeight / 2f);
			}
			else
			{
				top = plotArea.Y + plotArea.Height - barHeight - bandOffset - gapHeight / 2f;
			}

			System.Collections.IList siblings = entries.SelectByKindAndTags(kind, new SymbolSet[] { tag });
			int seriesIndex = entries.IndexOfSelected(series, kind, new SymbolSet[] { tag });
			if (seriesIndex == -1)
			{
				// A series that is not among the selected siblings yields an empty list, not
				// partial results.
				return new System.Collections.ArrayList();
			}

			int seriesOrder = series.ofb();
			if (categoryAxis.IsLooping())
			{
				// Each earlier sibling shifts the bar by one unshared bar height. With overlap 1.0
				// the shift is zero and all series share one slot.
				top += seriesIndex * (barHeight - overlapHeight);
			}
			else
			{
				top -= seriesIndex * (barHeight - overlapHeight);
			}

			System.Collections.ArrayList connectorRecord = new System.Collections.ArrayList();
			if (point != null)
			{
				double value = point.Offset();
				// Adds only earlier siblings whose values have the same sign, so positive and
				// negative stacks grow away from the baseline separately.
				double stackedValue = value;
				if (value >= 0d)
				{
					for (int sibling = 0; sibling < seriesIndex; sibling++)
					{
						AnimationSequence2 siblingPoint = ((ChartSeries2)siblings[sibling]).oeq().fie(index);
						if (siblingPoint != null)
						{
							double siblingValue = siblingPoint.Offset();
							if (siblingValue > 0d)
							{
								stackedValue += siblingValue;
							}
						}
					}
				}
				else
				{
					for (int sibling = 0; sibling < seriesIndex; sibling++)
					{
						AnimationSequence2 siblingPoint = ((ChartSeries2)siblings[sibling]).oeq().fie(index);
						if (siblingPoint != null)
						{
							double siblingValue = siblingPoint.Offset();
							if (siblingValue <= 0d)
							{
								stackedValue += siblingValue;
							}
						}
					}
				}

				float valueRange = (float)(valueAxis.StartOffset() - valueAxis.MoveDistance());
				// Width comes from this value alone, while barLeft first holds the pixel length of
				// the whole stack up to and including this bar.
				float barWidth = (float)Math.Abs(value) / valueRange * plotArea.Width;
				float barLeft = (float)Math.Abs(stackedValue) / valueRange * plotArea.Width;
				bool isEmpty = barWidth == 0f;

				ShapeNode errorBars = series.oek();
				System.Drawing.PointF anchor = new System.Drawing.PointF(baseline, top + barHeight / 2f);
				double plusValue = 0d;
				double minusValue = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					switch (errorBars.GetStyleMode())
					{
						case LabelMode.Custom:
							double amount = 0d;
							try
							{
								// A missing index counts as zero, and a failed conversion is
								// logged instead of thrown.
								amount = errorBars.GetPrimaryItems().Count <= index ? 0d : Convert.ToDouble(errorBars.GetPrimaryItems()[index]);
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							plusValue = amount;
							try
							{
								amount = errorBars.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							minusValue = amount;
							break;
						case LabelMode.Fixed:
							plusValue = errorBars.GetScale();
							minusValue = plusValue;
							break;
						case LabelMode.Percentage:
							// Example: scale 10 with value −50 gives 5 both ways.
							plusValue = errorBars.GetScale() * Math.Abs(value) / 100d;
							minusValue = plusValue;
							break;
					}

					plusLength = (float)plusValue / valueRange * plotArea.Width;
					minusLength = (float)minusValue / valueRange * plotArea.Width;
					// Moves the error-bar anchor from the baseline to the outer end of the stack,
					// toward the side of the value's sign. A reversed value axis flips that
					// direction.
					if (valueAxis.IsLooping())
					{
						if (value < 0d)
						{
							anchor.X += barLeft;
						}
						else
						{
							anchor.X -= barLeft;
						}
					}
					else
					{
						if (value < 0d)
						{
							anchor.X -= barLeft;
						}
						else
						{
							anchor.X += barLeft;
						}
					}

					errorBars.AddVertex(anchor, plusLength, minusLength);
				}

				if (valueAxis.IsLooping())
				{
					if (value >= 0d)
					{
						barLeft = baseline - barLeft;
					}
					else
					{
						barLeft = baseline + barLeft - barWidth;
					}
				}
				else
				{
					if (value >= 0d)
					{
						// The bar ends at the stack's outer edge. Example: baseline 50, stack 30,
						// width 10 gives left 70, spanning 70 to 80.
						barLeft = baseline + barLeft - barWidth;
					}
					else
					{
						barLeft = baseline - barLeft;
					}
				}

				System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(barLeft, top, barWidth, barHeight);
				// Vertical clipping always applies. Horizontal trimming below only applies when
				// the bar overlaps the plot area at all.
				if (bounds.Y < plotArea.Y)
				{
					bounds.Height -= plotArea.Y - bounds.Y;
					bounds.Y = (float)plotArea.Y;
				}
				if (bounds.Bottom > plotArea.Bottom + 1)
				{
					bounds.Height -= bounds.Bottom - plotArea.Bottom;
				}

				if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
				{
					if (bounds.X < plotArea.X)
					{
						bounds.Width -= plotArea.X - bounds.X;
						bounds.X = (float)plotArea.X;
					}
					else if (bounds.Right > plotArea.Right)
					{
						bounds.Width -= bounds.Right - plotArea.Right;
					}

					// Bars clipped to under about a third of their height are dropped from labels
					// and connectors.
					if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							ApplyInsetBounds(context, point, bounds, baseline, valueAxis);
						}

						object[] entry = new object[4];
						bool isLabelRight;
						// The label goes left when the bar's centre lies left of the baseline. For
						// a zero value, the value axis direction decides.
						if (bounds.X + bounds.Width / 2f < baseline)
						{
							isLabelRight = false;
						}
						else if (value != 0d)
						{
							isLabelRight = true;
						}
						else
						{
							isLabelRight = !valueAxis.IsLooping();
						}

						// Entry layout: series order, category index, clipped bounds, and the
						// label-on-right flag.
						entry[0] = seriesOrder;
						entry[1] = index;
						entry[2] = bounds;
						entry[3] = isLabelRight;
						// Zero-width bars still get connector records but no label entry.
						if (!isEmpty)
						{
							result.Add(entry);
						}

						if (series.__neb1e33e8a81b697b75855af6())
						{
							connectorRecord.Add(bounds);
							connectorRecord.Add(isLabelRight);
						}
					}
				}
			}

			// Called once per category, even with an empty record. connectorPoints is passed by
			// reference, so it carries state across categories.
			DrawConnector(context, series, ref connectorPoints, connectorRecord);
		}

		return result;
	}
}
