/*
 * Represents a named formula bound to a sheet through a BindingContext. It keeps both the formula
 * text and a token form parsed by the workbook, and GetFormula falls back to the text when
 * rendering the tokens is not possible. References holds reference items; their first element's
 * afqq indexes the sheet's aqoe entry list. FormatReference and AppendReference turn a reference
 * index into text, and FindReferenceIndex goes the other way, adding a reference when no existing
 * one points at the matched entry.
 */
using System;
using System.Collections;
using System.Text;

internal class DefinedName
{
	internal BindingContext context;

	private int sheetIndex;

	internal string name;

	private string formulaText;

	/// <summary>
	/// When null, GetFormula returns formulaText unchanged.
	/// </summary>
	internal byte[] formulaTokens;

	internal LayoutInfo References;

	internal CellFormat2 Record;

	internal int SheetIndex
	{
		get
		{
			return sheetIndex;
		}
		set
		{
			sheetIndex = value;
		}
	}

	/// <summary>
	/// The workbook's tcn is set to this name for the duration of the parse and reset to null
	/// afterward. sheetIndex is updated before parsing, and the source text is kept for
	/// GetFormula's fallback.
	/// </summary>
	internal void SetFormula(int index, string formula)
	{
		Workbook2 workbook = context.amdy.adma;
		workbook.tcn(this);
		sheetIndex = index;
		formulaTokens = workbook.ten().mdl(formula, 0, 0, default(CalcOption), TextAlignment2.Normal, false, false);
		workbook.tcn(null);
		formulaText = formula;
	}

	/// <summary>
	/// Looks up reference referenceIndex, takes its first item's afqq as an index into the sheet's
	/// aqoe, and renders that entry's value. Text that passes the amjs check is wrapped in single
	/// quotes. Mode 1 puts the (possibly quoted) sheet name in front and wraps the value in the
	/// same fallback string on both sides. Any other mode returns the value text alone.
	/// </summary>
	internal string FormatReference(int referenceIndex, int mode)
	{
		BindingContext bindingContext = context;
		ChartFormat2 chartFormat = (ChartFormat2)bindingContext.amel[SheetIndex];
		LayoutInfo references = References;
		FieldInfo2 reference = references.qlu(referenceIndex);
		PendingWriteState entry = (PendingWriteState)chartFormat.aqoe[(int)reference.aqoa().awys(0).afqq];
		object value = entry.Value;
		int num = 11;
		string text;
		if (value != null)
		{
			text = value.ToString();
		}
		else
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
		}
		if (ValueConverter.amjs(text))
		{
			text = new StringBuilder().Append('\'').Append(text).Append('\'')
				.ToString();
		}
		if (mode != 1)
		{
			return text;
		}
		string sheetName = chartFormat.aqoc;
		if (ValueConverter.amjs(sheetName))
		{
			sheetName = new StringBuilder().Append('\'').Append(sheetName).Append('\'')
				.ToString();
		}
		return sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
	}

	/// <summary>
	/// Same lookup as FormatReference, but it writes into builder. With withSheetName, the output
	/// is the sheet name followed by the value in square brackets, and either part is quoted when
	/// IsNumericText holds.
	/// </summary>
	internal void AppendReference(StringBuilder builder, int referenceIndex, bool withSheetName)
	{
		BindingContext bindingContext = context;
		ChartFormat2 chartFormat = (ChartFormat2)bindingContext.amel[SheetIndex];
		LayoutInfo references = References;
		FieldInfo2 reference = references.qlu(referenceIndex);
		PendingWriteState entry = (PendingWriteState)chartFormat.aqoe[(int)reference.aqoa().awys(0).afqq];
		if (withSheetName)
		{
			string sheetName = chartFormat.aqoc;
			if (ReferenceFormatter.IsNumericText(sheetName))
			{
				builder.Append('\'');
				builder.Append(sheetName);
				builder.Append('\'');
			}
			else
			{
				builder.Append(sheetName);
			}
			builder.Append('[');
		}
		string text;
		if (entry.Value != null)
		{
			text = entry.Value.ToString();
		}
		else
		{
			int num = 9;
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
		}
		if (ReferenceFormatter.IsNumericText(text))
		{
			builder.Append('\'');
			builder.Append(text);
			builder.Append('\'');
		}
		else
		{
			builder.Append(text);
		}
		if (withSheetName)
		{
			builder.Append(']');
		}
	}

	/// <summary>
	/// referenceName must be non-empty. Matching ignores case, a trailing "[...]" keeps only its
	/// inner text, and a leading quote drops the first and last character. For example,
	/// "Sheet[Item]" becomes "ITEM".
	/// </summary>
	internal int FindReferenceIndex(string referenceName)
	{
		string text = referenceName.ToUpper();
		if (text[text.Length - 1] == ']')
		{
			int num = text.LastIndexOf('[');
			if (num != -1)
			{
				text = text.Substring(num + 1, text.Length - 2 - num);
			}
		}
		if (text[0] == '\'')
		{
			text = text.Substring(1, text.Length - 2);
		}
		BindingContext bindingContext = context;
		LayoutInfo references = References;
		// Stays -1 when the sheet has no format or when no entry value matches.
		int result = -1;
		ChartFormat2 chartFormat = (ChartFormat2)bindingContext.amel[SheetIndex];
		if (chartFormat == null)
		{
			return result;
		}
		ArrayList entries = chartFormat.aqoe;
		for (int i = 0; i < entries.Count; i++)
		{
			object value = ((PendingWriteState)entries[i]).Value;
			string text2;
			if (value != null)
			{
				text2 = value.ToString().ToUpper();
			}
			else
			{
				int num2 = 5;
				text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2);
			}
			if (!text2.Equals(text))
			{
				continue;
			}
			for (int j = 0; j < references.Count; j++)
			{
				FieldInfo2 reference = references.qlu(j);
				for (int k = 0; k < reference.aqoa().Count; k++)
				{
					FontInfo3 item = reference.aqoa().awys(k);
					if (item.afqq == i)
					{
						result = j;
						break;
					}
				}
				if (result != -1)
				{
					break;
				}
			}
			// No reference points at entry i yet, so one is appended and its index, the old Count,
			// is returned.
			if (result == -1)
			{
				result = references.Count;
				references.qlu(new FieldInfo2(SheetIndex, i));
			}
			return result;
		}
		return result;
	}

	public string GetFormula()
	{
		try
		{
			// A failing render also falls back to the stored text.
			if (formulaTokens == null)
			{
				return formulaText;
			}
			Workbook2 workbook = context.amdy.adma;
			workbook.tcn(this);
			string text = workbook.tco().aozj(0, formulaTokens, 0, 0, false);
			workbook.tcn(null);
			return text;
		}
		catch
		{
			return formulaText;
		}
	}

	internal void SetFormulaText(string text)
	{
		formulaText = text;
	}

	internal string GetFormulaText()
	{
		return formulaText;
	}

	internal int ReferenceIndex = -1;

	internal DefinedName(BindingContext bindingContext, CellEntry3 entry, string definedName, string formula, ContentKind2 kind, int value)
	{
		context = bindingContext;
		References = new LayoutInfo();
		sheetIndex = entry.qoe();
		Record = new CellFormat2();
		Record.aoon = (byte)entry.qoh();
		Band band = new Band();
		Record.aoor.Add(band);
		if (kind == ContentKind2.Ole)
		{
			band.juv = 2;
		}
		else if (kind == ContentKind2.Dde)
		{
			band.juv = 0;
		}
		// The sheet index is combined with 0x400; for example, sheet 3 gives 0x403.
		band.juw = (ushort)(SheetIndex | 0x400);
		band.jvm(1);
		band.jux = new ArrayList();
		band.jux.Add(value);
		name = definedName;
	}

	internal DefinedName(BindingContext bindingContext)
	{
		context = bindingContext;
		Record = new CellFormat2();
		References = new LayoutInfo();
		Band band = new Band();
		Record.aoor.Add(band);
		// SheetIndex is still 0 here, so juw is 0x400.
		band.juw = (ushort)(SheetIndex | 0x400);
		band.jvm(1);
	}
}
