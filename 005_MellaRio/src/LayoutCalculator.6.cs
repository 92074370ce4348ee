/*
 * Decides which edge of a plot rectangle an axis's labels sit on, then cuts that space out of the
 * rectangle. ArrangeItems writes a placement code into target.odu, based on the target's layout
 * mode and the axis settings. ShrinkForDockedSizes and ShrinkForDockedOffset read axis.odu, take
 * the label and title sizes off the matching edge of bounds, and then pass bounds to
 * MathUtil2.ScaleByExponent. For code 3, ApplyDockedInset finds where the axis value falls along
 * the rectangle and trims only the part of the padded label that would stick out past the edge.
 */
using System.Collections;
using System.Drawing;

internal partial class LayoutCalculator
{
	/// <summary>
	/// Shared by all callers and zero unless assigned; ShrinkForDockedOffset adds it to the height
	/// cut in its vertical branch when the chart flag is set and the axis direction is 2.
	/// </summary>
	public static int ExtraHeight;

	/// <summary>
	/// Mode 0 gives 2 and mode 1 gives 1, each swapped when the axis flag is set. Mode 3 gives 0,
	/// and any mode other than 0 to 3 leaves odu unchanged. Only mode 2 falls through to the
	/// auto-size logic below.
	/// </summary>
	private static void ArrangeItems(AxisScale target, AxisScale axis, SeriesCollection series, ChartData2 chart)
	{
		TokenKind3 firstToken = series.aqbq(0).__n4a44dc15364204a80fe80e90();
		switch (target.__n6f4b6612125fb3a0daecd279())
		{
		case (LayoutMode2)0:
			target.odu = 2;
			if (axis.__n44cb730c420480a0477b505a())
			{
				target.odu = 1;
			}
			return;
		case (LayoutMode2)1:
			target.odu = 1;
			if (axis.__n44cb730c420480a0477b505a())
			{
				target.odu = 2;
			}
			return;
		case (LayoutMode2)2:
			break;
		case (LayoutMode2)3:
			target.odu = 0;
			return;
		default:
			return;
		}

		// Mode 2 starts at 3 and changes to an edge only when the auto-size mode or the axis value
		// puts the labels at an end.
		target.odu = 3;
		if (axis.__nef2d127de37b942baad06145() == (AutoSizeMode)1)
		{
			target.odu = axis.__n44cb730c420480a0477b505a() ? 1 : 2;
		}
		else if (axis.__nef2d127de37b942baad06145() == (AutoSizeMode)0)
		{
			// Under auto-size mode 0 this writes a value back to the axis: 0.0 for cell kinds 1
			// and 3, and for kinds 0 and 2 either 0.0 after a terminator first token or the axis
			// minimum.
			if (axis.oeo() == (CellKind2)1 || axis.oeo() == (CellKind2)3)
			{
				axis.__n6b86b273ff34fce19d6b804e(0.0);
			}
			else if (axis.oeo() == (CellKind2)0 || axis.oeo() == (CellKind2)2)
			{
				if (LayoutCalculator.IsTerminatorToken(firstToken))
				{
					axis.__n6b86b273ff34fce19d6b804e(0.0);
				}
				else
				{
					axis.__n6b86b273ff34fce19d6b804e(axis.__nf5ca38f748a1d6eaf726b8a4());
				}
			}
		}

		// Only auto-size mode 2 goes on to the position tests.
		if (axis.__nef2d127de37b942baad06145() != (AutoSizeMode)2)
		{
			return;
		}

		bool useLimits = axis.__n4e07408562bedb8b60ce05c1() == (Direction)2
			|| (axis.oeo() != (CellKind2)0 && axis.oeo() != (CellKind2)2)
			|| series.aqbq(0).__n4a44dc15364204a80fe80e90() == (TokenKind3)12
			|| series.aqbq(0).__n4a44dc15364204a80fe80e90() == (TokenKind3)60;
		if (useLimits)
		{
			double minimum = axis.__nf5ca38f748a1d6eaf726b8a4();
			if (axis.__n4b227777d4dd1fc61c6f884f() <= minimum)
			{
				// A value at or below the minimum picks edge 1, or edge 2 when the axis flag is
				// set.
				target.odu = axis.__n44cb730c420480a0477b505a() ? 2 : 1;
			}
			return;
		}

		// Count is the largest child count, plus one when either flag is set, then raised to 2 if
		// it is 1 or less; for example 0 with no flag becomes 2.
		int count = LayoutCalculator.MaxChildCount((IList)series.aqbx());
		if (axis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			count++;
		}
		int first = 1;
		if (count <= first)
		{
			count = 2;
		}
		double position = axis.__n4b227777d4dd1fc61c6f884f();
		if (axis.__nef2d127de37b942baad06145() != (AutoSizeMode)1)
		{
		}
		else
		{
			position = count;
		}
		// Clamps position to the range 1 to count; with count 5, a value of 0.4 becomes 1 and
		// selects an edge, while 3 leaves odu at 3.
		if (position > count)
		{
			position = count;
		}
		else if (position < first)
		{
			position = first;
		}
		bool reversed = axis.__n44cb730c420480a0477b505a();
		if (position == first)
		{
			target.odu = reversed ? 2 : 1;
		}
	}

	/// <summary>
	/// In the horizontal case, code 1 cuts height off the bottom, code 2 off the top, and code 3
	/// removes 5 only when the chart flag is set. In the vertical case, code 1 cuts width from the
	/// left and code 2 from the right.
	/// </summary>
	private static void ShrinkForDockedSizes(ChartData2 chart, RenderContext3 context, AxisScale axis, Size labelSize, Size titleSize, ref Rectangle bounds, bool horizontal)
	{
		if (horizontal)
		{
			switch (axis.odu)
			{
			case 1:
				bounds.Height -= labelSize.Height;
				bounds.Height -= titleSize.Height;
				break;
			case 2:
				bounds.Y += labelSize.Height;
				bounds.Height -= labelSize.Height;
				bounds.Y += titleSize.Height;
				bounds.Height -= titleSize.Height;
				break;
			case 3:
				if (chart.__ne29c9c180c6279b0b02abd6a())
				{
					bounds.Height -= 5;
				}
				break;
			}
		}
		else
		{
			switch (axis.odu)
			{
			case 1:
				if (chart.__ne29c9c180c6279b0b02abd6a())
				{
					// Only the label-plus-title width beyond what the chart already reserves is
					// removed; for example 40 + 20 against 50 reserved moves X right by 10.
					Size reserved = chart.afnf().awne();
					if (labelSize.Width + titleSize.Width > reserved.Width)
					{
						bounds.X += labelSize.Width + titleSize.Width - reserved.Width;
						bounds.Width -= labelSize.Width + titleSize.Width - reserved.Width;
					}
				}
				else
				{
					bounds.X += labelSize.Width;
					bounds.Width -= labelSize.Width;
					bounds.X += titleSize.Width;
					bounds.Width -= titleSize.Width;
				}
				break;
			case 2:
				bounds.Width -= labelSize.Width;
				bounds.Width -= titleSize.Width;
				break;
			}
		}
		MathUtil2.ScaleByExponent(ref bounds);
	}

	/// <summary>
	/// Same scheme with one spacing value in place of the title size, except that the horizontal
	/// branch trims widths and code 3 goes to ApplyDockedInset.
	/// </summary>
	private static void ShrinkForDockedOffset(ChartData2 chart, RenderContext3 context, AxisScale axis, Size labelSize, int spacing, ref Rectangle bounds, bool horizontal)
	{
		if (horizontal)
		{
			switch (axis.odu)
			{
			case 1:
				if (chart.__ne29c9c180c6279b0b02abd6a())
				{
					Size reserved = chart.afnf().awne();
					if (labelSize.Width + spacing > reserved.Width)
					{
						bounds.X += labelSize.Width + spacing - reserved.Width;
						bounds.Width -= labelSize.Width + spacing - reserved.Width;
					}
				}
				else
				{
					bounds.X += labelSize.Width + spacing;
					bounds.Width -= labelSize.Width + spacing;
				}
				break;
			case 2:
				bounds.Width -= labelSize.Width + spacing;
				break;
			case 3:
				LayoutCalculator.ApplyDockedInset(LabelLayout.GetChildNode(axis), ref bounds, horizontal, labelSize, spacing);
				break;
			}
		}
		else
		{
			// The axis is reset to code 0 with spacing cleared, so no case below matches and
			// bounds only goes through ScaleByExponent.
			if (chart.__ne29c9c180c6279b0b02abd6a() && axis.__n4e07408562bedb8b60ce05c1() != (Direction)2)
			{
				axis.odu = 0;
				axis.oei((EdgeKind)2);
				axis.__n6b86b273ff34fce19d6b804e((EdgeKind)2);
				spacing = 0;
			}
			switch (axis.odu)
			{
			case 1:
				bounds.Height -= labelSize.Height + spacing;
				break;
			case 2:
				if (chart.__ne29c9c180c6279b0b02abd6a() && axis.__n4e07408562bedb8b60ce05c1() == (Direction)2)
				{
					bounds.Y += labelSize.Height + spacing;
					bounds.Height -= labelSize.Height + spacing + ExtraHeight;
				}
				else
				{
					bounds.Y += labelSize.Height + spacing;
					bounds.Height -= labelSize.Height + spacing;
				}
				break;
			case 3:
				if (chart.__ne29c9c180c6279b0b02abd6a() && axis.__n4e07408562bedb8b60ce05c1() == (Direction)2)
				{
					bounds.Height -= ExtraHeight;
				}
				else
				{
					LayoutCalculator.ApplyDockedInset(LabelLayout.GetChildNode(axis), ref bounds, horizontal, labelSize, spacing);
				}
				break;
			}
		}
		MathUtil2.ScaleByExponent(ref bounds);
	}

	/// <summary>
	/// Shifts the edge just enough for the padded label to fit before the value's position. When
	/// the axis flag is set, value, maximum and minimum all pass through MathUtil2.awkm. Auto-size
	/// mode 1 pins the value to the maximum.
	/// </summary>
	internal static void ApplyDockedInset(AxisScale axis, ref Rectangle bounds, bool horizontal, Size size, int padding)
	{
		Size padded = new Size(size.Width, size.Height);
		padded.Width += padding;
		padded.Height += padding;
		float length = (float)bounds.Height;
		if (horizontal)
		{
			length = (float)bounds.Width;
		}

		double value = axis.__ne7f6c011776e8db7cd330b54()
			? MathUtil2.awkm(axis.__n4b227777d4dd1fc61c6f884f())
			: axis.__n4b227777d4dd1fc61c6f884f();
		double maximum = axis.__ne7f6c011776e8db7cd330b54()
			? MathUtil2.awkm(axis.__nb17ef6d19c7a5b1ee83b907c())
			: axis.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = axis.__ne7f6c011776e8db7cd330b54()
			? MathUtil2.awkm(axis.__nf5ca38f748a1d6eaf726b8a4())
			: axis.__nf5ca38f748a1d6eaf726b8a4();
		if (axis.__nef2d127de37b942baad06145() == (AutoSizeMode)1)
		{
			value = maximum;
		}
		if (value > maximum)
		{
			value = maximum;
		}
		if (value < minimum)
		{
			value = minimum;
		}
		// Example: minimum 0, maximum 10, value 2.5 and width 200 give position 50.
		float position = (float)((value - minimum) / (maximum - minimum) * length);

		if (horizontal)
		{
			// Each pass restarts from the original rectangle and rescales position to the shrunken
			// size. With a padded width of 80, pass one shifts by 30, giving width 170 and
			// position 42.5; pass two shifts by 37, giving width 163.
			int passes = 2;
			Rectangle original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			while (passes > 0)
			{
				bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
				int shift = (int)(padded.Width - position);
				if (shift > 0)
				{
					// With the flag set the right side is trimmed and X stays put; otherwise X
					// moves right.
					if (axis.__n44cb730c420480a0477b505a())
					{
						bounds.Width -= shift;
					}
					else
					{
						bounds.X += shift;
						bounds.Width -= shift;
					}
				}
				position = bounds.Width * position / original.Width;
				passes--;
			}
		}
		else
		{
			int passes = 2;
			Rectangle original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			while (passes > 0)
			{
				bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
				int shift = (int)(padded.Height - position);
				if (shift > 0)
				{
					// With the flag set the top moves down; otherwise height is cut at the bottom.
					if (axis.__n44cb730c420480a0477b505a())
					{
						bounds.Y += shift;
						bounds.Height -= shift;
					}
					else
					{
						bounds.Height -= shift;
					}
				}
				position = bounds.Height * position / original.Height;
				passes--;
			}
		}
	}
}
