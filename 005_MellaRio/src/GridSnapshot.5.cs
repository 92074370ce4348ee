/*
 * Exposes a grid's rectangle properties, flag and text accessors, and methods that move the grid
 * or change its cell type. The flag and text accessors forward to the Layout, ColumnFinder,
 * Formatter and Node objects. Bounds and VisibleBounds call BeginRecalc first whenever IsCompact
 * is false. ExpandedBounds combines those two, and MeasureBounds builds on LoadBounds.
 * ApplyCellType clears IsCompact, so the next Bounds read recalculates. MoveTo shifts every stored
 * coordinate by one shared delta, so the grid's extents stay the same.
 */
using System;

internal partial class GridSnapshot
{
	#region Properties

	internal int Count
	{
		get
		{
			// A null Columns yields 0 instead of throwing.
			if (this.Columns != null)
				return this.Columns.Count;
			return 0;
		}
	}

	public Bounds2 Bounds
	{
		get
		{
			if (!this.IsCompact)
				this.BeginRecalc();
			// adfg ends one before CellX; for example, CellX 10 gives adfg 9. ExpandedBounds adds
			// the 1 back.
			return new Bounds2() { adff = this.OriginX, adfg = this.CellX - 1, adfh = this.CellY, adfi = this.ColRight };
		}
	}

	public Bounds2 VisibleBounds
	{
		get
		{
			if (!this.IsCompact)
				this.BeginRecalc();
			Bounds2 bounds = default(Bounds2);
			// The left edge is ShiftA when HeaderRange has entries and CellX when it has none.
			if (this.HeaderRange.apnw() != 0)
				bounds.adff = this.ShiftA;
			else
				bounds.adff = this.CellX;
			bounds.adfh = this.ColLeft;
			// For example, with ColLeft 3, CellY 5 gives adfi 4, while CellY 2 keeps adfi 2.
			if (this.CellY <= this.ColLeft)
				bounds.adfi = this.CellY;
			else
				bounds.adfi = this.CellY - 1;
			bounds.adfg = this.EndX;
			return bounds;
		}
	}

	public Bounds2 ExpandedBounds
	{
		get
		{
			Bounds2 outer = this.Bounds;
			Bounds2 visible = this.VisibleBounds;
			// The result starts at Bounds.adfg + 1, which is CellX, and takes its right edge from
			// VisibleBounds (EndX). Its vertical edges come from Bounds.
			return new Bounds2() { adff = outer.adfg + 1, adfh = outer.adfh, adfg = visible.adfg, adfi = outer.adfi };
		}
	}

	public Bounds2 LoadBounds
	{
		get
		{
			Bounds2 bounds = default(Bounds2);
			// Reads four unsigned 16-bit values at byte offsets 4, 6, 8 and 12 of the first Masks
			// entry, skipping offset 10. Masks[0] must be a byte array of at least 14 bytes, or
			// BitConverter throws.
			if (this.HasRows)
			{
				byte[] data = (byte[])this.Masks[0];
				bounds.adff = BitConverter.ToUInt16(data, 4);
				bounds.adfg = BitConverter.ToUInt16(data, 6);
				bounds.adfh = BitConverter.ToUInt16(data, 8);
				bounds.adfi = BitConverter.ToUInt16(data, 12);
				return bounds;
			}
			// The SheetWriter's asls call runs before the stored fields below are read.
			if (this.Locked && this.Node.alcc != null)
			{
				SheetWriter writer = new SheetWriter(this);
				writer.asls();
			}
			bounds.adff = this.OriginX;
			bounds.adfh = this.ColLeft;
			bounds.adfg = this.EndX;
			bounds.adfi = this.ColRight;
			return bounds;
		}
	}

	public Bounds2 MeasureBounds
	{
		get
		{
			int margin;
			// Example: if lpe.apnw() is 3, margin is 4, and OriginX 10 gives a first column of 6.
			// Any negative result is clamped to 0.
			if (this.Layout.lpe.apnw() == 0)
				margin = 2;
			else
				margin = this.Layout.lpe.apnw() + 1;
			int first = this.OriginX - margin;
			if (first <= 0)
				first = 0;
			// Only adff is replaced; the other three edges come from LoadBounds.
			Bounds2 bounds = this.LoadBounds;
			bounds.adff = first;
			return bounds;
		}
	}

	public bool AutoFit
	{
		// The numbers passed to Layout.lpk identify each flag: 1 for AutoFit, 2 for IsWrapped and
		// 8 for IsHeader.
		get { return this.Layout.lpk(1); }
		set { this.Layout.lpk(value, 1); }
	}

	public bool IsVisible
	{
		get { return this.IsDirty2; }
		set
		{
			this.IsDirty2 = value;
			// Setting true also sets IsHidden and IsHidden2, while setting false leaves them
			// unchanged. The getter reads IsDirty2.
			if (value)
			{
				this.IsHidden = true;
				this.IsHidden2 = true;
			}
		}
	}

	public bool IsWrapped
	{
		get { return this.Layout.lpk(2); }
		set { this.Layout.lpk(value, 2); }
	}

	public bool IsBold
	{
		// The properties below each pass a distinct bit to ColumnFinder.alad: 1, 2, 4, 8, 16, 32,
		// 64 or 128. IsUnderlined instead uses alac(64), which is separate from IsBold's alad(64).
		get { return this.ColumnFinder.alad(64); }
		set { this.ColumnFinder.alad(value, 64); }
	}

	public string Format
	{
		get
		{
			// The getter maps null to "", but the setter stores null as given.
			if (this.ColumnFinder.akzs == null)
				return "";
			return this.ColumnFinder.akzs;
		}
		set { this.ColumnFinder.akzs = value; }
	}

	public bool IsItalic
	{
		get { return this.ColumnFinder.alad(32); }
		set { this.ColumnFinder.alad(value, 32); }
	}

	public string Pattern
	{
		get
		{
			if (this.ColumnFinder.akzr == null)
				return "";
			return this.ColumnFinder.akzr;
		}
		set { this.ColumnFinder.akzr = value; }
	}

	public bool IsHeader
	{
		get { return this.Layout.lpk(8); }
		set
		{
			this.Layout.lpk(value, 8);
			// Clearing the flag resets the cell type to None through ApplyCellType, which also
			// clears IsCompact.
			if (!value)
				this.ApplyCellType(ColumnKind.None);
		}
	}

	internal bool HasNoValue
	{
		get
		{
			// True only for Classic, None and Table1 through Table10.
			switch (this.Formatter.akzo())
			{
				case ColumnKind.Classic:
				case ColumnKind.None:
				case ColumnKind.Table1:
				case ColumnKind.Table2:
				case ColumnKind.Table3:
				case ColumnKind.Table4:
				case ColumnKind.Table5:
				case ColumnKind.Table6:
				case ColumnKind.Table7:
				case ColumnKind.Table8:
				case ColumnKind.Table9:
				case ColumnKind.Table10:
					return true;
				default:
					return false;
			}
		}
	}

	public ColumnKind CellType
	{
		get { return this.Formatter.akzo(); }
	}

	public bool IsBusy
	{
		get { return this.hasChanged; }
		set
		{
			this.hasChanged = value;
			// The new value is pushed to every HeaderRange entry through qgd.
			for (int i = 0; i < this.HeaderRange.apnw(); i++)
				this.HeaderRange.apnx(i).qgd(value);
		}
	}

	public bool IsShrinkToFit
	{
		get { return this.ColumnFinder.alad(16); }
		set { this.ColumnFinder.alad(value, 16); }
	}

	public bool IsStrikethrough
	{
		get { return this.ColumnFinder.alad(8); }
		set { this.ColumnFinder.alad(value, 8); }
	}

	public bool IsSelected2
	{
		get { return this.AllowDelete; }
		set { this.AllowDelete = value; }
	}

	public bool IsSubscript
	{
		get { return this.ColumnFinder.alad(2); }
		set { this.ColumnFinder.alad(value, 2); }
	}

	public bool IsSuperscript
	{
		get { return this.ColumnFinder.alad(4); }
		set { this.ColumnFinder.alad(value, 4); }
	}

	public bool IsPending
	{
		get { return this.isDirty; }
		set { this.isDirty = value; }
	}

	public bool IsDoubleUnderline
	{
		get { return this.ColumnFinder.alad(1); }
		set { this.ColumnFinder.alad(value, 1); }
	}

	public bool IsShadowed
	{
		get { return this.ColumnFinder.alad(128); }
		set { this.ColumnFinder.alad(value, 128); }
	}

	public string Text
	{
		get
		{
			if (this.Formatter.akzl != null)
				return this.Formatter.akzl;
			return "";
		}
		set { this.Formatter.akzl = value; }
	}

	public bool IsUnderlined
	{
		get { return this.ColumnFinder.alac(64); }
		set { this.ColumnFinder.alac(value, 64); }
	}

	public bool IsEnabled
	{
		get { return this.AllowFilter; }
		set { this.AllowFilter = value; }
	}

	public ProtectionMode ProtectionMode
	{
		get
		{
			// A null Node reads as Automatic. alcq above 32500 reads as Maximum and 0 reads as
			// None; any other value, including negatives, reads as Automatic.
			if (this.Node == null)
				return ProtectionMode.Automatic;
			if (this.Node.alcq > 32500)
				return ProtectionMode.Maximum;
			if (this.Node.alcq == 0)
				return ProtectionMode.None;
			return ProtectionMode.Automatic;
		}
		set
		{
			if (this.Node == null)
				return;
			// The setter writes 1048576, 0 or -1, and each of these reads back as the mode that
			// was set. It does nothing when Node is null.
			switch (value)
			{
				case ProtectionMode.Maximum:
					this.Node.alcq = 1048576;
					break;
				case ProtectionMode.None:
					this.Node.alcq = 0;
					break;
				default:
					this.Node.alcq = -1;
					break;
			}
		}
	}

	public bool IsPrinted2
	{
		get { return this.Hidden; }
		set { this.Hidden = value; }
	}

	public bool IsHidden4
	{
		get { return this.AllowResize; }
	}

	public bool IsHidden3
	{
		set { this.AllowResize = value; }
	}

	public bool IsExpanded
	{
		get { return this.AllowMove; }
		set { this.AllowMove = value; }
	}

	public bool IsEditable
	{
		// IsEditable is the inverse of Bold.
		get { return !this.Bold; }
		set { this.Bold = !value; }
	}

	public bool IsMerged
	{
		get { return this.IsZoomed; }
		set { this.IsZoomed = value; }
	}

	public bool IsMarked
	{
		get { return this.IsSelected; }
		set { this.IsSelected = value; }
	}

	public bool IsFiltered
	{
		get { return this.Filtered; }
		set { this.Filtered = value; }
	}

	public bool IsGrouped2
	{
		get { return this.Grouped; }
		set { this.Grouped = value; }
	}

	public string Title3
	{
		get { return this.Caption2; }
		set { this.Caption2 = value; }
	}

	public string Comment2
	{
		get { return this.Comment; }
		set { this.Comment = value; }
	}

	public string Note
	{
		get { return this.Layout.lpf; }
	}

	public string Note2
	{
		set { this.Layout.lpf = value; }
	}

	public string Label
	{
		get { return this.alias; }
		set { this.alias = value; }
	}

	public int NextSlot
	{
		get
		{
			// CachedIndex 127 stands for slot 0. Slot = 0 stores 127, and any other value is
			// stored minus 1. For example, Slot = 5 stores 4 and NextSlot returns 5.
			if (this.CachedIndex == 127)
				return 0;
			return this.CachedIndex + 1;
		}
	}

	public int Slot
	{
		set
		{
			if (value == 0)
				this.CachedIndex = 127;
			else
				this.CachedIndex = value - 1;
		}
	}

	public string Caption3
	{
		get { return this.pendingText; }
	}

	#endregion

	#region Methods

	public void MoveTo(int column, int row)
	{
		// Both helper calls run before any field changes.
		RangeHelper.babn(column);
		RangeHelper.babo(row);
		// Example: moving from OriginX 5 to column 8 gives deltaX 3, so CellX 12 becomes 15. The
		// row is truncated to short.
		int deltaX = column - this.OriginX;
		short deltaY = (short)(row - this.ColLeft);
		this.OriginX = column;
		this.ColLeft = (short)row;
		this.CellX += deltaX;
		this.ShiftA += deltaX;
		this.CellY += deltaY;
		this.ColRight += deltaY;
		this.EndX += deltaX;
	}

	public void MoveToAddress(string address)
	{
		int column = 0;
		int row = 0;
		// The parsed column and row are passed straight to MoveTo.
		DateConverter.auab(address, out column, out row);
		this.MoveTo(column, row);
	}

	internal void SetValue(ColumnKind kind)
	{
		// Unlike ApplyCellType, this sets only the kind and leaves IsCompact and the borders
		// untouched.
		this.Formatter.akzm(kind);
	}

	public void ApplyCellType(ColumnKind kind)
	{
		this.IsCompact = false;
		this.Formatter.akzm(kind);
		// The loop sets each MainRange entry's border vji to 160, 32 or 0, depending on the kind's
		// group. It marks headers only when there is more than one, and this marking repeats on
		// every iteration. An empty MainRange marks nothing. Table6, Table8 to Table10 and the
		// default kinds change nothing.
		for (int i = 0; i < this.MainRange.apnw(); i++)
		{
			BorderInfo border = this.MainRange.apnx(i).qea;
			switch (kind)
			{
				case ColumnKind.Report1:
				case ColumnKind.Report3:
				case ColumnKind.Report9:
					border.vji = 160;
					if (this.HeaderRange.apnw() > 1)
						this.HeaderRange.apnx(0).qgd(true);
					break;
				case ColumnKind.Report2:
				case ColumnKind.Report8:
					border.vji = 32;
					if (this.HeaderRange.apnw() > 1)
						this.HeaderRange.apnx(0).qgd(true);
					break;
				case ColumnKind.Report4:
				case ColumnKind.Report5:
				case ColumnKind.Report7:
					border.vji = 32;
					if (this.HeaderRange.apnw() > 1)
					{
						// Marks every header except the last.
						for (int j = 0; j < this.HeaderRange.apnw() - 1; j++)
							this.HeaderRange.apnx(j).qgd(true);
					}
					break;
				case ColumnKind.Report6:
				case ColumnKind.Report10:
					border.vji = 160;
					if (this.HeaderRange.apnw() > 1)
					{
						for (int j = 0; j < this.HeaderRange.apnw() - 1; j++)
							this.HeaderRange.apnx(j).qgd(true);
					}
					break;
				case ColumnKind.Table1:
				case ColumnKind.Table2:
				case ColumnKind.Table3:
				case ColumnKind.Table4:
				case ColumnKind.Table5:
				case ColumnKind.Table7:
					border.vji = 0;
					if (this.HeaderRange.apnw() > 1)
						this.HeaderRange.apnx(0).qgd(true);
					break;
				default:
					break;
			}
		}
	}

	#endregion
}
