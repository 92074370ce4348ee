/*
 * Resolves a cell's style and value. ParseFormula fills each empty top, bottom, left or right
 * property of a style with the facing property of the neighbouring cell, using BuildFormula for
 * each neighbour. BuildFormula, AdjustReference and ComputeSlot choose a style from the workbook
 * list by a cached or looked-up slot, with 15 as the fallback. WriteValue evaluates a cell while
 * the flag is 1 and stores the result through StoreValue, which sets the flag to 2. ValidateWrite
 * treats a flag of 1 as a circular reference.
 */
using System;

internal partial class Cell5 {
	/// <summary>
	/// When shared is true the style is copied before its first change, so a style that other cells
	/// use is never edited in place. Each side is copied only when this style has no value of its
	/// own there.
	/// </summary>
	private CellStyle4 ParseFormula(CellStyle4 style, bool shared) {
		// Row 0 has no row above it. A neighbour only counts if its facing side (Bottom here) is
		// non-zero.
		if (Row != 0 && (style.apaz() == null || style.apba().aayy(PropertyKind3.Top).bbar() == 0))
		{
			CellRange7 above = workbook.agoy().wbs(Row - 1, true, false);
			if (above != null && !above.akcl())
			{
				Cell5 upper = above.akcd((int)Column);
				if (upper != null)
				{
					CellStyle4 upperStyle = upper.BuildFormula();
					if (upperStyle.apaz() != null && upperStyle.apba().aayy(PropertyKind3.Bottom).bbar() != 0)
					{
						if (shared)
						{
							style = new CellStyle4(style.apbb());
							shared = false;
						}
						style.apba().aayy(PropertyKind3.Top).bbas(upperStyle.apba().aayy(PropertyKind3.Bottom).bbar());
						style.apba().aayy(PropertyKind3.Top).bban.gyx(upperStyle.apba().aayy(PropertyKind3.Bottom).bban);
					}
				}
			}
		}

		// 1048575 is the highest row index checked, so no row below it is fetched.
		if (Row != 1048575 && (style.apaz() == null || style.apba().aayy(PropertyKind3.Bottom).bbar() == 0))
		{
			CellRange7 below = workbook.agoy().wbs(Row + 1, true, false);
			if (below != null && !below.akcl())
			{
				Cell5 lower = below.akcd((int)Column);
				if (lower != null)
				{
					CellStyle4 lowerStyle = lower.BuildFormula();
					if (lowerStyle.apaz() != null && lowerStyle.apba().aayy(PropertyKind3.Top).bbar() != 0)
					{
						if (shared)
						{
							style = new CellStyle4(style.apbb());
							shared = false;
						}
						style.apba().aayy(PropertyKind3.Bottom).bbas(lowerStyle.apba().aayy(PropertyKind3.Top).bbar());
						style.apba().aayy(PropertyKind3.Bottom).bban.gyx(lowerStyle.apba().aayy(PropertyKind3.Top).bban);
					}
				}
			}
		}

		CellRange7 row = null;
		int index = -1;
		// The row and index kept here are reused by the right-neighbour search below, which avoids
		// a second lookup.
		if (Column != 0 && (style.apaz() == null || style.apba().aayy(PropertyKind3.Left).bbar() == 0))
		{
			row = workbook.agoy().wbs(Row, true, false);
			if (row == null)
			{
				// With no row, index becomes 0 instead of -1, so the right-neighbour code below
				// skips its fetch. A missing row has no cells.
				index = 0;
			}
			else
			{
				// The left neighbour is the entry before the search result, and only if its column
				// is exactly one less. Entries may skip columns.
				index = row.akbx((int)Column, 0, row.akbu() - 1);
				if (index > 0)
				{
					Cell5 left = row.akby(index - 1);
					if (left.Column == Column - 1)
					{
						CellStyle4 leftStyle = left.BuildFormula();
						if (leftStyle.apaz() != null && leftStyle.apba().aayy(PropertyKind3.Right).bbar() != 0)
						{
							if (shared)
							{
								style = new CellStyle4(style.apbb());
								shared = false;
							}
							style.apba().aayy(PropertyKind3.Left).bbas(leftStyle.apba().aayy(PropertyKind3.Right).bbar());
							style.apba().aayy(PropertyKind3.Left).bban.gyx(leftStyle.apba().aayy(PropertyKind3.Right).bban);
						}
					}
				}
			}
		}

		// 16383 is the highest column index checked, so no right neighbour is looked up.
		if (Column == 16383)
			return style;
		if (style.apaz() != null && style.apba().aayy(PropertyKind3.Right).bbar() != 0)
			return style;

		Cell5 right = null;
		if (row != null)
		{
			// The earlier search ran, so the entry one past it is checked. For example, if Column
			// is 4 and index was 3, entry 4 is used only if its column is 5.
			if (index >= 0)
			{
				index++;
				if (index < row.akbu())
				{
					right = row.akby(index);
					if (right.Column != Column + 1)
						right = null;
				}
			}
			else
			{
				// Here the row was fetched but the earlier index was negative, so Column + 1 is
				// searched for directly.
				index = row.akbx(Column + 1, 0, row.akbu() - 1);
				if (index >= 0)
					right = row.akby(index);
			}
		}
		else if (index < 0)
		{
			row = workbook.agoy().wbs(Row, true, false);
			if (row != null)
			{
				index = row.akbx(Column + 1, 0, row.akbu() - 1);
				if (index >= 0)
					right = row.akby(index);
			}
		}

		if (right == null)
			return style;
		CellStyle4 rightStyle = right.BuildFormula();
		if (rightStyle.apaz() == null || rightStyle.apba().aayy(PropertyKind3.Left).bbar() == 0)
			return style;
		if (shared)
		{
			style = new CellStyle4(style.apbb());
			shared = false;
		}
		style.apba().aayy(PropertyKind3.Right).bbas(rightStyle.apba().aayy(PropertyKind3.Left).bbar());
		style.apba().aayy(PropertyKind3.Right).bban.gyx(rightStyle.apba().aayy(PropertyKind3.Left).bban);
		return style;
	}

	internal CellStyle4 BuildFormula() {
		return this.AdjustReference(this.workbook.agqe().tdn());
	}

	/// <summary>
	/// A cached slot of 15, or a computed slot of 15 or below zero, keeps the given default. A slot
	/// past the end of the list also keeps the default.
	/// </summary>
	internal CellStyle4 AdjustReference(CellStyle4 style) {
		if (CompareResult == 15)
			return style;
		int slot = this.ComputeSlot();
		if (slot == 15 || slot < 0)
			return style;
		if (slot < workbook.agqe().tdl().Count)
			return this.workbook.agqe().tdl().aaxz(slot);
		return style;
	}

	internal bool HasSlot() {
		if (this.CompareResult != -1)
			return this.CompareResult != 15;
		return false;
	}

	public int Index() {
		return this.ComputeSlot();
	}

	/// <summary>
	/// -1 means nothing is cached. The workbook lookup is tried next, and if it also gives -1 the
	/// result is 15.
	/// </summary>
	internal int ComputeSlot() {
		if (this.CompareResult != -1)
			return this.CompareResult;
		int slot = this.workbook.agpl(this, this.Row, (int) this.Column);
		if (slot != -1)
			return slot;
		return 15;
	}

	internal int Slot() {
		return this.CompareResult;
	}

	/// <summary>
	/// Slots outside the workbook list are ignored, so the cached value always indexes a real entry
	/// or stays unchanged.
	/// </summary>
	internal void SetSlot(int slot) {
		if (slot >= workbook.agqe().tdl().Count)
			return;
		this.CompareResult = slot;
	}

	/// <summary>
	/// Only cells with a null Value can match. An uncached slot matches anything. Otherwise the
	/// slot is compared with the range's slot when the range supplies one, and with the column's
	/// slot when the column has one. In all other cases the slot must be 15.
	/// </summary>
	internal bool MatchesRange(CellRange7 range) {
		if (Value != null)
			return false;
		int slot = this.Slot();
		if (slot == -1)
			return true;
		if (range != null && range.akch())
			return slot == range.akcg();
		int columnIndex = workbook.agqj().arck(Column);
		if (columnIndex == -1)
			return slot == 15;
		ColumnInfo3 column = workbook.agqj().arcg(columnIndex);
		if (!column.xuu())
			return slot == 15;
		return column.xul() == slot;
	}

	internal void WriteValue(Cell value, EvalContext3 context, bool copyContext) {
		if (value != null && !value.__n4e07408562bedb8b60ce05c1())
		{
			// Copying the context and attaching it to this cell keeps the caller's context
			// unchanged.
			if (copyContext)
			{
				context = new EvalContext3(context);
				this.Attach(context);
			}
			// When gxe is false, evaluation errors propagate to the caller. When it is true, they
			// are logged, the cell is marked done (flag 2) and no value is stored.
			if (!context.gxe)
			{
				context.gxn(this);
				// Flag 1 marks this cell as being evaluated. Reading it again during this time is
				// reported by ValidateWrite as a circular reference.
				this.SetFlags(1);
				value = value.__n4e07408562bedb8b60ce05c1(context);
				context.gxw();
			}
			else
			{
				try
				{
					context.gxn(this);
					this.SetFlags(1);
					value = value.__n4e07408562bedb8b60ce05c1(context);
					context.gxw();
				}
				catch (InvalidRecordException)
				{
					// Invalid record errors are rethrown before the broader handlers below can
					// catch them.
					throw;
				}
				catch (SpreadsheetException ex)
				{
					if (ex.rre() == ErrorCode.CircularReference)
					{
						Diagnostics2.aknb(ex.Message);
					}
					else
					{
						Diagnostics2.aknb(string.Concat(new object[] {
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
							ex.rre(),
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
							ex.Message,
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
							this.Workbook().lnd(),
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
							this.Address(),
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)
						}));
					}
					this.SetFlags(2);
					context.gxw();
					return;
				}
				catch (Exception ex)
				{
					Diagnostics2.aknb(string.Concat(new string[] {
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
						this.Workbook().lnd(),
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
						this.Address(),
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
						Diagnostics2.akna(ex)
					}));
					this.SetFlags(2);
					context.gxw();
					return;
				}
			}
		}
		this.StoreValue(value);
	}

	private void StoreValue(Cell result) {
		// Setting the flag to 2 marks the cell finished. A null result sets a fixed member value.
		this.SetFlags(2);
		CellData3 data = (CellData3)this.Value;
		if (result == null)
		{
			data.afzt = Alignment.mia;
			return;
		}
		ValueKind kind = result.__n98010bd9270f9b100b6214a2();
		if (kind == ValueKind.Error)
		{
			CommonErrors error = (CommonErrors)(object)result;
			// Num errors, and numbers that are infinite or NaN, all store the same string. Other
			// errors store text built from their token.
			if (error.tpf() != FormulaToken2.Num)
				data.afzt = TextHelper.yhc(error.tpf());
			else
				data.afzt = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
			return;
		}
		if (kind == ValueKind.Number)
		{
			double number = ((EvaluatedValue)(object)result).Value();
			if (double.IsInfinity(number) || double.IsNaN(number))
				data.afzt = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
			else
				data.afzt = number;
			return;
		}
		data.afzt = result.__n0e17daca5f3e175f448bacac();
	}

	internal bool CanRead(EvalContext3 context) {
		switch (Flags())
		{
			case 0:
			case 1:
				return true;
		}
		return false;
	}

	internal bool ValidateWrite(EvalContext3 context) {
		switch (this.Flags())
		{
			case 0:
				// Flag 0 allows the write. Flag 1 means the cell is already being evaluated: it
				// throws if gxe is false, or logs and marks the cell done if gxe is true. Flag 2
				// refuses the write.
				return true;
			case 1:
				if (!context.gxe)
					throw new SpreadsheetException(ErrorCode.CircularReference, this.FormatNode(this));
				Diagnostics2.aknb(this.FormatNode(this));
				this.SetFlags(2);
				return false;
		}
		return false;
	}

	internal Cell ReadValue(EvalContext3 context) {
		Cell result = null;
		if (!this.IsReadOnly())
		{
			this.Attach(context);
			result = this.LoadCell(context, true);
		}
		else
		{
			// Read-only cells resolve from a record. The row and column offsets are taken relative
			// to the record's anchor. For example, row 7 with anchor row 5 gives offset 2.
			RecordResult record = this.ReadRecords(context, false);
			if (record != null)
			{
				result = this.ResolveCell(record.oma, context, Row - record.olx.aedf, Column - record.olx.aedh);
				if (result == null)
					this.StoreValue(result);
			}
		}
		// If nothing was resolved, the stored value is converted instead.
		if (result == null)
			return CellValueConverter.FromObject(this.UnwrappedValue(), context);
		if (!result.__n5feceb66ffc86f38d952786c(this))
			this.StoreValue(result);
		else
			result.__n5feceb66ffc86f38d952786c(new EvalContext2());
		return result;
	}

	internal Cell CreateValue(EvalContext3 context) {
		return CellValueConverter.FromObject(this.UnwrappedValue(), context);
	}

	internal void Attach(EvalContext3 context) {
		// The context's workbook field is replaced only when it refers to a different object.
		if ((object)context.gww != (object)this.workbook.agoz())
			context.gxh(this.workbook.agoz());
		context.gwx = this;
		context.gwt = DataType.Cell;
		context.gwy = Row;
		context.gwz = Column;
		// Read-only cells set both counters to 1, and other cells set them to 0.
		if (this.IsReadOnly())
		{
			context.gxa = 1;
			context.gxb = 1;
			return;
		}
		context.gxa = 0;
		context.gxb = 0;
	}
}
