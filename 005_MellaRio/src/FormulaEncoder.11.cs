/*
 * Turns a formula tree into a byte array in two passes. Encode first calls ComputeSize, which
 * walks the tree, gives each node a token kind and fills its Data through EncodeTokens, and
 * returns the total length. Encode then allocates one buffer, writes an optional length header and
 * prefix, and calls WriteNode, which copies each node's Data after its children's bytes. When a
 * header is requested, the queued chunks follow the tokens. WriteCellValue builds a node's Data
 * for a literal from its text.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

partial class FormulaEncoder
{
	private static char[] Separators;

	private static string Label;

	private int entryCount;

	private ArrayList chunks;

	private EvaluationContext indecydaRel;

	private int baseRow;

	private int baseColumn;

	private WorkbookContext4 context;

	private byte flags;

	private bool hasExternalRef;

	public EvaluationContext Reference
	{
		get
		{
			return indecydaRel;
		}
		set
		{
			indecydaRel = value;
		}
	}

	public int Row
	{
		get
		{
			return baseRow;
		}
		set
		{
			baseRow = value;
		}
	}

	public int Column
	{
		get
		{
			return baseColumn;
		}
		set
		{
			baseColumn = value;
		}
	}

	internal void Initialize(EvaluationContext source, int row, int column, int options)
	{
		indecydaRel = source;
		baseRow = row;
		baseColumn = column;
		// Only the low eight bits of options are kept; IsLocked reads and writes bit 0 and
		// IsShared reads and writes bit 4.
		flags = (byte)options;
		entryCount = 0;
		chunks = new ArrayList();
	}

	internal bool IsLocked
	{
		get
		{
			return 0 != (flags & 1);
		}
		set
		{
			if (value)
			{
				flags |= 1;
			}
			else
			{
				// The mask 254 clears only bit 0 and leaves IsShared and any other bits as they
				// are.
				flags &= 254;
			}
		}
	}

	internal bool IsShared
	{
		get
		{
			return 0 != (flags & 0x10);
		}
		set
		{
			if (value)
			{
				flags |= 16;
			}
			else
			{
				// The mask 239 clears only bit 4.
				flags &= 239;
			}
		}
	}

	internal FormulaEncoder(WorkbookContext4 workbook)
	{
		context = workbook;
		entryCount = 0;
		chunks = new ArrayList();
	}

	internal byte[] Encode(FormulaNode node, TokenKind6 tokenKind, ParseOptions options, bool withHeader)
	{
		var size = ComputeSize(node, tokenKind, options, false);
		if (hasExternalRef)
		{
			// Reserves the four-byte prefix written below so that the buffer and tail offsets
			// include it.
			size += 4;
		}

		// The header layout is a 4-byte token length, the tokens, a 4-byte entry count, then
		// entryCount bytes of chunks, so entryCount must equal the combined chunk length.
		var extra = withHeader ? 8 + entryCount : 0;
		var buffer = new byte[size + extra];
		var offset = 0;
		var tail = size;
		if (withHeader)
		{
			Array.Copy(BitConverter.GetBytes(size), 0, buffer, 0, 4);
			offset = 4;
			// tail marks where the tokens end, shifted past the length field.
			tail += 4;
		}
		if (hasExternalRef)
		{
			buffer[offset++] = 25;
			buffer[offset++] = 1;
			offset += 2;
			// Two bytes of the prefix are set and two stay zero from the new array; clearing the
			// flag limits the prefix to this call.
			hasExternalRef = false;
		}
		WriteNode(node, buffer, offset);
		if (!withHeader || entryCount == 0)
		{
			return buffer;
		}

		Array.Copy(BitConverter.GetBytes(entryCount), 0, buffer, tail, 4);
		tail += 4;
		for (var i = 0; i < chunks.Count; i++)
		{
			var chunk = (byte[])chunks[i];
			Array.Copy(chunk, 0, buffer, tail, chunk.Length);
			tail += chunk.Length;
		}
		// Entries are written once: the list is released and the count reset, and only Initialize
		// creates a new list.
		chunks = null;
		entryCount = 0;
		return buffer;
	}

	private int ComputeSize(FormulaNode node, TokenKind6 tokenKind, ParseOptions options, bool forceArray)
	{
		var size = 0;
		// A node that already has Data is not given kinds by EncodeTokens; its children are sized
		// as Value, or as Array inside an array context.
		if (node.Data != null)
		{
			var childKind = TokenKind6.Value;
			if (forceArray)
			{
				childKind = TokenKind6.Array;
			}
			for (var i = 0; i < node.Children.Count; i++)
			{
				var child = (FormulaNode)node.Children[i];
				size += ComputeSize(child, childKind, options, forceArray);
			}
		}
		else
		{
			var kinds = EncodeTokens(node, tokenKind, options);
			// Raw nodes are copied as a block by WriteNode, so their children are not sized.
			if (node.Kind != FormulaNodeKind.Raw && node.Children != null && node.Children.Count > 0)
			{
				for (var i = 0; i < node.Children.Count; i++)
				{
					var child = (FormulaNode)node.Children[i];
					TokenKind6 kind;
					if (kinds == null || kinds.Length == 0)
					{
						kind = TokenKind6.Reference;
					}
					else if (i < kinds.Length)
					{
						kind = kinds[i];
					}
					else
					{
						// When there are more children than kinds, the last kind repeats: with
						// kinds [Value, Reference] and three children, the children get Value,
						// Reference, Reference.
						kind = kinds[kinds.Length - 1];
					}

					var childForce = forceArray;
					if (childForce)
					{
						if (kind == TokenKind6.Value)
						{
							kind = TokenKind6.Array;
						}
					}
					else
					{
						// Outside an array context, an Array child starts one, and under
						// ArrayFormula or DefinedName a Reference child does too; the flag then
						// passes to its whole subtree.
						switch (options)
						{
						case ParseOptions.Default:
							childForce = kind == TokenKind6.Array;
							break;
						case ParseOptions.ArrayFormula:
						case ParseOptions.DefinedName:
							childForce = kind == TokenKind6.Array || kind == TokenKind6.Reference;
							break;
						}
					}
					size += ComputeSize(child, kind, options, childForce);
				}
			}
		}

		// Requires every node to have Data by now, either already set or filled during
		// EncodeTokens.
		var total = size + node.Data.Length;
		switch (node.Kind)
		{
		case FormulaNodeKind.Function:
			var name = node.Text;
			if (name != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				total += node.Children.Count * 4;
			}
			break;

		case FormulaNodeKind.UserFunction:
			total += 4;
			break;

		case FormulaNodeKind.Union:
			// Matches the one byte WriteNode adds after each child except the first.
			total += node.Children.Count - 1;
			break;
		}
		return total;
	}

	internal int WriteNode(FormulaNode node, byte[] buffer, int offset)
	{
		var kind = node.Kind;
		if (kind == FormulaNodeKind.Raw)
		{
			Array.Copy(node.Data, 0, buffer, offset, node.Data.Length);
			offset += node.Data.Length;
			return offset;
		}

		switch (kind)
		{
		case FormulaNodeKind.Function:
			if (node.Children != null && node.Children.Count > 0)
			{
				var name = node.Text;
				if (name != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					// start points just past the 4-byte marker that follows child 0; the 2-byte
					// field right before it is patched later with a length.
					var start = 0;
					for (var i = 0; i < node.Children.Count; i++)
					{
						offset = WriteNode((FormulaNode)node.Children[i], buffer, offset);
						switch (i)
						{
						case 0:
							buffer[offset] = 25;
							buffer[offset + 1] = 2;
							offset += 4;
							start = offset;
							break;

						case 1:
							buffer[offset] = 25;
							buffer[offset + 1] = 8;
							if (node.Children.Count <= 2)
							{
								buffer[offset + 2] = 3;
								buffer[offset + 3] = 0;
								offset += 4;
								// Example: if child 1 takes 6 bytes, offset is start + 10 after
								// its marker, so 10 is written at start - 2.
								Array.Copy(BitConverter.GetBytes((ushort)(offset - start)), 0, buffer, start - 2, 2);
							}
							else
							{
								offset += 4;
								Array.Copy(BitConverter.GetBytes((ushort)(offset - start)), 0, buffer, start - 2, 2);
								// With a third child, the length is measured again from after this
								// marker.
								start = offset;
							}
							break;

						case 2:
							buffer[offset] = 25;
							buffer[offset + 1] = 8;
							buffer[offset + 2] = 3;
							buffer[offset + 3] = 0;
							offset += 4;
							// Back-patches the field in the marker after child 1 with the bytes
							// from there to here plus 3.
							Array.Copy(BitConverter.GetBytes((ushort)(offset - start + 3)), 0, buffer, start - 2, 2);
							break;
						}
					}
				}
				else
				{
					for (var i = 0; i < node.Children.Count; i++)
					{
						offset = WriteNode((FormulaNode)node.Children[i], buffer, offset);
					}
				}
			}
			Array.Copy(node.Data, 0, buffer, offset, node.Data.Length);
			offset += node.Data.Length;
			return offset;

		case FormulaNodeKind.UserFunction:
			Array.Copy(node.Data, 0, buffer, offset, node.Data.Length);
			offset += node.Data.Length;
			if (node.Children != null && node.Children.Count > 0)
			{
				for (var i = 0; i < node.Children.Count; i++)
				{
					offset = WriteNode((FormulaNode)node.Children[i], buffer, offset);
				}
			}
			// Trailer after the arguments: the first byte depends on Data[0], the second is the
			// child count plus one, the third is 255, and the fourth stays zero. ComputeSize
			// counts these four bytes.
			if (node.Data[0] != 99)
			{
				buffer[offset] = 66;
			}
			else
			{
				buffer[offset] = 98;
			}
			if (node.Children != null)
			{
				buffer[offset + 1] = (byte)(node.Children.Count + 1);
			}
			else
			{
				buffer[offset + 1] = 1;
			}
			buffer[offset + 2] = 255;
			offset += 4;
			return offset;

		case FormulaNodeKind.Union:
			if (node.Children != null && node.Children.Count > 0)
			{
				for (var i = 0; i < node.Children.Count; i++)
				{
					offset = WriteNode((FormulaNode)node.Children[i], buffer, offset);
					if (i != 0)
					{
						buffer[offset++] = 16;
					}
				}
			}
			buffer[offset++] = 21;
			return offset;

		default:
			if (node.Children != null && node.Children.Count > 0)
			{
				for (var i = 0; i < node.Children.Count; i++)
				{
					offset = WriteNode((FormulaNode)node.Children[i], buffer, offset);
				}
			}
			Array.Copy(node.Data, 0, buffer, offset, node.Data.Length);
			offset += node.Data.Length;
			return offset;
		}
	}

	private void WriteCellValue(FormulaNode node)
	{
		var text = node.Text;
		if (text == null || text.Length == 0)
		{
			// Empty text becomes a 3-byte string entry with tag 1 and zero length.
			node.Data = new byte[3];
			node.Data[0] = 1;
			return;
		}

		if (text[0] == '"')
		{
			// Drops the first and last characters. A quoted value then skips the error, number and
			// keyword checks and is stored as a string even if it reads as a number.
			text = text.Substring(1, text.Length - 2);
			if (text.Length == 0)
			{
				node.Data = new byte[3];
				node.Data[0] = 1;
				return;
			}
		}
		else if (ErrorConverter.IsErrorCode(text))
		{
			node.Data = new byte[5];
			node.Data[0] = 4;
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				node.Data[1] = 7;
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				node.Data[1] = 0;
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				node.Data[1] = 42;
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				node.Data[1] = 29;
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				node.Data[1] = 36;
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				node.Data[1] = 23;
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				node.Data[1] = 15;
			}
			// Error text that matches no listed value keeps code byte 0.
			return;
		}
		else if (NameValidator.IsNumber(text))
		{
			// Parsed with the invariant culture, so "1.5" gives the 9-byte form: tag 0 followed by
			// the 8-byte double.
			var number = double.Parse(text, CultureInfo.InvariantCulture);
			node.Data = new byte[9];
			node.Data[0] = 0;
			Array.Copy(BitConverter.GetBytes(number), 0, node.Data, 1, 8);
			return;
		}
		else if (text.ToUpper().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
		{
			node.Data = new byte[2];
			node.Data[0] = 2;
			node.Data[1] = 1;
			return;
		}
		else if (text.ToUpper().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
		{
			node.Data = new byte[2];
			node.Data[0] = 2;
			return;
		}

		// Plain strings use tag 1, a 2-byte character count and UTF-16 text, so "ab" takes 3 + 4 =
		// 7 bytes.
		node.Data = new byte[3 + text.Length * 2];
		node.Data[0] = 1;
		Array.Copy(BitConverter.GetBytes(text.Length), 0, node.Data, 1, 2);
		Array.Copy(Encoding.Unicode.GetBytes(text), 0, node.Data, 3, text.Length * 2);
	}
}
