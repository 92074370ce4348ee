internal partial class PivotStyleBuilder
{

	/// <summary>
	/// Builds a new PivotTableStyle named "PivotStyleDark4" from ten new CellFormat5 objects, all
	/// created from the given workbook. The first part sets up each format with a fixed run of
	/// calls and stores it in the array. The second part passes every format to the style through
	/// method_9, each under its own ColorIndex key, and then returns the style. Nothing is cached,
	/// so each call produces separate objects. Dark5, Dark6 and Dark7 repeat this body call for
	/// call. They differ only in the style name and in the third integer argument described below.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleDark4(Workbook3 workbook)
	{
		// One reusable handle. Each block below points it at a new instance before setting it up,
		// so the null start value is never used and no two slots share an object.
		CellFormat5 format = null;
		// The size must stay one above the highest slot filled below, which is 9 here. Storing a
		// format in a new slot without growing the array throws IndexOutOfRangeException at that
		// assignment.
		CellFormat5[] formats = new CellFormat5[10];

		// Every CellFormat5 gets the same workbook argument that later supplies method_168() for
		// the style constructor.
		format = new CellFormat5(workbook);
		formats[0] = format;
		// Every method_115 and method_114 call in this file passes ThicknessLevel.Code4. Wherever
		// a block calls method_115 with first argument 0, that call comes before
		// method_11(MenuCommand.Code1), and the method_115 calls with 1 and 2 come after
		// method_11.
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		// The 6 here is the argument that sets this method apart from Dark5 to Dark7. Each call
		// that passes 6 as its third integer passes 7, 8 or 9 in those methods. Calls with 0 or 1
		// in that position are the same in all four, and so are all the doubles.
		format.method_115(1, ThicknessLevel.Code4, 6, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 6, -0.499984740745262);
		// The second argument of method_114 is a string. Dark4 to Dark7 pass only "thin", while
		// Dark8 and Dark9 also pass "medium". Across the file, its first argument is 0, 3, 4, 5, 7
		// or 8.
		format.method_114(7, "thin", ThicknessLevel.Code4, 6, -0.499984740745262);

		// Slot 1 repeats slot 0's calls exactly and only adds the method_64().method_11(true) call
		// in front. An edit meant for both slots has to be made in both blocks.
		format = new CellFormat5(workbook);
		formats[1] = format;
		// method_64() returns an object whose method_11 takes a bool, separate from the method_11
		// on CellFormat5 that takes a MenuCommand. In this file it is only ever called with true.
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 6, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 6, -0.499984740745262);
		format.method_114(7, "thin", ThicknessLevel.Code4, 6, -0.499984740745262);

		// Slot 2 holds just the two calls that also open slots 3 and 4. Those later blocks repeat
		// the calls rather than reuse this instance.
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);

		// Slot 3 begins like slot 2 and then adds method_11 and four more calls. Its method_115
		// calls for 1 and 2 share one double, and its two method_114 calls, with first arguments 5
		// and 0, share a different one.
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
		format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);

		// Slot 4 is slot 2 plus a single method_114 call with first argument 0.
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);

		// Slot 5 makes no method_115, method_11 or method_64 call. It has only two method_114
		// calls, with first arguments 3 and 4, that pass the same remaining values.
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
		format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);

		// Slot 6 has no method_115 call with first argument 0. It has only
		// method_11(MenuCommand.Code1) followed by the calls for 1 and 2.
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.method_115(2, ThicknessLevel.Code4, 6, 0.3999755851924192);

		// Slot 7 is slot 8 without slot 8's last two method_114 calls. They are built separately,
		// so each ColorIndex key below gets its own instance.
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 6, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 6, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 6, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 6, -0.499984740745262);
		// This is the only method_114 call in this method that passes 0d as its double. The other
		// method_114 calls here pass nonzero values.
		format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0d);
		format.method_114(7, "thin", ThicknessLevel.Code4, 6, -0.499984740745262);

		// Slot 9 opens with the same method_115 call as slot 2, but it skips the
		// method_64().method_11(true) step that slots 2, 3 and 4 take first.
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 6, 0.5999938962981048);
		format.method_115(2, ThicknessLevel.Code4, 6, 0.5999938962981048);
		format.method_114(7, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);

		// Among the Dark4 to Dark7 methods, only the name literal differs in this constructor
		// call. workbook.method_168() is evaluated here, after all ten formats exist.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark4");
		// Slots are registered from the last one (9) down to the first (0), each with one
		// ColorIndex key, and every method_9 call in this file passes 1 as its second argument.
		// Swapping two slot indices in these lines moves those settings to the other key without
		// any error.
		style.method_9(ColorIndex.Option29, 1, formats[9]);
		style.method_9(ColorIndex.Option12, 1, formats[8]);
		style.method_9(ColorIndex.Option10, 1, formats[7]);
		style.method_9(ColorIndex.Option20, 1, formats[6]);
		style.method_9(ColorIndex.Option18, 1, formats[5]);
		style.method_9(ColorIndex.Option8, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);

		return style;
	}
	/// <summary>
	/// Builds "PivotStyleDark5" with the same ten-slot layout, the same doubles and the same
	/// slot-to-key pairing as CreatePivotStyleDark4. The only other difference is that 7 replaces 6
	/// in the third integer argument of every call that uses 6 there. Keeping the four Dark4 to
	/// Dark7 bodies parallel means a slot change in one needs the same edit in the other three.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleDark5(Workbook3 workbook)
	{
		CellFormat5 format = null;
		// As in Dark4, ten slots cover indices 0 to 9.
		CellFormat5[] formats = new CellFormat5[10];

		format = new CellFormat5(workbook);
		formats[0] = format;
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		// The 7 here takes the place of Dark4's 6, and the double is unchanged.
		format.method_115(1, ThicknessLevel.Code4, 7, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 7, -0.499984740745262);
		format.method_114(7, "thin", ThicknessLevel.Code4, 7, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 7, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 7, -0.499984740745262);
		format.method_114(7, "thin", ThicknessLevel.Code4, 7, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[2] = format;
		// Slot 2 passes 1 as its third integer, which all four Dark4 to Dark7 methods share.
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);

		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);

		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);

		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.method_114(4, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);

		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.method_115(2, ThicknessLevel.Code4, 7, 0.3999755851924192);

		format = new CellFormat5(workbook);
		formats[7] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 7, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 7, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 7, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 7, -0.499984740745262);
		format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0d);
		format.method_114(7, "thin", ThicknessLevel.Code4, 7, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.method_115(2, ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.method_114(7, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);

		// Only the name literal separates this call from the matching constructor calls in Dark4,
		// Dark6 and Dark7.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark5");
		// This is the same pairing as Dark4: slot 9 goes to Option29, and so on down to slot 0,
		// which goes to Option17.
		style.method_9(ColorIndex.Option29, 1, formats[9]);
		style.method_9(ColorIndex.Option12, 1, formats[8]);
		style.method_9(ColorIndex.Option10, 1, formats[7]);
		style.method_9(ColorIndex.Option20, 1, formats[6]);
		style.method_9(ColorIndex.Option18, 1, formats[5]);
		style.method_9(ColorIndex.Option8, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark6" in the same shape as CreatePivotStyleDark4, with the same doubles
	/// and key pairing. Here 8 replaces 6 in the third integer argument of every call that uses 6
	/// in Dark4.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleDark6(Workbook3 workbook)
	{
		CellFormat5 format = null;
		// Ten slots, indices 0 to 9.
		CellFormat5[] formats = new CellFormat5[10];

		format = new CellFormat5(workbook);
		formats[0] = format;
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		// The 8 here takes the place of Dark4's 6.
		format.method_115(1, ThicknessLevel.Code4, 8, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 8, -0.499984740745262);
		format.method_114(7, "thin", ThicknessLevel.Code4, 8, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 8, -0.499984740745262);
		format.method_114(7, "thin", ThicknessLevel.Code4, 8, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[2] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);

		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);

		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);

		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);

		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.method_115(2, ThicknessLevel.Code4, 8, 0.3999755851924192);

		format = new CellFormat5(workbook);
		formats[7] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 8, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 8, -0.499984740745262);
		format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0d);
		format.method_114(7, "thin", ThicknessLevel.Code4, 8, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, 0.5999938962981048);
		format.method_115(2, ThicknessLevel.Code4, 8, 0.5999938962981048);
		format.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);

		// Only the name literal differs from the other three Dark4 to Dark7 constructor calls.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark6");
		style.method_9(ColorIndex.Option29, 1, formats[9]);
		style.method_9(ColorIndex.Option12, 1, formats[8]);
		style.method_9(ColorIndex.Option10, 1, formats[7]);
		style.method_9(ColorIndex.Option20, 1, formats[6]);
		style.method_9(ColorIndex.Option18, 1, formats[5]);
		style.method_9(ColorIndex.Option8, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark7" in the same shape as CreatePivotStyleDark4, with the same doubles
	/// and key pairing. Here 9 replaces 6 in the third integer argument of every call that uses 6
	/// in Dark4.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleDark7(Workbook3 workbook)
	{
		CellFormat5 format = null;
		// Ten slots, indices 0 to 9.
		CellFormat5[] formats = new CellFormat5[10];

		format = new CellFormat5(workbook);
		formats[0] = format;
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		// The 9 here takes the place of Dark4's 6.
		format.method_115(1, ThicknessLevel.Code4, 9, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 9, -0.499984740745262);
		format.method_114(7, "thin", ThicknessLevel.Code4, 9, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 9, -0.499984740745262);
		format.method_114(7, "thin", ThicknessLevel.Code4, 9, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[2] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);

		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);

		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);

		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.method_114(4, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);

		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.method_115(2, ThicknessLevel.Code4, 9, 0.3999755851924192);

		format = new CellFormat5(workbook);
		formats[7] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 9, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, -0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 9, -0.499984740745262);
		format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0d);
		format.method_114(7, "thin", ThicknessLevel.Code4, 9, -0.499984740745262);

		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.method_115(2, ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.method_114(7, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);

		// Only the name literal differs from the other three Dark4 to Dark7 constructor calls.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark7");
		style.method_9(ColorIndex.Option29, 1, formats[9]);
		style.method_9(ColorIndex.Option12, 1, formats[8]);
		style.method_9(ColorIndex.Option10, 1, formats[7]);
		style.method_9(ColorIndex.Option20, 1, formats[6]);
		style.method_9(ColorIndex.Option18, 1, formats[5]);
		style.method_9(ColorIndex.Option8, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark8" from thirteen formats whose calls mix "medium" and "thin" in
	/// method_114. The third integer is only ever 0 or 1 in this method. The keys are Dark4's ten
	/// plus Option2, Option19 and Option24. Slot numbers for a given key do not match Dark4's:
	/// Option20, for example, takes slot 6 there and slot 9 here.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleDark8(Workbook3 workbook)
	{
		CellFormat5 format = null;
		// Thirteen slots cover indices 0 to 12, and registration below uses all of them.
		CellFormat5[] formats = new CellFormat5[13];

		format = new CellFormat5(workbook);
		formats[0] = format;
		// Slots 0 and 1 use only "medium" method_114 calls with third integer 1 and the same
		// double. Slot 0 passes first arguments 4, 5 and 0, while slot 1 passes 3, 5 and 0.
		format.method_114(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);

		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_114(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);

		// Slot 2 is made of the same calls as slot 2 in Dark4 to Dark7 and in Dark9.
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);

		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		// Slot 3's method_115 calls for 1 and 2 use third integer 0 with one negative double. Its
		// "medium" method_114 call uses a different negative double.
		format.method_115(1, ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_114(0, "medium", ThicknessLevel.Code4, 0, -0.1499984740745262);

		// Slots 4 and 5 are the same single call built twice, so Option24 and Option19 each hold
		// their own instance.
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_114(5, "medium", ThicknessLevel.Code4, 0, -0.249977111117893);

		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_114(5, "medium", ThicknessLevel.Code4, 0, -0.249977111117893);

		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.249977111117893);

		// Slots 7 and 8 likewise repeat one pair of "thin" calls, for Option18 and Option2.
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.4499954222235786);
		format.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.4499954222235786);

		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.4499954222235786);
		format.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.4499954222235786);

		// Slot 9 uses first arguments 5 and 0, the same pair that slots 4 and 5 use singly for 5.
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);

		// Slots 10 and 11 repeat one setup for Option10 and Option12. Unlike Dark4 to Dark7,
		// neither slot adds method_114 calls.
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 1, 0.249977111117893);
		format.method_115(2, ThicknessLevel.Code4, 1, 0.249977111117893);

		format = new CellFormat5(workbook);
		formats[11] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 1, 0.249977111117893);
		format.method_115(2, ThicknessLevel.Code4, 1, 0.249977111117893);

		// Slot 12 has the most calls in this method. Its four "medium" method_114 calls use first
		// arguments 3, 4, 5 and 0, which together cover the first arguments of slots 0 and 1. They
		// also use the same third integer and double as those two slots.
		format = new CellFormat5(workbook);
		formats[12] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_114(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);

		// Apart from the name, the constructor call matches every other method here.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark8");
		style.method_9(ColorIndex.Option29, 1, formats[12]);
		style.method_9(ColorIndex.Option12, 1, formats[11]);
		style.method_9(ColorIndex.Option10, 1, formats[10]);
		style.method_9(ColorIndex.Option20, 1, formats[9]);
		// Option2 here, together with Option19 and Option24 below, are the keys that Dark4 to
		// Dark7 never register.
		style.method_9(ColorIndex.Option2, 1, formats[8]);
		style.method_9(ColorIndex.Option18, 1, formats[7]);
		style.method_9(ColorIndex.Option8, 1, formats[6]);
		style.method_9(ColorIndex.Option19, 1, formats[5]);
		style.method_9(ColorIndex.Option24, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark9" with the same thirteen-slot shape, the same call sequence and the
	/// same key pairing as CreatePivotStyleDark8. Slots 0, 1, 2, 10 and 11 match Dark8's exactly.
	/// In slots 3 to 9, and in slot 12's method_115 calls for 1 and 2, Dark8's third integer 0
	/// becomes 4, and each of those calls' doubles changes from a negative value to a positive one.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleDark9(Workbook3 workbook)
	{
		CellFormat5 format = null;
		// Thirteen slots, indices 0 to 12, as in Dark8.
		CellFormat5[] formats = new CellFormat5[13];

		format = new CellFormat5(workbook);
		formats[0] = format;
		format.method_114(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);

		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_114(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);

		format = new CellFormat5(workbook);
		formats[2] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);

		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		// Here 4 replaces Dark8's 0, and the double is positive where Dark8's is negative.
		format.method_115(1, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.method_115(2, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.method_114(0, "medium", ThicknessLevel.Code4, 4, 0.7999816888943144);

		format = new CellFormat5(workbook);
		formats[4] = format;
		// Slots 4 and 5 are again one call built twice, for Option24 and Option19.
		format.method_114(5, "medium", ThicknessLevel.Code4, 4, 0.7999816888943144);

		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_114(5, "medium", ThicknessLevel.Code4, 4, 0.7999816888943144);

		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.method_115(2, ThicknessLevel.Code4, 4, 0.5999938962981048);

		format = new CellFormat5(workbook);
		formats[7] = format;
		// Slots 7 and 8 repeat one pair of calls, as in Dark8.
		format.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);

		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);

		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);

		// Slots 10 and 11 are the same as Dark8's and do not use the 4 that the middle slots use.
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 1, 0.249977111117893);
		format.method_115(2, ThicknessLevel.Code4, 1, 0.249977111117893);

		format = new CellFormat5(workbook);
		formats[11] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 1, 0.249977111117893);
		format.method_115(2, ThicknessLevel.Code4, 1, 0.249977111117893);

		format = new CellFormat5(workbook);
		formats[12] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		// These four "medium" calls are unchanged from Dark8's slot 12.
		format.method_114(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);

		// Apart from the name, the constructor call is the same as the others.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark9");
		// The pairing is identical to Dark8, slot by slot.
		style.method_9(ColorIndex.Option29, 1, formats[12]);
		style.method_9(ColorIndex.Option12, 1, formats[11]);
		style.method_9(ColorIndex.Option10, 1, formats[10]);
		style.method_9(ColorIndex.Option20, 1, formats[9]);
		style.method_9(ColorIndex.Option2, 1, formats[8]);
		style.method_9(ColorIndex.Option18, 1, formats[7]);
		style.method_9(ColorIndex.Option8, 1, formats[6]);
		style.method_9(ColorIndex.Option19, 1, formats[5]);
		style.method_9(ColorIndex.Option24, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Builds "PivotStyleLight1" from eleven formats whose method_114 calls use only "thin". The
	/// method registers Option5 and Option23, which no Dark method here uses. It leaves out
	/// Option18, Option19, Option20 and Option24. Several slots are built twice with identical
	/// calls so that each key receives its own instance.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleLight1(Workbook3 workbook)
	{
		CellFormat5 format = null;
		// Eleven slots cover indices 0 to 10.
		CellFormat5[] formats = new CellFormat5[11];

		// Slots 0 and 1 are identical, and so are slots 2 and 4 and slots 3 and 5. An edit meant
		// for one key's pair must be repeated in both blocks.
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);

		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);

		format = new CellFormat5(workbook);
		formats[2] = format;
		format.method_64().method_11(true);
		// Slots 2 and 4 are the only places in the file where method_115 with first argument 0
		// gets a nonzero double. Slots 3 and 5 pass 0d instead.
		format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);

		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);

		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);

		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);

		// Slot 6 makes six method_114 calls that share third integer 0 and one double, with first
		// arguments 3, 4, 5, 0, 8 and 7. This is the only place in the file where 8 appears as a
		// first argument.
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.method_114(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.method_114(8, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.method_114(7, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);

		// Slot 7 repeats slot 6's method_11 and method_115 calls but keeps only the method_114
		// calls for 5 and 0.
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_114(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);

		// The method_115 calls for 1 and 2 in slot 8 are the only ones in the file whose double is
		// 0d.
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 0, 0d);
		format.method_115(2, ThicknessLevel.Code4, 0, 0d);
		format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);

		// Slot 9 is slot 8 without method_11 and the method_115 calls for 1 and 2.
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);

		// Slot 10 skips method_64 and adds one method_114 call with first argument 7, using the
		// same negative double as slot 6's method_115 calls.
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0d);
		format.method_114(7, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);

		// Apart from the name, the constructor call is the same as the others.
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight1");
		style.method_9(ColorIndex.Option29, 1, formats[10]);
		style.method_9(ColorIndex.Option12, 1, formats[9]);
		style.method_9(ColorIndex.Option10, 1, formats[8]);
		// Option5 here and Option23 below are registered only by this method.
		style.method_9(ColorIndex.Option5, 1, formats[7]);
		style.method_9(ColorIndex.Option2, 1, formats[6]);
		style.method_9(ColorIndex.Option8, 1, formats[5]);
		style.method_9(ColorIndex.Option23, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		// As in every method in this file, slot 0 is registered last, under Option17.
		style.method_9(ColorIndex.Option17, 1, formats[0]);

		return style;
	}
}
