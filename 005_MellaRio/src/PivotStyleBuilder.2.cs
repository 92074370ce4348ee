internal partial class PivotStyleBuilder
{
	/// <summary>
	/// Builds the "PivotStyleDark15" pivot style in two phases. First, eleven CellFormat5 objects
	/// are created and configured one at a time into the array. Then a PivotTableStyle is built
	/// from the workbook's table styles, and each format is attached to one ColorIndex element. The
	/// finished style is returned and not kept here. Dark16 to Dark21 use this same slot-to-element
	/// layout. Dark15 has its own values in slots 2, 3, 5, 6, 7 and 10, while slots 0, 1, 4, 8 and
	/// 9 match the others.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleDark15(Workbook3 workbook)
	{
		// `format` is one working variable reused for every slot. After each `new CellFormat5`,
		// the setter calls that follow reach only the newest object. The setters for a slot must
		// therefore stay between that slot's `new` and the next one, or they configure a different
		// element.
		CellFormat5 format = null;
		// The array length must equal the number of slots filled below. Writing to formats[11]
		// would throw IndexOutOfRangeException. A slot that is never filled would reach
		// SetElementFormat as null.
		CellFormat5[] formats = new CellFormat5[11];
		// Slots 0 and 1 get identical settings: a bold font and SetColor with first argument 0,
		// third argument 0 and fourth 0.0. They are still built as two separate objects, one per
		// element they are later paired with.
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		// Slot 2 takes the bold setting of slots 0 and 1 and adds a fill.
		// SetFillPattern(MenuCommand.Code1) comes first, then SetColor with first arguments 1 and
		// 2 carrying the same values. Every filled format in this file uses that pairing.
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.499984740745262);
		// A single thin border with first argument 0 completes slot 2. In this style its third
		// argument, 4, differs from the 1 used by the fill above it.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		// Slot 3 carries only one border and no font or fill settings, so every other property
		// stays as a fresh CellFormat5 holds it.
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		// Slot 5 reuses slot 2's fill, with the same third and fourth arguments, but without the
		// bold font. It then adds thin borders with first arguments 3, 4, 5 and 0.
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.499984740745262);
		// In Dark15 these four borders share the value used by slot 3 and slot 7. Slot 6 uses a
		// different fourth argument for its borders 3 and 4, so slot 5 is not an exact union of
		// slots 6 and 7 here.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		// Slots 6 and 7 divide the four borders of slot 5 between them: first arguments 3 and 4 go
		// here, and 5 and 0 go into slot 7.
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		// Slots 8 and 9 are equal. Each has a bold font with SetColor third argument 0, plus a
		// fill whose third argument is 1 and fourth 0.0.
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		// Slot 10 is the only format in this method whose SetColor with first argument 0 has a
		// non-zero fourth argument. Its fill keeps the same third argument, 0, with another fourth
		// argument.
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.SetColor(0, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.4499954222235786);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.4499954222235786);
		// The second constructor argument is the style's name, and it matches the method name.
		// `workbook` is dereferenced here, so a null workbook fails with NullReferenceException at
		// this line if nothing earlier has already thrown.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleDark15");
		// Formats are attached from the highest slot down to slot 0, each slot exactly once, and
		// every call passes 1 as the middle argument. The pairing of slot 10 with Option29, 9 with
		// Option12, 8 with Option10 and so on is the same in every Dark15 to Dark21 builder. To
		// change one element's look, edit the slot paired with it here rather than the array
		// order.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option3, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[1]);
		// Slot 0 goes to Option16 and slot 1 to Option21. These are the two bold-only elements;
		// Option8, fed by slot 4, is the third.
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		// Each call builds new format objects and a new style, so two calls give two independent
		// results.
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark16" with Dark15's slot count and element pairing. Here every fill and
	/// border takes 4 as its third argument, except the fills of slots 8 and 9, which keep 1 as in
	/// Dark15. The bold font colours keep third argument 0 and fourth 0.0. Dark17 to Dark21 repeat
	/// this method with a different third argument in place of each 4.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleDark16(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[11];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		// In this family, the fills of slots 2 and 5 share one fourth argument, and every border
		// in slots 3, 5, 6 and 7 shares another. A consistent change means editing all of those
		// calls together, across all six methods.
		format.SetColor(1, ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 4, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[3] = format;
		// Unlike Dark15, this border uses the same third argument as slot 2's fill, with a
		// different fourth argument.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 4, -0.249977111117893);
		// Here the four borders of slot 5 equal those of slots 6 and 7 combined, so slot 5 is an
		// exact union of their borders plus slot 2's fill.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		// Slots 8 and 9 are the same as in Dark15 and do not take the method's third argument, so
		// they look alike across the whole family.
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// Slot 10's SetColor with first argument 0 uses the same third argument as its fill. The
		// two differ only in the fourth argument: 0.7999... for the colour and 0.0 for the fill.
		format.SetColor(0, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.0);
		// The name passed here must change together with the third argument used above when a
		// variant is copied.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleDark16");
		// The slot-to-element pairing is identical to Dark15, element by element.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option3, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark17". It is call for call the same as Dark16, with 5 as the third
	/// argument wherever Dark16 uses 4.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleDark17(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[11];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		// Slots 2 and 5 repeat this fill with the same third and fourth arguments.
		format.SetColor(1, ThicknessLevel.Code4, 5, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 5, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[3] = format;
		// All borders in this method use third argument 5 and the same fourth argument.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 5, -0.249977111117893);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// Slot 10 again pairs a SetColor with first argument 0 and its fill on the same third
		// argument.
		format.SetColor(0, ThicknessLevel.Code4, 5, 0.7999816888943144);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.0);
		// The name must stay in step with the method and with the third argument 5 used above.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleDark17");
		style.SetElementFormat(ColorIndex.Option29, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option3, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark18", the Dark16 layout with 6 as the third argument in every fill and
	/// border except the fills of slots 8 and 9.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleDark18(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[11];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		// The fill of slots 2 and 5 in this style.
		format.SetColor(1, ThicknessLevel.Code4, 6, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 6, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[3] = format;
		// This border value recurs unchanged in slots 5, 6 and 7.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 6, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 6, -0.249977111117893);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// Slot 10 takes the method's third argument for both its SetColor with first argument 0
		// and its fill.
		format.SetColor(0, ThicknessLevel.Code4, 6, 0.7999816888943144);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 6, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 6, 0.0);
		// The name matches the method.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleDark18");
		style.SetElementFormat(ColorIndex.Option29, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option3, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark19", the Dark16 layout with 7 as the third argument wherever Dark16
	/// uses 4.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleDark19(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[11];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		// The same fill appears again in slot 5 and must be kept equal to this one.
		format.SetColor(1, ThicknessLevel.Code4, 7, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 7, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 7, -0.249977111117893);
		// Slot 5's four borders repeat slot 3's border value under first arguments 3, 4, 5 and 0.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// Slot 10, with the method's third argument 7 on both its colour and its fill.
		format.SetColor(0, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.0);
		// The name matches the method.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleDark19");
		style.SetElementFormat(ColorIndex.Option29, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option3, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark2" with its own layout of ten formats and a different set of elements.
	/// Option17, Option18 and Option20 are set only here, while Option2, Option3, Option5 and
	/// Option7 are not set at all. Most fills and borders use third argument 4 with varying fourth
	/// arguments. Several bold slots colour with third argument 1 instead of 0.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleDark2(Workbook3 workbook)
	{
		CellFormat5 format = null;
		// There are ten slots here, not eleven, because ten elements are attached below. Adding an
		// element means growing this array.
		CellFormat5[] formats = new CellFormat5[10];
		// Slots 0 and 1 differ only in the bold font on slot 1. Both fill with third argument 4
		// and add a thin border with first argument 7, using the same value as the fill.
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, -0.499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 4, -0.499984740745262);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 4, -0.499984740745262);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, -0.499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 4, -0.499984740745262);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 4, -0.499984740745262);
		// Slots 2, 3 and 4 are bold with a SetColor whose third argument is 1, unlike the bold
		// slots of the Dark15 to Dark21 builders.
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// Slot 3 is the only one here with borders at first arguments 5 and 0 together. Slot 4
		// keeps just border 0.
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		// Slot 5 has only borders 3 and 4, and slot 6 only a fill, so each of those elements sets
		// exactly one kind of property.
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.3999755851924192);
		// Slot 7 equals slot 8 without slot 8's two borders.
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, -0.499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 4, -0.499984740745262);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, -0.499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 4, -0.499984740745262);
		// Slot 8 has two borders: first argument 0 with fourth argument 0.0, and first argument 7
		// with the same value as its fill.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 4, -0.499984740745262);
		// Slot 9 pairs a fill and a border 7 with a SetColor whose third argument is 1, the same
		// colour setting as bold slots 2 to 4 but without bold.
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		// The name matches the method.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleDark2");
		// The pairing differs from the other builders. Slot 9 goes to Option29, 8 to Option12 and
		// 7 to Option10, as elsewhere. But slot 6 goes to Option20, 5 to Option18, 4 to Option8, 3
		// to Option6, 2 to Option21, 1 to Option16 and 0 to Option17.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option20, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option18, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark20", the Dark16 layout with 8 as the third argument in every fill and
	/// border except the fills of slots 8 and 9.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleDark20(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[11];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		// The fill shared by slots 2 and 5 in this style.
		format.SetColor(1, ThicknessLevel.Code4, 8, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 8, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[3] = format;
		// This border value recurs in slots 5, 6 and 7.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 8, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 8, -0.249977111117893);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// Slot 10 uses third argument 8 for both its colour and its fill.
		format.SetColor(0, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 8, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 8, 0.0);
		// The name matches the method.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleDark20");
		// The slot-to-element pairing is the same as in Dark15 to Dark19.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option3, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleDark21", the Dark16 layout with 9 as the third argument wherever Dark16
	/// uses 4.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleDark21(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[11];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		// The fill shared by slots 2 and 5 in this style.
		format.SetColor(1, ThicknessLevel.Code4, 9, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 9, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 9, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 9, -0.249977111117893);
		// The borders of slot 5 repeat slot 3's value at first arguments 3, 4, 5 and 0, matching
		// slots 6 and 7 combined.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// Slot 10 uses third argument 9 for both its colour and its fill.
		format.SetColor(0, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 9, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 9, 0.0);
		// The name matches the method.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleDark21");
		// The pairing is identical to the other eleven-slot builders, so the same element receives
		// the same slot role in every Dark15 to Dark21 style.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option3, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		return style;
	}
}
