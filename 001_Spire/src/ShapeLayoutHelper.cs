/*
 * Static helpers for laying out and filtering drawing data. They clip line segments with end caps
 * to a rectangle, and prune points and labels whose numeric value falls outside an effect's range.
 * They also log-scale stored values, stack offsets against limits, round by decimal-digit counts,
 * convert rectangles and sizes, and convert dates to and from serial day numbers.
 * ProcessAnimationSteps walks each series' points and hands each one to AddAxisLabel with the
 * index passed by reference, so a removal can step it back. PruneEmptyEntries filters an existing
 * label list the same way and uses RemoveValueAt to drop the matching point from every series. The
 * rounding helpers all rest on GetSignificantDigits, and ResolveOverlapByRatio reuses
 * ResolveOverlap.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Globalization;
using Spire.Presentation.Collections;

internal partial struct ShapeLayoutHelper
{
	/// <summary>
	/// These statics are neither const nor readonly, so any assignment to them is seen by every
	/// user of the struct; their values work out to 80, 10, 4, 5 and 0.2.
	/// </summary>
	internal static int BaseSize = 2 * 40;

	internal static int StepSize = 2 * 5;

	internal static int LineCount = 2 * 2;

	internal static int Margin = 5;

	internal static float Tolerance = 0.2f;

	/// <summary>
	/// Adds to the node's geometry one or two line segments per vertex, running from the vertex
	/// along one axis by the vertex's scales and clipped to bounds, plus a short perpendicular cap
	/// at each unclipped end.
	/// </summary>
	internal static void ArrangeShapeItems(RenderContext context, ShapeNode node, SymbolSet symbols, Rectangle bounds)
	{
		// A rectangle with a zero or negative side adds nothing.
		if (IsDegenerateRectangle(bounds))
		{
			return;
		}
		if (node == null)
		{
			return;
		}
		for (int index = 0; index < node.vertices.Count; index++)
		{
			PointAndScale item = (PointAndScale)node.vertices[index];
			PointF position = item.Position;
			float scaleX = item.ScaleX;
			float scaleY = item.ScaleY;
			if (position.IsEmpty)
			{
				continue;
			}
			AlignmentMode mode = node.GetAlignmentMode();
			if (mode == AlignmentMode.None)
			{
				continue;
			}
			// A cap reaches 3 units each side of the line end, so it is 6 units long.
			int capHalfWidth = 3;
			// Lines are vertical only for a closed node whose symbols are not horizontal;
			// otherwise they are horizontal.
			bool vertical = node.GetIsClosed();
			if (LabelFormatter.IsHorizontal(symbols))
			{
				vertical = false;
			}
			float startX = position.X;
			float startY = position.Y;
			float endX;
			float endY;
			if (vertical)
			{
				// A vertical line is skipped when its X is outside the bounds, while its start Y
				// is only clamped; the horizontal branch does the reverse.
				if (startX < bounds.Left || startX > bounds.Right)
				{
					continue;
				}
				if (startY < bounds.Top)
				{
					startY = bounds.Top;
				}
				if (startY > bounds.Bottom)
				{
					startY = bounds.Bottom;
				}
				if (mode == AlignmentMode.Both || mode == AlignmentMode.Minus)
				{
					endX = position.X;
					// Minus draws toward smaller Y by ScaleY, and Plus toward larger Y by ScaleX;
					// the end is clamped. For example, Y 90, ScaleX 20 and Bottom 100 give an end
					// at 100.
					endY = position.Y - scaleY;
					if (endY < bounds.Top)
					{
						endY = bounds.Top;
					}
					if (endY > bounds.Bottom)
					{
						endY = bounds.Bottom;
					}
					// A zero scale adds no segment, but the cap test below still runs.
					if (scaleY != 0f)
					{
						node.GetGeometry().AddLine(startX, startY, endX, endY);
					}
					// The cap test uses the unclamped end, so in the example above the end at 110
					// gets no cap.
					if (node.GetIsVisible() && position.Y - scaleY >= bounds.Top && position.Y - scaleY <= bounds.Bottom)
					{
						node.GetGeometry().AddLine(position.X - capHalfWidth, position.Y - scaleY, position.X + capHalfWidth, position.Y - scaleY);
					}
				}
				if (mode == AlignmentMode.Both || mode == AlignmentMode.Plus)
				{
					endX = position.X;
					endY = position.Y + scaleX;
					if (endY < bounds.Top)
					{
						endY = bounds.Top;
					}
					if (endY > bounds.Bottom)
					{
						endY = bounds.Bottom;
					}
					if (scaleX != 0f)
					{
						node.GetGeometry().AddLine(startX, startY, endX, endY);
					}
					if (node.GetIsVisible() && position.Y + scaleX >= bounds.Top && position.Y + scaleX <= bounds.Bottom)
					{
						node.GetGeometry().AddLine(position.X - capHalfWidth, position.Y + scaleX, position.X + capHalfWidth, position.Y + scaleX);
					}
				}
			}
			else
			{
				if (startX < bounds.Left)
				{
					startX = bounds.Left;
				}
				if (startX > bounds.Right)
				{
					startX = bounds.Right;
				}
				if (startY < bounds.Top || startY > bounds.Bottom)
				{
					continue;
				}
				if (mode == AlignmentMode.Both || mode == AlignmentMode.Minus)
				{
					// Horizontal mode mirrors the vertical one: Minus extends toward larger X by
					// ScaleY, and Plus toward smaller X by ScaleX.
					endX = position.X + scaleY;
					endY = position.Y;
					if (endX < bounds.Left)
					{
						endX = bounds.Left;
					}
					if (endX > bounds.Right)
					{
						endX = bounds.Right;
					}
					if (scaleY != 0f)
					{
						node.GetGeometry().AddLine(startX, startY, endX, endY);
					}
					if (node.GetIsVisible() && position.X + scaleY >= bounds.Left && position.X + scaleY <= bounds.Right)
					{
						node.GetGeometry().AddLine(position.X + scaleY, position.Y - capHalfWidth, position.X + scaleY, position.Y + capHalfWidth);
					}
				}
				if (mode == AlignmentMode.Both || mode == AlignmentMode.Plus)
				{
					endX = position.X - scaleX;
					endY = position.Y;
					if (endX < bounds.Left)
					{
						endX = bounds.Left;
					}
					if (endX > bounds.Right)
					{
						endX = bounds.Right;
					}
					if (scaleX != 0f)
					{
						node.GetGeometry().AddLine(startX, startY, endX, endY);
					}
					if (node.GetIsVisible() && position.X - scaleX >= bounds.Left && position.X - scaleX <= bounds.Right)
					{
						node.GetGeometry().AddLine(position.X - scaleX, position.Y - capHalfWidth, position.X - scaleX, position.Y + capHalfWidth);
					}
				}
			}
		}
	}

	/// <summary>
	/// For a value axis, removes every label whose numeric value is above StartOffset (checked when
	/// the path is not dirty) or below MoveDistance (checked when not ready), together with the
	/// point at the same index in each series.
	/// </summary>
	internal static void PruneEmptyEntries(AnimationEffect6 effect, ArrayList labels, EntryCollection2 entries)
	{
		if (effect.GetAxisKind() != AxisKind.Value)
		{
			return;
		}
		if (labels.Count <= 0)
		{
			return;
		}
		if (entries.Count <= 0)
		{
			return;
		}
		// With both flags set, neither filter in the loop can fire, so the loop is skipped.
		if (effect.IsPathDirty() && effect.IsReady())
		{
			return;
		}
		for (int index = 0; index < labels.Count; index++)
		{
			double value = LabelFormatter.ToAxisValue(((LabelItem2)labels[index]).GetValue(), effect.Slide().IsModifiedFlag());
			if (!effect.IsPathDirty() && value > effect.StartOffset())
			{
				RemoveValueAt(entries, index);
				labels.RemoveAt(index);
				// Stepping back makes the next pass read the label that shifted into this slot.
				index--;
			}
			if (!effect.IsReady() && value < effect.MoveDistance())
			{
				RemoveValueAt(entries, index);
				labels.RemoveAt(index);
				index--;
			}
		}
	}

	/// <summary>
	/// Removes the point at index from each series only when index is below that series' point
	/// count minus one. With 5 points, index 3 is removed but index 4 is left, as is any series
	/// with too few points.
	/// </summary>
	[Toggle(true)]
	private static void RemoveValueAt(EntryCollection2 entries, int index)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			ChartSeries2 series = entries.GetSegment(i);
			PointCollection points = series.GetDataPoints();
			if (index < points.Count - 1)
			{
				points.RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Runs the range filter of AddAxisLabel over every point of every series, using the page-one
	/// view and primary labels for Primary series and the page-two view and secondary labels
	/// otherwise.
	/// </summary>
	internal static void ProcessAnimationSteps(PrintLayout layout)
	{
		EntryCollection2 pages = layout.GetPageList();
		for (int pageIndex = 0; pageIndex < pages.Count; pageIndex++)
		{
			ChartSeries2 series = pages.GetSegment(pageIndex);
			PointCollection points = series.GetDataPoints();
			// position counts loop passes and is never stepped back, so it stays the point's
			// original ordinal while pointIndex follows removals. After point 0 is removed,
			// pointIndex returns to 0 while position moves to 1.
			int position = 0;
			int pointIndex = 0;
			while (pointIndex < points.Count)
			{
				// A series is filtered only when its view has a value axis; otherwise the point is
				// left untouched.
				if (series.GetArrowType() == ArrowType2.Primary)
				{
					if (layout.GetPageOneView().GetAxisKind() == AxisKind.Value)
					{
						AddAxisLabel(layout.GetPageOneView(), layout.GetPageList().PrimaryItems(), pages, ref pointIndex, points, position);
					}
				}
				else if (layout.GetPageTwoView().GetAxisKind() == AxisKind.Value)
				{
					AddAxisLabel(layout.GetPageTwoView(), layout.GetPageList().SecondaryItems(), pages, ref pointIndex, points, position);
				}
				position++;
				pointIndex++;
			}
		}
	}

	/// <summary>
	/// Checks the label at index against the effect's range and, when the value is out of range,
	/// removes both the point and the label at index and decrements index.
	/// </summary>
	private static void AddAxisLabel(AnimationEffect6 effect, ArrayList labels, EntryCollection2 entries, ref int index, PointCollection points, int position)
	{
		PrintLayout layout = effect.Slide();
		if (!effect.IsPathDirty())
		{
			double value;
			// When no label exists at index yet, one is appended with value position + 1, so the
			// filter tests the point's 1-based ordinal.
			if (labels.Count <= index)
			{
				string text;
				// The new label's text depends on the effect's Easing mode.
				if (effect.Easing() == CropMode.Start)
				{
					text = AnimationEffectCollection.Decode("ÿ", 18);
				}
				else if (effect.Easing() == CropMode.End)
				{
					text = AnimationEffectCollection.Decode("°", 18);
				}
				else
				{
					text = AnimationEffectCollection.Decode("", 18);
				}
				value = position + 1;
				LabelItem2 item = new LabelItem2(null, (object)value);
				item.SetText(text);
				labels.Add(item);
			}
			else
			{
				value = LabelFormatter.ToAxisValue(((EffectEntry)labels[index]).GetValue(), layout.IsModifiedFlag());
			}
			// Only values strictly above StartOffset are dropped; equal values stay.
			if (value > effect.StartOffset())
			{
				points.RemoveAt(index);
				labels.RemoveAt(index);
				index--;
			}
		}
		// The lower-bound check runs after the upper one and sees any index change the upper check
		// made.
		if (!effect.IsReady())
		{
			double value;
			if (labels.Count <= index)
			{
				string text;
				if (effect.Easing() == CropMode.Start)
				{
					text = AnimationEffectCollection.Decode("ÿ", 18);
				}
				else if (effect.Easing() == CropMode.End)
				{
					text = AnimationEffectCollection.Decode("°", 18);
				}
				else
				{
					text = AnimationEffectCollection.Decode("", 18);
				}
				value = position + 1;
				LabelItem2 item = new LabelItem2(null, (object)value);
				item.SetText(text);
				labels.Add(item);
			}
			else
			{
				value = LabelFormatter.ToAxisValue(((LabelItem2)labels[index]).GetValue(), layout.IsModifiedFlag());
			}
			// Only values strictly below MoveDistance are dropped.
			if (value < effect.MoveDistance())
			{
				points.RemoveAt(index);
				labels.RemoveAt(index);
				index--;
			}
		}
	}

	internal static int RoundUp(double value)
	{
		return (int)Math.Ceiling(value);
	}

	internal static int RoundDown(double value)
	{
		return (int)Math.Floor(value);
	}

	/// <summary>
	/// Adds 0.5 and truncates toward zero: 2.5 gives 3, 2.4 gives 2, and -2.5 gives -2.
	/// </summary>
	internal static int RoundHalfUp(double value)
	{
		return (int)(value + 0.5);
	}

	/// <summary>
	/// Returns true when the first two points are farther apart than the smallest positive float,
	/// so it is false only for coinciding points; the array needs at least two elements.
	/// </summary>
	internal static bool IsPathEmpty(PointF[] points)
	{
		return Math.Sqrt((double)(points[0].X - points[1].X) * (double)(points[0].X - points[1].X) + (double)(points[0].Y - points[1].Y) * (double)(points[0].Y - points[1].Y)) > 1.401298E-45;
	}

	/// <summary>
	/// size / 2 is integer division, so for size 5 the circle spans x-2 to x+3.
	/// </summary>
	internal static void DrawDot(RenderContext context, float x, float y, Color color, int size)
	{
		context.FillEllipse(new SolidBrush(color), x - (float)(size / 2), y - (float)(size / 2), size, size);
	}

	/// <summary>
	/// Replaces stored values with their logarithms: durations in the primary effect's base when
	/// that effect is running and the series uses a log scale, and offsets in the secondary's base
	/// whenever the secondary is running.
	/// </summary>
	internal static void ApplyLogTransform(AnimationEffect6 primary, AnimationEffect6 secondary, EntryCollection2 entries, ChartSeries2 series)
	{
		if (series.IsEmpty())
		{
			return;
		}
		if (series.IsHidden())
		{
			return;
		}
		if (primary.IsRunning() && series.UsesLogScale())
		{
			for (int i = 0; i < entries.Count; i++)
			{
				for (int j = 0; j < entries.GetEntry(i).GetPoints().Count; j++)
				{
					AnimationSequence2 step = entries.GetSegment(i).GetDataPoints().GetEntry(j);
					if (step == null)
					{
						continue;
					}
					// A logarithm needs a positive input, so zero or negative values are marked
					// blank instead. For example, 100 in base 10 becomes 2.
					if (step.Duration() > 0.0)
					{
						step.Duration(Math.Log(step.Duration(), primary.LogBase()));
					}
					else
					{
						step.SetIsBlank(true);
					}
				}
			}
		}
		// Unlike the primary pass, this pass does not check UsesLogScale.
		if (secondary.IsRunning())
		{
			for (int k = 0; k < entries.Count; k++)
			{
				for (int m = 0; m < entries.GetEntry(k).GetPoints().Count; m++)
				{
					AnimationSequence2 step = entries.GetSegment(k).GetDataPoints().GetEntry(m);
					if (step == null)
					{
						continue;
					}
					if (step.Offset() > 0.0)
					{
						step.SetOffset(Math.Log(step.Offset(), secondary.LogBase()));
					}
					else
					{
						step.SetIsBlank(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns 1 plus the number of characters after the decimal separator in the value's
	/// current-culture text, capped at 15; 3.25 gives 3 and 42 gives 1.
	/// </summary>
	internal static int GetSignificantDigits(double value)
	{
		// Convert.ToChar throws FormatException if the culture's separator is not exactly one
		// character.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int result = 1;
		string digits = "";
		string text = value.ToString();
		int upperExponentIndex = text.IndexOf(AnimationEffectCollection.Decode("¹", 9));
		int lowerExponentIndex = text.IndexOf(AnimationEffectCollection.Decode("×", 9));
		// Exponent notation is first rewritten into positional form, so the characters that follow
		// the separator can be counted.
		if (upperExponentIndex > 0 || lowerExponentIndex > 0)
		{
			// The split character is chosen by which of the two markers was found, and a leading
			// minus is dropped from the mantissa.
			string[] parts = (upperExponentIndex > 0) ? text.Split('E') : text.Split('e');
			if (parts[0][0] == '-')
			{
				parts[0] = parts[0].Substring(1);
			}
			int separatorIndex = parts[0].IndexOf(separator);
			int exponent = Math.Abs(Convert.ToInt32(parts[1]));
			if (separatorIndex > 0)
			{
				digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
				if (parts[1][0] == '-')
				{
					// For a negative exponent, shift is how far the separator must move past the
					// digits already before it; padding is added in front, and the separator is
					// put back after the first character.
					int shift = exponent - (separatorIndex - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							digits = AnimationEffectCollection.Decode("¹", 9) + digits;
							shift--;
						}
						digits = string.Concat(digits[0].ToString(), separator, digits.Substring(1));
					}
					else if (shift < 0)
					{
						digits = string.Concat(digits.Substring(0, separatorIndex + shift), separator, digits.Substring(separatorIndex + shift));
					}
				}
				else
				{
					// For a positive exponent, one padding string is appended per unit of
					// exponent.
					while (exponent > 0)
					{
						digits += AnimationEffectCollection.Decode("¹", 9);
						exponent--;
					}
				}
			}
			else
			{
				digits = parts[0];
				if (parts[1][0] == '-')
				{
					int shift = exponent - (digits.Length - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							digits = AnimationEffectCollection.Decode("¹", 9) + digits;
							shift--;
						}
						digits = string.Concat(digits[0].ToString(), separator, digits.Substring(1));
					}
					else if (shift < 0)
					{
						digits = string.Concat(digits.Substring(0, digits.Length + shift), separator, digits.Substring(digits.Length + shift));
					}
				}
				else
				{
					while (exponent > 0)
					{
						digits += AnimationEffectCollection.Decode("¹", 9);
						exponent--;
					}
				}
			}
			text = digits;
		}
		int separatorPosition = text.IndexOf(separator, 0);
		if (separatorPosition > 0)
		{
			for (int i = separatorPosition + 1; i < text.Length; i++)
			{
				result++;
			}
		}
		// Capping at 15 keeps the count inside the 0 to 15 range that Math.Round accepts.
		if (result > 15)
		{
			return 15;
		}
		return result;
	}

	/// <summary>
	/// Returns the largest GetSignificantDigits result among the values, or 0 when none are passed.
	/// </summary>
	internal static int MaxSignificantDigits(params double[] values)
	{
		int result = 0;
		for (int i = 0; i < values.Length; i++)
		{
			int digits = GetSignificantDigits(values[i]);
			if (digits > result)
			{
				result = digits;
			}
		}
		return result;
	}

	/// <summary>
	/// Rounds the difference to the larger digit count of the two inputs. For 0.3 and 0.1 both
	/// counts are 2, so the raw 0.19999999999999998 becomes 0.2.
	/// </summary>
	internal static double RoundDifference(double first, double second)
	{
		int firstDigits = GetSignificantDigits(first);
		int secondDigits = GetSignificantDigits(second);
		int digits = ((firstDigits > secondDigits) ? firstDigits : secondDigits);
		return Math.Round(first - second, digits);
	}

	/// <summary>
	/// Same as RoundDifference but for the sum; the clamp keeps digits within 0 to 15 for
	/// Math.Round.
	/// </summary>
	internal static double RoundSum(double first, double second)
	{
		int firstDigits = GetSignificantDigits(first);
		int digits = ((firstDigits > GetSignificantDigits(second)) ? firstDigits : GetSignificantDigits(second));
		if (digits > 15)
		{
			digits = 15;
		}
		if (digits < 0)
		{
			digits = 0;
		}
		return Math.Round(first + second, digits);
	}

	/// <summary>
	/// Returns the ceiling of |log10(value)| with the sign of the logarithm: 500 gives 3, 100 gives
	/// 2, and 0.05 gives -2.
	/// </summary>
	internal static int OrderOfMagnitude(double value)
	{
		double logarithm = Math.Log10(value);
		bool positive = true;
		if (logarithm < 0.0)
		{
			positive = false;
		}
		logarithm = Math.Abs(logarithm);
		int result = RoundDown(logarithm);
		if (result != logarithm)
		{
			result++;
		}
		if (!positive)
		{
			result = -result;
		}
		return result;
	}

	/// <summary>
	/// Moves the rectangle onto the page without resizing it. The right and bottom checks run last,
	/// so a rectangle wider than the page, such as 600 on a 500 page, ends at X = -100.
	/// </summary>
	internal static void ClampRectangleToBounds(PrintLayout layout, ref RectangleF rectangle)
	{
		if (rectangle.X < 0f)
		{
			rectangle.X = 0f;
		}
		if (rectangle.Right > layout.GetPageWidthValue())
		{
			rectangle.X = layout.GetPageWidthValue() - rectangle.Width;
		}
		if (rectangle.Y < 0f)
		{
			rectangle.Y = 0f;
		}
		if (rectangle.Bottom > layout.GetPageHeightValue())
		{
			rectangle.Y = layout.GetPageHeightValue() - rectangle.Height;
		}
	}

	/// <summary>
	/// Removes null items from the caller's list in place before copying, so the list itself is
	/// changed; any non-null item that is not a PointF makes the cast throw.
	/// </summary>
	internal static PointF[] ToPointArray(ArrayList list)
	{
		for (int index = 0; index < list.Count; index++)
		{
			if (list[index] == null)
			{
				list.RemoveAt(index);
				index--;
			}
		}
		PointF[] array = new PointF[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i] = (PointF)list[i];
		}
		return array;
	}

	/// <summary>
	/// Stacks delta onto the same-signed offsets already stored by the first seriesCount series at
	/// pointIndex. It returns true with offset as the new top and delta trimmed to fit the limit,
	/// or false with delta set to 0 when the limit is already reached.
	/// </summary>
	internal static bool ResolveOverlap(ref double delta, out double offset, IList seriesList, int seriesCount, int pointIndex, double positiveLimit, double negativeLimit)
	{
		offset = 0.0;
		if (delta >= 0.0)
		{
			// A positive delta needs room above zero; a zero delta is allowed when the limit is
			// exactly 0.
			if (delta > 0.0 && positiveLimit <= 0.0)
			{
				delta = 0.0;
				offset = 0.0;
				return false;
			}
			if (delta == 0.0 && positiveLimit < 0.0)
			{
				delta = 0.0;
				offset = 0.0;
				return false;
			}
			for (int i = 0; i < seriesCount; i++)
			{
				AnimationSequence2 entry = ((ChartSeries2)seriesList[i]).GetDataPoints().GetEntry(pointIndex);
				if (entry == null)
				{
					continue;
				}
				double value = entry.Offset();
				// Only non-negative offsets count toward the positive stack; negatives belong to
				// the other branch.
				if (value >= 0.0)
				{
					if (offset + value > positiveLimit)
					{
						offset = positiveLimit;
						delta = 0.0;
						return false;
					}
					offset += value;
				}
			}
			if (delta + offset <= positiveLimit)
			{
				offset += delta;
			}
			else
			{
				// The delta is trimmed to fit. With a limit of 10, existing offsets 3 and 4, and
				// delta 5, delta becomes 3, offset becomes 10, and the result is true.
				delta = positiveLimit - offset;
				offset = positiveLimit;
			}
			return true;
		}
		// Negative side, mirrored: the stack grows downward and may not pass below negativeLimit.
		if (delta < 0.0 && negativeLimit >= 0.0)
		{
			delta = 0.0;
			offset = 0.0;
			return false;
		}
		if (delta == 0.0 && negativeLimit > 0.0)
		{
			delta = 0.0;
			offset = 0.0;
			return false;
		}
		for (int j = 0; j < seriesCount; j++)
		{
			AnimationSequence2 entry2 = ((ChartSeries2)seriesList[j]).GetDataPoints().GetEntry(pointIndex);
			if (entry2 == null)
			{
				continue;
			}
			double value2 = entry2.Offset();
			if (value2 < 0.0)
			{
				if (offset + value2 < negativeLimit)
				{
					offset = negativeLimit;
					delta = 0.0;
					return false;
				}
				offset += value2;
			}
		}
		if (delta + offset >= negativeLimit)
		{
			offset += delta;
		}
		else
		{
			delta = negativeLimit - offset;
			offset = negativeLimit;
		}
		return true;
	}

	/// <summary>
	/// Sums |Offset| at pointIndex across all series in the list, skipping missing entries.
	/// </summary>
	internal static double SumAbsoluteValues(IList seriesList, int pointIndex)
	{
		double result = 0.0;
		for (int i = 0; i < seriesList.Count; i++)
		{
			AnimationSequence2 entry = ((ChartSeries2)seriesList[i]).GetDataPoints().GetEntry(pointIndex);
			if (entry != null)
			{
				double value = entry.Offset();
				result += Math.Abs(value);
			}
		}
		return result;
	}

	/// <summary>
	/// The limits are percentages of the effect's range: ratio 50 with StartOffset 200 gives a
	/// positive limit of 100.
	/// </summary>
	internal static bool ResolveOverlapByRatio(ref double delta, out double offset, IList seriesList, int seriesCount, int pointIndex, AnimationEffect6 effect, double ratio)
	{
		return ResolveOverlap(ref delta, out offset, seriesList, seriesCount, pointIndex, effect.StartOffset() * ratio / 100.0, effect.MoveDistance() * ratio / 100.0);
	}

	/// <summary>
	/// Starts at 250 and subtracts the percentage by which the page width (horizontal) or height
	/// exceeds 480 or 288, never going below 100. A width of 720 gives 200, and 1200 gives 100.
	/// </summary>
	internal static float ComputeScaleFactor(PrintLayout layout, bool horizontal)
	{
		SizeF baseSize = new SizeF(480f, 288f);
		float initial = 250f;
		float factor = initial;
		if (horizontal)
		{
			if (layout.GetPageWidthValue() > baseSize.Width)
			{
				factor -= (layout.GetPageWidthValue() - baseSize.Width) / baseSize.Width * 100f;
			}
		}
		else if (layout.GetPageHeightValue() > baseSize.Height)
		{
			factor -= (layout.GetPageHeightValue() - baseSize.Height) / baseSize.Height * 100f;
		}
		if (factor < 100f)
		{
			factor = 100f;
		}
		return factor;
	}

	/// <summary>
	/// Shrinks the longer side to the shorter and centers it. A 100 by 60 rectangle moves X by 20;
	/// integer division makes a 101 by 60 rectangle move X by 20 as well.
	/// </summary>
	internal static void ToSquareRectangle(ref Rectangle rectangle)
	{
		if (rectangle.Width > rectangle.Height)
		{
			rectangle.X += (rectangle.Width - rectangle.Height) / 2;
			rectangle.Width = rectangle.Height;
		}
		else if (rectangle.Height > rectangle.Width)
		{
			rectangle.Y += (rectangle.Height - rectangle.Width) / 2;
			rectangle.Height = rectangle.Width;
		}
	}

	internal static bool IsDegenerateRectangle(Rectangle rectangle)
	{
		if (rectangle.Width > 0 && rectangle.Height > 0)
		{
			return false;
		}
		return true;
	}

	internal static void ClampNegativeSize(ref Rectangle rectangle)
	{
		if (rectangle.Width < 0)
		{
			rectangle.Width = 0;
		}
		if (rectangle.Height < 0)
		{
			rectangle.Height = 0;
		}
	}

	internal static RectangleF ToRectangleF(Rectangle rectangle)
	{
		return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	internal static SizeF ToSizeF(Size size)
	{
		return new SizeF(size.Width, size.Height);
	}

	internal static Size CloneSize(Size size)
	{
		return new Size(size.Width, size.Height);
	}

	internal static SizeF CloneSizeF(SizeF size)
	{
		return new SizeF(size.Width, size.Height);
	}

	internal static RectangleF CloneRectangleF(RectangleF rectangle)
	{
		return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	internal static Rectangle CloneRectangle(Rectangle rectangle)
	{
		return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	/// <summary>
	/// Converts a serial day number to a DateTime via DateTime.FromOADate. Serials above the limit
	/// give DateTime.MaxValue without calling FromOADate.
	/// </summary>
	internal static DateTime FromSerialDate(double serial, bool date1904)
	{
		if (serial > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (date1904)
		{
			// Adding 1462 makes serial 0 map to 1 January 1904, which matches what ToSerialDate
			// returns for that date.
			serial += 1462.0;
		}
		if (serial < 60.0)
		{
			// Below 60 one day is added, so 59 gives 28 February 1900. Serial 60 gives that date
			// too, and 61 gives 1 March 1900.
			serial += 1.0;
		}
		return DateTime.FromOADate(serial);
	}

	/// <summary>
	/// Returns -1.0 for dates before the origin or after the last millisecond of 9999. In the 1904
	/// mode days are counted from 1 January 1904.
	/// </summary>
	internal static double ToSerialDate(DateTime date, bool date1904)
	{
		if (date1904)
		{
			TimeSpan span1904 = date - new DateTime(1904, 1, 1);
			double days1904 = span1904.TotalDays;
			if (days1904 < 0.0)
			{
				return -1.0;
			}
			return days1904;
		}
		DateTime origin;
		TimeSpan span = date - new DateTime(1900, 3, 1);
		// Dates after midnight on 1 March 1900 count from 30 December 1899, and earlier ones from
		// 31 December 1899; 28 February 1900 gives 59 and 2 March gives 62.
		if (span.TotalDays > 0.0)
		{
			origin = new DateTime(1899, 12, 30);
		}
		else
		{
			origin = new DateTime(1899, 12, 31);
		}
		DateTime maximum = new DateTime(9999, 12, 31, 23, 59, 59, 999);
		span = maximum - date;
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		span = date - origin;
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		double result = span.TotalDays;
		// 1 March 1900 uses the later origin and gets 60 days, so this extra day lifts it to 61;
		// the value 60 is never returned for a midnight date.
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			result += 1.0;
		}
		return result;
	}
}
