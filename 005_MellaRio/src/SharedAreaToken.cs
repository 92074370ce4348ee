using System;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;

// Represents the Area tokens combined with the relative reference operator
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAreaN2)]
[FormulaTokenAttribute(FormulaToken.tAreaN3)]
[FormulaTokenAttribute(FormulaToken.tAreaN1)]
internal class SharedAreaToken : AreaToken
{
    #region PrivateVars

    private int sharedRow; //used to create relative references for output shared formula
    private int sharedColumn; //used to create relative references for output shared formula

    #endregion PrivateVars

    #region Init
    /// <summary>
    /// Creates a new instance of this class
    /// </summary>
    public SharedAreaToken()
    {

    }

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    public SharedAreaToken(string sheetname, IWorkbook workBook) : base(sheetname, workBook)
    {

    }


    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    /// <param name="rowA"></param>
    /// <param name="rowB"></param>
    /// <param name="colA"></param>
    /// <param name="colB"></param>
    /// <param name="firstRowRel"></param>
    /// <param name="lastRowRel"></param>

    public SharedAreaToken(int rowA, int rowB, string colA, string colB,
          string firstRowRel, string lastRowRel, bool is2DFormat, 
          IWorkbook wbook)
    {
        Initialize(rowA, rowB, colA, colB,
           firstRowRel, lastRowRel, is2DFormat,
           wbook);
        sharedRow = rowA;
        sharedColumn = rowB;
    }

    /// <summary>
    /// Creates a new instance of this class
    /// </summary>
    /// <param name="provider"></param>
    /// <param name="recordSize"></param>
    public SharedAreaToken(DataProvider provider, int recordSize, ExcelVersion version)
        : base(provider, recordSize, version)
    {
    }

    #endregion

    #region Properties
    /// <summary>
    /// Gets/Sets the column index
    /// </summary>
    public new short ColumnIndex
    {
        get { return (short)(ushort)base.ColumnIndex; }
        set { base.ColumnIndex = (ushort)value; }
    }

    /// <summary>
    /// Gets/Sets the row index
    /// </summary>
    public new short RowIndex
    {
        get { return (short)(ushort)base.RowIndex; }
        set { base.RowIndex = (ushort)value; }
    }

    #endregion Properties

    #region Methods

    public override Ptg ConvertSharedToken(IWorkbook sheet, int rowIndex, int colIndex)
    {
        bool wholeRow = IsWholeRow(sheet);
        bool wholeColumn = IsWholeColumn(sheet);

        int row1, row2, col1, col2;

        if (IsFirstColumnRelative() && !wholeRow)
        {
            col1 = colIndex + ColumnIndex;
        }
        else
        {
            col1 = ColumnIndex;
        }

        if (IsFirstRowRelative() && !wholeColumn)
        {
            row1 = rowIndex + FirstRow;
        }
        else
        {
            row1 = FirstRow;
        }

        if (IsLastColumnRelative() && !wholeRow)
        {
            col2 = colIndex + RowIndex;
        }
        else
        {
            col2 = RowIndex;
        }

        if (IsLastRowRelative() && !wholeColumn)
        {
            row2 = rowIndex + LastRow;
        }
        else
        {
            row2 = LastRow;
        }

        if (sheet.Version == ExcelVersion.Version97to2003)
        {
            unchecked
            {
                col1 = (byte)col1;
                col2 = (byte)col2;
                row1 = (ushort)row1;
                row2 = (ushort)row2;
            }
        }
        Ptg area = new AreaToken(row1, col1, row2, col2, GetFirstOptions(), GetLastOptions());
        int reference = ToAreaIndex(this.TokenCode);
        area.TokenCode = AreaToken.FromAreaIndex(reference);
        return area;
    }

    /// <summary>
    /// Gets the reference index of a relative area token.
    /// </summary>
    /// <param name="id">Relative Area tokenID</param>
    public static int ToAreaIndex(FormulaToken id)
    {
        int type;
        switch (id)
        {
            case FormulaToken.tAreaN1:
                type = 1;
                unchecked { return (byte)type; }

            case FormulaToken.tAreaN2:
                type = 2;
                unchecked { return (byte)type; }

            case FormulaToken.tAreaN3:
                type = 3;
                unchecked { return (byte)type; }

            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("", 1));
        }
    }

    /// <summary>
    /// Gets the appropriate token based on the combined reference
    /// </summary>
    /// <param name="reference">Current saved combined reference</param>
    public static FormulaToken FromAreaIndex(int reference)
    {
        switch (reference)
        {
            case 1:
                return FormulaToken.tAreaN1;
            case 2:
                return FormulaToken.tAreaN2;
            case 3:
                return FormulaToken.tAreaN3;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("", 5));
        }
    }

    /// <summary>
    /// Present only in formula token array. Sets relativity of the
    /// cell references within the token. This is necessary
    /// when forming token arrays for use in shared formulas.
    /// </summary>
    public override byte[] ToByteArray(ExcelVersion formulasVersion)
    {
        if (formulasVersion == ExcelVersion.Version97to2003)
        {
            byte[] data = base.ToByteArray(formulasVersion);
            int index = 1;
            int r1 = this.FirstRow - sharedRow;
            int r2 = this.LastRow - sharedRow;
            int t = this.ColumnIndex - sharedColumn;
            int c1 = this.RowIndex - sharedColumn;

            if (r1 > 65535 || r2 > 65535 || t > 255 || c1 > 255)
                data[0] = (byte)GetAreaTokenCode();

            System.BitConverter.GetBytes((ushort)r1).CopyTo(data, index);
            index += 2;
            System.BitConverter.GetBytes((ushort)r2).CopyTo(data, index);
            index += 2;
            data[index++] = (byte)t;
            data[index++] = this.firstOptions;
            data[index++] = (byte)c1;
            data[index] = this.lastOptions;

            return data;
        }
        else
        {

            return base.ToByteArray(formulasVersion);
        }
    }

    #endregion Methods
} // class
