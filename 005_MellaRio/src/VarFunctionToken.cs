using System;
using System.Text;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using System.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// Internal token functions with variable parameters count
/// </summary>
[TokenCodeAttribute(FormulaToken.tFunctionVar3)]
[CLSCompliant(false)]
[TokenCodeAttribute(FormulaToken.tFunctionVar2)]
[TokenCodeAttribute(FormulaToken.tFunctionVar1)]
internal class VarFunctionToken : FunctionPtg
{
	#region .ctor

	/// <summary>
	/// .ctor
	/// </summary>
	/// <param name="dataProvider">data Array</param>
	/// <param name="iIndex">Index</param>
	/// <param name="version"></param>
	public VarFunctionToken(DataProvider dataProvider, int iIndex, ExcelVersion version) : base(dataProvider, iIndex, version) 
	{
	}

	/// <summary>
	/// .ctor
	/// </summary>
	/// <param name="function">Token</param>
	public VarFunctionToken(ExcelFunction function) : base(function)
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}
	/// <summary>
	/// .ctor
	/// </summary>
	/// <param name="function">Token</param>
	public VarFunctionToken(string function):base(function)
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}
	/// <summary>
	/// .ctor - function function to insert token
	/// </summary>
	public VarFunctionToken() 
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}
	#endregion

	#region Methods

	#region Public

	/// <summary>
	/// Returns array size
	/// </summary>
	/// <returns></returns>
	/// <param name="version"></param>
	public override int GetSize(ExcelVersion version)
	{
		return base.GetSize(version) + 1;
	}

	/// <summary>
	/// Parses the function arguments and sets the arguments count
	/// </summary>
	public override String[] ParseFormulaString(string value, ref int index, FormulaUtil helper)
	{
		string[] arrPtg = base.ParseFormulaString(value, ref index, false, helper);
		if(Function == ExcelFunction.CustomFunction)
		{
			ArgumentCount = (byte)(arrPtg.Length + 1);
		}
		else
		{
			ArgumentCount = (byte)arrPtg.Length;
		}
		return arrPtg;
	}

	/// <summary>
	/// Save token into array
	/// </summary>
	/// <param name="version"></param>
	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] arrRes = base.ToByteArray(version);
		arrRes[1] = ArgumentCount;
		BitConverter.GetBytes((ushort)Function).CopyTo(arrRes,2);
		return arrRes;
	}

	/// <summary>
	/// Create string representation
	/// </summary>
	public override void OnToString(FormulaUtil helper, Stack<object> stack, bool isR1C1Mode)
	{
		if(stack == null)
			throw new ArgumentNullException("stack");
		if(stack.Count < ArgumentCount)
			throw new ArgumentException("Stack does not contain enough arguments");
		if(Function != ExcelFunction.CustomFunction)
		{
			base.OnToString(helper, stack, isR1C1Mode);
			return;
		}
		string separator = helper.OperandsSeparator;
		StringBuilder result = new StringBuilder();
		result.Append("(");

		for(int i = 1, to = ArgumentCount - 1; i <= to; ++i)
		{
			string sParam = string.Empty;
			object o = stack.Pop();
			while(!(o is string) && stack.Count > 0)
				o = stack.Pop();
			if(o is string)
				sParam = (string)o;

			result.Insert(1, sParam);
			if(i != to)
				result.Insert(1, separator);
		}

		result.Append(")");
		string sName = (string)stack.Pop();
		int lastChar = sName.Length;

		if(sName[lastChar-1] == '\'')
		{
			int firstChar = sName.LastIndexOf('\'', lastChar - 2);
			if(firstChar >= 0)
				sName = sName.Substring(firstChar + 1, lastChar - firstChar -2);
		}

		result.Insert(0, sName);
		string res = result.ToString();
		stack.Push(res);
	}

	#endregion


	#region Internal

	/// <summary>
	/// returns FormulaToken
	/// </summary>
	public static FormulaToken GetToken(int index)
	{
		return Ptg.IndexToCode(FormulaToken.tFunctionVar1, index);
	}


	/// <summary>
	/// Read array from array
	/// </summary>
	/// <param name="version"></param>
	public override void InfillPTG(DataProvider dataProvider, ref int iIndex, ExcelVersion version)
	{
		ArgumentCount = dataProvider.ReadByte(iIndex++);
		this.Function = (ExcelFunction)dataProvider.ReadUInt16(iIndex);
		iIndex += 2;
	}
	#endregion

	#endregion
}
