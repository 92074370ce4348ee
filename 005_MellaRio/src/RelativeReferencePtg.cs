/*
 * Represents a formula cell reference whose row and column are stored as offsets from an anchor
 * cell rather than as fixed positions. The coordinate constructor subtracts the anchor cell from
 * an absolute reference. ConvertSharedToken adds a target cell back to build a plain
 * SharedReferenceToken. ToString adds the given cell when rendering the reference as text. The
 * three token codes on the class map to indexes 1 to 3, so the converted token keeps the same
 * variant.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[global::System.CLSCompliant (false)]
[FormulaTokenAttribute(global::MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRefN2)]
[FormulaTokenAttribute(global::MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRefN3)]
[FormulaTokenAttribute(global::MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRefN1)]
internal class RelativeReferencePtg:SharedReferenceToken
{
#region Ctor
public RelativeReferencePtg()
{
}
public RelativeReferencePtg(global::MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, ExcelVersion version)
:base(provider,offset,version)
{
}
public RelativeReferencePtg(int row, int column ,string strLeftColumn,string strRightColumn,bool rowRelative)
{
    this.InitializeReference(row, column, strLeftColumn, strRightColumn, rowRelative);
    
    // Turns the position set by InitializeReference into an offset from the given cell; for
    // example, row 10 built at row 7 stores 3.
    SetColumnIndex( GetColumnIndex() - column);
    SetRowIndex( GetRowIndex() - row);
    // Both flags are set to relative whatever the rowRelative argument was.
    base.SetRowRelative(true);
    base.SetColumnRelative(true); 
}

#endregion

#region Methods

public override global::MellaRio.Core.Parser.Biff_Records.Formula.Ptg ConvertSharedToken(global::MellaRio.Core.IWorkbook app,int row,int column)
{
        int newColumnIndex = GetColumnIndex();
        int newRowIndex = GetRowIndex();

        if (IsColumnRelative())
        {
            newColumnIndex = column + newColumnIndex;
        }
        if (IsRowRelative())
        {
            newRowIndex = row + newRowIndex;
        }
        // For the 97-2003 format the sums wrap to a byte column and a 16-bit row, so column 300
        // becomes 44 and row -1 becomes 65535.
        if (app.Version == ExcelVersion.Version97to2003)
        {
            newColumnIndex = (byte)newColumnIndex;
            newRowIndex = (ushort)newRowIndex;
        }

        #region Create Ptg
        // The variant index of this token is passed on so the new token gets the matching code.
        int token = GetTokenIndex(this.TokenCode);
        SharedReferenceToken ptg = new SharedReferenceToken(newRowIndex, newColumnIndex, GetTokenContext());
        ptg.TokenCode = SharedReferenceToken.GetTokenByIndex(token);

        return ptg;
        #endregion
}

public override string ToString(FormulaUtil util, int row, int col, bool fPrintName,NumberFormatInfo provider,bool useR1C1Mode)
{
    int iRow;
    int iColumn;
    short rowOffset, columnOffset;
    rowOffset = (short)GetRowIndex();
    columnOffset = (short)GetColumnIndex();

    if (IsRowRelative())
    {
        // The relative case adds the offset to the given cell, subtracts one and takes the
        // absolute value; row 5 with offset 2 gives row index 6.
        iRow = System.Math.Abs(row + rowOffset - 1);
    }
    else
    {
        iRow = GetRowIndex();
    }

    if (IsColumnRelative())
    {
        iColumn = System.Math.Abs(col + columnOffset - 1);
    }
    else
    {
        iColumn = GetColumnIndex();
    }

    return SharedReferenceToken.FormatCellReference(row,col,iRow,iColumn,IsRowRelative(),IsColumnRelative(),fPrintName); 
}

#endregion


	public static int GetTokenIndex (FormulaToken token)
	{
		if (token == global::MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRefN1)
		{
			return 1;
		}
		if (token == global::MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRefN2)
		{
			return 2;
		}
		if (token == global::MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRefN3)
		{
			return 3;
		}
		// Only the three codes on the class map to an index; any other token throws.
		throw new ArgumentOutOfRangeException();
	}

	public static FormulaToken GetTokenByIndex (int index)
	{
		switch (index)
		{
		case 1:
			return global::MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRefN1;
		case 2:
			return global::MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRefN2;
		case 3:
			return global::MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRefN3;
		}
		// Any index other than 1, 2 or 3 throws.
		throw new ArgumentOutOfRangeException();
	}
}
