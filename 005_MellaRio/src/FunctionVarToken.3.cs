using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Function ptg with a variable number of arguments.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
[CLSCompliant(false)]
internal class FunctionVarToken : FunctionToken
{
	#region Constructors
	/// <summary>
	/// Create ptg from incoming biff stream
	/// </summary>
	/// <param name="provider">The reader.</param>
	/// <param name="index">The index.</param>
	/// <param name="version">The version.</param>
	public FunctionVarToken(DataProvider provider, int index, MellaRio.ExcelVersion version)
		: base(provider, index, version)
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="func">Function number</param>
	public FunctionVarToken( MellaRio.ExcelFunction func ) : base( func )
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}

	public FunctionVarToken(string functionName) : base(functionName)
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}

	public FunctionVarToken()
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}
	#endregion

	#region Overriden properties
	/// <summary>
	/// Gets size of current ptg
	/// </summary>
	public override int GetSize(MellaRio.ExcelVersion version)
	{
		return base.GetSize(version) + 1;
	}
	#endregion

	#region Converter

	/// <summary>
	/// Parses the operands of the function from the given formula string
	/// at the start index and sets the argument count of the function.
	/// After calling this method, index will point to 
	/// the last character of the parsed function + 1.
	/// </summary>
	/// <param name="formula">The formula to parse</param>
	/// <param name="index">start index / the last index of the parsed function</param>
	/// <param name="util">The formula util.</param>
	/// <returns>The operands of the parsed function</returns>
	public override string[] ParseOperands(string formula, ref int index, FormulaUtil util)
	{
		string[] operands = this.ParseOperandList(formula, ref index, false, util);
		if (this.FunctionId == MellaRio.ExcelFunction.CustomFunction)
		{
			this.ParamCount = (byte)(operands.Length + 1);
		}
		else
		{ this.ParamCount = (byte)operands.Length; }
		return operands;
	}

	/// <summary>
	/// Serializes current ptg into array of bytes based on incoming version
	/// </summary>
	/// <param name="version">Excel version</param>
	/// <returns>Array of serialized bytes</returns>
	public override byte[] ToByteArray(MellaRio.ExcelVersion version)
	{
		byte[] retValue = base.ToByteArray(version);
		retValue[1] = this.ParamCount;
		BitConverter.GetBytes((ushort)FunctionId).CopyTo(retValue, 2);
		return retValue;
	}

	/// <summary>
	/// Parses the ptg to string
	/// </summary>
	/// <param name="formulaUtil">The formula util.</param>
	/// <param name="stack">Stack</param>
	/// <param name="logicalAnd">if set to <c>true</c> [logical and].</param>
	public override void RenderToStack(FormulaUtil formulaUtil, Stack<object> stack, bool logicalAnd)
	{
		if (stack == null)
			throw new ArgumentNullException("stack");

		if (stack.Count < this.ParamCount)
			throw new ArgumentException("Incorrect number of arguments on stack");

		if (this.FunctionId != MellaRio.ExcelFunction.CustomFunction)
		{
			base.RenderToStack(formulaUtil, stack, logicalAnd);
			return;
		}

		string lastParam;
		StringBuilder funcLiteral;
		string arguments = formulaUtil.OperandsSeparator;

		funcLiteral = new StringBuilder();
		funcLiteral.Append("(");

		int first = 1;
		int last = this.ParamCount - 1;

		for (int i = first; i <= last; i++)
		{
			lastParam = string.Empty;
			object temp = stack.Pop();
			while (!(temp is string) && stack.Count > 0)
				temp = stack.Pop();
			if (temp is string)
				lastParam = (string)temp;
			funcLiteral.Insert(1, lastParam);
			if (i != last)
			{
				funcLiteral.Insert(1, arguments);
			}
		}

		funcLiteral.Append(")");

		string funcName = (string)stack.Pop();
		int lengthTemp = funcName.Length;
		if (funcName[lengthTemp - 1] == '\'')
		{
			int stop = funcName.LastIndexOf('\'', lengthTemp - 2);
			if (stop >= 0)
				funcName = funcName.Substring(stop + 1, lengthTemp - stop - 2);
		}
		funcLiteral.Insert( 0, funcName );

		string tempRef = funcLiteral.ToString();
		stack.Push(tempRef);
	}

	/// <summary>
	/// Gets token code for the given index.
	/// </summary>
	public static new FormulaToken TokenFromIndex(int index)
	{
		return Ptg.IndexToCode(FormulaToken.tFunctionVar1, index);
	}

	/// <summary>
	/// Reads argument count and function number from the biff stream.
	/// </summary>
	public override void InfillPTG(DataProvider provider, ref int index, MellaRio.ExcelVersion version)
	{
		this.ParamCount = provider.ReadByte(index++);
		this.FunctionId = (MellaRio.ExcelFunction)provider.ReadUInt16(index);
		index += 2;
	}
	#endregion
}
