/*
 * Lays out and positions a chart's value ranges and maps a range's current value to a pixel offset
 * along an axis. LayoutChildren resizes five ranges taken from the model. The placement helpers
 * flip their orientation flag when ozh() reports DisplayMode 1 or 3, then write into the rectangle
 * at range.ozn().kjr().agyr. DockInside also shrinks a caller's bounds, so the order of calls
 * decides which range gets space first. The two interpolation methods clamp the range's value,
 * write the clamped value back, and return start plus a fraction of length.
 */
using System.Collections;
using System.Drawing;

internal partial class ChartLayoutHelper
{
	internal static void LayoutChildren(ChartModel2 model)
	{
		ResizeByRatio(model.__n4a44dc15364204a80fe80e90());
		ResizeByRatio(model.ahbz());
		ResizeByRatio(model.ahbt());
		ResizeByRatio(model.ahca());
		ResizeByRatio(model.ahcb());
	}

	/// <summary>
	/// Derives a step from the font size, then sets ozb to about 70% of ozt(), rounded half up. For
	/// example, size 12 gives (12 - 1) / 3 + 1 = 4, and ozt() 10 gives (int)(7 + 0.5) = 7.
	/// </summary>
	private static void ResizeByRatio(ValueRange range)
	{
		TextStyle textStyle = range.ozm();
		range.ozi(((int)textStyle.__n5feceb66ffc86f38d952786c().Size - 1) / 3 + 1);
		range.ozb((int)((float)range.ozt() * 0.7f + 0.5f));
		// If the rounded value equals ozt(), as when ozt() is 1 (0.7 + 0.5 rounds to 1), it is
		// lowered by one. The next check then brings a result of 0 back up to 1.
		if (range.ozu() == range.ozt())
		{
			range.ozb(range.ozt() - 1);
		}
		if (range.ozu() < 1)
		{
			range.ozb(1);
		}
	}

	/// <summary>
	/// Returns true for exactly the fifteen kinds listed and false for every other kind.
	/// </summary>
	internal static bool IsNavigationKey(TokenKind kind)
	{
		switch (kind)
		{
		case (TokenKind)6:
		case (TokenKind)7:
		case (TokenKind)8:
		case (TokenKind)9:
		case (TokenKind)10:
		case (TokenKind)11:
		case (TokenKind)24:
		case (TokenKind)25:
		case (TokenKind)26:
		case (TokenKind)31:
		case (TokenKind)32:
		case (TokenKind)33:
		case (TokenKind)53:
		case (TokenKind)54:
		case (TokenKind)55:
			return true;
		default:
			return false;
		}
	}

	private static void ToggleAnchor(ValueRange range, bool vertical)
	{
		range.ozg();
		// Modes 1 and 3 swap the axis sense, so a vertical request is treated as horizontal and
		// the reverse.
		if (range.ozh() == (DisplayMode)1 || range.ozh() == (DisplayMode)3)
		{
			vertical = !vertical;
		}
		if (vertical && range.ozn().kjp)
		{
			range.ozn().__n5feceb66ffc86f38d952786c(90);
		}
	}

	private static void ToggleWrap(ValueRange range, bool vertical)
	{
		range.ozg();
		if (range.ozh() == (DisplayMode)1 || range.ozh() == (DisplayMode)3)
		{
			vertical = !vertical;
		}
		if (vertical && range.ozb().avdz())
		{
			range.ozb().__n5feceb66ffc86f38d952786c(90);
		}
	}

	/// <summary>
	/// Takes size from the bounds edge and places the range there. With oyo set, horizontal uses
	/// the left edge and vertical the bottom; otherwise it uses the right or the top. Because
	/// bounds is passed by ref, each call shrinks it by the size plus LayoutSpacing, and the next
	/// docked range fills what remains.
	/// </summary>
	private static void DockInside(ValueRange range, ref Rectangle bounds, bool horizontal, Size maxSize)
	{
		Size size = new Size(maxSize.Width, maxSize.Height);
		range.ozg();
		if (range.ozh() == (DisplayMode)1 || range.ozh() == (DisplayMode)3)
		{
			horizontal = !horizontal;
		}
		if (horizontal)
		{
			if (range.oyo)
			{
				range.ozn().kjr().agyr.X = bounds.X;
				bounds.X += size.Width + LayoutSpacing;
				bounds.Width -= size.Width + LayoutSpacing;
			}
			else
			{
				// Docking at the right edge only narrows bounds; X stays put, because the space is
				// taken from the far side.
				range.ozn().kjr().agyr.X = bounds.Right - size.Width;
				bounds.Width -= size.Width + LayoutSpacing;
			}
		}
		else if (range.oyo)
		{
			range.ozn().kjr().agyr.Y = bounds.Bottom - size.Height;
			bounds.Height -= size.Height + LayoutSpacing;
		}
		else
		{
			range.ozn().kjr().agyr.Y = bounds.Y;
			bounds.Y += size.Height + LayoutSpacing;
			bounds.Height -= size.Height + LayoutSpacing;
		}
		range.ozn().kjr().agyr.Size = size;
	}

	/// <summary>
	/// Places the range's rectangle beside target, keeping its current size: left or right of it
	/// when horizontal, below or above it when vertical.
	/// </summary>
	private static void PositionNearRect(ValueRange range, Rectangle target, bool horizontal)
	{
		Size size = new Size(range.ozn().kjr().agyr.Size.Width, range.ozn().kjr().agyr.Size.Height);
		ChartModel2 model = range.ozg();
		if (range.ozh() == (DisplayMode)1 || range.ozh() == (DisplayMode)3)
		{
			horizontal = !horizontal;
		}
		if (horizontal)
		{
			if (range.oyo)
			{
				if (range.ozn().kjr().__n19581e27de7ced00ff1ce50b())
				{
					range.ozn().kjr().agyr.X = target.X - size.Width;
				}
				else
				{
					range.ozn().kjr().agyr.X = target.X - size.Width - FirstValue;
				}
			}
			else if (model.__nd4735e3a265e16eee03f5971() - target.Right < size.Width + FirstValue && range.ozn().kjr().__n19581e27de7ced00ff1ce50b())
			{
				range.ozn().kjr().agyr.X = model.__nd4735e3a265e16eee03f5971() - size.Width - FirstValue;
			}
			else
			{
				range.ozn().kjr().agyr.X = target.Right;
			}
		}
		else if (range.oyo)
		{
			if (model.__nc6f3ac57944a531490cd3990() - target.Bottom < size.Height + FirstValue && range.ozn().kjr().__neb1e33e8a81b697b75855af6())
			{
				range.ozn().kjr().agyr.Y = model.__nc6f3ac57944a531490cd3990() - size.Height - FirstValue;
			}
			else
			{
				range.ozn().kjr().agyr.Y = target.Bottom;
			}
		}
		else if (target.Y < size.Height + FirstValue && range.ozn().kjr().__neb1e33e8a81b697b75855af6())
		{
			range.ozn().kjr().agyr.Y = FirstValue;
		}
		else
		{
			range.ozn().kjr().agyr.Y = target.Y - size.Height;
		}
	}

	/// <summary>
	/// Centres the rectangle across the parent rectangle from model.ahby(). For example, a parent
	/// at Y 100 with height 200 and a child of height 50 gives Y = 100 + 75 = 175.
	/// </summary>
	private static void CenterOnParent(ValueRange range, bool horizontal)
	{
		ChartModel2 model = range.ozg();
		if (range.ozh() == (DisplayMode)1 || range.ozh() == (DisplayMode)3)
		{
			horizontal = !horizontal;
		}
		if (horizontal)
		{
			range.ozn().kjr().agyr.Y = model.ahby().agyr.Y + (model.ahby().agyr.Height - range.ozn().kjr().agyr.Height) / 2;
			return;
		}
		range.ozn().kjr().agyr.X = model.ahby().agyr.X + (model.ahby().agyr.Width - range.ozn().kjr().agyr.Width) / 2;
	}

	/// <summary>
	/// reversed is the XOR of vertical and the range flag. When __ne7f6 is set, value and bounds
	/// pass through ayiv, and ayiw converts the clamped value back before it is stored. For
	/// example, min 0, max 100, value 25, start 10 and length 200 give 60 when reversed and 160
	/// otherwise.
	/// </summary>
	internal static float InterpolateValue(ValueRange range, int start, int length, bool vertical)
	{
		bool reversed = vertical ? !range.__n44cb730c420480a0477b505a() : range.__n44cb730c420480a0477b505a();
		double value = range.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(range.__n4b227777d4dd1fc61c6f884f()) : range.__n4b227777d4dd1fc61c6f884f();
		double max = range.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(range.__nb17ef6d19c7a5b1ee83b907c()) : range.__nb17ef6d19c7a5b1ee83b907c();
		double min = range.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(range.__nf5ca38f748a1d6eaf726b8a4()) : range.__nf5ca38f748a1d6eaf726b8a4();
		// Alignment3 1 pins the value to max before clamping.
		if (range.__nef2d127de37b942baad06145() == (Alignment3)1)
		{
			value = max;
		}
		if (value > max)
		{
			value = max;
		}
		if (value < min)
		{
			value = min;
		}
		range.__n6b86b273ff34fce19d6b804e(range.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiw(value) : value);
		if (reversed)
		{
			return (float)(start + (value - min) / (max - min) * length);
		}
		return (float)(start + (max - value) / (max - min) * length);
	}

	/// <summary>
	/// An empty series yields 0 before any state is read or written.
	/// </summary>
	internal static float InterpolateAcrossRange(ValueRange range, int start, int length, bool vertical, SeriesCollection series)
	{
		if (series.Count == 0)
		{
			return 0f;
		}
		bool reversed = vertical ? !range.__n44cb730c420480a0477b505a() : range.__n44cb730c420480a0477b505a();
		ChartModel2 model = range.ozg();
		// ScaleKind2 2 maps by period counts between minDate and the value instead of raw numbers.
		// For example, with 4 periods, a value one period past minDate, start 0 and length 200,
		// the result is 50, or 150 when reversed.
		if (range.__n4e07408562bedb8b60ce05c1() == (ScaleKind2)2)
		{
			ScaleInfo scale = range.__nd4735e3a265e16eee03f5971();
			int maxDate = (int)range.__nb17ef6d19c7a5b1ee83b907c();
			int minDate = (int)range.__nf5ca38f748a1d6eaf726b8a4();
			int periods = 0;
			// When either flag is set, maxDate is extended by one unit before counting. In the
			// other path the count is raised to 1 so the later division has a nonzero divisor.
			if (range.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
			{
				maxDate = LabelLayout2.AddDateUnits(scale, scale, 1, maxDate, model.__n7a61b53701befdae0eeeffae());
				periods = LabelLayout2.CountYearsBetween(scale, maxDate, minDate, range.ozg().__n7a61b53701befdae0eeeffae());
			}
			else
			{
				periods = LabelLayout2.CountYearsBetween(scale, maxDate, minDate, range.ozg().__n7a61b53701befdae0eeeffae());
				if (periods == 0)
				{
					periods = 1;
				}
			}
			int dateValue = LabelLayout2.TruncateToPeriod(scale, (int)range.__n4b227777d4dd1fc61c6f884f(), model.__n7a61b53701befdae0eeeffae());
			if (range.__nef2d127de37b942baad06145() == (Alignment3)1)
			{
				dateValue = maxDate;
			}
			if (dateValue > maxDate)
			{
				dateValue = maxDate;
			}
			else if (dateValue < minDate)
			{
				dateValue = minDate;
			}
			range.__n6b86b273ff34fce19d6b804e((double)dateValue);
			if (reversed)
			{
				return start + length - (float)LabelLayout2.CountYearsBetween(scale, dateValue, minDate, range.ozg().__n7a61b53701befdae0eeeffae()) / (float)periods * length;
			}
			return start + (float)LabelLayout2.CountYearsBetween(scale, dateValue, minDate, range.ozg().__n7a61b53701befdae0eeeffae()) / (float)periods * length;
		}
		// The category path spans 1 to the largest offset, plus one when either flag is set, and
		// never less than 2. With upper 5 and value 2 over length 100, it gives 25, or 75 when
		// reversed.
		int upper = FindMaxOffset((IList)series.arxx());
		if (range.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			upper++;
		}
		int lower = 1;
		if (upper <= lower)
		{
			upper = 2;
		}
		double value = range.__n4b227777d4dd1fc61c6f884f();
		if (range.__nef2d127de37b942baad06145() == (Alignment3)1)
		{
			value = upper;
		}
		if (value > upper)
		{
			value = upper;
		}
		else if (value < lower)
		{
			value = lower;
		}
		// When the first series reports mwb(), the offset is instead computed from the range's own
		// min and max, using the same ayiv/ayiw conversion as InterpolateValue.
		if (!series.arxq(0).mwb())
		{
			range.__n6b86b273ff34fce19d6b804e(value);
			if (reversed)
			{
				return (float)(start + (upper - value) / (upper - lower) * length);
			}
			return (float)(start + (value - lower) / (upper - lower) * length);
		}
		value = range.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(range.__n4b227777d4dd1fc61c6f884f()) : range.__n4b227777d4dd1fc61c6f884f();
		double max = range.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(range.__nb17ef6d19c7a5b1ee83b907c()) : range.__nb17ef6d19c7a5b1ee83b907c();
		double min = range.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(range.__nf5ca38f748a1d6eaf726b8a4()) : range.__nf5ca38f748a1d6eaf726b8a4();
		if (range.__nef2d127de37b942baad06145() == (Alignment3)1)
		{
			value = max;
		}
		if (value > max)
		{
			value = max;
		}
		if (value < min)
		{
			value = min;
		}
		range.__n6b86b273ff34fce19d6b804e(range.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiw(value) : value);
		// Here the reversed case measures from max, and the other case measures from min.
		if (reversed)
		{
			return (float)(start + (max - value) / (max - min) * length);
		}
		return (float)(start + (value - min) / (max - min) * length);
	}
}
