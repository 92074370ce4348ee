/*
 * Decodes a length-prefixed byte stream of formula tokens into a tree of ByteWriter3 nodes, using
 * an ArrayList as an operand stack. ParseRecord walks the tokens in order: operand tokens become
 * leaf nodes pushed on the stack, while operator, function and some attribute tokens pop their
 * operands through LinkBinary, CreateUnaryOperator, CreateFunctionNode or ParseAttribute and take
 * their place. Branch bodies inside an attribute token, and token streams owned by another cell,
 * are parsed by recursive ParseRecord calls that share this instance's fields. Array constants
 * keep their values after the token stream, so a second cursor walks that trailing area in step
 * with the array tokens. ParseRecord returns the last node built, or null on several unsupported
 * or malformed inputs.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser
{
	/// <summary>
	/// Every node created by this parser receives this collection, and ParseVariableFunction uses
	/// it for reference and defined-name lookups.
	/// </summary>
	private RowCollection rowCollection;

	/// <summary>
	/// Cleared at the start of every ParseRecord call, nested calls included, and only ever set to
	/// true by ParseVariableFunction when ParsedToken.ajli reports true for a referenced name, so
	/// callers read it after ParseRecord returns.
	/// </summary>
	internal bool pendingFlag = false;

	/// <summary>
	/// True while a token stream owned by another cell is being parsed; a second redirection during
	/// that time makes ParseRecord return null, so at most one redirection is followed.
	/// </summary>
	private bool followingShared = false;

	internal RecordParser(RowCollection rows)
	{
		this.rowCollection = rows;
	}

	/// <summary>
	/// The mode depends on data and offset. Null data takes the cell's raw bytes, and offset -1
	/// takes the given array; in both, a two-byte length at the start puts the tokens from byte 2
	/// to 2 + length, and any bytes after that hold array constant values. Any other offset parses
	/// from there to the end of the array, which is how ParseAttribute parses branch bodies.
	/// Example: a prefix of 10 gives tokens in bytes 2 to 11 and array values from byte 12.
	/// </summary>
	internal ByteWriter3 ParseRecord(Cell3 cell, byte[] data, int offset)
	{
		pendingFlag = false;
		int end;
		int arrayOffset;
		if (data == null)
		{
			data = cell.GetRawBytes();
			ushort length = BitConverter.ToUInt16(data, 0);
			offset = 2;
			end = offset + length;
			arrayOffset = end;
		}
		else if (offset == -1)
		{
			ushort length = BitConverter.ToUInt16(data, 0);
			offset = 2;
			end = offset + length;
			arrayOffset = end;
		}
		else
		{
			// No length prefix here, so both the token end and the array-value cursor are set to
			// the array's length.
			ushort length = (ushort)data.Length;
			end = length;
			arrayOffset = length;
		}

		// Operand stack: leaves are pushed and operators replace their operands with themselves,
		// so after a well-formed stream only the root is left.
		ArrayList list = new ArrayList();
		// Holds the most recently built node, which is returned when the loop ends.
		ByteWriter3 node = null;
		while (offset < end)
		{
			// Several cases group codes that differ by 32, such as 33, 65 and 97, and treat them
			// alike.
			byte token = data[offset];
			switch (token)
			{
				case 1:
				{
					// Row is the two bytes after the code and column the byte after that; if they
					// name another cell, that cell's stream is parsed instead, with offset -1 so
					// its own length prefix is read, while the current cell is still passed on.
					ushort row = BitConverter.ToUInt16(data, offset + 1);
					byte column = data[offset + 3];
					Cell3 owner = cell;
					if (cell.Row2() != row || cell.Column2() != column)
					{
						owner = cell.tpj().afoi(row, column, false);
					}
					// A missing stream, or a redirection requested while one is already being
					// followed, ends the parse with null.
					if (owner.Items() == null || followingShared)
					{
						return null;
					}
					followingShared = true;
					// The finally block resets the flag even if the nested parse throws, so later
					// calls on this parser are not refused.
					try
					{
						return ParseRecord(cell, owner.Items().addm(), -1);
					}
					finally
					{
						followingShared = false;
					}
				}
				case 3:
				{
					// Codes 3 to 5: CreateOperator pops the top two stack entries as operands. The
					// early return fires only when the stack is then empty and this was the
					// array's last byte; otherwise the operator is pushed back as a new operand.
					// Example: stack [a, b] with code 3 as the last byte returns a node with
					// children a and b.
					node = CreateOperator(RecordTableEnumerator.b("", 12), 3, list);
					offset++;
					if (list.Count == 0 && offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 4:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 4, list);
					offset++;
					if (list.Count == 0 && offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 5:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 5, list);
					offset++;
					if (list.Count == 0 && offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 6:
				{
					// Codes 6 to 17 are binary as well, but they return at the array's end
					// whatever is left on the stack.
					node = CreateOperator(RecordTableEnumerator.b("", 12), 6, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 7:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 7, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 8:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 8, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 9:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 9, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 10:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 10, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 11:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 11, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 12:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 12, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 13:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 13, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 14:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 14, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 15:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 15, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 16:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 16, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 17:
				{
					node = CreateOperator(RecordTableEnumerator.b("", 12), 17, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 18:
				{
					// Code 18 is a single byte skipped without building a node; at the end the
					// previous node is returned.
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					continue;
				}
				case 19:
				{
					// Codes 19 to 21 take one operand, and with an empty stack the parse returns
					// null. CreateUnaryOperator overwrites the stack top with the new node, so
					// nothing is pushed afterwards.
					if (list.Count < 1)
					{
						return null;
					}
					node = CreateUnaryOperator(RecordTableEnumerator.b("", 12), 19, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					continue;
				}
				case 20:
				{
					if (list.Count < 1)
					{
						return null;
					}
					node = CreateUnaryOperator(RecordTableEnumerator.b("", 12), 20, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					continue;
				}
				case 21:
				{
					if (list.Count < 1)
					{
						return null;
					}
					node = CreateUnaryOperator(RecordTableEnumerator.b("", 12), 21, list);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					continue;
				}
				case 22:
				{
					// Code 22 becomes a one-byte node marked MissingArgument.
					node = new ByteWriter3(rowCollection);
					node.qqp(new byte[1]);
					node.qqq()[0] = 22;
					node.qqp(NodeKind.MissingArgument);
					offset++;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 23:
				{
					node = new ByteWriter3(rowCollection);
					int size;
					// The byte after the code is the character count, and bit 0 of the next byte
					// selects two bytes per character; the copied token covers code, count, flag
					// and text. Example: count 5 with the bit set gives 5 * 2 + 3 = 13 bytes, with
					// it clear 8 bytes.
					if ((data[offset + 2] & 1) != 0)
					{
						size = data[offset + 1] * 2 + 3;
					}
					else
					{
						size = data[offset + 1] + 3;
					}
					node.qqp(new byte[size]);
					Array.Copy(data, offset, node.qqq(), 0, size);
					offset += size;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 24:
				{
					// The byte after the code is a sub-code: 25 copies 14 bytes, 29 or 7 copies 6
					// bytes, and any other sub-code skips only the code byte.
					byte kind = data[offset + 1];
					if (kind == 25)
					{
						node = CopyToken(data, offset, 14);
						if (offset >= data.Length)
						{
							return node;
						}
						list.Add(node);
						offset += 14;
						continue;
					}
					if (kind == 29 || kind == 7)
					{
						node = CopyToken(data, offset, 6);
						if (offset >= data.Length)
						{
							return node;
						}
						list.Add(node);
						offset += 6;
						continue;
					}
					offset++;
					continue;
				}
				case 25:
				{
					// Attribute tokens whose second byte is above 2 go to ParseAttribute, which
					// advances offset itself; the rest are skipped as four bytes.
					if (data[offset + 1] > 2)
					{
						node = ParseAttribute(data, ref offset, list, cell);
						if (node == null)
						{
							// A null result means no node was built; ParseAttribute has already
							// moved offset.
							if (offset >= data.Length)
							{
								return node;
							}
							continue;
						}
						if (offset < data.Length)
						{
							// A node with the same text as the binary operators is not pushed, and
							// if it ends the stream the stack top is returned in its place.
							if (node.qqp() == RecordTableEnumerator.b("", 12))
							{
								continue;
							}
							list.Add(node);
							continue;
						}
						if (node.qqp() == RecordTableEnumerator.b("", 12))
						{
							return (ByteWriter3)list[list.Count - 1];
						}
						return node;
					}
					offset += 4;
					continue;
				}
				case 28:
				case 29:
				{
					// Codes 28 and 29 are two-byte operands copied whole.
					node = CopyToken(data, offset, 2);
					offset += 2;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 30:
				{
					// Code 30 is a three-byte operand.
					node = CopyToken(data, offset, 3);
					offset += 3;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 31:
				case 37:
				case 45:
				case 69:
				case 77:
				case 101:
				case 109:
				{
					// These codes are nine-byte operands copied whole.
					node = CopyToken(data, offset, 9);
					offset += 9;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 32:
				case 64:
				case 96:
				{
					node = new ByteWriter3(rowCollection);
					// All three codes leave a node holding the single byte 96. ParseArrayConstant
					// reads the values from the trailing area and moves arrayOffset past them, so
					// the next array token reads the following block; the token itself spans 8
					// bytes.
					node.qqq(RecordTableEnumerator.b("", 12));
					node.qqp(new byte[1]);
					node.qqq()[0] = 96;
					ParseArrayConstant(node, data, offset, ref arrayOffset);
					offset += 8;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 33:
				case 65:
				case 97:
				{
					// ParseFunction pops the arguments and pushes the function node itself, so
					// this case does not push it again. The node then stores the 3-byte token with
					// its first byte set to 33, giving all three codes one form.
					node = ParseFunction(data, offset, list, cell);
					node.qqp(new byte[3]);
					Array.Copy(data, offset, node.qqq(), 0, 3);
					node.qqq()[0] = 33;
					offset += 3;
					if (offset >= data.Length)
					{
						return node;
					}
					continue;
				}
				case 34:
				case 66:
				case 98:
				{
					// Same pattern for variable-argument functions: the argument count is the byte
					// after the code, and the stored 4-byte token starts with 34.
					node = ParseVariableFunction(data, offset, list, cell);
					node.qqp(new byte[4]);
					Array.Copy(data, offset, node.qqq(), 0, 4);
					node.qqq()[0] = 34;
					offset += 4;
					if (offset >= data.Length)
					{
						return node;
					}
					continue;
				}
				case 35:
				case 36:
				case 44:
				case 67:
				case 68:
				case 76:
				case 99:
				case 100:
				case 108:
				{
					// Five-byte operands copied whole.
					node = CopyToken(data, offset, 5);
					offset += 5;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 38:
				case 39:
				case 40:
				case 70:
				case 71:
				case 72:
				case 102:
				case 103:
				case 104:
				{
					// Seven-byte tokens are skipped without a node, as are the three-byte codes
					// below.
					offset += 7;
					continue;
				}
				case 41:
				case 73:
				case 105:
				{
					offset += 3;
					continue;
				}
				case 42:
				case 74:
				case 106:
				{
					// These five- and nine-byte nodes are pushed with no end check; if one is
					// last, the loop condition ends the parse and it is returned.
					node = CopyToken(data, offset, 5);
					offset += 5;
					list.Add(node);
					continue;
				}
				case 43:
				case 75:
				case 107:
				{
					node = CopyToken(data, offset, 9);
					offset += 9;
					list.Add(node);
					continue;
				}
				case 57:
				case 58:
				case 60:
				case 89:
				case 90:
				case 92:
				case 121:
				case 122:
				case 124:
				{
					// Seven-byte operands copied whole.
					node = CopyToken(data, offset, 7);
					offset += 7;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
				{
					// Eleven-byte operands copied whole.
					node = CopyToken(data, offset, 11);
					offset += 11;
					if (offset >= data.Length)
					{
						return node;
					}
					list.Add(node);
					continue;
				}
				default:
				{
					// Any code without a case stops the parse with null.
					return null;
				}
			}
		}
		// Reached when offset passes end with no early return, for example when the length prefix
		// stops before the array's end.
		return node;
	}

	/// <summary>
	/// Builds a leaf node from an exact copy of length bytes starting at offset; callers advance
	/// offset themselves. Array.Copy throws ArgumentException if fewer bytes remain.
	/// </summary>
	private ByteWriter3 CopyToken(byte[] data, int offset, int length)
	{
		ByteWriter3 node = new ByteWriter3(rowCollection);
		node.qqp(new byte[length]);
		Array.Copy(data, offset, node.qqq(), 0, length);
		return node;
	}

	/// <summary>
	/// Builds a one-byte token node with the given text, and LinkBinary moves the top two stack
	/// entries under it; the caller decides whether to push the result.
	/// </summary>
	private ByteWriter3 CreateOperator(string text, byte token, ArrayList list)
	{
		ByteWriter3 node = new ByteWriter3(rowCollection);
		node.qqq(text);
		node.qqp(new byte[1]);
		node.qqq()[0] = token;
		LinkBinary(node, list);
		return node;
	}

	/// <summary>
	/// The stack top becomes the only child and the new node takes its slot, so the stack size does
	/// not change; ParseRecord checks beforehand that the stack is not empty.
	/// </summary>
	private ByteWriter3 CreateUnaryOperator(string text, byte token, ArrayList list)
	{
		ByteWriter3 node = new ByteWriter3(rowCollection);
		node.qqq(text);
		node.qqp(new byte[1]);
		node.qqq()[0] = token;
		node.qqp(NodeKind.Operator);
		ByteWriter3 operand = (ByteWriter3)list[list.Count - 1];
		operand.qqp(node);
		node.qqp(new ArrayList());
		node.qqs().Add(operand);
		list[list.Count - 1] = node;
		return node;
	}

	/// <summary>
	/// The attribute kind is the byte after the code. Returns a node for the caller to push or null
	/// when none was built, and moves offset past the consumed bytes, except for kind 2 or kind 16
	/// with an empty stack, where offset stays put.
	/// </summary>
	private ByteWriter3 ParseAttribute(byte[] data, ref int offset, ArrayList list, Cell3 cell)
	{
		ByteWriter3 node = new ByteWriter3(rowCollection);
		byte attribute = data[offset + 1];
		switch (attribute)
		{
			case 2:
			{
				// Kind 2 advances four bytes only when the stack has entries.
				if (list != null && list.Count != 0)
				{
					offset += 4;
				}
				return null;
			}
			case 4:
			{
				// Kind 4 pops the stack top as the first child of a Function node, so the stack
				// must not be empty; ArrayList throws ArgumentOutOfRangeException otherwise.
				ByteWriter3 selector = (ByteWriter3)list[list.Count - 1];
				selector.qqp(node);
				ArrayList children = new ArrayList();
				children.Add(selector);
				node.qqp(children);
				list.RemoveAt(list.Count - 1);
				node.qqp(NodeKind.Function);
				node.qqq(RecordTableEnumerator.b("", 5));
				// A two-byte branch count follows, then count + 1 two-byte jump values. Each
				// branch starts at offset + 4 + its jump and ends four bytes before the next jump.
				// Example: count 2 with jumps 6, 14, 20 gives branches at offset + 10 of length 4
				// and at offset + 18 of length 2, and offset then moves by 20 + 8 = 28.
				int count = BitConverter.ToUInt16(data, offset + 2);
				int[] jumps = new int[count + 1];
				for (int i = 0; i < count + 1; i++)
				{
					jumps[i] = BitConverter.ToUInt16(data, offset + 4 + 2 * i);
				}
				for (int n = 0; n < count; n++)
				{
					int start = jumps[n];
					int length = jumps[n + 1] - start - 4;
					byte[] part = new byte[length];
					Array.Copy(data, offset + 4 + start, part, 0, length);
					// Each branch is parsed as a standalone array with offset 0; this nested call
					// clears pendingFlag.
					ByteWriter3 child = ParseRecord(cell, part, 0);
					node.qqs().Add(child);
					child.qqp(node);
				}
				int skip = BitConverter.ToUInt16(data, offset + 4 + 2 * count);
				offset = offset + (skip + 8);
				return node;
			}
			case 16:
			{
				// Kind 16 wraps the stack top in a one-child Function node, and returns null on an
				// empty stack.
				if (list == null || list.Count == 0)
				{
					return null;
				}
				ByteWriter3 argument = (ByteWriter3)list[list.Count - 1];
				argument.qqp(node);
				ArrayList children = new ArrayList();
				children.Add(argument);
				node.qqp(children);
				list.RemoveAt(list.Count - 1);
				node.qqp(NodeKind.Function);
				node.qqq(RecordTableEnumerator.b("", 5));
				offset += 4;
				return node;
			}
			case 64:
			{
				// Kind 64 yields a standalone node and pops nothing.
				node.qqq(RecordTableEnumerator.b("", 5));
				offset += 4;
				return node;
			}
			default:
			{
				// Other kinds are skipped as four bytes.
				offset += 4;
				return null;
			}
		}
	}

	/// <summary>
	/// The first of the top argumentCount entries names the function: it is left out of the
	/// children but removed with them. Example: argumentCount 3 and stack [x, name, a, b] give
	/// children a and b and leave [x, node].
	/// </summary>
	private ByteWriter3 CreateNamedFunctionNode(string name, int argumentCount, ArrayList list, Cell3 cell)
	{
		ByteWriter3 node = new ByteWriter3(rowCollection);
		node.qqp(NodeKind.Function);
		node.qqq(name);
		ArrayList arguments = new ArrayList();
		for (int remaining = argumentCount - 1; remaining > 0; remaining--)
		{
			ByteWriter3 argument = (ByteWriter3)list[list.Count - remaining];
			argument.qqp(node);
			arguments.Add(argument);
		}
		node.qqp(arguments);
		for (int i = 0; i < argumentCount; i++)
		{
			list.RemoveAt(list.Count - 1);
		}
		list.Add(node);
		return node;
	}

	/// <summary>
	/// Takes the top argumentCount entries, in stack order, as children, removes them and pushes
	/// the node. Example: count 2 and stack [x, a, b] give children a and b and leave [x, node];
	/// count 0 pushes a childless node. The stack must hold at least argumentCount entries, or the
	/// ArrayList indexer throws.
	/// </summary>
	private ByteWriter3 CreateFunctionNode(string name, int argumentCount, ArrayList list, Cell3 cell)
	{
		ByteWriter3 node = new ByteWriter3(rowCollection);
		node.qqp(NodeKind.Function);
		node.qqq(name);
		ArrayList arguments = new ArrayList();
		for (int remaining = argumentCount; remaining > 0; remaining--)
		{
			ByteWriter3 argument = (ByteWriter3)list[list.Count - remaining];
			argument.qqp(node);
			arguments.Add(argument);
		}
		node.qqp(arguments);
		for (int i = 0; i < argumentCount; i++)
		{
			list.RemoveAt(list.Count - 1);
		}
		list.Add(node);
		return node;
	}

	private ByteWriter3 ParseFunction(byte[] data, int offset, ArrayList list, Cell3 cell)
	{
		// The function id is the two bytes after the code; ids with a case here have a fixed name
		// and argument count, and the stack depth is not checked first.
		ushort id = BitConverter.ToUInt16(data, offset + 1);
		switch (id)
		{
			case 2:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 3:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 10:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 0, list, cell);
			case 15:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 16:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 17:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 18:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 19:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 0, list, cell);
			case 20:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 21:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 22:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 23:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 24:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 25:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 26:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 27:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 30:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 31:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 32:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 33:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 38:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 39:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 48:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 63:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 0, list, cell);
			case 65:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 66:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 67:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 68:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 69:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 71:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 72:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 73:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 74:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 0, list, cell);
			case 76:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 77:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 83:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 86:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 97:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 98:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 99:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 105:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 111:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 113:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 117:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 118:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 119:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 4, list, cell);
			case 126:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 127:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 128:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 129:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 140:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 141:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 142:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 143:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 4, list, cell);
			case 190:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 212:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 213:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 221:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 0, list, cell);
			case 229:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 230:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 231:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 232:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 233:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 234:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 252:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 273:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 4, list, cell);
			case 274:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 275:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 279:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 280:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 281:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 282:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 285:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 286:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 4, list, cell);
			case 287:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 288:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 293:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 4, list, cell);
			case 294:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 295:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 296:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 300:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 301:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 307:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 309:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
			case 312:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 313:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 325:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 326:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 328:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 332:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 337:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 342:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 343:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 346:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 2, list, cell);
			case 347:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 1, list, cell);
			case 351:
				return CreateFunctionNode(RecordTableEnumerator.b("", 13), 3, list, cell);
		}
		// Unlisted ids take their name from ajkn and their count from ajkp of the ParsedToken
		// lookup; an unknown id throws FormulaException with the id appended to the message.
		ParsedToken token = ParsedToken.ajli(id);
		if (token == null)
		{
			throw new FormulaException(ErrorCode3.UnknownFunction, RecordTableEnumerator.b("", 13) + id.ToString());
		}
		return CreateFunctionNode(token.ajkn, (int)token.ajkp, list, cell);
	}

	private ByteWriter3 ParseVariableFunction(byte[] data, int offset, ArrayList list, Cell3 cell)
	{
		// The argument count comes from the token, not from a table; a non-zero count with a null
		// or shorter stack returns null before the id is read.
		byte argumentCount = data[offset + 1];
		if (argumentCount != 0)
		{
			if (list == null)
			{
				return null;
			}
			if (list.Count < argumentCount)
			{
				return null;
			}
		}
		ushort id = BitConverter.ToUInt16(data, offset + 2);
		switch (id)
		{
			case 0:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 1:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 4:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 5:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 6:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 7:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 8:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 9:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 11:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 12:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 13:
			case 184:
			case 204:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 14:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 28:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 29:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 36:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 37:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 49:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 50:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 51:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 52:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 56:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 57:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 58:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 59:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 60:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 62:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 64:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 70:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 78:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 82:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 100:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 101:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 102:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 115:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 116:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 120:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 124:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 125:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 144:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 148:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 167:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 168:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 169:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 183:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 193:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 197:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 216:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 219:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 220:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 227:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 228:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 255:
			{
				// Id 255: the first argument entry names the function. If its first byte is 35 or
				// 67, bytes 1-2 hold a one-based reference index, so a stored 4 reads reference 3;
				// that entry is removed and the other argumentCount - 1 entries become children.
				ByteWriter3 nameNode = (ByteWriter3)list[list.Count - argumentCount];
				byte[] nameData = nameNode.qqq();
				if (nameData[0] == 35 || nameData[0] == 67)
				{
					list.RemoveAt(list.Count - argumentCount);
					int referenceIndex = BitConverter.ToUInt16(nameData, 1) - 1;
					AreaReference reference = rowCollection.src().qfm(referenceIndex);
					// Once set to true the flag is not re-evaluated for later names.
					if (!pendingFlag)
					{
						pendingFlag = ParsedToken.ajli(reference.zik());
					}
					return CreateFunctionNode(reference.zik(), argumentCount - 1, list, cell);
				}
				// Otherwise bytes 1-2 give a book index that srz().lwg turns into a sheet index,
				// and bytes 3-4 a one-based index into that block's ancy() list. The name is
				// upper-cased, and CreateNamedFunctionNode drops the name entry. An empty or null
				// block list returns null.
				ushort bookIndex = BitConverter.ToUInt16(nameData, 1);
				int nameIndex = BitConverter.ToUInt16(nameData, 3);
				int sheetIndex = rowCollection.srz().lwg(bookIndex);
				BlockList blocks = rowCollection.sro();
				if (blocks == null || blocks.Count == 0)
				{
					return null;
				}
				CellBlock3 block = blocks.aiuq(sheetIndex);
				DefinedName definedName = (DefinedName)block.ancy()[nameIndex - 1];
				return CreateNamedFunctionNode(definedName.awle().ToUpper(), argumentCount, list, cell);
			}
			case 270:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 272:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 319:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 336:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 344:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 345:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 359:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 361:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 362:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 363:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
			case 364:
				return CreateFunctionNode(RecordTableEnumerator.b("", 15), argumentCount, list, cell);
		}
		// Ids without a case fall back as in ParseFunction, but the argument count still comes
		// from the token.
		ParsedToken token = ParsedToken.ajli(id);
		if (token == null)
		{
			throw new FormulaException(ErrorCode3.UnknownFunction, RecordTableEnumerator.b("", 15) + id.ToString());
		}
		return CreateFunctionNode(token.ajkn, argumentCount, list, cell);
	}

	/// <summary>
	/// Marks the node as an operator with the second-to-last stack entry as left child and the last
	/// as right, keeping that order, and removes both; the stack needs at least two entries.
	/// </summary>
	private void LinkBinary(ByteWriter3 node, ArrayList list)
	{
		node.qqp(NodeKind.Operator);
		ArrayList children = new ArrayList();
		ByteWriter3 child = (ByteWriter3)list[list.Count - 2];
		child.qqp(node);
		children.Add(child);
		child = (ByteWriter3)list[list.Count - 1];
		child.qqp(node);
		children.Add(child);
		list.RemoveAt(list.Count - 1);
		list.RemoveAt(list.Count - 1);
		node.qqp(children);
	}

	/// <summary>
	/// The header at position holds the column count minus one as a byte and the row count minus
	/// one as two bytes, so a byte 1 and a word 0 give 2 columns and 1 row. Values fill a jagged
	/// array row by row, which becomes the node's only qqs() entry, and position is left after the
	/// last value for the next array token.
	/// </summary>
	private void ParseArrayConstant(ByteWriter3 node, byte[] data, int offset, ref int position)
	{
		int columns = data[position] + 1;
		int rows = BitConverter.ToUInt16(data, position + 1) + 1;
		node.qqp(new ArrayList());
		object[][] values = new object[rows][];
		node.qqs().Add(values);

		position += 3;
		for (int row = 0; row < rows; row++)
		{
			values[row] = new object[columns];
			for (int column = 0; column < columns; column++)
			{
				// Each value starts with a type byte. Types 0, 1, 4 and 16 take nine bytes in all,
				// type 1 being the type byte plus an eight-byte double; type 0 leaves the slot
				// null.
				byte type = data[position];
				switch (type)
				{
					case 0:
					{
						position += 9;
						break;
					}
					case 1:
					{
						position += 1;
						values[row][column] = BitConverter.ToDouble(data, position);
						position += 8;
						break;
					}
					case 2:
					{
						position += 1;
						// A string has a two-byte length and then a flag byte; a non-zero flag
						// means UTF-16 text at two bytes per character, else one byte per
						// character. Example: length 3 in UTF-16 takes 1 + 3 + 6 = 10 bytes, and
						// an empty string takes 4 bytes and leaves the slot null.
						int length = BitConverter.ToUInt16(data, position);
						if (length == 0)
						{
							position += 3;
							break;
						}
						string text;
						if (data[position + 2] != 0)
						{
							text = Encoding.Unicode.GetString(data, position + 3, length * 2);
							position += 3 + length * 2;
						}
						else
						{
							text = Encoding.GetEncoding(28591).GetString(data, position + 3, length);
							position += 3 + length;
						}
						values[row][column] = text;
						break;
					}
					case 4:
					{
						// Stores true only when the byte after the type is exactly 1.
						values[row][column] = data[position + 1] == 1;
						position += 9;
						break;
					}
					case 16:
					{
						// The byte after the type goes through ValueConverter.xma and the result
						// is stored.
						values[row][column] = ValueConverter.xma(data[position + 1]);
						position += 9;
						break;
					}
				}
			}
		}
	}
}
