/*
 * Per-table layout values live here: a packed option byte, a default width and two alignment
 * bytes. Alongside them are routines that copy data between BlockTable instances. Each range copy
 * handles the cursors in blocks first, then the rows in nodes, then changeNotifier, changeListener
 * and the bucket collections. Every item is shifted from source start A_1 to destination start A_2
 * across A_3 positions. CopyCellRecords remaps each item's index through Settings().stj and caches
 * the results in a Hashtable, so each distinct index is resolved once. CloneFrom rebuilds this
 * table's row list before copying everything else from another table.
 */
using System;
using System.Collections;

internal partial class BlockTable : IEnumerable
{
	// Methods
	public int FindEntryIndex(int A_0)
	{
		// Rows are walked from last to first, and the ajbd of the first row whose cell A_0 exists
		// and is not Excluded is returned. When no row matches, or there are no rows, the result
		// is 0.
		for (int index = Rows().Count - 1; index >= 0; index--)
		{
			Row2 row = Rows().vix(index);
			Cell2 cell = row.ajbw(A_0);
			if (cell == null)
			{
				continue;
			}
			if (cell.tsf() == AxisKind2.Excluded)
			{
				continue;
			}
			return row.ajbd;
		}
		return 0;
	}

	public int RowCount()
	{
		return nodes.vjg();
	}

	public int Count()
	{
		return GetSpanCount(-1);
	}

	internal int GetSpanCount(int A_0)
	{
		return nodes.viw(A_0);
	}

	public int ColumnCount()
	{
		return nodes.vjb();
	}

	public int DefaultWidth()
	{
		return currentOffset;
	}

	internal void SetDefaultWidth(short A_0)
	{
		currentOffset = A_0;
	}

	internal int ResolveWidth(short A_0)
	{
		// A negative currentOffset means no width is set, so the caller's value wins. For example,
		// with currentOffset -1 and A_0 8 the result is 8, while with currentOffset 10 it is 10.
		if (currentOffset >= 0)
		{
			return currentOffset;
		}
		return A_0;
	}

	internal byte Options()
	{
		return flags;
	}

	internal void SetOptions(byte A_0)
	{
		flags = A_0;
	}

	public bool IsVisible()
	{
		// Bit 0 of flags marks the table as hidden, so a clear bit means visible.
		return (flags & 1) == 0;
	}

	public void SetVisible(bool A_0)
	{
		if (A_0)
		{
			// Masking with 254 clears only bit 0, which keeps the editable bit 1 and all the
			// higher bits.
			this.flags = (byte)(this.flags & 254);
			return;
		}
		this.flags |= 1;
	}

	internal bool IsEditable()
	{
		// Bit 1 of flags holds the editable state, independent of the visibility bit.
		if ((this.flags & 2) != 0)
		{
			return true;
		}
		return false;
	}

	internal void SetEditable(bool A_0)
	{
		if (A_0)
		{
			this.flags |= 2;
			return;
		}
		// Masking with 253 clears only bit 1 and keeps the other bits.
		this.flags = (byte)(this.flags & 253);
	}

	public BlockIndex Cells()
	{
		return this.blocks;
	}

	internal byte HorizontalAlignment()
	{
		return this.horizontalAlignment;
	}

	internal void SetHorizontalAlignment(byte A_0)
	{
		this.horizontalAlignment = A_0;
	}

	internal byte VerticalAlignment()
	{
		return this.pending;
	}

	internal void SetVerticalAlignment(byte A_0)
	{
		this.pending = A_0;
	}

	public void ApplyStyleAt(int A_0, CellComment A_1, CopyContext A_2)
	{
		this.Cells().apyb(A_0).xbq(A_1, A_2);
	}

	public void ApplyRowStyle(int A_0, CellComment A_1, CopyContext A_2)
	{
		RangeHelper.babn(A_0);
		this.Rows().viw(A_0, false, true).ajbm(A_1, A_2);
	}

	public void CopyCellRecords(CellComment A_0, CopyContext A_1)
	{
		Cursor cursor = null;
		// When a cursor already exists, apyb is called for each index from 0 to its xbo(). The
		// results are not kept.
		if (this.blocks.apxs != null)
		{
			cursor = this.blocks.apxs;
			int last = this.blocks.apxs.xbo();
			if (this.blocks.Count != 0)
			{
				for (int i = 0; i <= last; i++)
				{
					this.blocks.apyb(i);
				}
			}
		}
		else
		{
			// Otherwise a new Cursor at 0 is created and stored in blocks.apxs, so later calls
			// take the branch above.
			cursor = (this.blocks.apxs = new Cursor(0, this.bucket, this.blocks.apxw()));
		}
		// In this mode every cursor, row and cell gets the same single index from stj(A_0) instead
		// of a per-item remap.
		if (A_1.afdz())
		{
			int style = this.Settings().stj(A_0);
			cursor.xbq(style);
			for (int i = 0; i < this.blocks.Count; i++)
			{
				this.blocks.apxy(i).xbq(style);
			}
			for (int j = 0; j < this.nodes.Count; j++)
			{
				Row2 row = this.nodes.vix(j);
				row.ajbn(style);
				ArrayList rowCells = row.ajbk();
				for (int k = 0; k < rowCells.Count; k++)
				{
					Cell2 cell = (Cell2)rowCells[k];
					cell.tro(style);
					if (cell.tty())
					{
						cell.trp(cell.tsj());
					}
				}
			}
			return;
		}
		Hashtable hashtable = new Hashtable();
		CellComment oldSource = cursor.xbp();
		RangeHelper.babo(A_0, oldSource, A_1);
		int num = cursor.xbv();
		cursor.xbq(this.Settings().stj(oldSource));
		// num is read before xbq changes the cursor, so the table maps each old index to its new
		// one.
		hashtable.Add(num, cursor.xbv());
		for (int i = 0; i < this.blocks.Count; i++)
		{
			Cursor item = this.blocks.apxy(i);
			// An item whose old index was already seen reuses the cached value. For example, a
			// second cursor with index 20 simply gets hashtable[20], so babo and stj run only once
			// for it.
			if (hashtable[item.xbv()] != null)
			{
				item.xbq((int)hashtable[item.xbv()]);
				continue;
			}
			CellComment itemSource = item.xbp();
			RangeHelper.babo(A_0, itemSource, A_1);
			num = item.xbv();
			item.xbq(this.Settings().stj(itemSource));
			hashtable.Add(num, item.xbv());
		}
		for (int j = 0; j < this.nodes.Count; j++)
		{
			Row2 row = this.nodes.vix(j);
			if (row.ajci())
			{
				if (hashtable[row.ajby()] == null)
				{
					CellComment rowSource = row.ajch();
					RangeHelper.babo(A_0, rowSource, A_1);
					num = row.ajby();
					row.ajbn(this.Settings().stj(rowSource));
					hashtable.Add(num, row.ajby());
				}
				else
				{
					row.ajbn((int)hashtable[row.ajby()]);
				}
			}
			else if (hashtable[15] == null)
			{
				CellComment defaultSource = row.ajch();
				RangeHelper.babo(A_0, defaultSource, A_1);
				num = 15;
				row.ajbn(this.Settings().stj(defaultSource));
				hashtable.Add(num, row.ajby());
			}
			else
			{
				row.ajbn((int)hashtable[row.ajby()]);
			}
			for (int k = 0; k < row.ajbj(); k++)
			{
				Cell2 spec = row.ajbq(k);
				if (spec.tty())
				{
					// Cells with tty() have their ttq() object copied through anjv before their
					// own index is remapped.
					spec.ttq().anjv(spec, A_0, A_1);
				}
				if (hashtable[spec.tsz()] == null)
				{
					CellComment cellSource = spec.tsu();
					RangeHelper.babo(A_0, cellSource, A_1);
					num = spec.tsz();
					spec.tro(this.Settings().stj(cellSource));
					hashtable.Add(num, spec.tsz());
				}
				else
				{
					spec.tro((int)hashtable[spec.tsz()]);
				}
			}
		}
	}

	public void CopyBlockFrom(BlockTable A_0, int A_1, int A_2)
	{
		this.CopyRangeFrom(A_0, A_1, A_2, 1);
	}

	public void CopyRangeFrom(BlockTable A_0, int A_1, int A_2, int A_3)
	{
		// Each copy routine calls this first, before any index check.
		Settings().stw().aepa();
		RangeHelper.babo(A_1);
		RangeHelper.babo(A_2);
		// Copying a table onto itself at the same start does nothing.
		if (A_0 == this && A_1 == A_2)
		{
			return;
		}
		for (int i = 0; i < A_0.blocks.Count; i++)
		{
			Cursor oldSource = A_0.blocks.apxy(i);
			// The break below stops at the first cursor past the range, so this loop depends on
			// blocks being in ascending xbo order.
			if (oldSource.xbo() < A_1)
			{
				continue;
			}
			if (oldSource.xbo() >= A_1 + A_3)
			{
				break;
			}
			// The destination index keeps the source offset. With A_1 5, A_2 20 and a cursor at 7,
			// the target is 22.
			Cursor destination = this.blocks.apyb(A_2 + oldSource.xbo() - A_1);
			destination.xbs(oldSource);
		}
		nodes.viw(A_0.nodes, A_1, A_2, A_3);
		changeNotifier.lqi(A_0.changeNotifier, A_1, A_2, A_3);
		changeListener.asoh(A_0.changeListener, A_1, A_2, A_3);
		if (A_0.bucket.lkb().Count != 0)
		{
			bucket.lkb().azvj(A_0.bucket.lkb(), A_1, A_2, A_3, null);
		}
		if (A_0.bucket.ljw().Count != 0)
		{
			bucket.ljw().vew(A_0.bucket.ljw(), A_1, A_2, A_3);
		}
	}

	public void CopyRange(BlockTable A_0, int A_1, int A_2)
	{
		this.MoveRangeFrom(A_0, A_1, A_2, 1);
	}

	public void MoveRangeFrom(BlockTable A_0, int A_1, int A_2, int A_3)
	{
		int messageKey = 2;
		afsbStart();
		// Both starts must lie in 0..1048575, which is 2^20 − 1.
		if (A_1 < 0 || A_1 > 1048575 || A_2 < 0 || A_2 > 1048575)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
		}
		if (A_0 == this && A_1 == A_2)
		{
			return;
		}
		this.nodes.vja(A_0.Rows(), A_1, A_2, A_3);
		this.changeNotifier.lqk(A_0.changeNotifier, A_1, A_2, A_3);
		int count = A_0.changeListener.Count;
		for (int i = 0; i < count; i++)
		{
			BoundedRange spec = A_0.changeListener.asof(i);
			Bounds2 bounds = spec.avup();
			// Only ranges lying wholly inside [A_1, A_1 + A_3) are copied.
			if (bounds.adff < A_1 || bounds.adfg >= A_1 + A_3)
			{
				continue;
			}
			Bounds2 destination = default(Bounds2);
			// A range keeps its height and its adfh and adfi values. With A_1 10, A_2 50 and
			// bounds 12..14, the offset and height are both 2, so the copy spans 52..54.
			int offset = bounds.adff - A_1;
			int height = bounds.adfg - bounds.adff;
			destination.adff = A_2 + offset;
			destination.adfg = destination.adff + height;
			destination.adfh = bounds.adfh;
			destination.adfi = bounds.adfi;
			BoundedRange copy = new BoundedRange(this.changeListener, destination);
			copy.avum(spec);
			this.changeListener.asoh(copy);
		}
		if (A_0.bucket.lkt().Count != 0)
		{
			this.bucket.lkt().aodb(A_0.bucket.lkt(), A_1, A_2, A_3);
		}
		if (A_0.bucket.lkb().Count != 0)
		{
			this.bucket.lkb().azvh(A_0.bucket.lkb(), A_1, A_2, A_3, null);
		}
		// ljx() can be null, so it is checked before its entries are merged into this table's
		// ljw().
		if (A_0.bucket.ljx() != null && A_0.bucket.ljx().Count != 0)
		{
			this.bucket.ljw().ver(A_0.bucket.ljx(), A_1, A_2, A_3);
		}
	}

	private void afsbStart()
	{
		Settings().stw().aepa();
	}

	internal void CloneFrom(BlockTable A_0, ChangeInfo A_1)
	{
		Settings().stw().aepa();
		this.horizontalAlignment = A_0.horizontalAlignment;
		this.pending = A_0.pending;
		this.DefaultRowHeight = A_0.DefaultRowHeight;
		this.flags = A_0.flags;
		// The new row list is sized to the source's row count, but never below 32.
		int capacity = (A_0.Rows().Count > 32) ? A_0.Rows().Count : 32;
		this.nodes = new RowList2(this, this.DefaultRowHeight, capacity);
		if (A_1 != null)
		{
			// abft is set to true when abfp is set, when both tables share one Settings object, or
			// when svt().wwm matches. A_1 then carries this flag into the row, block and merge
			// copies.
			bool cellRecordsSeparated = false;
			if (A_1.abfp)
			{
				cellRecordsSeparated = true;
			}
			else if (this.Settings() == A_0.Settings())
			{
				cellRecordsSeparated = true;
			}
			else if (this.Settings().svt().wwm(A_0.Settings().svt()))
			{
				cellRecordsSeparated = true;
			}
			A_1.abft = cellRecordsSeparated;
		}
		this.nodes.viw(A_0.nodes, A_1);
		this.blocks.apxv(A_0.blocks, A_1);
		if (A_0.changeListener.Count > 0)
		{
			this.changeListener.asoh(A_0.changeListener);
		}
		if (A_0.formulaList.Count > 0)
		{
			this.formulaList.qhg(A_0.formulaList);
		}
		this.dirty = A_0.dirty;
		this.isProtected = A_0.isProtected;
		if (A_0.changeNotifier.Count > 0)
		{
			this.changeNotifier.lqi(A_0.changeNotifier);
		}
		this.mergeList.vmr(A_0.mergeList, A_1);
		if (A_0.observers.Count > 0)
		{
			for (int num = 0; num < A_0.observers.Count; num++)
			{
				Observer observer = A_0.observers.apic(num);
				// Each observer copy is built from the source observer's values with this table as
				// the final argument, and then lop is applied with the original.
				Observer copy = new Observer(observer.lov(), observer.low(), observer.lor(), observer.los(), this);
				copy.lop(observer);
			}
		}
		if (A_0.shapeList.Count > 0)
		{
			this.shapeList.aldh(A_0.shapeList);
		}
	}

	public int GetRowSize(int A_0)
	{
		// If no row exists at A_0, the size is 0.
		Row2 spr = this.nodes.viw(A_0, true, false);
		if (spr == null)
		{
			return 0;
		}
		return spr.ajbq();
	}

	public int GetSpanSize(int A_0)
	{
		int num = this.blocks.apyd(A_0);
		// When apyd returns -1 no cursor was found, so the size is 0.
		if (num == -1)
		{
			return 0;
		}
		Cursor sum = this.blocks.apxy(num);
		return sum.xbt();
	}

	public int GetHorizontalAlignment()
	{
		return (int)this.horizontalAlignment;
	}

	public int GetVerticalAlignment()
	{
		return (int)this.pending;
	}
}
