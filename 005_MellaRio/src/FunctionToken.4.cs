using System;
using System.Collections.Generic;
using System.Globalization;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio;

/// <summary>
/// Represents excel built-in function.
/// </summary>
[CLSCompliant( false )]
[FormulaTokenAttribute( FormulaToken.tFunction1 )]
[FormulaTokenAttribute( FormulaToken.tFunction2 )]
[FormulaTokenAttribute( FormulaToken.tFunction3 )]
internal partial class FunctionToken : FormulaToken3
{

	#region Constructors

	/// <summary>
	/// Constructs a new function Ptg with required ExcelFunction.
	/// </summary>
	public FunctionToken() 
	{ 
		this.excelFunction = ExcelFunction.NONE;
		TokenCode = FormulaToken.tFunction2;

	}

	/// <summary>
	/// Constructs a new function Ptg with required provider, index and excel version.
	/// </summary>
	/// <param name="dataProvider">Data for initialization.</param>
	/// <param name="iIndex">Index of the first byte in data array related to this PTG.</param>
	/// <param name="excelVersion">Excel version of the workbook.</param>
	public FunctionToken( DataProvider dataProvider, int iIndex, ExcelVersion excelVersion )
		: base( dataProvider, iIndex, excelVersion )
	{	
		excelFunction = ExcelFunction.NONE;
	}

	/// <summary>
	/// Constructs a new function Ptg with excel function.
	/// </summary>
	/// <param name="excelFunction">Excel function.</param>
	public FunctionToken( ExcelFunction excelFunction )
	{
		this.excelFunction = ExcelFunction.NONE;
		this.excelFunction = excelFunction;
		TokenCode = FormulaToken.tFunction2;
		int iCount;
		if ( FormulaUtil.FunctionIdToParamCount.TryGetValue( excelFunction, out iCount ) )
            iArgsCount = (byte)iCount;
	}

	/// <summary>
	/// Constructs a new function Ptg with given function alias, e.g. "SUM".
	/// </summary>
	/// <param name="strFunctionAlias">String function alias.</param>
	public FunctionToken( string strFunctionAlias )
		: this( FormulaUtil.FunctionAliasToId[strFunctionAlias] )
	{
	}

    #endregion


    #region Properties

    /// <summary>
    /// Gets excel function.
    /// </summary>
    public ExcelFunction FunctionId
    {
        get { return excelFunction; }
        set { excelFunction = value; }
    }

    /// <summary>
    /// Gets/sets number of arguments.
    /// </summary>
    public byte ParamCount
    {
        get { return iArgsCount; }
        set { iArgsCount = value; }
    }

    /// <summary>
    /// Gets a value representing type of this PTG.
    /// </summary>
    public override TOperation OperationType
    {
        get { return TOperation.TYPE_FUNCTION; }
    }

	/// <summary>
	/// Gets sub values of this formula.
	/// </summary>
	protected override FormulaTokenAttribute[] ChildTokens
	{
		get { return null; }
	}

	#endregion


	#region Methods implementation

	/// <summary>
	/// Parses arguments to list and returns arguments list.
	/// </summary>
	/// <param name="strFormula">Whole formula string.</param>
	/// <param name="iStart">Having value = index of first '(' before and
	/// returning value = index of last ')'</param>
	/// <param name="bThisIsFunction">If true, the number of operands
	/// must match the number of arguments.</param>
	/// <returns>Function operands list.</returns>
	protected string[] ParseOperandsInternal( string strFormula, ref int iStart,
		bool bThisIsFunction, MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil )
	{
		List<string> operands = new List<string>();

		int iCurArg = 0; 
		strFormula = strFormula.Substring( iStart + 1, strFormula.Length - iStart - 2 );
		iStart = -1;

		if ( strFormula.Length > 0 )
		{
			while ( iStart < strFormula.Length )
			{
				string arg = formulaUtil.GetFunctionOperand( strFormula, iStart );
				operands.Add( arg );
				iStart += arg.Length + 1;
				iCurArg++;
			}
		}

		if ( bThisIsFunction && iCurArg != iArgsCount )
			throw new ArgumentException( "Wrong number of function operands." );

		return operands.ToArray();
	}

	/// <summary>
	/// Converts index to function token code.
	/// </summary>
	/// <param name="retValFlag">Index of the token code.</param>
	/// <returns>Function token code for given index.</returns>
	public static FormulaToken FromIndex( int retValFlag )
	{
		return Ptg.IndexToCode(FormulaToken.tFunction1,retValFlag);
	}

	/// <summary>
	/// Gets the size of this PTG.
	/// </summary>
	/// <param name="excelVersion">Excel version of the workbook.</param>
	/// <returns>Size of this Function PTG.</returns>
	public override int GetSize(ExcelVersion excelVersion)
	{
		return 3;
	}

	/// <summary>
	/// Converts this PTG to string.
	/// </summary>
	/// <param name="iRow">Row index.</param>
	/// <param name="iColumn">Column index.</param>
	/// <returns>Converted to string.</returns>
	public override string ToString( MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil,int iRow, int iColumn,
        bool bR1C1Mode, NumberFormatInfo info, bool forceBuildInFunction )
	{
		string retValue = null;

		if ( !MellaRio.Core.Spreadsheet.FormulaUtil.FunctionIdToAlias.TryGetValue( excelFunction, out retValue ) )
		{
			retValue = ((XLSXFunction)excelFunction).ToString();
		}

		if ( forceBuildInFunction && MellaRio.Core.Spreadsheet.FormulaUtil.IsInternalFunction( excelFunction ) )
		{
            retValue = Resources.FullVersionResourceProvider.FormulaConstants.BuiltIn_Function_Prefix + retValue;
		}

        return retValue;
	}

	/// <summary>
	/// Converts RPN (postfix) notation to Infix notation
	/// </summary>
	/// <param name="arrToken">Stack of Token objects. Top Token will be last.</param>
	public override void ConcatOperands(
		FormulaUtil formulaUtil, Stack<object> arrToken, bool forceBuiltInFunction )
	{
		if ( arrToken.Count < iArgsCount )
			throw new ArgumentOutOfRangeException( "arrToken" );

		string strExcelFunction = this.ToString( formulaUtil, 0, 0, false, null, forceBuiltInFunction );
		FormulaUtil.PushOperandToStack( arrToken, strExcelFunction );
		strExcelFunction = (string)arrToken.Pop();

		string strOperand = ( iArgsCount > 0 ) ? arrToken.Pop().ToString() : string.Empty;
		string strOperandsSeparator = formulaUtil.OperandsSeparator;

		for ( int i = 1; i < iArgsCount; i++ )
		{
			strOperand = arrToken.Pop().ToString() + strOperandsSeparator + strOperand;
		}

		string retValue = strExcelFunction + "(" + strOperand + ")";
		FormulaUtil.PushOperandToStack( arrToken, retValue );
	}

	/// <summary>
	/// Parses formula string to array of operands.
	/// </summary>
	/// <param name="strFormula">Formula string for parsing.</param>
	/// <param name="iIndex">IT has to have value = index of '('. After
	/// method execution it will contain index of ')'.</param>
	/// <returns>Parsed operands.</returns>
	public override string[] ParseOperands( string strFormula, ref int iIndex, MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil )
	{
		return this.ParseOperandsInternal( strFormula, ref iIndex, true, formulaUtil );
	}

	/// <summary>
	/// Saves the PTG into the BIFF array.
	/// </summary>
	/// <param name="version">Excel version @see ExcelVersion.</param>
	/// <returns>PTG in BIFF array representation.</returns>
	public override byte[] ToByteArray( ExcelVersion version )
	{
		byte[] data = base.ToByteArray( version );
		data[0] = (byte)TokenCode;
		BitConverter.GetBytes((ushort)excelFunction).CopyTo(data,1);
		return data;
	}

	/// <summary>
	/// Infills PTG by data from parsed array.
	/// </summary>
	/// <param name="dataProvider">Data array for infilling this PTG.</param>
	/// <param name="iIndex">Index in data array for this PTG.</param>
	/// <param name="version">Excel version.</param>
	public override void InfillPTG(DataProvider dataProvider, ref int iIndex, ExcelVersion version )
	{
		this.excelFunction = (ExcelFunction)dataProvider.ReadUInt16( iIndex );
		string strExcelFunction;
		if ( !MellaRio.Core.Spreadsheet.FormulaUtil.FunctionIdToAlias.TryGetValue( excelFunction, out strExcelFunction ) )
		{
			throw new ArgumentNullException( "excelFunction" );
		}
		int iArgsCountTemp;
		if ( MellaRio.Core.Spreadsheet.FormulaUtil.FunctionIdToParamCount.TryGetValue( excelFunction, out iArgsCountTemp ) )
            this.iArgsCount = (byte)iArgsCountTemp;
		iIndex += 2;
	}
	#endregion
}
