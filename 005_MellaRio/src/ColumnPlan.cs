/*
 * Keeps a list of column segments sorted by column index, plus an optional head segment whose
 * values apply to every column at or beyond its own index, with a default width for everything
 * else. Lookups binary-search the inner list, so any code that adds segments must keep that
 * ascending order. ShiftSegments and InsertSpan renumber segments when a span of columns is
 * removed or inserted, never going past column 16383. BuildRanges folds neighbouring equivalent
 * segments into range records, and CopyFrom rebuilds this plan from another.
 */
using System;
using System.Collections;


internal class ColumnPlan: CollectionBase {
	internal CellRecord5 headSegment;
	private double width;
	private Worksheet2 worksheet;
	internal ColumnPlan(Worksheet2 sheet, double defaultWidth) {
		worksheet = sheet;
		width = defaultWidth;
	}

	/// <summary>
	/// Created lazily at column 0, so once it exists it covers every column.
	/// </summary>
	internal CellRecord5 GetHeadSegment() {
		if ((this.headSegment == null)) {
			this.headSegment = new CellRecord5(0, this.worksheet, this.width);
		}
		return this.headSegment;
	}

	internal double GetWidth() {
		return this.width;
	}

	internal void SetWidth(double value)
	{
		this.width = value;
	}

	/// <summary>
	/// Only the head segment is consulted, not the sorted list; -1 means the head is absent, starts
	/// after the column, or has no valid handle.
	/// </summary>
	internal int LookupValue(int column) {
		if ((this.headSegment != null)) {
			if ((this.headSegment.HasValidHandle() && ((this.headSegment.GetIndex() <= column) == true))) {
				return this.headSegment.GetHandle();
			}
		}
		return -1;
	}

	internal bool HasFlagAt(int column) {
		if ((this.headSegment != null)) {
			if ((this.headSegment.GetIndex() <= column)) {
				return this.headSegment.IsMarked();
			}
		}
		return false;
	}

	/// <summary>
	/// Gives the head's Level for covered columns, 0 when the head is marked (unless ignoreMark is
	/// set), and the default width otherwise.
	/// </summary>
	internal double GetMeasure(int column, bool ignoreMark) {
		if ((this.headSegment != null)) {
			if ((this.headSegment.GetIndex() <= column)) {
				if (ignoreMark) {
					return headSegment.Level;
				}
				if (this.headSegment.IsMarked()) {
					return 0;
				}
				return headSegment.Level;
			}
		}
		return this.width;
	}

	/// <summary>
	/// Per-column measures follow the same rules as GetMeasure and are converted one by one before
	/// summing. Example: three columns converting to 10 each give 30, and with applyScale in the
	/// legacy state 30 * 1.05 + 0.5 = 32.
	/// </summary>
	internal int ComputeRoundedTotal(int firstColumn, int lastColumn, bool ignoreMark, bool applyScale) {
		bool isLegacy = (this.worksheet.lrc() == BookState.Legacy);
		double scale;
		if ((applyScale && isLegacy)) {
			scale = 1.05;
		} else {
			scale = 1;
		}
		double measure;
		int column;
		int total = 0;
		for (column = firstColumn; (column <= lastColumn); column++) {
			measure = width;
			if ((this.headSegment != null)) {
				if ((this.headSegment.GetIndex() <= column)) {
					if (ignoreMark) {
						measure = headSegment.Level;
					} else if (this.headSegment.IsMarked()) {
						measure = 0;
					} else {
						measure = headSegment.Level;
					}
				}
			}

			total = (total + NameValidator.bbka(measure, this.worksheet.loe()));
		}
		return ((int)((((total * scale) +0.5))));
	}

	public CellRecord5 GetSegment(int index)
	{
		return (CellRecord5)(InnerList[index]);
	}

	public CellRecord5 GetSegmentAt(int index)
	{
		return (CellRecord5)(InnerList[index]);
	}

	/// <summary>
	/// Returns null when no segment has exactly this column index.
	/// </summary>
	internal CellRecord5 FindSegment(int column) {
		int position = this.FindIndex(column);
		if ((position == -1)) {
			return null;
		}
		return ((CellRecord5)(this.List[position]));
	}

	internal bool IsSegmentActive(int column) {
		CellRecord5 segment = this.FindSegment(column);
		if ((segment != null)) {
			return segment.HasValidHandle();
		}
		return false;
	}

	/// <summary>
	/// The new segment is inserted at the position TryFindIndex reports, which keeps the list
	/// sorted, and it receives the current head segment in its constructor.
	/// </summary>
	public CellRecord5 GetOrAddSegment(int column) {
		int position;
		bool found = this.TryFindIndex(column, out position);
		if ((found == false)) {
			CellRecord5 segment = new CellRecord5(column, this.worksheet, this.width, this.headSegment);
			this.InnerList.Insert(position, segment);
			return segment;
		}
		return ((CellRecord5)(this.InnerList[position]));
	}

	/// <summary>
	/// Appends without searching, so callers must add columns in ascending order or later binary
	/// searches fail.
	/// </summary>
	internal CellRecord5 AddSegment(int column) {
		CellRecord5 segment = new CellRecord5(column, this.worksheet, this.width);
		this.InnerList.Add(segment);
		return segment;
	}

	internal int FindIndex(int column) {
		if ((this.Count == 0)) {
			return -1;
		}
		int low = 0;
		int high = (this.Count - 1);
		int middle = 0;
		CellRecord5 segment;
		while ((low <= high)) {
			middle = ((low + high) / 2);
			segment = ((CellRecord5)(this.InnerList[middle]));
			if ((segment.GetIndex() == column)) {
				return middle;
			}
			if ((segment.GetIndex() < column)) {
				low = (middle + 1);
			} else {
				high = (middle - 1);
			}
		}
		return -1;
	}

	/// <summary>
	/// On a miss, index is the insertion point. Example: indices [2,5,9] and column 6 end with
	/// middle 2, and since 9 &gt;= 6 the index is 2.
	/// </summary>
	internal bool TryFindIndex(int column, out int index) {
		if ((this.Count == 0)) {
			index = 0;
			return false;
		}
		int low = 0;
		int high = (this.Count - 1);
		int middle = 0;
		CellRecord5 segment = null;
		while ((low <= high)) {
			middle = ((low + high) / 2);
			segment = ((CellRecord5)(this.InnerList[middle]));
			if ((segment.GetIndex() == column)) {
				index = middle;
				return true;
			}
			if ((segment.GetIndex() < column)) {
				low = (middle + 1);
			} else {
				high = (middle - 1);
			}
		}
		if ((segment.GetIndex() >= column)) {
			index = middle;
		} else {
			index = (middle + 1);
		}
		return false;
	}

	/// <summary>
	/// Searches only between the given bounds, which must lie inside the list.
	/// </summary>
	internal int SearchIndexInRange(int column, int low, int high) {
		if ((this.Count == 0)) {
			return -1;
		}
		int middle;
		CellRecord5 segment;
		while ((low <= high)) {
			middle = ((low + high) / 2);
			segment = ((CellRecord5)(this.InnerList[middle]));
			if ((segment.GetIndex() == column)) {
				return middle;
			}
			if ((segment.GetIndex() < column)) {
				low = (middle + 1);
			} else {
				high = (middle - 1);
			}
		}
		return -1;
	}

	internal void ShiftSegments(int firstColumn, int count) {
		if ((this.Count == 0)) {
			return;
		}
		// Whether the last segment sits at the final column is captured before any removal,
		// because the tail is refilled only in that case.
		CellRecord5 last = ((CellRecord5)(this.InnerList[(this.Count - 1)]));
		int maxColumn = 16383;
		bool lastIsMax = (maxColumn == last.GetIndex());
		int offset = 0;
		for (offset = 0; (offset < count); offset++) {
			int position = this.FindIndex((firstColumn + offset));
			if ((position == -1)) {
				continue;
			}
			this.InnerList.RemoveAt(position);
		}
		int current;
		for (current = 0; (current < this.Count); current++) {
			CellRecord5 segment = ((CellRecord5)(this.InnerList[current]));
			// A segment at firstColumn itself stays where it is; only segments past the removed
			// span move down by count.
			if ((segment.GetIndex() <= firstColumn)) {
				continue;
			}
			segment.SetIndex((segment.GetIndex() - count));
		}
		if ((lastIsMax == false)) {
			return;
		}
		// A removed span that reaches the final column leaves no gap at the end to refill.
		if (((firstColumn + count - 1) >= maxColumn)) {
			return;
		}
		int added;
		// Refills the freed tail with copies of the last segment. Example: last at 16383, removing
		// 2 columns from 10 moves it to 16381, then 16382 and 16383 are added.
		for (added = 1; (added <= count); added++) {
			CellRecord5 segment = new CellRecord5((last.GetIndex() + added), this.worksheet, this.width);
			segment.SetHandle(last.GetHandle());
			segment.SetLowBits(last.GetLowBits());
			segment.SetLevel(last.GetLevel());
			this.InnerList.Add(segment);
		}
	}

	internal void InsertSpan(int firstColumn, int count) {
		if ((this.Count == 0)) {
			return;
		}
		int position;
		CellRecord5 segment;
		for (position = 0; (position < this.Count); position++) {
			segment = this.GetSegmentAt(position);
			if ((segment.GetIndex() < firstColumn)) {
				continue;
			}
			// Because the list is sorted, the first segment that would pass 16383 is removed
			// together with every segment after it.
			if (((segment.GetIndex() + count) <= 16383)) {
				segment.SetIndex((segment.GetIndex() + count));
				continue;
			}
			while ((position < this.Count)) {
				this.RemoveAt(position);
			}
			break;
		}
		if ((firstColumn <= 0)) {
			return;
		}
		// New columns copy the segment just before the insertion point. Example: segments at 4 and
		// 5, InsertSpan(5,2) moves 5 to 7 and adds copies of 4 at 5 and 6.
		int previousPosition = this.FindIndex((firstColumn - 1));
		if ((previousPosition == -1)) {
			return;
		}
		CellRecord5 previous = this.GetSegmentAt(previousPosition);
		int offset = 0;
		for (offset = 0; (offset < count); offset++) {
			CellRecord5 inserted = new CellRecord5((firstColumn + offset), this.worksheet, this.width);
			inserted.SetHandle(previous.GetHandle());
			inserted.SetLowBits(previous.GetLowBits());
			inserted.SetLevel(previous.GetLevel());
			this.InnerList.Insert(((previousPosition + offset) + 1), inserted);
		}
	}

	internal ArrayList BuildRanges() {
		ArrayList ranges = new ArrayList();
		CellRecord5 head = this.headSegment;
		int limit = 16383;
		// The head is used only if it differs from its source, and then it only fills columns from
		// its own index capped at 256.
		if ((head != null)) {
			if ((head.DiffersFromSource() == false)) {
				head = null;
			} else {
				CellRecord5 copy = new CellRecord5(head.GetIndex(), this.worksheet, this.width, head);
				head = copy;
				limit = copy.GetIndex();
				if ((limit > 256)) {
					limit = 256;
				}
			}
		}
		int start = 0;
		int next = 0;
		int position = 0;
		int length;
		CellRecord5 current;
		CellRecord5 following;
		while ((position < this.Count)) {
			current = this.GetSegmentAt(position);
			// A gap before the current segment is filled with the head, starting no lower than the
			// limit. Example: head at 10 and segments 20, 21 (equivalent) and 30 give 10..19 head,
			// 20..21, 22..29 head, 30..30, then a tail of 31..256.
			if ((((current.GetIndex() - next) != 0) && (head != null)) && (current.GetIndex() > limit)) {
				if ((next < limit)) {
					next = limit;
				}
				AreaRecord2 gap = new AreaRecord2();
				gap.sad(head, this.worksheet.loe().tcl(), this.worksheet.loe().tdj(), next, (current.GetIndex() - 1));
				ranges.Add(gap);
			}
			start = current.GetIndex();
			length = 0;
			position++;
			while ((position < this.Count)) {
				following = this.GetSegmentAt(position);
				// A run continues only while indices are consecutive and each following segment is
				// equivalent to the run's first one.
				if ((following.GetIndex() != ((current.GetIndex() + length) + 1))) {
					break;
				}
				if ((current.IsEquivalentTo(following) == false)) {
					break;
				}
				length++;
				position++;
			}
			AreaRecord2 run = new AreaRecord2();
			run.sad(current, this.worksheet.loe().tcl(), this.worksheet.loe().tdj(), start, (start + length));
			ranges.Add(run);
			next = ((start + length) + 1);
		}
		// No tail is needed when there is no head or the runs already pass column 256.
		if (((head == null) || (next > 256))) {
			return ranges;
		}
		if ((next < limit)) {
			next = limit;
		}
		AreaRecord2 tail = new AreaRecord2();
		tail.sad(head, this.worksheet.loe().tcl(), this.worksheet.loe().tdj(), next, 256);
		ranges.Add(tail);
		return ranges;
	}

	internal void CopyFrom(ColumnPlan source, RenderState state) {
		this.width = source.width;
		this.InnerList.Clear();
		int position;
		CellRecord5 original;
		CellRecord5 copy;
		for (position = 0; (position < source.Count); position++) {
			original = source.GetSegmentAt(position);
			// AddSegment appends, which is enough because the source list is already sorted.
			copy = this.AddSegment(original.GetIndex());
			copy.Assign(original, state);
		}
		if ((source.headSegment != null)) {
			this.headSegment = new CellRecord5(source.headSegment.GetIndex(), this.worksheet, this.width);
			this.headSegment.Assign(source.headSegment, state);
		}
	}
}
