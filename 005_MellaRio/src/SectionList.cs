/*
 * Keeps the RecordTable sections of one Worksheet2, where each section pairs a list of CellBounds
 * ranges with CellRecord11 records whose formulas are held as byte arrays. Sheet edits are applied
 * by rewriting each section's ranges. These edits are moves and copies of an area, shifts at an
 * index (DeleteRange along Left/Right, InsertRange along Top/Bottom), region clearing, and copies
 * from another list. When records must follow ranges that end up apart, the section is split into
 * several. The formula bytes are then rewritten through BinaryCodecHelper, using the old and new
 * anchor cells. Duplicated records draw new ids from the sheet's shared NextRecordId counter.
 * IsValid prunes sections and records that these edits leave empty.
 */
using System.Collections;

internal class SectionList : CollectionBase {
	/// <summary>
	/// Owning sheet. Its NextRecordId is the counter that SplitSection and CompactSection advance
	/// once per duplicated record.
	/// </summary>
	internal Worksheet2 Sheet;

	internal SectionList(Worksheet2 sheet) {
		this.Sheet = sheet;
	}

	/// <summary>
	/// Items sit untyped in InnerList and are cast here. Every add made by this class stores a
	/// RecordTable.
	/// </summary>
	public RecordTable this[int index] {
		get {
			return (RecordTable)this.InnerList[index];
		}
	}

	/// <summary>
	/// A section is dropped when its SubtractRange call returns true. The index is stepped back
	/// after RemoveAt so that the section sliding into the freed slot is still visited.
	/// </summary>
	public void ClearRegion(int left, int top, int right, int bottom) {
		RecordTable page0 = null;
		for (int index0 = 0; index0 < this.Count; index0++) {
			page0 = this[index0];
			if (page0.SubtractRange(left, top, right, bottom)) {
				this.InnerList.RemoveAt(index0--);
			}
		}
	}

	/// <summary>
	/// The id counter is taken from the source sheet before the sections are copied. Each source
	/// section is then rebuilt as a new RecordTable owned by this list, in the same order. A null
	/// RenderState is the only difference from CopySections.
	/// </summary>
	public void CopyFrom(SectionList source) {
		this.Sheet.NextRecordId = source.Sheet.NextRecordId;
		for (int index0 = 0; index0 < source.Count; index0++) {
			RecordTable page0 = new RecordTable(this);
			page0.CopyFromWithOptions(source[index0], (RenderState)null);
			this.InnerList.Add(page0);
		}
	}

	internal void CopySections(SectionList source, RenderState state) {
		this.Sheet.NextRecordId = source.Sheet.NextRecordId;
		for (int index0 = 0; index0 < source.Count; index0++) {
			RecordTable page0 = new RecordTable(this);
			page0.CopyFromWithOptions(source[index0], state);
			this.InnerList.Add(page0);
		}
	}

	/// <summary>
	/// Each overlap between a source range and sourceArea is moved by the offset between the two
	/// areas' top-left corners and keeps its size. For example, sourceArea at Left 2, Top 3,
	/// targetArea at Left 10, Top 20, and overlap (4,5)-(6,7) give (12,22)-(14,24).
	/// </summary>
	internal void MergeSpan(SectionList source, CellBounds sourceArea, CellBounds targetArea, RenderState state, bool skip) {
		if (skip) {
			return;
		}
		for (int index0 = 0; index0 < source.Count; index0++) {
			RecordTable page0 = source[index0];
			// The count is read once, so ranges that MergeRangeIntoList adds to this same section
			// are not revisited in this pass.
			int num0 = page0.Ranges.Count;
			for (int index1 = 0; index1 < num0; index1++) {
				CellBounds reg0 = (CellBounds)page0.Ranges[index1];
				object obj0 = CellRangeZalnenor.IntersectRangesOrNull(reg0, sourceArea);
				if (obj0 == null) {
					continue;
				}
				CellBounds reg1 = (CellBounds)obj0;
				CellBounds newRow0 = new CellBounds();
				newRow0.Left = reg1.Left - sourceArea.Left + targetArea.Left;
				newRow0.Top = reg1.Top - sourceArea.Top + targetArea.Top;
				newRow0.Right = reg1.Right - reg1.Left + newRow0.Left;
				newRow0.Bottom = reg1.Bottom - reg1.Top + newRow0.Top;
				// Copying into another list gives each moved piece its own new section, copied
				// from the source section with only that range. Copying within this list merges
				// the piece into the source section's own ranges.
				if (source != this) {
					RecordTable page1 = new RecordTable(this);
					page1.CopyFromWithRange(page0, newRow0);
					this.InnerList.Add(page1);
				} else {
					CellRangeZalnenor.MergeRangeIntoList(page0.Ranges, newRow0);
				}
			}
		}
	}

	public int AddEmptySection() {
		this.InnerList.Add(new RecordTable(this));
		return this.Count - 1;
	}

	internal int AddSection(RecordTable section) {
		this.InnerList.Add(section);
		return this.Count - 1;
	}

	/// <summary>
	/// Finds the first range, in any section, that contains cell (left, top) and adds cell
	/// (newLeft, newTop) to that section. Nothing changes if a range checked first already covers
	/// the cell. A one-column range directly above or below grows by one row, and a one-row range
	/// directly beside it grows by one column. Otherwise a one-cell range is inserted at the front.
	/// For example, range (3,2)-(3,5) with new cell (3,6) becomes (3,2)-(3,6).
	/// </summary>
	internal void AdjustSpans(int left, int top, int newLeft, int newTop) {
		for (int index0 = 0; index0 < this.Count; index0++) {
			RecordTable page0 = this[index0];
			foreach (CellBounds reg0 in page0.Ranges) {
				if (left < reg0.Left || left > reg0.Right || top < reg0.Top || top > reg0.Bottom) {
					continue;
				}
				// Each change below is followed by return, so the enclosing foreach never resumes
				// after Ranges has been altered.
				for (int index1 = page0.RangeCount() - 1; index1 >= 0; index1--) {
					CellBounds reg1 = (CellBounds)page0.Ranges[index1];
					if (newLeft >= reg1.Left && newLeft <= reg1.Right) {
						if (newTop >= reg1.Top && newTop <= reg1.Bottom) {
							return;
						}
						if (reg1.Left == reg1.Right) {
							if (newTop == reg1.Top - 1) {
								reg1.Top--;
								page0.Ranges[index1] = reg1;
								return;
							}
							if (newTop == reg1.Bottom + 1) {
								reg1.Bottom++;
								page0.Ranges[index1] = reg1;
								return;
							}
						}
					}
					if (reg1.Top == reg1.Bottom && newTop == reg1.Top) {
						if (newLeft == reg1.Left - 1) {
							reg1.Left--;
							page0.Ranges[index1] = reg1;
							return;
						}
						if (newLeft == reg1.Right + 1) {
							reg1.Right++;
							page0.Ranges[index1] = reg1;
							return;
						}
					}
				}
				CellBounds newRow0 = new CellBounds();
				newRow0.Left = newLeft;
				newRow0.Top = newTop;
				newRow0.Right = newLeft;
				newRow0.Bottom = newTop;
				page0.Ranges.Insert(0, newRow0);
				return;
			}
		}
	}

	/// <summary>
	/// Within this list, count 1 widens ranges by a single column through ExtendRanges, and larger
	/// counts go through ShiftRanges. From another list, CopyShiftedSection builds new sections
	/// here instead.
	/// </summary>
	internal void AppendFrom(SectionList source, int start, int target, int count) {
		if (source == this) {
			if (count == 1) {
				for (int index0 = 0; index0 < this.Count; index0++) {
					RecordTable page0 = this[index0];
					this.ExtendRanges(page0.Ranges, start, target);
				}
			} else {
				for (int index1 = 0; index1 < this.Count; index1++) {
					RecordTable page1 = this[index1];
					this.ShiftRanges(page1.Ranges, start, target, count);
				}
			}
		} else {
			for (int index2 = 0; index2 < source.Count; index2++) {
				RecordTable page2 = source[index2];
				this.CopyShiftedSection(page2, start, target, count);
			}
		}
	}

	/// <summary>
	/// Each range piece that SplitRangeByRow yields for start and count is placed at target plus
	/// the range's distance past start, clamped at zero. It keeps the piece's width and the
	/// original rows. For example, a range with Left 5, start 3 and target 10 whose piece spans
	/// 5..7 lands at 12..14.
	/// </summary>
	private void CopyShiftedSection(RecordTable source, int start, int target, int count) {
		ArrayList arrayList0 = source.Ranges;
		ArrayList arrayList1 = new ArrayList();
		for (int index0 = arrayList0.Count - 1; index0 >= 0; index0--) {
			CellBounds reg0 = (CellBounds)arrayList0[index0];
			object obj0 = CellRangeZalnenor.SplitRangeByRow(reg0, start, count);
			if (obj0 == null) {
				continue;
			}
			CellBounds reg1 = (CellBounds)obj0;
			int num0 = reg0.Left - start;
			if (num0 < 0) {
				num0 = 0;
			}
			int num1 = target + num0;
			int num2 = reg1.Right - reg1.Left + 1;
			CellBounds newRow0 = new CellBounds();
			newRow0.Left = num1;
			newRow0.Right = num1 + num2 - 1;
			newRow0.Top = reg0.Top;
			newRow0.Bottom = reg0.Bottom;
			arrayList1.Add(newRow0);
		}
		// A source section with no matching piece adds nothing. Otherwise one new section holding
		// all the moved pieces is appended.
		if (arrayList1.Count != 0) {
			RecordTable page0 = new RecordTable(this);
			page0.CopyFromWithRanges(source, arrayList1);
			this.InnerList.Add(page0);
		}
	}

	/// <summary>
	/// Acts only on the last range, scanning from the end, that SplitRangeByRow accepts, and each
	/// branch returns.
	/// </summary>
	private void ShiftRanges(ArrayList ranges, int start, int target, int count) {
		for (int index0 = ranges.Count - 1; index0 >= 0; index0--) {
			CellBounds reg0 = (CellBounds)ranges[index0];
			object obj0 = CellRangeZalnenor.SplitRangeByRow(reg0, start, count);
			if (obj0 == null) {
				continue;
			}
			CellBounds reg1 = (CellBounds)obj0;
			int num0 = reg1.Right;
			int num1 = reg0.Left - start;
			if (num1 < 0) {
				num1 = 0;
			}
			int num2 = target + num1;
			// The new position starts right after the piece, so the range's Right is pushed out
			// instead of adding a range. For example, Left 2, Right 5, a piece ending at 5, start
			// 3 and target 6 give 6+5-3 = 8, so Right becomes 8.
			if (num2 == num0 + 1) {
				num2 = num2 + num0 - start;
				if (num2 > reg0.Right) {
					reg0.Right = num2;
					ranges[index0] = reg0;
				}
				return;
			}
			// start falls within count columns after the new position, so the range is widened
			// leftwards to it. For example, target 0, start 3, count 3 moves Left from 2 to 0.
			if (start >= num2 + 1 && start <= num2 + count) {
				if (num2 < reg0.Left) {
					reg0.Left = num2;
					ranges[index0] = reg0;
				}
				return;
			}
			// Otherwise a separate range of the piece's width is appended at the new position,
			// with the original rows.
			int num3 = num0 - reg1.Left + 1;
			CellBounds newRow0 = new CellBounds();
			newRow0.Left = num2;
			newRow0.Right = num2 + num3 - 1;
			newRow0.Top = reg0.Top;
			newRow0.Bottom = reg0.Bottom;
			ranges.Add(newRow0);
			return;
		}
	}

	/// <summary>
	/// Uses the last range covering column start. If it already covers target, nothing changes. If
	/// it touches target on either side, it grows by one column.
	/// </summary>
	private void ExtendRanges(ArrayList ranges, int start, int target) {
		for (int index0 = ranges.Count - 1; index0 >= 0; index0--) {
			CellBounds reg0 = (CellBounds)ranges[index0];
			if (reg0.Left > start || reg0.Right < start) {
				continue;
			}
			if (reg0.Left <= target && reg0.Right >= target) {
				return;
			}
			if (reg0.Left == target + 1) {
				reg0.Left--;
				ranges[index0] = reg0;
				return;
			}
			if (reg0.Right == target - 1) {
				reg0.Right++;
				ranges[index0] = reg0;
				return;
			}
			// Looks for another range covering or touching target. This second scan does not
			// compare rows.
			for (int index1 = ranges.Count - 1; index1 >= 0; index1--) {
				if (index1 == index0) {
					continue;
				}
				CellBounds reg1 = (CellBounds)ranges[index1];
				if (reg1.Left <= target && reg1.Right >= target) {
					return;
				}
				if (reg1.Left == target + 1) {
					reg1.Left--;
					ranges[index1] = reg1;
					return;
				}
				if (reg1.Right == target - 1) {
					reg1.Right++;
					ranges[index1] = reg1;
					return;
				}
			}
			// Nothing covers or touches target, so a one-column range at target with the found
			// range's rows is added.
			CellBounds newRow0 = new CellBounds();
			newRow0.Left = target;
			newRow0.Right = target;
			newRow0.Top = reg0.Top;
			newRow0.Bottom = reg0.Bottom;
			ranges.Add(newRow0);
			return;
		}
	}

	/// <summary>
	/// Every piece after the first becomes a new section that shares the Attributes and holds
	/// copies of all the section's records. Each copy gets a new id from NextRecordId, increasing
	/// by one per record. The ranges list must hold at least one entry, because the section keeps
	/// only ranges[0].
	/// </summary>
	internal void SplitSection(RecordTable section, ArrayList ranges) {
		for (int index0 = ranges.Count - 1; index0 > 0; index0--) {
			RecordTable page0 = this[this.AddEmptySection()];
			page0.Attributes = section.Attributes;
			page0.Ranges.Add(ranges[index0]);
			for (int index1 = 0; index1 < section.RecordCount(); index1++) {
				CellRecord11 range0 = new CellRecord11(page0);
				range0.CopyFrom(section.GetRecord(index1), null);
				range0.SetId(this.Sheet.NextRecordId++);
				page0.AppendRecord(range0);
			}
		}
		section.Ranges.Clear();
		section.Ranges.Add(ranges[0]);
	}

	/// <summary>
	/// Moves every range after the first into its own new section, working from last to second.
	/// Each new section gets a copy of each record with a new id. For example, 3 ranges, 2 records
	/// and NextRecordId 10 give ids 10 and 11, then 12 and 13, ending the counter at 14.
	/// </summary>
	internal void CompactSection(RecordTable section) {
		ArrayList arrayList0 = section.Ranges;
		for (int index0 = arrayList0.Count - 1; index0 > 0; index0--) {
			RecordTable page0 = this[this.AddEmptySection()];
			page0.Attributes = section.Attributes;
			CellBounds reg1 = (CellBounds)arrayList0[index0];
			CellBounds newRow0 = new CellBounds();
			newRow0.Left = reg1.Left;
			newRow0.Top = reg1.Top;
			newRow0.Bottom = reg1.Bottom;
			newRow0.Right = reg1.Right;
			page0.Ranges.Add(newRow0);
			for (int index1 = 0; index1 < section.RecordCount(); index1++) {
				CellRecord11 range0 = new CellRecord11(page0);
				range0.CopyFrom(section.GetRecord(index1), null);
				range0.SetId(this.Sheet.NextRecordId++);
				page0.AppendRecord(range0);
			}
			arrayList0.RemoveAt(index0);
		}
		// Only the original records lose FirstValue and SecondValue. The copies were already made
		// from the unchanged records.
		for (int index2 = 0; index2 < section.RecordCount(); index2++) {
			section.GetRecord(index2).FirstValue = null;
			section.GetRecord(index2).SecondValue = null;
		}
	}

	internal void ApplyEdit(CellBounds area, int offset, ItemKind kind, Worksheet2 sheet, bool option) {
		// Kinds other than Move and Copy leave the sections untouched.
		switch (kind) {
		case ItemKind.Move:
			this.MoveRanges(area, offset, sheet, option);
			break;
		case ItemKind.Copy:
			this.CopyRanges(area, offset, sheet, option);
			break;
		}
	}

	/// <summary>
	/// Rewrites each record's formula bytes, shifting them from the old anchor (oldLeft, oldTop) to
	/// the new anchor (newLeft, newTop) and storing them back.
	/// </summary>
	private void UpdateRecordFormulas(RecordTable section, CellBounds area, int offset, ItemKind kind, Worksheet2 sheet, bool option, int oldLeft, int oldTop, int newLeft, int newTop) {
		for (int index0 = 0; index0 < section.RecordCount(); index0++) {
			CellRecord11 reg0 = section.GetRecord(index0);
			if (reg0.GetFirstFormula() != null) {
				byte[] chars1 = reg0.GetFirstFormula();
				BinaryCodecHelper.WritePhased(area, offset, kind, sheet, option, chars1, -1, chars1.Length, oldLeft, oldTop, newLeft, newTop);
				reg0.SetFirstFormula(chars1);
			}
			// The second formula is rewritten only for records of kind AnyValue or Custom.
			if (reg0.GetKind() != ValueKind.AnyValue && reg0.GetKind() != ValueKind.Custom) {
				continue;
			}
			if (reg0.GetSecondFormula() != null) {
				byte[] chars0 = reg0.GetSecondFormula();
				BinaryCodecHelper.WritePhased(area, offset, kind, sheet, option, chars0, -1, chars0.Length, oldLeft, oldTop, newLeft, newTop);
				reg0.SetSecondFormula(chars0);
			}
		}
	}

	/// <summary>
	/// ApplyShiftToRowList sorts each section's ranges into two lists. Anchors come from the
	/// bounding box, whose first two entries are used as left column and top row, and it is taken
	/// before Ranges is replaced.
	/// </summary>
	private void CopyRanges(CellBounds area, int offset, Worksheet2 sheet, bool option) {
		RecordTable page0 = null;
		for (int index0 = 0; index0 < this.Count; index0++) {
			page0 = this[index0];
			if (page0.Ranges == null || page0.Ranges.Count == 0) {
				continue;
			}
			page0.RefreshRecords();
			bool flag0 = page0.HasTextRecord();
			ArrayList arrayList0 = new ArrayList();
			ArrayList arrayList1 = new ArrayList();
			CellRangeZalnenor.ApplyShiftToRowList(page0.Ranges, this.Sheet.GetWorkbook().GetSettings().GetShiftOption(), area, offset, arrayList0, arrayList1);
			int[] ints0 = page0.GetBoundingBox();
			int num0 = ints0[0];
			int num1 = ints0[1];
			// A section without text records keeps both lists together, and its formulas keep the
			// same anchor.
			if (!flag0) {
				page0.Ranges.Clear();
				page0.Ranges.AddRange(arrayList0);
				page0.Ranges.AddRange(arrayList1);
				this.UpdateRecordFormulas(page0, area, offset, ItemKind.Copy, sheet, option, num0, num1, num0, num1);
				continue;
			}
			// With text records the two lists are kept apart. If both lists are empty, the section
			// is left with no ranges.
			page0.Ranges.Clear();
			if (arrayList0.Count != 0) {
				page0.Ranges.AddRange(arrayList0);
				this.UpdateRecordFormulas(page0, area, offset, ItemKind.Copy, sheet, option, num0, num1, num0, num1);
				if (arrayList1.Count == 0) {
					continue;
				}
				// The second list goes to a copy inserted in front of the original. index0 is
				// advanced so that neither section is visited again.
				RecordTable page1 = new RecordTable(this);
				page1.CopyFrom(page0);
				page0 = page1;
				this.InnerList.Insert(index0, page0);
				page0.Ranges.AddRange(arrayList1);
				int[] ints1 = page0.GetBoundingBox();
				num0 = ints1[0];
				num1 = ints1[1];
				// The old anchor row is offset rows above the new bounding box. For example, top
				// 10 and offset 3 give old anchor row 7.
				this.UpdateRecordFormulas(page0, area, offset, ItemKind.Copy, sheet, option, num0, num1 - offset, num0, num1);
				index0++;
			} else if (arrayList1.Count != 0) {
				page0.Ranges.AddRange(arrayList1);
				int[] ints2 = page0.GetBoundingBox();
				num0 = ints2[0];
				num1 = ints2[1];
				this.UpdateRecordFormulas(page0, area, offset, ItemKind.Copy, sheet, option, num0, num1 - offset, num0, num1);
			}
		}
	}

	/// <summary>
	/// Sections are visited by index while CompactSection and SplitSection append sections, and
	/// Count is reread each pass, so the appended ones are processed later.
	/// </summary>
	private void MoveRanges(CellBounds area, int offset, Worksheet2 sheet, bool option) {
		RecordTable page0 = null;
		for (int index0 = 0; index0 < this.Count; index0++) {
			page0 = this[index0];
			if (page0.Ranges == null || page0.Ranges.Count == 0) {
				continue;
			}
			int num0 = page0.Ranges.Count;
			bool flag0 = false;
			page0.RefreshRecords();
			// In this branch each range is replaced by the cells DifferenceByCells returns when
			// its flag is set. The formulas are not rewritten.
			if (page0.HasSpecialRecord() || !page0.HasTextRecord()) {
				for (int index1 = 0; index1 < num0; index1++) {
					CellBounds reg0 = (CellBounds)page0.Ranges[index1];
					ArrayList arrayList0 = CellRangeZalnenor.DifferenceByCells(sheet.GetWorkbook().GetSettings().GetShiftOption(), area, offset, reg0, out flag0);
					if (!flag0) {
						continue;
					}
					// Several pieces, or none, replace the range by appending to the end. num0
					// shrinks with the removal, so the appended pieces are not revisited.
					if (arrayList0.Count != 1) {
						page0.Ranges.RemoveAt(index1--);
						num0--;
						page0.Ranges.AddRange(arrayList0);
					} else {
						page0.Ranges[index1] = arrayList0[0];
					}
				}
				continue;
			}
			// A section with text records is first reduced to one range, and that range is split
			// by SplitRangeByColumns when it yields several pieces.
			if (num0 > 1) {
				this.CompactSection(page0);
			}
			CellBounds reg1 = (CellBounds)page0.Ranges[0];
			ArrayList arrayList1 = CellRangeZalnenor.SplitRangeByColumns(area, reg1, out flag0);
			if (flag0 && arrayList1 != null && arrayList1.Count > 1) {
				this.SplitSection(page0, arrayList1);
			}
			reg1 = (CellBounds)page0.Ranges[0];
			// The old anchor is the remaining range's top-left. The new anchor becomes the
			// top-left of the moved cells' bounding box, or stays equal to the old one when
			// DifferenceByCells reports no change.
			int num1 = reg1.Left;
			int num2 = reg1.Top;
			int num3 = num1;
			int num4 = num2;
			arrayList1 = CellRangeZalnenor.DifferenceByCells(sheet.GetWorkbook().GetSettings().GetShiftOption(), area, offset, reg1, out flag0);
			if (flag0) {
				page0.Ranges = arrayList1;
				int[] ints0 = page0.GetBoundingBox();
				num3 = ints0[0];
				num4 = ints0[1];
			}
			for (int index2 = 0; index2 < page0.RecordCount(); index2++) {
				CellRecord11 reg2 = page0.GetRecord(index2);
				if (reg2.GetFirstFormula() != null) {
					byte[] chars0 = reg2.GetFirstFormula();
					BinaryCodecHelper.WritePhased(area, offset, ItemKind.Move, sheet, option, chars0, -1, chars0.Length, num1, num2, num3, num4);
					reg2.SetFirstFormula(chars0);
				}
				if (reg2.GetKind() != ValueKind.AnyValue && reg2.GetKind() != ValueKind.Custom) {
					continue;
				}
				if (reg2.GetSecondFormula() != null) {
					byte[] chars1 = reg2.GetSecondFormula();
					BinaryCodecHelper.WritePhased(area, offset, ItemKind.Move, sheet, option, chars1, -1, chars1.Length, num1, num2, num3, num4);
					reg2.SetSecondFormula(chars1);
				}
			}
		}
	}

	/// <summary>
	/// The old anchor column is the first range's Left, read after any CompactSection call.
	/// </summary>
	internal void DeleteRange(int index, int count) {
		RecordTable page0 = null;
		for (int index0 = 0; index0 < this.Count; index0++) {
			page0 = this[index0];
			if (page0.Ranges == null || page0.Ranges.Count == 0) {
				continue;
			}
			page0.RefreshRecords();
			if (page0.Ranges.Count > 1 && page0.HasTextRecord()) {
				this.CompactSection(page0);
			}
			CellBounds reg0 = (CellBounds)page0.Ranges[0];
			int num0 = reg0.Left;
			for (int index1 = page0.RangeCount() - 1; index1 >= 0; index1--) {
				CellBounds reg1 = (CellBounds)page0.Ranges[index1];
				bool flag0 = false;
				// A range ending just before index is stretched to cover the count columns from
				// index. For example, Right 4, index 5 and count 3 give Right 7.
				if (count > 0 && index == reg1.Right + 1) {
					reg1.Right = index + count - 1;
				} else {
					reg1 = CellRangeZalnenor.ExpandRangeRows(reg1, index, count, ref flag0);
				}
				// Ranges are walked from the end, so RemoveAt does not skip the next range.
				if (flag0) {
					page0.Ranges.RemoveAt(index1);
				} else {
					page0.Ranges[index1] = reg1;
				}
			}
			// A section left without ranges is removed, and the index is stepped back so the
			// following section is still visited.
			if (page0.RangeCount() == 0) {
				this.RemoveAt(index0--);
				continue;
			}
			int num1 = page0.GetBoundingBox()[0];
			foreach (CellRecord11 reg2 in page0.GetRecords()) {
				// A record without a first formula is skipped entirely, including any second
				// formula.
				byte[] chars0 = reg2.GetFirstFormula();
				if (chars0 == null) {
					continue;
				}
				BinaryCodecHelper.WriteSessionData(this.Sheet, true, index, count, num0, num1, -1, chars0.Length - 1, chars0);
				reg2.SetFirstFormula(chars0);
				if (reg2.GetSecondFormula() == null) {
					continue;
				}
				byte[] chars1 = reg2.GetSecondFormula();
				BinaryCodecHelper.WriteSessionData(this.Sheet, true, index, count, num0, num1, -1, chars1.Length - 1, chars1);
				reg2.SetSecondFormula(chars1);
			}
		}
	}

	/// <summary>
	/// Mirrors DeleteRange on Top and Bottom, using WriteSessionPlain to rewrite the formula bytes.
	/// </summary>
	internal void InsertRange(int index, int count) {
		RecordTable page0 = null;
		for (int index0 = 0; index0 < this.Count; index0++) {
			page0 = this[index0];
			if (page0.Ranges == null || page0.Ranges.Count == 0) {
				continue;
			}
			page0.RefreshRecords();
			if (page0.Ranges.Count > 1 && page0.HasTextRecord()) {
				this.CompactSection(page0);
			}
			CellBounds reg0 = (CellBounds)page0.Ranges[0];
			int num0 = reg0.Top;
			for (int index1 = page0.RangeCount() - 1; index1 >= 0; index1--) {
				CellBounds reg1 = (CellBounds)page0.Ranges[index1];
				bool flag0 = false;
				// A range ending just above index is stretched down through index + count - 1.
				if (count > 0 && index == reg1.Bottom + 1) {
					reg1.Bottom = index + count - 1;
				} else {
					reg1 = CellRangeZalnenor.ExpandRangeColumns(reg1, index, count, ref flag0);
				}
				if (flag0) {
					page0.Ranges.RemoveAt(index1);
				} else {
					page0.Ranges[index1] = reg1;
				}
			}
			if (page0.RangeCount() == 0) {
				this.RemoveAt(index0--);
				continue;
			}
			int num1 = page0.GetBoundingBox()[1];
			foreach (CellRecord11 reg2 in page0.GetRecords()) {
				byte[] chars0 = reg2.GetFirstFormula();
				// Unlike DeleteRange, the second formula is rewritten even when there is no first
				// formula.
				if (chars0 != null) {
					BinaryCodecHelper.WriteSessionPlain(this.Sheet, true, index, count, num0, num1, -1, chars0.Length - 1, chars0);
					reg2.SetFirstFormula(chars0);
				}
				if (reg2.GetSecondFormula() == null) {
					continue;
				}
				byte[] chars1 = reg2.GetSecondFormula();
				BinaryCodecHelper.WriteSessionPlain(this.Sheet, true, index, count, num0, num1, -1, chars1.Length - 1, chars1);
				reg2.SetSecondFormula(chars1);
			}
		}
	}

	/// <summary>
	/// Drops sections without ranges, null records and incomplete range-operator records, then
	/// drops sections left with no records. The result is always true.
	/// </summary>
	internal bool IsValid() {
		RecordTable page0 = null;
		CellRecord11 range0 = null;
		for (int index0 = 0; index0 < this.Count; index0++) {
			page0 = this[index0];
			if (page0.RangeCount() == 0) {
				this.RemoveAt(index0--);
				continue;
			}
			for (int index1 = 0; index1 < page0.RecordCount(); index1++) {
				range0 = page0.GetRecord(index1);
				if (range0 == null) {
					page0.RemoveRecordAt(index1--);
					continue;
				}
				switch (range0.GetOperator()) {
				// Between and NotBetween records need a first formula after PrepareFormulas. When
				// Status is 0 and the kind is AnyValue or Custom, they also need a second formula.
				case ScriptArea.Between:
				case ScriptArea.NotBetween:
					range0.PrepareFormulas();
					if (range0.GetFirstFormula() == null) {
						page0.RemoveRecordAt(index1--);
						break;
					}
					if ((int)range0.Status != 0) {
						break;
					}
					if (range0.Kind != ValueKind.AnyValue && range0.Kind != ValueKind.Custom) {
						break;
					}
					if (range0.GetSecondFormula() == null) {
						page0.RemoveRecordAt(index1--);
					}
					break;
				case ScriptArea.Equal:
				case ScriptArea.NotEqual:
				case ScriptArea.GreaterThan:
					break;
				// Operators not listed here have their formula rebuilt from the record's own
				// BuildFormula.
				default:
					range0.SetFormula(range0.BuildFormula());
					break;
				}
			}
			if (page0.RecordCount() == 0) {
				this.RemoveAt(index0--);
			}
		}
		return true;
	}

	internal void NormalizeAll() {
		// Runs ExtractRecords on each section in list order.
		if (this.Count > 0) {
			for (int index0 = 0; index0 < this.Count; index0++) {
				this[index0].ExtractRecords();
			}
		}
	}

	/// <summary>
	/// Returns true as soon as any section reports AnyRecordValid, and false for an empty list.
	/// </summary>
	internal bool HasModifiedSection() {
		bool flag0 = false;
		if (this.Count > 0) {
			for (int index0 = 0; index0 < this.Count; index0++) {
				if (!this[index0].AnyRecordValid()) {
					continue;
				}
				flag0 = true;
				break;
			}
		}
		return flag0;
	}

	/// <summary>
	/// Returns true as soon as any section reports AnyRecordRequiresCheck, and false for an empty
	/// list.
	/// </summary>
	internal bool HasFlaggedSection() {
		bool flag0 = false;
		if (this.Count > 0) {
			for (int index0 = 0; index0 < this.Count; index0++) {
				if (!this[index0].AnyRecordRequiresCheck()) {
					continue;
				}
				flag0 = true;
				break;
			}
		}
		return flag0;
	}

	/// <summary>
	/// Returns true as soon as any section reports AnyRecordNeedsRefresh, and false for an empty
	/// list.
	/// </summary>
	internal bool HasChangedSection() {
		bool flag0 = false;
		if (this.Count > 0) {
			for (int index0 = 0; index0 < this.Count; index0++) {
				if (!this[index0].AnyRecordNeedsRefresh()) {
					continue;
				}
				flag0 = true;
				break;
			}
		}
		return flag0;
	}
}
