using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using FormulaToken = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant( false )]
[FunctionVarArg( FormulaToken.tFunctionVar2 )]
[FunctionVarArg( FormulaToken.tFunctionVar3 )]
[FunctionVarArg( FormulaToken.tFunctionVar1 )]
internal class VariableArgFunctionToken : FormulaTokenBase
{
	#region Constructor
	public VariableArgFunctionToken( DataProvider dataProvider, int index, ExcelVersion version )
		: base( dataProvider, index, version )
	{
	}

	public VariableArgFunctionToken( ExcelFunction eFunc )
		: base( eFunc )
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}

	public VariableArgFunctionToken( string strName )
		: base( strName )
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}

	public VariableArgFunctionToken()
		: base()
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}
	#endregion

	#region Public override
	/// <summary>
	/// Gets the size of this ptg.
	/// </summary>
	/// <param name="version">Excel Version</param>
	/// <returns>Size of the ptg.</returns>
	public override int GetSize( ExcelVersion version )
	{
		return base.GetSize( version ) + 1;
	}

	/// <summary>
	/// Parses the function call from the formula text.
	/// </summary>
	/// <param name="strToken"></param>
	/// <param name="iIndex"></param>
	/// <param name="fu"></param>
	public override string[] ParseToken( string strToken, ref int iIndex, FormulaUtil fu )
	{
		string[] formulaTokens = ReadFunction( strToken, ref iIndex, false, fu );

		if ( MyFunction == ExcelFunction.CustomFunction )
			// if the function is a user defined function
		{
			this.NumberOfOperands = ( byte )( formulaTokens.Length + 1 );
		}
		else
		{
			this.NumberOfOperands = ( byte )( formulaTokens.Length );
		}

		return formulaTokens;
	}

	/// <summary>
	/// Converts this Ptg to a byte array.
	/// </summary>
	/// <param name="version">Excel version.</param>
	/// <returns>A byte array.</returns>
	public override byte[] ToByteArray( ExcelVersion version )
	{
		byte[] toReturn = base.ToByteArray( version );
		toReturn[1] = NumberOfOperands;
		BitConverter.GetBytes( ( ushort )this.MyFunction ).CopyTo( toReturn, 2 );

		return toReturn;
	}

	/// <summary>
	/// Creates the string representation.
	/// </summary>
	/// <param name="fu">FormulaUtils.</param>
	/// <param name="tokens">
	/// Stack of string, this ptg and all following ptgs affect. Other ptgs can affect this ptg by popping
	/// the other ptgs from the stack. Once this ptg has popped the other ptgs, this ptg must then push a
	/// string onto the stack.
	/// </param>
	/// <param name="isTarget"></param>
	public override void CreateStringRepresentation( FormulaUtil fu, Stack<object> tokens, bool isTarget )
	{
		if ( tokens == null )
			throw new ArgumentNullException( string.Format( SRH.ArgumentNotNull, "NumberOfOperands" ) );

		if ( tokens.Count < NumberOfOperands )
			throw new ArgumentException( string.Format( SRH.NOperandsRequired, NumberOfOperands ) );

		if ( MyFunction != ExcelFunction.CustomFunction )
		{
			base.CreateStringRepresentation( fu, tokens, isTarget );
			return;
		}

		string seperator = fu.OperandsSeparator;
		StringBuilder operandBuilder = new StringBuilder();

		// add the first paren
		operandBuilder.Append( SRH.LParen );

		int lastOperand = NumberOfOperands - 1;
		for ( int i = 1; i <= lastOperand; ++i )
		{
			// skip everything that is not a string operand
			string operand = string.Empty;
			object token = tokens.Pop();
			while ( !( token is string ) && tokens.Count > 0 )
				token = tokens.Pop();
			if ( token is string )
				operand = ( string )token;

			operandBuilder.Insert( 1, operand );

			// no need to provide separator before first operand
			if ( i != lastOperand )
				operandBuilder.Insert( 1, seperator );
		}

		operandBuilder.Append( SRH.RParen );

		// the function name may be quoted
		string operandString = ( string )tokens.Pop();
		int length = operandString.Length;
		if ( operandString[length - 1] == '\'' )
		{
			int index = operandString.LastIndexOf( '\'', length - 2 );
			if ( index >= 0 )
				operandString = operandString.Substring( index + 1, length - index - 2 );
		}
		operandBuilder.Insert( 0, operandString );

		tokens.Push( operandBuilder.ToString() );
	}

	/// <summary>
	/// Indexes to code.
	/// </summary>
	/// <param name="index">The index.</param>
	/// <returns></returns>
	public new static FormulaToken IndexToCode( int index )
	{
		return Ptg.IndexToCode( FormulaToken.tFunctionVar1, index );
	}

	/// <summary>
	/// Parses the FormulaToken from the data provided.
	/// </summary>
	/// <param name="dataProvider">Data source.</param>
	/// <param name="index">Current index.</param>
	/// <param name="version">Version of the BIFF record data.</param>
	public override void InfillPTG( DataProvider dataProvider, ref int index, ExcelVersion version )
	{
		this.NumberOfOperands = dataProvider.ReadByte( index++ );
		this.MyFunction = ( ExcelFunction )dataProvider.ReadUInt16( index );
		index += 2;
	}
	#endregion
}
