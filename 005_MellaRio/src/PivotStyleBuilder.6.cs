internal partial class PivotStyleBuilder
{
	// Methods
	internal static PivotTableStyle BuildPivotStyleLight17(Workbook3 workbook)
	{
		// Builds a new PivotTableStyle named "PivotStyleLight17" for the given workbook. It
		// creates eleven CellFormat5 objects against that workbook, configures each with a fixed
		// series of calls, and keeps each one in its own array slot. It then attaches every slot
		// to the style under its own ColorIndex key. Nothing is cached, so each call returns a new
		// style with new formats.
		CellFormat5 element = null;
		// The array length must equal the highest slot used plus one: eleven here, indexes 0
		// through 10. Each slot is filled exactly once before the registration block reads it, so
		// no null reaches method_9.
		CellFormat5[] list = new CellFormat5[11];

		// Slots 0 and 1 receive the same four calls but are separate instances. Editing the
		// arguments for one slot does not change the other, so both must be edited together if
		// they are to stay alike.
		element = new CellFormat5(workbook);
		list[0] = element;
		element.method_11(MenuCommand.Code1);
		// In this method, every integer argument in the third position that is not 0 or 1 is 5.
		// Light18, Light19, Light20 and Light21 repeat this body with 6, 7, 8 and 9 in those
		// positions; apart from the style name, nothing else differs.
		element.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
		// Every method_114 and method_115 call in these builders passes ThicknessLevel.Code4, and
		// every method_114 call passes the string "thin". Only the first argument, the integer and
		// the final double vary from call to call.
		element.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[1] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);

		// Slots 2 and 4 are configured the same way: a method_64().method_11(true) chain, then one
		// method_115 call with first argument 0, integer 1 and 0.0. Neither slot calls method_11
		// with MenuCommand.Code1.
		element = new CellFormat5(workbook);
		list[2] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[3] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 3 is slot 2's configuration plus one method_114 call, whose arguments match the
		// method_114 call in slots 0 and 1 (first argument 0, integer 5, the 0.3999… value).
		element.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[4] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[5] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 5 makes two method_114 calls that differ only in their first argument, 5 and then
		// 0. Both pass 0.0 as the final value, not the 0.3999… value used in slots 0, 1 and 3.
		element.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.0);

		// Slots 6, 7 and 8 pass the integer 0 with negative final values and never the 5. For that
		// reason they read the same in Light17 through Light21. Slots 6 and 8 match each other.
		element = new CellFormat5(workbook);
		list[6] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[7] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		// Slot 7 is slot 6 plus a pair of method_114 calls with first arguments 3 and 4, both with
		// integer 0 and the -0.2499… value.
		element.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		element.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[8] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		// Slot 9 runs slot 2's calls and then slot 0's calls on one instance, in that order,
		// except that its method_114 call uses first argument 5 instead of 0. It therefore makes
		// six calls, against three or four for the single-pattern slots.
		element = new CellFormat5(workbook);
		list[9] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
		element.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);

		// Slot 10 repeats slot 9 call for call except for the first argument of the final
		// method_114 call, 0 instead of 5. That makes it exactly slot 2's sequence followed by
		// slot 0's sequence.
		element = new CellFormat5(workbook);
		list[10] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);

		// The style is created only after all eleven formats exist. It takes workbook.method_168()
		// and a literal name, and that name is the only text that tells apart the styles built by
		// Light17 through Light21.
		var style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight17");
		// Formats are registered from slot 10 down to slot 0, each under its own ColorIndex value,
		// and every call passes 1 as the middle argument. The slot number alone decides which key
		// a format lands on, so adding or moving a slot means updating both the array length and
		// this pairing.
		style.method_9(ColorIndex.Option12, 1, list[10]);
		style.method_9(ColorIndex.Option10, 1, list[9]);
		style.method_9(ColorIndex.Option5, 1, list[8]);
		style.method_9(ColorIndex.Option2, 1, list[7]);
		style.method_9(ColorIndex.Option7, 1, list[6]);
		style.method_9(ColorIndex.Option8, 1, list[5]);
		style.method_9(ColorIndex.Option23, 1, list[4]);
		style.method_9(ColorIndex.Option6, 1, list[3]);
		style.method_9(ColorIndex.Option21, 1, list[2]);
		style.method_9(ColorIndex.Option16, 1, list[1]);
		// Slot 0 is registered last, under Option17. This method never uses Option29 or Option1:
		// Option29 appears in Light2, Light22 and Light23, and Option1 only in Light22 and
		// Light23.
		style.method_9(ColorIndex.Option17, 1, list[0]);
		return style;
	}

	internal static PivotTableStyle BuildPivotStyleLight18(Workbook3 workbook)
	{
		// Builds "PivotStyleLight18" with the same eleven-slot layout and ColorIndex pairing as
		// Light17. The varying integer is 6 instead of 5; for example, slot 0's method_115 call
		// here passes 6 where Light17 passes 5.
		CellFormat5 element = null;
		CellFormat5[] list = new CellFormat5[11];

		element = new CellFormat5(workbook);
		list[0] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[1] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[2] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[3] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[4] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[5] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// As in Light17, slot 5 pairs two method_114 calls with first arguments 5 and 0 and the
		// value 0.0. The only change is the integer 6.
		element.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.0);

		element = new CellFormat5(workbook);
		list[6] = element;
		element.method_11(MenuCommand.Code1);
		// Slots 6 through 8 match Light17 exactly, because they carry the integer 0 rather than
		// the one that varies.
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[7] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		element.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[8] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[9] = element;
		// Slot 9 again chains slot 2's calls with slot 0's calls, ending in a method_114 call with
		// first argument 5. Slot 10 ends with first argument 0 instead.
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
		element.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[10] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);

		// Only the literal name and the varying integer set this style apart from Light17. The
		// registration block below is the same, slot for slot.
		var style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight18");
		style.method_9(ColorIndex.Option12, 1, list[10]);
		style.method_9(ColorIndex.Option10, 1, list[9]);
		style.method_9(ColorIndex.Option5, 1, list[8]);
		style.method_9(ColorIndex.Option2, 1, list[7]);
		style.method_9(ColorIndex.Option7, 1, list[6]);
		style.method_9(ColorIndex.Option8, 1, list[5]);
		style.method_9(ColorIndex.Option23, 1, list[4]);
		style.method_9(ColorIndex.Option6, 1, list[3]);
		style.method_9(ColorIndex.Option21, 1, list[2]);
		style.method_9(ColorIndex.Option16, 1, list[1]);
		style.method_9(ColorIndex.Option17, 1, list[0]);
		return style;
	}

	internal static PivotTableStyle BuildPivotStyleLight19(Workbook3 workbook)
	{
		// Builds "PivotStyleLight19" with Light17's structure and the integer 7 in every varying
		// position. The call order, slot contents and ColorIndex pairing are unchanged.
		CellFormat5 element = null;
		CellFormat5[] list = new CellFormat5[11];

		element = new CellFormat5(workbook);
		list[0] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[1] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[2] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[3] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[4] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[5] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 5 keeps the 5-then-0 pair of method_114 calls with the final value 0.0, now with
		// integer 7.
		element.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.0);

		element = new CellFormat5(workbook);
		list[6] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[7] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		element.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[8] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[9] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		// Slot 9 ends with a method_114 call whose first argument is 5. Slot 10 below is identical
		// except that its last call uses 0.
		element.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[10] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);

		// The formats are registered under the same eleven ColorIndex keys as Light17, from
		// Option12 for slot 10 down to Option17 for slot 0.
		var style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight19");
		style.method_9(ColorIndex.Option12, 1, list[10]);
		style.method_9(ColorIndex.Option10, 1, list[9]);
		style.method_9(ColorIndex.Option5, 1, list[8]);
		style.method_9(ColorIndex.Option2, 1, list[7]);
		style.method_9(ColorIndex.Option7, 1, list[6]);
		style.method_9(ColorIndex.Option8, 1, list[5]);
		style.method_9(ColorIndex.Option23, 1, list[4]);
		style.method_9(ColorIndex.Option6, 1, list[3]);
		style.method_9(ColorIndex.Option21, 1, list[2]);
		style.method_9(ColorIndex.Option16, 1, list[1]);
		style.method_9(ColorIndex.Option17, 1, list[0]);
		return style;
	}

	internal static PivotTableStyle BuildPivotStyleLight2(Workbook3 workbook)
	{
		// Builds "PivotStyleLight2", which also has eleven slots but configures them differently
		// from Light17. Most calls pass the integer 4, and the registration set swaps Option7 for
		// Option29.
		CellFormat5 element = null;
		CellFormat5[] list = new CellFormat5[11];

		element = new CellFormat5(workbook);
		list[0] = element;
		// Slots 0 and 1 make only the pair of method_114 calls (first arguments 5 and 0, integer
		// 4, 0.0), with no method_11 or method_115 call. In Light17, by contrast, these slots
		// begin with method_11(MenuCommand.Code1).
		element.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);

		element = new CellFormat5(workbook);
		list[1] = element;
		element.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);

		element = new CellFormat5(workbook);
		list[2] = element;
		// Slots 2 and 4 each make a single method_115 call with first argument 0 and integer 4,
		// and skip the method_64 chain. Slots 3 and 5 instead carry that chain plus method_115
		// with integer 1.
		element.method_115(0, ThicknessLevel.Code4, 4, 0.0);

		element = new CellFormat5(workbook);
		list[3] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[4] = element;
		element.method_115(0, ThicknessLevel.Code4, 4, 0.0);

		element = new CellFormat5(workbook);
		list[5] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		// Slot 6 carries the most calls in this method: method_11, two method_115 calls, and then
		// six method_114 calls with first arguments 3, 4, 5, 0, 8 and 7. All of these pass integer
		// 4 and the 0.5999… value.
		element = new CellFormat5(workbook);
		list[6] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		element.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		element.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		element.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		element.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		element.method_114(8, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		element.method_114(7, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);

		// Slot 7 keeps slot 6's first three calls but only two of its method_114 calls, those with
		// first arguments 5 and 0.
		element = new CellFormat5(workbook);
		list[7] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		element.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		element.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);

		// Slot 8 combines three patterns. It has the method_64 chain with integer 1, then
		// method_11 and two method_115 calls with integer 0 and 0.0, then the same 5-and-0
		// method_114 pair used in slots 0 and 1.
		element = new CellFormat5(workbook);
		list[8] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, 0.0);
		element.method_115(2, ThicknessLevel.Code4, 0, 0.0);
		element.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);

		// Slot 9 is slot 3's configuration plus the 5-and-0 method_114 pair with integer 4 and
		// 0.0.
		element = new CellFormat5(workbook);
		list[9] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);

		// Slot 10 calls method_115 with integer 1 but without the method_64 chain that other
		// integer-1 slots use. Its single method_114 call has first argument 7 and takes the
		// 0.7999… value that slots 6 and 7 pass to method_115.
		element = new CellFormat5(workbook);
		list[10] = element;
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_114(7, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);

		var style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight2");
		// This block registers eleven keys. Option29 takes slot 10 and Option12 takes slot 9, so
		// each Light17 key from Option12 down to Option5 moves one slot lower than in Light17, and
		// Option7 is not registered.
		style.method_9(ColorIndex.Option29, 1, list[10]);
		style.method_9(ColorIndex.Option12, 1, list[9]);
		style.method_9(ColorIndex.Option10, 1, list[8]);
		style.method_9(ColorIndex.Option5, 1, list[7]);
		style.method_9(ColorIndex.Option2, 1, list[6]);
		style.method_9(ColorIndex.Option8, 1, list[5]);
		style.method_9(ColorIndex.Option23, 1, list[4]);
		style.method_9(ColorIndex.Option6, 1, list[3]);
		style.method_9(ColorIndex.Option21, 1, list[2]);
		style.method_9(ColorIndex.Option16, 1, list[1]);
		style.method_9(ColorIndex.Option17, 1, list[0]);
		return style;
	}

	internal static PivotTableStyle BuildPivotStyleLight20(Workbook3 workbook)
	{
		// Builds "PivotStyleLight20", again Light17's structure, with 8 as the varying integer in
		// slots 0 to 5, 9 and 10.
		CellFormat5 element = null;
		CellFormat5[] list = new CellFormat5[11];

		element = new CellFormat5(workbook);
		list[0] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[1] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[2] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[3] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 3 is slot 2's configuration plus one method_114 call with first argument 0, integer
		// 8 and the 0.3999… value.
		element.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[4] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[5] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 5's method_114 pair passes 0.0, not 0.3999…, which is how it differs from slot 3's
		// single call.
		element.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.0);

		element = new CellFormat5(workbook);
		list[6] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[7] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		element.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[8] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[9] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
		// Slot 9 ends with first argument 5, and slot 10 below ends with 0. Otherwise the two
		// slots are configured identically.
		element.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[10] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);

		// Apart from the name and the integer 8, this style is built exactly as Light17 through
		// Light19 are.
		var style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight20");
		style.method_9(ColorIndex.Option12, 1, list[10]);
		style.method_9(ColorIndex.Option10, 1, list[9]);
		style.method_9(ColorIndex.Option5, 1, list[8]);
		style.method_9(ColorIndex.Option2, 1, list[7]);
		style.method_9(ColorIndex.Option7, 1, list[6]);
		style.method_9(ColorIndex.Option8, 1, list[5]);
		style.method_9(ColorIndex.Option23, 1, list[4]);
		style.method_9(ColorIndex.Option6, 1, list[3]);
		style.method_9(ColorIndex.Option21, 1, list[2]);
		style.method_9(ColorIndex.Option16, 1, list[1]);
		style.method_9(ColorIndex.Option17, 1, list[0]);
		return style;
	}

	internal static PivotTableStyle BuildPivotStyleLight21(Workbook3 workbook)
	{
		// Builds "PivotStyleLight21", the last of the Light17-shaped builders, with 9 as the
		// varying integer.
		CellFormat5 element = null;
		CellFormat5[] list = new CellFormat5[11];

		element = new CellFormat5(workbook);
		list[0] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[1] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[2] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[3] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[4] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[5] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 5 keeps the 5-and-0 method_114 pair with the value 0.0, now passing integer 9.
		element.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.0);

		element = new CellFormat5(workbook);
		list[6] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[7] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		element.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[8] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[9] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		// Slot 9's final method_114 call uses first argument 5; slot 10 repeats everything but
		// uses 0.
		element.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);

		element = new CellFormat5(workbook);
		list[10] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		element.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);

		// The registration pairing from Option12 down to Option17 is unchanged from Light17.
		var style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight21");
		style.method_9(ColorIndex.Option12, 1, list[10]);
		style.method_9(ColorIndex.Option10, 1, list[9]);
		style.method_9(ColorIndex.Option5, 1, list[8]);
		style.method_9(ColorIndex.Option2, 1, list[7]);
		style.method_9(ColorIndex.Option7, 1, list[6]);
		style.method_9(ColorIndex.Option8, 1, list[5]);
		style.method_9(ColorIndex.Option23, 1, list[4]);
		style.method_9(ColorIndex.Option6, 1, list[3]);
		style.method_9(ColorIndex.Option21, 1, list[2]);
		style.method_9(ColorIndex.Option16, 1, list[1]);
		style.method_9(ColorIndex.Option17, 1, list[0]);
		return style;
	}

	internal static PivotTableStyle BuildPivotStyleLight22(Workbook3 workbook)
	{
		// Builds "PivotStyleLight22" from ten formats instead of eleven. It registers them under a
		// different key set that includes Option1 and Option29 but not Option6, Option21 or
		// Option17.
		CellFormat5 element = null;
		// The length is 10, so the highest valid slot here is 9. A new slot needs a larger array
		// and a matching registration line.
		CellFormat5[] list = new CellFormat5[10];

		// Slots 0, 1, 2 and 6 are configured identically: the method_64 chain, then method_115
		// with first argument 0, integer 1 and 0.0.
		element = new CellFormat5(workbook);
		list[0] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[1] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[2] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[3] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 3 adds a pair of method_114 calls with first arguments 3 and 4, integer 0 and the
		// -0.3499… value. No other slot in these builders uses that value.
		element.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		element.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);

		element = new CellFormat5(workbook);
		list[4] = element;
		// Slot 4 matches Light17's slot 6: method_11 with MenuCommand.Code1 and two method_115
		// calls with integer 0 and -0.1499….
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);

		element = new CellFormat5(workbook);
		list[5] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		element.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		// Slot 5 is slot 4 plus the 5-and-0 method_114 pair, passing integer 1 and the 0.4999…
		// value.
		element.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		element.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);

		element = new CellFormat5(workbook);
		list[6] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);

		element = new CellFormat5(workbook);
		list[7] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slots 7 and 8 split slot 5's method_114 pair between them. Slot 7 makes only the call
		// with first argument 5, and slot 8 only the call with first argument 0.
		element.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);

		element = new CellFormat5(workbook);
		list[8] = element;
		element.method_64().method_11(true);
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);

		element = new CellFormat5(workbook);
		list[9] = element;
		// Slot 9 skips the method_64 chain. It makes five method_114 calls with first arguments 3,
		// 4, 5, 0 and 8; unlike Light2's slot 6, it has no call with first argument 7.
		element.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		element.method_114(3, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		element.method_114(4, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		element.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		element.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		element.method_114(8, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);

		var style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight22");
		// Ten keys are registered, from Option29 for slot 9 down to Option16 for slot 0. Option1
		// takes slot 6.
		style.method_9(ColorIndex.Option29, 1, list[9]);
		style.method_9(ColorIndex.Option12, 1, list[8]);
		style.method_9(ColorIndex.Option10, 1, list[7]);
		style.method_9(ColorIndex.Option1, 1, list[6]);
		style.method_9(ColorIndex.Option5, 1, list[5]);
		style.method_9(ColorIndex.Option2, 1, list[4]);
		style.method_9(ColorIndex.Option7, 1, list[3]);
		style.method_9(ColorIndex.Option8, 1, list[2]);
		style.method_9(ColorIndex.Option23, 1, list[1]);
		style.method_9(ColorIndex.Option16, 1, list[0]);
		return style;
	}

	internal static PivotTableStyle BuildPivotStyleLight23(Workbook3 workbook)
	{
		// Builds "PivotStyleLight23" with Light22's ten slots and its exact ColorIndex pairing.
		// Most slots carry integer 4, and no slot uses the method_64 chain.
		CellFormat5 element = null;
		CellFormat5[] list = new CellFormat5[10];

		element = new CellFormat5(workbook);
		list[0] = element;
		// Slots 0 to 3 and slot 6 are configured identically, each with a single method_115 call
		// passing first argument 0, integer 4 and -0.2499….
		element.method_115(0, ThicknessLevel.Code4, 4, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[1] = element;
		element.method_115(0, ThicknessLevel.Code4, 4, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[2] = element;
		element.method_115(0, ThicknessLevel.Code4, 4, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[3] = element;
		element.method_115(0, ThicknessLevel.Code4, 4, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[4] = element;
		// Slots 4 and 5 are the only slots in this method that call method_11. Slot 5 adds the
		// same 5-and-0 method_114 pair, with integer 1 and 0.4999…, that Light22's slot 5 uses.
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);

		element = new CellFormat5(workbook);
		list[5] = element;
		element.method_11(MenuCommand.Code1);
		element.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		element.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		element.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		element.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);

		element = new CellFormat5(workbook);
		list[6] = element;
		element.method_115(0, ThicknessLevel.Code4, 4, -0.249977111117893);

		element = new CellFormat5(workbook);
		list[7] = element;
		element.method_115(0, ThicknessLevel.Code4, 4, -0.249977111117893);
		// Slot 7 adds one method_114 call with first argument 5, and slot 8 one with first
		// argument 0. Both use integer 4 and 0.0, mirroring how Light22 splits this pair.
		element.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);

		element = new CellFormat5(workbook);
		list[8] = element;
		element.method_115(0, ThicknessLevel.Code4, 4, -0.249977111117893);
		element.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);

		element = new CellFormat5(workbook);
		list[9] = element;
		// Slot 9 uses the same five first arguments as Light22's slot 9 (3, 4, 5, 0 and 8), but
		// with integer 4 and 0.0 instead of integer 1 and 0.4999….
		element.method_115(0, ThicknessLevel.Code4, 4, -0.249977111117893);
		element.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.0);
		element.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.0);
		element.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		element.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);
		element.method_114(8, "thin", ThicknessLevel.Code4, 4, 0.0);

		// The registration lines match Light22 key for key and slot for slot, so the two methods
		// differ only in the style name and the slot configurations above.
		var style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight23");
		style.method_9(ColorIndex.Option29, 1, list[9]);
		style.method_9(ColorIndex.Option12, 1, list[8]);
		style.method_9(ColorIndex.Option10, 1, list[7]);
		style.method_9(ColorIndex.Option1, 1, list[6]);
		style.method_9(ColorIndex.Option5, 1, list[5]);
		style.method_9(ColorIndex.Option2, 1, list[4]);
		style.method_9(ColorIndex.Option7, 1, list[3]);
		style.method_9(ColorIndex.Option8, 1, list[2]);
		style.method_9(ColorIndex.Option23, 1, list[1]);
		style.method_9(ColorIndex.Option16, 1, list[0]);
		return style;
	}
}
