internal partial class CodeTranslator
{
	/// <summary>
	/// Compares the text against two fixed literals, returning Vertical or Rotated on an exact,
	/// case-sensitive match; null or any other text falls back to Horizontal.
	/// </summary>
	internal static TextDirection ParseText(string text)
	{
		if (text != null)
		{
			if (text == "aVK0BiLsADIzLw==")
			{
				return TextDirection.Vertical;
			}
			if (text == "aF18MUefHA==")
			{
				return TextDirection.Rotated;
			}
		}
		return TextDirection.Horizontal;
	}

	internal static string FormatOutcome(TextDirection value)
	{
		switch (value)
		{
		case TextDirection.Vertical:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case TextDirection.Rotated:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		// Covers Horizontal and any numeric value outside the named members.
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}
	}

	/// <summary>
	/// Uses the same two literals as ParseText, plus one more for AutomaticExceptTables; the
	/// explicit Automatic match and the fallback agree, so null or unrecognised text also yields
	/// Automatic.
	/// </summary>
	internal static CalcMode ParseReadText(string text)
	{
		if (text != null)
		{
			if (text == "aVK0BiLsADIzLw==")
			{
				return CalcMode.Manual;
			}
			if (text == "aF18NlWcO3E=")
			{
				return CalcMode.AutomaticExceptTables;
			}
			if (text == "aF18MUefHA==")
			{
				return CalcMode.Automatic;
			}
		}
		return CalcMode.Automatic;
	}

	internal static string FormatReadOutcome(CalcMode value)
	{
		switch (value)
		{
		case CalcMode.Manual:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
		case CalcMode.AutomaticExceptTables:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
		// Covers Automatic and any undefined enum value.
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
		}
	}
}
