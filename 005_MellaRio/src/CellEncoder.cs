/*
 * Turns one parsed formula node into its token bytes, stores them on the node through SetBytes,
 * and returns an operand-class array to the caller. EncodeRecords picks a route by node kind.
 * Custom functions and array constants are built in place. Named constants are looked up in
 * ConstantIndexes. Every other named node is looked up in FunctionIndexes and either gets a fixed
 * one-byte token or, once its argument count passes the case's check, is handed to
 * EncodeRangeToken, EncodeReferenceToken or EncodeTokenHeader with a numeric code. Both lookup
 * tables are static, built on first use by the two Create methods and shared by every instance,
 * while array constants also append data to chunks and grow extraLength in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellEncoder
{
	/// <summary>
	/// Passed as the second argument of every RecordTableEnumerator.Decode call in this file, so
	/// both lookup tables and the padding constant in function cases 197 to 199 depend on it;
	/// changing it changes what each of those calls receives.
	/// </summary>
	private const int StringKey = 14;

	/// <summary>
	/// Maps an upper-cased constant name to a switch index 0 to 11 in the constant branch of
	/// EncodeRecords; it stays null until the first constant is encoded, is then built once by
	/// CreateConstantIndexes, and is shared by all instances.
	/// </summary>
	private static Dictionary<string, int> ConstantIndexes;

	/// <summary>
	/// Maps a function name, matched with exact case, to a switch index 0 to 258 in the function
	/// branch; it is built lazily by CreateFunctionIndexes in the same way as ConstantIndexes.
	/// </summary>
	private static Dictionary<string, int> FunctionIndexes;

	/// <summary>
	/// Branches are tried in a fixed order: custom function, array constant, unnamed node, named
	/// constant, then function or other name. Most branches set node's bytes or delegate before
	/// returning, and a bad argument count throws FormulaException with
	/// ErrorCode2.WrongArgumentCount.
	/// </summary>
	private TokenKind6[] EncodeRecords(FormulaNode node, TokenKind6 kind, ParseOptions options)
	{
		// A custom function token has a fixed 4-byte shape: a kind-dependent lead byte, the
		// argument count plus one, then 255, with the last byte left zero.
		if (node.Kind() == FormulaNodeType.CustomFunction)
		{
			// A missing argument list counts as zero arguments here, unlike the function branch
			// below, where it counts as -1.
			int argumentCount = node.Arguments() == null ? 0 : node.Arguments().Count;
			// Byte 1 stores argumentCount + 1, so 254 arguments give 255, the largest byte value;
			// 255 arguments would give 256, which wraps to 0 under the byte cast, so anything
			// above 254 is refused.
			if (argumentCount > 254)
			{
				// The throw comes before SetBytes, so an over-long call leaves the node's existing
				// bytes untouched.
				throw new FormulaException(ErrorCode2.WrongArgumentCount, ErrorMessage);
			}
			node.SetBytes(new byte[4]);
			// The lead byte depends on the requested kind; any kind other than these three leaves
			// it at 0.
			switch (kind)
			{
			case TokenKind6.Reference:
				node.Bytes()[0] = 34;
				break;
			case TokenKind6.Value:
				node.Bytes()[0] = 66;
				break;
			case TokenKind6.Array:
				node.Bytes()[0] = 98;
				break;
			}
			// Example: a custom function with 2 arguments stores 3 here, so its four bytes read
			// lead, 3, 255, 0.
			node.Bytes()[1] = (byte)(argumentCount + 1);
			node.Bytes()[2] = 255;
			return OperandClasses.Default;
		}

		// For an array constant, the node's first argument carries the cell grid as
		// FormulaNode[][]. The node gets an 8-byte token, and the grid becomes a separate data
		// block appended to chunks, with the block's size added to extraLength.
		if (node.Kind() == FormulaNodeType.ArrayConstant)
		{
			// An array constant with a null or empty argument list is rejected as a wrong argument
			// count.
			if (node.Arguments() == null || node.Arguments().Count == 0)
			{
				throw new FormulaException(ErrorCode2.WrongArgumentCount, ErrorMessage);
			}
			object first = node.Arguments()[0];
			// A null grid still produces a token plus a zeroed 3-byte data block, so extraLength
			// and chunks grow by exactly the header size used below.
			if (first == null)
			{
				node.SetBytes(new byte[8]);
				// Lead byte 96 is used here whatever the kind, unlike the filled case below, which
				// picks 64 for Value.
				node.Bytes()[0] = 96;
				extraLength += 3;
				chunks.Add(new byte[3]);
				// Both array paths return Array regardless of the requested kind.
				return OperandClasses.Array;
			}
			FormulaNode[][] rows = first as FormulaNode[][];
			// A first argument that is neither null nor a grid returns Array without setting bytes
			// or adding a data block, so the node keeps whatever bytes it had before.
			if (rows == null)
			{
				return OperandClasses.Array;
			}
			node.SetBytes(new byte[8]);
			// Value kind gets 64; Reference, Array and any other kind get 96.
			node.Bytes()[0] = kind != TokenKind6.Value ? (byte)96 : (byte)64;
			// Each cell is encoded first so that its byte length is known before the data block is
			// sized; cells keeps those byte arrays in row-major order for the copy below.
			ArrayList cells = new ArrayList();
			// Starts at 3 to reserve the header: one byte for columns minus one and two bytes for
			// rows minus one.
			int length = 3;
			for (int row = 0; row < rows.Length; row++)
			{
				for (int column = 0; column < rows[row].Length; column++)
				{
					FormulaNode cell = rows[row][column];
					// EncodeCell must leave bytes on the cell node, because they are read straight
					// after to size and fill the block.
					EncodeCell(cell);
					cells.Add(cell.Bytes());
					length += cell.Bytes().Length;
				}
			}
			// Example: a 2-row by 3-column grid whose cells encode to 9 bytes each gives length 3
			// + 6 × 9 = 57.
			byte[] data = new byte[length];
			// The block is added to chunks before it is filled; since arrays are references, the
			// writes below still land in the listed block.
			chunks.Add(data);
			extraLength += length;
			// Width comes from the first row only, so rows must hold at least one row. The byte
			// cast keeps the low 8 bits, so 256 columns store 255 and 257 would wrap to 0.
			data[0] = (byte)(rows[0].Length - 1);
			// Row count minus one is written as two bytes in BitConverter's platform byte order;
			// for 2 rows that value is 1, laid out as 01 00 on a little-endian machine.
			Array.Copy(BitConverter.GetBytes((ushort)(rows.Length - 1)), 0, data, 1, 2);
			// Cell bytes follow the 3-byte header back to back, with no separators, in the same
			// row-major order in which they were encoded.
			int offset = 3;
			for (int i = 0; i < cells.Count; i++)
			{
				byte[] cellBytes = (byte[])cells[i];
				Array.Copy(cellBytes, 0, data, offset, cellBytes.Length);
				offset += cellBytes.Length;
			}
			// The class returned is Array even for Value kind, although the lead byte above
			// differs by kind.
			return OperandClasses.Array;
		}

		// Nodes reaching this point are neither custom functions nor array constants; a node
		// without a name gets a single fixed byte and Default class.
		string name = node.Name();
		if (name == null)
		{
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 22;
			// Name-less nodes skip both lookup tables entirely.
			return OperandClasses.Default;
		}

		// For a named constant, the upper-cased name picks a case 0 to 11; each known case writes
		// a short fixed token, and unknown names fall through to EncodeFormula.
		if (node.Kind() == FormulaNodeType.Constant)
		{
			// Built on the first constant lookup and kept for the life of the process.
			if (ConstantIndexes == null)
			{
				ConstantIndexes = CreateConstantIndexes();
			}
			int constantIndex;
			// ToUpper uses the current culture, so matching ignores case only as far as that
			// culture's upper-casing goes; table keys have to be upper-case to be found.
			if (!ConstantIndexes.TryGetValue(name.ToUpper(), out constantIndex))
			{
				// -1 is outside 0 to 11 and so selects the default case.
				constantIndex = -1;
			}
			switch (constantIndex)
			{
			// Two constants share one 3-byte token whose two trailing bytes stay zero.
			case 0:
			case 1:
				node.SetBytes(new byte[3]);
				node.Bytes()[0] = 23;
				return OperandClasses.Value;
			// Cases 2 to 8 share lead byte 28 and differ only in the second byte: 0, 7, 15, 23,
			// 29, 36 or 42.
			case 2:
				node.SetBytes(new byte[2]);
				node.Bytes()[0] = 28;
				node.Bytes()[1] = 0;
				return OperandClasses.Value;
			case 3:
				node.SetBytes(new byte[2]);
				node.Bytes()[0] = 28;
				node.Bytes()[1] = 7;
				return OperandClasses.Value;
			case 4:
				node.SetBytes(new byte[2]);
				node.Bytes()[0] = 28;
				node.Bytes()[1] = 15;
				return OperandClasses.Value;
			case 5:
				node.SetBytes(new byte[2]);
				node.Bytes()[0] = 28;
				node.Bytes()[1] = 23;
				return OperandClasses.Value;
			case 6:
				node.SetBytes(new byte[2]);
				node.Bytes()[0] = 28;
				node.Bytes()[1] = 29;
				return OperandClasses.Value;
			case 7:
				node.SetBytes(new byte[2]);
				node.Bytes()[0] = 28;
				node.Bytes()[1] = 36;
				return OperandClasses.Value;
			case 8:
				node.SetBytes(new byte[2]);
				node.Bytes()[0] = 28;
				node.Bytes()[1] = 42;
				return OperandClasses.Value;
			// Cases 9 and 10 share lead byte 29 with second byte 0 or 1, and return Default
			// instead of Value.
			case 9:
				node.SetBytes(new byte[2]);
				node.Bytes()[0] = 29;
				return OperandClasses.Default;
			case 10:
				node.SetBytes(new byte[2]);
				node.Bytes()[0] = 29;
				node.Bytes()[1] = 1;
				return OperandClasses.Default;
			// A single-byte token whose returned class echoes the requested kind in a fresh
			// one-element array, as function case 10 does.
			case 11:
				node.SetBytes(new byte[1]);
				node.Bytes()[0] = 21;
				return new TokenKind6[] { kind };
			// Names not in the constant table are encoded as general formulas and return Default,
			// not the Value returned by the function branch's default.
			default:
				EncodeFormula(node, kind);
				return OperandClasses.Default;
			}
		}

		// Every other named node is treated as a function; this lookup uses the name exactly,
		// without the ToUpper applied to constants.
		if (FunctionIndexes == null)
		{
			FunctionIndexes = CreateFunctionIndexes();
		}
		int functionIndex;
		// -1 lies outside every case label 0 to 258, so unknown names reach the default branch.
		if (!FunctionIndexes.TryGetValue(name, out functionIndex))
		{
			functionIndex = -1;
		}

		// -1 when the node has no argument list
		int count = node.Arguments() == null ? -1 : node.Arguments().Count;
		// Used only by cases 197 to 199 to pad a one-argument call.
		FormulaNode child;
		// Each case checks count, where -1 means no argument list. A passing check returns a
		// token, and a failing one breaks out to the WrongArgumentCount throw at the end. Checks
		// such as count <= 0 accept both a missing and an empty list, while count >= 0 demands a
		// list, even an empty one.
		switch (functionIndex)
		{
		// Cases 0 to 16 write a single fixed byte instead of delegating; case 0 needs exactly two
		// arguments.
		case 0:
			if (count == 2)
			{
				node.SetBytes(new byte[1]);
				node.Bytes()[0] = 15;
				return OperandClasses.Default;
			}
			break;
		// The argument count picks the byte: one argument gives 18, two give 3, and any other
		// count throws.
		case 1:
			if (count == 1 || count == 2)
			{
				node.SetBytes(new byte[1]);
				node.Bytes()[0] = count == 1 ? (byte)18 : (byte)3;
				return OperandClasses.Value;
			}
			break;
		case 2:
			if (count == 1 || count == 2)
			{
				node.SetBytes(new byte[1]);
				node.Bytes()[0] = count == 1 ? (byte)19 : (byte)4;
				return OperandClasses.Value;
			}
			break;
		case 3:
			if (count == 2)
			{
				node.SetBytes(new byte[1]);
				node.Bytes()[0] = 5;
				return OperandClasses.Value;
			}
			break;
		case 4:
			if (count == 2)
			{
				node.SetBytes(new byte[1]);
				node.Bytes()[0] = 6;
				return OperandClasses.Value;
			}
			break;
		case 5:
			if (count == 2)
			{
				node.SetBytes(new byte[1]);
				node.Bytes()[0] = 7;
				return OperandClasses.Value;
			}
			break;
		case 6:
			if (count == 2)
			{
				node.SetBytes(new byte[1]);
				node.Bytes()[0] = 8;
				return OperandClasses.Value;
			}
			break;
		// Cases 7 and 9 to 16 have no arity check, so they encode with any count, including -1.
		case 7:
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 16;
			return OperandClasses.Default;
		case 8:
			if (count == 2)
			{
				node.SetBytes(new byte[1]);
				node.Bytes()[0] = 17;
				return OperandClasses.Default;
			}
			break;
		case 9:
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 20;
			return OperandClasses.Value;
		// Like constant case 11, this returns the caller's kind in a new one-element array.
		case 10:
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 21;
			return new TokenKind6[] { kind };
		case 11:
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 9;
			return OperandClasses.Value;
		case 12:
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 11;
			return OperandClasses.Value;
		case 13:
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 10;
			return OperandClasses.Value;
		case 14:
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 12;
			return OperandClasses.Value;
		case 15:
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 13;
			return OperandClasses.Value;
		case 16:
			node.SetBytes(new byte[1]);
			node.Bytes()[0] = 14;
			return OperandClasses.Value;
		// From here most cases delegate with a numeric code. Exact counts usually go to
		// EncodeRangeToken and open or ranged counts to EncodeReferenceToken, though cases 25,
		// 111, 146, 147 and 255 pass exact counts to EncodeReferenceToken.
		case 17:
			if (count == 1) return EncodeRangeToken(node, 24, kind, options);
			break;
		case 18:
			if (count == 1) return EncodeRangeToken(node, 99, kind, options);
			break;
		case 19:
			if (count == 1) return EncodeRangeToken(node, 233, kind, options);
			break;
		// There is no arity check, so case 20 accepts any argument count, including a missing
		// list.
		case 20:
			return EncodeReferenceToken(node, 219, kind, options);
		case 21:
			if (count == 1) return EncodeRangeToken(node, 214, kind, options);
			break;
		case 22:
			if (count == 1) return EncodeRangeToken(node, 98, kind, options);
			break;
		case 23:
			if (count == 1) return EncodeRangeToken(node, 232, kind, options);
			break;
		// count > 0 requires at least one argument and rejects both a missing and an empty list.
		case 24:
			if (count > 0) return EncodeReferenceToken(node, 36, kind, options);
			break;
		case 25:
			if (count == 1) return EncodeReferenceToken(node, 18, kind, options);
			break;
		case 26:
			if (count == 1) return EncodeRangeToken(node, 18, kind, options);
			break;
		case 27:
			if (count == 2) return EncodeRangeToken(node, 97, kind, options);
			break;
		case 28:
			if (count == 1) return EncodeRangeToken(node, 234, kind, options);
			break;
		case 29:
			if (count > 0) return EncodeReferenceToken(node, 269, kind, options);
			break;
		case 30:
			if (count > 0) return EncodeReferenceToken(node, 5, kind, options);
			break;
		case 31:
			if (count > 0) return EncodeReferenceToken(node, 361, kind, options);
			break;
		// The range check is inclusive: 3, 4 or 5 arguments pass, while 2 or 6 throw.
		case 32:
			if (count >= 3 && count <= 5) return EncodeReferenceToken(node, 270, kind, options);
			break;
		case 33:
			if (count >= 3 && count <= 5) return EncodeReferenceToken(node, 272, kind, options);
			break;
		case 34:
			if (count == 4) return EncodeRangeToken(node, 273, kind, options);
			break;
		case 35:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 125, kind, options);
			break;
		case 36:
			if (count == 2) return EncodeRangeToken(node, 288, kind, options);
			break;
		case 37:
			if (count == 1) return EncodeRangeToken(node, 111, kind, options);
			break;
		case 38:
			if (count == 2) return EncodeRangeToken(node, 274, kind, options);
			break;
		case 39:
			if (count == 2) return EncodeRangeToken(node, 275, kind, options);
			break;
		case 40:
			if (count == 2) return EncodeRangeToken(node, 306, kind, options);
			break;
		case 41:
			if (count >= 1) return EncodeReferenceToken(node, 100, kind, options);
			break;
		case 42:
			if (count == 1) return EncodeRangeToken(node, 162, kind, options);
			break;
		case 43:
			if (count == 1) return EncodeRangeToken(node, 121, kind, options);
			break;
		// count <= 1 also admits -1 and 0, so a missing list, an empty list or one argument all
		// pass.
		case 44:
			if (count <= 1) return EncodeReferenceToken(node, 9, kind, options);
			break;
		case 45:
			if (count == 1) return EncodeRangeToken(node, 77, kind, options);
			break;
		case 46:
			if (count == 2) return EncodeRangeToken(node, 276, kind, options);
			break;
		case 47:
			if (count >= 1) return EncodeReferenceToken(node, 336, kind, options);
			break;
		case 48:
			if (count == 3) return EncodeRangeToken(node, 277, kind, options);
			break;
		case 49:
			if (count == 2) return EncodeRangeToken(node, 307, kind, options);
			break;
		case 50:
			if (count == 1) return EncodeRangeToken(node, 16, kind, options);
			break;
		case 51:
			if (count == 1) return EncodeRangeToken(node, 230, kind, options);
			break;
		case 52:
			if (count > 0) return EncodeReferenceToken(node, 0, kind, options);
			break;
		case 53:
			if (count > 0) return EncodeReferenceToken(node, 169, kind, options);
			break;
		case 54:
			if (count == 1) return EncodeRangeToken(node, 347, kind, options);
			break;
		case 55:
			if (count == 2) return EncodeRangeToken(node, 346, kind, options);
			break;
		case 56:
			if (count == 2) return EncodeRangeToken(node, 308, kind, options);
			break;
		case 57:
			if (count == 3) return EncodeRangeToken(node, 278, kind, options);
			break;
		case 58:
			if (count == 3) return EncodeRangeToken(node, 65, kind, options);
			break;
		case 59:
			if (count == 3) return EncodeRangeToken(node, 351, kind, options);
			break;
		case 60:
			if (count == 1) return EncodeRangeToken(node, 352, kind, options);
			break;
		case 61:
			if (count == 1) return EncodeRangeToken(node, 140, kind, options);
			break;
		case 62:
			if (count == 3) return EncodeRangeToken(node, 42, kind, options);
			break;
		case 63:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 220, kind, options);
			break;
		case 64:
			if (count == 3) return EncodeRangeToken(node, 40, kind, options);
			break;
		case 65:
			if (count == 3) return EncodeRangeToken(node, 199, kind, options);
			break;
		case 66:
			if (count == 1) return EncodeRangeToken(node, 67, kind, options);
			break;
		case 67:
			if (count == 4 || count == 5) return EncodeReferenceToken(node, 247, kind, options);
			break;
		case 68:
			if (count == 4 || count == 5) return EncodeReferenceToken(node, 144, kind, options);
			break;
		case 69:
			if (count == 3) return EncodeRangeToken(node, 235, kind, options);
			break;
		case 70:
			if (count == 1) return EncodeRangeToken(node, 343, kind, options);
			break;
		// count >= 0 admits an empty list but rejects a node with no argument list at all.
		case 71:
			if (count >= 0) return EncodeReferenceToken(node, 318, kind, options);
			break;
		case 72:
			if (count == 3) return EncodeRangeToken(node, 44, kind, options);
			break;
		case 73:
			if (count == 3) return EncodeRangeToken(node, 43, kind, options);
			break;
		case 74:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 204, kind, options);
			break;
		case 75:
			if (count == 3) return EncodeRangeToken(node, 189, kind, options);
			break;
		case 76:
			if (count == 3) return EncodeRangeToken(node, 45, kind, options);
			break;
		case 77:
			if (count == 3) return EncodeRangeToken(node, 195, kind, options);
			break;
		case 78:
			if (count == 3) return EncodeRangeToken(node, 41, kind, options);
			break;
		case 79:
			if (count == 3) return EncodeRangeToken(node, 47, kind, options);
			break;
		case 80:
			if (count == 3) return EncodeRangeToken(node, 196, kind, options);
			break;
		case 81:
			if (count == 1) return EncodeRangeToken(node, 261, kind, options);
			break;
		case 82:
			if (count == 1) return EncodeRangeToken(node, 279, kind, options);
			break;
		case 83:
			if (count == 2) return EncodeRangeToken(node, 117, kind, options);
			break;
		case 84:
			if (count == 1) return EncodeRangeToken(node, 21, kind, options);
			break;
		case 85:
			if (count == 3) return EncodeRangeToken(node, 280, kind, options);
			break;
		case 86:
			if (count == 1) return EncodeRangeToken(node, 184, kind, options);
			break;
		// count <= 0 accepts only zero arguments, whether the list is missing or empty.
		case 87:
			if (count <= 0) return EncodeRangeToken(node, 35, kind, options);
			break;
		case 88:
			if (count == 3) return EncodeRangeToken(node, 281, kind, options);
			break;
		case 89:
			if (count == 3) return EncodeRangeToken(node, 282, kind, options);
			break;
		case 90:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 124, kind, options);
			break;
		case 91:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 205, kind, options);
			break;
		case 92:
			if (count >= 1 && count <= 3) return EncodeReferenceToken(node, 14, kind, options);
			break;
		case 93:
			if (count == 2) return EncodeRangeToken(node, 285, kind, options);
			break;
		case 94:
			if (count == 3) return EncodeRangeToken(node, 309, kind, options);
			break;
		case 95:
			if (count == 2) return EncodeRangeToken(node, 252, kind, options);
			break;
		case 96:
			if (count == 2) return EncodeRangeToken(node, 310, kind, options);
			break;
		case 97:
			if (count >= 3 && count <= 5) return EncodeReferenceToken(node, 57, kind, options);
			break;
		case 98:
			if (count == 4) return EncodeRangeToken(node, 286, kind, options);
			break;
		case 99:
			if (count == 3) return EncodeRangeToken(node, 287, kind, options);
			break;
		case 100:
			if (count == 1) return EncodeRangeToken(node, 271, kind, options);
			break;
		case 101:
			if (count >= 0) return EncodeReferenceToken(node, 319, kind, options);
			break;
		// Open-ended: two or more arguments pass, with no upper bound checked here.
		case 102:
			if (count >= 2) return EncodeReferenceToken(node, 358, kind, options);
			break;
		case 103:
			if (count >= 0) return EncodeReferenceToken(node, 320, kind, options);
			break;
		case 104:
			if (count == 3 || count == 4) return EncodeReferenceToken(node, 101, kind, options);
			break;
		case 105:
			if (count == 1) return EncodeRangeToken(node, 71, kind, options);
			break;
		case 106:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 359, kind, options);
			break;
		case 107:
			if (count == 4) return EncodeRangeToken(node, 289, kind, options);
			break;
		case 108:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 1, kind, options);
			break;
		case 109:
			if (count >= 2 && count <= 4) return EncodeReferenceToken(node, 29, kind, options);
			break;
		// IsReady is set only after EncodeReferenceToken returns, so a throwing encode leaves it
		// unchanged; with any other count the flag is not touched.
		case 110:
			if (count == 1 || count == 2)
			{
				TokenKind6[] result = EncodeReferenceToken(node, 148, kind, options);
				IsReady = true;
				return result;
			}
			break;
		case 111:
			if (count == 1) return EncodeReferenceToken(node, 244, kind, options);
			break;
		case 112:
			if (count == 1) return EncodeRangeToken(node, 25, kind, options);
			break;
		case 113:
			if (count == 2) return EncodeRangeToken(node, 311, kind, options);
			break;
		case 114:
			if (count >= 4 && count <= 6) return EncodeReferenceToken(node, 167, kind, options);
			break;
		case 115:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 62, kind, options);
			break;
		case 116:
			if (count == 1) return EncodeRangeToken(node, 129, kind, options);
			break;
		case 117:
			if (count == 1) return EncodeRangeToken(node, 126, kind, options);
			break;
		case 118:
			if (count == 1) return EncodeRangeToken(node, 198, kind, options);
			break;
		case 119:
			if (count == 1) return EncodeRangeToken(node, 3, kind, options);
			break;
		case 120:
			if (count == 1) return EncodeRangeToken(node, 2, kind, options);
			break;
		case 121:
			if (count == 1) return EncodeRangeToken(node, 190, kind, options);
			break;
		case 122:
			if (count == 1) return EncodeRangeToken(node, 128, kind, options);
			break;
		case 123:
			if (count == 4) return EncodeRangeToken(node, 350, kind, options);
			break;
		case 124:
			if (count == 1) return EncodeRangeToken(node, 105, kind, options);
			break;
		case 125:
			if (count == 1) return EncodeRangeToken(node, 127, kind, options);
			break;
		case 126:
			if (count >= 0) return EncodeReferenceToken(node, 322, kind, options);
			break;
		case 127:
			if (count == 2) return EncodeRangeToken(node, 325, kind, options);
			break;
		case 128:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 115, kind, options);
			break;
		case 129:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 208, kind, options);
			break;
		case 130:
			if (count == 1) return EncodeRangeToken(node, 32, kind, options);
			break;
		case 131:
			if (count == 1) return EncodeRangeToken(node, 211, kind, options);
			break;
		case 132:
			if (count >= 1 && count <= 4) return EncodeReferenceToken(node, 49, kind, options);
			break;
		// Case 133, like 158 and 159, calls EncodeRangeToken with no arity check at all.
		case 133:
			return EncodeRangeToken(node, 22, kind, options);
		case 134:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 109, kind, options);
			break;
		case 135:
			if (count == 1) return EncodeRangeToken(node, 23, kind, options);
			break;
		case 136:
			if (count == 3) return EncodeRangeToken(node, 290, kind, options);
			break;
		case 137:
			if (count == 3) return EncodeRangeToken(node, 291, kind, options);
			break;
		case 138:
			if (count >= 1 && count <= 4) return EncodeReferenceToken(node, 51, kind, options);
			break;
		case 139:
			if (count == 3) return EncodeRangeToken(node, 292, kind, options);
			break;
		case 140:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 28, kind, options);
			break;
		case 141:
			if (count == 1) return EncodeRangeToken(node, 112, kind, options);
			break;
		case 142:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 64, kind, options);
			break;
		case 143:
			if (count > 0) return EncodeReferenceToken(node, 7, kind, options);
			break;
		case 144:
			if (count > 0) return EncodeReferenceToken(node, 362, kind, options);
			break;
		case 145:
			if (count > 0) return EncodeReferenceToken(node, 227, kind, options);
			break;
		case 146:
			if (count == 1) return EncodeReferenceToken(node, 163, kind, options);
			break;
		case 147:
			if (count == 1) return EncodeReferenceToken(node, 164, kind, options);
			break;
		case 148:
			if (count == 3) return EncodeRangeToken(node, 31, kind, options);
			break;
		case 149:
			if (count == 3) return EncodeRangeToken(node, 210, kind, options);
			break;
		case 150:
			if (count > 0) return EncodeReferenceToken(node, 6, kind, options);
			break;
		case 151:
			if (count > 0) return EncodeReferenceToken(node, 363, kind, options);
			break;
		case 152:
			if (count == 1) return EncodeRangeToken(node, 72, kind, options);
			break;
		case 153:
			if (count == 3) return EncodeRangeToken(node, 61, kind, options);
			break;
		case 154:
			if (count == 2) return EncodeRangeToken(node, 165, kind, options);
			break;
		case 155:
			if (count == 2) return EncodeRangeToken(node, 39, kind, options);
			break;
		case 156:
			if (count >= 0) return EncodeReferenceToken(node, 330, kind, options);
			break;
		case 157:
			if (count == 1) return EncodeRangeToken(node, 68, kind, options);
			break;
		case 158:
			return EncodeRangeToken(node, 131, kind, options);
		case 159:
			return EncodeRangeToken(node, 10, kind, options);
		case 160:
			if (count == 4) return EncodeRangeToken(node, 293, kind, options);
			break;
		case 161:
			if (count == 1) return EncodeRangeToken(node, 294, kind, options);
			break;
		case 162:
			if (count == 3) return EncodeRangeToken(node, 295, kind, options);
			break;
		case 163:
			if (count == 1) return EncodeRangeToken(node, 296, kind, options);
			break;
		case 164:
			if (count == 1) return EncodeRangeToken(node, 38, kind, options);
			break;
		case 165:
			if (count <= 0) return EncodeRangeToken(node, 74, kind, options);
			break;
		case 166:
			if (count == 2) return EncodeRangeToken(node, 353, kind, options);
			break;
		case 167:
			if (count >= 3 && count <= 5) return EncodeReferenceToken(node, 58, kind, options);
			break;
		case 168:
			if (count >= 2) return EncodeReferenceToken(node, 11, kind, options);
			break;
		case 169:
			if (count == 1) return EncodeRangeToken(node, 298, kind, options);
			break;
		case 170:
			if (count >= 3 && count <= 5) return EncodeReferenceToken(node, 78, kind, options);
			break;
		case 171:
			if (count > 0) return EncodeReferenceToken(node, 37, kind, options);
			break;
		case 172:
			if (count == 2) return EncodeRangeToken(node, 312, kind, options);
			break;
		case 173:
			if (count == 2) return EncodeRangeToken(node, 328, kind, options);
			break;
		case 174:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 329, kind, options);
			break;
		case 175:
			if (count == 2) return EncodeRangeToken(node, 299, kind, options);
			break;
		case 176:
			if (count == 1) return EncodeRangeToken(node, 360, kind, options);
			break;
		case 177:
			if (count <= 0) return EncodeRangeToken(node, 19, kind, options);
			break;
		case 178:
			if (count >= 3 && count <= 5) return EncodeReferenceToken(node, 59, kind, options);
			break;
		case 179:
			if (count == 3) return EncodeRangeToken(node, 300, kind, options);
			break;
		case 180:
			if (count == 2) return EncodeRangeToken(node, 337, kind, options);
			break;
		case 181:
			if (count >= 4 && count <= 6) return EncodeReferenceToken(node, 168, kind, options);
			break;
		case 182:
			if (count == 3 || count == 4) return EncodeReferenceToken(node, 317, kind, options);
			break;
		case 183:
			if (count >= 1) return EncodeReferenceToken(node, 183, kind, options);
			break;
		// Unlike the other exact checks, a missing argument list (-1) also passes here, while an
		// empty list (0) throws.
		case 184:
			if (count == 1 || count < 0) return EncodeRangeToken(node, 114, kind, options);
			break;
		case 185:
			if (count >= 3 && count <= 5) return EncodeReferenceToken(node, 56, kind, options);
			break;
		case 186:
			if (count == 2) return EncodeRangeToken(node, 327, kind, options);
			break;
		case 187:
			if (count == 1) return EncodeRangeToken(node, 342, kind, options);
			break;
		case 188:
			if (count <= 0) return EncodeRangeToken(node, 63, kind, options);
			break;
		case 189:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 216, kind, options);
			break;
		case 190:
			if (count >= 3 && count <= 6) return EncodeReferenceToken(node, 60, kind, options);
			break;
		case 191:
			if (count == 4) return EncodeRangeToken(node, 119, kind, options);
			break;
		case 192:
			if (count == 4) return EncodeRangeToken(node, 207, kind, options);
			break;
		case 193:
			if (count == 2) return EncodeRangeToken(node, 30, kind, options);
			break;
		case 194:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 116, kind, options);
			break;
		case 195:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 209, kind, options);
			break;
		case 196:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 354, kind, options);
			break;
		// Cases 197 to 199 accept one or two arguments: a one-argument call is padded in place
		// with a constant child, and then exactly two are required. The count < 0 guard comes
		// first, so Arguments() is never dereferenced when the node has no list.
		case 197:
			if (count < 0) break;
			if (count == 1)
			{
				// The padding changes the node itself, so encoding the same node again sees two
				// arguments and skips this step.
				child = new FormulaNode();
				child.SetName(RecordTableEnumerator.Decode("", StringKey));
				child.SetKind(FormulaNodeType.Constant);
				node.AddArgument(child);
			}
			// Re-reads the live list instead of count, so a padded call passes; zero arguments, or
			// three or more, still throw.
			if (node.Arguments().Count == 2) return EncodeRangeToken(node, 27, kind, options);
			break;
		// Same padding as case 197, differing only in the code passed on.
		case 198:
			if (count < 0) break;
			if (count == 1)
			{
				child = new FormulaNode();
				child.SetName(RecordTableEnumerator.Decode("", StringKey));
				child.SetKind(FormulaNodeType.Constant);
				node.AddArgument(child);
			}
			if (node.Arguments().Count == 2) return EncodeRangeToken(node, 213, kind, options);
			break;
		// Same padding again; all three cases must stay in step if the padding changes.
		case 199:
			if (count < 0) break;
			if (count == 1)
			{
				child = new FormulaNode();
				child.SetName(RecordTableEnumerator.Decode("", StringKey));
				child.SetKind(FormulaNodeType.Constant);
				node.AddArgument(child);
			}
			if (node.Arguments().Count == 2) return EncodeRangeToken(node, 212, kind, options);
			break;
		case 200:
			if (count <= 1) return EncodeReferenceToken(node, 8, kind, options);
			break;
		case 201:
			if (count == 1) return EncodeRangeToken(node, 76, kind, options);
			break;
		case 202:
			if (count == 2) return EncodeRangeToken(node, 313, kind, options);
			break;
		case 203:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 82, kind, options);
			break;
		case 204:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 206, kind, options);
			break;
		case 205:
			if (count == 1) return EncodeRangeToken(node, 73, kind, options);
			break;
		case 206:
			if (count == 1) return EncodeRangeToken(node, 26, kind, options);
			break;
		case 207:
			if (count == 1) return EncodeRangeToken(node, 15, kind, options);
			break;
		case 208:
			if (count == 1) return EncodeRangeToken(node, 229, kind, options);
			break;
		case 209:
			if (count >= 0) return EncodeReferenceToken(node, 323, kind, options);
			break;
		case 210:
			if (count == 3) return EncodeRangeToken(node, 142, kind, options);
			break;
		case 211:
			if (count == 2) return EncodeRangeToken(node, 326, kind, options);
			break;
		case 212:
			if (count == 1) return EncodeRangeToken(node, 20, kind, options);
			break;
		case 213:
			if (count == 3) return EncodeRangeToken(node, 297, kind, options);
			break;
		case 214:
			if (count > 0) return EncodeReferenceToken(node, 12, kind, options);
			break;
		case 215:
			if (count > 0) return EncodeReferenceToken(node, 366, kind, options);
			break;
		case 216:
			if (count > 0) return EncodeReferenceToken(node, 193, kind, options);
			break;
		case 217:
			if (count > 0) return EncodeReferenceToken(node, 364, kind, options);
			break;
		case 218:
			if (count == 2) return EncodeRangeToken(node, 314, kind, options);
			break;
		case 219:
			if (count == 3 || count == 4) return EncodeReferenceToken(node, 120, kind, options);
			break;
		case 220:
			if (count >= 2) return EncodeReferenceToken(node, 344, kind, options);
			break;
		// Case 221 hands off to EncodeTokenHeader without a numeric code, for any call with at
		// least one argument.
		case 221:
			if (count > 0) return EncodeTokenHeader(node, kind);
			break;
		case 222:
			if (count > 0) return EncodeReferenceToken(node, 228, kind, options);
			break;
		case 223:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 345, kind, options);
			break;
		// Only an upper bound applies: any count up to 30 passes, including 0 and the -1 of a
		// missing list.
		case 224:
			if (count <= 30) return EncodeReferenceToken(node, 321, kind, options);
			break;
		case 225:
			if (count == 2) return EncodeRangeToken(node, 304, kind, options);
			break;
		case 226:
			if (count == 2) return EncodeRangeToken(node, 305, kind, options);
			break;
		case 227:
			if (count == 2) return EncodeRangeToken(node, 303, kind, options);
			break;
		case 228:
			if (count == 4) return EncodeRangeToken(node, 143, kind, options);
			break;
		case 229:
			if (count == 1) return EncodeRangeToken(node, 130, kind, options);
			break;
		case 230:
			if (count == 1) return EncodeRangeToken(node, 17, kind, options);
			break;
		case 231:
			if (count == 1) return EncodeRangeToken(node, 231, kind, options);
			break;
		case 232:
			if (count == 3) return EncodeRangeToken(node, 301, kind, options);
			break;
		case 233:
			if (count == 2) return EncodeRangeToken(node, 48, kind, options);
			break;
		case 234:
			if (count == 3) return EncodeRangeToken(node, 66, kind, options);
			break;
		case 235:
			if (count == 1) return EncodeRangeToken(node, 141, kind, options);
			break;
		case 236:
			if (count == 2) return EncodeRangeToken(node, 332, kind, options);
			break;
		case 237:
			if (count <= 0) return EncodeRangeToken(node, 221, kind, options);
			break;
		case 238:
			if (count == 1) return EncodeRangeToken(node, 83, kind, options);
			break;
		case 239:
			if (count >= 1 && count <= 4) return EncodeReferenceToken(node, 50, kind, options);
			break;
		case 240:
			if (count == 1) return EncodeRangeToken(node, 118, kind, options);
			break;
		case 241:
			if (count == 2) return EncodeRangeToken(node, 331, kind, options);
			break;
		case 242:
			if (count <= 0) return EncodeRangeToken(node, 34, kind, options);
			break;
		case 243:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 197, kind, options);
			break;
		case 244:
			if (count == 4) return EncodeRangeToken(node, 316, kind, options);
			break;
		case 245:
			if (count == 1) return EncodeRangeToken(node, 86, kind, options);
			break;
		case 246:
			if (count == 1) return EncodeRangeToken(node, 113, kind, options);
			break;
		case 247:
			if (count == 1) return EncodeRangeToken(node, 33, kind, options);
			break;
		case 248:
			if (count > 0) return EncodeReferenceToken(node, 46, kind, options);
			break;
		case 249:
			if (count > 0) return EncodeReferenceToken(node, 367, kind, options);
			break;
		case 250:
			if (count > 0) return EncodeReferenceToken(node, 194, kind, options);
			break;
		case 251:
			if (count > 0) return EncodeReferenceToken(node, 365, kind, options);
			break;
		case 252:
			if (count > 0) return EncodeReferenceToken(node, 222, kind, options);
			break;
		case 253:
			if (count == 3 || count == 4) return EncodeReferenceToken(node, 102, kind, options);
			break;
		case 254:
			if (count == 1 || count == 2) return EncodeReferenceToken(node, 70, kind, options);
			break;
		// Exactly four arguments, yet delegated to EncodeReferenceToken rather than
		// EncodeRangeToken.
		case 255:
			if (count == 4) return EncodeReferenceToken(node, 302, kind, options);
			break;
		case 256:
			if (count == 1) return EncodeRangeToken(node, 215, kind, options);
			break;
		case 257:
			if (count == 1) return EncodeRangeToken(node, 69, kind, options);
			break;
		// The highest case; labels 0 to 258 must match the 259 entries built by
		// CreateFunctionIndexes.
		case 258:
			if (count == 2 || count == 3) return EncodeReferenceToken(node, 324, kind, options);
			break;
		// A name not in the function table lands here: Reference nodes go to ResolveOperands, and
		// anything else is encoded as a general formula with Value class.
		default:
			if (node.Kind() == FormulaNodeType.Reference)
			{
				// Returns whatever class ResolveOperands decides, and bypasses the arity throw
				// below.
				return ResolveOperands(node, kind, options);
			}
			EncodeFormula(node, kind);
			// Value here contrasts with the Default returned for unknown constants.
			return OperandClasses.Value;
		}
		// Reached only when a known case's arity check fails and breaks; the failing case has set
		// no bytes on the node.
		throw new FormulaException(ErrorCode2.WrongArgumentCount, ErrorMessage);
	}

	/// <summary>
	/// Builds the 12-entry constant table. The values 0 to 11 are the case labels of the constant
	/// switch, so adding a constant means adding a key here and a case there. Dictionary.Add throws
	/// on a repeated key, so every key must be distinct.
	/// </summary>
	private static Dictionary<string, int> CreateConstantIndexes()
	{
		Dictionary<string, int> indexes = new Dictionary<string, int>(12);
		// Unlike the other keys, this one is added directly rather than through Decode.
		indexes.Add("", 0);
		// Each remaining key comes from RecordTableEnumerator.Decode with StringKey; lookups
		// upper-case the name before searching, so these keys only match if Decode yields
		// upper-case text.
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 1);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 2);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 3);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 4);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 5);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 6);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 7);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 8);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 9);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 10);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 11);
		// Returned as is and assigned to the static field by the first constant lookup.
		return indexes;
	}

	/// <summary>
	/// Builds the function table with 259 entries, values 0 to 258 in order, matching the function
	/// switch one to one; capacity is set to that count so the dictionary does not resize while
	/// filling.
	/// </summary>
	private static Dictionary<string, int> CreateFunctionIndexes()
	{
		Dictionary<string, int> indexes = new Dictionary<string, int>(259);
		// Keys are matched exactly as given, since the function lookup does not change case; a
		// repeated key would make Add throw and stop the table from being built.
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 0);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 1);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 2);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 3);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 4);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 5);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 6);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 7);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 8);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 9);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 10);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 11);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 12);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 13);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 14);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 15);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 16);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 17);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 18);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 19);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 20);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 21);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 22);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 23);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 24);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 25);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 26);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 27);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 28);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 29);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 30);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 31);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 32);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 33);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 34);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 35);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 36);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 37);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 38);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 39);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 40);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 41);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 42);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 43);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 44);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 45);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 46);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 47);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 48);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 49);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 50);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 51);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 52);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 53);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 54);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 55);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 56);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 57);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 58);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 59);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 60);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 61);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 62);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 63);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 64);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 65);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 66);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 67);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 68);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 69);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 70);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 71);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 72);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 73);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 74);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 75);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 76);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 77);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 78);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 79);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 80);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 81);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 82);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 83);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 84);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 85);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 86);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 87);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 88);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 89);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 90);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 91);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 92);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 93);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 94);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 95);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 96);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 97);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 98);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 99);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 100);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 101);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 102);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 103);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 104);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 105);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 106);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 107);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 108);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 109);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 110);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 111);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 112);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 113);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 114);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 115);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 116);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 117);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 118);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 119);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 120);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 121);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 122);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 123);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 124);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 125);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 126);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 127);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 128);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 129);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 130);
		// Each value is a switch label; this entry selects case 131, which passes code 211 to
		// EncodeRangeToken for a one-argument call.
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 131);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 132);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 133);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 134);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 135);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 136);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 137);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 138);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 139);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 140);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 141);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 142);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 143);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 144);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 145);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 146);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 147);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 148);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 149);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 150);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 151);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 152);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 153);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 154);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 155);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 156);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 157);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 158);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 159);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 160);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 161);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 162);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 163);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 164);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 165);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 166);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 167);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 168);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 169);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 170);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 171);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 172);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 173);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 174);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 175);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 176);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 177);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 178);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 179);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 180);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 181);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 182);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 183);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 184);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 185);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 186);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 187);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 188);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 189);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 190);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 191);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 192);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 193);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 194);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 195);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 196);
		// Indexes 197 to 199 select the cases that pad a one-argument call with a constant before
		// encoding.
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 197);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 198);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 199);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 200);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 201);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 202);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 203);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 204);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 205);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 206);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 207);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 208);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 209);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 210);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 211);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 212);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 213);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 214);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 215);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 216);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 217);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 218);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 219);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 220);
		// Index 221 selects the only case routed to EncodeTokenHeader.
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 221);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 222);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 223);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 224);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 225);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 226);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 227);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 228);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 229);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 230);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 231);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 232);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 233);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 234);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 235);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 236);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 237);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 238);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 239);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 240);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 241);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 242);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 243);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 244);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 245);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 246);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 247);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 248);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 249);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 250);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 251);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 252);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 253);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 254);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 255);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 256);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 257);
		indexes.Add(RecordTableEnumerator.Decode("", StringKey), 258);
		// Returned to EncodeRecords, which stores it in FunctionIndexes for all later lookups.
		return indexes;
	}
}
