using System.Text;

/// <summary>
/// The formula parser's use of the list: the nodes of one level of a formula (operands, groups,
/// function calls and binary operators) in the order they are read, which the parser then builds into
/// a tree by operator priority. The text read so far for an operand is handed in and added as an
/// operand node before the next operator.
/// </summary>
internal partial class NodeList
{
	/// <summary>The operand read so far, if any, as a value node; the text is then cleared.</summary>
	internal void araz(StringBuilder token)
	{
		if (token.Length == 0)
			return;
		FormulaNode operand = new FormulaNode();
		operand.ras(NodeKind.Value);
		operand.rat(token.ToString());
		token.Length = 0;
		Add(operand);
	}

	/// <summary>A node read whole (an array constant, a group or a function call).</summary>
	internal void araz(FormulaNode node)
	{
		Add(node);
	}

	/// <summary>The operand read so far, then a binary operator of the given priority and token bytes.</summary>
	internal void araz(StringBuilder token, string text, int priority, byte[] tokenBytes)
	{
		araz(token);
		FormulaNode node = new FormulaNode();
		node.ras(NodeKind.Operator);
		node.rat(text);
		node.raq = priority;
		node.ras(tokenBytes);
		Add(node);
	}

	/// <summary>
	/// A plus or minus sign: a binary operator after an operand; before one (at the start or after
	/// another operator) a sign of the operand that follows, which a minus keeps in its text.
	/// </summary>
	internal void araz(StringBuilder token, string text, bool plus)
	{
		bool afterOperand = token.Length != 0
			|| (Count != 0 && araz(Count - 1).rax() != NodeKind.Operator);
		if (afterOperand)
		{
			araz(token, text, AdditionPriority, new byte[] { plus ? AddToken : SubtractToken });
		}
		else if (!plus)
		{
			token.Append('-');
		}
	}

	/// <summary>A percent sign, which only an operand being read may take.</summary>
	internal bool arba(StringBuilder token)
	{
		if (token.Length == 0)
			return false;
		token.Append('%');
		return true;
	}

	internal FormulaNode araz(int index)
	{
		return (FormulaNode)this[index];
	}

	private const int AdditionPriority = 3;

	private const byte AddToken = 0x03;

	private const byte SubtractToken = 0x04;
}
