internal partial class PivotStyleBuilder {
    /// <summary>
    /// Builds the Medium13 pivot style from 12 CellFormat5 objects, each configured and then
    /// registered on a new PivotTableStyle under one ColorIndex option. It differs from Medium14
    /// only in passing 8 where Medium14 passes 9, and in the name.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium13(Workbook3 workbook) {
        CellFormat5 format = null;
        // 0xc gives 12 slots, indices 0 to 11, and every one is filled below. Adding an element
        // means raising this size first, or the assignment throws IndexOutOfRangeException.
        var formats = new CellFormat5[0xc];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // In every format in this file, method_11(MenuCommand.Code1) comes before the method_115
        // calls whose first argument is 1 or 2. No format makes those two calls without it.
        format.method_11(MenuCommand.Code1);
        // The fractional arguments are kept at full precision. 0.7999816888943144 is close to 0.8
        // but not equal, so rounding any of these literals changes the stored value.
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        // Each element gets its own CellFormat5 even when its settings equal another slot's, as
        // formats[0] and formats[1] do here. Editing one slot therefore never alters another.
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[2] = format;
        // Every method_64().method_11(true) in this file is followed directly by method_115 with
        // first argument 0.
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        // This slot sets "medium" on indices 3, 4, 5 and 0, all with 0.5999938962981048. That is
        // the same value formats[5] passes to method_115 for 1 and 2.
        format.method_114(3, "medium", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(4, "medium", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(5, "medium", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(0, "medium", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        // formats[7] and formats[8] both use "thin" with 0.3999755851924192. They split the
        // indices between them: 3 and 4 here, and 5, 0 and 7 in the next slot.
        format.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        // Index 7 appears only in this slot of Medium13 and Medium14. The 13-slot builders use 8
        // in formats[12] instead.
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
        format.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        // Both calls share -0.249977111117893 but differ in style string: "thin" on index 5 and
        // "medium" on index 0.
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, -0.249977111117893);
        format.method_114(0, "medium", ThicknessLevel.Code4, 8, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        // Unlike every other method_115 call with first argument 0 in Medium13, this one passes 0
        // rather than 1 as its third argument.
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.0);
        // formats[10] adds "medium" on index 5 with the same negative value that formats[9] uses.
        format.method_114(5, "medium", ThicknessLevel.Code4, 8, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[11] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        // The style is created from the same workbook every CellFormat5 above was built with. The
        // name string must stay "PivotStyleMedium13", matching the method; the six builders differ
        // in this string.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium13");
        // Registration runs from the highest slot down to formats[0]. Each slot is passed exactly
        // once, and the second argument is 1 in every call in this file.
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
    /// Same layout, slot order and option mapping as Medium13, with 9 in place of 8 as the third
    /// argument. Slots passing 1 or 0 there are unchanged, so the two methods must be kept in step.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium14(Workbook3 workbook) {
        CellFormat5 format = null;
        // Same 12-slot size as Medium13; indices 0 to 11 are all filled.
        var formats = new CellFormat5[0xc];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_114(3, "medium", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_114(4, "medium", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_114(5, "medium", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_114(0, "medium", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
        format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
        format.method_114(7, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, -0.249977111117893);
        format.method_114(0, "medium", ThicknessLevel.Code4, 9, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.0);
        format.method_114(5, "medium", ThicknessLevel.Code4, 9, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[11] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium14");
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
    /// Builds Medium15 with 13 slots. Slots 6 to 9 and 12 pass 0 as the third argument and use
    /// negative fractional values. This method is therefore not Medium16 with one number swapped,
    /// although slots 0 to 5, 10 and 11 match Medium16 exactly.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium15(Workbook3 workbook) {
        CellFormat5 format = null;
        // 0xd gives 13 slots, indices 0 to 12. That is one more than Medium13 and Medium14 because
        // this family also registers Option25.
        var formats = new CellFormat5[0xd];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // formats[0] and formats[1] are identical, both "thin" on indices 5 and 0 with 1 and 0.0,
        // but stay separate instances under Option17 and Option16.
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        // This slot and formats[5] pass 0.499984740745262 where formats[2] and formats[4] pass
        // 0.0. That value is the only difference between each pair.
        format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        // Only index 0 is given here, with "thin" and -0.249977111117893.
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        // formats[7] pairs -0.249977111117893 on the method_115 calls with -0.3499862666707358 on
        // the method_114 calls for 3, 4 and 5.
        format.method_115(1, ThicknessLevel.Code4, 0, -0.249977111117893);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.249977111117893);
        format.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        format.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        format.method_114(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
        format.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(5, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.0);
        // method_113 takes just an index and the string "none". Slots 10 and 11 pass it for
        // indices 3, 4 and 8 and make no method_114 calls.
        format.method_113(3, "none");
        format.method_113(4, "none");
        format.method_113(8, "none");
        format = new CellFormat5(workbook);
        formats[11] = format;
        // formats[11] repeats formats[10] exactly. It is registered under Option12, while
        // formats[10] goes to Option10.
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.0);
        format.method_113(3, "none");
        format.method_113(4, "none");
        format.method_113(8, "none");
        format = new CellFormat5(workbook);
        formats[12] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        // The method_115 calls for 1 and 2 take -0.0499893185216834, while the method_114 calls
        // for 3, 4 and 8 take -0.1499984740745262.
        format.method_115(1, ThicknessLevel.Code4, 0, -0.0499893185216834);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.0499893185216834);
        format.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(8, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
        // The name must stay "PivotStyleMedium15"; it is the only place this method's identity is
        // recorded on the style.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium15");
        style.method_9(ColorIndex.Option29, 1, formats[12]);
        style.method_9(ColorIndex.Option12, 1, formats[11]);
        style.method_9(ColorIndex.Option10, 1, formats[10]);
        style.method_9(ColorIndex.Option5, 1, formats[9]);
        style.method_9(ColorIndex.Option2, 1, formats[8]);
        style.method_9(ColorIndex.Option7, 1, formats[7]);
        style.method_9(ColorIndex.Option8, 1, formats[6]);
        style.method_9(ColorIndex.Option23, 1, formats[5]);
        style.method_9(ColorIndex.Option6, 1, formats[4]);
        style.method_9(ColorIndex.Option21, 1, formats[3]);
        // This Option25 registration exists only in the 13-slot builders. From here down, each
        // option takes a format index one higher than in Medium13 and Medium14: Option21 gets
        // formats[3] here but formats[2] there. Check the index when copying a block between the
        // two families.
        style.method_9(ColorIndex.Option25, 1, formats[2]);
        style.method_9(ColorIndex.Option16, 1, formats[1]);
        style.method_9(ColorIndex.Option17, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Medium16, 17 and 18 are identical except for the third argument in slots 6 to 9 and 12: 4, 5
    /// and 6 respectively. Their other slots match Medium15 exactly.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium16(Workbook3 workbook) {
        CellFormat5 format = null;
        var formats = new CellFormat5[0xd];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        // Slots 6 to 9 and 12 carry the 4 that Medium17 and Medium18 replace with 5 and 6. The
        // remaining slots use 1 or 0 and are shared by all three.
        format.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 4, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 4, 0.5999938962981048);
        // The method_115 calls in this slot use 0.5999938962981048, and its method_114 calls use
        // 0.3999755851924192. Slots 8, 9 and 12 shift both up one step to 0.7999816888943144 and
        // 0.5999938962981048.
        format.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
        format.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.0);
        format.method_113(3, "none");
        format.method_113(4, "none");
        format.method_113(8, "none");
        format = new CellFormat5(workbook);
        formats[11] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.0);
        format.method_113(3, "none");
        format.method_113(4, "none");
        format.method_113(8, "none");
        format = new CellFormat5(workbook);
        formats[12] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 4, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
        format.method_114(8, "thin", ThicknessLevel.Code4, 4, 0.5999938962981048);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium16");
        style.method_9(ColorIndex.Option29, 1, formats[12]);
        style.method_9(ColorIndex.Option12, 1, formats[11]);
        style.method_9(ColorIndex.Option10, 1, formats[10]);
        style.method_9(ColorIndex.Option5, 1, formats[9]);
        style.method_9(ColorIndex.Option2, 1, formats[8]);
        style.method_9(ColorIndex.Option7, 1, formats[7]);
        style.method_9(ColorIndex.Option8, 1, formats[6]);
        style.method_9(ColorIndex.Option23, 1, formats[5]);
        style.method_9(ColorIndex.Option6, 1, formats[4]);
        style.method_9(ColorIndex.Option21, 1, formats[3]);
        style.method_9(ColorIndex.Option25, 1, formats[2]);
        style.method_9(ColorIndex.Option16, 1, formats[1]);
        style.method_9(ColorIndex.Option17, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Same as Medium16 with 5 in place of 4 in slots 6 to 9 and 12, and a different name.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium17(Workbook3 workbook) {
        CellFormat5 format = null;
        var formats = new CellFormat5[0xd];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.0);
        format.method_113(3, "none");
        format.method_113(4, "none");
        format.method_113(8, "none");
        format = new CellFormat5(workbook);
        formats[11] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.0);
        format.method_113(3, "none");
        format.method_113(4, "none");
        format.method_113(8, "none");
        format = new CellFormat5(workbook);
        formats[12] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(8, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium17");
        style.method_9(ColorIndex.Option29, 1, formats[12]);
        style.method_9(ColorIndex.Option12, 1, formats[11]);
        style.method_9(ColorIndex.Option10, 1, formats[10]);
        style.method_9(ColorIndex.Option5, 1, formats[9]);
        style.method_9(ColorIndex.Option2, 1, formats[8]);
        style.method_9(ColorIndex.Option7, 1, formats[7]);
        style.method_9(ColorIndex.Option8, 1, formats[6]);
        style.method_9(ColorIndex.Option23, 1, formats[5]);
        style.method_9(ColorIndex.Option6, 1, formats[4]);
        style.method_9(ColorIndex.Option21, 1, formats[3]);
        style.method_9(ColorIndex.Option25, 1, formats[2]);
        style.method_9(ColorIndex.Option16, 1, formats[1]);
        style.method_9(ColorIndex.Option17, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Same as Medium16 with 6 in place of 4 in slots 6 to 9 and 12, and a different name.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium18(Workbook3 workbook) {
        CellFormat5 format = null;
        var formats = new CellFormat5[0xd];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.0);
        format.method_113(3, "none");
        format.method_113(4, "none");
        format.method_113(8, "none");
        format = new CellFormat5(workbook);
        formats[11] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.0);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.0);
        format.method_113(3, "none");
        format.method_113(4, "none");
        format.method_113(8, "none");
        format = new CellFormat5(workbook);
        formats[12] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(8, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium18");
        style.method_9(ColorIndex.Option29, 1, formats[12]);
        style.method_9(ColorIndex.Option12, 1, formats[11]);
        style.method_9(ColorIndex.Option10, 1, formats[10]);
        style.method_9(ColorIndex.Option5, 1, formats[9]);
        style.method_9(ColorIndex.Option2, 1, formats[8]);
        style.method_9(ColorIndex.Option7, 1, formats[7]);
        style.method_9(ColorIndex.Option8, 1, formats[6]);
        style.method_9(ColorIndex.Option23, 1, formats[5]);
        style.method_9(ColorIndex.Option6, 1, formats[4]);
        style.method_9(ColorIndex.Option21, 1, formats[3]);
        style.method_9(ColorIndex.Option25, 1, formats[2]);
        style.method_9(ColorIndex.Option16, 1, formats[1]);
        style.method_9(ColorIndex.Option17, 1, formats[0]);
        return style;
    }
}
