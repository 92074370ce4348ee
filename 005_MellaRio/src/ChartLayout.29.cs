/*
 * Lays out one series as horizontal bars inside a plot rectangle, paints them, and later places
 * their data labels. CollectRows turns each point into a bar rectangle from the category slot
 * height, the overlap and gap percentages, and the value range, which is taken as log10 on a
 * logarithmic axis. It draws error bars, fills each bar through PaintItem, and returns one row per
 * kept bar. PaintRows reads those rows back and calls PlaceLabel for each one, so it must get the
 * list that CollectRows produced. When the category axis reports StorageMode.Hidden, the whole
 * layout is handed to LayoutItems.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
	/// <summary>
	/// Returns object[4] rows {series index, point index, bar RectangleF, outward flag}. A_4 is the
	/// x where bars start, A_5 the matching baseline value and A_6 the category count.
	/// </summary>
	internal static ArrayList CollectRows(RenderContext2 A_0, SeriesSource A_1, sprᾪ A_2, Rectangle A_3, float A_4, double A_5, int A_6)
	{
		AxisKind2 axisKind;
		axisKind = A_2.ᝃ();

		TokenKind tokenKind;
		tokenKind = TokenKind.ᜆ;

		sprᰯ groups;
		groups = A_1.ᜧ();

		int groupCount = groups.Count;

		sprᩩ categoryAxis;
		sprᩩ valueAxis;
		int depth;
		if (axisKind != AxisKind2.None2)
		{
			categoryAxis = A_1.ᜱ();
			valueAxis = A_1.ᜣ();
			// depth is the number of bar slots sharing one category, which divides the slot height
			// below.
			depth = groups.ᜁ(AxisKind2.ᜁ, TokenKind.ᜆ);
		}
		else
		{
			categoryAxis = A_1.ᜑ();
			valueAxis = A_1.ᜰ();
			depth = groups.ᜁ(AxisKind2.None2, TokenKind.ᜆ);
		}

		if (categoryAxis.ᜉ() == StorageMode.Hidden)
		{
			return LayoutItems(A_0, A_1, A_2, A_3, A_4, A_5);
		}

		double maximum;
		// Maximum, minimum and the baseline A_5 are all moved into log10 space together, so the
		// width ratio at the bar width step compares like with like (for example, a maximum of
		// 1000 becomes 3).
		if (valueAxis.ᜍ())
		{
			maximum = ChartRenderer.Log10Value(valueAxis.__n7d47d6f177ecfcc035affa0d());
		}
		else
		{
			maximum = valueAxis.__n7d47d6f177ecfcc035affa0d();
		}

		double minimum;
		if (valueAxis.ᜍ())
		{
			minimum = ChartRenderer.Log10Value(valueAxis.__n9ba8e90e2376b82eff7294a5());
		}
		else
		{
			minimum = valueAxis.__n9ba8e90e2376b82eff7294a5();
		}

		if (valueAxis.ᜍ())
		{
			A_5 = ChartRenderer.Log10Value(A_5);
		}

		// Both settings are percentages, so 50 becomes 0.5.
		float overlap;
		overlap = A_2.__n01485efd6a05ab365aec7ee8() / 100f;

		float interval;
		interval = A_2.ᜁ() / 100f;

		ArrayList list;
		list = new ArrayList();

		int categoryCount;
		if (categoryAxis.ᜎ() || A_1.__n956e6de7a9f35b6174829277())
		{
			categoryCount = A_6;
		}
		else
		{
			// Without the axis flag the slots span A_6-1 intervals, and the half-slot shift
			// further down centres bars on the division lines. A_6 of 1 would give zero, so it is
			// forced to 1 to avoid dividing by zero.
			categoryCount = A_6 - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}

		double categoryHeight;
		categoryHeight = (double)A_3.Height / (double)categoryCount;

		int position;
		position = groups.ᜀ(A_2, axisKind, new TokenKind[] { tokenKind });

		int seriesIndex;
		seriesIndex = A_2.his();

		sprẲ points;
		points = A_2.ᜐ();

		for (int index = 0; index < points.Count; index++)
		{
			ChartElement2 element;
			element = points.ᜁ(index);

			float barHeight;
			// Worked example: slot 100, depth 2, overlap 0, interval 0.5 gives 100/2.5 = 40. The
			// gap is 20, so index 0 at position 1 gets barY = 0 + 10 + 40 = 50.
			barHeight = (float)categoryHeight / (depth - overlap * (depth - 1) + interval);

			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * interval;
			float shift = position * (barHeight - overlapHeight);

			float barY;
			barY = (float)categoryHeight * index + gapHeight / 2f + shift;

			if (!categoryAxis.ᜎ() && !A_1.__n956e6de7a9f35b6174829277())
			{
				barY -= (float)(categoryHeight / 2d);
			}

			// When the flag is false, the offset is measured up from the bottom. barHeight is
			// subtracted so that barY stays the rectangle's top edge.
			if (categoryAxis.ᜐ())
			{
				barY = A_3.Y + barY;
			}
			else
			{
				barY = A_3.Y + A_3.Height - barY - barHeight;
			}

			// Skipped points still use up their index, so later bars keep their slots.
			if (element == null || element.__n956e6de7a9f35b6174829277())
			{
				continue;
			}

			double value;
			value = element.__n31947bfb9e0da96472aaac41();

			float barWidth;
			// The sign of barWidth gives the direction. Negative widths are flipped once the error
			// bars are handled.
			barWidth = (float)(A_5 - value) / (float)(maximum - minimum) * A_3.Width;

			// Recorded before the +1 widening, so a zero-length bar gets no fill but can still
			// receive a label row.
			bool zeroWidth = false;
			if (barWidth == 0f)
			{
				zeroWidth = true;
			}

			spr᳠ errorBars;
			errorBars = A_2.ᝀ();

			PointF anchor = new PointF(A_4, barY + barHeight / 2f);
			double plusValue = 0d;
			double minusValue = 0d;
			float plusLength = 0f;
			float minusLength = 0f;

			if (errorBars != null)
			{
				// Per-point lists fall back to 0 when shorter than index. The fixed mode uses one
				// value for both sides. The percent mode uses a share of |value|, e.g. 10 and 250
				// give 25.
				switch (errorBars.ᜇ())
				{
					case spr᪺.ᜀ:
					{
						if (errorBars.ᜅ().Count > index)
						{
							plusValue = errorBars.ᜀ(errorBars.ᜅ()[index]);
						}
						else
						{
							plusValue = 0d;
						}
						if (errorBars.ᜊ().Count > index)
						{
							minusValue = errorBars.ᜀ(errorBars.ᜊ()[index]);
						}
						else
						{
							minusValue = 0d;
						}
						break;
					}
					case spr᪺.ᜁ:
					{
						plusValue = errorBars.ᜁ();
						minusValue = plusValue;
						break;
					}
					case spr᪺.ᜂ:
					{
						plusValue = errorBars.ᜁ() * Math.Abs(value) / 100d;
						minusValue = plusValue;
						break;
					}
				}

				plusLength = (float)plusValue / (float)(maximum - minimum) * A_3.Width;
				minusLength = (float)minusValue / (float)(maximum - minimum) * A_3.Width;

				// Moves the error-bar anchor from the baseline to the bar end, following the value
				// axis direction.
				if (valueAxis.ᜐ())
				{
					anchor.X += barWidth;
				}
				else
				{
					anchor.X -= barWidth;
				}
				errorBars.ᜀ(anchor, plusLength, minusLength);
			}

			float barX;
			barX = A_4;

			// Makes the width positive and barX the left edge, whichever side of A_4 the bar lies
			// on.
			if (valueAxis.ᜐ())
			{
				if (barWidth < 0f)
				{
					barWidth = -barWidth;
					barX -= barWidth;
				}
			}
			else
			{
				if (barWidth < 0f)
				{
					barWidth = -barWidth;
				}
				else
				{
					barX -= barWidth;
				}
			}

			RectangleF rect;
			rect = new RectangleF(barX, barY, barWidth + 1f, barHeight);

			// Clips the bar to the plot area on the left. The right side is trimmed only when the
			// bar overshoots by more than 1 pixel.
			if (rect.X < A_3.X)
			{
				rect.Width -= A_3.X - rect.X;
				rect.X = (float)A_3.X;
			}
			if (rect.Right > A_3.Right + 1)
			{
				rect.Width -= rect.Right - A_3.Right;
			}

			// Bars wholly above or below the area are dropped. Partly visible ones are cut at the
			// top or the bottom.
			if (rect.Bottom >= A_3.Y && rect.Y <= A_3.Bottom)
			{
				if (rect.Y < A_3.Y)
				{
					rect.Height -= A_3.Y - rect.Y;
					rect.Y = (float)A_3.Y;
				}
				else if (rect.Bottom > A_3.Bottom)
				{
					rect.Height -= rect.Bottom - A_3.Bottom;
				}

				// Drops slivers: with barHeight 40 the threshold is 13, so at least 12 pixels must
				// stay visible.
				if (rect.Height + 1f >= (barHeight - 1f) / 3f)
				{
					if (!zeroWidth)
					{
						PaintItem(A_0, element, rect, A_1.ᜆ(A_2.__n01485efd6a05ab365aec7ee8()).ᜁ(seriesIndex), A_4, valueAxis);
					}

					// A bar starting left of the baseline is not outward. A zero value falls back
					// to the axis direction.
					bool outward;
					if (rect.X < A_4)
					{
						outward = false;
					}
					else if (value != 0d)
					{
						outward = true;
					}
					else
					{
						outward = !valueAxis.ᜐ();
					}

					list.Add(new object[] { seriesIndex, index, rect, outward });
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Records the bounds when needed, fills the bar, draws its outline, and when printed adds two
	/// black edge lines.
	/// </summary>
	private static void PaintItem(RenderContext2 A_0, ChartElement2 A_1, RectangleF A_2, Color A_3, float A_4, sprᩩ A_5)
	{
		if (A_1.GetLayout().ᜉ() != 0 || A_1.GetAxis().ᜆ())
		{
			A_1.SetBounds(new RectangleF(A_2.X, A_2.Y, A_2.Width, A_2.Height));
		}

		// Short bars get a whole-pixel Y coordinate.
		if (A_2.Height < 10f)
		{
			A_2.Y = (int)A_2.Y;
		}

		bool invert;
		invert = A_1.GetGroup().ᜁ().ᜏ().ᜄ();
		// The layout's own setting replaces the group default unless fkb is set.
		if (!A_1.GetLayout().fkb)
		{
			invert = A_1.GetLayout().ᜄ();
		}

		bool reversed = false;
		// The brush is reversed only when inversion is on and the bar reaches more than 2 pixels
		// past A_4 on the side selected by the axis flag.
		if (A_2.X + 2f < A_4 && invert && !A_5.ᜐ())
		{
			reversed = true;
		}
		else if (A_2.Right - 2f > A_4 && invert && A_5.ᜐ())
		{
			reversed = true;
		}

		if (A_1.GetLayout().ᜉ() != 0)
		{
			using (Brush brush = BrushFactory.ᜀ(A_1.GetLayout(), A_2, reversed))
			{
				A_0.ᜁ(brush, A_2);
			}
		}

		// Each side is shrunk by half of that value, and only when it is longer than that half, so
		// it never goes negative.
		if (A_2.Width > A_1.GetAxis().ᜀ().ᜀ() / 2d)
		{
			A_2.Width -= (float)A_1.GetAxis().ᜀ().ᜀ() / 2f;
		}
		if (A_2.Height > A_1.GetAxis().ᜀ().ᜀ() / 2d)
		{
			A_2.Height -= (float)A_1.GetAxis().ᜀ().ᜀ() / 2f;
		}

		LineDrawer.ᜀ(A_0, A_2, A_1.GetAxis());

		bool clipped = false;
		// A bar ending left of the baseline loses its right-hand edge line.
		if (A_2.Right - 2f < A_4)
		{
			clipped = true;
		}

		if (!A_1.GetPrinted())
		{
			return;
		}
		// Skips the edge lines when there is neither a fill nor an outline.
		if (A_1.GetLayout().ᜉ() == 0 && A_1.GetAxis().ᜄ() == 0)
		{
			return;
		}

		using (Pen pen = new Pen(Color.Black, 2f))
		{
			int inset = 2;
			int offset = 1;
			GraphicsPath path = new GraphicsPath();
			path.AddLine(A_2.X + inset, A_2.Bottom + offset, A_2.Right + offset, A_2.Bottom + offset);
			if (!clipped)
			{
				path.AddLine(A_2.Right + offset, A_2.Bottom + offset, A_2.Right + offset, A_2.Y + inset);
			}
			A_0.ᜀ(pen, path);
		}
	}

	/// <summary>
	/// Does nothing for an empty area. Otherwise it picks each row's category axis from its group's
	/// axis kind.
	/// </summary>
	internal static void PaintRows(RenderContext2 A_0, SeriesSource A_1, Rectangle A_2, ArrayList A_3)
	{
		if (ChartRenderer.IsEmptyRectangle(A_2))
		{
			return;
		}

		sprᰯ groups;
		groups = A_1.ᜧ();

		for (int index = 0; index < A_3.Count; index++)
		{
			object[] row = (object[])A_3[index];
			int groupIndex = (int)row[0];
			int pointIndex = (int)row[1];
			RectangleF rect = (RectangleF)row[2];
			bool outward = (bool)row[3];

			sprᾪ group;
			group = groups.ᜁ(groupIndex);

			sprᩩ axis;
			if (group.ᝃ() != AxisKind2.None2)
			{
				axis = A_1.ᜱ();
			}
			else
			{
				axis = A_1.ᜑ();
			}

			PlaceLabel(A_0, axis, groups, groupIndex, pointIndex, rect, outward, A_2.Width);
		}
	}

	/// <summary>
	/// Computes the label rectangle from the bar and the outward flag, stores it on the title
	/// model, then draws the label.
	/// </summary>
	private static void PlaceLabel(RenderContext2 A_0, sprᩩ A_1, sprᰯ A_2, int A_3, int A_4, RectangleF A_5, bool A_6, int A_7)
	{
		sprὃ notation;
		notation = A_2.ᜁ(A_3).ᜐ().ᜁ(A_4).GetTitle();

		SizeF textSizeF;
		textSizeF = NumberFormatter3.ᜀ(A_0, A_1, A_2, A_3, A_4, A_7);

		float textX;
		textX = 0;

		float textY;
		// Centres the text vertically on the bar.
		textY = A_5.Y + (A_5.Height - textSizeF.Height) / 2f;

		sprᵰ labelPosition;
		labelPosition = notation.__n01485efd6a05ab365aec7ee8();
		if (labelPosition == sprᵰ.ᜉ)
		{
			// A position of ᜉ is resolved from the group's setting.
			labelPosition = NumberFormatter3.ᜀ(A_2.ᜀ(A_3).ᜎ());
		}

		switch (labelPosition)
		{
			case sprᵰ.ᜁ:
			{
				textX = A_5.X + A_5.Width / 2f - textSizeF.Width / 2f;
				break;
			}
			case sprᵰ.ᜂ:
			{
				if (A_6)
				{
					textX = A_5.X;
					textX += 5;
				}
				else
				{
					textX = A_5.X + A_5.Width - textSizeF.Width;
				}
				break;
			}
			case sprᵰ.ᜃ:
			{
				if (A_6)
				{
					textX = A_5.X + A_5.Width - textSizeF.Width;
					textX += -1;
				}
				else
				{
					textX = A_5.X;
					textX += 6;
				}
				break;
			}
			// Default placement is outside the bar: 5 pixels past its end when outward, or ending
			// at its start when not.
			default:
			{
				if (A_6)
				{
					textX = A_5.X + A_5.Width;
					textX += 5;
				}
				else
				{
					textX = A_5.X - textSizeF.Width;
				}
				break;
			}
		}

		// For groups of this token kind, labels are pushed back inside the bar edge by the xko
		// margin.
		if (A_2.ᜁ(A_3).ᜁ(new TokenKind[] { TokenKind.ᜆ }))
		{
			if (A_6)
			{
				if (textX - NumberFormatter3.xko < A_5.X)
				{
					textX += A_5.X - (textX - NumberFormatter3.xko);
				}
			}
			else
			{
				if (textX + NumberFormatter3.xko + textSizeF.Width > A_5.Right)
				{
					textX -= textX + NumberFormatter3.xko + textSizeF.Width - A_5.Right;
				}
				// On bars 3 pixels wide or less, default-positioned labels sit at the right edge.
				if (notation.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ && A_5.Width <= 3f)
				{
					textX = A_5.Right;
				}
			}
		}

		// The rectangle must be stored before pah() and the draw call that reads ozq.
		notation.GetModel().ozr = new Rectangle(ChartRenderer.RoundHalfUp(textX), ChartRenderer.RoundHalfUp(textY), ChartRenderer.RoundUp(textSizeF.Width), ChartRenderer.RoundUp(textSizeF.Height));
		notation.GetModel().pah();
		NumberFormatter3.ᜀ(A_0, A_1, A_2, A_3, A_4, notation.GetModel().ozq);
	}
}
