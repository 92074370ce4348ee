internal partial class PivotStyleBuilder
{
	internal static PivotTableStyle BuildPivotStyleLight7(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[11];
		format = new CellFormat5(workbook);
		formats[0] = format;
		// formats[0] and formats[1] get identical settings but are separate instances, so changing
		// one leaves the element attached to the other as it was. Every SetBorder and SetColor
		// call in this file passes ThicknessLevel.Code4 as its second argument.
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.0);
		format = new CellFormat5(workbook);
		formats[2] = format;
		// formats[2] through formats[5] set only the bold font and a SetColor(0, …) value. Their
		// third argument alternates between 9 and 1, so formats[2] matches formats[4] and
		// formats[3] matches formats[5].
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 9, 0.0);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 9, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[6] = format;
		// Throughout this file, SetFillPattern(MenuCommand.Code1) is always followed by a
		// SetColor(1, …) and SetColor(2, …) pair with identical arguments. Keep both calls in step
		// when changing either value.
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		// Six SetBorder calls, at indices 3, 4, 5, 0, 8 and 7, share one style string and the same
		// trailing arguments. This is the largest border set in this method; formats[7] keeps only
		// indices 5 and 0 with the same values.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(8, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// formats[8] combines the bold font with a fill whose third argument is 0 and last
		// argument is 0.0. Its borders still use 9, like every other border in this method.
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 0, 0.0);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.0);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 9, 0.0);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 9, 0.0);
		format = new CellFormat5(workbook);
		formats[10] = format;
		// formats[10] carries only a SetColor(0, …) and one SetBorder at index 7. It is attached
		// under ColorIndex.Option29, which every method in this file gives to its last-built
		// format.
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
		// The style is created only after all formats are configured. It receives the workbook's
		// collection from GetTableStyles and a name string matching the method name. A null
		// workbook throws a NullReferenceException here at the latest.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleLight7");
		// Attachment runs from the highest index down, so the pairing reads in reverse: Option29
		// gets formats[10] and Option17 gets formats[0]. Every call passes 1 as the second
		// argument. When a format is added or removed, renumber both the build blocks and these
		// references so each slot is still used exactly once.
		style.AddElement(ColorIndex.Option29, 1, formats[10]);
		style.AddElement(ColorIndex.Option12, 1, formats[9]);
		style.AddElement(ColorIndex.Option10, 1, formats[8]);
		style.AddElement(ColorIndex.Option5, 1, formats[7]);
		style.AddElement(ColorIndex.Option2, 1, formats[6]);
		style.AddElement(ColorIndex.Option8, 1, formats[5]);
		style.AddElement(ColorIndex.Option23, 1, formats[4]);
		style.AddElement(ColorIndex.Option6, 1, formats[3]);
		style.AddElement(ColorIndex.Option21, 1, formats[2]);
		style.AddElement(ColorIndex.Option16, 1, formats[1]);
		style.AddElement(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	internal static PivotTableStyle BuildPivotStyleLight8(Workbook3 workbook)
	{
		// The variable acts as a cursor: each block points it at a new CellFormat5, stores that in
		// the next slot, then configures it. CellFormat5 is a reference type, since it accepts
		// null, so settings applied after the store still reach the stored object.
		CellFormat5 format = null;
		// The array length must equal the number of formats built. One more format without growing
		// the array throws IndexOutOfRangeException, and a slot left unfilled would pass null to
		// AddElement.
		CellFormat5[] formats = new CellFormat5[11];
		format = new CellFormat5(workbook);
		formats[0] = format;
		// formats[0] and formats[3] are identical bold setups. formats[1] and formats[4] share the
		// bold font and the fill but differ in borders: [1] has only index 0 with last argument
		// 0.0, while [4] has indices 5 and 0 at -0.3499862666707358.
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[2] = format;
		// This single index-5 border uses -0.3499862666707358, a literal written out separately in
		// formats[4] and formats[6]. Editing it here does not change those formats.
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format = new CellFormat5(workbook);
		formats[5] = format;
		// formats[5] and formats[6] set the same four border indices (3, 4, 5, 0). They differ
		// only in the last argument: -0.4499954222235786 versus -0.3499862666707358.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 0, -0.4499954222235786);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 0, -0.4499954222235786);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 0, -0.4499954222235786);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.4499954222235786);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
		format = new CellFormat5(workbook);
		formats[7] = format;
		// formats[7] has one border at index 4 with third argument 1. It is attached under
		// ColorIndex.Option1, which BuildPivotStyleLight7 never uses.
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// formats[8] and formats[9] use "medium" on indices 3, 4, 5 and 0 with identical
		// arguments. formats[9] also adds a "thin" border at index 7 with third argument 0 and
		// last argument 0.0.
		format.SetBorder(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetBorder(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// This Option29 format differs from its Light7 counterpart only in the border's trailing
		// arguments: 0 and -0.1499984740745262 here, versus 9 and 0.7999816888943144 there.
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleLight8");
		style.AddElement(ColorIndex.Option29, 1, formats[10]);
		style.AddElement(ColorIndex.Option12, 1, formats[9]);
		style.AddElement(ColorIndex.Option10, 1, formats[8]);
		// Compared with BuildPivotStyleLight7, this list adds Option1 and Option19 and drops
		// Option16 and Option17. The count stays at eleven, matching the array length.
		style.AddElement(ColorIndex.Option1, 1, formats[7]);
		style.AddElement(ColorIndex.Option5, 1, formats[6]);
		style.AddElement(ColorIndex.Option2, 1, formats[5]);
		style.AddElement(ColorIndex.Option8, 1, formats[4]);
		style.AddElement(ColorIndex.Option23, 1, formats[3]);
		style.AddElement(ColorIndex.Option19, 1, formats[2]);
		style.AddElement(ColorIndex.Option6, 1, formats[1]);
		style.AddElement(ColorIndex.Option21, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleLight9" like BuildPivotStyleLight8 but with twelve formats; the extra
	/// option, Option24, receives formats[2]. Most fills and borders pass 4 as the third argument.
	/// The bold formats keep SetColor(0, …) at 1 and 0.0.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleLight9(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[12];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		// This fill pair (4, 0.7999816888943144) is repeated in formats[3]. formats[1] then adds
		// one thin index-0 border whose third argument is 0, not 4.
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[2] = format;
		// formats[2] and formats[3] are identical single-border formats at index 5. They are
		// attached under different options, Option24 and Option19, so either can be changed
		// without touching the other.
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[6] = format;
		// formats[6] and formats[7] set the same four thin borders. formats[6] uses last argument
		// 0.0 and formats[7] uses 0.5999938962981048.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.0);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[8] = format;
		// formats[8] has a single border at index 4 and is attached under Option1, as formats[7]
		// is in BuildPivotStyleLight8.
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 4, 0.0);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// formats[9] and formats[10] repeat the Light8 pattern of four "medium" borders, here with
		// 4 and 0.0. formats[10] adds a thin index-7 border whose third argument is 0.
		format.SetBorder(3, "medium", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(4, "medium", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 4, 0.0);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetBorder(3, "medium", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(4, "medium", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 4, 0.0);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[11] = format;
		// Unlike every other Option29 format in this file, SetColor(0, …) here passes 4 with a
		// negative last argument rather than 1 with 0.0.
		format.SetColor(0, ThicknessLevel.Code4, 4, -0.249977111117893);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 4, 0.7999816888943144);
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleLight9");
		// Twelve AddElement calls cover the twelve slots: formats[11] pairs with Option29 and
		// formats[0] with Option21.
		style.AddElement(ColorIndex.Option29, 1, formats[11]);
		style.AddElement(ColorIndex.Option12, 1, formats[10]);
		style.AddElement(ColorIndex.Option10, 1, formats[9]);
		style.AddElement(ColorIndex.Option1, 1, formats[8]);
		style.AddElement(ColorIndex.Option5, 1, formats[7]);
		style.AddElement(ColorIndex.Option2, 1, formats[6]);
		style.AddElement(ColorIndex.Option8, 1, formats[5]);
		style.AddElement(ColorIndex.Option23, 1, formats[4]);
		style.AddElement(ColorIndex.Option19, 1, formats[3]);
		style.AddElement(ColorIndex.Option24, 1, formats[2]);
		style.AddElement(ColorIndex.Option6, 1, formats[1]);
		style.AddElement(ColorIndex.Option21, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleMedium1" from thirteen formats, the largest array in this file. Its option
	/// list is Light7's list plus Option4 and Option3, attached from formats[12] down to
	/// formats[0]. Fills pass 0 or 1 as the third argument, and this is the only method here using
	/// a "double" border.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleMedium1(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[13];
		format = new CellFormat5(workbook);
		formats[0] = format;
		// formats[0] and formats[1] are identical: thin borders at indices 5 and 0 with third
		// argument 0 and last argument -0.1499984740745262.
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[2] = format;
		// formats[2] and formats[3] both fill and border index 0. formats[3] differs in three
		// ways: it sets SetColor(0, …) with third argument 0, uses fill value -0.3499862666707358
		// instead of -0.1499984740745262, and adds an index-7 border.
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[5] = format;
		// formats[5] through formats[7] are bold. formats[5] and formats[6] differ in the
		// SetColor(0, …) third argument (1 versus 0) and in the fill's last argument. formats[7]
		// keeps formats[6]'s font and colour call but has no fill.
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 0, -0.3499862666707358);
		format.SetColor(2, ThicknessLevel.Code4, 0, -0.3499862666707358);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format = new CellFormat5(workbook);
		formats[8] = format;
		// formats[8] borders indices 3 and 4, and formats[9] borders indices 5, 0 and 7. All of
		// them use third argument 1 and last argument 0.499984740745262.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// This is the only "double" border in the file: index 5 on a bold format, attached under
		// Option10.
		format.SetBorder(5, "double", ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		// formats[11], attached under Option12, fills with the same (1, 0.499984740745262) pair
		// used by the borders of formats[8] through formats[10].
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetColor(2, ThicknessLevel.Code4, 1, 0.499984740745262);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
		format = new CellFormat5(workbook);
		formats[12] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// formats[12] repeats BuildPivotStyleLight8's formats[10] exactly. That is SetColor(0, …)
		// with 1 and 0.0, plus a thin index-7 border with 0 and -0.1499984740745262.
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium1");
		style.AddElement(ColorIndex.Option29, 1, formats[12]);
		style.AddElement(ColorIndex.Option12, 1, formats[11]);
		style.AddElement(ColorIndex.Option10, 1, formats[10]);
		style.AddElement(ColorIndex.Option5, 1, formats[9]);
		style.AddElement(ColorIndex.Option2, 1, formats[8]);
		// Option4 and Option3 are attached only in this method within the file.
		style.AddElement(ColorIndex.Option4, 1, formats[7]);
		style.AddElement(ColorIndex.Option8, 1, formats[6]);
		style.AddElement(ColorIndex.Option23, 1, formats[5]);
		style.AddElement(ColorIndex.Option3, 1, formats[4]);
		style.AddElement(ColorIndex.Option6, 1, formats[3]);
		style.AddElement(ColorIndex.Option21, 1, formats[2]);
		style.AddElement(ColorIndex.Option16, 1, formats[1]);
		style.AddElement(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleMedium10" from twelve formats. Its body matches BuildPivotStyleMedium11
	/// and BuildPivotStyleMedium12 line for line, except the name and the third argument of each
	/// fill and border: 5 here, 6 and 7 there. A structural edit made to one leaves the three out
	/// of step unless it is repeated.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleMedium10(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[12];
		format = new CellFormat5(workbook);
		formats[0] = format;
		// formats[0] and formats[1] are identical fills, and formats[3] repeats that fill with the
		// bold font. formats[5] uses the same fill layout with last argument 0.5999938962981048.
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// The four "medium" borders reuse formats[5]'s fill arguments (5, 0.5999938962981048). The
		// format is attached under Option7, which none of the Light methods use.
		format.SetBorder(3, "medium", ThicknessLevel.Code4, 5, 0.5999938962981048);
		format.SetBorder(4, "medium", ThicknessLevel.Code4, 5, 0.5999938962981048);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 5, 0.5999938962981048);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 5, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		// formats[7] borders indices 3 and 4, and formats[8] borders indices 5, 0 and 7. This is
		// the same split as formats[8] and formats[9] in BuildPivotStyleMedium1, here at
		// 0.3999755851924192.
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// This format mixes styles: index 5 is "thin" and index 0 is "medium", both with last
		// argument -0.249977111117893.
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 5, -0.249977111117893);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 5, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.GetFont().SetBold(true);
		// formats[10] sets SetColor(0, …) with third argument 0 and a fill with last argument 0.0.
		// It adds a "medium" index-5 border carrying the negative value from formats[9].
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 5, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 5, 0.0);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 5, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[11] = format;
		// formats[11] has only SetColor(0, …) and no border, unlike the Option29 formats of the
		// Light methods and Medium1.
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// The twelve options are Light7's list plus Option7, attached from formats[11] down to
		// formats[0].
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium10");
		style.AddElement(ColorIndex.Option29, 1, formats[11]);
		style.AddElement(ColorIndex.Option12, 1, formats[10]);
		style.AddElement(ColorIndex.Option10, 1, formats[9]);
		style.AddElement(ColorIndex.Option5, 1, formats[8]);
		style.AddElement(ColorIndex.Option2, 1, formats[7]);
		style.AddElement(ColorIndex.Option7, 1, formats[6]);
		style.AddElement(ColorIndex.Option8, 1, formats[5]);
		style.AddElement(ColorIndex.Option23, 1, formats[4]);
		style.AddElement(ColorIndex.Option6, 1, formats[3]);
		style.AddElement(ColorIndex.Option21, 1, formats[2]);
		style.AddElement(ColorIndex.Option16, 1, formats[1]);
		style.AddElement(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleMedium11", the same sequence as BuildPivotStyleMedium10 with 6 as the
	/// third argument of every fill and border. The SetColor(0, …) calls keep 1 or 0, exactly as in
	/// Medium10.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleMedium11(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[12];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 6, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 6, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// As in Medium10, the four "medium" borders reuse the preceding fill's last argument,
		// 0.5999938962981048.
		format.SetBorder(3, "medium", ThicknessLevel.Code4, 6, 0.5999938962981048);
		format.SetBorder(4, "medium", ThicknessLevel.Code4, 6, 0.5999938962981048);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 6, 0.5999938962981048);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 6, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// Index 5 "thin" and index 0 "medium" in one format, matching Medium10's formats[9] apart
		// from the third argument.
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 6, -0.249977111117893);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 6, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 6, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 6, 0.0);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 6, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// The option list and slot pairing equal BuildPivotStyleMedium10's, so the two styles
		// differ only in the name and those third arguments.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium11");
		style.AddElement(ColorIndex.Option29, 1, formats[11]);
		style.AddElement(ColorIndex.Option12, 1, formats[10]);
		style.AddElement(ColorIndex.Option10, 1, formats[9]);
		style.AddElement(ColorIndex.Option5, 1, formats[8]);
		style.AddElement(ColorIndex.Option2, 1, formats[7]);
		style.AddElement(ColorIndex.Option7, 1, formats[6]);
		style.AddElement(ColorIndex.Option8, 1, formats[5]);
		style.AddElement(ColorIndex.Option23, 1, formats[4]);
		style.AddElement(ColorIndex.Option6, 1, formats[3]);
		style.AddElement(ColorIndex.Option21, 1, formats[2]);
		style.AddElement(ColorIndex.Option16, 1, formats[1]);
		style.AddElement(ColorIndex.Option17, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds "PivotStyleMedium12", the third copy of the Medium10 layout. It uses 7 as the third
	/// argument of every fill and border and the same twelve-option pairing.
	/// </summary>
	internal static PivotTableStyle BuildPivotStyleMedium12(Workbook3 workbook)
	{
		CellFormat5 format = null;
		CellFormat5[] formats = new CellFormat5[12];
		format = new CellFormat5(workbook);
		formats[0] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[1] = format;
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[2] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[3] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
		format = new CellFormat5(workbook);
		formats[4] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format = new CellFormat5(workbook);
		formats[5] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[6] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// formats[6] stays bold with four "medium" borders. It is attached under Option7, like its
		// counterparts in Medium10 and Medium11.
		format.SetBorder(3, "medium", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.SetBorder(4, "medium", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 7, 0.5999938962981048);
		format = new CellFormat5(workbook);
		formats[7] = format;
		format.SetBorder(3, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(4, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[8] = format;
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(0, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format.SetBorder(7, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
		format = new CellFormat5(workbook);
		formats[9] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// The thin/medium mix here and the filled formats[10] below carry -0.249977111117893, as
		// they do in Medium10, Medium11 and Medium12.
		format.SetBorder(5, "thin", ThicknessLevel.Code4, 7, -0.249977111117893);
		format.SetBorder(0, "medium", ThicknessLevel.Code4, 7, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[10] = format;
		format.GetFont().SetBold(true);
		format.SetColor(0, ThicknessLevel.Code4, 0, 0.0);
		format.SetFillPattern(MenuCommand.Code1);
		format.SetColor(1, ThicknessLevel.Code4, 7, 0.0);
		format.SetColor(2, ThicknessLevel.Code4, 7, 0.0);
		format.SetBorder(5, "medium", ThicknessLevel.Code4, 7, -0.249977111117893);
		format = new CellFormat5(workbook);
		formats[11] = format;
		format.SetColor(0, ThicknessLevel.Code4, 1, 0.0);
		// The style is built last and filled from formats[11] down to formats[0]. Each of the
		// twelve slots appears in exactly one AddElement call.
		PivotTableStyle style = new PivotTableStyle(workbook.GetTableStyles(), "PivotStyleMedium12");
		style.AddElement(ColorIndex.Option29, 1, formats[11]);
		style.AddElement(ColorIndex.Option12, 1, formats[10]);
		style.AddElement(ColorIndex.Option10, 1, formats[9]);
		style.AddElement(ColorIndex.Option5, 1, formats[8]);
		style.AddElement(ColorIndex.Option2, 1, formats[7]);
		style.AddElement(ColorIndex.Option7, 1, formats[6]);
		style.AddElement(ColorIndex.Option8, 1, formats[5]);
		style.AddElement(ColorIndex.Option23, 1, formats[4]);
		style.AddElement(ColorIndex.Option6, 1, formats[3]);
		style.AddElement(ColorIndex.Option21, 1, formats[2]);
		style.AddElement(ColorIndex.Option16, 1, formats[1]);
		style.AddElement(ColorIndex.Option17, 1, formats[0]);
		return style;
	}
}
