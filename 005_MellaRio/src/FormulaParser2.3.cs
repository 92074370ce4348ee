/*
 * Turns formula text into a tree of ByteWriter3 nodes. ParseFormula scans the characters one at a
 * time and collects operand text in a buffer. At each operator it hands the buffer and the
 * operator to a CellCollection. Parentheses and function calls recurse through ParseGroup, and
 * brace arrays go through ParseArray. Quoted strings, quoted names, bracketed segments and error
 * literals are copied whole by reader helpers that return the index of the last character they
 * consumed, so the caller's loop increment moves past them. The flat cell list is then folded into
 * a tree by BuildOperatorTree, which splits at the rightmost operator of lowest priority.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Text;

internal partial class FormulaParser2
{
	/// <summary>
	/// Set once by the constructor; IsKnownFunction uses its name table to decide whether a colon
	/// becomes an operator cell.
	/// </summary>
	private RowCollection rowCollection;

	/// <summary>
	/// Message for most FormulaExceptions thrown here; assigned once by the static constructor.
	/// </summary>
	private static string errorMessage;

	internal FormulaParser2(RowCollection A_0)
	{
		rowCollection = A_0;
	}

	/// <summary>
	/// Reads from index to the end of formula. It returns null when no cell was produced, returns
	/// the single cell as is, and otherwise builds an operator tree over all cells. The same
	/// character rules are repeated in ParseGroup, so a change to one loop usually needs the same
	/// change in the other.
	/// </summary>
	internal ByteWriter3 ParseFormula(string formula, int index)
	{
		int stringKey = 13;
		CellCollection cells = new CellCollection();
		char[] array = formula.ToCharArray();
		int num = 0;
		StringBuilder stringBuilder = new StringBuilder();
		while (index < array.Length)
		{
			char c = array[index];
			// Letters and other characters above '>' are operand text unless they are '[', '^' or
			// '{'. Digits and most punctuation sort below '>' and reach the switch, whose default
			// case also appends them.
			if (c > '>')
			{
				if (c == '[')
				{
					index = ReadBracketed(stringBuilder, array, index);
				}
				else if (c == '^')
				{
					cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5, TokenCodes.Power);
				}
				else if (c == '{')
				{
					// An array constant must begin a token, so text such as "A{1}" is rejected
					// here.
					if (stringBuilder.Length != 0)
					{
						throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
					}
					ByteWriter3 expression = new ByteWriter3();
					index = ParseArray(expression, array, index);
					cells.InsertCellSorted(expression);
				}
				else
				{
					stringBuilder.Append(array[index]);
				}
			}
			else if (c != '\n' && c != '\r')
			{
				switch (c)
				{
				case ' ':
				{
					// num advances to the first non-space after the run. The run becomes a cell
					// only when it is neither at the start nor the end of the input and both of
					// its neighbours are outside the operator set below. For example, "A1 B1" adds
					// a cell, while "A1 + B1" and "A1  (" add none.
					num = index + 1;
					while (num < array.Length && array[num] == ' ')
					{
						num++;
					}
					bool skip = index == 0;
					if (!skip)
					{
						switch (array[index - 1])
						{
						case ' ':
						case '%':
						case '&':
						case '(':
						case ')':
						case '*':
						case '+':
						case ',':
						case '-':
						case '/':
						case ':':
						case '<':
						case '=':
						case '>':
						case '^':
							skip = true;
							break;
						}
					}
					if (!skip)
					{
						skip = num == array.Length;
					}
					if (!skip)
					{
						switch (array[num])
						{
						case ' ':
						case '%':
						case '&':
						case '(':
						case ')':
						case '*':
						case '+':
						case ',':
						case '-':
						case '/':
						case ':':
						case '<':
						case '=':
						case '>':
						case '^':
							skip = true;
							break;
						}
					}
					if (!skip)
					{
						cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 15, (byte[])null);
					}
					// Moves to the last space of the run, so the loop increment resumes at the
					// first character after it.
					index = num - 1;
					break;
				}
				case '"':
					index = ReadStringLiteral(array, stringBuilder, index);
					break;
				// '#' inside a token is plain text; only at the start of a token does it begin an
				// error literal.
				case '#':
					if (stringBuilder.Length != 0)
					{
						stringBuilder.Append(array[index]);
					}
					else
					{
						index = ReadErrorLiteral(stringBuilder, array, index);
					}
					break;
				case '%':
					// '%' is folded into the preceding cell rather than becoming its own cell; it
					// throws when MergeIntoLastCell reports failure.
					if (!cells.MergeIntoLastCell(stringBuilder))
					{
						throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
					}
					break;
				case '&':
					cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2, TokenCodes.Concat);
					break;
				case '\'':
					index = SkipSheetName(array, stringBuilder, index);
					break;
				case '(':
				{
					ByteWriter3 group = new ByteWriter3();
					index = ParseGroup(group, stringBuilder, array, index);
					cells.InsertCellSorted(group);
					break;
				}
				case '*':
					cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4, TokenCodes.Multiply);
					break;
				case '+':
					// In "1E+5" the '+' counts as an exponent sign and is neither turned into a
					// cell nor appended, so the buffer continues as "1E5".
					if (!IsExponentSign(array, index))
					{
						cells.AddTextCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), true);
					}
					break;
				case ',':
					cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 9, (byte[])null);
					break;
				case '-':
					// An exponent '-' stays in the buffer, so "2E-3" remains one text token.
					if (!IsExponentSign(array, index))
					{
						cells.AddTextCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), false);
					}
					else
					{
						stringBuilder.Append(array[index]);
					}
					break;
				case '/':
					cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4, TokenCodes.Divide);
					break;
				case ':':
					// A colon becomes a cell when nothing precedes it in the buffer, or when
					// IsKnownFunction says so. Otherwise it stays inside the token, so "A1:B2" at
					// the end of input is one text token.
					if (stringBuilder.Length == 0 || IsKnownFunction(array, index, stringBuilder))
					{
						cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 17, (byte[])null);
					}
					else
					{
						stringBuilder.Append(array[index]);
					}
					break;
				case '<':
					// Looks one character ahead to form '<=' or '<>', and index++ consumes the
					// second character. A '<' that is the last character adds no cell.
					if (index + 1 != array.Length)
					{
						char following = array[index + 1];
						if (following == '=')
						{
							cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.LessOrEqual);
							index++;
						}
						else if (following == '>')
						{
							cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.NotEqual);
							index++;
						}
						else
						{
							cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.Less);
						}
					}
					break;
				case '=':
					cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.Equal);
					break;
				case '>':
					// A '>' followed by '=' forms '>=', consuming both characters; otherwise it is
					// a plain '>'.
					if (index + 1 == array.Length || array[index + 1] != '=')
					{
						cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.Greater);
					}
					else
					{
						cells.AddBinaryCell(stringBuilder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.GreaterOrEqual);
						index++;
					}
					break;
				default:
					stringBuilder.Append(array[index]);
					break;
				}
			}
			index++;
		}
		// Text still buffered at the end becomes the last cell.
		if (stringBuilder.Length != 0)
		{
			cells.FlushTextBuffer(stringBuilder);
		}
		int count = cells.Count;
		if (count == 0)
		{
			return null;
		}
		if (count == 1)
		{
			return cells.GetCell(0);
		}
		ByteWriter3[] nodes = new ByteWriter3[cells.Count];
		for (int i = 0; i < nodes.Length; i++)
		{
			nodes[i] = cells.GetCell(i);
		}
		return BuildOperatorTree(nodes, 0, nodes.Length - 1, 1);
	}

	/// <summary>
	/// True only when the sign follows 'E' or 'e' that itself follows a digit. With "1E+5" and
	/// index 2, chars[1] is 'E' and chars[0] is '1', so it returns true. Any index below 2 returns
	/// false, which also keeps chars[index - 2] in range.
	/// </summary>
	private static bool IsExponentSign(char[] chars, int index)
	{
		if (index - 1 <= 0)
		{
			return false;
		}
		if (chars[index - 1] == 'E' || chars[index - 1] == 'e')
		{
			return char.IsDigit(chars[index - 2]);
		}
		return false;
	}

	/// <summary>
	/// Copies from the opening '[' through its matching ']', counting depth so nested brackets stay
	/// balanced. Quoted strings and quoted names are delegated to their readers, so brackets inside
	/// them are not counted. It returns the index of the matching ']', or chars.Length when none
	/// exists.
	/// </summary>
	private int ReadBracketed(StringBuilder buffer, char[] chars, int index)
	{
		int depth = 1;
		buffer.Append(chars[index]);
		index++;
		while (index < chars.Length)
		{
			char c = chars[index];
			if (c == '"')
			{
				index = ReadStringLiteral(chars, buffer, index);
			}
			else if (c == '\'')
			{
				index = SkipSheetName(chars, buffer, index);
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
	/// Recognises only the upper-case spellings #REF!, #VALUE!, #DIV/0!, #N/A, #NAME?, #NULL! and
	/// #NUM!, and throws for anything else. On a match it appends the text returned by
	/// RecordTableEnumerator.b with the local key and returns the index of the literal's last
	/// character. For "#N/A" at index 0, index += 3 gives 3.
	/// </summary>
	private int ReadErrorLiteral(StringBuilder buffer, char[] chars, int index)
	{
		int stringKey = 6;
		char first = chars[index + 1];
		if (first > 'N')
		{
			if (first == 'R')
			{
				if (chars[index + 2] != 'E' || chars[index + 3] != 'F' || chars[index + 4] != '!')
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
				}
				buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				index += 4;
				return index;
			}
			if (first == 'V')
			{
				if (chars[index + 2] != 'A' || chars[index + 3] != 'L' || chars[index + 4] != 'U' || chars[index + 5] != 'E' || chars[index + 6] != '!')
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
				}
				buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				index += 6;
				return index;
			}
			throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
		}
		if (first == 'D')
		{
			if (chars[index + 2] != 'I' || chars[index + 3] != 'V' || chars[index + 4] != '/' || chars[index + 5] != '0' || chars[index + 6] != '!')
			{
				throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
			}
			buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			index += 6;
			return index;
		}
		if (first == 'N')
		{
			char second = chars[index + 2];
			if (second == '/')
			{
				if (chars[index + 3] != 'A')
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
				}
				buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				index += 3;
				return index;
			}
			if (second == 'A')
			{
				if (chars[index + 3] != 'M' || chars[index + 4] != 'E' || chars[index + 5] != '?')
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
				}
				buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				index += 5;
				return index;
			}
			if (second == 'U')
			{
				if (chars[index + 3] == 'L' && chars[index + 4] == 'L' && chars[index + 5] == '!')
				{
					buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					index += 5;
					return index;
				}
				if (chars[index + 3] != 'M' || chars[index + 4] != '!')
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
				}
				buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				index += 4;
				return index;
			}
			throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
		}
		throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
	}

	/// <summary>
	/// Reads the rows up to '}' and requires every row to have as many items as the first; a
	/// mismatch throws. Each item text becomes an Operand child parented to node, stored in a
	/// jagged array by row and column. It returns the index of the closing '}'.
	/// </summary>
	private int ParseArray(ByteWriter3 node, char[] chars, int index)
	{
		int stringKey = 9;
		ArrayList rows = new ArrayList();
		index = ReadArrayRows(rows, chars, index);
		int width = -1;
		for (int i = 0; i < rows.Count; i++)
		{
			ArrayList row = (ArrayList)rows[i];
			if (width == -1)
			{
				width = row.Count;
			}
			else if (row.Count != width)
			{
				throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			}
		}
		node.SetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		node.SetKind(NodeKind.Array);
		ByteWriter3[][] items = new ByteWriter3[rows.Count][];
		for (int i = 0; i < items.Length; i++)
		{
			ArrayList row = (ArrayList)rows[i];
			items[i] = new ByteWriter3[row.Count];
			for (int j = 0; j < row.Count; j++)
			{
				string text = (string)row[j];
				ByteWriter3 item = new ByteWriter3();
				item.SetParent(node);
				item.SetValue(text);
				item.SetKind(NodeKind.Operand);
				items[i][j] = item;
			}
		}
		node.SetArrayItems(items);
		return index;
	}

	/// <summary>
	/// Starts just after '{'. A ',' ends an item, a ';' ends an item and opens a new row, and '}'
	/// ends the last item and returns its own index. For "{1,2;3,4}" the rows are ["1","2"] and
	/// ["3","4"], and "{}" yields one row holding one empty string. Line breaks are dropped, and
	/// quoted text is copied through its readers so separators inside it are ignored.
	/// </summary>
	private int ReadArrayRows(ArrayList rows, char[] chars, int index)
	{
		ArrayList row = new ArrayList();
		rows.Add(row);
		StringBuilder buffer = new StringBuilder();
		index++;
		while (index < chars.Length)
		{
			char c = chars[index];
			if (c == '\n' || c == '\r')
			{
			}
			else if (c == '"')
			{
				index = ReadStringLiteral(chars, buffer, index);
			}
			else if (c == '\'')
			{
				index = SkipSheetName(chars, buffer, index);
			}
			else if (c == ',')
			{
				row.Add(buffer.ToString());
				buffer.Remove(0, buffer.Length);
			}
			else if (c == ';')
			{
				row.Add(buffer.ToString());
				buffer.Remove(0, buffer.Length);
				row = new ArrayList();
				rows.Add(row);
			}
			else if (c == '}')
			{
				row.Add(buffer.ToString());
				buffer.Remove(0, buffer.Length);
				return index;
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
	/// Called at '(' with any text buffered before it. Non-empty text makes node a Function named
	/// by the upper-cased text, keeps the text as typed in OriginalText, and clears the caller's
	/// buffer; empty text makes a Parenthesis. Each comma-separated argument is built by BuildNode
	/// and added as a child, and the method returns the index of the matching ')'.
	/// </summary>
	private int ParseGroup(ByteWriter3 node, StringBuilder name, char[] chars, int index)
	{
		int stringKey = 14;
		if (name.Length != 0)
		{
			node.SetKind(NodeKind.Function);
			node.SetValue(name.ToString().ToUpper());
			node.OriginalText = name.ToString();
			name.Remove(0, name.Length);
		}
		else
		{
			node.SetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			node.SetKind(NodeKind.Parenthesis);
		}
		CellCollection cells = new CellCollection();
		StringBuilder buffer = new StringBuilder();
		// separator holds the index of the last '(' or ','; spaces counts the whitespace seen
		// since then. Together they detect an argument that is empty apart from whitespace.
		int spaces = 0;
		int separator = index;
		index++;
		while (index < chars.Length)
		{
			char c = chars[index];
			if (c > '>')
			{
				if (c == '[')
				{
					index = ReadBracketed(buffer, chars, index);
				}
				else if (c == '^')
				{
					cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5, TokenCodes.Power);
				}
				else if (c == '{')
				{
					if (buffer.Length != 0)
					{
						throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
					}
					ByteWriter3 arrayNode = new ByteWriter3();
					index = ParseArray(arrayNode, chars, index);
					cells.InsertCellSorted(arrayNode);
				}
				else
				{
					buffer.Append(chars[index]);
				}
			}
			else if (c != '\n' && c != '\r')
			{
				switch (c)
				{
				case ' ':
				{
					int start = index;
					// Unlike ParseFormula, this first steps index back over line breaks before the
					// run, so the neighbour test looks past them and the count includes them. It
					// then extends next over spaces and line breaks alike.
					int next = index - 1;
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
					// Counts the whitespace toward the empty-argument test. For "F(1, )" the ','
					// sits at 3 and the space adds 1, so the ')' at 5 equals 3 + 1 + 1.
					spaces += next - index;
					bool skip = index == 0;
					if (!skip)
					{
						switch (chars[index - 1])
						{
						case ' ':
						case '%':
						case '&':
						case '(':
						case ')':
						case '*':
						case '+':
						case ',':
						case '-':
						case '/':
						case ':':
						case '<':
						case '=':
						case '>':
						case '^':
							skip = true;
							break;
						}
					}
					if (!skip)
					{
						skip = next == chars.Length;
					}
					if (!skip)
					{
						switch (chars[next])
						{
						case ' ':
						case '%':
						case '&':
						case '(':
						case ')':
						case '*':
						case '+':
						case ',':
						case '-':
						case '/':
						case ':':
						case '<':
						case '=':
						case '>':
						case '^':
							skip = true;
							break;
						}
					}
					if (!skip)
					{
						cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 15, (byte[])null);
					}
					index = next - 1;
					break;
				}
				case '"':
					index = ReadStringLiteral(chars, buffer, index);
					break;
				case '#':
					if (buffer.Length != 0)
					{
						buffer.Append(chars[index]);
					}
					else
					{
						index = ReadErrorLiteral(buffer, chars, index);
					}
					break;
				case '%':
					if (!cells.MergeIntoLastCell(buffer))
					{
						throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
					}
					break;
				case '&':
					cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2, TokenCodes.Concat);
					break;
				case '\'':
					index = SkipSheetName(chars, buffer, index);
					break;
				case '(':
				{
					ByteWriter3 group = new ByteWriter3();
					index = ParseGroup(group, buffer, chars, index);
					cells.InsertCellSorted(group);
					break;
				}
				case ')':
				{
					if (buffer.Length != 0)
					{
						cells.FlushTextBuffer(buffer);
					}
					else if (separator + spaces + 1 == index && chars[separator] == ',')
					{
						ByteWriter3 emptyArgument = new ByteWriter3();
						emptyArgument.SetKind(NodeKind.Operand);
						node.AddChild(emptyArgument);
						if (node.GetKind() == NodeKind.Parenthesis && node.GetChildren().Count == 1)
						{
							node.SetKind(NodeKind.Operand);
						}
						return index;
					}
					if (cells.Count != 0)
					{
						node.AddChild(BuildNode(cells));
					}
					// A parenthesis holding exactly one child is re-marked as Operand, so plain
					// grouping is not kept as a separate kind. The same rule runs on every exit
					// path.
					if (node.GetKind() == NodeKind.Parenthesis && node.GetChildren().Count == 1)
					{
						node.SetKind(NodeKind.Operand);
					}
					return index;
				}
				case '*':
					cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4, TokenCodes.Multiply);
					break;
				case '+':
					if (!IsExponentSign(chars, index))
					{
						cells.AddTextCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), true);
					}
					break;
				case ',':
				{
					// A comma with nothing since the previous separator, as in "F(1,,2)", adds an
					// empty Operand child. Otherwise the pending cells are built into one argument
					// and cleared for the next one.
					if (buffer.Length == 0 && separator + spaces + 1 == index)
					{
						ByteWriter3 emptyArgument = new ByteWriter3();
						emptyArgument.SetKind(NodeKind.Operand);
						node.AddChild(emptyArgument);
						separator = index;
						spaces = 0;
					}
					else
					{
						if (buffer.Length != 0)
						{
							cells.FlushTextBuffer(buffer);
						}
						separator = index;
						spaces = 0;
						if (cells.Count != 0)
						{
							node.AddChild(BuildNode(cells));
							cells.Clear();
						}
					}
					break;
				}
				case '-':
					if (!IsExponentSign(chars, index))
					{
						cells.AddTextCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), false);
					}
					else
					{
						buffer.Append(chars[index]);
					}
					break;
				case '/':
					cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4, TokenCodes.Divide);
					break;
				case ':':
					if (buffer.Length == 0 || IsKnownFunction(chars, index, buffer))
					{
						cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 17, (byte[])null);
					}
					else
					{
						buffer.Append(chars[index]);
					}
					break;
				case '<':
					if (index + 1 != chars.Length)
					{
						char following = chars[index + 1];
						if (following == '=')
						{
							cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.LessOrEqual);
							index++;
						}
						else if (following == '>')
						{
							cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.NotEqual);
							index++;
						}
						else
						{
							cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.Less);
						}
					}
					break;
				case '=':
					cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.Equal);
					break;
				case '>':
					if (index + 1 == chars.Length || chars[index + 1] != '=')
					{
						cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.Greater);
					}
					else
					{
						cells.AddBinaryCell(buffer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1, TokenCodes.GreaterOrEqual);
						index++;
					}
					break;
				default:
					buffer.Append(chars[index]);
					break;
				}
			}
			index++;
		}
		// Reached only when the input ends before a matching ')'.
		if (node.GetKind() == NodeKind.Parenthesis && node.GetChildren().Count == 1)
		{
			node.SetKind(NodeKind.Operand);
		}
		return index;
	}

	/// <summary>
	/// Despite its name, this decides whether a colon becomes an operator cell by scanning the
	/// characters after it. Most operator characters, braces, a space or the end of input give
	/// false, so the colon stays in the token. A '"', '(' or another ':' gives true. A '!' or quote
	/// gives true only when looking up the upper-cased buffer text in the name table yields null.
	/// </summary>
	internal bool IsKnownFunction(char[] chars, int index, StringBuilder name)
	{
		index++;
		while (index < chars.Length)
		{
			char c = chars[index];
			switch (c)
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
				return rowCollection.GetNameTable()[name.ToString().ToUpper()] == null;
			case '"':
			case '(':
			case ':':
				return true;
			}
			index++;
		}
		return false;
	}

	/// <summary>
	/// Copies a single-quoted segment through its closing quote, and a doubled quote inside is
	/// copied once. It returns the index of the closing quote, or chars.Length when unclosed. When
	/// the quote is followed by '#' but not "#REF", nothing is copied and the same index is
	/// returned, so the caller simply steps past the quote.
	/// </summary>
	internal int SkipSheetName(char[] chars, StringBuilder buffer, int index)
	{
		if (chars[index + 1] == '#')
		{
			if (chars[index + 2] != 'R' || chars[index + 3] != 'E' || chars[index + 4] != 'F')
			{
				return index;
			}
		}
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
	/// Copies a double-quoted string including both quotes and returns the index of the closing
	/// quote. A doubled quote is copied once, so "a""b" is buffered as "a"b". An unterminated
	/// string throws.
	/// </summary>
	internal int ReadStringLiteral(char[] chars, StringBuilder buffer, int index)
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
			throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
		}
		return index;
	}

	/// <summary>
	/// Same folding as the end of ParseFormula: null for no cells, the lone cell for one, and
	/// otherwise an operator tree over all of them.
	/// </summary>
	internal ByteWriter3 BuildNode(CellCollection cells)
	{
		int count = cells.Count;
		if (count == 0)
		{
			return null;
		}
		if (count == 1)
		{
			return cells.GetCell(0);
		}
		ByteWriter3[] array = new ByteWriter3[cells.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = cells.GetCell(i);
		}
		return BuildOperatorTree(array, 0, array.Length - 1, 1);
	}

	/// <summary>
	/// Scans nodes from end back to start and picks the Operator with the lowest Priority. Ties go
	/// to the rightmost, because only a strictly lower value replaces the choice. For x op y op z
	/// with equal priorities, the root is the second op, giving (x op y) op z. The chosen operator
	/// gets the left and right subranges as its two children, built by recursion with its priority
	/// as minPriority.
	/// </summary>
	internal ByteWriter3 BuildOperatorTree(ByteWriter3[] nodes, int start, int end, int minPriority)
	{
		int priority = 255;
		int position = -1;
		int i = end;
		while (i >= start)
		{
			ByteWriter3 candidate = nodes[i];
			if (candidate.GetKind() == NodeKind.Operator)
			{
				// In a recursive call no operator in the subrange can be lower than the parent's
				// priority, so the first match from the right is final and the scan stops.
				if (candidate.Priority == minPriority)
				{
					priority = minPriority;
					position = i;
					break;
				}
				if (candidate.Priority < priority)
				{
					priority = candidate.Priority;
					position = i;
				}
			}
			i--;
		}
		// With no operator in the range, only the first node is returned.
		if (position == -1)
		{
			return nodes[start];
		}
		ByteWriter3 root = nodes[position];
		// A one-node side is attached directly, and a longer side is built recursively.
		if (position - 1 != start)
		{
			root.AddChild(BuildOperatorTree(nodes, start, position - 1, priority));
		}
		else
		{
			root.AddChild(nodes[position - 1]);
		}
		if (position + 1 != end)
		{
			root.AddChild(BuildOperatorTree(nodes, position + 1, end, priority));
		}
		else
		{
			root.AddChild(nodes[position + 1]);
		}
		return root;
	}

	/// <summary>
	/// Fills the shared error message once, before any parser is used.
	/// </summary>
	static FormulaParser2()
	{
		errorMessage = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
	}
}
