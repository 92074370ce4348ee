/// <summary>
/// Builds named PivotTableStyle objects, one static method per style name, with no fields and no
/// state shared between calls. Every method follows the same path: it allocates an array of seven
/// or nine new CellFormat5 objects bound to the given workbook and configures each slot through
/// method_11, method_64, method_115 and method_114 calls on a single reused local. It then creates
/// the style from workbook.method_168() and a fixed name string, and attaches every slot under a
/// ColorIndex option with method_9 before returning it. The methods differ only in argument values
/// and in which calls each slot receives, so each one is best read against its neighbours.
/// </summary>
internal class TableStyleBuilder
{
	/// <summary>
	/// Sets up the seven-slot layout that Light2 to Light7 repeat with other arguments. Here the
	/// third argument is 0 in the slot 0 and 1 method_115 calls and 1 in every later method_115 and
	/// method_114 call. Only the slot 0 and 1 calls get a nonzero fourth argument, and it is
	/// negative. Each call returns a new style built from new formats, so two calls give two
	/// independent objects.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight1(Workbook3 workbook)
	{
		// One local is reused for every slot. Each new CellFormat5 replaces the reference, so the
		// calls that follow it reach only the format just stored in the array. Moving a call above
		// a constructor line moves it into the previous slot.
		CellFormat5 borderFormat = null;
		// The length 7 must cover the highest index used below. The seven method_9 calls read
		// array[0] through array[6], so a shorter array would throw IndexOutOfRangeException when
		// the last slots are stored.
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		// Slots 0 and 1 get identical settings. method_11 with MenuCommand.Code1 comes before two
		// method_115 calls whose first argument is 1 and 2, and those two calls share the same
		// third and fourth values.
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		// Slots 2 to 5 each start with method_64().method_11(true) and then a method_115 call
		// whose first argument is 0. Slot 6 repeats that method_115 call but skips the method_64
		// step.
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 4 adds a "thin" method_114 call with first argument 5. Slot 5 uses first argument 0
		// instead, and slot 6 carries both calls. The third argument, 1, matches the one in the
		// method_115 call above.
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		// Slot 6 is the only slot here without the method_64().method_11(true) step. It still
		// receives the same method_115 first-argument-0 call as slots 2 to 5.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
		// The style is created only after all seven formats are configured. Its name string is
		// fixed for each method, and its first argument comes from the same workbook that each
		// CellFormat5 was built with.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight1");
		// Slots are attached from the highest index down: Option29 takes slot 6, Option12 slot 5,
		// Option28 slot 4, Option1 slot 3, Option13 slot 2, Option5 slot 1 and Option2 slot 0.
		// Every call passes 1 as the middle argument. Keep each option paired with its slot when
		// editing.
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Has the same shape as Light1, with a different third argument. Every method_115 and
	/// method_114 call passes 4 here, where Light1 passes 0 or 1. Light2 to Light7 differ from one
	/// another only in this value, which runs 4, 5, 6, 7, 8 and 9 in that order.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight2(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass a positive fourth argument here, where Light1 passed a negative one.
		// The two calls with first argument 1 and 2 must keep matching values, as in every builder
		// in this class.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slots 2 to 6 pass a negative fourth argument to the first-argument-0 method_115 call,
		// where Light1 passed 0.0. The same value is repeated in all five slots.
		borderFormat.method_115(0, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 4, -0.24997711111789299);
		// The method_114 calls keep 0.0 as the fourth argument even though the method_115 call
		// above them does not. Only the third argument follows the 4 used throughout this builder.
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		// Slot 6 again skips method_64 and combines the first-argument-5 and first-argument-0
		// "thin" calls from slots 4 and 5.
		borderFormat.method_115(0, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);
		// Construction and registration match Light1 line for line. Only the name string changes,
		// so a new style in this family needs just the third argument and the name altered.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight2");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Light2 except that the third argument of every method_115 and method_114
	/// call is 5 instead of 4. The array size, slot order, fourth-argument values and method_9
	/// pairing are all unchanged.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight3(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 5 with the same positive fourth argument used in Light2. Both calls
		// in each slot must stay in step.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slots 2 to 6 share this method_115 call, with third argument 5 and the same negative
		// fourth argument as Light2.
		borderFormat.method_115(0, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.0);
		// Only the name string separates this construction from the neighbouring builders. The
		// registration order, from slot 6 down to slot 0, is kept.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight3");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Light2 layout with 6 as the third argument everywhere. Apart from that value and
	/// the name string, every line matches Light2 and Light3.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight4(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// The slot 0 and 1 calls use 6 with the positive fourth argument shared by this family.
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// This first-argument-0 call, with third argument 6 and the negative fourth argument, is
		// repeated unchanged in slots 2 to 6.
		borderFormat.method_115(0, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight4");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Light2 layout with 7 as the third argument in all method_115 and method_114
	/// calls. Nothing else differs but the name string.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight5(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 are configured identically, with 7 and the family's positive fourth
		// argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slots 2 to 5 pair this call with method_64().method_11(true). Slot 6 uses the same call
		// without that step.
		borderFormat.method_115(0, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight5");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Light2 layout with 8 as the third argument. Array size, slot contents and
	/// registration order are otherwise unchanged.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight6(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// The first-argument-1 and first-argument-2 calls pass 8 with the same positive fourth
		// argument used across Light2 to Light7.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// 8 also appears in every first-argument-0 method_115 call and in the "thin" method_114
		// calls below it.
		borderFormat.method_115(0, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight6");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is the last of the Light2 to Light7 group and uses 9 as the third argument throughout. Every
	/// other value matches the earlier members of the group.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight7(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 use 9 with the shared positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slots 2 to 6 use 9 with the shared negative fourth argument in their first-argument-0
		// method_115 call.
		borderFormat.method_115(0, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 9, -0.24997711111789299);
		// The "thin" calls keep 0.0 as the fourth argument and 9 as the third, matching Light2's
		// pattern with 4.
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight7");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Sets up a nine-slot layout that Light9 to Light14 repeat. Here the third argument is 1 in
	/// every method_114 call and in slot 7's first-argument-1 and first-argument-2 calls. Slot 7's
	/// first-argument-0 call passes 0, and every fourth argument is 0.0. The two extra slots go to
	/// ColorIndex options that the seven-slot builders do not use.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight8(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		// The length 9 matches the nine method_9 calls below, which read array[0] through
		// array[8]. Dropping a slot here without dropping its registration throws
		// IndexOutOfRangeException.
		CellFormat5[] array = new CellFormat5[9];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		// Slots 0 and 1 receive only a single "thin" method_114 call with first argument 3. They
		// get no method_115 or method_11 call at all, unlike slots 0 and 1 in the seven-slot
		// builders.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		// Slots 2 and 3 mirror slots 0 and 1 but pass 5 as the first argument of the "thin" call.
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		// Slots 4 and 5 use the method_64().method_11(true) step followed by a first-argument-0
		// method_115 call with third argument 1. Slot 6 repeats this step.
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6 is set apart from slots 4 and 5 only by this method_114 call, which uses the
		// string "double" and first argument 5.
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[7] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slot 7 combines both call patterns. After the method_64 step its first-argument-0 call
		// passes 0, not 1, and it then goes through the method_11 and first-argument-1/2 sequence.
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		// method_11 with MenuCommand.Code1 comes before the first-argument-1 and first-argument-2
		// calls. This is the same order used wherever those two calls appear in this class.
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[8] = borderFormat;
		// Slot 8 has no method_64 step. It gets a first-argument-0 method_115 call and four "thin"
		// method_114 calls with first arguments 3, 4, 5 and 0, each with third argument 1.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
		// The style is built only after all nine slots are filled, using the same workbook's
		// method_168 result and this method's name string.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight8");
		// Registration runs from slot 8 down to slot 0. The first five options pair with slots 8
		// to 4 exactly as the seven-slot builders pair them with slots 6 to 2.
		style.method_9(ColorIndex.Option29, 1, array[8]);
		style.method_9(ColorIndex.Option12, 1, array[7]);
		style.method_9(ColorIndex.Option28, 1, array[6]);
		style.method_9(ColorIndex.Option1, 1, array[5]);
		style.method_9(ColorIndex.Option13, 1, array[4]);
		style.method_9(ColorIndex.Option5, 1, array[3]);
		// Option20 takes slot 2 and Option18 takes slot 0; neither option appears in the
		// seven-slot builders. Option5 takes slot 3 and Option2 takes slot 1, so their slot
		// numbers here differ from those in the seven-slot builders.
		style.method_9(ColorIndex.Option20, 1, array[2]);
		style.method_9(ColorIndex.Option2, 1, array[1]);
		style.method_9(ColorIndex.Option18, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Light8 layout, but every method_114 call and slot 7's first-argument-1 and
	/// first-argument-2 calls pass 4 where Light8 passes 1. Light9 to Light14 use 4, 5, 6, 7, 8 and
	/// 9 in turn.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight9(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[9];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		// Slots 0 and 1 carry one "thin" call with first argument 3 and third argument 4. They
		// have no method_115 call, as in Light8.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		// The first-argument-0 method_115 calls in slots 4, 5, 6 and 8 keep third argument 1 here,
		// exactly as in Light8. Only the other calls take this builder's 4.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6's "double" call takes 4 as its third argument, while its method_115 call above
		// keeps 1.
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[7] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 7's first-argument-0 call still passes 0. Its first-argument-1 and first-argument-2
		// calls pass 4 with a 0.0 fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[8] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight9");
		// Registration is identical to Light8, including the extra Option20 and Option18 pairings
		// with slots 2 and 0.
		style.method_9(ColorIndex.Option29, 1, array[8]);
		style.method_9(ColorIndex.Option12, 1, array[7]);
		style.method_9(ColorIndex.Option28, 1, array[6]);
		style.method_9(ColorIndex.Option1, 1, array[5]);
		style.method_9(ColorIndex.Option13, 1, array[4]);
		style.method_9(ColorIndex.Option5, 1, array[3]);
		style.method_9(ColorIndex.Option20, 1, array[2]);
		style.method_9(ColorIndex.Option2, 1, array[1]);
		style.method_9(ColorIndex.Option18, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Light9 except that the varying third argument is 5. The first-argument-0
	/// method_115 calls stay at 1 in slots 4, 5, 6 and 8 and at 0 in slot 7.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight10(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[9];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		// The four single-call slots 0 to 3 each pass 5. Slots 0 and 1 use first argument 3, and
		// slots 2 and 3 use first argument 5.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[7] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 7's paired calls use 5. Keep the two calls equal, as the other builders do.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[8] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight10");
		style.method_9(ColorIndex.Option29, 1, array[8]);
		style.method_9(ColorIndex.Option12, 1, array[7]);
		style.method_9(ColorIndex.Option28, 1, array[6]);
		style.method_9(ColorIndex.Option1, 1, array[5]);
		style.method_9(ColorIndex.Option13, 1, array[4]);
		style.method_9(ColorIndex.Option5, 1, array[3]);
		style.method_9(ColorIndex.Option20, 1, array[2]);
		style.method_9(ColorIndex.Option2, 1, array[1]);
		style.method_9(ColorIndex.Option18, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Light9 except that the varying third argument is 6. The rest of the
	/// nine-slot layout and its method_9 pairing stay unchanged.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight11(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[9];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		// The "thin" calls in slots 0 to 3 and in slots 6 and 8 all pass 6 as their third
		// argument.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[7] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 7 passes 6 to both the first-argument-1 and first-argument-2 calls after
		// method_11(MenuCommand.Code1).
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[8] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight11");
		style.method_9(ColorIndex.Option29, 1, array[8]);
		style.method_9(ColorIndex.Option12, 1, array[7]);
		style.method_9(ColorIndex.Option28, 1, array[6]);
		style.method_9(ColorIndex.Option1, 1, array[5]);
		style.method_9(ColorIndex.Option13, 1, array[4]);
		style.method_9(ColorIndex.Option5, 1, array[3]);
		style.method_9(ColorIndex.Option20, 1, array[2]);
		style.method_9(ColorIndex.Option2, 1, array[1]);
		style.method_9(ColorIndex.Option18, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Light9 except that the varying third argument is 7. The method_115
	/// first-argument-0 calls keep their fixed values of 1 and 0.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight12(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[9];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		// Each single-call slot passes 7. Changing one without the others breaks the symmetry the
		// family keeps between slots 0 and 1, and between slots 2 and 3.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[7] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 7's first-argument-1 and first-argument-2 calls use 7 with a 0.0 fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[8] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight12");
		style.method_9(ColorIndex.Option29, 1, array[8]);
		style.method_9(ColorIndex.Option12, 1, array[7]);
		style.method_9(ColorIndex.Option28, 1, array[6]);
		style.method_9(ColorIndex.Option1, 1, array[5]);
		style.method_9(ColorIndex.Option13, 1, array[4]);
		style.method_9(ColorIndex.Option5, 1, array[3]);
		style.method_9(ColorIndex.Option20, 1, array[2]);
		style.method_9(ColorIndex.Option2, 1, array[1]);
		style.method_9(ColorIndex.Option18, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Light9 except that the varying third argument is 8. Everything else in the
	/// nine-slot layout is unchanged.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight13(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[9];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		// Slots 0 to 3 each get one "thin" method_114 call with third argument 8.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[7] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 7 passes 8 in its paired method_115 calls. Its first-argument-0 call above still
		// passes 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[8] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight13");
		style.method_9(ColorIndex.Option29, 1, array[8]);
		style.method_9(ColorIndex.Option12, 1, array[7]);
		style.method_9(ColorIndex.Option28, 1, array[6]);
		style.method_9(ColorIndex.Option1, 1, array[5]);
		style.method_9(ColorIndex.Option13, 1, array[4]);
		style.method_9(ColorIndex.Option5, 1, array[3]);
		style.method_9(ColorIndex.Option20, 1, array[2]);
		style.method_9(ColorIndex.Option2, 1, array[1]);
		style.method_9(ColorIndex.Option18, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is the last nine-slot builder and uses 9 as the varying third argument. Slot contents and
	/// registration otherwise match Light8 to Light13.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight14(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[9];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		// The single "thin" calls in slots 0 to 3 pass 9.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[7] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 7's paired method_115 calls pass 9 after the MenuCommand.Code1 step.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[8] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight14");
		style.method_9(ColorIndex.Option29, 1, array[8]);
		style.method_9(ColorIndex.Option12, 1, array[7]);
		style.method_9(ColorIndex.Option28, 1, array[6]);
		style.method_9(ColorIndex.Option1, 1, array[5]);
		style.method_9(ColorIndex.Option13, 1, array[4]);
		style.method_9(ColorIndex.Option5, 1, array[3]);
		style.method_9(ColorIndex.Option20, 1, array[2]);
		style.method_9(ColorIndex.Option2, 1, array[1]);
		style.method_9(ColorIndex.Option18, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Returns to seven slots, using a layout that Light16 to Light21 repeat. Slots 0 and 1 match
	/// Light1. Slots 4 and 5 use "double" and "medium" strings instead of "thin". Slot 6 gets six
	/// "thin" calls instead of two.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight15(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 use third argument 0 and the same negative fourth argument as Light1.
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 4 adds a "double" call with first argument 5, where Light1 used "thin" for the same
		// slot.
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 5 adds a "medium" call with first argument 0, where Light1 used "thin".
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		// Slot 6 has no method_64 step. It starts with a first-argument-0 call and then takes six
		// "thin" calls.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
		// The six "thin" calls use first arguments 3, 4, 5, 0, 8 and 7. The last two, 8 and 7, do
		// not appear in Light1 to Light14.
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight15");
		// Registration pairs options with slots exactly as Light1 does, so only the slot contents
		// differ between the two builders.
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Light15 layout with 4 as the varying third argument, which appears in slots 0
	/// and 1 and in every method_114 call. The first-argument-0 method_115 calls in slots 2 to 6
	/// keep 1. Light16 to Light21 use 4 through 9.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight16(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 4 with a positive fourth argument, the same value Light2 uses,
		// instead of Light15's negative one.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slots 2 to 6 keep third argument 1 and fourth argument 0.0 here. They do not follow the
		// varying value.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 5's "medium" call takes 4 as its third argument, and so does slot 4's "double"
		// call.
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6's six "thin" calls all pass 4 with a 0.0 fourth argument.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 4, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight16");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Light16 except that the varying third argument is 5. The first-argument-0
	/// method_115 calls still pass 1.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight17(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 5 with the family's positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// The six "thin" calls in slot 6 pass 5. Their first-argument order, 3, 4, 5, 0, 8, 7, is
		// kept.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 5, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight17");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Light16 except that the varying third argument is 6. Registration and array
	/// size are unchanged.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight18(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 6 to both paired method_115 calls.
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6's "thin" calls pass 6. The "double" and "medium" calls in slots 4 and 5 do the
		// same.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 6, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight18");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Light16 except that the varying third argument is 7. Only these values and
	/// the name string change.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight19(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 7 with the shared positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6's six "thin" calls pass 7.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 7, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight19");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Light16 except that the varying third argument is 8. The slot layout and
	/// method_9 pairing are unchanged.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight20(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 8 to their paired method_115 calls.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// The "thin" calls pass 8, and so do the "double" call in slot 4 and the "medium" call in
		// slot 5.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight20");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is the last of the Light16 to Light21 group and uses 9 as the varying third argument. Every
	/// other argument matches the earlier members of the group.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleLight21(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 9 with the shared positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6's six "thin" calls pass 9.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 9, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleLight21");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Sets up a seven-slot layout that Medium2 to Medium7 repeat. Slots 0 to 4 match Light15's.
	/// Slot 5 drops the "medium" call and instead takes the method_11 and first-argument-1/2
	/// sequence. Slot 6 takes five "thin" calls instead of six.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium1(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 match Light1 and Light15, with third argument 0 and a negative fourth
		// argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 4's "double" call with first argument 5 matches Light15's.
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slot 5's first-argument-0 call passes 0 where slots 2 to 4 pass 1. That is the same
		// change seen in Light8's slot 7.
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		// The MenuCommand.Code1 step comes before slot 5's first-argument-1 and first-argument-2
		// calls, which pass 1 with 0.0.
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6's "thin" calls use first arguments 3, 4, 5, 0 and 7. First argument 8 from
		// Light15 is left out.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
		// First argument 7 is the last "thin" call in slot 6.
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium1");
		// The slot-to-option pairing is the same as in every other seven-slot builder.
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Medium1 layout, with 4 as the varying third argument in slots 0 and 1, in slot
	/// 5's paired calls and in every method_114 call. Slot 6's "thin" calls also take a positive
	/// fourth argument. Medium2 to Medium7 use 4 through 9.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium2(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 4 with the same positive fourth argument used in Light2.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5's paired calls pass 4 with 0.0. The first-argument-0 call above them keeps 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6's "thin" calls pass a nonzero fourth argument that no earlier builder gives to
		// method_114. All five calls use the same value.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium2");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium2 except that the varying third argument is 5. The slot layout and
	/// registration stay the same.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium3(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 5 with the shared positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5's paired method_115 calls pass 5 with 0.0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// The five "thin" calls in slot 6 pass 5 and the shared nonzero fourth argument.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium3");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium2 except that the varying third argument is 6.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium4(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 6 to both paired calls.
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5's paired calls pass 6 after the MenuCommand.Code1 step.
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6's "thin" calls pass 6 with the same fourth argument as Medium2.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium4");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium2 except that the varying third argument is 7. No other values differ.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium5(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 7 with the shared positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5's paired calls pass 7, while its first-argument-0 call keeps 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium5");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium2 except that the varying third argument is 8.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium6(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 8 to their paired method_115 calls.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5 passes 8 to its paired calls. Slot 6's "thin" calls below also pass 8.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium6");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is the last of the Medium2 to Medium7 group and uses 9 as the varying third argument.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium7(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 9 with the shared positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5 passes 9 to its paired calls. The "double" call in slot 4 and the "thin" calls in
		// slot 6 use 9 as well.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium7");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Sets up a seven-slot layout that Medium9 to Medium14 repeat. Slots 2 to 5 each take the full
	/// sequence: method_64, a first-argument-0 call with 0, MenuCommand.Code1 and a
	/// first-argument-1/2 pair. Slots 4 and 5 add "thick" method_114 calls. Slot 6 has the pair
	/// plus two "thin" calls.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium8(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 0 with a negative fourth argument that is larger in size than the one
		// Medium1 uses.
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		// Slots 2 to 5 all begin with the same four-call sequence. Here the paired calls pass 1
		// with 0.0.
		borderFormat.method_64().method_11(true);
		// The first-argument-0 call in these slots passes 0, not 1 as in Light1's slots 2 to 5.
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		// Slot 4 adds a "thick" call with first argument 5. Its third argument is 0, not the 1
		// used by the method_115 pair above it.
		borderFormat.method_114(5, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		// Slot 5 adds a "thick" call with first argument 0 and third argument 0.
		borderFormat.method_114(0, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		// Slot 6 has no method_64 step. Its first-argument-0 call passes 1, and its paired calls
		// below use 0 with a negative fourth argument.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// These paired values match the slot 0 values of Light1.
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		// Slot 6 takes only two "thin" calls, with first arguments 8 and 7 and third argument 0.
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 0, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium8");
		// Registration matches the other seven-slot builders.
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Medium8 layout with 4 as the varying third argument in every method_115 pair.
	/// The "thick" and "thin" method_114 calls keep third argument 0. Medium9 to Medium14 use 4
	/// through 9.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium9(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 4 with a positive fourth argument that is smaller than the one Light2
		// uses.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 2 to 5 pass 4 with 0.0 in their paired calls. Their first-argument-0 call still
		// passes 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		// The "thick" calls in slots 4 and 5 keep third argument 0 here, as in Medium8.
		borderFormat.method_114(5, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_114(0, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 6's paired calls pass 4 with the same positive fourth argument that Light2 uses in
		// slots 0 and 1.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.79998168889431442);
		// Slot 6's two "thin" calls keep third argument 0 and first arguments 8 and 7.
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 0, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium9");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium9 except that the varying third argument is 5. The method_114 calls
	/// are unchanged.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium10(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 5 with the positive fourth argument shared by this group.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(5, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(0, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 6's paired calls pass 5 with the larger positive fourth argument used in Medium9's
		// slot 6.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 0, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium10");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium9 except that the varying third argument is 6. The "thick" and "thin"
	/// calls still pass 0.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium11(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1, slots 2 to 5 and slot 6 all pass 6 in their paired method_115 calls.
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(5, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(0, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 0, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium11");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium9 except that the varying third argument is 7.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium12(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Every method_115 pair in the seven slots passes 7, with fourth arguments matching
		// Medium9 slot for slot.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(5, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(0, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 0, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium12");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium9 except that the varying third argument is 8.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium13(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Every method_115 pair passes 8. The first-argument-0 calls keep 0 in slots 2 to 5 and 1
		// in slot 6.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(5, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(0, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 0, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium13");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is the last of the Medium9 to Medium14 group and uses 9 as the varying third argument.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium14(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 9 with the group's shared positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(5, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(0, "thick", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 6's paired calls pass 9. The "thin" calls below keep third argument 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 0, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium14");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Sets up a seven-slot layout that Medium16 to Medium21 vary. Slots 0 and 1 match Medium1.
	/// Slots 2, 3 and 5 take the full four-call sequence. Slot 4 holds only a "double" call. Slot 6
	/// mixes "thin" and "medium" method_114 calls.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium15(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slots 2, 3 and 5 pass 0 to the first-argument-0 call. Their paired calls below pass 1
		// with 0.0.
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		// Slot 4 receives nothing but this "double" call. It has no method_64 step and no
		// method_115 call, unlike slot 4 in Medium1.
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		// Slot 5 repeats the slot 2 and 3 sequence and adds a "medium" call with first argument 0.
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 1, 0.0);
		// In slot 6 the calls with first arguments 5 and 0 use "medium", while those with 3, 4, 8
		// and 7 use "thin".
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		// The calls with first arguments 8 and 7 close slot 6, as they do in Light15.
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium15");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Keeps Medium15's slots 0, 1, 4 and 5 but trims slot 6 to two "medium" calls. The paired
	/// calls in slots 2, 3 and 5 use 4. Medium16 to Medium20 use 4 through 8 for this value, and
	/// Medium21 uses 9.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium16(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 2, 3 and 5 pass 4 to their paired calls. Slots 0 and 1 keep third argument 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		// Slot 4 is again only a "double" call with third argument 1.
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		// Slot 5's "medium" call keeps third argument 1, independent of the varying value.
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 6 has a first-argument-0 call with 1 and two "medium" calls with first arguments 5
		// and 0. It has no "thin" calls.
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium16");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium16 except that slots 2, 3 and 5 pass 5 in their paired method_115
	/// calls.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium17(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Only this pair and the matching pairs in slots 3 and 5 take 5. Slots 0, 1, 4 and 6 are
		// unchanged from Medium16.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium17");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium16 except that slots 2, 3 and 5 pass 6 in their paired calls.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium18(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// The method_114 calls in slots 4 to 6 still pass 1 as their third argument, so only these
		// pairs change.
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium18");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium16 except that slots 2, 3 and 5 pass 7 in their paired calls.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium19(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 2, 3 and 5 share this pair with 7 and 0.0. Slots 0 and 1 keep their third argument
		// of 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium19");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium16 except that slots 2, 3 and 5 pass 8 in their paired calls.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium20(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// The 8 appears only in the three paired calls of slots 2, 3 and 5.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium20");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Sits between Medium20 and Medium21 but follows the layout of Medium23 to Medium28, with
	/// third argument 0 or 1 throughout. Slots 2 to 5 use the method_64 step with a
	/// first-argument-0 call. Slot 4 adds a "medium" line, and slot 6 combines a method_115 pair
	/// with six "thin" calls.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium22(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 0 with the same negative fourth argument as Medium8.
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slots 2 to 5 take only the method_64 step and a first-argument-0 call with 1, as in
		// Light1. There is no method_115 pair.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 4's extra call uses "medium" with first argument 5 and third argument 1.
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slot 5 gets nothing beyond the step shared with slots 2 to 4. It has no method_114 call.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		// Slot 6's first-argument-0 call passes 1. The MenuCommand.Code1 step and a method_115
		// pair follow it.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 6's pair passes 0 with the negative value Light1 uses in slots 0 and 1.
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		// Six "thin" calls follow, with first arguments 3, 4, 5, 0, 8 and 7 and third argument 1.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium22");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium16 except that slots 2, 3 and 5 pass 9 in their paired calls. It
	/// follows Medium22 in this file.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium21(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// The 9 appears only in this pair and the matching pairs in slots 3 and 5.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		// Slot 6 keeps Medium16's form: a first-argument-0 call with 1 and two "medium" calls.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium21");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Medium22 layout with 4 as the varying third argument in slots 0 and 1, in slot
	/// 6's pair, and in every method_114 call. The first-argument-0 calls keep 1. Medium23 to
	/// Medium28 use 4 through 9.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium23(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 4 with the positive fourth argument also used in Medium9's slots 0
		// and 1.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 4's "medium" call passes 4 where Medium22 passed 1.
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 4, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		// As in Medium22, slot 5 has only the step shared with slots 2 to 4.
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 6's pair passes 4 with the larger positive fourth argument also found in Medium9's
		// slot 6.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.79998168889431442);
		// The six "thin" calls pass 4 with the nonzero fourth argument from Medium2's slot 6.
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 4, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium23");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium23 except that the varying third argument is 5. The first-argument-0
	/// calls still pass 1.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium24(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 5. The same value goes to slot 4's "medium" call, slot 6's pair and
		// the "thin" calls.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.79998168889431442);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 5, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium24");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium23 except that the varying third argument is 6.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium25(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 6. Every fourth argument matches Medium23 slot for slot.
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 6, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 6, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium25");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium23 except that the varying third argument is 7.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium26(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 7, and so do slot 4's "medium" call and everything in slot 6 except
		// its first-argument-0 call.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.79998168889431442);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 7, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium26");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Medium23 except that the varying third argument is 8.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium27(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 8. Slots 2 to 5 keep the fixed first-argument-0 call with 1.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 8, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium27");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is the last of the Medium23 to Medium28 group and uses 9 as the varying third argument.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleMedium28(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 9. Slot 6's "thin" calls keep their first-argument order of 3, 4, 5,
		// 0, 8, 7.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.79998168889431442);
		borderFormat.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		borderFormat.method_114(4, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		borderFormat.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		borderFormat.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		borderFormat.method_114(8, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		borderFormat.method_114(7, "thin", ThicknessLevel.Code4, 9, 0.39997558519241921);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleMedium28");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Sets up a seven-slot layout that Dark2 to Dark7 vary. Slots 2 to 5 take the full four-call
	/// sequence plus one "medium" call each, with first arguments 3, 4, 5 and 0 in turn. Slot 6 has
	/// a method_115 pair but no method_64 step. In this builder every method_115 pair passes 1.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark1(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 1 with a positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.249977111117893);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.249977111117893);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.249977111117893);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.249977111117893);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		// Slots 2 to 6 pass 0 to their first-argument-0 call, including slot 6, which skips
		// method_64.
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.249977111117893);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.249977111117893);
		// Slot 2's "medium" call uses first argument 3 and third argument 0. Each of slots 2 to 5
		// gets one such call with a different first argument.
		borderFormat.method_114(3, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.249977111117893);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.249977111117893);
		// Slot 3 differs from slot 2 only in this call's first argument, 4.
		borderFormat.method_114(4, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 4's pair passes a smaller positive fourth argument than slots 0 to 3. Its "medium"
		// call uses first argument 5.
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.1499984740745262);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5's pair passes 1 with 0.0, and its "medium" call uses first argument 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		// Slot 6 starts with a first-argument-0 call with 0 and no method_64 step.
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 6's pair passes the largest positive fourth argument in this builder.
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.4499954222235786);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.4499954222235786);
		// Construction and registration follow the same pattern as every other seven-slot builder.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark1");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Dark1 layout, with 4 as the varying third argument in the pairs of slots 0 to 4
	/// and slot 6. Slot 5's pair keeps 1, and every "medium" call keeps 0. Dark2 to Dark7 use 4
	/// through 9.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark2(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 to 3 pass 4 with a negative fourth argument, where Dark1 passed a positive one.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat.method_114(3, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, -0.24997711111789299);
		borderFormat.method_114(4, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 4's pair passes a larger negative fourth argument than slots 0 to 3.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, -0.49998474074526202);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, -0.49998474074526202);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5's pair still passes 1 with 0.0. It does not follow the varying value.
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 6's pair passes 4 with 0.0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark2");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Dark2 except that the varying third argument is 5. Slot 5's pair and the
	/// "medium" calls are unchanged.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark3(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 to 3 pass 5 with the shared negative fourth argument, and slot 4 passes 5 with
		// the larger one.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat.method_114(3, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, -0.24997711111789299);
		borderFormat.method_114(4, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, -0.49998474074526202);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, -0.49998474074526202);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark3");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Dark2 except that the varying third argument is 6.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark4(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// The 6 reaches slots 0 to 4 and slot 6. Slot 5 keeps 1.
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat.method_114(3, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, -0.24997711111789299);
		borderFormat.method_114(4, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, -0.49998474074526202);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, -0.49998474074526202);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark4");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Dark2 except that the varying third argument is 7.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark5(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 to 3 pass 7 with the same negative fourth argument as Dark2.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat.method_114(3, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, -0.24997711111789299);
		borderFormat.method_114(4, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, -0.49998474074526202);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, -0.49998474074526202);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark5");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Dark2 except that the varying third argument is 8.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark6(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 to 4 and slot 6 pass 8. Every "medium" call keeps third argument 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat.method_114(3, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, -0.24997711111789299);
		borderFormat.method_114(4, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, -0.49998474074526202);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, -0.49998474074526202);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark6");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is the last of the Dark2 to Dark7 group and uses 9 as the varying third argument.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark7(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 to 3 pass 9 with the group's shared negative fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat.method_114(3, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, -0.24997711111789299);
		borderFormat.method_114(4, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, -0.49998474074526202);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, -0.49998474074526202);
		borderFormat.method_114(5, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(0, "medium", ThicknessLevel.Code4, 0, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 6's pair passes 9 with 0.0. Its first-argument-0 call above keeps 0.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark7");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Sets up a seven-slot layout that Dark9 to Dark11 repeat. Slots 2 to 4 match Light15's form.
	/// Slot 5 has a method_115 pair but no method_64 step. Slot 6 has only the MenuCommand.Code1
	/// step and a method_115 pair. No slot here has a "thin" or "medium" call.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark8(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 0 with the same negative fourth argument as Medium8.
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.34998626667073579);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 4's only extra call is "double" with first argument 5 and third argument 1.
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		// Slot 5 starts with a first-argument-0 call with 0 and skips method_64, unlike Medium1's
		// slot 5.
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		// Slot 6 has no first-argument-0 call at all, only method_11(MenuCommand.Code1) and the
		// paired calls. That makes it the smallest slot 6 in this class.
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		borderFormat.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark8");
		// Registration follows the usual seven-slot pairing.
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Follows the Dark8 layout but uses two third-argument values: 4 in the pairs of slots 0, 1
	/// and 6, and 5 in slot 5's pair. Dark10 uses 6 and 7, and Dark11 uses 8 and 9.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark9(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 4 with the same positive fourth argument as Medium9's slots 0 and 1.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5's pair passes 5, one above the value used in slots 0, 1 and 6.
		borderFormat.method_115(1, ThicknessLevel.Code4, 5, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 5, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 6's pair passes 4 with the larger positive fourth argument, as Medium9's slot 6
		// does.
		borderFormat.method_115(1, ThicknessLevel.Code4, 4, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 4, 0.79998168889431442);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark9");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Dark9 except that slots 0, 1 and 6 pass 6 and slot 5 passes 7.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark10(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 6 with the shared positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5's pair passes 7, keeping the one-step offset from slots 0, 1 and 6 that Dark9
		// has.
		borderFormat.method_115(1, ThicknessLevel.Code4, 7, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 7, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 6, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 6, 0.79998168889431442);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark10");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}

	/// <summary>
	/// Is identical to Dark9 except that slots 0, 1 and 6 pass 8 and slot 5 passes 9.
	/// </summary>
	internal static PivotTableStyle BuildTableStyleDark11(Workbook3 workbook)
	{
		CellFormat5 borderFormat = null;
		CellFormat5[] array = new CellFormat5[7];
		borderFormat = new CellFormat5(workbook);
		array[0] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		// Slots 0 and 1 pass 8 with the shared positive fourth argument.
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[1] = borderFormat;
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.59999389629810485);
		borderFormat = new CellFormat5(workbook);
		array[2] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[3] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[4] = borderFormat;
		borderFormat.method_64().method_11(true);
		borderFormat.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		borderFormat.method_114(5, "double", ThicknessLevel.Code4, 1, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[5] = borderFormat;
		borderFormat.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		borderFormat.method_11(MenuCommand.Code1);
		// Slot 5's pair passes 9, one step above the value used in the other paired calls.
		borderFormat.method_115(1, ThicknessLevel.Code4, 9, 0.0);
		borderFormat.method_115(2, ThicknessLevel.Code4, 9, 0.0);
		borderFormat = new CellFormat5(workbook);
		array[6] = borderFormat;
		// Slot 6 again has only the MenuCommand.Code1 step and a pair, here passing 8 with the
		// larger positive fourth argument.
		borderFormat.method_11(MenuCommand.Code1);
		borderFormat.method_115(1, ThicknessLevel.Code4, 8, 0.79998168889431442);
		borderFormat.method_115(2, ThicknessLevel.Code4, 8, 0.79998168889431442);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "TableStyleDark11");
		style.method_9(ColorIndex.Option29, 1, array[6]);
		style.method_9(ColorIndex.Option12, 1, array[5]);
		style.method_9(ColorIndex.Option28, 1, array[4]);
		style.method_9(ColorIndex.Option1, 1, array[3]);
		style.method_9(ColorIndex.Option13, 1, array[2]);
		style.method_9(ColorIndex.Option5, 1, array[1]);
		style.method_9(ColorIndex.Option2, 1, array[0]);
		return style;
	}
}
