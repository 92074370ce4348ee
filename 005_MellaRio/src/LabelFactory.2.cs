/*
 * Builds CellStyle2 objects for a workbook, with one static method per preset; each method creates
 * a new style, makes a fixed set of calls on it and returns it. The presets differ in three ways:
 * which of the fields atcy, RightColumn, atda, LeftColumn, BottomRow and FarRow they pass to the
 * five-argument apce, the integer they give RecordTableEnumerator.b, and whether they call apdg()
 * members or apply ValueKind2.Solid with an apcb colour. Every five-argument apce call passes
 * BorderLineStyle.Medium, the ARGB value of Color.Black and 0.0, and within one method every b
 * call gets the same integer. The methods only read those fields and keep no state, so two calls
 * to one method return two separate objects.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LabelFactory
{
	/// <summary>
	/// Calls apdg().xqs(true) first, then passes atcy, RightColumn, atda and LeftColumn to apce,
	/// each with b given 7. BuildBoldQuadLabelSize7Deferred makes exactly the same calls, so a
	/// change meant for both must be made in both.
	/// </summary>
	internal static CellStyle2 BuildBoldQuadLabel(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		// Color.Black.ToArgb() packs alpha 255 and red, green and blue 0 into one int, 0xFF000000,
		// which as a signed int is -16777216.
		style.apce(atcy, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(RightColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Makes a single apce call, on atda with b given 7; BuildSingleNoteLabelSize9Deferred differs
	/// only in passing 9.
	/// </summary>
	internal static CellStyle2 BuildSingleNoteLabel(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atda, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// The only preset that passes BottomRow without also making an apdg or apcb call; it pairs
	/// BottomRow with RightColumn, both with b given 3.
	/// </summary>
	internal static CellStyle2 BuildSubtitleSourceLabels(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(RightColumn, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(BottomRow, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Makes three apce calls, on RightColumn, atda and LeftColumn, with b given 19;
	/// BuildTripleLabelSize15Deferred and BuildTripleLabelSize8Deferred repeat this shape with 15
	/// and 8.
	/// </summary>
	internal static CellStyle2 BuildTripleLabelSize19(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(RightColumn, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	internal static CellStyle2 BuildTripleLabelSize15Deferred(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(RightColumn, RecordTableEnumerator.b("", 15), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 15), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 15), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	internal static CellStyle2 BuildSingleNoteLabelSize9Deferred(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atda, RecordTableEnumerator.b("", 9), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	internal static CellStyle2 BuildTripleLabelSize8Deferred(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(RightColumn, RecordTableEnumerator.b("", 8), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 8), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 8), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Calls apdg().xqs(true) first and adds atcy to the three fields used by
	/// BuildTripleLabelSize8Deferred, so it makes four apce calls, all with b given 8.
	/// </summary>
	internal static CellStyle2 BuildBoldTripleLabelSize8(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apce(atcy, RecordTableEnumerator.b("", 8), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(RightColumn, RecordTableEnumerator.b("", 8), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 8), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 8), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// The only preset with five apce calls: the four fields of the quad presets plus FarRow, all
	/// with b given 4, made after apdg().xqs(true).
	/// </summary>
	internal static CellStyle2 BuildQuadLabelWithFooter(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apce(atcy, RecordTableEnumerator.b("", 4), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(RightColumn, RecordTableEnumerator.b("", 4), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 4), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 4), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(FarRow, RecordTableEnumerator.b("", 4), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Makes three apce calls, on atcy, atda and LeftColumn, with b given 3. It leaves out
	/// RightColumn, whereas the other three-call presets leave out atcy.
	/// </summary>
	internal static CellStyle2 BuildTripleLabelSize3(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 3), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Makes no five-argument apce call; it only sets apdg state and the fill pair
	/// apce(ValueKind2.Solid) and apcb.
	/// </summary>
	internal static CellStyle2 BuildDefaultStyledLabel(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		// Color.FromArgb with three arguments fixes alpha at 255, so this is the opaque colour red
		// 51, green 51, blue 153; the apcb colour below is opaque red, green and blue 192.
		style.apdg().xqp(Color.FromArgb(51, 51, 153));
		style.apce(ValueKind2.Solid);
		style.apcb(Color.FromArgb(192, 192, 192));
		return style;
	}

	/// <summary>
	/// Uses the same four fields as BuildTripleLabelSize7Plain, with b given 16 and no apdg call.
	/// BuildLabelWithSwitchFlag with withBorders true makes exactly these calls.
	/// </summary>
	internal static CellStyle2 BuildQuadLabelSize16(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(RightColumn, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Makes the same calls as BuildBoldQuadLabel; nothing in the body reflects the Deferred part
	/// of the name.
	/// </summary>
	internal static CellStyle2 BuildBoldQuadLabelSize7Deferred(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apce(atcy, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(RightColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Makes two apce calls, on atcy and RightColumn, with b given 11.
	/// </summary>
	internal static CellStyle2 BuildPairLabelSize11(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 11), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(RightColumn, RecordTableEnumerator.b("", 11), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Starts with the same apdg and fill calls as BuildDefaultStyledLabel, then adds
	/// apdg().xqy(11.0) and a single apce call on LeftColumn with b given 0.
	/// </summary>
	internal static CellStyle2 BuildStyledPairLabelSize0(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apdg().xqp(Color.FromArgb(51, 51, 153));
		style.apdg().xqy(11.0);
		style.apce(ValueKind2.Solid);
		style.apcb(Color.FromArgb(192, 192, 192));
		style.apce(LeftColumn, RecordTableEnumerator.b("", 0), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// When withBorders is false, no call is made on the style after construction, so it carries
	/// only what the CellStyle2 constructor gives it. When true, four apce calls are made with b
	/// given 16.
	/// </summary>
	internal static CellStyle2 BuildLabelWithSwitchFlag(Workbook2 workbook, bool withBorders)
	{
		CellStyle2 style = new CellStyle2(workbook);
		if (withBorders)
		{
			style.apce(atcy, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
			style.apce(RightColumn, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
			style.apce(atda, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
			style.apce(LeftColumn, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		}
		return style;
	}

	/// <summary>
	/// apdg().xqs(true) runs whatever withBorders is, so false yields a style with that single
	/// call. True adds four apce calls with b given 14, a number no other preset here uses.
	/// </summary>
	internal static CellStyle2 BuildBoldLabelWithSwitchFlag(Workbook2 workbook, bool withBorders)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		if (withBorders)
		{
			style.apce(atcy, RecordTableEnumerator.b("", 14), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
			style.apce(RightColumn, RecordTableEnumerator.b("", 14), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
			style.apce(atda, RecordTableEnumerator.b("", 14), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
			style.apce(LeftColumn, RecordTableEnumerator.b("", 14), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		}
		return style;
	}

	/// <summary>
	/// The only preset that sets the apdg colour to Color.White, and the only one whose apcb colour
	/// is opaque red 102, green 102, blue 153. It then calls apce on LeftColumn and FarRow, with b
	/// given 19.
	/// </summary>
	internal static CellStyle2 BuildStyledPairLabelSize19(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apdg().xqp(Color.White);
		style.apdg().xqy(11.0);
		style.apce(ValueKind2.Solid);
		style.apcb(Color.FromArgb(102, 102, 153));
		style.apce(LeftColumn, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(FarRow, RecordTableEnumerator.b("", 19), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets apdg().xqs(true) and the Solid fill with apcb red, green and blue 192 but, unlike the
	/// other filled presets, sets no apdg colour. Its apce calls are on atda and LeftColumn, with b
	/// given 16.
	/// </summary>
	internal static CellStyle2 BuildStyledPairLabelSize16(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apce(ValueKind2.Solid);
		style.apcb(Color.FromArgb(192, 192, 192));
		style.apce(atda, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 16), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Calls apce on the same two fields as BuildStyledPairLabelSize16, atda and LeftColumn, with b
	/// given 15 but no apdg or fill calls.
	/// </summary>
	internal static CellStyle2 BuildPairLabelSize15(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atda, RecordTableEnumerator.b("", 15), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 15), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// The apdg colour here, red 102, green 102, blue 153, equals the apcb colour of
	/// BuildStyledPairLabelSize19, while the apcb colour here is 192 for each channel. Its four
	/// apce calls are on atcy, LeftColumn, BottomRow and FarRow, with b given 7.
	/// </summary>
	internal static CellStyle2 BuildStyledQuadLabelSize7(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apdg().xqp(Color.FromArgb(102, 102, 153));
		style.apce(ValueKind2.Solid);
		style.apcb(Color.FromArgb(192, 192, 192));
		style.apce(atcy, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(BottomRow, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(FarRow, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Makes four apce calls, on atcy, RightColumn, atda and LeftColumn, all with b given 6.
	/// </summary>
	internal static CellStyle2 BuildTripleLabelSize6(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 6), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(RightColumn, RecordTableEnumerator.b("", 6), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 6), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 6), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Matches BuildBoldQuadLabel call for call except that it makes no apdg().xqs(true) call.
	/// </summary>
	internal static CellStyle2 BuildTripleLabelSize7Plain(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(atcy, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(RightColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 7), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// The only preset whose sole call is on RightColumn; b is given 12, a number no other method
	/// here uses.
	/// </summary>
	internal static CellStyle2 BuildSingleLabelSize12(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(RightColumn, RecordTableEnumerator.b("", 12), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Calls apce on the same three fields as BuildTripleLabelSize19, RightColumn, atda and
	/// LeftColumn, with b given 5.
	/// </summary>
	internal static CellStyle2 BuildTripleLabelSize5(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apce(RightColumn, RecordTableEnumerator.b("", 5), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(atda, RecordTableEnumerator.b("", 5), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		style.apce(LeftColumn, RecordTableEnumerator.b("", 5), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
}
