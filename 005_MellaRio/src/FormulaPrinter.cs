/*
 * Turns formulas, cell values and formula bytes into text through one of two back ends:
 * NameDecoderBase when the workbook reports automatic calculation, LegacyEngine otherwise. The
 * constructor builds both, so each call checks the workbook setting at that moment and forwards
 * its arguments unchanged.
 */
using System.Text;

internal class FormulaPrinter
{
	private LegacyEngine legacyEngine;

	private NameDecoderBase nameDecoder;

	private Workbook2 workbook;

	internal void Reset()
	{
		if (workbook.IsCalcAutomatic())
		{
			nameDecoder.method_0();
		}
		else
		{
			legacyEngine.method_0();
		}
	}

	internal void Commit()
	{
		if (workbook.IsCalcAutomatic())
		{
			nameDecoder.method_1();
		}
		else
		{
			legacyEngine.method_1();
		}
	}

	internal FormulaPrinter(Workbook3 book)
	{
		workbook = book.method_34();
		legacyEngine = new LegacyEngine(book);
		nameDecoder = new NameDecoderBase(book);
	}

	internal string FormatValue(Cell cell)
	{
		if (workbook.IsCalcAutomatic())
		{
			return nameDecoder.method_3(cell);
		}
		return legacyEngine.method_4(cell);
	}

	internal string FormatBytes(int row, byte[] data, int offset, int length, bool flag)
	{
		// Column -1 is passed for callers that have only a row.
		return FormatBytesRange(row, -1, data, offset, length, flag);
	}

	internal string FormatBytesRange(int row, int column, byte[] data, int offset, int length, bool flag)
	{
		if (workbook.IsCalcAutomatic())
		{
			return nameDecoder.method_5(row, column, data, offset, length, flag);
		}
		return legacyEngine.method_6(row, column, data, offset, length, flag);
	}

	internal void AppendTo(StringBuilder builder, FormulaNode node, int row, int column, bool flag)
	{
		if (workbook.IsCalcAutomatic())
		{
			nameDecoder.method_4(builder, node, row, column, flag);
		}
		else
		{
			legacyEngine.method_7(builder, node, row, column, flag);
		}
	}

	internal string Serialize(CellFormula3 formula)
	{
		// A new renderer is made on each call. Only the second argument differs: false in
		// automatic mode and true otherwise.
		if (workbook.IsCalcAutomatic())
		{
			FormulaRenderer renderer = new FormulaRenderer();
			return renderer.ToReferenceText(formula, false);
		}
		FormulaRenderer legacyRenderer = new FormulaRenderer();
		return legacyRenderer.ToReferenceText(formula, true);
	}
}
