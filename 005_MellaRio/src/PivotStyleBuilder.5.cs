internal partial class PivotStyleBuilder
{
    /// <summary>
    /// Builds the "PivotStyleLight10" table style from twelve CellFormat5 slots. Each slot is
    /// created against the given workbook and configured by a short run of method_64, method_11,
    /// method_114 and method_115 calls. The whole set is then registered on a new PivotTableStyle
    /// through method_9, each slot under its own ColorIndex key. Every call creates new format
    /// objects and a new style, and nothing is cached here. Apart from the style name, the integer
    /// 5 that recurs as a fourth argument is the only thing separating this builder from the
    /// Light11 to Light14 builders below.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight10(Workbook3 workbook)
    {
        CellFormat5 format = null;
        // The array length must equal the number of slots filled and registered below. Indices 0
        // to 11 are each assigned exactly once, so adding a thirteenth slot without enlarging the
        // array throws IndexOutOfRangeException at its assignment.
        CellFormat5[] formats = new CellFormat5[12];
        // Slot 0 gets only two calls: method_64().method_11(true) and method_115(0, Code4, 1, 0).
        // Slot 4 further down is built by the same two calls but is a separate object, so an edit
        // meant for both has to be made in both places.
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        // Slot 1 opens with the same two calls as slot 0 and then adds
        // method_11(MenuCommand.Code1) before two method_115 calls with first arguments 1 and 2.
        // Throughout this file, every method_115 call with first argument 1 or 2 comes after a
        // method_11(MenuCommand.Code1) call on the same format.
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        // This closing method_114 call passes 0, 0 as its last two arguments instead of the
        // variant value 5. It keeps those zeros in every Light10 to Light14 builder.
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0);
        // Slots 2 and 3 each receive one identical "thin" method_114 call with first argument 5.
        // They are registered under different keys, Option24 and Option19, so changing only one of
        // them makes the two keys differ.
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        // Slot 5 starts exactly like slot 1 but ends differently. It has two "thin" method_114
        // calls, with first arguments 5 and 0, that both take 5 and 0.5999938962981048, where slot
        // 1 has a single call with 0, 0.
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        // Slots 6 and 7 each get four "thin" method_114 calls with first arguments 3, 4, 5 and 0.
        // They differ only in the last argument, which is 0 for slot 6 and 0.5999938962981048 for
        // slot 7.
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, 0);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        // Slot 8 keeps just one of slot 6's four calls, the one with first argument 4, and nothing
        // else.
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0);
        // Slots 9 and 10 both pair the slot 0 calls with four "medium" method_114 calls (first
        // arguments 3, 4, 5, 0). Slot 10 then adds a fifth, "thin" call with first argument 7 and
        // zeros in the last two positions, which is the only difference between them.
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 5, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 5, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 5, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 5, 0);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 5, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 5, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 5, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 5, 0);
        format.method_114(7, "thin", ThicknessLevel.Code4, 0, 0);
        // Slot 11 is the only slot here whose method_115 call has a negative last argument,
        // -0.249977111117893. Its method_114 call with first argument 7 takes 5 and
        // 0.7999816888943144, where slot 10's takes 0 and 0.
        format = new CellFormat5(workbook);
        formats[11] = format;
        format.method_115(0, ThicknessLevel.Code4, 5, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        // The style is created from workbook.method_168() and the fixed name "PivotStyleLight10".
        // The string is independent of the method name, so renaming either one leaves the other
        // unchanged.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight10");
        // Slots are registered from 11 down to 0, each under a distinct ColorIndex key and always
        // with 1 as the middle argument. For example, formats[11] goes under Option29, formats[6]
        // under Option2 and formats[0] under Option21. Swapping a slot index on any of these lines
        // attaches that format to a different key.
        style.method_9(ColorIndex.Option29, 1, formats[11]);
        style.method_9(ColorIndex.Option12, 1, formats[10]);
        style.method_9(ColorIndex.Option10, 1, formats[9]);
        style.method_9(ColorIndex.Option1, 1, formats[8]);
        style.method_9(ColorIndex.Option5, 1, formats[7]);
        style.method_9(ColorIndex.Option2, 1, formats[6]);
        style.method_9(ColorIndex.Option8, 1, formats[5]);
        style.method_9(ColorIndex.Option23, 1, formats[4]);
        style.method_9(ColorIndex.Option19, 1, formats[3]);
        style.method_9(ColorIndex.Option24, 1, formats[2]);
        style.method_9(ColorIndex.Option6, 1, formats[1]);
        style.method_9(ColorIndex.Option21, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Repeats CreatePivotStyleLight10 slot for slot and key for key, with 6 wherever that method
    /// passes 5, and registers the result as "PivotStyleLight11". The 1 in method_115(0, Code4, 1,
    /// 0) and the zeros in the slot 1 and slot 10 method_114 calls stay as they are. Any structural
    /// edit to one Light10 to Light14 builder has to be repeated in the other four to keep them in
    /// step.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight11(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[12];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        // The variant value shows up here for the first time: 6 in this builder, against 5, 7, 8
        // and 9 in the Light10, Light12, Light13 and Light14 builders.
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        // As in every variant, slot 5 pairs the variant value with 0.5999938962981048 on both of
        // its method_114 calls.
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0);
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 6, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 6, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 6, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 6, 0);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 6, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 6, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 6, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 6, 0);
        // This "thin" call with first argument 7 keeps 0 as its fourth argument, unlike the
        // surrounding "medium" calls, which take 6.
        format.method_114(7, "thin", ThicknessLevel.Code4, 0, 0);
        format = new CellFormat5(workbook);
        formats[11] = format;
        // Slot 11's method_115 call combines the variant value 6 with the negative
        // -0.249977111117893, just as Light10 combines 5 with it.
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight11");
        // Registration order and key mapping match Light10 exactly: Option29 takes formats[11],
        // Option12 takes formats[10], and so on down to Option21 taking formats[0].
        style.method_9(ColorIndex.Option29, 1, formats[11]);
        style.method_9(ColorIndex.Option12, 1, formats[10]);
        style.method_9(ColorIndex.Option10, 1, formats[9]);
        style.method_9(ColorIndex.Option1, 1, formats[8]);
        style.method_9(ColorIndex.Option5, 1, formats[7]);
        style.method_9(ColorIndex.Option2, 1, formats[6]);
        style.method_9(ColorIndex.Option8, 1, formats[5]);
        style.method_9(ColorIndex.Option23, 1, formats[4]);
        style.method_9(ColorIndex.Option19, 1, formats[3]);
        style.method_9(ColorIndex.Option24, 1, formats[2]);
        style.method_9(ColorIndex.Option6, 1, formats[1]);
        style.method_9(ColorIndex.Option21, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Identical to CreatePivotStyleLight10 except that 7 replaces every 5 and the style is named
    /// "PivotStyleLight12". The slot count, call order within each slot and ColorIndex keys are all
    /// the same.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight12(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[12];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        // Slot 1's two method_115 calls carry the variant value 7, while its method_114 call below
        // still uses 0, 0.
        format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        // Slot 6 passes 7 with a last argument of 0 on all four of its calls. Slot 7 repeats those
        // calls with 0.5999938962981048 instead.
        format.method_114(3, "thin", ThicknessLevel.Code4, 7, 0);
        format.method_114(4, "thin", ThicknessLevel.Code4, 7, 0);
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(4, "thin", ThicknessLevel.Code4, 7, 0);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 7, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 7, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 7, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 7, 0);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 7, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 7, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 7, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 7, 0);
        // The "thin" call with first argument 7 is what distinguishes slot 10 from slot 9 here, as
        // in the other variants.
        format.method_114(7, "thin", ThicknessLevel.Code4, 0, 0);
        format = new CellFormat5(workbook);
        formats[11] = format;
        // Slot 11 again pairs the variant value, here 7, with -0.249977111117893 on method_115 and
        // with 0.7999816888943144 on method_114.
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        // The name string "PivotStyleLight12" is the only literal besides 7 that differs from the
        // Light10 builder.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight12");
        style.method_9(ColorIndex.Option29, 1, formats[11]);
        style.method_9(ColorIndex.Option12, 1, formats[10]);
        style.method_9(ColorIndex.Option10, 1, formats[9]);
        style.method_9(ColorIndex.Option1, 1, formats[8]);
        style.method_9(ColorIndex.Option5, 1, formats[7]);
        style.method_9(ColorIndex.Option2, 1, formats[6]);
        style.method_9(ColorIndex.Option8, 1, formats[5]);
        style.method_9(ColorIndex.Option23, 1, formats[4]);
        style.method_9(ColorIndex.Option19, 1, formats[3]);
        style.method_9(ColorIndex.Option24, 1, formats[2]);
        style.method_9(ColorIndex.Option6, 1, formats[1]);
        style.method_9(ColorIndex.Option21, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Identical to CreatePivotStyleLight10 except that 8 replaces every 5 and the style is named
    /// "PivotStyleLight13". All twelve slots and their ColorIndex keys are unchanged.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight13(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[12];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        // The variant value 8 first appears on slot 1's method_115 calls with first arguments 1
        // and 2, following the method_11(MenuCommand.Code1) call.
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 8, 0);
        format.method_114(4, "thin", ThicknessLevel.Code4, 8, 0);
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(4, "thin", ThicknessLevel.Code4, 8, 0);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        // Slot 9's four "medium" calls each take 8 and 0. Slot 10 below repeats them before its
        // extra "thin" call.
        format.method_114(3, "medium", ThicknessLevel.Code4, 8, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 8, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 8, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 8, 0);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 8, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 8, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 8, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 8, 0);
        format.method_114(7, "thin", ThicknessLevel.Code4, 0, 0);
        format = new CellFormat5(workbook);
        formats[11] = format;
        // Slot 11 uses 8 together with the same negative last argument that every Light10 to
        // Light14 variant puts here.
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
        // Registered under the literal "PivotStyleLight13" with the same eleven-to-zero slot order
        // as the other variants.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight13");
        style.method_9(ColorIndex.Option29, 1, formats[11]);
        style.method_9(ColorIndex.Option12, 1, formats[10]);
        style.method_9(ColorIndex.Option10, 1, formats[9]);
        style.method_9(ColorIndex.Option1, 1, formats[8]);
        style.method_9(ColorIndex.Option5, 1, formats[7]);
        style.method_9(ColorIndex.Option2, 1, formats[6]);
        style.method_9(ColorIndex.Option8, 1, formats[5]);
        style.method_9(ColorIndex.Option23, 1, formats[4]);
        style.method_9(ColorIndex.Option19, 1, formats[3]);
        style.method_9(ColorIndex.Option24, 1, formats[2]);
        style.method_9(ColorIndex.Option6, 1, formats[1]);
        style.method_9(ColorIndex.Option21, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Identical to CreatePivotStyleLight10 except that 9 replaces every 5 and the style is named
    /// "PivotStyleLight14". It is the last of the five twelve-slot builders that differ only in
    /// that value.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight14(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[12];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        // Slot 1 takes the variant value 9 on both method_115 calls, and 0.7999816888943144 stays
        // the same as in the other variants.
        format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        // Slot 6's four "thin" calls take 9 and 0, and slot 8 reuses only the call with first
        // argument 4.
        format.method_114(3, "thin", ThicknessLevel.Code4, 9, 0);
        format.method_114(4, "thin", ThicknessLevel.Code4, 9, 0);
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(4, "thin", ThicknessLevel.Code4, 9, 0);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 9, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 9, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 9, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 9, 0);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 9, 0);
        format.method_114(4, "medium", ThicknessLevel.Code4, 9, 0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 9, 0);
        format.method_114(0, "medium", ThicknessLevel.Code4, 9, 0);
        format.method_114(7, "thin", ThicknessLevel.Code4, 0, 0);
        format = new CellFormat5(workbook);
        formats[11] = format;
        // Slot 11 pairs 9 with -0.249977111117893 on method_115, matching the pattern of every
        // variant from Light10 on.
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 9, 0.7999816888943144);
        // Keys run exactly as in Light10, from Option29 for formats[11] down to Option21 for
        // formats[0].
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight14");
        style.method_9(ColorIndex.Option29, 1, formats[11]);
        style.method_9(ColorIndex.Option12, 1, formats[10]);
        style.method_9(ColorIndex.Option10, 1, formats[9]);
        style.method_9(ColorIndex.Option1, 1, formats[8]);
        style.method_9(ColorIndex.Option5, 1, formats[7]);
        style.method_9(ColorIndex.Option2, 1, formats[6]);
        style.method_9(ColorIndex.Option8, 1, formats[5]);
        style.method_9(ColorIndex.Option23, 1, formats[4]);
        style.method_9(ColorIndex.Option19, 1, formats[3]);
        style.method_9(ColorIndex.Option24, 1, formats[2]);
        style.method_9(ColorIndex.Option6, 1, formats[1]);
        style.method_9(ColorIndex.Option21, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Builds "PivotStyleLight15" from eleven slots instead of twelve and registers them under a
    /// partly different set of keys. Option16, Option17 and Option7 appear here, while Option29,
    /// Option1, Option19 and Option24 from the twelve-slot builders do not. Apart from the
    /// method_115(0, Code4, 1, 0) calls, every fourth argument is 0 except in slot 5, which uses 1.
    /// Slot 5 also holds the only positive non-zero last argument in the method.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight15(Workbook3 workbook)
    {
        CellFormat5 format = null;
        // Eleven entries, indices 0 to 10, each assigned once here and registered once below. The
        // array length and the registration list have to change together.
        CellFormat5[] formats = new CellFormat5[11];
        // Slots 0 and 1 are built by identical calls: method_11(MenuCommand.Code1), two method_115
        // calls with -0.1499984740745262, and one "thin" method_114 call with first argument 0 and
        // -0.3499862666707358. They are registered under Option17 and Option16.
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        // Slots 2 and 4 carry only the method_64().method_11(true) and method_115(0, Code4, 1, 0)
        // calls. Slot 3 between them adds the same method_114 call used on slots 0 and 1.
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        // Slot 5 follows the slot 2 calls with two "thin" method_114 calls (first arguments 5 and
        // 0) that take 1 and 0.499984740745262.
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        // Slots 6 and 8 are built identically from method_11(MenuCommand.Code1) and two method_115
        // calls with -0.1499984740745262. Slot 7 adds two "thin" method_114 calls with first
        // arguments 3 and 4 and last argument -0.249977111117893.
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
        format.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        // Slots 9 and 10 combine the slot 2 calls with the slot 6 calls, then add one "thin"
        // method_114 call carrying -0.3499862666707358. The only difference between them is that
        // call's first argument: 5 for slot 9 and 0 for slot 10.
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        // Registration runs from formats[10] under Option12 down to formats[0] under Option17.
        // Option7 takes formats[6], and the middle argument is 1 on every line, as in the
        // twelve-slot builders.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight15");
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
    /// Uses the same eleven-slot layout and the same ColorIndex keys as CreatePivotStyleLight15,
    /// slot for slot. Slots 0, 1, 3, 5, 9 and 10 use 4 as the fourth argument, with last arguments
    /// 0.7999816888943144, 0.3999755851924192 or 0 in place of Light15's values. Slots 2, 4, 6, 7
    /// and 8 are built by exactly the calls Light15 uses.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight16(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[11];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_11(MenuCommand.Code1);
        // Slots 0 and 1 remain identical to each other, as in Light15, but take 4 with
        // 0.7999816888943144 on method_115 and 4 with 0.3999755851924192 on method_114.
        format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        // Slot 3's extra method_114 call takes the same 4 and 0.3999755851924192 as the one on
        // slots 0 and 1.
        format.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        // Slot 5 passes 4 and 0 to both method_114 calls, where Light15's slot 5 passes 1 and
        // 0.499984740745262.
        format.method_114(5, "thin", ThicknessLevel.Code4, 4, 0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 4, 0);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_11(MenuCommand.Code1);
        // Slots 6 to 8 are copied unchanged from CreatePivotStyleLight15, including the 0 fourth
        // arguments and negative last arguments, so they do not use the value 4 found in the other
        // configured slots.
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
        format.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
        // Slot 9's method_114 call takes first argument 5 and slot 10's takes 0, the same split as
        // in Light15. Here 4 and 0.3999755851924192 replace 0 and -0.3499862666707358.
        format.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight16");
        // Keys and slot indices match CreatePivotStyleLight15 line for line: Option12 takes
        // formats[10], Option7 takes formats[6] and Option17 takes formats[0].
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
}
