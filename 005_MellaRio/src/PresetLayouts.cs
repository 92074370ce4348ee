/*
 * Builds three preset PivotTableStyle objects from one pattern. Seven CellStyle5 objects are
 * created against the given context and configured through apbj and apcl().xpx(true). A
 * PivotTableStyle is then made from context.tfa() and a RecordTableEnumerator.b result, and akij
 * attaches each style to one CellIndex element with 1 as its middle argument. The builders differ
 * only in theme numbers and the second argument to b; each call creates fresh styles and keeps
 * nothing in static fields.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class PresetLayouts
{
	/// <summary>
	/// Uses theme numbers 4 and 5. Styles are stored in creation order and attached in reverse at
	/// the end, so slot 0 goes to FirstColumn and slot 6 to WholeTable. Reordering the creation
	/// blocks changes which element gets which style.
	/// </summary>
	internal static PivotTableStyle BuildLayoutOne(SheetContext3 context)
	{
		CellStyle5 style = null;
		// Exactly seven slots for seven creations; an eighth index++ store would throw
		// IndexOutOfRangeException.
		CellStyle5[] styles = new CellStyle5[7];
		int index = 0;
		style = new CellStyle5(context);
		// Post-increment stores the first style in slot 0 and leaves index at 1.
		styles[(index++)] = style;
		style.apbj(BorderStyle2.Thin);
		// Slots 0 and 1 get identical settings: a thin border plus apbj calls with 1 and 2, theme
		// 4 and the same fraction.
		style.apbj(1, AttributeId.Theme, 4, 0.5999938962981048);
		style.apbj(2, AttributeId.Theme, 4, 0.5999938962981048);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 4, 0.5999938962981048);
		style.apbj(2, AttributeId.Theme, 4, 0.5999938962981048);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		// Slots 2, 3 and 4 all start with apcl().xpx(true) and apbj(0, Theme, 1, 0.0).
		style.apcl().xpx(true);
		style.apbj(0, AttributeId.Theme, 1, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apcl().xpx(true);
		style.apbj(0, AttributeId.Theme, 1, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apcl().xpx(true);
		style.apbj(0, AttributeId.Theme, 1, 0.0);
		// Only slot 4 gets this extra call with 5. It passes the same RecordTableEnumerator.b
		// result that is later given to the PivotTableStyle constructor.
		style.apbj(5, RecordTableEnumerator.b("", 16), AttributeId.Theme, 1, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		// Slot 5 is the only style that uses theme 5, for both apbj calls 1 and 2, after apbj(0,
		// Theme, 0, 0.0).
		style.apbj(0, AttributeId.Theme, 0, 0.0);
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 5, 0.0);
		style.apbj(2, AttributeId.Theme, 5, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(BorderStyle2.Thin);
		// Slot 6 repeats slot 0's pattern with a different fraction, and it becomes the WholeTable
		// style.
		style.apbj(1, AttributeId.Theme, 4, 0.7999816888943144);
		style.apbj(2, AttributeId.Theme, 4, 0.7999816888943144);
		PivotTableStyle result = new PivotTableStyle(context.tfa(), RecordTableEnumerator.b("", 16));
		result.akij(CellIndex.WholeTable, 1, styles[6]);
		result.akij(CellIndex.FirstHeaderCell, 1, styles[5]);
		result.akij(CellIndex.LastHeaderCell, 1, styles[4]);
		result.akij(CellIndex.SecondColumnStripe, 1, styles[3]);
		result.akij(CellIndex.FirstColumnStripe, 1, styles[2]);
		result.akij(CellIndex.FirstRowStripe, 1, styles[1]);
		result.akij(CellIndex.FirstColumn, 1, styles[0]);
		return result;
	}

	/// <summary>
	/// Same structure as BuildLayoutOne, with theme 6 where that builder uses 4 and theme 7 where
	/// it uses 5. The fractions, b arguments and slot-to-element mapping are identical.
	/// </summary>
	internal static PivotTableStyle BuildLayoutTwo(SheetContext3 context)
	{
		CellStyle5 style = null;
		CellStyle5[] styles = new CellStyle5[7];
		int index = 0;
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 6, 0.5999938962981048);
		style.apbj(2, AttributeId.Theme, 6, 0.5999938962981048);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 6, 0.5999938962981048);
		style.apbj(2, AttributeId.Theme, 6, 0.5999938962981048);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apcl().xpx(true);
		style.apbj(0, AttributeId.Theme, 1, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apcl().xpx(true);
		style.apbj(0, AttributeId.Theme, 1, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apcl().xpx(true);
		style.apbj(0, AttributeId.Theme, 1, 0.0);
		style.apbj(5, RecordTableEnumerator.b("", 16), AttributeId.Theme, 1, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(0, AttributeId.Theme, 0, 0.0);
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 7, 0.0);
		style.apbj(2, AttributeId.Theme, 7, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 6, 0.7999816888943144);
		style.apbj(2, AttributeId.Theme, 6, 0.7999816888943144);
		PivotTableStyle result = new PivotTableStyle(context.tfa(), RecordTableEnumerator.b("", 16));
		result.akij(CellIndex.WholeTable, 1, styles[6]);
		result.akij(CellIndex.FirstHeaderCell, 1, styles[5]);
		result.akij(CellIndex.LastHeaderCell, 1, styles[4]);
		result.akij(CellIndex.SecondColumnStripe, 1, styles[3]);
		result.akij(CellIndex.FirstColumnStripe, 1, styles[2]);
		result.akij(CellIndex.FirstRowStripe, 1, styles[1]);
		result.akij(CellIndex.FirstColumn, 1, styles[0]);
		return result;
	}

	/// <summary>
	/// Same structure again, with theme 8 in place of 4 and theme 9 in place of 5. It also passes 6
	/// instead of 16 as the second argument to both RecordTableEnumerator.b calls, in slot 4 and
	/// for the PivotTableStyle.
	/// </summary>
	internal static PivotTableStyle BuildLayoutThree(SheetContext3 context)
	{
		CellStyle5 style = null;
		CellStyle5[] styles = new CellStyle5[7];
		int index = 0;
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 8, 0.5999938962981048);
		style.apbj(2, AttributeId.Theme, 8, 0.5999938962981048);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 8, 0.5999938962981048);
		style.apbj(2, AttributeId.Theme, 8, 0.5999938962981048);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apcl().xpx(true);
		style.apbj(0, AttributeId.Theme, 1, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apcl().xpx(true);
		style.apbj(0, AttributeId.Theme, 1, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apcl().xpx(true);
		style.apbj(0, AttributeId.Theme, 1, 0.0);
		style.apbj(5, RecordTableEnumerator.b("", 6), AttributeId.Theme, 1, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(0, AttributeId.Theme, 0, 0.0);
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 9, 0.0);
		style.apbj(2, AttributeId.Theme, 9, 0.0);
		style = new CellStyle5(context);
		styles[(index++)] = style;
		style.apbj(BorderStyle2.Thin);
		style.apbj(1, AttributeId.Theme, 8, 0.7999816888943144);
		style.apbj(2, AttributeId.Theme, 8, 0.7999816888943144);
		PivotTableStyle result = new PivotTableStyle(context.tfa(), RecordTableEnumerator.b("", 6));
		result.akij(CellIndex.WholeTable, 1, styles[6]);
		result.akij(CellIndex.FirstHeaderCell, 1, styles[5]);
		result.akij(CellIndex.LastHeaderCell, 1, styles[4]);
		result.akij(CellIndex.SecondColumnStripe, 1, styles[3]);
		result.akij(CellIndex.FirstColumnStripe, 1, styles[2]);
		result.akij(CellIndex.FirstRowStripe, 1, styles[1]);
		result.akij(CellIndex.FirstColumn, 1, styles[0]);
		return result;
	}
}
