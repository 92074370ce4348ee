/*
 * Walks a tree of ItemNode objects, whose children sit in qby, level by level against a CellList
 * A_1. CollectRangeKeys recurses depth-first and writes labels into rowNames at the shared cursor
 * asix. Depending on asil, asim and asie, it also appends trailing entries. EncodeRowRecords
 * recurses the same way but mutates one int array in place: slots 0, 2 and 3 carry state, and slot
 * 4 + level holds the child taken at that level. Each finished array goes to AddIndexRowWithItems
 * or WriteRowHeader, and WriteRangeHeader and WriteColumnSegments reuse it for extra rows.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
	/// <summary>
	/// A_2 is the depth of A_0. A child that recurses gets its label written but does not advance
	/// asix, so the deeper call extends that same slot: with apmf() of 2, a root child gets
	/// prefix+1 and its leaf turns it into prefix+1+prefix+2.
	/// </summary>
	private void CollectRangeKeys(ItemNode A_0, CellList A_1, int A_2)
	{
		int num = 0;
		ItemNode a_;
		string str;
		string str1;
		string str2;
		int num1;
		int count;
		Record2 a_1;
		// A null node, a null child list or an empty list writes nothing and leaves asix
		// unchanged.
		if (A_0 == null || A_0.qby == null || A_0.qby.Count == 0)
		{
			return;
		}
		while (num < A_0.qby.Count)
		{
			a_ = (ItemNode)A_0.qby[num];
			// A child at the last level of A_1, or one whose qbv.nwp() holds, ends a row, so the
			// cursor moves on.
			if (A_2 + 1 == A_1.apmf())
			{
				str = (string)this.rowNames[this.asix];
				if (str != null && str.StartsWith(RecordTableEnumerator.b("", 14)))
				{
					this.rowNames[this.asix] = string.Concat(str, RecordTableEnumerator.b("", 14), A_2 + 1);
				}
				else
				{
					this.rowNames[this.asix] = string.Concat(RecordTableEnumerator.b("", 14), A_2 + 1);
				}
				this.asix++;
			}
			else if (a_.qbv.nwp())
			{
				str1 = (string)this.rowNames[this.asix];
				if (str1 != null && str1.StartsWith(RecordTableEnumerator.b("", 14)))
				{
					this.rowNames[this.asix] = string.Concat(str1, RecordTableEnumerator.b("", 14), A_2 + 1);
				}
				else
				{
					this.rowNames[this.asix] = string.Concat(RecordTableEnumerator.b("", 14), A_2 + 1);
				}
				this.asix++;
			}
			else
			{
				str2 = (string)this.rowNames[this.asix];
				if (str2 != null && str2.StartsWith(RecordTableEnumerator.b("", 14)))
				{
					this.rowNames[this.asix] = string.Concat(str2, RecordTableEnumerator.b("", 14), A_2 + 1);
				}
				else
				{
					this.rowNames[this.asix] = string.Concat(RecordTableEnumerator.b("", 14), A_2 + 1);
				}
				this.CollectRangeKeys(a_, A_1, A_2 + 1);
			}
			num++;
		}
		// Only the root call adds trailing entries, and only when IsHidden3() holds: one outside
		// Column layout, or Fallback().apmf() entries in Column layout when Primary().apmf()
		// exceeds 1.
		if (A_2 == 0)
		{
			if (!this.asie.IsHidden3())
			{
				return;
			}
			if (this.asil != LayoutMode.Column)
			{
				this.rowNames[this.asix] = RecordTableEnumerator.b("", 14);
				this.asix++;
				return;
			}
			if (this.asie.Primary().apmf() <= 1)
			{
				return;
			}
			count = this.asie.Fallback().apmf();
			num1 = 0;
			while (num1 < count)
			{
				this.rowNames[this.asix] = RecordTableEnumerator.b("", 14);
				this.asix++;
				num1++;
			}
			return;
		}
		// Deeper calls judge by the parent level's Record2 and add nothing when qec() holds or, in
		// Column layout, when qdx() equals asim or asim - 1.
		if (A_2 + 1 > A_1.apmf())
		{
			return;
		}
		a_1 = A_1.apmg(A_2 - 1);
		if (a_1.qec())
		{
			return;
		}
		if (this.asil != LayoutMode.Column)
		{
			this.rowNames[this.asix] = string.Concat(RecordTableEnumerator.b("", 14), A_2);
			this.asix++;
			return;
		}
		if (a_1.qdx() - this.asim == -1)
		{
			return;
		}
		if (a_1.qdx() == this.asim)
		{
			return;
		}
		// A qdx() above asim gives one entry, and one below asim - 1 gives Fallback().apmf()
		// entries.
		if (a_1.qdx() >= this.asim)
		{
			this.rowNames[this.asix] = string.Concat(RecordTableEnumerator.b("", 14), A_2);
			this.asix++;
			return;
		}
		count = this.asie.Fallback().apmf();
		num1 = 0;
		while (num1 < count)
		{
			this.rowNames[this.asix] = string.Concat(RecordTableEnumerator.b("", 14), A_2);
			this.asix++;
			num1++;
		}
	}

	/// <summary>
	/// A_3 is the current level, and num4 saves slot 0 so it can be restored after the loop.
	/// </summary>
	private void EncodeRowRecords(ItemNode A_0, CellList A_1, int[] A_2, int A_3, bool A_4)
	{
		int num = 0;
		ItemNode a_;
		int num1;
		int num2;
		int num3;
		bool flag;
		Record2 a_1 = A_1.apmg(A_3);
		int num4 = A_2[0];
		bool flag1 = a_1.qdt();
		// RewriteChildren runs first only when qdt() is false, qet() holds and qev() lies strictly
		// between 0 and Fallback().apmf().
		if (!flag1 && a_1.qet() && a_1.qev() > 0 && a_1.qev() < this.asie.Fallback().apmf())
		{
			this.RewriteChildren(A_0, A_1, A_3);
		}
		while (num < A_0.qby.Count)
		{
			a_ = (ItemNode)A_0.qby[num];
			A_2[4 + A_3] = a_.qbw;
			if (flag1)
			{
				// With qdt(), each child's nwo() is shifted into slot 3 and masked out again after
				// that child.
				A_2[3] = A_2[3] | a_.qbv.nwo() << 1;
			}
			if (A_3 + 1 == A_1.apmf())
			{
				A_2[2] = A_3 + 1;
				this.AddIndexRowWithItems(A_2, a_.qbx);
				A_2[0] = A_3;
			}
			else if (a_.qbv.nwp())
			{
				A_2[2] = A_3 + 1;
				num2 = A_3 + 1;
				// Deeper level slots get 32767, overwriting values left by an earlier, deeper
				// sibling.
				while (num2 < A_1.apmf())
				{
					A_2[4 + num2] = 32767;
					num2++;
				}
				// Above asim in the asil layout, one row is written per Fallback() index, stored
				// in slot 4 + asim. With qfe() an extra row comes first; otherwise index 0 is
				// written directly and the loop starts at 1.
				if (this.asil == A_1.apmg() && A_3 < this.asim)
				{
					if (a_1.qfe())
					{
						this.AddIndexRowWithItems(A_2, a_.qbx);
						A_2[2] = this.asim + 1;
						A_2[0] = this.asim;
						int num5 = 0;
						while (num5 < this.asie.Fallback().apmf())
						{
							A_2[3] = A_2[3] | num5 << 1;
							A_2[4 + this.asim] = num5;
							this.AddIndexRowWithItems(A_2, a_.qbx);
							A_2[3] = A_2[3] & 65025;
							num5++;
						}
					}
					else
					{
						A_2[4 + this.asim] = 0;
						this.AddIndexRowWithItems(A_2, a_.qbx);
						A_2[2] = this.asim + 1;
						A_2[0] = this.asim;
						num1 = 1;
						while (num1 < this.asie.Fallback().apmf())
						{
							A_2[3] = A_2[3] | num1 << 1;
							A_2[4 + this.asim] = num1;
							this.AddIndexRowWithItems(A_2, a_.qbx);
							A_2[3] = A_2[3] & 65025;
							num1++;
						}
					}
					A_2[0] = A_3;
				}
				else
				{
					this.AddIndexRowWithItems(A_2, a_.qbx);
				}
				A_2[2] = A_3 + 1;
			}
			else if (flag1)
			{
				this.EncodeRowRecords(a_, A_1, A_2, A_3 + 1, A_4);
			}
			else
			{
				// flag marks that a Row-layout qfe() row already advanced slot 0, so the
				// first-child bump below is not applied twice.
				flag = false;
				if (A_1.apmg() == LayoutMode.Row)
				{
					if (A_3 > 0 && !A_1.apmg(A_3 - 1).qfe() && A_1.apmg(A_3).qfe())
					{
						A_2[0] = A_3;
						A_2[2] = A_3;
						this.AddIndexRowWithItems(A_2, a_.qbx);
					}
					else if (a_1.qfe())
					{
						A_2[0] = A_3;
						A_2[2] = A_3 + 1;
						num3 = A_3 + 1;
						while (num3 < A_1.apmf())
						{
							A_2[4 + num3] = 32767;
							num3++;
						}
						if (a_1.qfd())
						{
							this.AddIndexRowWithItems(A_2, a_.qbx);
						}
						else
						{
							this.AddIndexRowWithItems(A_2, (ArrayList)null);
						}
						A_2[0]++;
						flag = true;
					}
					else if (a_.qby.Count > 0 && num > 0)
					{
						A_2[0] = A_3;
					}
				}
				this.EncodeRowRecords(a_, A_1, A_2, A_3 + 1, A_4);
				if (num == 0 && !flag && a_1.qfe())
				{
					A_2[0]++;
				}
				// A child with children of its own gets a header after its subtree. In Column
				// layout, slots 0, 1, 2 and 4 are reset first.
				if (a_.qby.Count > 0)
				{
					if (A_1.apmg() == LayoutMode.Column)
					{
						if (!A_4 || (A_1.apmf() > 2 && !A_1.apmg(0).qec()))
						{
							A_2[0] = num4;
							A_2[1] = 1;
							A_2[2] = 1;
							A_2[4] = num;
							this.WriteRowHeader(A_2, A_3, A_1, a_1, a_.qbx);
						}
						if (A_4)
						{
							A_2[0] = num4;
						}
					}
					else if ((!a_1.qfe() && !a_1.qec()) || (a_1.qfe() && !a_1.qfd()))
					{
						A_2[0] = A_3;
						this.WriteRowHeader(A_2, A_3, A_1, a_1, a_.qbx);
					}
				}
			}
			if (flag1)
			{
				A_2[3] = A_2[3] & 65025;
			}
			num++;
		}
		// Restoring slot 0 lets the caller see the value it passed in.
		A_2[0] = num4;
		if (A_3 != 0)
		{
			return;
		}
		if (this.NeedsExpansion(A_1))
		{
			this.WriteRangeHeader(A_2, A_1);
		}
		// The trailing row is skipped when the axis matching the layout has one entry whose qda is
		// -2 or 65534.
		if (this.asie.Primary().apmf() == 1
			&& (this.asie.Primary().apmg(0).qda == -2 || this.asie.Primary().apmg(0).qda == 65534)
			&& A_1.apmg() == LayoutMode.Column)
		{
			return;
		}
		if (this.asie.Secondary().apmf() == 1
			&& (this.asie.Secondary().apmg(0).qda == -2 || this.asie.Secondary().apmg(0).qda == 65534)
			&& A_1.apmg() == LayoutMode.Row)
		{
			return;
		}
		// It is also skipped unless IsHidden3() holds in Column layout or IsFixed() holds in Row
		// layout.
		if (!(this.asie.IsHidden3() && A_1.apmg() == LayoutMode.Column)
			&& !(this.asie.IsFixed() && A_1.apmg() == LayoutMode.Row))
		{
			return;
		}
		if (this.asie.CurrentCell() != null && this.asie.CurrentCell().qct == LayoutMode.Row && A_1.apmd == LayoutMode.Row)
		{
			A_2[3] = A_2[3] | 1;
		}
		else if (this.asie.CurrentCell() != null && this.asie.CurrentCell().qct == LayoutMode.Column && A_1.apmd == LayoutMode.Column)
		{
			A_2[3] = A_2[3] | 1;
		}
		// The trailing row sets slot 4 to 0 and every deeper level slot to 32767.
		A_2[0] = 0;
		A_2[1] = 13;
		A_2[2] = 1;
		A_2[3] = A_2[3] | 2560;
		A_2[4] = 0;
		int num6 = 1;
		while (num6 < A_1.apmf())
		{
			A_2[4 + num6] = 32767;
			num6++;
		}
		if (this.asil == A_1.apmg() && A_3 < this.asim)
		{
			this.WriteColumnSegments(A_2, A_3);
			return;
		}
		this.AddIndexRowWithItems(A_2, this.PendingRecords);
	}

	/// <summary>
	/// Works on the last level of A_1: WriteRecordFlags runs once for each qdd() entry whose nwn()
	/// is false, with A_0[num] set to that entry's index. The 1024 bit is set only around these
	/// calls, and slot 1 ends at 0.
	/// </summary>
	private void WriteRangeHeader(int[] A_0, CellList A_1)
	{
		int num = A_1.apmf() - 1;
		Record2 a_ = A_1.apmg(num);
		A_0[0] = num + 1;
		A_0[2] = num;
		A_0[3] = A_0[3] | 1024;
		int num2 = 0;
		while (num2 < A_1.apmf() - 1)
		{
			A_0[4 + num2] = 32767;
			num2++;
		}
		int num1 = 0;
		while (num1 < a_.qdd().qcg())
		{
			CellEntry2 a_1 = a_.qdd().qcf(num1);
			if (!a_1.nwn())
			{
				A_0[num] = num1;
				this.WriteRecordFlags(A_0, num, A_1, a_);
			}
			num1++;
		}
		A_0[3] = A_0[3] & 64511;
		A_0[1] = 0;
	}

	/// <summary>
	/// Adds one row per Fallback() entry, shifting the entry's index into slot 3 and masking it
	/// back out after each row.
	/// </summary>
	private void WriteColumnSegments(int[] A_0, int A_1)
	{
		int num = 0;
		while (num < this.asie.Fallback().apmf())
		{
			this.asie.Fallback().apmg(num);
			A_0[3] = A_0[3] | num << 1;
			this.AddIndexRow(A_0);
			A_0[3] = A_0[3] & 65025;
			num++;
		}
	}
}
