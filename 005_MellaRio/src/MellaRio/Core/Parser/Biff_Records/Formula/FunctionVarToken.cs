/*
 * Handles formula tokens for function calls that take a variable number of arguments. The
 * constructors default the token code to tFunctionVar2. ParseArguments sets ParamCount from the
 * parsed operands, and InfillPTG reads the count and a 16-bit function id from the provider.
 * ToByteArray writes both back over the base token's bytes. Render builds call text for custom
 * functions from the evaluation stack and hands every other function to the base class.
 */
namespace MellaRio.Core.Parser.Biff_Records.Formula
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	
	using MellaRio.Core;
	using MellaRio.Core.Spreadsheet;

    [CLSCompliant(false)]
    [FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
    [FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
    [FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
    internal class FunctionVarToken : FunctionToken
    {
        #region Constructors
        public FunctionVarToken(DataProvider provider, int index, ExcelVersion ver)
            : base(provider, index, ver)
        {
        }

        public FunctionVarToken(ExcelFunction func)
            : base(func)
        {
            TokenCode = FormulaToken.tFunctionVar2;
        }

        public FunctionVarToken(string funcName)
            : base(funcName)
        {
            TokenCode = FormulaToken.tFunctionVar2;
        }

        public FunctionVarToken()
        {
            TokenCode = FormulaToken.tFunctionVar2;
        }
        #endregion

        public override int GetSize(ExcelVersion version)
        {
            // The extra byte holds the argument count, which ToByteArray places at offset 1 ahead
            // of the function id.
            return base.GetSize(version) + 1;
        }
        #region Methods

        public override string[] ParseArguments(string formulaString, ref int start, FormulaUtil formulaUtil)
        {
            string[] operands = ParseArguments(formulaString, ref start, false, formulaUtil);

            // A custom function counts one extra slot for its name, which Render pops after the
            // arguments; for example, two operands give a ParamCount of 3.
            if (Function == ExcelFunction.CustomFunction)
                ParamCount = (byte)(operands.Length + 1);
            else
                ParamCount = (byte)operands.Length;

            return operands;
        }

        #region SerializeAndParse
        public override byte[] ToByteArray(ExcelVersion version)
        {
            byte[] arrResult = base.ToByteArray(version);

            // The count goes at offset 1 and the two-byte function id at offsets 2 and 3, in
            // BitConverter's platform byte order, overwriting those positions of the base array.
            arrResult[1] = ParamCount;
            BitConverter.GetBytes((ushort)Function).CopyTo(arrResult, 2);

            return arrResult;
        }
        #endregion
        #endregion
        #region Calculations

        public override void Render(FormulaUtil util, Stack<object> stack, bool isvirtual)
        {
            string separator = null;
            StringBuilder args = null;
            int start = 1, end;
            byte length = ParamCount;

            if (stack == null)
                throw new ArgumentNullException("stack");
            if (stack.Count < ParamCount)
                throw new ArgumentException("stack");

            string func = string.Empty;
            object obj;

            switch (Function)
            {
                case ExcelFunction.CustomFunction:
                    separator = util.OperandsSeparator;

                    args = new StringBuilder();
                    args.Append("");
                    // The loop runs from 1 to ParamCount - 1, so it makes one pass per argument
                    // and leaves the name slot out; a ParamCount of 3 makes passes 1 and 2.
                    end = length - 1;
                    for (int i = start; i <= end; i++)
                    {
                        func = string.Empty;
                        obj = stack.Pop();
                        // Entries that are not strings are popped and dropped until a string
                        // appears or the stack is empty; if no string is found, the argument
                        // renders as empty text.
                        while (!(obj is string) && stack.Count > 0)
                            obj = stack.Pop();
                        if (obj is string)
                            func = (string)obj;
                        args.Insert(1, func);
                        if (i != end)
                            args.Insert(1, separator);
                    }

                    args.Append("");
                    func = (string)stack.Pop();
                    int nameLength = func.Length;
                    // A name ending in a quote keeps only the text between its last two quotes, so
                    // x'name' becomes name; a name with only one quote is left as it is.
                    if (func[nameLength - 1] == '\'')
                    {
                        int quote = func.LastIndexOf('\'', nameLength - 2);
                        if (quote >= 0)
                            func = func.Substring(quote + 1, nameLength - quote - 2);
                    }

                    // The name is placed in front of the argument text, and the joined string goes
                    // back on the stack as a single entry in place of all the popped ones.
                    args.Insert(0, func);
                    stack.Push(args.ToString());
                    return;
            }

            base.Render(util, stack, isvirtual);
        }
        #endregion

        public static FormulaToken GetCodeFromFormulaString(int paramsCount)
        {
            return Ptg.IndexToCode(FormulaToken.tFunctionVar1, paramsCount);
        }

        public override void InfillPTG(DataProvider provider, ref int nOffset, ExcelVersion ver)
        {
            // The reads move nOffset past the count byte and the two-byte id, three bytes in all,
            // so the caller resumes at the next token.
            ParamCount = provider.ReadByte(nOffset++);
            this.Function = (ExcelFunction)provider.ReadUInt16(nOffset);
            nOffset += 2;
        }
    }
}
