/*
 * Holds a list of Cell5 runs kept in ascending ColumnIndex order, together with a packed flags
 * word and a width, for the range numbered by id. Lookups binary-search that order, and inserts
 * put each new run at its sorted place. The removal methods, and the insert paths that count
 * (updateCount, EnsureRun), move the shared counter story.wbo by the same amount. The flags word
 * holds a kind, several state bits and a depth index in its upper 16 bits. That depth selects a
 * CellStyle4 from the document's lmu().tdl() list, and the style methods resolve, merge and remap
 * it across documents. Width is stored in twentieths of a point.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class CellRange7
{
	private const int DefaultFlags = 983296;
	/// <summary>
	/// Runs in ascending ColumnIndex order; the binary searches and the contiguous removal in
	/// DeleteRange depend on it, and AddRun and AppendRun append at the end without comparing
	/// columns.
	/// </summary>
	private System.Collections.ArrayList runs;
	internal int id;
	/// <summary>
	/// Width in twentieths of a point, so 240 reads as 12 points through PointSize.
	/// </summary>
	private short width;
	private bool locked;
	private bool marked;
	internal CellBlock2 story;
	[SpecialName]
	internal int RunCount()
	{
		return runs.Count;
	}
	[SpecialName]
	internal ArrayList Runs()
	{
		return runs;
	}
	[SpecialName]
	internal bool HasRuns()
	{
		return runs.Count > 0;
	}
	/// <summary>
	/// Because runs are sorted, every run with a column in firstColumn..lastColumn is contiguous,
	/// so the scan keeps the first and last matching index and one RemoveRange drops them; e.g.
	/// columns [1,3,5,8] with range 2..6 give first 1, last 2, removing two runs and lowering
	/// story.wbo by 2. Nothing changes when no column matches.
	/// </summary>
	internal void DeleteRange(int firstColumn, int lastColumn)
	{
		int first = -1;
		int last = -1;
		for (int i = 0; i < RunCount(); i++)
		{
			Cell5 cell = GetRun(i);
			if (cell.ColumnIndex() < firstColumn)
			{
				continue;
			}
			if (cell.ColumnIndex() > lastColumn)
			{
				continue;
			}
			if (first == -1)
			{
				first = i;
			}
			last = i;
		}
		if (first == -1)
		{
			return;
		}
		this.Document().lmv().afnd();
		this.runs.RemoveRange(first, last - first + 1);
		this.story.wbo -= last - first + 1;
	}
	internal void RemoveRange(int index, int count)
	{
		this.Document().lmv().afnd();
		this.runs.RemoveRange(index, count);
		this.story.wbo -= count;
	}
	/// <summary>
	/// Unlike the bulk removals this skips afnd, and empties the run first only when the document's
	/// lmv().afmg is set.
	/// </summary>
	internal void RemoveRunAt(int index)
	{
		if (this.Document().lmv().afmg)
		{
			((Cell5)this.runs[index]).ClearAll();
		}
		this.runs.RemoveAt(index);
		this.story.wbo--;
	}
	internal void Clear()
	{
		this.Document().lmv().afnd();
		// The count must be taken before Clear empties the list, or story.wbo would drop by
		// nothing.
		this.story.wbo -= this.runs.Count;
		this.runs.Clear();
	}
	/// <summary>
	/// Returns the list index of an exact column match or -1, never an insertion point.
	/// </summary>
	internal int FindRunIndex(int column)
	{
		if (this.runs.Count == 0)
		{
			return -1;
		}
		int high = this.runs.Count - 1;
		_ = (Cell5)this.runs[high];
		int low = 0;
		while (low <= high)
		{
			int mid = (low + high) / 2;
			int diff = column - ((Cell5)this.runs[mid]).ColumnIndex();
			if (diff == 0)
			{
				return mid;
			}
			if (diff < 0)
			{
				high = mid - 1;
			}
			else
			{
				low = mid + 1;
			}
		}
		return -1;
	}
	public Cell5 GetRun(int index)
	{
		return (Cell5)this.runs[index];
	}
	internal Cell5 AddRun(int column)
	{
		Cell5 cell = new Cell5(this.id, (short)column, this.story.wbn);
		this.runs.Add(cell);
		return cell;
	}
	internal void AppendRun(Cell5 cell)
	{
		this.runs.Add(cell);
	}
	/// <summary>
	/// True for an empty list or when every run is blank; false at the first run that is not blank.
	/// </summary>
	[SpecialName]
	public bool HasMarkedRuns()
	{
		if (this.runs.Count == 0)
		{
			return true;
		}
		for (int i = 0; i < this.runs.Count; i++)
		{
			Cell5 cell = (Cell5)this.runs[i];
			if (cell.IsBlank())
			{
				continue;
			}
			return false;
		}
		return true;
	}
	/// <summary>
	/// Calls story.wbu, then finds the run for column or creates it in sorted position, counting a
	/// new run in story.wbo.
	/// </summary>
	[SpecialName]
	public Cell5 RunAt(int column)
	{
		this.story.wbu();
		return this.FindOrInsertRun(column, false, true);
	}
	public IEnumerator GetEnumerator()
	{
		return new LineEnumerator(this);
	}
	/// <summary>
	/// An empty list or a column past the last run takes the append path; otherwise on a miss low
	/// ends at the insertion point. Example: columns [2,5,9] and column 6: mid 1 (5) moves low to
	/// 2, mid 2 (9) moves high to 1, so the run is inserted at 2. findOnly returns null instead of
	/// creating; updateCount decides whether story.wbo grows.
	/// </summary>
	internal Cell5 FindOrInsertRun(int column, bool findOnly, bool updateCount)
	{
		int mid = -1;
		int low = 0;
		int high = this.runs.Count - 1;
		Cell5 cell = null;
		if (this.runs.Count == 0)
		{
			if (findOnly)
			{
				return null;
			}
			cell = new Cell5(this.id, (short)column, this.story.wbn);
			this.runs.Add(cell);
			if (updateCount)
			{
				this.story.wbo++;
			}
		}
		else if (column > ((Cell5)this.runs[high]).ColumnIndex())
		{
			if (findOnly)
			{
				return null;
			}
			cell = new Cell5(this.id, (short)column, this.story.wbn);
			this.runs.Add(cell);
			if (updateCount)
			{
				this.story.wbo++;
			}
		}
		else
		{
			while (low <= high)
			{
				mid = (low + high) / 2;
				Cell5 current = (Cell5)this.runs[mid];
				if (column == current.ColumnIndex())
				{
					return current;
				}
				if (column >= current.ColumnIndex())
				{
					low = mid + 1;
				}
				else
				{
					high = mid - 1;
				}
			}
			if (findOnly)
			{
				return null;
			}
			cell = new Cell5(this.id, (short)column, this.story.wbn);
			this.runs.Insert(low, cell);
			if (updateCount)
			{
				this.story.wbo++;
			}
		}
		return cell;
	}
	/// <summary>
	/// Searches indices low..high and returns the index on a hit, else minus the insertion point
	/// minus one. The checks of indices against column rely on columns being distinct, non-negative
	/// and ascending, so the run for column c can sit at no index above c: a start past column is a
	/// miss and high is clamped to column.
	/// </summary>
	internal int BinarySearchRun(int column, int low, int high)
	{
		if (low > column)
		{
			return -low - 1;
		}
		if (this.runs.Count == 0)
		{
			return -low - 1;
		}
		int value = ((Cell5)this.runs[low]).ColumnIndex();
		if (value == column)
		{
			return low;
		}
		if (value > column)
		{
			return -low - 1;
		}
		if (high > column)
		{
			high = column;
		}
		// runs[low] is already below column, so -high-2 encodes insertion just after high.
		if (low == high)
		{
			return -high - 2;
		}
		value = ((Cell5)this.runs[high]).ColumnIndex();
		if (value == column)
		{
			return high;
		}
		if (value < column)
		{
			return -high - 2;
		}
		// Both ends have been compared, so only the interior is searched.
		low++;
		high--;
		if (high < low)
		{
			return -low - 1;
		}
		int mid = -1;
		while (low <= high)
		{
			mid = (low + high) / 2;
			value = ((Cell5)this.runs[mid]).ColumnIndex();
			if (value == column)
			{
				return mid;
			}
			if (value <= column)
			{
				low = mid + 1;
			}
			else
			{
				high = mid - 1;
			}
		}
		// Turns the last probe into the insertion point; e.g. columns [1,4,7] searching 5 ends
		// with mid 1 and low 2, so mid becomes 2 and -3 is returned.
		if (mid < low)
		{
			mid++;
		}
		return -mid - 1;
	}
	/// <summary>
	/// Same as RunAt without the story.wbu call.
	/// </summary>
	internal Cell5 FindRun(int column)
	{
		return this.FindOrInsertRun(column, false, true);
	}
	/// <summary>
	/// Like FindOrInsertRun, but every new run is counted in block.wbo, optionally linked through
	/// block.wbs, and with track set block.wbp grows when limit is below block.wbq.
	/// </summary>
	internal Cell5 EnsureRun(CellBlock2 block, int column, bool findOnly, bool link, bool track, int limit)
	{
		if (this.runs.Count == 0)
		{
			if (findOnly)
			{
				return null;
			}
			Cell5 added = new Cell5(this.id, (short)column, block.wbn);
			this.runs.Add(added);
			block.wbo++;
			if (link)
			{
				block.wbs(added, this);
			}
			if (track && limit < block.wbq)
			{
				block.wbp++;
			}
			return added;
		}
		int high = this.runs.Count - 1;
		Cell5 cell = (Cell5)this.runs[high];
		if (column == cell.ColumnIndex())
		{
			return cell;
		}
		if (column > cell.ColumnIndex())
		{
			if (findOnly)
			{
				return null;
			}
			Cell5 appended = new Cell5(this.id, (short)column, this.story.wbn);
			this.runs.Add(appended);
			block.wbo++;
			if (link)
			{
				block.wbs(appended, this);
			}
			if (track && limit < block.wbq)
			{
				block.wbp++;
			}
			return appended;
		}
		int low = 0;
		int mid = -1;
		while (low <= high)
		{
			mid = (low + high) / 2;
			cell = (Cell5)this.runs[mid];
			if (cell.ColumnIndex() == column)
			{
				return cell;
			}
			if (cell.ColumnIndex() <= column)
			{
				low = mid + 1;
			}
			else
			{
				high = mid - 1;
			}
		}
		if (findOnly)
		{
			return null;
		}
		// mid is the last probed index; a column above that run moves the insertion point one
		// further, e.g. [2,5,9] with column 3 ends at mid 0 and inserts at 1.
		if (column > ((Cell5)this.runs[mid]).ColumnIndex())
		{
			mid++;
		}
		Cell5 inserted = new Cell5(this.id, (short)column, this.story.wbn);
		this.runs.Insert(mid, inserted);
		block.wbo++;
		if (link)
		{
			block.wbs(inserted, this);
		}
		// When limit equals block.wbq and the insertion lands at or before index wbr, wbr is
		// advanced along with wbp.
		if (track)
		{
			if (limit < block.wbq)
			{
				block.wbp++;
			}
			else if (limit == block.wbq && mid <= block.wbr)
			{
				block.wbp++;
				block.wbr++;
			}
		}
		return inserted;
	}
	/// <summary>
	/// Passes findOnly as true, so it only looks up: null on a miss, with no insert and no change
	/// to story.wbo.
	/// </summary>
	public Cell5 FindOrAddRun(int column)
	{
		return this.FindOrInsertRun(column, true, false);
	}
	[SpecialName]
	internal int Flags()
	{
		return this.flags;
	}
	[SpecialName]
	internal void Flags(int value)
	{
		this.flags = value;
	}
	/// <summary>
	/// Without the has-depth bit 15 is returned, the value HasDepthSet treats as no depth.
	/// </summary>
	[SpecialName]
	internal int Depth()
	{
		if (!this.HasDepth())
		{
			return 15;
		}
		return (int)((this.flags & 4294901760L) >> 16);
	}
	/// <summary>
	/// Keeps the low 16 flag bits and replaces the upper ones, storing -1 as 15. The has-depth bit
	/// is set when a value other than 15 arrives and is never cleared here.
	/// </summary>
	[SpecialName]
	internal void SetDepth(int depth)
	{
		this.flags &= 65535;
		int value = depth;
		if (value == -1)
		{
			value = 15;
		}
		this.flags |= value << 16;
		if (!this.HasDepth())
		{
			this.SetHasDepth(value != 15);
		}
	}
	/// <summary>
	/// Caps at 8190 twentieths, which is 409.5 points.
	/// </summary>
	internal void SetWidth(ushort value)
	{
		this.width = (short)value;
		if (this.width > 8190)
		{
			this.width = 8190;
		}
	}
	[SpecialName]
	internal ushort Width()
	{
		return (ushort)this.width;
	}
	/// <summary>
	/// Zero only marks the range collapsed and keeps the previous width; a positive value clears
	/// collapsed and is stored.
	/// </summary>
	[SpecialName]
	internal void Width(ushort value)
	{
		if (value > 0)
		{
			this.SetCollapsed(false);
			this.width = (short)value;
		}
		else
		{
			this.SetCollapsed(true);
		}
	}
	[SpecialName]
	internal bool IsLocked()
	{
		return this.locked;
	}
	[SpecialName]
	internal void IsLocked(bool value)
	{
		this.locked = value;
	}
	[SpecialName]
	internal bool IsMarked()
	{
		return this.marked;
	}
	[SpecialName]
	internal void IsMarked(bool value)
	{
		this.marked = value;
	}
	/// <summary>
	/// Reports 0 while collapsed although the width is kept; PointWidth ignores the collapsed bit.
	/// </summary>
	[SpecialName]
	public double PointSize()
	{
		if (this.IsCollapsed())
		{
			return 0.0;
		}
		return (float)this.width / 20f;
	}
	/// <summary>
	/// Converts points to twentieths rounded to nearest, e.g. 12.34 gives 246.8 + 0.5, stored as
	/// 247, and clears the open bit; a value at or below zero also sets collapsed.
	/// </summary>
	[SpecialName]
	public void PointSize(double value)
	{
		if (value <= 0.0)
		{
			this.SetCollapsed(true);
		}
		this.width = (short)(value * 20.0 + 0.5);
		this.SetOpen(false);
	}
	[SpecialName]
	public bool IsCollapsed()
	{
		return (this.flags & 32) != 0;
	}
	/// <summary>
	/// When expanding with a width of 0, the width is filled from the sheet's agot so the range
	/// does not stay at zero width.
	/// </summary>
	[SpecialName]
	public void SetCollapsed(bool value)
	{
		if (value)
		{
			this.flags |= 32;
			return;
		}
		this.flags &= -33;
		if (this.width == 0)
		{
			this.width = (short)this.story.wbn.agot();
		}
	}
	[SpecialName]
	internal bool IsPinned()
	{
		return (this.flags & 16) != 0;
	}
	[SpecialName]
	internal void SetPinned(bool value)
	{
		if (value)
		{
			this.flags |= 16;
		}
		else
		{
			this.flags &= -17;
		}
	}
	[SpecialName]
	internal double PointWidth()
	{
		return this.Width() / 20.0;
	}
	[SpecialName]
	internal bool HasDepth()
	{
		return (this.flags & 128) != 0;
	}
	[SpecialName]
	internal void SetHasDepth(bool value)
	{
		if (value)
		{
			this.flags |= 128;
		}
		else
		{
			this.flags &= -129;
		}
	}
	/// <summary>
	/// Bits 0-3 hold kind, 16 pinned, 32 collapsed, 64 not open, 128 has depth, and the upper 16
	/// bits hold depth; Reset restores this same starting value.
	/// </summary>
	private int flags = 983296;
	/// <summary>
	/// A capacity below 16 is raised to 16, and width is truncated from double to short.
	/// </summary>
	internal CellRange7(int id, CellBlock2 story, double width, int capacity)
	{
		this.id = id;
		this.width = (short)width;
		this.story = story;
		if (capacity < 16)
		{
			capacity = 16;
		}
		this.runs = new System.Collections.ArrayList(capacity);
	}
	internal CellRange7(int id, CellBlock2 story, double width, bool isOpen)
	{
		this.id = id;
		this.width = (short)width;
		this.story = story;
		this.runs = new System.Collections.ArrayList(16);
		this.SetOpen(isOpen);
	}
	/// <summary>
	/// Leaves id and width at 0 and flags at their starting value.
	/// </summary>
	internal CellRange7(CellBlock2 story)
	{
		this.story = story;
		this.runs = new System.Collections.ArrayList(1);
	}
	/// <summary>
	/// Takes the width from the sheet's agou and resets every flag bit, kind and depth included.
	/// </summary>
	internal void Reset()
	{
		this.width = (short)this.story.wbn.agou();
		this.flags = 983296;
	}
	[SpecialName]
	public int Id()
	{
		return this.id;
	}
	[SpecialName]
	internal void SetId(int value)
	{
		this.id = value;
	}
	[SpecialName]
	internal byte Kind()
	{
		return (byte)(this.flags & 15);
	}
	[SpecialName]
	internal void Kind(byte value)
	{
		this.flags &= -16;
		this.flags |= value;
	}
	[SpecialName]
	public byte GetKind()
	{
		return this.Kind();
	}
	/// <summary>
	/// The bit is inverted: set means not open.
	/// </summary>
	[SpecialName]
	public bool IsOpen()
	{
		return (this.flags & 64) == 0;
	}
	[SpecialName]
	public void SetOpen(bool value)
	{
		if (value)
		{
			this.flags &= -65;
			return;
		}
		this.flags |= 64;
	}
	/// <summary>
	/// Returns a new CellStyle4 rather than the stored one, filled through apat from the depth
	/// entry when the depth is a valid index into tdl(), else through apaw from tdn().
	/// </summary>
	[SpecialName]
	public CellStyle4 ToRange()
	{
		CellStyle4 style = new CellStyle4(this.Document().lmu());
		if (this.HasDepth())
		{
			int depth = this.Depth();
			if (depth < this.Document().lmu().tdl().Count)
			{
				style.apat(this.Document().lmu(), depth);
			}
			else
			{
				style.apaw(this.Document().lmu().tdn());
			}
		}
		else
		{
			style.apaw(this.Document().lmu().tdn());
		}
		return style;
	}
	/// <summary>
	/// Registers the style through tbs and keeps the returned index as the depth.
	/// </summary>
	internal void SetRange(CellStyle4 style)
	{
		this.SetHasDepth(true);
		this.SetDepth(this.Document().lmu().tbs(style));
	}
	/// <summary>
	/// Gives the stored tdl() entry for the depth, or tdn() when no depth is set or it is out of
	/// range.
	/// </summary>
	internal CellStyle4 GetRange()
	{
		if (this.HasDepth())
		{
			int depth = this.Depth();
			if (depth < this.Document().lmu().tdl().Count)
			{
				return this.Document().lmu().tdl().aaxz(depth);
			}
		}
		return this.Document().lmu().tdn();
	}
	[SpecialName]
	internal bool HasDepthSet()
	{
		if (this.HasDepth())
		{
			return this.Depth() != 15;
		}
		return false;
	}
	/// <summary>
	/// Flags, depth included, are copied as they are; only when the two documents' lmu() differ is
	/// the depth re-resolved by registering the other range's style here.
	/// </summary>
	internal void CopyFrom(CellRange7 other)
	{
		this.flags = other.flags;
		if (other.HasDepthSet() && this.Document().lmu() != other.Document().lmu())
		{
			this.SetDepth(this.Document().lmu().tbs(other.GetRange()));
		}
		this.width = other.width;
	}
	/// <summary>
	/// Every style and removal path reaches the document through story, so story must be set.
	/// </summary>
	[SpecialName]
	internal Workbook2 Document()
	{
		return this.story.wbn.agoz();
	}
	/// <summary>
	/// map.abzb maps source depth to target depth, so each distinct source depth is registered here
	/// once across many calls; a null style stores 15. With map.abza set or a shared lmu, the depth
	/// is copied unchanged.
	/// </summary>
	internal void Assign(CellRange7 other, CellFormat9 map)
	{
		this.flags = other.flags;
		if (other.HasDepthSet())
		{
			if (!map.abza && this.Document().lmu() != other.Document().lmu())
			{
				if (map.abzb[(object)other.Depth()] != null)
				{
					this.SetDepth((int)map.abzb[(object)other.Depth()]);
				}
				else
				{
					int depth = other.Depth();
					CellStyle4 style = other.GetRange();
					if (style != null)
					{
						this.SetDepth(this.Document().lmu().tbs(style));
					}
					else
					{
						this.SetDepth(15);
					}
					map.abzb.Add(depth, this.Depth());
				}
			}
			else
			{
				this.SetDepth(other.Depth());
			}
		}
		this.width = other.width;
	}
	/// <summary>
	/// An empty list gives 0, the same as a first run at column 0.
	/// </summary>
	[SpecialName]
	internal int FirstRunOffset()
	{
		if (this.RunCount() == 0)
		{
			return 0;
		}
		return ((Cell5)this.runs[0]).ColumnIndex();
	}
	[SpecialName]
	internal int LastRunOffset()
	{
		if (this.RunCount() == 0)
		{
			return 0;
		}
		return ((Cell5)this.runs[this.RunCount() - 1]).ColumnIndex();
	}
	[SpecialName]
	public Cell5 FirstRun()
	{
		if (this.RunCount() == 0)
		{
			return null;
		}
		return (Cell5)this.runs[0];
	}
	[SpecialName]
	public Cell5 LastRun()
	{
		if (this.RunCount() == 0)
		{
			return null;
		}
		return (Cell5)this.runs[this.RunCount() - 1];
	}
	/// <summary>
	/// Scans from the end for the last run that is not blank; null when all are blank or there are
	/// none.
	/// </summary>
	[SpecialName]
	public Cell5 LastMarkedRun()
	{
		int index = this.RunCount() - 1;
		Cell5 cell;
		while (true)
		{
			if (index >= 0)
			{
				cell = (Cell5)this.runs[index];
				if (!cell.IsBlank())
				{
					break;
				}
				index--;
				continue;
			}
			return null;
		}
		return cell;
	}
	/// <summary>
	/// With options.agce the style becomes the range's own and every run's slot points at that
	/// depth. Otherwise each distinct old slot is merged with style once and cached, so e.g. three
	/// runs on slot 4 call bbin once and share the resulting slot.
	/// </summary>
	public virtual void ApplyStyles(CellStyle4 style, ApplyOptions options)
	{
		Worksheet2 sheet = this.story.wbn;
		CellList3 columns = sheet.agqj();
		if (options.agce())
		{
			this.SetRange(style);
			int depth = this.Depth();
			for (int i = 0; i < this.runs.Count; i++)
			{
				((Cell5)this.runs[i]).SetSlot(depth);
			}
			return;
		}
		Hashtable hashtable = new Hashtable();
		int slot = 0;
		CellStyle4 record = null;
		for (int n = 0; n < this.runs.Count; n++)
		{
			Cell5 cell = (Cell5)this.runs[n];
			slot = cell.ComputeSlot();
			if (hashtable[(object)slot] != null)
			{
				cell.SetSlot((int)hashtable[(object)slot]);
				continue;
			}
			record = cell.NewRecord();
			TextHelper2.bbin(style, record, options);
			cell.Resolve(record);
			hashtable.Add(slot, cell.ComputeSlot());
		}
		// Columns whose xuu is set and that have no cell in this range get one through agpo,
		// resolved through the same slot cache.
		for (int r = 0; r < columns.Count; r++)
		{
			ColumnInfo3 column = columns.arcg(r);
			if (!column.xuu())
			{
				continue;
			}
			Cell5 cell = sheet.agpi(this.id, column.xuk());
			if (cell != null)
			{
				continue;
			}
			cell = sheet.agpo(this.id, column.xuk(), false);
			slot = cell.ComputeSlot();
			if (hashtable[(object)slot] != null)
			{
				cell.SetSlot((int)hashtable[(object)slot]);
			}
			else
			{
				record = cell.NewRecord();
				TextHelper2.bbin(style, record, options);
				cell.Resolve(record);
				hashtable[(object)slot] = cell.ComputeSlot();
			}
		}
		// Last, the range's own resolved style is merged and stored as its depth.
		record = this.ToRange();
		TextHelper2.bbin(style, record, options);
		this.SetRange(record);
	}
	/// <summary>
	/// A null other matches only a range with no meaningful depth; otherwise the resolved styles,
	/// fallbacks included, are compared with Equals.
	/// </summary>
	internal bool IsSameAs(CellRange7 other)
	{
		if (other == null)
		{
			return !this.HasDepthSet();
		}
		return this.GetRange().Equals(other.GetRange());
	}
}
