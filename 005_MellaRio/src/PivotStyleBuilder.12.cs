internal partial class PivotStyleBuilder
{
	internal static PivotTableStyle BuildPivotStyleMedium6(Workbook3 workbook)
	{
		// The single format variable is reused for every new format, and its starting null is
		// overwritten before first use. The array carries each finished format to the registration
		// step at the end.
		CellFormat5 format = null;
		// There are thirteen slots, and each one is filled exactly once below before the
		// registration block reads any of them.
		CellFormat5[] formats = new CellFormat5[13];
		// Formats 0 and 1 receive identical calls: first arguments 5 and 0, the same integer 8 and
		// the same constant. They are still separate objects, each registered under a different
		// key.
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[2] = format;
		// Throughout the file, method_11(MenuCommand.Code1) runs on a format before any method_115
		// call whose first argument is 1 or 2. Those two calls always come as a pair with the same
		// integer and constant.
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.0);
		format = new CellFormat5(workbook);
		formats[3] = format;
		// In this file, every method_115 call with first argument 0 passes 0.0 as the last value
		// and 0 or 1 as the integer. Most of the paired 1 and 2 calls in this method carry 8
		// instead.
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.method_115(2, ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
		format.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[5] = format;
		// Here method_11(true) is applied to the object returned by method_64, not to the format
		// itself. Formats 5, 6, 7 and 10 take this step first, and each then gets a method_115
		// call with first argument 0.
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_11(MenuCommand.Code1);
		// Format 5 keeps integer 0 and a negative constant in its paired calls, unlike the other
		// paired calls here, which use 8.
		format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, 0.3999755851924192);
		format.method_115(2, ThicknessLevel.Code4, 8, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[8] = format;
		// Format 8 differs from format 9 only in its first arguments, 3 and 4 here against 5, 0
		// and 7 there. Both use "thin" and the same negative constant.
		format.method_114(3, "thin", ThicknessLevel.Code4, 8, -0.249977111117893);
		format.method_114(4, "thin", ThicknessLevel.Code4, 8, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 8, -0.249977111117893);
		format.method_114(0, "thin", ThicknessLevel.Code4, 8, -0.249977111117893);
		format.method_114(7, "thin", ThicknessLevel.Code4, 8, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// This is the only call in the method that passes "double" instead of "thin".
		format.method_114(5, "double", ThicknessLevel.Code4, 8, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 8, -0.249977111117893);
		format.method_115(2, ThicknessLevel.Code4, 8, -0.249977111117893);
		format.method_114(7, "thin", ThicknessLevel.Code4, 8, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[12] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
		// The style is created only after all thirteen formats are complete. It takes the value of
		// workbook.method_168() and the fixed name "PivotStyleMedium6".
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium6");
		// Registration runs in reverse slot order: call k passes formats[12 - k]. So call 0 pairs
		// ColorIndex.Option29 with formats[12], and call 12 pairs Option17 with formats[0]. Every
		// call passes 1 as the middle argument, and each format goes to exactly one key.
		style.method_9(ColorIndex.Option29, 1, formats[12]);
		style.method_9(ColorIndex.Option12, 1, formats[11]);
		style.method_9(ColorIndex.Option10, 1, formats[10]);
		style.method_9(ColorIndex.Option5, 1, formats[9]);
		style.method_9(ColorIndex.Option2, 1, formats[8]);
		style.method_9(ColorIndex.Option4, 1, formats[7]);
		style.method_9(ColorIndex.Option8, 1, formats[6]);
		style.method_9(ColorIndex.Option23, 1, formats[5]);
		style.method_9(ColorIndex.Option3, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);
		// Each call builds fresh formats and a fresh style, so two calls return two separate
		// objects.
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleMedium7" with the same thirteen slots, call order and key mapping as
	/// BuildPivotStyleMedium6. Every integer argument that is 8 there is 9 here, while the 0 and 1
	/// values stay unchanged. The two methods share no code, so an edit to one needs the matching
	/// edit in the other.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleMedium7(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[13];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.0);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.method_115(2, ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.method_114(7, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_11(MenuCommand.Code1);
		// As in Medium6, format 5 keeps integer 0 and a negative constant in its paired calls, so
		// it is left out of the 8-to-9 substitution.
		format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, 0.3999755851924192);
		format.method_115(2, ThicknessLevel.Code4, 9, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_114(3, "thin", ThicknessLevel.Code4, 9, -0.249977111117893);
		format.method_114(4, "thin", ThicknessLevel.Code4, 9, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 9, -0.249977111117893);
		format.method_114(0, "thin", ThicknessLevel.Code4, 9, -0.249977111117893);
		format.method_114(7, "thin", ThicknessLevel.Code4, 9, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_114(5, "double", ThicknessLevel.Code4, 9, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 9, -0.249977111117893);
		format.method_115(2, ThicknessLevel.Code4, 9, -0.249977111117893);
		format.method_114(7, "thin", ThicknessLevel.Code4, 9, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[12] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_114(7, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium7");
		// The key mapping is the same as in Medium6: call k registers formats[12 - k].
		style.method_9(ColorIndex.Option29, 1, formats[12]);
		style.method_9(ColorIndex.Option12, 1, formats[11]);
		style.method_9(ColorIndex.Option10, 1, formats[10]);
		style.method_9(ColorIndex.Option5, 1, formats[9]);
		style.method_9(ColorIndex.Option2, 1, formats[8]);
		style.method_9(ColorIndex.Option4, 1, formats[7]);
		style.method_9(ColorIndex.Option8, 1, formats[6]);
		style.method_9(ColorIndex.Option23, 1, formats[5]);
		style.method_9(ColorIndex.Option3, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleMedium8" from twelve formats. Its keys differ from the Medium6/7 pair:
	/// formats[6] goes under ColorIndex.Option7 rather than Option4, and Option3 is not used. Slots
	/// therefore cannot be copied between the two families one for one.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleMedium8(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[12];
		format = new CellFormat5(workbook);
		formats[0] = format;
		// Formats 0 and 1 are identical. Each is a method_11 call followed by the paired 1 and 2
		// calls with integer 0 and the same negative constant.
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[2] = format;
		// Formats 2 and 4 are also identical: just the method_64 step and a method_115 call with
		// first argument 0 and integer 1.
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_11(MenuCommand.Code1);
		// Format 5 matches format 3 except for the constant in its paired calls,
		// -0.249977111117893 instead of -0.1499984740745262.
		format.method_115(1, ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_115(2, ThicknessLevel.Code4, 0, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// Format 6 gets "medium" on four first arguments (3, 4, 5 and 0), all with integer 0 and
		// one constant. Format 7 below uses only 3 and 4, with a different constant.
		format.method_114(3, "medium", ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_114(4, "medium", ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_114(5, "medium", ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_114(0, "medium", ThicknessLevel.Code4, 0, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.method_114(3, "medium", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.method_114(4, "medium", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		format.method_114(7, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
		// Format 9 mixes line styles: "thin" on first argument 5 with 0.0, then "medium" on 0 with
		// a positive constant, both with integer 1.
		format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 1, 0.499984740745262);
		format.method_115(2, ThicknessLevel.Code4, 1, 0.499984740745262);
		// Format 10 is the only one here that combines the method_64 step, the paired 1 and 2
		// calls and a method_114 call. The paired calls and the method_114 call all use integer 1
		// and 0.499984740745262.
		format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		// As in the other methods, the style is built after every slot is filled. Call k then
		// registers formats[11 - k], from Option29 with formats[11] down to Option17 with
		// formats[0].
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium8");
		style.method_9(ColorIndex.Option29, 1, formats[11]);
		style.method_9(ColorIndex.Option12, 1, formats[10]);
		style.method_9(ColorIndex.Option10, 1, formats[9]);
		style.method_9(ColorIndex.Option5, 1, formats[8]);
		style.method_9(ColorIndex.Option2, 1, formats[7]);
		style.method_9(ColorIndex.Option7, 1, formats[6]);
		style.method_9(ColorIndex.Option8, 1, formats[5]);
		style.method_9(ColorIndex.Option23, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleMedium9" with the same twelve slots and key mapping as
	/// BuildPivotStyleMedium8. Outside the first-argument-0 method_115 calls, every integer here is
	/// 4, where Medium8 uses 0 or 1. Several constants and line styles also differ, so neither
	/// method is a plain substitution of the other.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleMedium9(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[12];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.method_11(MenuCommand.Code1);
		// Formats 0 and 1 are identical, each a method_11 call plus the paired 1 and 2 calls with
		// integer 4.
		format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_11(MenuCommand.Code1);
		format.method_115(1, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.method_115(2, ThicknessLevel.Code4, 4, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_114(3, "medium", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.method_114(4, "medium", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.method_114(5, "medium", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.method_114(0, "medium", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		// Format 7 uses "thin" on first arguments 3 and 4, where format 7 of Medium8 uses
		// "medium".
		format.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format.method_114(7, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		format.method_114(5, "thin", ThicknessLevel.Code4, 4, -0.249977111117893);
		// Format 9 again puts "thin" on 5 and "medium" on 0, but here both share integer 4 and the
		// same negative constant.
		format.method_114(0, "medium", ThicknessLevel.Code4, 4, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.method_64().method_11(true);
		format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
		format.method_11(MenuCommand.Code1);
		// Format 10's paired calls pass 0.0 with integer 4, while its method_114 call uses a
		// negative constant.
		format.method_115(1, ThicknessLevel.Code4, 4, 0.0);
		format.method_115(2, ThicknessLevel.Code4, 4, 0.0);
		format.method_114(5, "medium", ThicknessLevel.Code4, 4, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
		PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium9");
		style.method_9(ColorIndex.Option29, 1, formats[11]);
		style.method_9(ColorIndex.Option12, 1, formats[10]);
		style.method_9(ColorIndex.Option10, 1, formats[9]);
		style.method_9(ColorIndex.Option5, 1, formats[8]);
		style.method_9(ColorIndex.Option2, 1, formats[7]);
		// The mapping matches Medium8 exactly, including Option7 for formats[6], and call k passes
		// formats[11 - k].
		style.method_9(ColorIndex.Option7, 1, formats[6]);
		style.method_9(ColorIndex.Option8, 1, formats[5]);
		style.method_9(ColorIndex.Option23, 1, formats[4]);
		style.method_9(ColorIndex.Option6, 1, formats[3]);
		style.method_9(ColorIndex.Option21, 1, formats[2]);
		style.method_9(ColorIndex.Option16, 1, formats[1]);
		style.method_9(ColorIndex.Option17, 1, formats[0]);
		// The returned style holds all twelve formats. Nothing here stores it, so each call yields
		// a separate style object.
		return style;
	}
}
