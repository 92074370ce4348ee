/// <summary>
/// Represents a formula token that calls a function with a fixed number of arguments, holding the
/// function id and that argument count. InfillPTG reads the id from binary data, and ToByteArray
/// writes it back as a token code byte followed by the two-byte id. The argument count comes from
/// FormulaUtil.FunctionIdToParamCount, either in the constructor or in InfillPTG. ComposeFormula
/// depends on that count, since it pops exactly that many operands from the shared stack to build
/// the call text, and ParseArguments uses it to check split argument text.
/// </summary>
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tFunction2)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tFunction3)]
[System.CLSCompliant(false)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tFunction1)]
internal class FunctionPtg : PtgBase
{
	/// <summary>
	/// Function id, stored in the binary token as a 16-bit value right after the code byte.
	/// </summary>
	private MellaRio.ExcelFunction m_function;
	
	/// <summary>
	/// Stays 0 when the function has no entry in the count table, so ComposeFormula then emits an
	/// empty argument list.
	/// </summary>
	private byte m_paramCount;
	
	public FunctionPtg()
	{
		this.m_function = MellaRio.ExcelFunction.NONE;
		TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tFunction2;
	}
	
	public FunctionPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) : 
			base(provider, offset, version)
	{
		this.m_function = MellaRio.ExcelFunction.NONE;
	}
	
	public FunctionPtg(MellaRio.ExcelFunction function)
	{
		this.m_function = MellaRio.ExcelFunction.NONE;
		this.m_function = function;
		TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tFunction2;
		int paramCount;
		if (MellaRio.Core.Spreadsheet.FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out paramCount)) {
			this.m_paramCount = ((byte)(paramCount));
		}
	}
	
	/// <summary>
	/// The name must be a key of FunctionAliasToId.
	/// </summary>
	public FunctionPtg(string functionName) : 
			this(MellaRio.Core.Spreadsheet.FormulaUtil.FunctionAliasToId[functionName])
	{
	}
	
	public MellaRio.ExcelFunction Function
	{
		get
		{
			return this.m_function;
		}
		set
		{
			this.m_function = value;
		}
	}
	
	public byte ParamCount
	{
		get
		{
			return this.m_paramCount;
		}
		set
		{
			this.m_paramCount = value;
		}
	}
	
	public override MellaRio.Core.Parser.Biff_Records.Formula.TOperation GetOperationType()
	{
		return MellaRio.Core.Parser.Biff_Records.Formula.TOperation.TYPE_FUNCTION;
	}
	
	protected override FormulaTokenAttribute[] GetOperandClasses()
	{
		return null;
	}
	
	protected string[] ParseArguments(string formula, ref int position, bool checkParamCount, MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil)
	{
		System.Collections.Generic.List<string> operands = new System.Collections.Generic.List<string>();
		int count = 0;
		// Drops the character at position and the final character, e.g. "(1,23)" with position 0
		// becomes "1,23".
		formula = formula.Substring((position + 1), (formula.Length - position - 2));
		// Starts at -1 because each operand begins one past position, and each step moves past the
		// operand plus one separator: for "1,23", position goes -1, then 1, then 4, which is the
		// length, so the loop stops with 2 operands.
		position = -1;
		if ((formula.Length > 0)) {
			while ((position < formula.Length)) {
				string operand = formulaUtil.GetFunctionOperand(formula, position);
				operands.Add(operand);
				position = (position + (operand.Length + 1));
				count++;
			}
		}
		// When checking is on, a count other than ParamCount throws ArgumentException.
		if ((checkParamCount && (count != this.m_paramCount))) {
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		return operands.ToArray();
	}
	
	public static MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken FromIndex(int index)
	{
		// Delegates to Ptg.IndexToCode with tFunction1 as the base code.
		return MellaRio.Core.Parser.Biff_Records.Formula.Ptg.IndexToCode(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tFunction1, index);
	}
	
	public override int GetSize(MellaRio.ExcelVersion version)
	{
		// One code byte plus a two-byte id, the same for every version.
		return 3;
	}
	
	public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int row, int col, bool bR1C1, System.Globalization.NumberFormatInfo numberInfo, bool isForSerialization)
	{
		string name;
		// A known alias wins; otherwise the XLSXFunction enum name is used.
		if (MellaRio.Core.Spreadsheet.FormulaUtil.FunctionIdToAlias.TryGetValue(this.m_function, out name)) {
		}
		else {
			name = ((MellaRio.XLSXFunction)(this.m_function)).ToString();
		}
		// Only when serializing and FormulaUtil.cnt returns true is a prefix added.
		if ((isForSerialization && MellaRio.Core.Spreadsheet.FormulaUtil.cnt(this.m_function))) {
			name = (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + name);
		}
		return name;
	}
	
	public override void ComposeFormula(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, System.Collections.Generic.Stack<object> operands, bool isForSerialization)
	{
		// Throws if the stack holds fewer operands than ParamCount.
		if ((operands.Count < this.m_paramCount)) {
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		// The name passes through PushOperandToStack and is popped back, so it takes whatever form
		// that method stores.
		string name = this.ToString(formulaUtil, 0, 0, false, null, isForSerialization);
		MellaRio.Core.Spreadsheet.FormulaUtil.PushOperandToStack(operands, name);
		name = ((string)(operands.Pop()));
		string arguments;
		// The last argument is on top of the stack. With ParamCount 3 and a stack holding c, b, a
		// from the top, the text grows as "c", then "b,c", then "a,b,c".
		if ((this.m_paramCount > 0)) {
			arguments = operands.Pop().ToString();
		}
		else {
			arguments = string.Empty;
		}
		string separator = formulaUtil.OperandsSeparator;
		int count = 1;
		while ((count < this.m_paramCount)) {
			arguments = (operands.Pop().ToString() + separator + arguments);
			count++;
		}
		string result = ((name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) 
					+ (arguments + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)));
		MellaRio.Core.Spreadsheet.FormulaUtil.PushOperandToStack(operands, result);
	}
	
	public override string[] ParseOperands(string formula, ref int position, MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil)
	{
		return this.ParseArguments(formula, ref position, true, formulaUtil);
	}
	
	public override byte[] ToByteArray(MellaRio.ExcelVersion version)
	{
		byte[] result = base.ToByteArray(version);
		result[0] = ((byte)(TokenCode));
		// Byte 0 is the token code and bytes 1-2 hold the id in BitConverter's byte order.
		System.BitConverter.GetBytes(((ushort)(this.m_function))).CopyTo(result, 1);
		return result;
	}
	
	public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset, MellaRio.ExcelVersion version)
	{
		this.m_function = ((MellaRio.ExcelFunction)(provider.ReadUInt16(offset)));
		string str;
		// Unknown ids throw. A known id sets ParamCount only when it also has an entry in the
		// count table.
		if (MellaRio.Core.Spreadsheet.FormulaUtil.FunctionIdToAlias.TryGetValue(this.m_function, out str)) {
			int count;
			if (MellaRio.Core.Spreadsheet.FormulaUtil.FunctionIdToParamCount.TryGetValue(this.m_function, out count)) {
				this.m_paramCount = ((byte)(count));
			}
		}
		else {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		// Moves past the two id bytes just read.
		offset = (offset + 2);
	}
}
