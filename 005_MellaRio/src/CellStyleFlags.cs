/*
 * Sets boolean flags from a cell's kind, as returned by akux, and from whether akvb returns false.
 * Group and title kinds set nothing. Every other kind sets IsLocked, then one flag of each pair
 * chosen by akvb, such as IsStyleSet or IsBorderSet. Text comparisons against one fixed string
 * decide the font/fill and number-format/hidden pairs. Flags are only ever set to true, so
 * repeated calls accumulate.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal class CellStyleFlags
{
	internal bool IsStyleSet;

	internal bool IsBorderSet;

	internal bool IsFontSet;

	internal bool IsFillSet;

	internal bool IsProtectionSet;

	internal bool IsAlignmentSet;

	internal bool IsNumberFormatSet;

	internal bool IsHidden;

	internal bool IsLocked;

	internal bool HasFormula;

	internal void ReadFlags(CellData cell)
	{
		int num = 19;
		TokenKind5 kind = cell.akux();
		if (ShapeCollection2.IsGroupKind(kind))
		{
			return;
		}
		if (ShapeCollection2.IsTitleKind(kind))
		{
			return;
		}
		this.IsLocked = true;
		// flag is true when akvb returns false; in every pair below it selects the first flag.
		bool flag = !cell.akvb();
		// altText is filled only for free, comment and label kinds; for any other kind it is still
		// null at the later comparison.
		string altText = null;
		if (ShapeCollection2.IsFreeKind(kind) || ShapeCollection2.IsCommentKind(kind))
		{
			string text = null;
			CodeTranslator.TextPairKindToText(cell.akux(), out text, out altText);
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
			{
				if (flag)
				{
					this.IsFontSet = true;
				}
				else
				{
					this.IsFillSet = true;
				}
			}
		}
		else if (ShapeCollection2.IsLabelKind(kind))
		{
			altText = CodeTranslator.GetAltLabel(cell.akux());
		}
		else if (ShapeCollection2.IsHiddenKind(kind) || ShapeCollection2.IsTableKind(kind))
		{
			if (flag)
			{
				this.IsProtectionSet = true;
			}
			else
			{
				this.IsAlignmentSet = true;
			}
		}
		if (altText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			if (flag)
			{
				this.IsNumberFormatSet = true;
			}
			else
			{
				this.IsHidden = true;
			}
		}
		// This pair is set for every kind that gets past the early returns.
		if (flag)
		{
			this.IsStyleSet = true;
		}
		else
		{
			this.IsBorderSet = true;
		}
		// HasFormula is the only flag set without regard to akvb.
		if (ShapeCollection2.IsPictureKind(kind))
		{
			this.HasFormula = true;
		}
	}
}
