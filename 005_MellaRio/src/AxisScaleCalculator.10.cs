/*
 * Builds a chart's layout boxes and computes the numeric range its items span. BuildLayout creates
 * one LayoutBox per item and then one per child segment, using the frame's existing boxes to
 * decide whether each side is added, added with a value carried over, or skipped. Item boxes are
 * appended in order, and child boxes are placed by InsertSorted. ComputeExtent splits the items
 * with GroupConnected, merges the per-group ranges and then lets the node override either bound.
 */
using System;
using System.Collections;

internal partial class AxisScaleCalculator {
	internal static void BuildLayout(ChartSeries series) {
		ArrayList items = series.agbe().aqqw();
		LayoutFrame frame = series.agbd();
		SegmentList sides = frame.atvl();
		SegmentList segments = frame.atvk();
		bool usePrimaryChildren = true;
		for (int index = 0; index < items.Count; index++) {
			CellItem item = (CellItem)items[index];
			// Only the first item's flag is read, and it picks which of the series' two child
			// lists is laid out below.
			if (index == 0 && item.__n4a44dc15364204a80fe80e90()) {
				usePrimaryChildren = false;
			}
			int side = item.__n6b86b273ff34fce19d6b804e();
			// A side with no box in the frame gets a new box; a side whose box has the flag false
			// gets a new box that also takes a value from that box; a side whose box has the flag
			// true is skipped.
			LayoutBox existing = sides.FindFirstOfSide(side);
			if (existing == null) {
				LayoutBox box = new LayoutBox(series, frame, side);
				box.__n5feceb66ffc86f38d952786c(item.__n19581e27de7ced00ff1ce50b());
				box.__n5feceb66ffc86f38d952786c(BoxKind.Item);
				box.__n5feceb66ffc86f38d952786c(item);
				segments.AppendSegment(box);
			} else if (!existing.__nef2d127de37b942baad06145()) {
				LayoutBox box = new LayoutBox(series, frame, side);
				box.__n5feceb66ffc86f38d952786c(item.__n19581e27de7ced00ff1ce50b());
				box.__n5feceb66ffc86f38d952786c(BoxKind.Item);
				box.__n5feceb66ffc86f38d952786c(item);
				box.__n5feceb66ffc86f38d952786c(existing.__ne7f6c011776e8db7cd330b54());
				segments.AppendSegment(box);
			}
		}
		if (usePrimaryChildren) {
			ArrayList children = series.agbe().aqqy();
			// The start index is fixed once here, so later insertions do not move it and child
			// boxes are never compared against boxes before the last item box.
			int start = segments.Count > 0 ? segments.Count - 1 : 0;
			for (int index = 0; index < children.Count; index++) {
				ChildSegment child = (ChildSegment)children[index];
				// Child sides are offset past the item sides, so with 3 items a child whose value
				// is 2 gets side 5.
				int side = items.Count + child.__n3fdba35f04dc8c462986c992();
				LayoutBox existing = sides.FindFirstOfSide(side);
				if (existing == null) {
					LayoutBox box = new LayoutBox(series, frame, side);
					box.__n5feceb66ffc86f38d952786c(child.__n2c624232cdd221771294dfbb());
					box.__n5feceb66ffc86f38d952786c(BoxKind.Segment);
					box.__n5feceb66ffc86f38d952786c(child.aaow().akce());
					box.__n5feceb66ffc86f38d952786c(child);
					InsertSorted(box, segments, start);
				} else if (!existing.__nef2d127de37b942baad06145()) {
					LayoutBox box = new LayoutBox(series, frame, side);
					box.__n5feceb66ffc86f38d952786c(child.__n2c624232cdd221771294dfbb());
					box.__n5feceb66ffc86f38d952786c(BoxKind.Segment);
					box.__n5feceb66ffc86f38d952786c(child.aaow().akce());
					box.__n5feceb66ffc86f38d952786c(child);
					box.__n5feceb66ffc86f38d952786c(existing.__ne7f6c011776e8db7cd330b54());
					InsertSorted(box, segments, start);
				}
			}
		} else {
			ArrayList children = series.agbe().aqqz();
			int start = segments.Count > 0 ? segments.Count - 1 : 0;
			for (int index = 0; index < children.Count; index++) {
				ChildSegment child = (ChildSegment)children[index];
				int side = items.Count + child.__n3fdba35f04dc8c462986c992();
				LayoutBox existing = sides.FindFirstOfSide(side);
				if (existing == null) {
					LayoutBox box = new LayoutBox(series, frame, side);
					box.__n5feceb66ffc86f38d952786c(child.__n2c624232cdd221771294dfbb());
					box.__n5feceb66ffc86f38d952786c(BoxKind.Segment);
					box.__n5feceb66ffc86f38d952786c(child.aaow().akce());
					box.__n5feceb66ffc86f38d952786c(child);
					InsertSorted(box, segments, start);
				} else if (!existing.__nef2d127de37b942baad06145()) {
					LayoutBox box = new LayoutBox(series, frame, side);
					box.__n5feceb66ffc86f38d952786c(child.__n2c624232cdd221771294dfbb());
					box.__n5feceb66ffc86f38d952786c(BoxKind.Segment);
					box.__n5feceb66ffc86f38d952786c(child.aaow().akce());
					box.__n5feceb66ffc86f38d952786c(child);
					box.__n5feceb66ffc86f38d952786c(existing.__ne7f6c011776e8db7cd330b54());
					InsertSorted(box, segments, start);
				}
			}
		}
	}
	/// <summary>
	/// Inserts the box before the first box, from start onward, whose key is larger, and appends it
	/// when no such box exists or the list is empty.
	/// </summary>
	static void InsertSorted(LayoutBox box, SegmentList list, int start) {
		if (list.Count == 0) {
			list.AppendSegment(box);
			return;
		}
		bool inserted = false;
		for (int index = start; index < list.Count; index++) {
			// The strict comparison places a box after boxes with an equal key, so equal keys keep
			// the order they arrived in.
			if (list.one(index).__n4e07408562bedb8b60ce05c1() > box.__n4e07408562bedb8b60ce05c1()) {
				list.InsertSegment(index, box);
				inserted = true;
				break;
			}
		}
		if (!inserted) {
			list.AppendSegment(box);
		}
	}
	/// <summary>
	/// Returns the largest child count, or 0 for no items; counts 3, 1 and 5 sort to 1, 3, 5, and 5
	/// is returned.
	/// </summary>
	internal static int LargestChildCount(IList items) {
		ArrayList counts = new ArrayList();
		for (int index = 0; index < items.Count; index++) {
			counts.Add(((CellItem)items[index]).mnd().Count);
		}
		counts.Sort();
		if (counts.Count != 0) {
			return (int)counts[counts.Count - 1];
		}
		return 0;
	}
	internal static bool ComputeExtent(IList items, out double min, out double max, LayoutNode node) {
		ArrayList groups = GroupConnected(items);
		min = 0d;
		max = 0d;
		int firstValid = 0;
		for (int index = 0; index < groups.Count; index++) {
			double groupMin, groupMax;
			bool valid = ComputeExtent((ArrayList)groups[index], out groupMin, out groupMax, node);
			// Invalid groups are skipped only while no group has seeded the range yet; after that
			// every group widens it. Results invalid, (2,5), (1,4) give 1..5, and if every group
			// is invalid the range stays 0..0.
			if (index == firstValid) {
				if (!valid) {
					firstValid++;
					continue;
				}
				min = groupMin;
				max = groupMax;
			} else {
				if (groupMin < min) {
					min = groupMin;
				}
				if (groupMax > max) {
					max = groupMax;
				}
			}
		}
		// When the node's flag is false, its own bound replaces the computed one and is passed
		// through MathHelper3.axad when the other node flag is set; the max bound below follows
		// the same rule.
		if (!node.__n670671cd97404156226e5079()) {
			min = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axad(node.__nf5ca38f748a1d6eaf726b8a4()) : node.__nf5ca38f748a1d6eaf726b8a4();
		}
		if (!node.__n59e19706d51d39f66711c265()) {
			max = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axad(node.__nb17ef6d19c7a5b1ee83b907c()) : node.__nb17ef6d19c7a5b1ee83b907c();
		}
		// The returned flag comes from the items themselves, not from the group results above.
		return AllItemsValid(items);
	}
	/// <summary>
	/// Splits the items into at most three groups: those matching the first item, those matching
	/// the first leftover item, and all remaining items lumped together. Kinds A, B, C, D give [A],
	/// [B], [C, D].
	/// </summary>
	static ArrayList GroupConnected(IList items) {
		// The first item is read before any check, so the list must not be empty.
		CellItem first = (CellItem)items[0];
		ArrayList groups = new ArrayList();
		ArrayList rest = new ArrayList();
		ArrayList matching = new ArrayList();
		foreach (CellItem item in items) {
			if (item.__n6b86b273ff34fce19d6b804e(new CellKind4[] { first.__n8527a891e224136950ff32ca() })) {
				matching.Add(item);
			} else {
				rest.Add(item);
			}
		}
		if (matching.Count > 0) {
			groups.Add(matching);
		}
		ArrayList next = new ArrayList();
		if (rest.Count > 0) {
			first = (CellItem)rest[0];
			ArrayList remaining = new ArrayList();
			remaining.AddRange(rest);
			rest.Clear();
			foreach (CellItem item in remaining) {
				if (item.__n6b86b273ff34fce19d6b804e(new CellKind4[] { first.__n8527a891e224136950ff32ca() })) {
					next.Add(item);
				} else {
					rest.Add(item);
				}
			}
		}
		if (next.Count > 0) {
			groups.Add(next);
		}
		if (rest.Count > 0) {
			groups.Add(rest);
		}
		return groups;
	}
}
