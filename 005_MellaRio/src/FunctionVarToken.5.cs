/*
 * Represents a formula token for a function with a variable argument count. It reads and writes a
 * parameter-count byte followed by a 16-bit function id after the base token data. Parsing formula
 * text sets the count from the arguments found. When the function is custom, rendering pops the
 * arguments and then the function name from the stack and joins them into call text; other
 * functions are rendered by the base.
 */
using MellaRio.Core.Parser.Biff_Records.Formula;
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using System.Text;

[CLSCompliant(false),FormulaTokenAttribute(FormulaToken.tFunctionVar1),FormulaTokenAttribute(FormulaToken.tFunctionVar3),FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
internal class FunctionVarToken : FunctionToken2
{
	public FunctionVarToken(DataProvider provider, int id, ExcelVersion version)
		: base(provider, id, version)
	{ }

	public FunctionVarToken(ExcelFunction function)
		: base(function)
	{
		// Tokens built in code rather than read from data default to the tFunctionVar2 code.
		this.TokenCode = FormulaToken.tFunctionVar2;
	}

	public FunctionVarToken(string functionName)
		: base(functionName)
	{
		this.TokenCode = FormulaToken.tFunctionVar2;
	}

	public FunctionVarToken()
	{
		this.TokenCode = FormulaToken.tFunctionVar2;
	}

	public override int GetSize(ExcelVersion version)
	{
		// The extra byte holds the parameter count.
		return base.GetSize(version) + 1;
	}

	public override string[] ParseOperands( string value, ref int index, FormulaUtil util )
	{
		string[] args = this.ParseArguments( value, ref index, false, util );

		if ( this.GetFunction() == ExcelFunction.CustomFunction )
			this.SetParamCount( (byte)( args.Length + 1 ) );
		else
			this.SetParamCount( (byte)args.Length );

		return args;
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] data = base.ToByteArray(version);

		data[1] = this.GetParamCount();
		// Byte 1 receives the count and bytes 2–3 the function id, in BitConverter byte order.
		BitConverter.GetBytes((ushort)this.GetFunction()).CopyTo(data, 2);

		return data;
	}

	public override void ConcatenateOperands( FormulaUtil settings, Stack<object> stack, bool typeNeeded )
	{
		if (stack == null) throw new ArgumentNullException("stack");

		if (stack.Count < this.GetParamCount()) throw new ArgumentException("stack");

		if (this.GetFunction() != ExcelFunction.CustomFunction)
		{
			base.ConcatenateOperands(settings, stack, typeNeeded);
			return;
		}

		string operandsSeparator = settings.OperandsSeparator;

		string strFunction = "";

		StringBuilder resultString = new StringBuilder();

		resultString.Append(strFunction);

		int index = 1;
		// The last parameter is the function name, so only count minus one argument strings are
		// popped in the loop.
		int count = this.GetParamCount() - 1;

		while ( index <= count )
		{
			string param = ( string ) stack.Pop();

			resultString.Insert(1, param);

			if ( index != count )
				resultString.Insert(1, operandsSeparator);

			index++;
		}

		resultString.Append("");

		// The function name lies beneath its arguments on the stack.
		string myFunction = ( string ) stack.Pop();

		int len = myFunction.Length;

		if ( myFunction[len - 1] == '\'' )
		{
			// A name ending in a quote is cut to the text inside its last quoted pair. For
			// example, "x'fn'" has length 5 and its prior quote at 1, so it gives Substring(2, 2),
			// which is "fn".
			int lPos = myFunction.LastIndexOf( '\'', len - 2 );

			if ( lPos >= 0 )
				myFunction = myFunction.Substring( lPos + 1, len - lPos - 2 );
		}

		resultString.Insert(0, myFunction);
		string result = resultString.ToString();

		stack.Push(result);
	}

	public static FormulaToken TokenFromIndex(int code)
	{
		// Derives the token code from the tFunctionVar1 base and the given index through
		// Ptg.IndexToCode.
		return Ptg.IndexToCode(FormulaToken.tFunctionVar1, code);
	}

	public override void InfillPTG(DataProvider provider, ref int iOffset, ExcelVersion version)
	{
		// Reads the count byte and then the 16-bit id, leaving iOffset 3 bytes further on.
		this.SetParamCount( provider.ReadByte( iOffset++ ) );
		this.SetFunction( (ExcelFunction) provider.ReadUInt16( iOffset ) );
		iOffset += 2;
	}
}
