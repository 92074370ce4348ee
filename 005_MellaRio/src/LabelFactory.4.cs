/*
 * Builds preset CellStyle2 objects for a Workbook2. Each static method constructs a new style
 * bound to the given workbook, makes a fixed series of setter calls on it and returns it, so every
 * call hands back a separate instance. No method calls another, and nothing is cached. Most
 * setters are five-argument apce calls: one of the members atcy, RightColumn, atda, BottomRow,
 * FarRow or LeftColumn, a RecordTableEnumerator.b value, BorderLineStyle.Medium, an ARGB int and
 * 0d. Within one method, every such call passes the same b index. Other presets also call xqs, xqp
 * or xqy through apdg(), apce(ValueKind2.Solid) with an apcb colour, apcb with a LineStyle3, or
 * apcy.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LabelFactory
{
	/// <summary>
	/// Makes two apce calls, on atcy and RightColumn, with b index 9. Color.Black.ToArgb() gives
	/// 0xFF000000, which is -16777216 as a signed int.
	/// </summary>
	internal static CellStyle2 CreateCellPairStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 9), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 9), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Makes five apce calls with index 17. CreateMaroonStyle uses the same index but targets
	/// FarRow instead of BottomRow and uses other colours.
	/// </summary>
	internal static CellStyle2 CreateFiveCellStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(BottomRow, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Calls only apdg().xqs(true). It makes the same calls as CreateDeferredFlaggedStyle, and as
	/// CreateConditionalPairStyle when withBorders is false.
	/// </summary>
	internal static CellStyle2 CreateFlaggedStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		return style;
	}

	/// <summary>
	/// Repeats CreateWhiteBlackFrameStyle's calls and adds four apce calls with index 3, on every
	/// listed member except BottomRow and FarRow, before the Solid and black fill calls.
	/// </summary>
	internal static CellStyle2 CreateFlaggedWhiteGridStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apdg().xqp(System.Drawing.Color.White);
		style.apce(atcy, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(ValueKind2.Solid);
		style.apcb(System.Drawing.Color.Black);
		return style;
	}

	/// <summary>
	/// Same call sequence as CreateFlaggedStyle, but each method creates its own instance, so one
	/// result can be changed without touching the other.
	/// </summary>
	internal static CellStyle2 CreateDeferredFlaggedStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		return style;
	}

	/// <summary>
	/// Color.FromArgb with three arguments sets alpha to 255, so the apcb colour's ARGB value is
	/// 0xFFC0C0C0.
	/// </summary>
	internal static CellStyle2 CreateGreyFilledStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(ValueKind2.Solid);
		style.apcb(System.Drawing.Color.FromArgb(192, 192, 192));
		return style;
	}

	/// <summary>
	/// Adds a single apce call on LeftColumn with index 7 to the xqs flag.
	/// CreateFlaggedTripleAltStyle also uses index 7.
	/// </summary>
	internal static CellStyle2 CreateFlaggedSingleCellStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	internal static CellStyle2 CreateWhiteBlackFrameStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apdg().xqp(System.Drawing.Color.White);
		style.apce(ValueKind2.Solid);
		style.apcb(System.Drawing.Color.Black);
		return style;
	}

	/// <summary>
	/// Combines the xqs flag, one LeftColumn apce call with index 14, and the same Solid plus
	/// 192,192,192 calls as CreateGreyFilledStyle.
	/// </summary>
	internal static CellStyle2 CreateGreyFlaggedCellStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 14), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(ValueKind2.Solid);
		style.apcb(System.Drawing.Color.FromArgb(192, 192, 192));
		return style;
	}

	/// <summary>
	/// Calls xqs, then makes apce calls on RightColumn, atda and LeftColumn with index 19.
	/// CreateTripleCellStyle targets the same three members with index 5 and does not call xqs.
	/// </summary>
	internal static CellStyle2 CreateFlaggedTripleCellStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apce(RightColumn, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	internal static CellStyle2 CreateTripleCellStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(RightColumn, RecordTableEnumerator.b("", 5), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 5), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 5), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// xqs(true) runs whatever withBorders is. When withBorders is false, the result matches
	/// CreateFlaggedStyle; when true, three apce calls with index 0 are added.
	/// </summary>
	internal static CellStyle2 CreateConditionalPairStyle(Workbook2 workbook, bool withBorders)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		if (withBorders)
		{
			style.apce(atcy, RecordTableEnumerator.b("", 0), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
			style.apce(RightColumn, RecordTableEnumerator.b("", 0), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
			style.apce(atda, RecordTableEnumerator.b("", 0), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		}
		return style;
	}

	/// <summary>
	/// Never calls xqs. When withBorders is false, no setter runs after the constructor, so the
	/// caller gets a CellStyle2 in its constructed state. When true, it adds three apce calls with
	/// index 2.
	/// </summary>
	internal static CellStyle2 CreateConditionalReverseStyle(Workbook2 workbook, bool withBorders)
	{
		CellStyle2 style = new CellStyle2(workbook);
		if (withBorders)
		{
			style.apce(atcy, RecordTableEnumerator.b("", 2), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
			style.apce(RightColumn, RecordTableEnumerator.b("", 2), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
			style.apce(atda, RecordTableEnumerator.b("", 2), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		}
		return style;
	}

	/// <summary>
	/// Sets xqs and apcb(LineStyle3.Thin), then makes one LeftColumn apce call with index 11.
	/// </summary>
	internal static CellStyle2 CreateFlaggedAltStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apcb(LineStyle3.Thin);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 11), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// The apcb(LineStyle3.Thin) call follows two apce calls with index 8 on atcy and RightColumn.
	/// </summary>
	internal static CellStyle2 CreatePatternedPairStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 8), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 8), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apcb(LineStyle3.Thin);
		return style;
	}

	/// <summary>
	/// Same two members as CreateCellPairStyle and CreateDualAtdaStyle, differing only in the b
	/// index, here 1.
	/// </summary>
	internal static CellStyle2 CreateSingleRowPairStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 1), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 1), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Targets the same three members as CreateFlaggedTripleCellStyle, in the order atda,
	/// LeftColumn, RightColumn, with index 7 instead of 19.
	/// </summary>
	internal static CellStyle2 CreateFlaggedTripleAltStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apce(atda, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Makes one apce call on atcy with index 0, the same index the withBorders branch of
	/// CreateConditionalPairStyle uses.
	/// </summary>
	internal static CellStyle2 CreateSingleCellStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 0), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Makes one apce call on atda with index 4. CreateDualAtdaStyle also uses index 4 but on atcy
	/// and RightColumn.
	/// </summary>
	internal static CellStyle2 CreateSingleCellAtdaStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atda, RecordTableEnumerator.b("", 4), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	internal static CellStyle2 CreateSingleCellEighteenStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 18), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Despite the method name, the single apce call targets atcy, with index 14, not LeftColumn.
	/// </summary>
	internal static CellStyle2 CreateLeftCellStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 14), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Makes three apce calls with index 11 on atcy, atda and LeftColumn. It makes no apdg() call,
	/// so xqs is never called here.
	/// </summary>
	internal static CellStyle2 CreateFlaggedTripleElevenStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 11), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 11), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 11), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Targets atcy, RightColumn, atda and LeftColumn with index 6. CreateTripleBlackStyle targets
	/// the same four members with index 19.
	/// </summary>
	internal static CellStyle2 CreateQuadCellStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 6), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 6), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 6), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 6), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Color.FromArgb(128, 0, 0).ToArgb() is 0xFF800000, or -8388608 as an int. That value goes to
	/// xqp and to four apce calls, while the LeftColumn call passes black. FarRow is used here
	/// where CreateFiveCellStyle uses BottomRow.
	/// </summary>
	internal static CellStyle2 CreateMaroonStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apdg().xqp(System.Drawing.Color.FromArgb(128, 0, 0));
		style.apce(atcy, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0d);
		style.apce(FarRow, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// The xqp colour is RGB 128,128,0, while the atda apce call passes 128,0,0. This method
	/// differs from CreateRotatedBlackStyle only in that xqp colour and in the b index, 0 here and
	/// 3 there.
	/// </summary>
	internal static CellStyle2 CreateRotatedMaroonStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apdg().xqp(System.Drawing.Color.FromArgb(128, 128, 0));
		style.apdg().xqy(12);
		style.apcy(90);
		style.apcb(LineStyle3.Hair);
		style.apce(atcy, RecordTableEnumerator.b("", 0), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 0), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 0), BorderLineStyle.Medium, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 0), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Color.FromArgb(0, 0, 0) has the same ToArgb value as Color.Black, -16777216, but it is not a
	/// named known colour, so comparing it with Color.Black by == gives false.
	/// </summary>
	internal static CellStyle2 CreateRotatedBlackStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apdg().xqp(System.Drawing.Color.FromArgb(0, 0, 0));
		style.apdg().xqy(12);
		style.apcy(90);
		style.apcb(LineStyle3.Hair);
		style.apce(atcy, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, System.Drawing.Color.FromArgb(128, 0, 0).ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	internal static CellStyle2 CreateTripleBlackStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(atda, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}

	/// <summary>
	/// Passes black to xqp and calls apcb(LineStyle3.Hair). It makes neither an xqs call nor any
	/// apce call.
	/// </summary>
	internal static CellStyle2 CreateBlackFilledPatternStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqp(System.Drawing.Color.Black);
		style.apcb(LineStyle3.Hair);
		return style;
	}

	/// <summary>
	/// Makes two apce calls, on atcy and RightColumn, with index 4.
	/// </summary>
	internal static CellStyle2 CreateDualAtdaStyle(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 4), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		style.apce(RightColumn, RecordTableEnumerator.b("", 4), BorderLineStyle.Medium, System.Drawing.Color.Black.ToArgb(), 0d);
		return style;
	}
}
