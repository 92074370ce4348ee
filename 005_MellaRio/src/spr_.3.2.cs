/*
 * Turns a formula's token bytes into text for one workbook context, and keeps a side table that
 * renumbers name indices. BuildOffsetMap fills that table and sets bookIndex to 1, which
 * IsInitialized checks, and Reset clears both. ParseFormula reads the bytes held by the evaluation
 * context. Two marker pairs look up a referenced context and either pass its tokens to ReadFormula
 * or build a delimited string from its parts. Any other input goes through ParseFormulaTokens.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprḙ
{
	private int bookIndex;

	private Hashtable offsetMap;

	private StringBuilder formulaText;

	private FormulaBookContext recordTable;

	private EvaluationContext context;

	private int lastRow;

	private int lastColumn;

	internal void BuildOffsetMap()
	{
		bookIndex = 1;
		offsetMap = new Hashtable();
		int num = 0;
		// Skipped entries (sheet-scoped, or Kind 0 with a blank workbook name) get no key and
		// raise num. Every other entry maps i to i + 1 - num, so if only entry 1 is skipped, index
		// 0 maps to 1 and index 2 maps to 2.
		for (int i = 0; i < recordTable.ᜆ().Count; i++)
		{
			sprᴚ name = recordTable.ᜆ().ᜀ(i);
			if (name.IsSheetScoped() || (name.Kind() == 0 && (name.WorkbookName() == null || name.WorkbookName().Trim() == "")))
			{
				num++;
			}
			else
			{
				offsetMap.Add(i, i + 1 - num);
			}
		}
	}

	internal void Reset()
	{
		bookIndex = 0;
		offsetMap = null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsInitialized()
	{
		return bookIndex == 1;
	}

	private void AppendTokenText(StringBuilder A_0, byte[] A_1, int A_2)
	{
		// The two bytes at A_2 hold a one-based index, so 1 is subtracted before the lookup.
		int num = BitConverter.ToUInt16(A_1, A_2) - 1;
		ArrayData arrayData = recordTable.ᜇ().ᜁ(num);
		string text = arrayData.ᜌ();
		// When the text matches, it is written to formulaText instead of A_0 and the method
		// returns early.
		if (text != null && text == RecordTableEnumerator.b("", 0))
		{
			formulaText.Append(RecordTableEnumerator.b("", 0));
			return;
		}
		A_0.Append(arrayData.ᜌ());
	}

	internal sprḙ(FormulaBookContext A_0)
	{
		formulaText = new StringBuilder();
		recordTable = A_0;
	}

	internal string ParseFormula(EvaluationContext A_0)
	{
		context = A_0;
		int num = 2;
		byte[] array = A_0.ᜇ();
		// This branch is taken only when byte 0 is 5. The two bytes after the marker are a record
		// offset, and the byte after them is passed with that offset to the lookup.
		if (array[num] == 1 && array[0] == 5)
		{
			ushort recOffset = BitConverter.ToUInt16(array, num + 1);
			byte ixti = array[num + 3];
			EvaluationContext nameContext = A_0.kdx().ᜄ(recOffset, ixti);
			// If either the resolved context or its part is absent, the result is null rather than
			// text.
			if (nameContext == null || nameContext.ᜠ() == null)
			{
				return null;
			}
			// The last argument is the negation of the resolved part's flag.
			return ReadFormula(-1, -1, nameContext.ᜠ().ᜁ(), A_0.kdy(), A_0.ᜧ(), !nameContext.ᜠ().ᜃ());
		}
		if (array[num] == 2 && array[0] == 5)
		{
			ushort recOffset2 = BitConverter.ToUInt16(array, num + 1);
			byte ixti2 = array[num + 3];
			EvaluationContext externContext = A_0.kdx().ᜄ(recOffset2, ixti2, false);
			if (externContext.ᜅ() == null)
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			sprὼ a_ = externContext.ᜅ();
			stringBuilder.Append(RecordTableEnumerator.b("", 1));
			// Each optional piece is appended only when its flag is set, but all three separators
			// are always written.
			if (a_.ᜃ())
			{
				stringBuilder.Append(a_.ᜆ());
			}
			stringBuilder.Append(RecordTableEnumerator.b("", 1));
			if (a_.ᜇ())
			{
				stringBuilder.Append(a_.ᜁ());
			}
			stringBuilder.Append(RecordTableEnumerator.b("", 1));
			return stringBuilder.ToString();
		}
		// All other token streams go here with -1 as the name index and false for the condition
		// flag.
		return ParseFormulaTokens(-1, array, A_0.kdy(), A_0.ᜧ(), useForCondition: false);
	}

	internal string ParseFormulaTokens(int defName, byte[] ptgs, int numFmtId, int digitsAfterDecimal, bool useForCondition)
	{
		// Forwards to ReadFormula with -1 as the second argument.
		return ReadFormula(defName, -1, ptgs, numFmtId, digitsAfterDecimal, useForCondition);
	}
}
