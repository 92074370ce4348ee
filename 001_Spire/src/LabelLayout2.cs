/*
 * Nudges overlapping labels apart, treating the stored items as a ring whose positions wrap
 * around. Arrange builds an IndexMap from the labels and then finds runs of neighbouring items. If
 * some neighbouring pair does not overlap, runs are groups of overlapping neighbours starting at
 * that gap; otherwise they are stretches that map to the same side. Each run is spread outward
 * from its middle, one item up and one down per step, and each moved item is pushed past the union
 * of bounds placed so far. Propagate then keeps pushing neighbours past the run's ends while they
 * still overlap.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout2
{
	private enum Side
	{
		Right,
		Top,
		Left,
		Bottom
	}

	/// <summary>
	/// A stretch of Length consecutive ring positions beginning at Start; Start + Length may pass
	/// the item count because positions are wrapped when looked up.
	/// </summary>
	private class Run
	{
		public readonly int Start;

		public readonly int Length;

		public Run(int start, int length)
		{
			Start = start;
			Length = length;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public bool HasEvenLength()
		{
			return Length % 2 == 0;
		}

		/// <summary>
		/// For non-negative Length both branches give Start plus Length / 2 rounded down: Start 3
		/// and Length 5 give 5, and Length 4 also gives 5, which ArrangeRuns pairs with 4 as the
		/// two middle items.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		public int Midpoint()
		{
			if (!HasEvenLength())
			{
				return Start + (int)global::System.Math.Floor((double)Length / 2.0);
			}
			return Start + Length / 2;
		}
	}

	private readonly IndexMap items;

	private LabelLayout2(ArrayList labels)
	{
		items = BuildMap(labels);
	}

	internal static void Arrange(ArrayList labels)
	{
		// Null or empty lists return before any map is built.
		if (labels == null || labels.Count == 0)
		{
			return;
		}
		LabelLayout2 layout = new LabelLayout2(labels);
		layout.Process();
	}

	private void Process()
	{
		ArrayList runs = FindRuns();
		if (runs == null)
		{
			return;
		}
		ArrangeRuns(runs);
	}

	private ArrayList FindRuns()
	{
		// An empty map yields null, and Process then arranges nothing.
		if (items.__ne7f6c011776e8db7cd330b54() == 0)
		{
			return null;
		}
		// FindFirstGap returns 0 both when every neighbouring pair overlaps and when there is only
		// one item, so both cases fall through to side runs.
		int gap = this.FindFirstGap();
		if (gap != 0)
		{
			// Starting at a gap cuts the ring where items gap-1 and gap do not overlap, so no run
			// straddles that point.
			return this.FindOverlapRuns(gap);
		}
		return this.FindSideRuns();
	}

	private ArrayList FindSideRuns()
	{
		ArrayList runs = new ArrayList(4);
		// Starting at the first side change keeps a same-side stretch that wraps past index 0 from
		// being split; if every side matches, first is 0.
		int first = this.FindFirstSideChange();
		int start = first;
		Side previous = GetSide(this.GetAngle(first), true);
		int count = 0;
		for (int offset = 1; offset < items.__ne7f6c011776e8db7cd330b54(); offset++)
		{
			int index = this.Wrap(first + offset);
			Side side = GetSide(this.GetAngle(index), true);
			if (side == previous)
			{
				count++;
			}
			else
			{
				// count counts matching pairs, so a run holds count + 1 items and lone items are
				// never recorded.
				if (count > 0)
				{
					runs.Add(new Run(start, count + 1));
				}
				start = index;
				count = 0;
			}
			previous = side;
		}
		if (count > 0)
		{
			runs.Add(new Run(start, count + 1));
		}
		return runs;
	}

	private int FindFirstSideChange()
	{
		Side firstSide = GetSide(this.GetAngle(0), true);
		for (int index = 0; index < items.__ne7f6c011776e8db7cd330b54(); index++)
		{
			Side side = GetSide(this.GetAngle(index), true);
			if (side != firstSide)
			{
				return index;
			}
		}
		return 0;
	}

	private ArrayList FindOverlapRuns(int first)
	{
		ArrayList runs = new ArrayList();
		int start = first;
		int count = 0;
		LayoutItem previous = GetItem(first);
		for (int offset = 1; offset < items.__ne7f6c011776e8db7cd330b54(); offset++)
		{
			int index = this.Wrap(first + offset);
			LayoutItem current = GetItem(index);
			if (Overlaps(previous, current))
			{
				count++;
			}
			else
			{
				if (count > 0)
				{
					runs.Add(new Run(start, count + 1));
				}
				start = index;
				count = 0;
			}
			previous = current;
		}
		if (count > 0)
		{
			runs.Add(new Run(start, count + 1));
		}
		if (runs.Count > 0)
		{
			return runs;
		}
		// Null here also makes Process arrange nothing.
		return null;
	}

	private int FindFirstGap()
	{
		for (int index = 1; index < items.__ne7f6c011776e8db7cd330b54(); index++)
		{
			LayoutItem previous = GetItem(index - 1);
			LayoutItem current = GetItem(index);
			if (!Overlaps(previous, current))
			{
				return index;
			}
		}
		return 0;
	}

	private void ArrangeRuns(ArrayList runs)
	{
		foreach (Run run in runs)
		{
			// Start 3 with Length 5 gives upper = lower = 5, and two steps reach 7 and 3; Length 4
			// gives upper 5 and lower 4, and one step reaches 6 and 3, so every item of the run is
			// visited.
			int upper = run.Midpoint();
			int lower = run.HasEvenLength() ? upper - 1 : upper;
			RectangleF bounds = this.PlaceCenter(upper, lower, run.HasEvenLength());
			for (int step = 1; step <= (run.Length - 1) / 2; step++)
			{
				upper++;
				bounds = this.PlaceNext(upper, bounds, true);
				lower--;
				bounds = this.PlaceNext(lower, bounds, false);
			}
			// Continue outward from both ends of the run while the neighbours still overlap,
			// carrying the accumulated bounds.
			Propagate(upper, bounds, true);
			Propagate(lower, bounds, false);
		}
	}

	private RectangleF PlaceCenter(int upper, int lower, bool evenLength)
	{
		// A single middle item stays where it is, and its rectangle seeds the bounds.
		if (!evenLength)
		{
			return GetItem(upper).avcz();
		}
		LayoutItem first = GetItem(upper);
		LayoutItem second = GetItem(lower);
		if (first.avdd() && second.avdd())
		{
			// When both items can move and their rectangles intersect, each is pushed away, in
			// opposite directions, from a zero-size rectangle at the centre of the intersection.
			RectangleF overlap = RectangleF.Intersect(first.avcz(), second.avcz());
			if (!overlap.IsEmpty)
			{
				float x = overlap.Left + overlap.Width / 2f;
				float y = overlap.Top + overlap.Height / 2f;
				RectangleF center = new RectangleF(x, y, 0f, 0f);
				this.PlaceNext(upper, center, true);
				this.PlaceNext(lower, center, false);
			}
		}
		else if (first.avdd())
		{
			// Only the movable item is pushed off the other item's rectangle.
			this.PlaceNext(upper, second.avcz(), true);
		}
		else if (second.avdd())
		{
			this.PlaceNext(lower, first.avcz(), false);
		}
		// The union is taken after any moves, so it reflects the new positions.
		return RectangleF.Union(first.avcz(), second.avcz());
	}

	private void Propagate(int index, RectangleF bounds, bool forward)
	{
		int step = forward ? 1 : -1;
		// At most count - 1 steps are taken, so the walk stops before it can lap the ring.
		for (int i = 1; i < items.__ne7f6c011776e8db7cd330b54(); i++)
		{
			LayoutItem current = GetItem(index);
			LayoutItem next = GetItem(index + step);
			if (!Overlaps(current, next))
			{
				return;
			}
			index += step;
			bounds = this.PlaceNext(index, bounds, forward);
		}
	}

	private RectangleF PlaceNext(int index, RectangleF bounds, bool forward)
	{
		LayoutItem item = GetItem(index);
		// Items for which avdd() is false are not moved; their rectangle only widens the bounds.
		if (!item.avdd())
		{
			return RectangleF.Union(bounds, item.avcz());
		}
		Side side = GetSide(this.GetAngle(index), forward);
		float dx = 0f;
		float dy = 0f;
		float width = item.avcx();
		// The gap is a quarter of avcx() when AngleMath's check holds for the bounds width, and
		// half otherwise.
		int widthDivisor = AngleMath.__n5feceb66ffc86f38d952786c((double)bounds.Width) ? 4 : 2;
		float gapX = width / widthDivisor;
		float height = item.avcx();
		int heightDivisor = AngleMath.__n5feceb66ffc86f38d952786c((double)bounds.Height) ? 4 : 2;
		float gapY = height / heightDivisor;
		// Each side shifts the item on one axis only. Right puts its right edge gapX before
		// bounds.Left, Top puts its left edge gapX past bounds.Right, and Left and Bottom do the
		// same vertically with gapY.
		switch (side)
		{
		case Side.Right:
			dx = bounds.Left - item.avcz().Right - gapX;
			break;
		case Side.Top:
			dx = bounds.Right - item.avcz().Left + gapX;
			break;
		case Side.Left:
			dy = bounds.Top - item.avcz().Bottom - gapY;
			break;
		case Side.Bottom:
			dy = bounds.Bottom - item.avcz().Top + gapY;
			break;
		}
		item.avct.X += dx;
		item.avct.Y += dy;
		item.avcy(true);
		return RectangleF.Union(bounds, item.avcz());
	}

	private int Wrap(int index)
	{
		// With 5 items, 7 becomes 2 and -1 becomes 4; -6 becomes -1 through % and then 4.
		if (Math.Abs(index) >= items.__ne7f6c011776e8db7cd330b54())
		{
			index %= items.__ne7f6c011776e8db7cd330b54();
		}
		if (index < 0)
		{
			index += items.__ne7f6c011776e8db7cd330b54();
		}
		return index;
	}

	private LayoutItem GetItem(int index)
	{
		return (LayoutItem)items.__n4a44dc15364204a80fe80e90(this.Wrap(index));
	}

	private double GetAngle(int index)
	{
		int key = this.Wrap(index);
		return LayoutItem.avcy(DoubleConverter.__n5feceb66ffc86f38d952786c((double)items.__n19581e27de7ced00ff1ce50b(key)));
	}

	private static Side GetSide(double angle, bool forward)
	{
		// The quadrants span 90 degrees each and are centred on 0, 90, 180 and 270; the backward
		// result is the forward one moved by one side. Angles outside 0 to 360 land in the first
		// or last case, for example -10 in the first.
		if (angle >= 315.0 || angle < 45.0)
		{
			return forward ? Side.Bottom : Side.Left;
		}
		if (angle < 135.0)
		{
			return forward ? Side.Right : Side.Top;
		}
		if (angle < 225.0)
		{
			return forward ? Side.Left : Side.Bottom;
		}
		return forward ? Side.Top : Side.Right;
	}

	private static IndexMap BuildMap(ArrayList labels)
	{
		IndexMap map = new IndexMap();
		foreach (LayoutItem item in labels)
		{
			int key = (int)DoubleConverter.__n6b86b273ff34fce19d6b804e(LayoutItem.avcy(item.avdc()));
			map.__n4e07408562bedb8b60ce05c1(key, item);
		}
		return map;
	}

	private static bool Overlaps(LayoutItem first, LayoutItem second)
	{
		return !RectangleF.Intersect(first.avcz(), second.avcz()).IsEmpty;
	}
}
