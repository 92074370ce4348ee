/*
 * Turns a formula string into a tree of FormulaNode objects. ParseFormula scans the text one
 * character at a time: operand text builds up in a buffer, and each operator character hands that
 * buffer plus a priority to the NodeList. Quoted text, bracketed text, error literals,
 * parenthesised groups and array constants are consumed by helper readers. Each reader returns the
 * index of the last character it used, because the caller's loop increments the index afterwards.
 * ParseParentheses repeats the scan recursively for calls and groups, and BuildNodeTree and
 * ParseOperatorTree fold each flat node list into a tree by splitting at operator priorities.
 */
using System;
using System.Collections;
using System.Text;

using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;


internal partial class FormulaParser
{
	/// <summary>
	/// Read only by IsNameDefined, which looks the buffered name up through hrr().
	/// </summary>
	private WorkbookContext workbookContext;

	/// <summary>
	/// Message carried by every FormulaException in this class for malformed syntax, except the
	/// ragged-array check in ParseArrayConstant.
	/// </summary>
	private static string invalidFormulaMessage = FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続塇晉", 2);

	internal FormulaParser(WorkbookContext context)
	{
		workbookContext = context;
	}

	/// <summary>
	/// Scans from index to the end of the text, ignoring line breaks. It returns null when the text
	/// yields no nodes, the node itself when it yields one, and otherwise the operator tree built
	/// with starting priority 1.
	/// </summary>
	internal FormulaNode ParseFormula(string formula, int index)
	{
		NodeList nodes = new NodeList();
		char[] chars = formula.ToCharArray();
		StringBuilder buffer = new StringBuilder();
		while (index < chars.Length)
		{
			char ch = chars[index];
			switch (ch)
			{
			case '\n':
			case '\r':
				break;
			case ' ':
			{
				// Collapses a run of spaces. The run only becomes a token of priority 15 when
				// neither neighbour is an operator, a space or the edge of the text. In "1 + 2"
				// the next character is '+', so the spaces are dropped.
				int next = index + 1;
				while (next < chars.Length && chars[next] == ' ')
				{
					next++;
				}
				bool adjacent = index == 0 || " %&()*+,-/:<=>^".IndexOf(chars[index - 1]) >= 0;
				if (!adjacent)
				{
					adjacent = next == chars.Length || " %&()*+,-/:<=>^".IndexOf(chars[next]) >= 0;
				}
				if (!adjacent)
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 15, (byte[])null);
				}
				// Points at the last space so that the loop's increment lands on the first
				// character after the run.
				index = next - 1;
				break;
			}
			case '"':
				index = ReadDoubleQuotedText(chars, buffer, index);
				break;
			// A '#' inside operand text is ordinary text; only a '#' that starts an operand begins
			// an error literal.
			case '#':
				if (buffer.Length != 0)
				{
					buffer.Append(ch);
				}
				else
				{
					index = ReadErrorLiteral(buffer, chars, index);
				}
				break;
			// When avfq rejects the buffered text, the '%' is treated as a syntax error.
			case '%':
				if (!nodes.avfq(buffer))
				{
					throw new FormulaException(ErrorCode.Error, invalidFormulaMessage);
				}
				break;
			case '&':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続韾", 4), 2, TokenKind.afiz);
				break;
			case '\'':
				index = ReadSingleQuotedText(chars, buffer, index);
				break;
			case '(':
			{
				FormulaNode property = new FormulaNode();
				index = ParseParentheses(property, buffer, chars, index);
				nodes.avfp(property);
				break;
			}
			case '*':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 4, TokenKind.afiw);
				break;
			case '+':
				// An exponent '+' is neither emitted nor appended, so "1E+5" buffers as "1E5". An
				// exponent '-' is kept, as the '-' case below shows.
				if (!IsExponentSign(chars, index))
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), true);
				}
				break;
			case ',':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 9, (byte[])null);
				break;
			case '-':
				if (IsExponentSign(chars, index))
				{
					buffer.Append(ch);
				}
				else
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), false);
				}
				break;
			case '/':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 4, TokenKind.afix);
				break;
			case ':':
				// The colon becomes a priority-17 token when nothing is buffered or IsNameDefined
				// approves; otherwise it stays part of the operand text.
				if (buffer.Length == 0 || IsNameDefined(chars, index, buffer))
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 17, (byte[])null);
				}
				else
				{
					buffer.Append(ch);
				}
				break;
			case '<':
				// A '<' that is the last character emits nothing. For "<=" and "<>", index++
				// consumes the second character so it is not scanned again.
				if (index + 1 != chars.Length)
				{
					char following = chars[index + 1];
					if ('=' == following)
					{
						nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 1, TokenKind.afjb);
						index++;
					}
					else if ('>' == following)
					{
						nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 1, TokenKind.afjf);
						index++;
					}
					else
					{
						nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 1, TokenKind.afja);
					}
				}
				break;
			case '=':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 1, TokenKind.afjc);
				break;
			case '>':
				if (index + 1 != chars.Length && '=' == chars[index + 1])
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 1, TokenKind.afjd);
					index++;
				}
				else
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 1, TokenKind.afje);
				}
				break;
			case '[':
				index = ReadBracketedText(buffer, chars, index);
				break;
			case '^':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 4), 5, TokenKind.afiy);
				break;
			// An array constant may only start a new operand; text already in the buffer before
			// '{' is an error.
			case '{':
			{
				if (buffer.Length != 0)
				{
					throw new FormulaException(ErrorCode.Error, invalidFormulaMessage);
				}
				FormulaNode property = new FormulaNode();
				index = ParseArrayConstant(property, chars, index);
				nodes.avfp(property);
				break;
			}
			default:
				buffer.Append(ch);
				break;
			}
			index++;
		}
		// Flushes an operand that runs to the end of the text, such as the "B1" in "A1+B1".
		if (buffer.Length != 0)
		{
			nodes.avfp(buffer);
		}
		int count = nodes.Count;
		if (count == 0)
		{
			return null;
		}
		if (count == 1)
		{
			return nodes.avfp(0);
		}
		FormulaNode[] array = new FormulaNode[nodes.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = nodes.avfp(i);
		}
		return ParseOperatorTree(array, 0, array.Length - 1, 1);
	}

	/// <summary>
	/// True only when the sign follows 'E' or 'e' that itself follows a digit. For "2e-3" at index
	/// 2, chars[1] is 'e' and chars[0] is '2', so it returns true. Positions 0 and 1 always return
	/// false.
	/// </summary>
	private static bool IsExponentSign(char[] chars, int index)
	{
		if (index - 1 <= 0)
		{
			return false;
		}
		char previous = chars[index - 1];
		if (previous == 'E' || previous == 'e')
		{
			return char.IsDigit(chars[index - 2]);
		}
		return false;
	}

	/// <summary>
	/// Copies from '[' to its matching ']' into the buffer, counting nested brackets. Quoted runs
	/// are copied through the quote readers so brackets inside them do not change the depth.
	/// Returns the index of the matching ']', or chars.Length when none is found.
	/// </summary>
	private int ReadBracketedText(StringBuilder buffer, char[] chars, int index)
	{
		int depth = 1;
		buffer.Append(chars[index]);
		index++;
		while (index < chars.Length)
		{
			char c = chars[index];
			if (c == '"')
			{
				index = ReadDoubleQuotedText(chars, buffer, index);
			}
			else if (c == '\'')
			{
				index = ReadSingleQuotedText(chars, buffer, index);
			}
			else if (c == '[')
			{
				buffer.Append(chars[index]);
				depth++;
			}
			else if (c == ']')
			{
				buffer.Append(chars[index]);
				depth--;
				if (depth == 0)
				{
					return index;
				}
			}
			else
			{
				buffer.Append(chars[index]);
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Recognises only the fixed upper-case spellings tested below after '#'. On a match it appends
	/// the FilePassRecord.b result instead of the literal and returns the index of the literal's
	/// last character, so "#N/A" at index 0 returns 3. Any other text throws.
	/// </summary>
	private int ReadErrorLiteral(StringBuilder buffer, char[] chars, int index)
	{
		char first = chars[index + 1];
		if (first == 'R')
		{
			if (chars[index + 2] == 'E' && chars[index + 3] == 'F' && chars[index + 4] == '!')
			{
				buffer.Append(FilePassRecord.b("", 1));
				index += 4;
				return index;
			}
		}
		else if (first == 'V')
		{
			if (chars[index + 2] == 'A' && chars[index + 3] == 'L' && chars[index + 4] == 'U' && chars[index + 5] == 'E' && chars[index + 6] == '!')
			{
				buffer.Append(FilePassRecord.b("", 1));
				index += 6;
				return index;
			}
		}
		else if (first == 'D')
		{
			if (chars[index + 2] == 'I' && chars[index + 3] == 'V' && chars[index + 4] == '/' && chars[index + 5] == '0' && chars[index + 6] == '!')
			{
				buffer.Append(FilePassRecord.b("", 1));
				index += 6;
				return index;
			}
		}
		else if (first == 'N')
		{
			char second = chars[index + 2];
			if (second == '/')
			{
				if (chars[index + 3] == 'A')
				{
					buffer.Append(FilePassRecord.b("", 1));
					index += 3;
					return index;
				}
			}
			else if (second == 'A')
			{
				if (chars[index + 3] == 'M' && chars[index + 4] == 'E' && chars[index + 5] == '?')
				{
					buffer.Append(FilePassRecord.b("", 1));
					index += 5;
					return index;
				}
			}
			else if (second == 'U')
			{
				if (chars[index + 3] == 'L' && chars[index + 4] == 'L' && chars[index + 5] == '!')
				{
					buffer.Append(FilePassRecord.b("", 1));
					index += 5;
					return index;
				}
				if (chars[index + 3] == 'M' && chars[index + 4] == '!')
				{
					buffer.Append(FilePassRecord.b("", 1));
					index += 4;
					return index;
				}
			}
		}
		throw new FormulaException(ErrorCode.Error, invalidFormulaMessage);
	}

	/// <summary>
	/// Reads the rows and requires every row to have the first row's cell count, so "{1,2;3}"
	/// throws. The node then becomes TOKEN_ARRAY, and each cell text becomes a TOKEN_OPERAND node
	/// that is linked to it through anam. Returns the index of the closing '}'.
	/// </summary>
	private int ParseArrayConstant(FormulaNode node, char[] chars, int index)
	{
		ArrayList rows = new ArrayList();
		index = ReadArrayRows(rows, chars, index);
		int columnCount = -1;
		for (int i = 0; i < rows.Count; i++)
		{
			ArrayList row = (ArrayList)rows[i];
			if (columnCount == -1)
			{
				columnCount = row.Count;
			}
			else if (row.Count != columnCount)
			{
				throw new FormulaException(ErrorCode.Error, FilePassRecord.b("", 0));
			}
		}
		node.anan(FilePassRecord.b("", 0));
		node.anam(FormulaTokenKind.TOKEN_ARRAY);
		FormulaNode[][] values = new FormulaNode[rows.Count][];
		for (int i = 0; i < values.Length; i++)
		{
			ArrayList row = (ArrayList)rows[i];
			values[i] = new FormulaNode[row.Count];
			for (int j = 0; j < row.Count; j++)
			{
				string text = (string)row[j];
				FormulaNode item = new FormulaNode();
				item.anam(node);
				item.anan(text);
				item.anam(FormulaTokenKind.TOKEN_OPERAND);
				values[i][j] = item;
			}
		}
		node.anam(values);
		return index;
	}

	/// <summary>
	/// Starts just after '{'. A comma ends a cell, a semicolon ends a cell and opens a new row, and
	/// '}' ends the last cell and returns its own index. Quoted cells keep their quotes. If the
	/// text ends without '}', the final cell is not added and chars.Length is returned.
	/// </summary>
	private int ReadArrayRows(ArrayList rows, char[] chars, int index)
	{
		ArrayList arrayList = new ArrayList();
		rows.Add(arrayList);
		StringBuilder stringBuilder = new StringBuilder();
		index++;
		while (index < chars.Length)
		{
			char c = chars[index];
			if (c == '\n' || c == '\r')
			{
			}
			else if (c == '"')
			{
				index = ReadDoubleQuotedText(chars, stringBuilder, index);
			}
			else if (c == '\'')
			{
				index = ReadSingleQuotedText(chars, stringBuilder, index);
			}
			else if (c == ',')
			{
				arrayList.Add(stringBuilder.ToString());
				stringBuilder.Remove(0, stringBuilder.Length);
			}
			else if (c == ';')
			{
				arrayList.Add(stringBuilder.ToString());
				stringBuilder.Remove(0, stringBuilder.Length);
				arrayList = new ArrayList();
				rows.Add(arrayList);
			}
			else if (c == '}')
			{
				arrayList.Add(stringBuilder.ToString());
				stringBuilder.Remove(0, stringBuilder.Length);
				return index;
			}
			else
			{
				stringBuilder.Append(chars[index]);
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Buffered text before '(' makes this a TOKEN_FUNCTION node with the upper-cased name, while
	/// anaf keeps the spelling as typed. The buffer is cleared so the caller does not emit the name
	/// again as an operand.
	/// </summary>
	private int ParseParentheses(FormulaNode node, StringBuilder name, char[] chars, int index)
	{
		if (name.Length != 0)
		{
			node.anam(FormulaTokenKind.TOKEN_FUNCTION);
			node.anan(name.ToString().ToUpper());
			node.anaf = name.ToString();
			name.Remove(0, name.Length);
		}
		else
		{
			node.anan(FilePassRecord.b("", 10));
			node.anam(FormulaTokenKind.TOKEN_PARENTHESES);
		}
		NodeList nodes = new NodeList();
		StringBuilder buffer = new StringBuilder();
		// argumentStart holds the index of the '(' or the latest ','. skipped counts whitespace
		// seen since then, so an argument made only of spaces still counts as empty.
		int skipped = 0;
		int argumentStart = index;
		index++;
		while (index < chars.Length)
		{
			char ch = chars[index];
			switch (ch)
			{
			case '\n':
			case '\r':
				break;
			case ' ':
			{
				int start = index;
				int next = index - 1;
				// Steps index back over line breaks just before the spaces; the switch skips those
				// uncounted, and this adds them into skipped.
				while (next >= 0 && (chars[next] == '\r' || chars[next] == '\n'))
				{
					index--;
					next--;
				}
				next = start + 1;
				while (next < chars.Length && (chars[next] == ' ' || chars[next] == '\r' || chars[next] == '\n'))
				{
					next++;
				}
				skipped += next - index;
				bool adjacent = index == 0 || " %&()*+,-/:<=>^".IndexOf(chars[index - 1]) >= 0;
				if (!adjacent)
				{
					adjacent = next == chars.Length || " %&()*+,-/:<=>^".IndexOf(chars[next]) >= 0;
				}
				if (!adjacent)
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 15, (byte[])null);
				}
				index = next - 1;
				break;
			}
			case '"':
				index = ReadDoubleQuotedText(chars, buffer, index);
				break;
			case '#':
				if (buffer.Length != 0)
				{
					buffer.Append(ch);
				}
				else
				{
					index = ReadErrorLiteral(buffer, chars, index);
				}
				break;
			case '%':
				if (!nodes.avfq(buffer))
				{
					throw new FormulaException(ErrorCode.Error, invalidFormulaMessage);
				}
				break;
			case '&':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続韾", 10), 2, TokenKind.afiz);
				break;
			case '\'':
				index = ReadSingleQuotedText(chars, buffer, index);
				break;
			case '(':
			{
				FormulaNode property = new FormulaNode();
				index = ParseParentheses(property, buffer, chars, index);
				nodes.avfp(property);
				break;
			}
			case ')':
				// A ')' directly after a comma, apart from whitespace, adds an empty operand, so
				// "F(1,)" gets two arguments. "F()" adds none because chars[argumentStart] is '('.
				if (buffer.Length == 0 && argumentStart + skipped + 1 == index && chars[argumentStart] == ',')
				{
					FormulaNode missing = new FormulaNode();
					missing.anam(FormulaTokenKind.TOKEN_OPERAND);
					node.anan(missing);
				}
				else
				{
					if (buffer.Length != 0)
					{
						nodes.avfp(buffer);
					}
					if (nodes.Count != 0)
					{
						node.anan(BuildNodeTree(nodes));
					}
				}
				// A grouping parenthesis holding a single child is retyped as an operand. The
				// returned index is that of the ')'.
				if (node.anaq() == FormulaTokenKind.TOKEN_PARENTHESES && node.anan().Count == 1)
				{
					node.anam(FormulaTokenKind.TOKEN_OPERAND);
				}
				return index;
			case '*':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 4, TokenKind.afiw);
				break;
			case '+':
				if (!IsExponentSign(chars, index))
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), true);
				}
				break;
			case ',':
				// A comma directly after '(' or another comma adds an empty operand, so "F(,1)"
				// gets an empty first argument. Otherwise the pending operand is flushed, the
				// argument tree is built and the node list is cleared for the next argument.
				if (buffer.Length == 0 && argumentStart + skipped + 1 == index)
				{
					FormulaNode missing = new FormulaNode();
					missing.anam(FormulaTokenKind.TOKEN_OPERAND);
					node.anan(missing);
					argumentStart = index;
					skipped = 0;
				}
				else
				{
					if (buffer.Length != 0)
					{
						nodes.avfp(buffer);
					}
					argumentStart = index;
					skipped = 0;
					if (nodes.Count != 0)
					{
						node.anan(BuildNodeTree(nodes));
						nodes.Clear();
					}
				}
				break;
			case '-':
				if (IsExponentSign(chars, index))
				{
					buffer.Append(ch);
				}
				else
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), false);
				}
				break;
			case '/':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 4, TokenKind.afix);
				break;
			case ':':
				if (buffer.Length == 0 || IsNameDefined(chars, index, buffer))
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 17, (byte[])null);
				}
				else
				{
					buffer.Append(ch);
				}
				break;
			case '<':
				if (index + 1 != chars.Length)
				{
					char following = chars[index + 1];
					if ('=' == following)
					{
						nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 1, TokenKind.afjb);
						index++;
					}
					else if ('>' == following)
					{
						nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 1, TokenKind.afjf);
						index++;
					}
					else
					{
						nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 1, TokenKind.afja);
					}
				}
				break;
			case '=':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 1, TokenKind.afjc);
				break;
			case '>':
				if (index + 1 != chars.Length && '=' == chars[index + 1])
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 1, TokenKind.afjd);
					index++;
				}
				else
				{
					nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 1, TokenKind.afje);
				}
				break;
			case '[':
				index = ReadBracketedText(buffer, chars, index);
				break;
			case '^':
				nodes.avfp(buffer, FilePassRecord.b("뵳䆷乹\ue811컽彿←罁㜃俅続晾", 10), 5, TokenKind.afiy);
				break;
			case '{':
			{
				if (buffer.Length != 0)
				{
					throw new FormulaException(ErrorCode.Error, invalidFormulaMessage);
				}
				FormulaNode property = new FormulaNode();
				index = ParseArrayConstant(property, chars, index);
				nodes.avfp(property);
				break;
			}
			default:
				buffer.Append(ch);
				break;
			}
			index++;
		}
		// Reached only when the text ends without ')'; chars.Length is then returned.
		if (node.anaq() == FormulaTokenKind.TOKEN_PARENTHESES && node.anan().Count == 1)
		{
			node.anam(FormulaTokenKind.TOKEN_OPERAND);
		}
		return index;
	}

	/// <summary>
	/// Scans forward from the colon to the first significant character. An operator, space or brace
	/// gives false, as does reaching the end. A '!' or single quote gives true only when hrr()
	/// returns null for the upper-cased buffer text. A double quote, '(' or another ':' gives true.
	/// </summary>
	internal bool IsNameDefined(char[] chars, int index, StringBuilder name)
	{
		for (index++; index < chars.Length; index++)
		{
			switch (chars[index])
			{
			case ' ':
			case '%':
			case '&':
			case ')':
			case '*':
			case '+':
			case ',':
			case '-':
			case '/':
			case '<':
			case '=':
			case '>':
			case '^':
			case '{':
			case '}':
				return false;
			case '!':
			case '\'':
				return workbookContext.hrr()[name.ToString().ToUpper()] == null;
			case '"':
			case '(':
			case ':':
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Copies from the opening quote through the closing quote, treating a doubled quote as an
	/// escaped one and copying both characters. Returns the index of the closing quote, or
	/// chars.Length when the quote is never closed, without throwing.
	/// </summary>
	internal int ReadSingleQuotedText(char[] chars, StringBuilder buffer, int index)
	{
		buffer.Append(chars[index]);
		index++;
		while (index < chars.Length)
		{
			buffer.Append(chars[index]);
			if (chars[index] == '\'')
			{
				if (index + 1 == chars.Length || chars[index + 1] != '\'')
				{
					return index;
				}
				index++;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Works like ReadSingleQuotedText, so "a""b" keeps its doubled quote, but an unclosed string
	/// throws instead of running to the end.
	/// </summary>
	internal int ReadDoubleQuotedText(char[] chars, StringBuilder buffer, int index)
	{
		buffer.Append(chars[index]);
		index++;
		while (index < chars.Length)
		{
			buffer.Append(chars[index]);
			if (chars[index] == '"')
			{
				if (index + 1 == chars.Length || chars[index + 1] != '"')
				{
					break;
				}
				index++;
			}
			index++;
		}
		if (index == chars.Length)
		{
			throw new FormulaException(ErrorCode.Error, invalidFormulaMessage);
		}
		return index;
	}

	/// <summary>
	/// Same folding as the end of ParseFormula: null for no nodes, the node itself for one,
	/// otherwise an operator tree from priority 1.
	/// </summary>
	internal FormulaNode BuildNodeTree(NodeList nodes)
	{
		int count = nodes.Count;
		if (count == 0)
		{
			return null;
		}
		if (count == 1)
		{
			return nodes.avfp(0);
		}
		FormulaNode[] array = new FormulaNode[nodes.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = nodes.avfp(i);
		}
		return ParseOperatorTree(array, 0, array.Length - 1, 1);
	}

	/// <summary>
	/// Scans right to left for operator nodes. An operator whose anak equals the requested priority
	/// is taken at once; otherwise the lowest anak wins, with ties going to the rightmost. Lower
	/// numbers therefore bind more loosely. In "1=2&amp;3" ('=' 1, '&amp;' 2) the '=' becomes the
	/// root with "2&amp;3" as its right subtree. Splitting at the rightmost operator of equal rank
	/// makes chains such as "1-2-3" group from the left.
	/// </summary>
	internal FormulaNode ParseOperatorTree(FormulaNode[] nodes, int start, int end, int priority)
	{
		int lowest = 255;
		int position = -1;
		for (int i = end; i >= start; i--)
		{
			FormulaNode property = nodes[i];
			if (property.anaq() != FormulaTokenKind.TOKEN_OPERATOR)
			{
				continue;
			}
			if (property.anak == priority)
			{
				lowest = priority;
				position = i;
				break;
			}
			if (property.anak < lowest)
			{
				lowest = property.anak;
				position = i;
			}
		}
		// With no operator in the range, only the first node is returned.
		if (position == -1)
		{
			return nodes[start];
		}
		FormulaNode operatorNode = nodes[position];
		// A side holding one node is attached directly; a longer side is parsed recursively with
		// the chosen priority.
		if (position - 1 != start)
		{
			operatorNode.anan(ParseOperatorTree(nodes, start, position - 1, lowest));
		}
		else
		{
			operatorNode.anan(nodes[position - 1]);
		}
		if (position + 1 != end)
		{
			operatorNode.anan(ParseOperatorTree(nodes, position + 1, end, lowest));
		}
		else
		{
			operatorNode.anan(nodes[position + 1]);
		}
		return operatorNode;
	}
}
