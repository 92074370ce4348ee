internal partial class PivotStyleBuilder {
	/// <summary>
	/// Each call builds this style from thirteen new CellFormat5 objects and a new PivotTableStyle
	/// on the workbook's table-style collection, so two calls give two separate styles. The array
	/// is only local staging. Its slot numbers matter just for the pairing at the end, where each
	/// slot goes to exactly one element.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleMedium19(Workbook3 workbook) {
		// format acts as a cursor. Each block points it at a new CellFormat5, stores it in the
		// next slot and then configures it, so each setter in a block changes only the object
		// stored last.
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[13];
		format = new CellFormat5(workbook);
		// Storing before configuring works because the slot holds a reference to the object, so
		// the setters below change what the slot refers to.
		formats[0] = format;
		// Slots 0 and 1 get the same two thin borders on codes 5 and 0, with argument 1 and a zero
		// trailing value. They stay distinct objects, so a later change to one element's format
		// leaves the other alone.
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 1, 0d);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 1, 0d);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[2] = format;
		// Slots 2 to 5 alternate between two bold variants on SetColor target 0 with argument 1: a
		// zero trailing value in the even slots and 0.499984740745262 in the odd ones.
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		// Slot 6 is the only bold format here that also gets a border. Its argument 7 is the value
		// that CreatePivotStyleMedium20 and CreatePivotStyleMedium21 replace with 8 and 9.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		// In every patterned format in this class, SetPatternType comes before the SetColor calls
		// on targets 1 and 2, and both targets get the same values.
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.5999938962981048);
		// The three thin borders on codes 3, 4 and 5 use 0.3999755851924192, lower than the
		// 0.5999938962981048 used on targets 1 and 2. That trailing value is the only difference
		// between them.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		// Slots 8 and 9 share their target 1 and 2 values but differ in border codes: 3 and 4 for
		// slot 8, 5 and 0 for slot 9. Neither calls SetColor on target 0.
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// Slots 10 and 11 get identical settings. SetBorderStyle with "none" on codes 3, 4 and 8
		// passes only a code and a style string, with none of the color arguments SetBorder takes.
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0d);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0d);
		format.SetBorderStyle(3, "none");
		format.SetBorderStyle(4, "none");
		format.SetBorderStyle(8, "none");
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0d);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0d);
		format.SetBorderStyle(3, "none");
		format.SetBorderStyle(4, "none");
		format.SetBorderStyle(8, "none");
		format = new CellFormat5(workbook);
		formats[12] = format;
		// Slot 12 repeats slot 8's target values and borders, adds border code 8 and sets target
		// 0. Code 8 is the same code set to "none" in slots 10 and 11.
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.SetBorder(8, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
		// The name literal is the only thing telling this style apart from the others built in
		// this class. The constructor gets it before any element is assigned.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium19");
		// Elements are assigned from slot 12 down to slot 0, and every call passes 1 as the middle
		// argument. The ColorIndex–slot pairing in each call, not the array order, decides which
		// element gets which format.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[12]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[11]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option23, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option25, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option17, 1, formats[0]);
		// After this point the array is no longer used, so the formats stay reachable only through
		// the element assignments on the returned style.
		return style;
	}

	/// <summary>
	/// Same thirteen-slot shape and setters as CreatePivotStyleMedium19, but with its own values.
	/// All borders use argument 4, some blocks use negative trailing values, and the mapping uses
	/// Option4 and Option3 in place of Option7 and Option25.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleMedium2(Workbook3 workbook) {
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[13];
		format = new CellFormat5(workbook);
		formats[0] = format;
		// Slots 0 and 1 match each other as in CreatePivotStyleMedium19, but with argument 4 and
		// 0.7999816888943144 instead of argument 1 and zero.
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		// Slot 2 pairs targets 1 and 2 at 0.7999816888943144 with a single code-0 border whose
		// trailing value is zero, both using argument 4.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0d);
		format = new CellFormat5(workbook);
		formats[3] = format;
		// Slot 3 sets target 0 to argument 0, then targets 1 and 2 to 0.3999755851924192. It gets
		// two borders: code 0 at 0.7999816888943144 and code 7 at the same value as targets 1 and
		// 2.
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		// Slot 4 has only a single code-0 border. It goes to Option3, which no other method shown
		// here assigns.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format.SetPatternType(MenuCommand.Code1);
		// Slot 5 is the only pattern in this method using argument 0 for targets 1 and 2, and its
		// trailing value, -0.1499984740745262, is negative.
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format = new CellFormat5(workbook);
		formats[8] = format;
		// Every border in slots 8 and 9 uses -0.249977111117893, covering codes 3 and 4 in slot 8
		// and codes 5, 0 and 7 in slot 9.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 4, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 4, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		// Slot 10 is the only format in this class with a "double" style string. It goes through
		// SetBorder the same way the "thin" borders do.
		format.SetBorder(5, "double", ThicknessLevel.Code4, 4, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format.SetPatternType(MenuCommand.Code1);
		// Slot 11 uses the same negative value for targets 1 and 2 as the borders of slots 8 to
		// 10, and adds a code-7 border with that value.
		format.SetColor(1, ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 4, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[12] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		// Slot 12 here has a code-7 border and no pattern, unlike the patterned slot 12 in the
		// three thirteen-slot siblings.
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium2");
		style.SetElementFormat(ColorIndex.Option29, 1, formats[12]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[11]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[8]);
		// Option4 gets slot 7, which is bold with target 0 at argument 0 and nothing else. The
		// sibling methods send their slot 7 to Option7 instead.
		style.SetElementFormat(ColorIndex.Option4, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option23, 1, formats[5]);
		// Option3 gets the border-only slot 4, so Option6 gets slot 3 here rather than slot 4.
		style.SetElementFormat(ColorIndex.Option3, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[3]);
		// Option21 gets slot 2, and no Option25 call is made, so this method assigns no format to
		// that element.
		style.SetElementFormat(ColorIndex.Option21, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same as CreatePivotStyleMedium19 line for line, except every argument 7 becomes 8. Trailing
	/// values, codes, slot contents and element pairing are identical. The three methods share no
	/// helper, so an edit to one leaves the other two unchanged.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleMedium20(Workbook3 workbook) {
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[13];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 1, 0d);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 1, 0d);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		// This code-0 border on slot 6 is the first place argument 8 appears;
		// CreatePivotStyleMedium19 has 7 here and CreatePivotStyleMedium21 has 9.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 8, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 8, 0.5999938962981048);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// Slots 10 and 11 contain no argument 8, so they are identical to the matching slots in
		// the two sibling methods.
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0d);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0d);
		format.SetBorderStyle(3, "none");
		format.SetBorderStyle(4, "none");
		format.SetBorderStyle(8, "none");
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0d);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0d);
		format.SetBorderStyle(3, "none");
		format.SetBorderStyle(4, "none");
		format.SetBorderStyle(8, "none");
		format = new CellFormat5(workbook);
		formats[12] = format;
		// Slot 12 keeps the sibling mix: argument 1 for target 0 and argument 8 for targets 1 and
		// 2 and all three borders.
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
		format.SetBorder(8, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium20");
		// This pairing block matches CreatePivotStyleMedium19's element for element and slot for
		// slot.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[12]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[11]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option23, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option25, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Repeats the same thirteen-slot layout with argument 9 wherever CreatePivotStyleMedium19 uses
	/// 7 and CreatePivotStyleMedium20 uses 8. Trailing values and pairing are unchanged.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleMedium21(Workbook3 workbook) {
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[13];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 1, 0d);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 1, 0d);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		// Argument 9 here and in slots 7, 8, 9 and 12 is the only difference from the sibling
		// methods.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// Slots 10 and 11 do not use argument 9: their SetColor calls use 0 and 1, and the "none"
		// calls take only a code and a string.
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0d);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0d);
		format.SetBorderStyle(3, "none");
		format.SetBorderStyle(4, "none");
		format.SetBorderStyle(8, "none");
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.SetColor(0, ThicknessLevel.Code4, 0, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0d);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0d);
		format.SetBorderStyle(3, "none");
		format.SetBorderStyle(4, "none");
		format.SetBorderStyle(8, "none");
		format = new CellFormat5(workbook);
		formats[12] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(8, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		// Each sibling passes its own name literal, which is all that separates the otherwise
		// matching styles once built.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium21");
		style.SetElementFormat(ColorIndex.Option29, 1, formats[12]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[11]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[10]);
		style.SetElementFormat(ColorIndex.Option5, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option2, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option7, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option23, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option21, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option25, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Uses a ten-slot array and a different element set. Option1, Option20 and Option18 appear,
	/// while Option5, Option2, Option7, Option21, Option25 and Option17 are not assigned. SetColor
	/// and SetBorder here take only arguments 0 and 1.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleMedium22(Workbook3 workbook) {
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[10];
		format = new CellFormat5(workbook);
		formats[0] = format;
		// Slot 0 combines bold, target 0 at 0.499984740745262, and targets 1 and 2 at
		// -0.249977111117893. Slot 6 below repeats these five calls exactly.
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		// Slots 1 to 3 are identical bold formats with argument 1 and a zero trailing value, each
		// a separate object bound to a different element.
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[4] = format;
		// Slots 4 and 5 set only the pattern and targets 1 and 2, with no font change. They go to
		// Option18 and Option20.
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.249977111117893);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		// Slot 8 is slot 7's bold setting plus a thin code-0 border with argument 0 and a zero
		// trailing value.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, 0d);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetPatternType(MenuCommand.Code1);
		// Slot 9 uses -0.1499984740745262 on targets 1 and 2, smaller in magnitude than the
		// -0.249977111117893 of slots 0, 4, 5 and 6. Its border is on code 8 rather than code 0.
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium22");
		// Pairing again runs from the highest slot down. Option1 gets slot 6, an exact copy of
		// slot 0, which goes to Option16.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option1, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option20, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option18, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option23, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Follows CreatePivotStyleMedium22's ten-slot layout and element pairing. The pattern targets
	/// and most target-0 calls switch to argument 4, while the borders keep argument 0.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleMedium23(Workbook3 workbook) {
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[10];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		// Compared with CreatePivotStyleMedium22, the negative value moves to target 0, and
		// targets 1 and 2 take the positive 0.5999938962981048.
		format.SetColor(0, ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		// Slots 1 to 3 are unchanged from CreatePivotStyleMedium22: argument 1 with a zero
		// trailing value, not this method's argument 4.
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 4, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 4, -0.249977111117893);
		// The borders in slots 8 and 9 use argument 0 and a zero trailing value in all three
		// ten-slot methods, so they match across them.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, 0d);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.SetColor(0, ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetPatternType(MenuCommand.Code1);
		// Slot 9 uses the higher 0.7999816888943144 on targets 1 and 2, while slots 0, 4, 5 and 6
		// use 0.5999938962981048.
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium23");
		// This pairing is identical to CreatePivotStyleMedium22's, so the two styles differ only
		// in the formats built above.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option1, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option20, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option18, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option23, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same as CreatePivotStyleMedium23 with argument 5 wherever that method has 4. Slots 1 to 3
	/// and the code-0 and code-8 borders are unchanged.
	/// </summary>
	internal static PivotTableStyle CreatePivotStyleMedium24(Workbook3 workbook) {
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[10];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		// Target 0 takes the negative value and targets 1 and 2 the positive one, as in
		// CreatePivotStyleMedium23; only the argument differs.
		format.SetColor(0, ThicknessLevel.Code4, 5, -0.249977111117893);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0d);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 5, -0.249977111117893);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 5, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 5, -0.249977111117893);
		// This border keeps argument 0 even though the surrounding color calls here use 5.
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, 0d);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.SetColor(0, ThicknessLevel.Code4, 5, -0.249977111117893);
		format.SetPatternType(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
		format.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);
		// The name literal is the one value besides argument 5 that sets this result apart from
		// CreatePivotStyleMedium23's.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium24");
		// The ten pairings repeat those of the other two ten-slot methods, highest slot first.
		style.SetElementFormat(ColorIndex.Option29, 1, formats[9]);
		style.SetElementFormat(ColorIndex.Option12, 1, formats[8]);
		style.SetElementFormat(ColorIndex.Option10, 1, formats[7]);
		style.SetElementFormat(ColorIndex.Option1, 1, formats[6]);
		style.SetElementFormat(ColorIndex.Option20, 1, formats[5]);
		style.SetElementFormat(ColorIndex.Option18, 1, formats[4]);
		style.SetElementFormat(ColorIndex.Option8, 1, formats[3]);
		style.SetElementFormat(ColorIndex.Option23, 1, formats[2]);
		style.SetElementFormat(ColorIndex.Option6, 1, formats[1]);
		style.SetElementFormat(ColorIndex.Option16, 1, formats[0]);
		return style;
	}
}
