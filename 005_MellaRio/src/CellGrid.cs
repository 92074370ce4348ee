/*
 * Holds one worksheet's cell store and the sheet-level lists tied to it, and turns address strings
 * into cell and range objects. The constructor stores the record sink and context and then runs
 * Initialize, which builds every collection; the accessors and lookups expect that to have
 * happened. Single-cell lookups all go through the cell store's FindOrCreateCell with different
 * flag sets, while row and column lookups use FindOrInsertBlock and FindSegment. PruneCells merges
 * or drops overlapping entries in the range list, and RebuildLayout removes or clamps stored data
 * against limits of 65535 and 255.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;

internal partial class CellGrid : IEnumerable
{
	/// <summary>
	/// Set in Initialize to 255.0, or to 264 (96 × 2.75) when agqu().tel() is not 96; the cell
	/// store receives this value, and Zoom and ZoomIndex return it.
	/// </summary>
	internal double DefaultRowHeight;

	private bool changed;

	private SpanCollection rows;

	private EntryList4 styles;

	private CellRangeList cellRanges;

	private BinaryRecordSink workbook;

	private CellBlockCollection cellStore;

	private WorkbookContext context;

	private CellFormat11 formulaCache;

	private BoundsTracker cellGroups;

	private bool visible;

	/// <summary>
	/// Starts at -1; RebuildLayout caps it at 255.
	/// </summary>
	private short sheetIndex = -1;

	private byte optionFlags;

	private CellCollection5 segments;

	private byte rowOutlineLevel;

	private byte columnOutlineLevel;

	private EntityList entities;

	[SpecialName]
	public int CellCount()
	{
		return this.cellStore.CellCount;
	}

	public IEnumerator GetEnumerator()
	{
		return new CellEnumerator(this.cellStore);
	}

	public IEnumerator EnumerateCells()
	{
		return new ColumnEnumerator(this.cellStore);
	}

	[SpecialName]
	internal double Zoom()
	{
		return this.DefaultRowHeight;
	}

	[SpecialName]
	internal int ZoomIndex()
	{
		// The cast through ushort drops any fraction and wraps modulo 65536, so 264.0 gives 264.
		return (int)((ushort)this.DefaultRowHeight);
	}

	[SpecialName]
	internal SpanCollection Rows()
	{
		return this.rows;
	}

	[SpecialName]
	internal EntryList4 Styles()
	{
		return this.styles;
	}

	[SpecialName]
	internal BinaryRecordSink Workbook()
	{
		return this.workbook;
	}

	[SpecialName]
	public CellBlockCollection CellStore()
	{
		return this.cellStore;
	}

	internal CellGrid(BinaryRecordSink A_0, WorkbookContext A_1)
	{
		this.context = A_1;
		this.workbook = A_0;
		// Initialize reads agqu() and the context, so both fields must be assigned before this
		// call.
		this.Initialize();
	}

	[SpecialName]
	internal WorkbookContext Context()
	{
		return this.context;
	}

	private void Initialize()
	{
		this.agqu().tcn().afnu();
		this.entities = new EntityList();
		this.rows = new SpanCollection();
		this.styles = new EntryList4();
		this.cellRanges = new CellRangeList();
		// num counts eighths: tbq() whole units times 8 plus tej().
		int num = this.agqu().tbq() * 8 + this.agqu().tej();
		// Rounds num up to the next multiple of 8, always strictly above it, so an exact multiple
		// gains a full 8.
		int num2 = (num / 8 + 1) * 8;
		// For tbq() = 7 and tej() = 3: num = 59, num2 = 64, and num3 = 8 + 5/7 ≈ 8.714, which is
		// handed to the segment collection.
		double num3 = 8.0 + (double)(num2 - num) * 1.0 / (double)this.agqu().tbq();
		this.DefaultRowHeight = 255.0;
		this.changed = false;
		if (this.agqu().tel() != 96)
		{
			this.DefaultRowHeight = (double)96 * 2.75;
		}
		this.cellStore = new CellBlockCollection(this, this.DefaultRowHeight, 16);
		this.cellGroups = new BoundsTracker(this.context);
		this.formulaCache = new CellFormat11(this.context);
		this.segments = new CellCollection5(this.context, num3);
	}

	[SpecialName]
	internal CellFormat11 FormulaCache()
	{
		return this.formulaCache;
	}

	[SpecialName]
	internal BoundsTracker CellGroups()
	{
		return this.cellGroups;
	}

	[SpecialName]
	internal ArrayList GetCellList()
	{
		ArrayList result = this.cellRanges.ToArrayList();
		return result;
	}

	/// <summary>
	/// Compares each range with every later one, scanning the later ones from the end. When two
	/// overlap, the later one is removed; unless afow() is true or the two are the same range, the
	/// earlier one is first replaced by their SheetRangeHelper.Intersect result. The updated range
	/// is written back at position num.
	/// </summary>
	internal void PruneCells()
	{
		// A null or empty list returns at once; a single entry also does nothing because the outer
		// loop needs at least two.
		if (this.cellRanges == null || this.cellRanges.Count < 1)
		{
			return;
		}
		int num = 0;
		while (num < this.cellRanges.Count - 1)
		{
			CellRange4 rangeInfo = this.cellRanges.lwd(num);
			int num2 = this.cellRanges.Count - 1;
			while (num2 > num)
			{
				CellRange4 rangeInfo2 = this.cellRanges.lwd(num2);
				if (SheetRangeHelper.FindOverlap(rangeInfo, rangeInfo2) != null)
				{
					if (this.agqu().tcn().afow() || SheetRangeHelper.IsSameRange(rangeInfo, rangeInfo2))
					{
						this.cellRanges.RemoveAt(num2);
					}
					else
					{
						rangeInfo = SheetRangeHelper.Intersect(rangeInfo, rangeInfo2);
						this.cellRanges.RemoveAt(num2);
						// After decrementing below, the scan restarts at the last entry, because
						// the replaced range may now overlap entries already passed.
						num2 = this.cellRanges.Count;
					}
				}
				num2--;
			}
			this.cellRanges.lwd(num, rangeInfo);
			num++;
		}
	}

	internal void RebuildLayout()
	{
		this.agqu().tcn().afnt();
		// Removes segments from the end while xuz() exceeds 255 and stops at the first one that
		// does not, so only a trailing run is removed.
		for (int num = this.segments.Count - 1; num >= 0; num--)
		{
			BlockInfo blockInfo = this.segments.GetSegmentByIndex(num);
			if (blockInfo.xuz() <= 255)
			{
				break;
			}
			this.segments.RemoveAt(num);
		}
		this.cellStore.TruncateBlocks();
		if (this.sheetIndex >= 256)
		{
			this.sheetIndex = 255;
		}
		if (this.cellRanges != null)
		{
			this.cellRanges.ClampToLimits();
		}
		if (this.rows != null && this.rows.Count > 0)
		{
			// Runs backwards so RemoveSpanAt does not shift entries that are still to be visited;
			// the style and group loops below do the same.
			for (int num2 = this.rows.Count - 1; num2 >= 0; num2--)
			{
				BreakRow breakRow = this.rows.qpd(num2);
				// An entry beyond the limits is dropped, while one whose limit alone exceeds 255
				// is clamped to 255.
				if (breakRow.GetCapacity() > 65535 || breakRow.GetCount() > 255)
				{
					this.rows.RemoveSpanAt(num2);
				}
				else if (breakRow.GetLimit() > 255)
				{
					breakRow.SetLimit(255);
				}
			}
		}
		if (this.styles != null && this.styles.Count > 0)
		{
			for (int num3 = this.styles.Count - 1; num3 >= 0; num3--)
			{
				ColumnBreak columnBreak = this.styles.EntryAt(num3);
				// Entries outside the limits are removed; one where only amez() exceeds 65535 gets
				// 65535 written through amfa.
				if (columnBreak.amfa() > 255 || columnBreak.amey() > 65535)
				{
					this.styles.RemoveEntryAt(num3);
				}
				else if (columnBreak.amez() > 65535)
				{
					columnBreak.amfa(65535);
				}
			}
		}
		if (this.cellGroups != null && this.cellGroups.Count > 0)
		{
			for (int num4 = this.cellGroups.Count - 1; num4 >= 0; num4--)
			{
				CellRange4 rangeInfo = this.cellGroups.attu(num4).axba();
				// A group whose aedv or aedx lies past the limits is removed; if only aedw or aedy
				// does, those values are clamped and the range is written back through axaz.
				if (rangeInfo.aedv > 65535 || rangeInfo.aedx > 255)
				{
					this.cellGroups.attv(num4);
				}
				else if (rangeInfo.aedw > 65535 || rangeInfo.aedy > 255)
				{
					if (rangeInfo.aedw > 65535)
					{
						rangeInfo.aedw = 65535;
					}
					if (rangeInfo.aedy > 255)
					{
						rangeInfo.aedy = 255;
					}
					this.cellGroups.attu(num4).axaz(rangeInfo);
				}
			}
		}
		if (this.context.lop().Count != 0)
		{
			CellSpanList cellSpanList = this.context.lop();
			for (int num5 = 0; num5 < cellSpanList.Count; num5++)
			{
				CellIterator cellIterator = cellSpanList.tlg(num5);
				if (cellIterator.qrn() > 65535 || cellIterator.qrp() > 255 || cellIterator.qro() > 65535 || cellIterator.qrr() > 255)
				{
					// The post-decrement keeps num5 on the entry that slides into the removed
					// slot, so none is skipped.
					cellSpanList.RemoveAt(num5--);
					continue;
				}
				// For every cell in the span's rectangle that exists and holds a formula, its raw
				// bytes are re-encoded by MessageRouter.EncodeSession and stored through uaf; rows
				// that return null are skipped.
				for (int num6 = cellIterator.qrn(); num6 <= cellIterator.qro(); num6++)
				{
					CellInfo4 cellInfo = this.FindRow(num6);
					if (cellInfo == null)
					{
						continue;
					}
					for (int num7 = cellIterator.qrp(); num7 <= cellIterator.qrr(); num7++)
					{
						CellValue8 cellValue = cellInfo.akct(num7);
						if (cellValue != null && cellValue.HasFormula())
						{
							byte[] array = cellValue.GetRawBytes();
							array = MessageRouter.EncodeSession(array, -1, -1, this.context);
							cellValue.uaf(array);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Makes the same call with the same flags as FindCell; GetRow2 and FindRow are likewise
	/// identical.
	/// </summary>
	public CellValue8 GetCell(int A_0, int A_1)
	{
		return this.cellStore.FindOrCreateCell(A_0, A_1, true, false, false);
	}

	public CellInfo4 GetRow2(int A_0)
	{
		return this.CellStore().FindOrInsertBlock(A_0, true, false);
	}

	public CellValue8 FindCell(int A_0, int A_1)
	{
		return this.cellStore.FindOrCreateCell(A_0, A_1, true, false, false);
	}

	public CellInfo4 FindRow(int A_0)
	{
		return this.CellStore().FindOrInsertBlock(A_0, true, false);
	}

	public BlockInfo GetColumn(int A_0)
	{
		return this.Cells().FindSegment(A_0);
	}

	public bool RowHasContent(int A_0)
	{
		// A null row reports no content.
		CellInfo4 hyperXFRecord = this.CellStore().FindOrInsertBlock(A_0, true, false);
		if (hyperXFRecord == null)
		{
			return false;
		}
		return hyperXFRecord.akdb();
	}

	public bool ColumnHasContent(int A_0)
	{
		BlockInfo flag = this.Cells().FindSegment(A_0);
		if (flag == null)
		{
			// When no segment exists at this index, the answer comes from ContainsOffset instead.
			return this.Cells().ContainsOffset(A_0);
		}
		return flag.xvh();
	}

	internal void RegisterRange(CellRange3 A_0)
	{
		this.entities.aqmz(A_0);
	}

	/// <summary>
	/// Converts two corner addresses into a start plus counts; corners at rows 2..4 and columns
	/// 1..3 give counts 3 and 3. Throws ArgumentException when either coordinate of the first
	/// corner exceeds that of the second.
	/// </summary>
	internal CellRange3 CreateRange(string A_0, string A_1)
	{
		int num = 16;
		int a_;
		int a_2;
		DateConverter.avft(A_0, out a_, out a_2);
		int a_3;
		int a_4;
		DateConverter.avft(A_1, out a_3, out a_4);
		if (a_ > a_3 || a_2 > a_4)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蓋镳锱砱蠰Ⱳ搴怶᥸区᭼绾漠쑂掄氆䝈ـ檌菎⹐м紒樔䥖Ⱘ脚Ἔᩞ⌠絢ꕤ᥶撨⍪", num));
		}
		return this.CreateRange(a_, a_2, a_3 - a_ + 1, a_4 - a_2 + 1);
	}

	internal CellRange3 CreateRange(int A_0, int A_1, int A_2, int A_3)
	{
		int num = 16;
		// A zero count on either axis is rejected before NameValidator2.bbjf checks the last row
		// and column.
		if (A_2 == 0 || A_3 == 0)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		}
		NameValidator2.bbjf(A_0, A_1, A_0 + A_2 - 1, A_1 + A_3 - 1);
		return new CellRange3(A_0, A_1, A_2, A_3, this);
	}

	/// <summary>
	/// A sheet name before the first '!' is compared with each context's lns(); the last match
	/// supplies the grid, and no match or no prefix uses this grid. The part after the last '!' is
	/// then split at ':' into a single cell, whole rows, two corners or whole columns.
	/// </summary>
	internal CellRange3 ParseRange(string A_0)
	{
		CellGrid cellGrid = null;
		int num = A_0.IndexOf('!');
		string text = null;
		if (num != -1)
		{
			text = A_0.Substring(0, num);
			text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("森", 15), "");
		}
		string currentName = this.Context().lns();
		if (text != null && !text.Equals(currentName))
		{
			foreach (WorkbookContext workbookContext in this.agqu())
			{
				if (text.Equals(workbookContext.lns()))
				{
					cellGrid = workbookContext.lnm();
				}
			}
		}
		if (cellGrid == null)
		{
			cellGrid = this;
		}
		int num2 = A_0.LastIndexOf('!');
		if (num2 != -1)
		{
			A_0 = A_0.Substring(num2 + 1);
		}
		num2 = A_0.IndexOf(':');
		if (num2 == -1)
		{
			A_0 = A_0.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("森", 15), "");
			int row;
			int column;
			DateConverter.avft(A_0, out row, out column);
			return cellGrid.CreateRange(row, column, 1, 1);
		}
		string text2 = A_0.Substring(0, num2).Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("森", 15), "");
		string text3 = A_0.Substring(num2 + 1).Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("森", 15), "");
		// A leading digit means row numbers; these are one-based, so "3:5" gives first row 2 and
		// count 3. An empty part before ':' makes this index throw.
		if (char.IsDigit(text2[0]))
		{
			int firstRow = int.Parse(text2) - 1;
			int lastRow = int.Parse(text3) - 1;
			return cellGrid.CreateColumnRange(firstRow, lastRow - firstRow + 1, false);
		}
		// A trailing digit means two cell addresses; anything else is read as column letters
		// through avfq.
		if (char.IsDigit(text2[text2.Length - 1]))
		{
			return cellGrid.CreateRange(text2, text3);
		}
		int firstColumn = DateConverter.avfq(text2);
		int lastColumn = DateConverter.avfq(text3);
		return cellGrid.CreateColumnRange(firstColumn, lastColumn - firstColumn + 1, true);
	}

	/// <summary>
	/// Throws on a negative start or a count of zero or less. With A_2 true it builds A_1 whole
	/// columns from A_0 spanning 1048576 rows; otherwise A_1 whole rows spanning 16384 columns.
	/// </summary>
	internal CellRange3 CreateColumnRange(int A_0, int A_1, bool A_2)
	{
		if (A_0 < 0 || A_1 <= 0)
		{
			throw new ArgumentException();
		}
		if (A_2)
		{
			NameValidator2.bbjf(A_0 + A_1 - 1);
			return new CellRange3(0, A_0, 1048576, A_1, this);
		}
		NameValidator2.bbje(A_0 + A_1 - 1);
		return new CellRange3(A_0, 0, A_1, 16384, this);
	}

	public CellValue8 this[int A_0]
	{
		get
		{
			return this.cellStore.LocateCell(A_0);
		}
	}

	public CellValue8 this[int A_0, int A_1]
	{
		get
		{
			// Checks the address with bbjd first; the string indexer and GetCellByAddress use the
			// same flags but skip this check.
			NameValidator2.bbjd(A_0, A_1);
			return this.cellStore.FindOrCreateCell(A_0, A_1, false, true, true);
		}
	}

	public CellValue8 this[string A_0]
	{
		get
		{
			int a_;
			int a_2;
			DateConverter.avft(A_0, out a_, out a_2);
			return this.cellStore.FindOrCreateCell(a_, a_2, false, true, true);
		}
	}

	internal CellValue8 GetCellByIndex(int A_0)
	{
		return this.cellStore.LocateCell(A_0);
	}

	internal CellValue8 GetCellByAddress(string A_0)
	{
		int a_;
		int a_2;
		DateConverter.avft(A_0, out a_, out a_2);
		return this.cellStore.FindOrCreateCell(a_, a_2, false, true, true);
	}

	internal CellValue8 FindCells(int A_0, int A_1, bool A_2, bool A_3, bool A_4)
	{
		return this.cellStore.FindOrCreateCell(A_0, A_1, A_2, A_3, A_4);
	}

	internal CellValue8 FindCellsInRange(int A_0, int A_1, bool A_2)
	{
		return this.cellStore.FindOrCreateCell(A_0, A_1, A_2, true, true);
	}

	public void Commit()
	{
		// Resets every block in the cell store through ResetAll.
		this.cellStore.ResetAll();
	}

	[SpecialName]
	public double Ratio()
	{
		// CharacterWidth divided by agqu().tel(), computed in float.
		return (double)((float)this.CharacterWidth() * 1f / (float)this.agqu().tel());
	}

	[SpecialName]
	public void Ratio(double A_0)
	{
		// Inverts the getter and rounds half up: 1.5 with tel() = 96 gives 144.5, truncated to
		// 144.
		this.SetCharacterWidth((int)(A_0 * (double)this.agqu().tel() + 0.5));
	}

	[SpecialName]
	private double GetScaleFactor()
	{
		// Returns 1.05 only when the context reports CellType2.A4Small, otherwise 1.0.
		return (this.context.lqh() == CellType2.A4Small) ? 1.05 : 1.0;
	}
}
