// FormulaNode3, wt, wu and wn are the same node under the names the evaluators and encoders of other
// versions use (wt, wu and wn call the members named ᜀ..ᜅ below).
global using FormulaNode3 = FormulaNode;
global using wt = FormulaNode;
global using wu = FormulaNode;
global using wn = FormulaNode;
using System.Collections;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// A node of a parsed formula's tree, as the formula parsers build it and the encoders and evaluators
/// read it: its kind, its text (a function's name, an operator, an operand as typed; null for a missing
/// argument), the token bytes the encoder writes for it, its children (a function's arguments or an
/// operator's operands; for an array constant one item, the rows of cell nodes), its parent and, for an
/// operator, its priority. Each version of the parser, encoder and evaluator names these members
/// differently; the names below are those their callers use, each over the same fields.
/// </summary>
internal partial class FormulaNode
{
	private int kind;

	private string text;

	private string originalName;

	private byte[] data;

	private ArrayList children;

	private FormulaNode parent;

	private int priority;

	/// <summary>A child (an argument, an operand, or an array constant's rows) added last.</summary>
	internal void AddArgument(object child)
	{
		if (children == null)
			children = new ArrayList();
		children.Add(child);
	}

	/// <summary>An argument left out (as in "IF(A1,,2)"): the parser gives it no text.</summary>
	internal bool IsMissing()
	{
		return text == null;
	}

	// The kind, in the enum each version names.
	internal FormulaNodeType GetNodeType() => (FormulaNodeType)kind;
	internal FormulaNodeType ᜄ() => (FormulaNodeType)kind;
	internal void ᜀ(FormulaNodeType value) => kind = (int)value;
	internal NodeKind rax() => (NodeKind)kind;
	internal void ras(NodeKind value) => kind = (int)value;
	internal NodeKind qqe() => (NodeKind)kind;
	internal NodeKind GetKind() => (NodeKind)kind;
	internal NodeKind Kind
	{
		get { return (NodeKind)kind; }
		set { kind = (int)value; }
	}

	// The text.
	internal string ᜀ() => text;
	internal string qqa() => text;
	internal void ᜁ(string value) => text = value;
	internal string rau() => text;
	internal void rat(string value) => text = value;
	internal string anao() => text;
	internal void anan(string value) => text = value;
	internal string GetText() => text;
	internal void SetText(string value) => text = value;
	internal string GetName() => text;
	internal void SetName(string value) => text = value;
	internal string GetFunctionName() => text;
	internal string FunctionName() => text;
	internal string method_4() => text;
	internal void method_5(string value) => text = value;
	internal string Text
	{
		get { return text; }
		set { text = value; }
	}
	internal string Name
	{
		get { return text; }
		set { text = value; }
	}

	/// <summary>A function's name as typed, before the parser upper-cases it.</summary>
	internal string ral
	{
		get { return originalName; }
		set { originalName = value; }
	}
	internal string anaf
	{
		get { return originalName; }
		set { originalName = value; }
	}

	// The token bytes.
	internal byte[] ᜁ() => data;
	internal void ᜀ(byte[] value) => data = value;
	internal byte[] rav() => data;
	internal byte[] qqb() => data;
	internal byte[] GetTokenCodes() => data;
	internal void ras(byte[] value) => data = value;
	internal byte[] anap() => data;
	internal void anam(byte[] value) => data = value;
	internal byte[] GetData() => data;
	internal void SetData(byte[] value) => data = value;
	internal byte[] GetBytes() => data;
	internal void SetBytes(byte[] value) => data = value;
	internal byte[] GetTokens() => data;
	internal void SetTokens(byte[] value) => data = value;
	internal byte[] GetToken() => data;
	internal byte[] GetBuffer() => data;
	internal byte[] GetTokenBytes() => data;
	internal byte[] GetTokenData() => data;
	internal byte[] TokenBytes() => data;
	internal byte[] method_10() => data;
	internal byte[] Data
	{
		get { return data; }
		set { data = value; }
	}
	internal byte[] Bytes
	{
		get { return data; }
		set { data = value; }
	}
	internal byte[] Tokens
	{
		get { return data; }
		set { data = value; }
	}

	// The children.
	internal ArrayList ᜃ() => children;
	internal void ᜁ(FormulaNode child) => AddArgument(child);
	internal ArrayList rat() => children;
	internal ArrayList qqd() => children;
	internal void rat(FormulaNode child) => AddArgument(child);
	internal void ras(ArrayList value) => children = value;
	internal void ras(FormulaNode[][] rows) => AddArgument(rows);
	internal ArrayList anan() => children;
	internal void anan(FormulaNode child) => AddArgument(child);
	internal void anam(ArrayList value) => children = value;
	internal void anam(FormulaNode[][] rows) => AddArgument(rows);
	internal ArrayList GetArguments() => children;
	internal ArrayList GetChildren() => children;
	internal ArrayList GetOperands() => children;
	internal ArrayList Arguments() => children;
	internal ArrayList method_8() => children;
	internal void AddArgument(FormulaNode child) => AddArgument((object)child);
	internal ArrayList Children
	{
		get { return children; }
		set { children = value; }
	}
	internal ArrayList Operands
	{
		get { return children; }
	}

	// The parent.
	internal FormulaNode ᜅ() => parent;
	internal FormulaNode ras() => parent;
	internal FormulaNode qqc() => parent;
	internal void ras(FormulaNode value) => parent = value;
	internal FormulaNode anam() => parent;
	internal void anam(FormulaNode value) => parent = value;
	internal FormulaNode GetParent() => parent;
	internal FormulaNode Parent() => parent;
	internal FormulaNode method_6() => parent;

	// An operator's priority (1 binds loosest), which the parser's tree builder compares.
	internal int raq
	{
		get { return priority; }
		set { priority = value; }
	}
	internal int anak
	{
		get { return priority; }
		set { priority = value; }
	}

	// Whether the argument was left out, under the other names.
	internal bool ᜂ() => IsMissing();
	internal bool rar() => IsMissing();
	internal bool qpz() => IsMissing();
	internal bool IsEmpty() => IsMissing();
}
