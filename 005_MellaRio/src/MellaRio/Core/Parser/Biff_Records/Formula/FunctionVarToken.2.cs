/*
 * Implements a formula token for functions with a variable number of arguments, stored as an
 * argument-count byte plus a 16-bit function code. InfillPTG reads those two fields, ToByteArray
 * writes them at offsets 1 and 2, and ParseFormulaString sets the count from the parsed
 * parameters. ConvertFormula rebuilds text only for custom functions by popping arguments and then
 * the name; other functions go to the base class.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Parser.Biff_Records.Formula
{
	/// <summary>
	/// tFuncVar
	/// </summary>
	[FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
	[FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
	[FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
	[CLSCompliant(false)]
	internal class FunctionVarToken : FunctionTokenBase
	{
		public FunctionVarToken( DataProvider stream, int startpos, ExcelVersion version ) : base(stream, startpos, version){}
		public FunctionVarToken(ExcelFunction function):base(function)
		{
			TokenCode = FormulaToken.tFunctionVar2;
		}
		public FunctionVarToken(string action):base(action)
		{
			TokenCode = FormulaToken.tFunctionVar2;
		}
		public FunctionVarToken() : base(){TokenCode = FormulaToken.tFunctionVar2;}

		/// <summary>
		/// One extra byte beyond the base size holds the argument count.
		/// </summary>
		public override int GetSize(ExcelVersion version)
		{
			return base.GetSize(version) + 1;
		}
		
		public override string[] ParseFormulaString( string formula, 
			ref int pos, FormulaUtil formulaUtil)
		{
			string[] tmp = this.FormulaParamsToPtgs(formula, ref pos, false, formulaUtil);
			if(Function == ExcelFunction.CustomFunction)
			{
				// The extra slot matches ConvertFormula, which pops FunctionB - 1 arguments and
				// then the function name.
				this.FunctionB = (byte)(tmp.Length + 1);
			}
			else
			{
				this.FunctionB = (byte)tmp.Length;
			}
			return tmp;
		}

		public override byte[] ToByteArray( ExcelVersion version)
		{
			byte[] retVal = base.ToByteArray(version);
			// BitConverter writes the function code in host byte order into bytes 2 and 3.
			retVal[1] = FunctionB;
			BitConverter.GetBytes( (ushort)Function ).CopyTo(retVal , 2);
			return retVal;
		}

		public override void ConvertFormula(FormulaUtil ectcel, Stack<object> stack, bool convertToExcel)
		{
			if ( stack == null  )
				throw new ArgumentNullException();
			if (stack.Count < FunctionB)
				throw new ArgumentException();
			if (Function != ExcelFunction.CustomFunction)
			{
				base.ConvertFormula(ectcel, stack, convertToExcel);
				return;
			}

			string separator = ectcel.OperandsSeparator;
			StringBuilder sb = new StringBuilder();
			sb.Append(Environment.NewLine);
			// Inserting at index 1, just after the leading newline, undoes the pop order; with
			// FunctionB = 3 and "b" above "a" on the stack, the text becomes newline, "a",
			// separator, "b".
			for (int i = 1, loopTo = FunctionB - 1; i <= loopTo; i++)
			{
				string func = string.Empty;
				object obj = stack.Pop();
				// Non-string items are discarded; if no string is found, an empty argument is
				// inserted.
				while (!(obj is string) && stack.Count > 0)
					obj = stack.Pop();
				if (obj is string)
					func = (string)obj;
				sb.Insert(1, func);
				if (i != loopTo)
					sb.Insert(1, separator);
			}

			sb.Append(Environment.NewLine);
			string param = (string)stack.Pop();
			int pLen = param.Length;

			// A name ending in a quote keeps only the text between its last two quotes, so
			// "x'foo'" becomes "foo".
			if (param[pLen - 1] == '\'')
			{
				// Strip off quotes.
				int j = param.LastIndexOf('\'', pLen - 2);
				if (j >= 0)
					param = param.Substring(j + 1, pLen - j - 2);
			}
			sb.Insert(0, param);
			string fstr = sb.ToString();
			stack.Push(fstr);
		}
		public static FormulaToken IndexToCode(int index)
		{
			return IndexToCode( FormulaToken.tFunctionVar1, index); 
		}
		public override void InfillPTG( DataProvider stream, 
			ref int startpos , ExcelVersion version)
		{
			FunctionB = stream.ReadByte((startpos++));
			Function = (ExcelFunction)stream.ReadUInt16(startpos);
			startpos+=2;
		}
	}
}
