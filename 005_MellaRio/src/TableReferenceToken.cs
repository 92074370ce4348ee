/*
 * Resolves and prints a structured reference to table columns stored in a 14-byte token. Parse and
 * WriteTo read the same fields: an extern-sheet index at offset 2, flags at 4, a table id at 6,
 * and two column offsets at 10 and 12 that are relative to the table's first column. Parse builds
 * a RangeReferenceToken over concrete rows and columns, or returns EmptyValue when the token can't
 * be resolved. GetElement and GetReader evaluate through Parse, while WriteTo emits text.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Expression;

#region TableReferenceToken
internal class TableReferenceToken : ByteSegment
{
	#region Construction

	public TableReferenceToken(byte[] data, int dataPos) : base(data, dataPos, 14)
	{
	}

	#endregion
	
	#region Methods

	  
    /// <summary>
    /// Reports a reference class whatever the context.
    /// </summary>
    public override ReferenceKind GetValueClass(EvalContext context)
    {
      return ReferenceKind.Reference;
    }

    
    public override Expression Parse(EvalContext context)
    {
            byte[] rgce = this.Data();
            int dataPos = this.Offset();

            CellTable book = context.GetWorkbook();
            ushort idx = BitConverter.ToUInt16(rgce, dataPos + 2);
            
            // The extern-sheet index maps to a book and a sheet; a reference into any book other
            // than the local one produces no value.
            int book_index = book.GetExternSheets().GetBookIndex(idx);
            int sheet_index = book.GetExternSheets().GetSheetIndex(idx);

            if (book_index != book.GetLocalBookIndex())
            {
                return EmptyValue.Instance;
            }
            if (sheet_index < 0 || sheet_index > book.Count)
            {
                return EmptyValue.Instance;
            }

            ushort flag = BitConverter.ToUInt16(rgce, dataPos + 4);
  		    int table_id = BitConverter.ToInt32(rgce, dataPos + 6);
            TableInfo table = book.GetSheet(sheet_index).GetTables().FindById(table_id);
            if (table == null)
            {
                return EmptyValue.Instance;
            }

  		    // A token is not resolved if either bit of 0x30 is set in the byte at offset 5.
  		    if ((rgce[dataPos + 5] & 0x30) != 0)
            {
                return EmptyValue.Instance;
  		    }

            int firstCol = BitConverter.ToUInt16(rgce, dataPos + 10);
  		    int lastCol = BitConverter.ToUInt16(rgce, dataPos + 12);
            if (firstCol >= table.Columns().Count)
            {
                return EmptyValue.Instance;
            }

            // Offsets are relative to the table, so with the table starting at column 3 and
            // offsets 1 and 2 the area spans columns 4 to 5.
            firstCol = table.FirstColumn() + firstCol;
            lastCol = table.FirstColumn() + lastCol;
            int firstRow = table.FirstRow();
            int lastRow = table.LastRow();
  		    // flag1 is the low two bits of the flag word and flag2 is the next five bits; flag2
  		    // selects the totals row, the current row or the data body.
  		    int flag1 = flag & 3;
  		    int flag2 = (flag >> 2) & 31;

  		    // A flag2 of 8 targets only the totals row and fails when the table has none; a flag2
  		    // of 16 targets the row of the cell being evaluated.
  		    if (flag2 == 8)
  		    {
  		        if (!table.HasTotalsRow())
  		        {
  		            return EmptyValue.Instance;
  		        }
  		        firstRow = lastRow = table.LastRow();
  		    }
  		    else if (flag2 == 16)
  		    {
  		        firstRow = lastRow = context.Row;
  		    }
  		    else
  		    {
  		        // Otherwise the data body is used: a table on rows 10 to 20 with header and totals
  		        // shown gives rows 11 to 19, and a flag1 of 0 widens the columns to the whole
  		        // table.
  		        if (table.HeaderRowShown())
  		        {
  		            firstRow++;
  		        }
  		        if (table.TotalsRowShown())
  		        {
  		            lastRow--;
  		        }
  		        if (flag1 == 0)
  		        {
  		            firstCol = table.FirstColumn();
  		            lastCol = table.LastColumn();
  		        }
  		    }

            return new RangeReferenceToken(new AreaRef(book.GetExternSheets().GetReference(idx), firstRow, firstCol, lastRow, lastCol));
                
    }

   
    public override Expression GetElement(int sheetIndex, int index, EvalContext context)
    {
            // The area is resolved again on every call, and an unresolved token delegates to
            // EmptyValue.
            return Parse(context).GetElement(sheetIndex, index, context);
    }

    /// <summary>
    /// Returns the cell reader for the area referenced by this token in the specified context.
    /// </summary>
    /// <param name="context">The context from which to resolve the area.</param>
    /// <param name="kind">The kind of reference requested.</param>
    /// <returns>The cell reader for the referenced area.</returns>
    public virtual CellReader GetReader(EvalContext context, ReferenceKind kind)
    {
        return Parse(context).GetReader(context, kind);
    }

   
    public override void WriteTo(System.Text.StringBuilder text, EvalContext context)
    {
            // Runs the same validation as Parse, appending Error.flr wherever Parse would return
            // EmptyValue.
            byte[] rgce = Data();
            int dataPos = Offset();
            
            CellTable book = context.GetWorkbook();
            ushort idx = BitConverter.ToUInt16(rgce, dataPos + 2);
            int book_index = book.GetExternSheets().GetBookIndex(idx);
            int sheet_index = book.GetExternSheets().GetSheetIndex(idx);

            if (book_index != book.GetLocalBookIndex())
            {
                text.Append(Error.flr);
                return;
            }
            if (sheet_index < 0 || sheet_index > book.Count)
            {
                text.Append(Error.flr);
                return;
            }

  		    ushort flag = System.BitConverter.ToUInt16(rgce, dataPos + 4);
            int table_id = System.BitConverter.ToInt32(rgce, dataPos + 6);
            TableInfo val = book.GetSheet(sheet_index).GetTables().FindById(table_id);
            if (val == null)
            {
                text.Append(Error.flr);
                return;
            }

  		    if ((rgce[dataPos + 5] & 0x30) != 0)
  		    {
                text.Append(Error.flr);
                return;
  		    }

  		    // Despite their names, row1Off and row2Off are the column offsets at 10 and 12, read
  		    // as in Parse.
  		    int row1Off = System.BitConverter.ToUInt16(rgce, dataPos + 10);
            int row2Off = System.BitConverter.ToUInt16(rgce, dataPos + 12);
            if (row1Off >= val.Columns().Count)
            {
                text.Append(Error.flr);
            }
            // An out-of-range second offset collapses the reference to the single first column.
            if (row2Off >= val.Columns().Count)
            {
                row2Off = row1Off;
            }

            int flag1 = flag & 3;
            int flag2 = (flag >> 2) & 31;

            // Totals-row and current-row references print the table name and then a doubly
            // bracketed column part; the second column name is added only when it differs from the
            // first.
            if (flag2 == 8 || flag2 == 16)
            {
                text.Append(val.GetName());
                text.Append('[');
                text.Append('[');
                text.Append(Error.flr);
                text.Append(Error.flr);
                text.Append(FormulaWriter.EscapeName(val.Columns().Get(row1Off).GetName()));
                text.Append(Error.flr);
                if (row2Off != row1Off)
                {
                    text.Append(Error.flr);
                    text.Append(FormulaWriter.EscapeName(val.Columns().Get(row2Off).GetName()));
                    text.Append(Error.flr);
                }
                text.Append(Error.flr);
                return;
            }

            // With a flag1 of 0, only the table name and Error.flr are written, with no column
            // part.
            if (flag1 == 0)
            {
                text.Append(val.GetName());
                text.Append(Error.flr);
                return;
            }

            // The table name is left out only when the formula cell is on the same sheet and
            // inside the table's bounds.
            bool sameSheet = context.SheetIndex == sheet_index;
            if (!sameSheet
                || context.Row < val.FirstRow()
                || context.Row > val.LastRow()
                || context.Column < val.FirstColumn()
                || context.Column > val.LastColumn())
            {
                text.Append(val.GetName());
            }

            text.Append('[');
            // Two different columns are written as an inner bracketed pair joined by Error.flr; a
            // single column is written bare inside one pair of brackets.
            if (row1Off != row2Off)
            {
                text.Append('[');
                text.Append(FormulaWriter.EscapeName(val.Columns().Get(row1Off).GetName()));
                text.Append(Error.flr);
                text.Append(FormulaWriter.EscapeName(val.Columns().Get(row2Off).GetName()));
                text.Append(']');
            }
            else
            {
                text.Append(FormulaWriter.EscapeName(val.Columns().Get(row1Off).GetName()));
            }
            text.Append(']');
    }
    #endregion
}
#endregion
