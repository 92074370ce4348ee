/*
 * Turns formula token bytes into text. BuildOffsetMap numbers the qualifying definitions
 * consecutively, and Reset clears that map. ParseFormula checks bytes 0 and 2 of the tokens to
 * choose a route: resolve a shared formula by cell, build text from table parts, or hand the
 * tokens to FormatFormula directly.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaTextWriter
{
	private int parseState;
	private Hashtable externSheetNames;
	private StringBuilder output;
	private WorkbookContext4 recordStore;
	private EvaluationContext context;
	private int scratchCount;
	private int length;

	internal void BuildOffsetMap()
	{
		// Setting the state to 1 makes IsBuilt report true until Reset runs.
		parseState = 1;
		externSheetNames = new Hashtable();
		int skipped = 0;
		// Local names, and normal names with a blank or null sheet name, are skipped. Every other
		// entry maps its index to a 1-based position that leaves out the skipped ones.
		for (int index = 0; index < recordStore.Definitions().Count; index++)
		{
			DefinedName definition = recordStore.Definitions().GetAt(index);
			if (definition.IsLocal)
			{
				skipped++;
			}
			else if (definition.Kind != NameKind.Normal
				|| (definition.SheetName != null && definition.SheetName.Trim() != ""))
			{
				// For example, with [local, non-normal, normal with no sheet, non-normal], index 1
				// maps to 1 and index 3 maps to 2.
				externSheetNames.Add(index, index + 1 - skipped);
			}
			else
			{
				skipped++;
			}
		}
	}

	internal void Reset()
	{
		parseState = 0;
		externSheetNames = null;
	}

	private bool IsBuilt
	{
		get
		{
			return parseState == 1;
		}
	}

	internal FormulaTextWriter(WorkbookContext4 recordStore)
	{
		output = new StringBuilder();
		this.recordStore = recordStore;
	}

	private void AppendCellReference(StringBuilder builder, byte[] data, int offset)
	{
		// The stored value is one-based, so 1 selects cell index 0.
		int index = BitConverter.ToUInt16(data, offset) - 1;
		Cell cell = recordStore.Root().GetOrCreateCell(index);
		string text = cell.GetText();
		if (text != null && text == "{=A1}")
		{
			output.Append("");
			return;
		}
		builder.Append(cell.GetText());
	}

	internal string ParseFormula(EvaluationContext formulaContext)
	{
		context = formulaContext;
		int position = 2;
		byte[] tokens = formulaContext.GetTokens();
		if (tokens[position] == 1 && tokens[0] == 5)
		{
			// The row is read from bytes 3 and 4 and the column from byte 5, directly after the
			// marker byte.
			ushort row = BitConverter.ToUInt16(tokens, position + 1);
			byte column = tokens[position + 3];
			EvaluationContext shared = formulaContext.GetResolver().Resolve(row, column);
			if (shared == null)
			{
				return null;
			}
			if (shared.GetSharedFormula() == null)
			{
				return null;
			}
			// The shared formula's tokens are formatted against this cell's row and column. The
			// last flag is the inverse of IsRelative.
			return FormatFormula(-1, -1, shared.GetSharedFormula().GetTokens(), formulaContext.GetRow(), formulaContext.GetColumn(), !shared.GetSharedFormula().IsRelative());
		}
		if (tokens[position] == 2 && tokens[0] == 5)
		{
			ushort row = BitConverter.ToUInt16(tokens, position + 1);
			byte column = tokens[position + 3];
			EvaluationContext table = formulaContext.GetResolver().Resolve(row, column, false);
			if (table.GetTableParts() == null)
			{
				return null;
			}
			StringBuilder text = new StringBuilder();
			ReferenceParts parts = table.GetTableParts();
			text.Append("");
			if (parts.HasFirstPart())
			{
				text.Append(parts.FirstPart());
			}
			text.Append("");
			if (parts.HasSecondPart())
			{
				text.Append(parts.SecondPart());
			}
			text.Append("");
			return text.ToString();
		}
		return ParseRawFormula(-1, tokens, formulaContext.GetRow(), formulaContext.GetColumn(), false);
	}

	internal string ParseRawFormula(int sheetIndex, byte[] tokens, int row, int column, bool relative)
	{
		return FormatFormula(sheetIndex, -1, tokens, row, column, relative);
	}
}
