/*
 * Decodes a fixed 14-byte structured reference to a column range of a CellBlock, either into an
 * AreaReference for evaluation or into formula text. ParseFormula and AppendTo read the same
 * fields: an index resolved through srd() to a book and a sheet, a flags word, a table id looked
 * up with szr, and first and last column indices relative to the block. A failed lookup yields
 * EmptyValue.tea from ParseFormula and "#REF!" from AppendTo. Shift and Bind call ParseFormula on
 * every call and delegate to the expression it returns.
 */
using System;
using System.Text;

internal class BiffFormulaRecord : SubrecordToken
{
	/// <summary>
	/// The 14 passed to the base matches the fields read below, which reach up to offset+13 (the
	/// last column at offset+12).
	/// </summary>
	public BiffFormulaRecord(byte[] data, int offset)
		: base(data, offset, 14)
	{
	}

	public override ArgumentIndex EmptyValue(EvalContext context)
	{
		return default(ArgumentIndex);
	}

	public override FormulaExpression ParseFormula(EvalContext context)
	{
		byte[] data = Data();
		int offset = Offset();
		SheetTable sheetTable = context.gwb();
		ushort index = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = sheetTable.srd().lwa(index);
		int sheetIndex = sheetTable.srd().lvz(index);
		// Only references whose lwa result equals srh() resolve; other books, and sheet indices
		// below 0 or above Count, yield the empty value.
		if (bookIndex != sheetTable.srh() || sheetIndex < 0 || sheetIndex > sheetTable.Count)
		{
			return global::EmptyValue.tea;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellBlock block = sheetTable.sqv(sheetIndex).lgg().szr(tableId);
		// A nonzero 0x30 bit pair in the byte at offset+5, which lies inside the flags word, also
		// rejects the reference.
		if (block == null || (data[offset + 5] & 0x30) != 0)
		{
			return global::EmptyValue.tea;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= block.qhc().Count)
		{
			return global::EmptyValue.tea;
		}
		// Stored columns are relative to qgx(); for example, qgx() 3 with stored columns 0 and 2
		// gives absolute columns 3 to 5.
		firstColumn = block.qgx() + firstColumn;
		lastColumn = block.qgx() + lastColumn;
		int firstRow = block.qgw();
		int lastRow = block.qgz();
		// Bits 0-1 give columnKind and bits 2-6 give rowKind; flags 0x21 gives columnKind 1 and
		// rowKind 8.
		int columnKind = flags & 3;
		int rowKind = (flags >> 2) & 0x1F;
		// rowKind 8 narrows to the single row qgz() and fails when qht() is false; rowKind 16 uses
		// the evaluating row gvq.
		if (rowKind == 8)
		{
			if (!block.qht())
			{
				return global::EmptyValue.tea;
			}
			firstRow = lastRow = block.qgz();
		}
		else if (rowKind == 16)
		{
			firstRow = lastRow = context.gvq;
		}
		else
		{
			// Otherwise the rows span qgw() to qgz(), trimmed by one at the top when qhd() holds
			// and by one at the bottom when qha() holds.
			if (block.qhd())
			{
				firstRow++;
			}
			if (block.qha())
			{
				lastRow--;
			}
			// columnKind 0 widens the range to every column from qgx() to qhb(), ignoring the
			// stored columns.
			if (columnKind == 0)
			{
				firstColumn = block.qgx();
				lastColumn = block.qhb();
			}
		}
		return new ReferenceExpression(new AreaReference(sheetTable.srd().lvy(index), firstRow, firstColumn, lastRow, lastColumn));
	}

	public override FormulaExpression Shift(int rowOffset, int columnOffset, EvalContext context)
	{
		return ParseFormula(context).Shift(rowOffset, columnOffset, context);
	}

	public virtual Binding Bind(EvalContext context, ArgumentIndex argument)
	{
		return ParseFormula(context).Bind(context, argument);
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		byte[] data = Data();
		int offset = Offset();
		SheetTable sheetTable = context.gwb();
		ushort index = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = sheetTable.srd().lwa(index);
		int sheetIndex = sheetTable.srd().lvz(index);
		if (bookIndex != sheetTable.srh())
		{
			builder.Append("#REF!");
			return;
		}
		if (sheetIndex < 0 || sheetIndex > sheetTable.Count)
		{
			builder.Append("#REF!");
			return;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellBlock block = sheetTable.sqv(sheetIndex).lgg().szr(tableId);
		if (block == null || (data[offset + 5] & 0x30) != 0)
		{
			builder.Append("#REF!");
			return;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= block.qhc().Count)
		{
			builder.Append("");
		}
		// Unlike ParseFormula, AppendTo keeps columns relative and uses them as indices into
		// qhc(); a last column past the end collapses to the first.
		if (lastColumn >= block.qhc().Count)
		{
			lastColumn = firstColumn;
		}
		int columnKind = flags & 3;
		int rowKind = (flags >> 2) & 0x1F;
		if (rowKind == 8)
		{
			builder.Append(block.qik());
			builder.Append('[');
			builder.Append('[');
			builder.Append("");
			builder.Append("");
			builder.Append(FormulaFormatter.jtw(block.qhc().askd(firstColumn).zmf()));
			builder.Append("");
			if (lastColumn != firstColumn)
			{
				builder.Append("");
				builder.Append(FormulaFormatter.jtw(block.qhc().askd(lastColumn).zmf()));
				builder.Append("");
			}
			builder.Append("");
			return;
		}
		if (rowKind == 16)
		{
			builder.Append(block.qik());
			builder.Append('[');
			builder.Append('[');
			builder.Append("");
			builder.Append("");
			builder.Append(FormulaFormatter.jtw(block.qhc().askd(firstColumn).zmf()));
			builder.Append("");
			if (lastColumn != firstColumn)
			{
				builder.Append("");
				builder.Append(FormulaFormatter.jtw(block.qhc().askd(lastColumn).zmf()));
				builder.Append("");
			}
			builder.Append("");
			return;
		}
		if (columnKind == 0)
		{
			builder.Append(block.qik());
			builder.Append("");
			return;
		}
		// The qik() prefix is dropped only when the evaluating cell (sheet gvu, row gvq, column
		// gvr) lies within the block's row and column bounds.
		bool insideTable = context.gvu == sheetIndex
			&& context.gvq >= block.qgw()
			&& context.gvq <= block.qgz()
			&& context.gvr >= block.qgx()
			&& context.gvr <= block.qhb();
		if (!insideTable)
		{
			builder.Append(block.qik());
		}
		builder.Append('[');
		// A multi-column range nests a second bracket around both column names; a single column
		// appends one name.
		if (firstColumn != lastColumn)
		{
			builder.Append('[');
			builder.Append(FormulaFormatter.jtw(block.qhc().askd(firstColumn).zmf()));
			builder.Append("");
			builder.Append(FormulaFormatter.jtw(block.qhc().askd(lastColumn).zmf()));
			builder.Append(']');
		}
		else
		{
			builder.Append(FormulaFormatter.jtw(block.qhc().askd(firstColumn).zmf()));
		}
		builder.Append(']');
	}
}
