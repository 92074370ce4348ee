/*
 * Holds the ordered CellContainer items that belong to one SheetContext and builds them from
 * formula text. Add parses a formula with RowParser.anoj and, depending on the parsed kind,
 * creates either one item or one item per column or row of a range. Each new item goes through
 * PrepareItem before it is stored. AssignValues parses a formula the same way but writes into
 * existing items, starting at a given index. The sheet's chart kind picks per-item defaults, and
 * several of those defaults depend on how many items are already stored, so the order in which
 * items are added changes their settings. Text and Value split the items by asnk() into two
 * groups.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExpressionList : CollectionBase
{
	private SheetContext sheetContext;

	internal ExpressionList(SheetContext sheet)
	{
		this.sheetContext = sheet;
	}

	internal RecordContext Context
	{
		get
		{
			return this.sheetContext.qtd();
		}
	}

	internal WorkbookContext Workbook
	{
		get
		{
			return this.sheetContext.qtc();
		}
	}

	public CellContainer this[int index]
	{
		get
		{
			return (CellContainer)this.InnerList[index];
		}
	}

	/// <summary>
	/// Removes straight from InnerList, so the CollectionBase OnValidate and OnRemove hooks are
	/// skipped; callers going through IList still reach the base RemoveAt.
	/// </summary>
	public new void RemoveAt(int index)
	{
		CellContainer removed = (CellContainer)this.InnerList[index];
		this.InnerList.RemoveAt(index);
	}

	internal void RemoveRange(int index, int count)
	{
		this.InnerList.RemoveRange(index, count);
	}

	/// <summary>
	/// The getter returns asmi() of the first item whose asnk() is false, or "" if there is none;
	/// the setter trims once and writes the result to every such item.
	/// </summary>
	public string Text
	{
		get
		{
			foreach (CellContainer item in this)
			{
				if (!item.asnk())
				{
					return item.asmi();
				}
			}
			return "";
		}
		set
		{
			string text = value.Trim();
			foreach (CellContainer item in this)
			{
				if (!item.asnk())
				{
					item.aslk(text);
				}
			}
		}
	}

	/// <summary>
	/// Mirror of Text for the items whose asnk() is true.
	/// </summary>
	public string Value
	{
		get
		{
			foreach (CellContainer item in this)
			{
				if (item.asnk())
				{
					return item.asmi();
				}
			}
			return "";
		}
		set
		{
			string text = value.Trim();
			foreach (CellContainer item in this)
			{
				if (item.asnk())
				{
					item.aslk(text);
				}
			}
		}
	}

	/// <summary>
	/// Runs before the item is stored, so InnerList.Count is the new item's zero-based position;
	/// chart kinds not listed here are left untouched.
	/// </summary>
	private void ApplyChartDefaults(CellContainer item)
	{
		switch (this.sheetContext.qti())
		{
		case TokenKind2.StockHighLowClose:
			item.aslq().apjp(false);
			// A count of 2 means this is the third item of the series list.
			if (this.InnerList.Count == 2)
			{
				item.aslu(BorderWeight.Medium);
				item.aslu(Color.Black);
				item.aslk(Color.Black);
			}
			break;
		case TokenKind2.StockOpenHighLowClose:
			item.aslq().apjp(false);
			break;
		case TokenKind2.StockVolumeHighLowClose:
			item.aslq().apjp(false);
			item.aslu(BorderWeight.None);
			// Example trace: the first item gets lqp(0) and asli(3); the second and third get
			// lqp(1) and asli 0 and 1; the fourth also gets a medium black border and asli(2); the
			// fifth and later get only the settings above.
			if (this.InnerList.Count == 0)
			{
				item.aslu(this.sheetContext.qqu.lqp(0));
				item.asli(3);
			}
			else if (this.InnerList.Count < 3)
			{
				item.aslu(this.sheetContext.qqu.lqp(1));
				item.asli(this.InnerList.Count - 1);
			}
			else if (this.InnerList.Count == 3)
			{
				item.aslu(this.sheetContext.qqu.lqp(1));
				item.aslu(BorderWeight.Medium);
				item.aslu(Color.Black);
				item.aslk(Color.Black);
				item.asli(this.InnerList.Count - 1);
			}
			break;
		case TokenKind2.StockVolumeOpenHighLowClose:
			// Only the first item gets lqp(0) and asli(4); items two to five get asli 0 to 3, and
			// the sixth and later get nothing.
			if (this.InnerList.Count == 0)
			{
				item.aslu(this.sheetContext.qqu.lqp(0));
				item.asli(4);
			}
			else if (this.InnerList.Count < 5)
			{
				item.aslq().apjp(false);
				item.aslu(BorderWeight.None);
				item.aslu(this.sheetContext.qqu.lqp(1));
				item.aslu((short)100);
				item.asli(this.InnerList.Count - 1);
			}
			break;
		}
	}

	private void PrepareItem(CellContainer item)
	{
		this.ApplyChartDefaults(item);
		if (item.asmy() == TokenKind2.Bubble)
		{
			item.asmg(true);
		}
	}

	private void AddPrepared(CellContainer item)
	{
		this.PrepareItem(item);
		this.InnerList.Add(item);
	}

	public void Swap(int first, int second)
	{
		// Both items are read before either write, so equal indexes leave the list unchanged.
		object secondItem = this.InnerList[second];
		object firstItem = this.InnerList[first];
		this.InnerList[second] = firstItem;
		this.InnerList[first] = secondItem;
	}

	/// <summary>
	/// Meant for to &lt;= from: the insert shifts the original one place right, so it is removed at
	/// from + 1. Example: A B C D with from 3 and to 1 becomes A D B C D, then A D B C.
	/// </summary>
	internal void MoveBackward(int from, int to)
	{
		object item = this.InnerList[from];
		this.InnerList.Insert(to, item);
		this.InnerList.RemoveAt(from + 1);
	}

	/// <summary>
	/// Meant for to &gt; from: the insert leaves the original at from. Example: A B C D with from 0
	/// and to 3 becomes A B C A D, then B C A D, so the item lands just before the old item at to.
	/// </summary>
	internal void MoveForward(int from, int to)
	{
		object item = this.InnerList[from];
		this.InnerList.Insert(to, item);
		this.InnerList.RemoveAt(from);
	}

	internal void Insert(int index, CellContainer item)
	{
		// An index at or past Count appends instead of throwing.
		if (index < this.Count)
		{
			this.InnerList.Insert(index, item);
			return;
		}
		this.InnerList.Add(item);
	}

	/// <summary>
	/// Unlike Add, this skips PrepareItem, so no chart defaults are applied.
	/// </summary>
	internal void Append(CellContainer item)
	{
		this.InnerList.Add(item);
	}

	/// <summary>
	/// Fills existing items one after another from index; once the list runs out, the remaining
	/// values are dropped, and an index past the end does nothing.
	/// </summary>
	internal void AssignValues(int index, string formula)
	{
		if (index >= this.Count)
		{
			return;
		}
		formula = formula.Trim();
		CellValue3 value = RowParser.anoj(this.Workbook, this.Context, formula);
		switch (value.__ne629fa6598d732768f7c726b())
		{
		case CellType4.Array:
		case CellType4.StringArray:
		{
			ArrayList items = value.__n4e07408562bedb8b60ce05c1();
			if (items == null || items.Count == 0)
			{
				return;
			}
			for (int i = 0; index < this.Count && i < items.Count; i++)
			{
				this[index++].asma(items[i].ToString());
			}
			break;
		}
		case CellType4.Constant:
			this[index].aslu((object)value.__n4b227777d4dd1fc61c6f884f());
			break;
		case CellType4.Range:
		{
			int firstRow = value.__n4fc82b26aecb47d2868c4efb();
			int firstColumn = value.__n6b51d431df5d7f141cbececc();
			int lastRow = value.__n3fdba35f04dc8c462986c992();
			int lastColumn = value.__n8527a891e224136950ff32ca();
			// A multi-row range is walked down firstColumn and anything else along firstRow.
			// Example: B2:B4 with index 0 fills items 0, 1 and 2 with row 2, 3 and 4 references in
			// that column.
			if (firstRow != lastRow)
			{
				for (int row = firstRow; row <= lastRow && index < this.Count; row++)
				{
					this[index++].asma(string.Concat(RecordTableEnumerator.b("", 6), CellReferenceParser2.atin(row, firstColumn)));
				}
			}
			else
			{
				for (int column = firstColumn; column <= lastColumn && index < this.Count; column++)
				{
					this[index++].asma(string.Concat(RecordTableEnumerator.b("", 6), CellReferenceParser2.atin(firstRow, column)));
				}
			}
			break;
		}
		case CellType4.Name:
		{
			CellRange2 range = value.__n4a44dc15364204a80fe80e90();
			if (range == null)
			{
				return;
			}
			CellRange3 bounds = range.lbc();
			int firstRow = bounds.acpk;
			int firstColumn = bounds.acpm;
			int lastRow = bounds.acpl;
			int lastColumn = bounds.acpn;
			if (firstRow != lastRow)
			{
				for (int row = firstRow; row <= lastRow && index < this.Count; row++)
				{
					this[index++].asma(string.Concat(RecordTableEnumerator.b("", 6), CellReferenceParser2.atin(row, firstColumn)));
				}
			}
			else
			{
				for (int column = firstColumn; column <= lastColumn && index < this.Count; column++)
				{
					this[index++].asma(string.Concat(RecordTableEnumerator.b("", 6), CellReferenceParser2.atin(firstRow, column)));
				}
			}
			break;
		}
		case CellType4.Union:
		{
			// Splits the trimmed original text rather than the parsed value, and strips one
			// leading '=' from the first part only.
			string[] parts = formula.Split(new char[] { ',' });
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = parts[i].Trim();
			}
			if (parts.Length > 0 && parts[0][0] == '=')
			{
				parts[0] = parts[0].Substring(1);
			}
			for (int i = 0; i < parts.Length && index < this.Count; i++)
			{
				this[index++].asma(string.Concat(RecordTableEnumerator.b("", 6), parts[i]));
			}
			break;
		}
		}
	}

	/// <summary>
	/// Rewrites the formula with TextUtil.awpp before the normal Add.
	/// </summary>
	public int AddNormalized(string formula, bool seriesInColumns)
	{
		formula = TextUtil.awpp(formula, 0, 0);
		return this.Add(formula, seriesInColumns);
	}

	/// <summary>
	/// Returns the index of the first item added (Count before the call), or -1 for a null formula;
	/// a range can add several items.
	/// </summary>
	public int Add(string formula, bool seriesInColumns)
	{
		if (formula == null)
		{
			return -1;
		}
		formula = formula.Trim();
		CellValue3 value = RowParser.anoj(this.Workbook, this.Context, formula);
		int index = this.Count;
		switch (value.__ne629fa6598d732768f7c726b())
		{
		case CellType4.Array:
		case CellType4.StringArray:
		case CellType4.Constant:
		case CellType4.Union:
		{
			CellContainer item = new CellContainer(this.Workbook, this, this.Count);
			item.asmg(formula);
			item.aslu(this.sheetContext.qti());
			this.AddPrepared(item);
			break;
		}
		case CellType4.Range:
		{
			string sheetName = "";
			int unused = 0;
			int sheetIndex = 0;
			value.__n5feceb66ffc86f38d952786c(out unused, out sheetIndex);
			// A range on the current sheet stays unqualified and is rejected when that sheet is a
			// chart sheet; a range on another sheet is qualified with that sheet's kuo() name.
			if (sheetIndex == this.Context.kvq())
			{
				if (this.Workbook.sfk(this.Context.kvq()).kun() == LineStyle3.Chart)
				{
					throw new FormulaException(ErrorCode2.InvalidReference, RecordTableEnumerator.b("", 10));
				}
			}
			else
			{
				sheetName = this.Workbook.sfk(sheetIndex).kuo();
			}
			this.AddRangeSeries(seriesInColumns, sheetName, value.__n4fc82b26aecb47d2868c4efb(), value.__n6b51d431df5d7f141cbececc(), value.__n3fdba35f04dc8c462986c992(), value.__n8527a891e224136950ff32ca(), false);
			break;
		}
		case CellType4.Name:
		{
			CellRange2 range = value.__n4a44dc15364204a80fe80e90();
			if (range != null)
			{
				// A name that covers one series keeps the parsed value in a single item and
				// returns before the 256 check.
				bool singleSeries = seriesInColumns ? range.lbg() == 1 : range.lbf() == 1;
				if (singleSeries)
				{
					CellContainer item = new CellContainer(this.Workbook, this, this.Count);
					item.asmg(value);
					item.aslu(this.sheetContext.qti());
					this.AddPrepared(item);
					return index;
				}
				CellRange3 bounds = range.lbc();
				this.AddRangeSeries(seriesInColumns, range.lbe().kuo(), bounds.acpk, bounds.acpm, bounds.acpl, bounds.acpn, false);
			}
			break;
		}
		default:
			throw new FormulaException(ErrorCode2.InvalidReference, RecordTableEnumerator.b("", 10));
		}
		// Checked after the items are stored.
		if (this.Count >= 256)
		{
			throw new FormulaException(ErrorCode2.TooManyItems, RecordTableEnumerator.b("", 10));
		}
		return index;
	}

	internal int Add(string formula, bool seriesInColumns, bool option1, bool option2, bool option3, bool option4)
	{
		return 0;
	}

	/// <summary>
	/// An empty sheetName produces unqualified references; otherwise the name may be wrapped and
	/// then suffixed by the strings from b. Example: seriesInColumns over rows 1 to 5 and columns 2
	/// to 3 gives two items, one per column.
	/// </summary>
	private void AddRangeSeries(bool seriesInColumns, string sheetName, int firstRow, int firstColumn, int lastRow, int lastColumn, bool reserved)
	{
		if (sheetName != "")
		{
			if (BoundsValidator.azjx(sheetName))
			{
				sheetName = RecordTableEnumerator.b("", 16) + sheetName + RecordTableEnumerator.b("", 16);
			}
			sheetName += RecordTableEnumerator.b("", 16);
		}
		if (seriesInColumns)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				string start = CellReferenceParser2.atin(firstRow, column);
				string end = CellReferenceParser2.atin(lastRow, column);
				CellContainer item = new CellContainer(this.Workbook, this, this.Count);
				item.asmg(sheetName + start + ":" + end);
				item.aslu(this.sheetContext.qti());
				// Items past 65535 are not stored, and nothing is reported.
				if (this.Count < 65535)
				{
					this.AddPrepared(item);
				}
			}
		}
		else
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				string start = CellReferenceParser2.atin(row, firstColumn);
				string end = CellReferenceParser2.atin(row, lastColumn);
				CellContainer item = new CellContainer(this.Workbook, this, this.Count);
				item.asmg(sheetName + start + ":" + end);
				item.aslu(this.sheetContext.qti());
				if (this.Count < 65535)
				{
					this.AddPrepared(item);
				}
			}
		}
	}

	/// <summary>
	/// Each copy is rebuilt with the target's Workbook and its own position and passed the style;
	/// PrepareItem is not called, so chart defaults are not applied again.
	/// </summary>
	internal void CopyFrom(ExpressionList source, CellStyle2 style)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			CellContainer original = (CellContainer)source.InnerList[i];
			CellContainer copy = new CellContainer(this.Workbook, this, this.Count);
			copy.aslu(original, style);
			this.InnerList.Add(copy);
		}
	}

	public bool IsExploded
	{
		get
		{
			return this.sheetContext.qqu.lqp(0).IsExploded;
		}
		// Pie-family kinds always set the flag on lqp(0); other kinds set it only when the list
		// holds exactly one item.
		set
		{
			switch (this.sheetContext.qti())
			{
			case TokenKind2.Pie:
			case TokenKind2.Pie3D:
			case TokenKind2.PieOfPie:
			case TokenKind2.PieExploded:
			case TokenKind2.Pie3DExploded:
			case TokenKind2.BarOfPie:
				this.sheetContext.qqu.lqp(0).IsExploded = value;
				return;
			}
			if (this.Count == 1)
			{
				this.sheetContext.qqu.lqp(0).IsExploded = value;
			}
		}
	}

	internal SheetContext Sheet
	{
		get
		{
			return this.sheetContext;
		}
	}

	/// <summary>
	/// Counts the items whose asll().IsVisible equals the argument, so passing false counts the
	/// hidden ones.
	/// </summary>
	internal int CountVisible(bool visible)
	{
		int count = 0;
		foreach (CellContainer item in this)
		{
			if (item.asll().IsVisible == visible)
			{
				count++;
			}
		}
		return count;
	}

	internal void ApplyAttributes(DataLabelFormat format, AttributeSet attributes)
	{
		foreach (CellContainer item in this)
		{
			// Matches by reference, not by value, and skips items whose asmw() is set.
			if (ReferenceEquals(item.asll(), format) && item.asmw() == null)
			{
				item.asmv().acmh(attributes);
			}
		}
	}
}
