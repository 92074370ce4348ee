/*
 * Picks the style that applies to a cell record and computes and stores the cell's formula result.
 * The style index comes from FoundIndex, where -1 means nothing is assigned; it then falls back to
 * workbook.afpe and finally to 15, and GetStyle maps that index into workbook.afpy().stg().
 * InheritBorders fills each empty border side from the facing side of the adjacent cell. Calculate
 * and Evaluate run an expression between context.gwp and context.gws, and tpk marks the record 1
 * while evaluating and 2 when done, which BeginCalculation reads back through tro().
 */
using System;

internal partial class CellRecord3
{
	#region Properties
	internal bool HasStyleIndex
	{
		get
		{
			// FoundIndex -1 gives false, 15 gives false, and for example 3 gives true.
			if (FoundIndex != -1)
			{
				return FoundIndex != 15;
			}
			return false;
		}
	}

	public int StyleIndex
	{
		get
		{
			return ResolvedStyleIndex;
		}
	}

	internal int ResolvedStyleIndex
	{
		get
		{
			if (FoundIndex != -1)
			{
				return FoundIndex;
			}
			// Only reached when nothing is assigned; if afpe also yields -1 the result is 15.
			int index = workbook.afpe(this, row, column);
			if (index != -1)
			{
				return index;
			}
			return 15;
		}
	}

	internal int AssignedStyleIndex
	{
		get
		{
			return FoundIndex;
		}
		set
		{
			// Out-of-range values are silently ignored: with 20 styles, 25 leaves FoundIndex
			// unchanged, while -1 passes and clears the assignment.
			if (value < workbook.afpy().stg().Count)
			{
				FoundIndex = value;
			}
		}
	}
	#endregion Properties

	#region Methods
	/// <summary>
	/// When shared is true the incoming style is copied through anvu before its first change so the
	/// shared instance stays untouched; shared is then cleared so later sides reuse that one copy.
	/// </summary>
	private CellStyle3 InheritBorders(CellStyle3 style, bool shared)
	{
		// Row 0 has no row above, and a side that already has a border keeps it.
		if (row != 0 && (style.anvl() == null || style.anvt().aadr(BorderFlag.Top).azrq() == 0))
		{
			ChannelGroup above = workbook.afoq().vgt(row - 1, true, false);
			if (above != null && !above.aizk())
			{
				CellRecord3 aboveCell = above.aizt(column);
				if (aboveCell != null)
				{
					CellStyle3 aboveStyle = aboveCell.GetStyle();
					if (aboveStyle.anvl() != null && aboveStyle.anvt().aadr(BorderFlag.Bottom).azrq() != 0)
					{
						if (shared)
						{
							style = new CellStyle3(style.anvu());
							shared = false;
						}
						style.anvt().aadr(BorderFlag.Top).azro(aboveStyle.anvt().aadr(BorderFlag.Bottom).azrq());
						style.anvt().aadr(BorderFlag.Top).azrl.gxs(aboveStyle.anvt().aadr(BorderFlag.Bottom).azrl);
					}
				}
			}
		}

		// Row 1048575 is skipped, so no row after it is looked up.
		if (row != 1048575 && (style.anvl() == null || style.anvt().aadr(BorderFlag.Bottom).azrq() == 0))
		{
			ChannelGroup below = workbook.afoq().vgt(row + 1, true, false);
			if (below != null && !below.aizk())
			{
				CellRecord3 belowCell = below.aizt(column);
				if (belowCell != null)
				{
					CellStyle3 belowStyle = belowCell.GetStyle();
					if (belowStyle.anvl() != null && belowStyle.anvt().aadr(BorderFlag.Top).azrq() != 0)
					{
						if (shared)
						{
							style = new CellStyle3(style.anvu());
							shared = false;
						}
						style.anvt().aadr(BorderFlag.Bottom).azro(belowStyle.anvt().aadr(BorderFlag.Top).azrq());
						style.anvt().aadr(BorderFlag.Bottom).azrl.gxs(belowStyle.anvt().aadr(BorderFlag.Top).azrl);
					}
				}
			}
		}

		ChannelGroup cells = null;
		int index = -1;
		if (column != 0 && (style.anvl() == null || style.anvt().aadr(BorderFlag.Left).azrq() == 0))
		{
			cells = workbook.afoq().vgt(row, true, false);
			if (cells == null)
			{
				index = 0;
			}
			else
			{
				// A positive index means a record sits before this position; it counts as the left
				// neighbour only when its column is exactly column - 1.
				index = cells.aizj(column, 0, cells.aizg() - 1);
				if (index > 0)
				{
					CellRecord3 leftCell = cells.aizn(index - 1);
					if (leftCell.column == column - 1)
					{
						CellStyle3 leftStyle = leftCell.GetStyle();
						if (leftStyle.anvl() != null && leftStyle.anvt().aadr(BorderFlag.Right).azrq() != 0)
						{
							if (shared)
							{
								style = new CellStyle3(style.anvu());
								shared = false;
							}
							style.anvt().aadr(BorderFlag.Left).azro(leftStyle.anvt().aadr(BorderFlag.Right).azrq());
							style.anvt().aadr(BorderFlag.Left).azrl.gxs(leftStyle.anvt().aadr(BorderFlag.Right).azrl);
						}
					}
				}
			}
		}

		// Column 16383 is skipped, so no column after it is looked up.
		if (column == 16383)
		{
			return style;
		}
		if (style.anvl() != null && style.anvt().aadr(BorderFlag.Right).azrq() != 0)
		{
			return style;
		}

		CellRecord3 rightCell = null;
		if (cells != null)
		{
			// The index found for this column is reused: the next entry is the right neighbour
			// only if its column is column + 1. A negative result from aizj instead triggers a
			// fresh search for column + 1.
			if (index >= 0)
			{
				index++;
				if (index < cells.aizg())
				{
					rightCell = cells.aizn(index);
					if (rightCell.column != column + 1)
					{
						rightCell = null;
					}
				}
			}
			else
			{
				index = cells.aizj(column + 1, 0, cells.aizg() - 1);
				if (index >= 0)
				{
					rightCell = cells.aizn(index);
				}
			}
		}
		else if (index < 0)
		{
			cells = workbook.afoq().vgt(row, true, false);
			if (cells != null)
			{
				index = cells.aizj(column + 1, 0, cells.aizg() - 1);
				if (index >= 0)
				{
					rightCell = cells.aizn(index);
				}
			}
		}

		if (rightCell == null)
		{
			return style;
		}
		CellStyle3 rightStyle = rightCell.GetStyle();
		if (rightStyle.anvl() == null || rightStyle.anvt().aadr(BorderFlag.Left).azrq() == 0)
		{
			return style;
		}
		if (shared)
		{
			style = new CellStyle3(style.anvu());
			shared = false;
		}
		style.anvt().aadr(BorderFlag.Right).azro(rightStyle.anvt().aadr(BorderFlag.Left).azrq());
		style.anvt().aadr(BorderFlag.Right).azrl.gxs(rightStyle.anvt().aadr(BorderFlag.Left).azrl);
		return style;
	}

	internal CellStyle3 GetStyle()
	{
		return GetStyle(workbook.afpy().sti());
	}

	internal CellStyle3 GetStyle(CellStyle3 fallback)
	{
		// An explicit 15 returns the fallback without consulting afpe.
		if (FoundIndex == 15)
		{
			return fallback;
		}
		int index = ResolvedStyleIndex;
		if (index == 15 || index < 0)
		{
			return fallback;
		}
		if (index < workbook.afpy().stg().Count)
		{
			return workbook.afpy().stg().aacp(index);
		}
		return fallback;
	}

	internal bool MatchesStyle(ChannelGroup group)
	{
		// Records that carry a Payload never match.
		if (Payload != null)
		{
			return false;
		}
		int index = AssignedStyleIndex;
		if (index == -1)
		{
			return true;
		}
		if (group != null && group.ajaf())
		{
			return index == group.aizv();
		}
		// Without a group style, the column's channel decides: a missing or unassigned channel
		// only matches index 15.
		int channelIndex = workbook.afqd().apwa(column);
		if (channelIndex == -1)
		{
			return index == 15;
		}
		MemoryChannel channel = workbook.afqd().apvv(channelIndex);
		if (channel.IsAssigned())
		{
			return channel.ListIndex() == index;
		}
		return index == 15;
	}

	internal void Calculate(Cell expression, FormulaContext context, bool isolated)
	{
		int key = 16;
		// A null expression, or one for which the parameterless __n4e07408562bedb8b60ce05c1 is
		// true, skips evaluation and is stored directly.
		if (expression != null && !expression.__n4e07408562bedb8b60ce05c1())
		{
			// A new FormulaContext built from the given one receives PrepareContext, so the
			// caller's context is not rewritten.
			if (isolated)
			{
				context = new FormulaContext(context);
				PrepareContext(context);
			}
			// When gvz is false, exceptions pass to the caller; when it is true, failures are
			// logged, the record is marked 2 and gws still runs to balance gwp.
			if (!context.gvz)
			{
				context.gwp(this);
				tpk((byte)1);
				expression = expression.__n4e07408562bedb8b60ce05c1(context);
				context.gws();
			}
			else
			{
				try
				{
					context.gwp(this);
					tpk((byte)1);
					expression = expression.__n4e07408562bedb8b60ce05c1(context);
					context.gws();
				}
				catch (BuildException)
				{
					throw;
				}
				catch (FormulaException ex)
				{
					// Circular references log only the message; other errors also log the code,
					// the book's lfv and this record's tqc.
					if (ex.rhq() == ErrorCode2.CircularReference)
					{
						Logger.ajkn(ex.Message);
					}
					else
					{
						object[] parts = new object[9];
						parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
						parts[1] = ex.rhq();
						parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
						parts[3] = ex.Message;
						parts[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
						parts[5] = Book().lfv();
						parts[6] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
						parts[7] = tqc();
						parts[8] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
						Logger.ajkn(string.Concat(parts));
					}
					tpk((byte)2);
					context.gws();
					// Returning here skips StoreResult, so the previously stored value stays.
					return;
				}
				catch (Exception ex)
				{
					string[] parts = new string[6];
					parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
					parts[1] = Book().lfv();
					parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
					parts[3] = tqc();
					parts[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
					parts[5] = Logger.ajkm(ex);
					Logger.ajkn(string.Concat(parts));
					tpk((byte)2);
					context.gws();
					return;
				}
			}
		}
		StoreResult(expression);
	}

	private void StoreResult(Cell result)
	{
		int key = 7;
		tpk((byte)2);
		CellData data = (CellData)Payload;
		// A null result stores ValueConstants.maq.
		if (result == null)
		{
			data.aezl = ValueConstants.maq;
			return;
		}
		ValueKind2 kind = result.__nc2356069e9d1e79ca9243781();
		if (kind == ValueKind2.Error)
		{
			ErrorConstant error = (ErrorConstant)result;
			if (error.ErrorCode() != CalcError.Num)
			{
				data.aezl = ErrorFactory.xme(error.ErrorCode());
				return;
			}
			// The Num error and non-finite numbers below store the same string from
			// RecordTableEnumerator.b.
			data.aezl = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			return;
		}
		if (kind == ValueKind2.Number)
		{
			double number = ((NumberLiteral)result).Value();
			if (double.IsInfinity(number) || double.IsNaN(number))
			{
				data.aezl = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				return;
			}
			data.aezl = number;
			return;
		}
		data.aezl = result.__nb7a56873cd771f2c446d369b();
	}

	internal bool IsUnresolved(FormulaContext context)
	{
		// States 0 and 1 count as unresolved; 2 and anything else count as resolved.
		switch (tro())
		{
		case 0:
		case 1:
			return true;
		}
		return false;
	}

	internal bool BeginCalculation(FormulaContext context)
	{
		switch (tro())
		{
		case 0:
			return true;
		// State 1 means this record's evaluation began and has not finished, so reaching it again
		// is a cycle: it is logged and marked 2 when gvz is set, and thrown otherwise.
		case 1:
			if (context.gvz)
			{
				Logger.ajkn(DescribeNode(this));
				tpk((byte)2);
				return false;
			}
			throw new FormulaException(ErrorCode2.CircularReference, DescribeNode(this));
		}
		return false;
	}

	internal Cell Evaluate(FormulaContext context)
	{
		Cell result = null;
		if (HasFormulaRecord())
		{
			CellBlock block = BuildCellBlock(context, false);
			if (block != null)
			{
				// The offsets are relative to the block origin: row 12 in a block starting at row
				// 10 gives 2.
				result = ResolveCell(block.odj, context, row - block.odg.addb, column - block.odg.addd);
				if (result == null)
				{
					StoreResult(result);
				}
			}
		}
		else
		{
			PrepareContext(context);
			result = BuildExpression(context, true);
		}
		if (result == null)
		{
			// With no computed result, the stored raw value is converted through asvc instead.
			return FormulaEvaluator2.asvc(RawValue(), context);
		}
		if (result.__n5feceb66ffc86f38d952786c(this))
		{
			result.__n5feceb66ffc86f38d952786c(new NullSink());
		}
		else
		{
			StoreResult(result);
		}
		return result;
	}

	internal Cell GetStoredValue(FormulaContext context)
	{
		return FormulaEvaluator2.asvc(RawValue(), context);
	}

	internal void PrepareContext(FormulaContext context)
	{
		// The reference is compared as object, so gwc is called only when a different instance is
		// attached.
		if ((object)context.gvr != (object)workbook.afor())
		{
			context.gwc(workbook.afor());
		}
		context.gvs = this;
		context.gvo = RecordFlag.None;
		context.gvt = row;
		context.gvu = column;
		// gvv and gvw are 1 for records with a formula record and 0 otherwise.
		if (HasFormulaRecord())
		{
			context.gvv = 1;
			context.gvw = 1;
			return;
		}
		context.gvv = 0;
		context.gvw = 0;
	}
	#endregion Methods
}
