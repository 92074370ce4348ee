/*
 * A binary operator that finds the overlap of two cell ranges. It reports an error token when the
 * target reference spans two different jwu and jwv values, or when the ranges do not overlap.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

internal class IntersectOperator : OperatorPtgBase
{
	[SpecialName]
	public override byte GetTypeCode()
	{
		return 15;
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ParseContext oTakeFrom)
	{
		builder.Append(RecordTableEnumerator.b("", 11));
	}

	[SpecialName]
	public override int __n5feceb66ffc86f38d952786c()
	{
		return 5;
	}

	protected override Cell __n5feceb66ffc86f38d952786c(CellRange7 range1, CellRange7 range2, CellLocation flRefNew, ParseContext takeFrom)
	{
		if (flRefNew != null && flRefNew.jwu != flRefNew.jwv)
		{
			return ErrorToken.Error8;
		}
		// Each axis overlaps from the larger start to the smaller end. For example, acul values 2
		// and 5 with acur values 10 and 7 give 5..7, while 2..4 against 6..9 gives 6 > 4, which
		// means Error4.
		int firstStart = Math.Max(range1.acul(), range2.acul());
		int firstEnd = Math.Min(range1.acur(), range2.acur());
		if (firstStart > firstEnd)
		{
			return ErrorToken.Error4;
		}
		int secondStart = Math.Max(range1.acuo(), range2.acuo());
		int secondEnd = Math.Min(range1.acut(), range2.acut());
		if (secondStart > secondEnd)
		{
			return ErrorToken.Error4;
		}
		return new AreaReferenceToken(new CellRange7(flRefNew, firstStart, secondStart, firstEnd, secondEnd));
	}
}
