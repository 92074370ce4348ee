/*
 * Holds a cell's raw record bytes in Value and keeps a duplicate-free list of child cells. The
 * cell writes its result either straight from those bytes or by following a range reference in
 * them to a source cell, whose record is parsed and written. QueueRecord builds an evaluation
 * context from its flags, resets the state to 0 and calls ProcessRecord, which sends read-only
 * cells to ReadRecords. Both paths cache parsed results in the context under a key built from the
 * referenced coordinates, so cells that share a multi-cell source reuse one parse. Most failure
 * paths mark the affected cells with state 2, and SaveRecords serializes content through
 * ObjectDecoder.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class Cell5
{
	private int Row;

	private short Column;


	/// <summary>
	/// Owner returns this field as it is, while Workbook and the evaluation context both go through
	/// its agoz().
	/// </summary>
	private Worksheet2 workbook;

	/// <summary>
	/// ProcessRecord and ReadRecords cast this to CellData3 to read its afzr bytes, so a value of
	/// any other type throws InvalidCastException there.
	/// </summary>
	internal object Value;

	/// <summary>
	/// Stays null until AddChild accepts a first child, and every reader checks for that.
	/// </summary>
	internal ArrayList Children;

	/// <summary>
	/// Returns null rather than an empty enumerator when no child has been added, so callers must
	/// test the result.
	/// </summary>
	public IEnumerator GetChildEnumerator()
	{
		if (Children == null)
		{
			return null;
		}
		return Children.GetEnumerator();
	}

	/// <summary>
	/// Ignores null, the cell itself and children already in the list, and does nothing when the
	/// check through workbook returns false.
	/// </summary>
	internal void AddChild(Cell5 child)
	{
		if (child == null)
		{
			return;
		}
		if (!workbook.agqe().tby().afmz().zpx())
		{
			return;
		}
		if (child == this)
		{
			return;
		}
		if (Children == null)
		{
			Children = new ArrayList();
		}
		if (!Children.Contains(child))
		{
			Children.Add(child);
		}
	}

	/// <summary>
	/// Does nothing before any child exists, and ArrayList.Remove leaves the list unchanged when
	/// the child is absent.
	/// </summary>
	internal void RemoveChild(Cell5 child)
	{
		if (Children == null)
		{
			return;
		}
		Children.Remove(child);
	}

	internal void ClearChildren()
	{
		if (Children == null)
		{
			return;
		}
		Children.Clear();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList Cells()
	{
		return workbook.agqe().tby().afmi.xmw(workbook.agoz(), Row, Column);
	}

	internal void QueueRecord(bool update, WriteOptions options, bool force)
	{
		EvalContext3 context = new EvalContext3(workbook.agoz());
		context.gxf = force;
		context.gxh(options);
		context.gxe = update;
		// Resetting to 0 here keeps a state 2 left by an earlier pass from carrying into this one.
		SetState(0);
		ProcessRecord(context);
	}

	internal void ProcessRecord(EvalContext3 context)
	{
		// Read-only cells take the expanding path, which writes values into every cell of the
		// source's bounds and not only into this cell.
		if (IsReadOnly())
		{
			ReadRecords(context, true);
			return;
		}
		Attach(context);
		RecordCursor cursor = new RecordCursor(context);
		byte[] data = ((CellData3)Value).afzr;
		Cell cell = cursor.tpl(data, 0, -1, true);
		// A non-null parse means the bytes hold the cell directly and need no reference lookup.
		if (cell != null)
		{
			WriteValue(cell, context, false);
			return;
		}
		RecordStreamReader2 reader = cursor.tpl();
		reader.__n5feceb66ffc86f38d952786c(data, 0, -1);
		if (!reader.HasRemaining)
		{
			SetState(2);
			return;
		}
		byte kind = data[reader.Position];
		// Only kind byte 1, a range reference, is handled, and any other kind marks the cell
		// failed.
		if (kind != 1)
		{
			if (Diagnostics2.aknb())
			{
				Diagnostics2.aknb(AppendNodeDescription(null, this).Append(RecordTableEnumerator.b("", 0)).Append(kind).Append(']').ToString());
			}
			SetState(2);
			return;
		}
		CellRange6 range = reader.__n5feceb66ffc86f38d952786c(context);
		// The range must use up the payload, so trailing bytes count as malformed.
		if (reader.HasRemaining)
		{
			if (Diagnostics2.aknb())
			{
				Diagnostics2.aknb(AppendNodeDescription(null, this).Append(RecordTableEnumerator.b("", 0)).ToString());
			}
			SetState(2);
			return;
		}
		object key = context.gxs(context.gxc, range.adsk(), range.adsn());
		CellState state = (CellState)context.gxl(key);
		if (state != null)
		{
			cell = state.tpg;
			// The cached cell is shifted by this cell's offset from the last user. For example, a
			// stored row 3 and Row 5 shift it two rows down, and storing 5 makes the next cell
			// shift relative to this one.
			cell.__n5feceb66ffc86f38d952786c(Row - state.tph, Column - state.tpi);
			state.tph = Row;
			state.tpi = Column;
			WriteValue(cell, context, false);
			return;
		}
		Cell5 source = workbook.agpi(range.adsk(), range.adsn());
		// A reference back to this cell passes even without content, but any other source must
		// have content.
		if (source == null || (source != this && !source.HasContent()))
		{
			if (Diagnostics2.aknb())
			{
				Diagnostics2.aknb(AppendNodeDescription(null, this).Append(RecordTableEnumerator.b("", 0)).ToString());
			}
			SetState(2);
			return;
		}
		CellRecord record = source.Content();
		if (record == null)
		{
			if (Diagnostics2.aknb())
			{
				Diagnostics2.aknb(AppendNodeDescription(null, this).Append(RecordTableEnumerator.b("", 0)).ToString());
			}
			SetState(2);
			return;
		}
		cell = cursor.tpl(record.Data(), 0, -1, true);
		// Caching happens only when the bounds span more than one column or row, since a
		// single-cell source has no other cells to share it.
		if (record.Range().aedg > record.Range().FirstColumn || record.Range().aedi > record.Range().FirstRow)
		{
			state = new CellState(record.Range(), cell);
			context.gxh(key, state);
		}
		WriteValue(cell, context, false);
	}

	private RecordResult ReadRecords(EvalContext3 context, bool expand)
	{
		Attach(context);
		RecordCursor cursor = new RecordCursor(context);
		RecordStreamReader2 reader = cursor.tpl();
		byte[] data = ((CellData3)Value).afzr;
		reader.__n5feceb66ffc86f38d952786c(data, 0, -1);
		CellRange6 range = reader.__n5feceb66ffc86f38d952786c(context);
		Cell5 source = workbook.agpi(range.adsk(), range.adsn());
		if (source == null || !source.HasContent())
		{
			SetState(2);
			return null;
		}
		context.gwy = range.adsk();
		context.gwz = (short)range.adsn();
		CellRecord record = source.Content();
		CellRange4 bounds = record.Range();
		int firstColumn = bounds.FirstColumn;
		int firstRow = bounds.FirstRow;
		// Bounds are inclusive. For example, columns 2 to 4 give a width of 4 - 2 + 1 = 3.
		context.gxa = bounds.aedg - firstColumn + 1;
		context.gxb = (short)(bounds.aedi - firstRow + 1);
		object key = context.gxs(context.gwy, context.gwz, context.gxc);
		IRecordItem result = context.gxl(key);
		Binding binding = null;
		if (result == null)
		{
			Cell formula = cursor.tpl(record.Data(), 0, -1, true);
			int flags = source.Flags();
			// Flag 1 throws unless the context is updating, in which case it is logged and treated
			// as 2. Flag 2 is logged, and both messages name this cell's address when the source
			// is a different cell.
			switch (flags)
			{
				case 1:
					if (context.gxe)
					{
						Diagnostics2.aknb(FormatNode(source));
						flags = 2;
					}
					else
					{
						string message = FormatNode(source);
						string location = "";
						if (source != this)
						{
							location = RecordTableEnumerator.b("", 19) + Address();
						}
						throw new SpreadsheetException(ErrorCode.FormulaError, message + location);
					}
					break;
				case 2:
					{
						string prefix = RecordTableEnumerator.b("", 19);
						string message = FormatNode(source);
						string location = "";
						if (source != this)
						{
							location = RecordTableEnumerator.b("", 19) + Address();
						}
						Diagnostics2.aknb(prefix + message + location);
					}
					break;
			}
			// With no formula or an error flag, every cell in the bounds is marked 2 and nothing
			// is returned.
			if (formula == null || flags == 2)
			{
				for (int column = 0; column < context.gxa; column++)
				{
					CellRange7 line = workbook.agoy().wbu(firstColumn + column);
					for (int row = 0; row < context.gxb; row++)
					{
						line.akcc(firstRow + row).SetState(2);
					}
				}
				return null;
			}
			context.gxn(source);
			source.SetState(1);
			binding = formula.__n5feceb66ffc86f38d952786c(context, ReferenceKind.Array);
			// Follows nested references until a value kind is reached. It stops when the inner
			// cell is missing or is the formula itself, which prevents an endless loop.
			while (binding.__n2c624232cdd221771294dfbb() && formula.__n5feceb66ffc86f38d952786c(context) != ReferenceKind.Value)
			{
				Cell inner = binding.__n0b918943df0962bc7a1824c0(0, 0);
				if (inner == null || inner == formula)
				{
					break;
				}
				formula = inner.__nd4735e3a265e16eee03f5971(context);
				if (formula == null)
				{
					binding = new CellResult((Cell)null);
					break;
				}
				binding = formula.__n5feceb66ffc86f38d952786c(context, ReferenceKind.Value);
			}
			source.SetState(0);
			context.gxw();
			switch (binding.__nd59eced1ded07f84c145592f())
			{
				case ValueKind.Reference:
				case ValueKind.Area:
				case ValueKind.Area3D:
					// Reference results are cached when this call does not expand or when the
					// bounds hold more than one cell.
					if (!expand || context.gxa > 1 || context.gxb > 1)
					{
						result = new RecordResult(bounds, binding);
						context.gxh(key, result);
					}
					break;
				default:
					// Any non-reference result is always written out, whatever the caller asked.
					expand = true;
					break;
			}
		}
		if (!expand)
		{
			return (RecordResult)result;
		}
		for (int column = 0; column < context.gxa; column++)
		{
			CellRange7 line = workbook.agoy().wbu(firstColumn + column);
			for (int row = 0; row < context.gxb; row++)
			{
				Cell5 target = line.akcc(firstRow + row);
				// Only cells whose Flags() is 0 are overwritten, so flagged cells keep their
				// current value.
				if (target.Flags() == 0)
				{
					target.WriteValue(ResolveCell(binding, context, column, row), context, false);
				}
			}
		}
		if (result != null)
		{
			context.gxh(key);
		}
		return null;
	}

	private string FormatNode(Cell5 node)
	{
		return AppendNodeDescription(new System.Text.StringBuilder().Append(RecordTableEnumerator.b("", 3)), node).ToString();
	}

	/// <summary>
	/// Creates a builder when given null, which lets callers write the description alone or after a
	/// prefix.
	/// </summary>
	private System.Text.StringBuilder AppendNodeDescription(System.Text.StringBuilder builder, Cell5 node)
	{
		if (builder == null)
		{
			builder = new System.Text.StringBuilder();
		}
		builder.Append(node.workbook.agoz().lnd()).Append(RecordTableEnumerator.b("", 4)).Append(node.Address());
		return builder;
	}

	private Cell ResolveCell(Binding binding, EvalContext3 context, int column, int row)
	{
		Cell cell = CellValueConverter.FetchRange(binding, context, ReferenceKind.Value, column, row);
		// Keeps resolving the cell at this column and row offset until it yields a value kind, and
		// returns null when resolution fails.
		while (cell != null && cell.__n5feceb66ffc86f38d952786c(context) != ReferenceKind.Value)
		{
			cell = cell.__nd4735e3a265e16eee03f5971(context);
			if (cell == null)
			{
				return null;
			}
			binding = cell.__n5feceb66ffc86f38d952786c(context, ReferenceKind.Value);
			// A binding whose first cell is the cell itself would loop forever, so that cell is
			// returned as it is.
			if (binding.__n2c624232cdd221771294dfbb() && binding.__n0b918943df0962bc7a1824c0(0, 0) == cell)
			{
				return cell;
			}
			cell = CellValueConverter.FetchRange(binding, context, ReferenceKind.Value, column, row);
		}
		return cell;
	}

	internal void SaveRecords(bool ignoreErrors, WriteOptions options)
	{
		if (!HasContent())
		{
			return;
		}
		try
		{
			ObjectDecoder decoder = new ObjectDecoder(workbook.agqe().tby());
			decoder.akoj(ignoreErrors, options);
			decoder.akoj(SerializerFlag.Formula);
			object o = decoder.akoj(this);
			// The decoded object replaces the value through SetDecodedValue with state 2.
			SetDecodedValue(o, 2);
		}
		catch (Exception ex)
		{
			// With ignoreErrors set, the exception is swallowed and the value stays unchanged.
			// Otherwise it is rethrown with the cell address and workbook text appended.
			if (!ignoreErrors)
			{
				string text = Diagnostics2.akna(ex) + RecordTableEnumerator.b("", 18) + Address() + RecordTableEnumerator.b("", 18) + workbook.agoz().lnd();
				throw new SpreadsheetException(ErrorCode.FormulaError, text);
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Worksheet2 Owner()
	{
		return workbook;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Workbook2 Workbook()
	{
		return workbook.agoz();
	}
}
