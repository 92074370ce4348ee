/*
 * Turns formula text into byte records for cells and reads those records back as formula nodes.
 * Every formula goes through ParseFormula into FormulaParser2 and is then compiled by
 * FormulaEvaluator5, sharing the one SheetContext3 passed to the constructor. Results go back to
 * the caller, onto the cell as a CellBinding, or, for shared and array formulas, together with a
 * BlobBuffer that covers the target range. Reading back and the record-layout checks branch on
 * context.tcn().afow(), choosing RecordTreeParser or LegacyFormulaStore and one of two byte
 * layouts.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class BinaryEncoder
{
	internal const byte SharedMarker = 1;

	internal const byte ArrayMarker = 2;

	private SheetContext3 context;

	private FormulaEvaluator5 evaluator;

	private FormulaParser2 parser;

	private LegacyFormulaStore legacyStore;

	private RecordTreeParser recordParser;

	[System.Runtime.CompilerServices.SpecialName]
	internal FormulaEvaluator5 Evaluator()
	{
		return evaluator;
	}

	/// <summary>
	/// Converts record bytes between two PageOrder layouts. If both contexts report the same afou()
	/// value, it returns a full copy of data. mrs to mru and mru to mrs each use their own
	/// converter, and any other pairing returns null.
	/// </summary>
	internal static byte[] ResolveBytes(SheetContext3 source, SheetContext3 target, byte[] data, int offset, int start, int end)
	{
		byte[] result = null;
		if (data == null)
		{
			return null;
		}
		if (source.tcn().afou() == target.tcn().afou())
		{
			result = new byte[data.Length];
			System.Array.Copy(data, 0, result, 0, data.Length);
			return result;
		}
		switch (source.tcn().afou())
		{
		case PageOrder.mrs:
			if (target.tcn().afou() == PageOrder.mru)
			{
				result = SegmentCodec.ConvertRecord(data, offset, start, end, false);
			}
			break;
		case PageOrder.mru:
			if (target.tcn().afou() == PageOrder.mrs)
			{
				result = PacketTransformer.amkp(data, offset);
			}
			break;
		}
		return result;
	}

	internal BinaryEncoder(SheetContext3 sheetContext)
	{
		context = sheetContext;
		parser = new FormulaParser2(context);
		evaluator = new FormulaEvaluator5(context);
		legacyStore = new LegacyFormulaStore(context);
		recordParser = new RecordTreeParser(context);
	}

	/// <summary>
	/// Needs a leading '=' and a root node of kind mzw, or it throws. The kind is set to nag before
	/// rau() takes the text. The result is five bytes longer than the evaluator output: byte 0 is
	/// 57, and output bytes from index 2 onward land at index 7, so bytes 1 to 6 stay zero. For
	/// example, a 10-byte output gives 15 bytes, with 8 of them copied into indexes 7 to 14.
	/// </summary>
	internal byte[] EncodeFormula(string formula, out string text, CellValue8 cell)
	{
		if (formula[0] != '=')
		{
			throw new RecordException(ErrorCode.muq, RecordTableEnumerator.b("", 6));
		}
		FormulaNode node = ParseFormula(formula);
		if (node.rax() != NodeKind.mzw)
		{
			throw new RecordException(ErrorCode.muq, RecordTableEnumerator.b("", 6));
		}
		node.ras(NodeKind.nag);
		text = node.rau();
		byte[] array = evaluator.amiu(node, context, cell, 0, 0, 0, ElementDescriptor.mud, ParseOptions2.mfh, false);
		byte[] array2 = new byte[array.Length + 5];
		array2[0] = 57;
		System.Array.Copy(array, 2, array2, 7, array.Length - 2);
		return array2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsCalculating()
	{
		return evaluator.amit();
	}

	/// <summary>
	/// Any failure in parsing or compiling is rethrown as a RecordException whose message carries
	/// the original message and the formula text.
	/// </summary>
	internal byte[] EncodeFormulaText(string formula, int row, int column, ParseOptions2 options, ElementDescriptor descriptor, bool isShared, bool flag)
	{
		byte[] result = null;
		try
		{
			FormulaNode node = ParseFormula(formula);
			result = evaluator.amiu(node, context, null, row, column, (byte)(isShared ? 1 : 0), descriptor, options, flag);
		}
		catch (System.Exception ex)
		{
			throw new RecordException(ErrorCode.muq, ex.Message + RecordTableEnumerator.b("", 10) + formula + RecordTableEnumerator.b("", 10));
		}
		return result;
	}

	/// <summary>
	/// Rebuilds formula text starting at index 1, so the first character, usually '=', is dropped.
	/// Outside quotes, CR and LF are removed. A space is kept only if neither neighbour is in the
	/// operator set, so "=A1 + B1" becomes "A1+B1".
	/// </summary>
	internal static string UnquoteString(string text)
	{
		const string operators = " %&()*+,-/:<=>^";
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text.Length);
		bool inQuotedName = false;
		bool inString = false;
		for (int i = 1; i < text.Length; i++)
		{
			char current = text[i];
			switch (current)
			{
			case '\r':
			case '\n':
				if (inQuotedName || inString)
				{
					stringBuilder.Append(current);
				}
				break;
			case ' ':
				if (inQuotedName || inString)
				{
					stringBuilder.Append(current);
				}
				else if (i != 0 && i != text.Length - 1 && operators.IndexOf(text[i - 1]) < 0 && operators.IndexOf(text[i + 1]) < 0)
				{
					stringBuilder.Append(' ');
				}
				break;
			case '"':
				if (!inString)
				{
					inString = true;
				}
				else if (i < text.Length - 1)
				{
					if (text[i + 1] == '"')
					{
						stringBuilder.Append('"');
						i++;
					}
					else
					{
						inString = false;
					}
				}
				stringBuilder.Append('"');
				break;
			case '\'':
				// Apostrophes toggle the quoted-name state only outside strings, so spaces and
				// line breaks inside 'Sheet name' are kept.
				if (!inString)
				{
					inQuotedName = !inQuotedName;
				}
				stringBuilder.Append('\'');
				break;
			default:
				stringBuilder.Append(current);
				break;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Compiles the formula at the cell's own row and column and attaches the result. When
	/// keepValue is false, agai is cleared before binding. On any failure, a binding holding only
	/// the formula text is passed to cell.uac before a RecordException is thrown.
	/// </summary>
	internal void WriteFormula(CellValue8 cell, string formula, byte flags, bool keepValue)
	{
		int num = 1;
		if (formula[0] != '=')
		{
			num = 0;
		}
		try
		{
			FormulaNode node = parser.Parse(formula, num);
			byte[] array = evaluator.amiu(node, context, cell, cell.uac(), cell.Column(), flags, ElementDescriptor.mud, ParseOptions2.mfh, true);
			CellBinding binding = new CellBinding(formula, array, null);
			if (!keepValue)
			{
				binding.agai = null;
			}
			cell.uab(binding);
		}
		catch (System.Exception ex)
		{
			CellBinding failedBinding = new CellBinding(formula, null, null);
			cell.uac(failedBinding);
			throw new RecordException(ErrorCode.muq, RecordTableEnumerator.b("", 9) + cell.ToAddress() + RecordTableEnumerator.b("", 9) + ex.Message + RecordTableEnumerator.b("", 9) + cell.Formula2() + RecordTableEnumerator.b("", 9));
		}
	}

	/// <summary>
	/// Returns the compiled bytes without storing them on the cell. Text without a leading '=' is
	/// rejected.
	/// </summary>
	internal byte[] CompileFormula(CellValue8 cell, string formula, byte flags)
	{
		if (formula[0] == '=')
		{
			try
			{
				FormulaNode node = ParseFormula(formula);
				byte[] result = evaluator.amiu(node, context, cell, cell.uac(), cell.Column(), flags, ElementDescriptor.mud, ParseOptions2.mfh, true);
				return result;
			}
			catch (System.Exception ex)
			{
				throw new RecordException(ErrorCode.muq, RecordTableEnumerator.b("", 6) + cell.ToAddress() + RecordTableEnumerator.b("", 6) + ex.Message + RecordTableEnumerator.b("", 6) + cell.Formula2() + RecordTableEnumerator.b("", 6));
			}
		}
		throw new RecordException(ErrorCode.muq, RecordTableEnumerator.b("", 6) + cell.Formula2() + RecordTableEnumerator.b("", 6));
	}

	/// <summary>
	/// The formula is compiled at row 0, column 0 with ParseOptions2.mfr. The range starts at the
	/// anchor cell, so an anchor at row 4, column 2 with rowCount 3 and columnCount 2 covers rows 4
	/// to 6 and columns 2 to 3. The cell's own bytes are then replaced by evaluator.amit(1, row,
	/// column), and the buffer is attached to the binding.
	/// </summary>
	internal void WriteSharedFormula(CellValue8 cell, string formula, int rowCount, int columnCount)
	{
		if (formula[0] != '=')
		{
			throw new RecordException(ErrorCode.muq, RecordTableEnumerator.b("", 17) + formula + RecordTableEnumerator.b("", 17));
		}
		FormulaNode rhs = ParseFormula(formula);
		byte[] array = evaluator.amiu(rhs, context, cell, 0, 0, 0, ElementDescriptor.mud, ParseOptions2.mfr, true);
		BlobBuffer buffer = new BlobBuffer(new CellRange4
		{
			aedv = cell.uac(),
			aedx = cell.Column(),
			aedw = (cell.uac() + rowCount - 1),
			aedy = (cell.Column() + columnCount - 1)
		}, true, array);
		array = evaluator.amit(1, cell.uac(), cell.Column());
		CellBinding binding = new CellBinding(formula, array, null);
		binding.agan(buffer);
		cell.uab(binding);
	}

	/// <summary>
	/// The second argument to Parse is 1 when the text starts with '=' and 0 otherwise. An empty
	/// string throws IndexOutOfRangeException when formula[0] is read.
	/// </summary>
	internal FormulaNode ParseFormula(string formula)
	{
		int num = 1;
		if (formula[0] != '=')
		{
			num = 0;
		}
		return parser.Parse(formula, num);
	}

	/// <summary>
	/// Same as WriteSharedFormula, except the formula is compiled at the anchor's position with
	/// flag 1 and mfh, and the BlobBuffer flag is false. Failures are wrapped with the cell address
	/// and formula.
	/// </summary>
	internal void WriteArrayFormula(CellValue8 cell, string formula, int rowCount, int columnCount)
	{
		if (formula[0] != '=')
		{
			throw new RecordException(ErrorCode.muq, RecordTableEnumerator.b("", 1) + formula + RecordTableEnumerator.b("", 1));
		}
		try
		{
			FormulaNode rhs = ParseFormula(formula);
			byte[] array = evaluator.amiu(rhs, context, cell, cell.uac(), cell.Column(), 1, ElementDescriptor.mud, ParseOptions2.mfh, true);
			BlobBuffer buffer = new BlobBuffer(new CellRange4
			{
				aedv = cell.uac(),
				aedx = cell.Column(),
				aedw = (cell.uac() + rowCount - 1),
				aedy = (cell.Column() + columnCount - 1)
			}, false, array);
			array = evaluator.amit(1, cell.uac(), cell.Column());
			CellBinding binding = new CellBinding(formula, array, null);
			binding.agan(buffer);
			cell.uab(binding);
		}
		catch (System.Exception ex)
		{
			throw new RecordException(ErrorCode.muq, RecordTableEnumerator.b("", 1) + cell.ToAddress() + RecordTableEnumerator.b("", 1) + ex.Message + RecordTableEnumerator.b("", 1) + formula + RecordTableEnumerator.b("", 1));
		}
	}

	/// <summary>
	/// Prefers the stored bytes from aaeb(). Otherwise it parses the display text and runs the
	/// evaluator with mfi for its effect on the node, ignoring the returned bytes.
	/// </summary>
	internal FormulaNode ResolveReference(Formula3 formula, CellValue8 cell)
	{
		if (formula.aaeb() != null)
		{
			return CreateFormula(cell, formula.aaeb(), -1);
		}
		FormulaNode node = ParseFormula(formula.DisplayText());
		evaluator.amiu(node, context, null, 0, 0, 0, ElementDescriptor.mud, ParseOptions2.mfi, true);
		return node;
	}

	internal FormulaNode GetFormulaOrThrow(CellValue8 cell)
	{
		if (cell.GetRawBytes() != null)
		{
			return CreateFormula(cell, null, -1);
		}
		throw new RecordException(ErrorCode.muq, RecordTableEnumerator.b("", 19) + cell.ToAddress() + RecordTableEnumerator.b("", 19) + cell.Formula2() + RecordTableEnumerator.b("", 19));
	}

	/// <summary>
	/// A position of -1 is what the other callers in this class pass.
	/// </summary>
	internal FormulaNode CreateFormula(CellValue8 cell, byte[] bytes, int position)
	{
		if (context.tcn().afow())
		{
			return recordParser.ParseRecord(cell, bytes, position);
		}
		return legacyStore.tqr(cell, bytes, position);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool UseAlternateStorage()
	{
		if (context.tcn().afow())
		{
			return recordParser.isEncrypted;
		}
		return legacyStore.tqq;
	}

	/// <summary>
	/// With afow() false, byte 0 must be 5 and the type sits at byte 2. Otherwise the first four
	/// bytes, read as Int32, must equal 7 and the type sits at byte 4.
	/// </summary>
	internal bool MatchesRecordType(byte recordType, byte[] bytes)
	{
		if (!context.tcn().afow())
		{
			if (bytes[0] != 5)
			{
				return false;
			}
			return bytes[2] == recordType;
		}
		int num = System.BitConverter.ToInt32(bytes, 0);
		if (num != 7)
		{
			return false;
		}
		return bytes[4] == recordType;
	}

	/// <summary>
	/// Offsets follow the two layouts checked in MatchesRecordType. One has a 32-bit row at 5 and a
	/// column read by ReadUInt14 at 9; the other has a 16-bit row at 3 and a one-byte column at 5.
	/// </summary>
	internal void ReadCellPosition(byte[] bytes, out int row, out int column)
	{
		if (context.tcn().afow())
		{
			row = System.BitConverter.ToInt32(bytes, 5);
			column = ExternalReferenceFormatter.ReadUInt14(bytes, 9);
			return;
		}
		row = System.BitConverter.ToUInt16(bytes, 3);
		column = bytes[5];
	}

	/// <summary>
	/// Spreads a result over the range from cell.ucb().aeeg(), with aedv to aedw as rows and aedx
	/// to aedy as columns. A null value fills every cell with ErrorValue.ktq, and a non-array value
	/// is copied into every cell.
	/// </summary>
	internal static void WriteArrayValues(object value, CellValue8 cell)
	{
		CellRange4 range = cell.ucb().aeeg();
		CellGrid grid = cell.Sheet();
		CellValue8 target = null;
		if (value == null)
		{
			for (int i = range.aedv; i <= range.aedw; i++)
			{
				for (int j = range.aedx; j <= range.aedy; j++)
				{
					target = grid.FindCellsInRange(i, j, false);
					target.ApplyValue(ErrorValue.ktq, 2);
				}
			}
			return;
		}
		// Outer elements are rows and inner arrays are columns. Entries beyond the range are
		// ignored, and a row element that is neither null nor an array leaves that row untouched.
		// For a 2x3 range and the value [[1,2]], row one gets 1, 2 and ktq, and row two gets ktq
		// throughout.
		if (value is System.Array)
		{
			System.Array array = (System.Array)value;
			for (int k = 0; k < array.Length && range.aedv + k <= range.aedw; k++)
			{
				int row = range.aedv + k;
				object rowValue = array.GetValue(k);
				if (rowValue == null)
				{
					for (int l = range.aedx; l <= range.aedy; l++)
					{
						target = grid.FindCellsInRange(row, l, false);
						target.ApplyValue(ErrorValue.ktq, 2);
					}
					continue;
				}
				if (!(rowValue is System.Array))
				{
					continue;
				}
				System.Array array2 = (System.Array)rowValue;
				for (int m = 0; m < array2.Length && range.aedx + m <= range.aedy; m++)
				{
					target = grid.FindCellsInRange(row, range.aedx + m, false);
					object item = array2.GetValue(m);
					target.ApplyValue(item, 2);
				}
				if (range.aedy - range.aedx + 1 > array2.Length)
				{
					for (int n = range.aedx + array2.Length; n <= range.aedy; n++)
					{
						target = grid.FindCellsInRange(row, n, false);
						target.ApplyValue(ErrorValue.ktq, 2);
					}
				}
			}
			// Rows the outer array does not reach are filled with ktq.
			if (array.Length < range.aedw - range.aedv + 1)
			{
				for (int num = range.aedv + array.Length; num <= range.aedw; num++)
				{
					for (int num2 = range.aedx; num2 <= range.aedy; num2++)
					{
						target = grid.FindCellsInRange(num, num2, false);
						target.ApplyValue(ErrorValue.ktq, 2);
					}
				}
			}
			return;
		}
		for (int num3 = range.aedv; num3 <= range.aedw; num3++)
		{
			for (int num4 = range.aedx; num4 <= range.aedy; num4++)
			{
				target = grid.FindCellsInRange(num3, num4, false);
				target.ApplyValue(value, 2);
			}
		}
	}
}
