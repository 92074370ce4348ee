/*
 * Turns a formula node tree into a flat byte array in two passes. MeasureNode walks the tree to
 * add up the output size, choosing a kind for each child and sometimes adding 32 to a node's first
 * data byte. WriteNode then writes the tree mostly in postfix order, children before the node's
 * own data. Encode ties the passes together: it can put a two-byte size first and a four-byte
 * header when IsReady is set, and it appends any byte arrays held in chunks. The flags byte,
 * extraLength and chunks are shared per-instance state, and MeasureNode must run before WriteNode
 * because it sizes the buffer and may change node data.
 */
using System;
using System.Collections;

internal partial class CellEncoder   {

	private static char[] delimiters;

	private static string ErrorMessage;

	private int extraLength;

	private ArrayList chunks;

	private EvaluationContext Book;

	private int FirstRowIndex;

	private int ColumnIndex;

	private WorkbookContext4 Context;

	/// <summary>
	/// Bit 1 backs IsArray and bit 16 backs IsVolatile; other bits are kept as given to Initialize.
	/// </summary>
	private byte flags;

	private bool IsReady;

	public EvaluationContext Root()
	{
		return Book;
	}

	public void Root(EvaluationContext value)
	{
		Book = value;
	}

	public int FirstIndex()
	{
		return FirstRowIndex;
	}

	public void FirstIndex(int value)
	{
		FirstRowIndex = value;
	}

	public int LastIndex()
	{
		return ColumnIndex;
	}

	public void LastIndex(int value)
	{
		ColumnIndex = value;
	}

	/// <summary>
	/// Resets the appended-chunk state; flagBits is cut to its low eight bits when stored.
	/// </summary>
	internal void Initialize(EvaluationContext context, int firstRow, int column, int flagBits)
	{
		Book = context;
		FirstRowIndex = firstRow;
		ColumnIndex = column;
		flags = (byte)flagBits;
		extraLength = 0;
		chunks = new ArrayList();
	}

	internal bool IsArray()
	{
		return (flags & 1) != 0;
	}

	internal void IsArray(bool value)
	{
		if (value)
		{
			flags |= 1;
		}
		else
		{
			// Masking with 254 clears only bit 1 and leaves every other flag bit as it was.
			flags &= 254;
		}
	}

	internal bool IsVolatile()
	{
		return (flags & 0x10) != 0;
	}

	internal void IsVolatile(bool value)
	{
		if (value)
		{
			flags |= 16;
		}
		else
		{
			flags &= 239;
		}
	}

	/// <summary>
	/// Sets only Context; the evaluation context, indices and flags stay at their defaults until
	/// Initialize or the setters run.
	/// </summary>
	internal CellEncoder(WorkbookContext4 context)
	{
		Context = context;
		extraLength = 0;
		chunks = new ArrayList();
	}

	internal byte[] Encode(FormulaNode node, TokenKind6 kind, ParseOptions options, bool withSize)
	{
		// The measured size counts the node tree only, so the optional header and size prefix are
		// added on top of it.
		int num = MeasureNode(node, kind, options, false);
		if (IsReady)
		{
			num += 4;
		}
		int num2 = withSize ? 2 : 0;
		byte[] array = new byte[num + num2];
		int num3 = 0;
		if (withSize)
		{
			// Copies the low two bytes of the size, which includes the four header bytes when
			// IsReady is set.
			Array.Copy(BitConverter.GetBytes(num), 0, array, 0, 2);
			num3 = 2;
		}
		if (IsReady)
		{
			array[num3++] = 25;
			array[num3++] = 1;
			// The last two header bytes are skipped and stay zero; IsReady is cleared so the
			// header is written once.
			num3 += 2;
			IsReady = false;
		}
		num3 = WriteNode(node, array, num3);
		if (extraLength == 0)
		{
			return array;
		}
		// Extra chunks are copied after the encoded tree in list order, and the chunk state is
		// then dropped.
		byte[] array2 = new byte[array.Length + extraLength];
		Array.Copy(array, 0, array2, 0, array.Length);
		int num4 = array.Length;
		for (int i = 0; i < chunks.Count; i++)
		{
			byte[] array3 = (byte[])chunks[i];
			Array.Copy(array3, 0, array2, num4, array3.Length);
			num4 += array3.Length;
		}
		chunks = null;
		extraLength = 0;
		return array2;
	}

	private int MeasureNode(FormulaNode node, TokenKind6 kind, ParseOptions options, bool arrayContext)
	{
		int num = 0;
		TokenKind6[] array = EncodeRecords(node, kind, options);
		if (kind != TokenKind6.Value && arrayContext)
		{
			byte b = node.Data()[0];
			// A first data byte of 65–73 or 90–93 is raised by 32, so 65 becomes 97; this changes
			// the node in place.
			if ((b >= 65 && b <= 73) || (b >= 90 && b <= 93))
			{
				node.Data()[0] += 32;
			}
		}
		if (node.Kind() != NodeType.Operand && node.Children() != null && node.Children().Count > 0)
		{
			for (int i = 0; i < node.Children().Count; i++)
			{
				FormulaNode child = (FormulaNode)node.Children()[i];
				TokenKind6 childKind;
				// Kind per child: a null or empty kind list gives Reference, and children past its
				// end reuse the last entry, so kinds [Value, Reference] over four children give
				// Value, Reference, Reference, Reference.
				if (array == null || array.Length == 0)
				{
					childKind = TokenKind6.Reference;
				}
				else if (i < array.Length)
				{
					childKind = array[i];
				}
				else
				{
					childKind = array[array.Length - 1];
				}
				// Once a node is in an array context, its whole subtree stays in one; ParseOptions
				// not listed here never start one.
				bool childArray = arrayContext;
				if (!childArray)
				{
					switch (options)
					{
					case ParseOptions.Default:
						childArray = childKind == TokenKind6.Value;
						break;
					case ParseOptions.ArrayFormula:
					case ParseOptions.NamedRange:
						childArray = childKind == TokenKind6.Value || childKind == TokenKind6.Reference;
						break;
					}
				}
				num += MeasureNode(child, childKind, options, childArray);
			}
		}
		int num2 = num + node.Data().Length;
		switch (node.Kind())
		{
		case NodeType.Function:
		{
			string text = node.Name();
			if (text != null && text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				// Reserves room for the four-byte blocks WriteNode places after each child of this
				// function.
				num2 += node.Children().Count * 4;
			}
			break;
		}
		case NodeType.UserFunction:
			num2 += 4;
			break;
		case NodeType.Union:
			// Allows one separator byte between each pair of children, so three children add two
			// bytes.
			num2 += node.Children().Count - 1;
			break;
		}
		return num2;
	}

	internal int WriteNode(FormulaNode node, byte[] buffer, int offset)
	{
		NodeType type = node.Kind();
		if (type == NodeType.Operand)
		{
			Array.Copy(node.Data(), 0, buffer, offset, node.Data().Length);
			offset += node.Data().Length;
			return offset;
		}
		switch (type)
		{
		case NodeType.Function:
			if (node.Children() != null && node.Children().Count > 0)
			{
				string text = node.Name();
				if (text != null && text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
				{
					int num = 0;
					for (int i = 0; i < node.Children().Count; i++)
					{
						FormulaNode child = (FormulaNode)node.Children()[i];
						offset = WriteNode(child, buffer, offset);
						switch (i)
						{
						case 0:
							// After the first child, writes a four-byte block starting 25, 2 and
							// records the offset just past it; its last two bytes are patched
							// later with a distance.
							buffer[offset] = 25;
							buffer[offset + 1] = 2;
							offset += 4;
							num = offset;
							break;
						case 1:
							buffer[offset] = 25;
							buffer[offset + 1] = 8;
							if (node.Children().Count > 2)
							{
								offset += 4;
								// Back-patches the first block with the distance from its end to
								// the end of this block, so if the first block ends at 14 and the
								// second ends at 23, 9 is written.
								Array.Copy(BitConverter.GetBytes((ushort)(offset - num)), 0, buffer, num - 2, 2);
								num = offset;
							}
							else
							{
								buffer[offset + 2] = 3;
								buffer[offset + 3] = 0;
								offset += 4;
								Array.Copy(BitConverter.GetBytes((ushort)(offset - num)), 0, buffer, num - 2, 2);
							}
							break;
						case 2:
							buffer[offset] = 25;
							buffer[offset + 1] = 8;
							buffer[offset + 2] = 3;
							buffer[offset + 3] = 0;
							offset += 4;
							// Patches the second block with the distance to the end of the third
							// block plus three.
							Array.Copy(BitConverter.GetBytes((ushort)(offset - num + 3)), 0, buffer, num - 2, 2);
							break;
						}
					}
				}
				else
				{
					for (int j = 0; j < node.Children().Count; j++)
					{
						FormulaNode child = (FormulaNode)node.Children()[j];
						offset = WriteNode(child, buffer, offset);
					}
				}
			}
			Array.Copy(node.Data(), 0, buffer, offset, node.Data().Length);
			offset += node.Data().Length;
			break;
		case NodeType.UserFunction:
			Array.Copy(node.Data(), 0, buffer, offset, node.Data().Length);
			offset += node.Data().Length;
			if (node.Children() != null && node.Children().Count > 0)
			{
				for (int k = 0; k < node.Children().Count; k++)
				{
					FormulaNode child = (FormulaNode)node.Children()[k];
					offset = WriteNode(child, buffer, offset);
				}
			}
			// The four-byte trailer starts with 98 when the first data byte is 99 and 66
			// otherwise, then holds the child count plus one, so two children give 3, then 255;
			// the fourth byte is left unwritten.
			if (node.Data()[0] != 99)
			{
				buffer[offset] = 66;
			}
			else
			{
				buffer[offset] = 98;
			}
			if (node.Children() != null)
			{
				buffer[offset + 1] = (byte)(node.Children().Count + 1);
			}
			else
			{
				buffer[offset + 1] = 1;
			}
			buffer[offset + 2] = byte.MaxValue;
			offset += 4;
			break;
		case NodeType.Union:
			if (node.Children() != null && node.Children().Count > 0)
			{
				for (int m = 0; m < node.Children().Count; m++)
				{
					FormulaNode child = (FormulaNode)node.Children()[m];
					offset = WriteNode(child, buffer, offset);
					// A byte of 16 follows every child but the first, and a single 21 closes the
					// union.
					if (m != 0)
					{
						buffer[offset++] = 16;
					}
				}
			}
			buffer[offset++] = 21;
			break;
		default:
			if (node.Children() != null && node.Children().Count > 0)
			{
				for (int n = 0; n < node.Children().Count; n++)
				{
					FormulaNode child = (FormulaNode)node.Children()[n];
					offset = WriteNode(child, buffer, offset);
				}
			}
			// Default nodes are written postfix: all children first, then the node's own data.
			Array.Copy(node.Data(), 0, buffer, offset, node.Data().Length);
			offset += node.Data().Length;
			break;
		}
		return offset;
	}
}
