/*
 * Builds preset CellStyle2 objects for a Workbook2, with one static factory method per variant.
 * Each method constructs a new CellStyle2 on the given workbook, applies a fixed series of setter
 * calls and returns it, and no fields are shared between methods. Most variants call the
 * five-argument apce with a target (atcy, atda, LeftColumn, RightColumn, BottomRow or FarRow), the
 * result of RecordTableEnumerator.b for an order number, BorderLineStyle.Medium, a packed ARGB
 * colour and 0.0. Other variants set flags through apdg(), or select ValueKind2.Solid with an apcb
 * colour.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LabelFactory
{
	/// <summary>
	/// Makes one apce call on atda with order 15 in black.
	/// </summary>
	static internal CellStyle2 CreateLabelAtPositionA(Workbook2 workbook)
	{
		CellStyle2 style;
		// The order local feeds RecordTableEnumerator.b in every apce call of the method, so
		// changing it here changes all of them together.
		int order = 15;
		style = new CellStyle2(workbook);

		// Color.Black.ToArgb() packs alpha 255 with zero red, green and blue into 0xFF000000,
		// which is -16777216 as a signed int.
		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// This is the only method here that also targets BottomRow and FarRow: it makes six black
	/// Medium apce calls, all with order 17.
	/// </summary>
	static internal CellStyle2 CreateSixLabels(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 17;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(BottomRow, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(FarRow, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Delegates entirely, so each call returns a separate new style with exactly the
	/// CreateSixLabels configuration, and any edit to CreateSixLabels changes both.
	/// </summary>
	static internal CellStyle2 CreateSixLabelsDefault(Workbook2 workbook)
	{
		return CreateSixLabels(workbook);
	}
	/// <summary>
	/// Makes no apce call and only sets apdg().xqs(true). CreateFlaggedPlaceholder and
	/// CreateFlaggedBlank build the same configuration.
	/// </summary>
	static internal CellStyle2 CreateEmptyFlagged(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		return style;
	}
	/// <summary>
	/// Applies black apce calls to atcy, RightColumn, atda and LeftColumn with order 12.
	/// </summary>
	static internal CellStyle2 CreateFourLabelsXYZA(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 12;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Sets xqs(true) and xqy(12) through two separate apdg() calls, then calls apcy(90), with no
	/// apce call.
	/// </summary>
	static internal CellStyle2 CreateRotatedEmpty(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		style.apdg().xqy(12);
		style.apcy(90);
		return style;
	}
	/// <summary>
	/// Targets only atcy and LeftColumn, with order 5.
	/// </summary>
	static internal CellStyle2 CreateTwoLabelsYX(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 5;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Sets xqs(true), then makes four black apce calls with order 17 (atcy, RightColumn, atda,
	/// LeftColumn). Unlike CreateSixLabels, it has no BottomRow or FarRow call.
	/// </summary>
	static internal CellStyle2 CreateFiveLabelsFlagged(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 17;
		style = new CellStyle2(workbook);

		style.apdg().xqs(true);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// White goes through apdg().xqp and Black through apcb, next to xqs(true) and a Solid
	/// ValueKind2.
	/// </summary>
	static internal CellStyle2 CreateWhiteFilled2(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);

		style.apdg().xqp(Color.White);

		style.apdg().xqs(true);

		// This single-argument apce overload takes only a ValueKind2 and is separate from the
		// five-argument calls used by the other variants.
		style.apce(ValueKind2.Solid);

		style.apcb(Color.Black);
		return style;
	}
	/// <summary>
	/// Sets xqs(true), then makes one black apce call on LeftColumn with order 7.
	/// </summary>
	static internal CellStyle2 CreateLabelXFlagged(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 7;
		style = new CellStyle2(workbook);
		style.apdg().xqs(true);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	static internal CellStyle2 CreateFlaggedPlaceholder(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		return style;
	}
	static internal CellStyle2 CreateFlaggedBlank(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);
		return style;
	}
	/// <summary>
	/// Sets xqs(true) and targets atcy and atda with order 10.
	/// </summary>
	static internal CellStyle2 CreateTwoLabelsYAFlagged(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 10;
		style = new CellStyle2(workbook);
		style.apdg().xqs(true);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Uses the same targets as CreateTwoLabelsYAFlagged, but with order 18 and no xqs call.
	/// </summary>
	static internal CellStyle2 CreateTwoLabelsYA(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 18;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// This is the only method with a second parameter. Its apce argument comes from
	/// CodeTranslator.DescribeErrorCode(kind) instead of RecordTableEnumerator.b, so the style
	/// depends on the caller's PatternKind.
	/// </summary>
	static internal CellStyle2 CreateLabelFromRange(Workbook2 workbook, PatternKind kind)
	{
		CellStyle2 style = new CellStyle2(workbook);

		style.apce(atcy, CodeTranslator.DescribeErrorCode(kind), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Targets atcy and RightColumn with order 9.
	/// </summary>
	static internal CellStyle2 CreateTwoLabelsYZ(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 9;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Sets xqs(true), then targets atcy, atda and LeftColumn with order 15.
	/// </summary>
	static internal CellStyle2 CreateThreeLabelsFlagged(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 15;
		style = new CellStyle2(workbook);

		style.apdg().xqs(true);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Makes one black apce call on LeftColumn with order 18.
	/// </summary>
	static internal CellStyle2 CreateLabelX18(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 18;
		style = new CellStyle2(workbook);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Sets apdg().xqm(true) rather than the xqs(true) used by the other flag-setting variants, and
	/// nothing else.
	/// </summary>
	static internal CellStyle2 CreateFlaggedHidden(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqm(true);
		return style;
	}
	/// <summary>
	/// Applies gray apce calls to four targets with order 10.
	/// </summary>
	static internal CellStyle2 CreateGrayFourLabels(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 10;
		style = new CellStyle2(workbook);

		// Color.FromArgb(128, 128, 128) sets alpha to 255, so ToArgb gives 0xFF808080, which is
		// -8355712. Each call builds an equal colour value.
		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);
		return style;
	}
	static internal CellStyle2 CreateFourLabelsBlack(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 9;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Uses order 17 on four targets, mixing gray and black.
	/// </summary>
	static internal CellStyle2 CreateGrayFlaggedFourLabels(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 17;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);

		// RightColumn alone gets black here, while atcy, atda and LeftColumn get gray.
		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Applies gray to atcy, RightColumn and atda with order 2, leaving out LeftColumn.
	/// </summary>
	static internal CellStyle2 CreateThreeGrayLabels(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 2;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Targets LeftColumn and then RightColumn with order 4.
	/// </summary>
	static internal CellStyle2 CreateTwoLabelsXZ(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 4;
		style = new CellStyle2(workbook);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Sets xqs(true) and makes one gray apce call on atda with order 7, then a Solid ValueKind2
	/// with an olive apcb colour.
	/// </summary>
	static internal CellStyle2 CreateGrayFlaggedAccent(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 7;
		style = new CellStyle2(workbook);
		style.apdg().xqs(true);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 128, 128).ToArgb(), 0.0);

		style.apce(ValueKind2.Solid);

		// FromArgb(128, 128, 0) packs to 0xFF808000.
		style.apcb(Color.FromArgb(128, 128, 0));
		return style;
	}
	/// <summary>
	/// Passes olive to apdg().xqp and the darker 0xFF333300 to apcb, after xqs(true) and a Solid
	/// ValueKind2.
	/// </summary>
	static internal CellStyle2 CreateOliveAccent(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);

		style.apdg().xqp(Color.FromArgb(128, 128, 0));

		style.apce(ValueKind2.Solid);

		style.apcb(Color.FromArgb(51, 51, 0));

		return style;
	}
	/// <summary>
	/// Matches CreateTwoLabelsYZ except that it uses order 11 instead of 9.
	/// </summary>
	static internal CellStyle2 CreateTwoLabelsYZBlack(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 11;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Makes one black apce call on atcy with order 2.
	/// </summary>
	static internal CellStyle2 CreateLabelY2(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 2;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	static internal CellStyle2 CreateLabelZ(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);

		// Passes the literal 17 directly rather than through an order local.
		style.apce(RightColumn, RecordTableEnumerator.b("", 17), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Calls apdg().xqs(true) like the flag-setting variants, then sets Solid with olive through
	/// apcb. Unlike CreateOliveAccent, it makes no xqp call.
	/// </summary>
	static internal CellStyle2 CreateOliveAccentUnflagged(Workbook2 workbook)
	{
		CellStyle2 style = new CellStyle2(workbook);
		style.apdg().xqs(true);

		style.apce(ValueKind2.Solid);

		style.apcb(Color.FromArgb(128, 128, 0));
		return style;
	}
	/// <summary>
	/// Makes no apdg() call, and its configuration matches CreateFourLabelsBlack except for order 3
	/// instead of 9.
	/// </summary>
	static internal CellStyle2 CreateFourLabelsFlagged(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 3;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Makes one black apce call on atda with order 4.
	/// </summary>
	static internal CellStyle2 CreateLabelA(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 4;
		style = new CellStyle2(workbook);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Targets atcy and RightColumn with order 18 in maroon.
	/// </summary>
	static internal CellStyle2 CreateMaroonTwoLabels(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 18;
		style = new CellStyle2(workbook);

		// FromArgb(128, 0, 0).ToArgb() gives 0xFF800000, which is -8388608.
		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);

		style.apce(RightColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Sets xqs(true), then makes maroon apce calls on atda and LeftColumn with order 9.
	/// </summary>
	static internal CellStyle2 CreateMaroonFlaggedTwoLabels(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 9;
		style = new CellStyle2(workbook);

		style.apdg().xqs(true);

		style.apce(atda, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);

		style.apce(LeftColumn, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		return style;
	}
	static internal CellStyle2 CreateMaroonSingleLabel(Workbook2 workbook)
	{
		CellStyle2 style;
		int order;
		style = new CellStyle2(workbook);
		// The order local is assigned after construction. This has no effect on the result,
		// because only the following b call reads it.
		order = 5;

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		return style;
	}
	/// <summary>
	/// Matches CreateMaroonSingleLabel except for a black colour and order 12.
	/// </summary>
	static internal CellStyle2 CreateBlackSingleLabelY(Workbook2 workbook)
	{
		CellStyle2 style;
		int order = 12;
		style = new CellStyle2(workbook);

		style.apce(atcy, RecordTableEnumerator.b("", order), BorderLineStyle.Medium, Color.Black.ToArgb(), 0.0);
		return style;
	}
}
