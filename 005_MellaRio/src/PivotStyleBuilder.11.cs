internal partial class PivotStyleBuilder
{
    /// <summary>
    /// Builds the pivot table style named PivotStyleMedium25 from ten CellFormat5 objects, all
    /// created against the given workbook, and returns a new PivotTableStyle on every call. Nothing
    /// is cached between calls, since only locals are used. Each format is fully configured before
    /// method_9 receives it. CreatePivotStyleMedium26, 27 and 28 repeat these steps call for call;
    /// they differ only in the name literal and in the value used here as 6.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium25(Workbook3 workbook)
    {
        CellFormat5 format = null;
        // Ten slots, one for each format attached below. CellFormat5 is a reference type, since
        // the local can start as null. The object stored in a slot is therefore the same one the
        // following calls configure, and later changes made through format show up in the array.
        CellFormat5[] formats = new CellFormat5[10];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // Where a format calls method_64().method_11(true), that call is always its first step,
        // followed by method_115 index 0. formats[0] and formats[6] get the same call sequence, as
        // do formats[4] and formats[5]. They are still separate objects, so editing one slot
        // leaves its twin unchanged.
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        // method_11(MenuCommand.Code1) is always followed by a method_115 pair on indices 1 and 2
        // with matching arguments. In this builder that pair passes 0.5999938962981048 for
        // formats[0], [4], [5] and [6], and 0.7999816888943144 only for formats[9].
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_64().method_11(true);
        // formats[1], formats[2] and formats[3] are built by identical calls. They pass 1 and 0.0
        // for method_115 index 0, where every other format here that sets index 0 passes 6 and
        // -0.249977111117893.
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_64().method_11(true);
        // formats[7] stops after index 0. formats[8] repeats those calls and adds one method_114
        // call, so the two differ only by that thin entry.
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        // Every method_114 and method_115 call in these builders passes ThicknessLevel.Code4. In
        // this call the first argument is 0, and the fourth and fifth arguments are 0 and 0.0
        // rather than the style's 6.
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0.0);
        format = new CellFormat5(workbook);
        formats[9] = format;
        // formats[9] is the only format in this builder that sets method_115 index 0 without a
        // preceding method_64().method_11(true). It is also the only one using 8 as a method_114
        // first argument.
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
        // The style object is created only after all ten formats are finished. Its constructor
        // takes workbook.method_168() and a name literal that repeats the method's suffix, as in
        // each builder here.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium25");
        // Each slot is passed to method_9 exactly once, from formats[9] down to formats[0], always
        // with 1 as the second argument. Traced: formats[9] pairs with ColorIndex.Option29,
        // formats[6] with ColorIndex.Option1 and formats[0] with ColorIndex.Option16.
        style.method_9(ColorIndex.Option29, 1, formats[9]);
        style.method_9(ColorIndex.Option12, 1, formats[8]);
        style.method_9(ColorIndex.Option10, 1, formats[7]);
        style.method_9(ColorIndex.Option1, 1, formats[6]);
        style.method_9(ColorIndex.Option20, 1, formats[5]);
        style.method_9(ColorIndex.Option18, 1, formats[4]);
        style.method_9(ColorIndex.Option8, 1, formats[3]);
        style.method_9(ColorIndex.Option23, 1, formats[2]);
        style.method_9(ColorIndex.Option6, 1, formats[1]);
        style.method_9(ColorIndex.Option16, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Produces PivotStyleMedium26 by the same ten-format sequence and ColorIndex pairing as
    /// CreatePivotStyleMedium25. Every method_115 call whose third argument is not 1 passes 7 here
    /// instead of 6.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium26(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[10];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_64().method_11(true);
        // Traced for formats[0], the calls run as follows: method_64().method_11(true), then index
        // 0 with 7 and -0.249977111117893, then MenuCommand.Code1, then indices 1 and 2 with 7 and
        // 0.5999938962981048.
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        // The thin method_114 entry on formats[8] keeps 0 and 0.0 instead of following the 7.
        // Changing this style's varying value therefore touches method_115 calls only.
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0.0);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium26");
        // Same pairing as the Medium25 builder: formats[9] to ColorIndex.Option29, down to
        // formats[0] to ColorIndex.Option16, with 1 as the second argument throughout.
        style.method_9(ColorIndex.Option29, 1, formats[9]);
        style.method_9(ColorIndex.Option12, 1, formats[8]);
        style.method_9(ColorIndex.Option10, 1, formats[7]);
        style.method_9(ColorIndex.Option1, 1, formats[6]);
        style.method_9(ColorIndex.Option20, 1, formats[5]);
        style.method_9(ColorIndex.Option18, 1, formats[4]);
        style.method_9(ColorIndex.Option8, 1, formats[3]);
        style.method_9(ColorIndex.Option23, 1, formats[2]);
        style.method_9(ColorIndex.Option6, 1, formats[1]);
        style.method_9(ColorIndex.Option16, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Builds PivotStyleMedium27, with the varying method_115 value set to 8. Across the Medium25
    /// to Medium28 builders that value runs 6, 7, 8, 9. The 1 and 0.0 entries, the method_114 calls
    /// and the array length of ten stay fixed.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium27(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[10];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0.0);
        format = new CellFormat5(workbook);
        formats[9] = format;
        // formats[9] again opens with method_115 index 0 using 8 and -0.249977111117893. It then
        // sets the indices 1 and 2 pair to 0.7999816888943144, the only slot in this builder with
        // that value.
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium27");
        // Ten method_9 calls for ten slots, in the same descending order and with the same
        // ColorIndex values as the other ten-format builders.
        style.method_9(ColorIndex.Option29, 1, formats[9]);
        style.method_9(ColorIndex.Option12, 1, formats[8]);
        style.method_9(ColorIndex.Option10, 1, formats[7]);
        style.method_9(ColorIndex.Option1, 1, formats[6]);
        style.method_9(ColorIndex.Option20, 1, formats[5]);
        style.method_9(ColorIndex.Option18, 1, formats[4]);
        style.method_9(ColorIndex.Option8, 1, formats[3]);
        style.method_9(ColorIndex.Option23, 1, formats[2]);
        style.method_9(ColorIndex.Option6, 1, formats[1]);
        style.method_9(ColorIndex.Option16, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Builds PivotStyleMedium28, the last of the four ten-format builders. Its calls match
    /// CreatePivotStyleMedium25, with 9 wherever that method passes 6 as the third method_115
    /// argument.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium28(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[10];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_64().method_11(true);
        // formats[1] to formats[3] still pass 1 and 0.0 here. These three slots are identical in
        // all four ten-format builders.
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0.0);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
        // formats[9] is the only slot with 8 as a method_114 first argument, and it is attached
        // under ColorIndex.Option29 below.
        format.method_114(8, "thin", ThicknessLevel.Code4, 0, 0.0);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium28");
        // The name literal above and these pairings are the only per-style data apart from the
        // value 9.
        style.method_9(ColorIndex.Option29, 1, formats[9]);
        style.method_9(ColorIndex.Option12, 1, formats[8]);
        style.method_9(ColorIndex.Option10, 1, formats[7]);
        style.method_9(ColorIndex.Option1, 1, formats[6]);
        style.method_9(ColorIndex.Option20, 1, formats[5]);
        style.method_9(ColorIndex.Option18, 1, formats[4]);
        style.method_9(ColorIndex.Option8, 1, formats[3]);
        style.method_9(ColorIndex.Option23, 1, formats[2]);
        style.method_9(ColorIndex.Option6, 1, formats[1]);
        style.method_9(ColorIndex.Option16, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Builds PivotStyleMedium3 from thirteen formats rather than ten. It attaches them under
    /// thirteen ColorIndex values, of which Option17, Option21, Option3, Option4, Option2 and
    /// Option5 do not occur in the ten-format builders. The value 5 is this style's varying
    /// argument; CreatePivotStyleMedium4 and CreatePivotStyleMedium5 repeat the layout with 6 and
    /// 7. Ten of the thirteen formats use method_114, with first arguments drawn from 0, 3, 4, 5
    /// and 7.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium3(Workbook3 workbook)
    {
        CellFormat5 format = null;
        // The method_9 calls below read indices 0 to 12. Adding a format means growing this length
        // along with the highest index, or the array access throws.
        CellFormat5[] formats = new CellFormat5[13];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // formats[0] and formats[1] receive the same two thin method_114 calls, with first
        // arguments 5 and 0 and values 5 and 0.7999816888943144. They remain separate objects,
        // attached under ColorIndex.Option17 and ColorIndex.Option16.
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        // This thin entry ends in 0.0, while the preceding indices 1 and 2 method_115 pair carries
        // 0.7999816888943144.
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        // formats[3] sets method_115 index 0 with 0 and 0.0 and has no method_64 call. Its two
        // method_114 entries differ in their last argument: 0.7999816888943144 at first argument 0
        // and 0.3999755851924192 at first argument 7. The latter matches its method_115 pair.
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.3999755851924192);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.3999755851924192);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(7, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[4] = format;
        // formats[4] consists of a single call: a thin entry at 0 with 0.5999938962981048.
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        // formats[5] is the one slot here whose indices 1 and 2 pair passes 0 as the third
        // argument, with -0.1499984740745262. Because it does not use the style's 5, this pair is
        // the same in the Medium4 and Medium5 builders.
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.3999755851924192);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_64().method_11(true);
        // formats[7] has only method_64().method_11(true) plus index 0 with 0 and 0.0, the fewest
        // calls of any slot in this builder.
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format = new CellFormat5(workbook);
        formats[8] = format;
        // formats[8] alone uses method_114 first arguments 3 and 4, both thin with
        // -0.249977111117893.
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, -0.249977111117893);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[9] = format;
        // formats[9] has three thin entries, at first arguments 5, 0 and 7, each with 5 and
        // -0.249977111117893.
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 5, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        // The only "double" style string in these builders appears at first argument 5 on
        // formats[10]. Before it, formats[10] sets method_64().method_11(true) and index 0 with 1
        // and 0.0.
        format.method_114(5, "double", ThicknessLevel.Code4, 5, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[11] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        // formats[11] uses -0.249977111117893 for its indices 1 and 2 pair, the same value as its
        // thin entry at 7.
        format.method_115(1, ThicknessLevel.Code4, 5, -0.249977111117893);
        format.method_115(2, ThicknessLevel.Code4, 5, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 5, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[12] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        // formats[12] pairs index 0 with 1 and 0.0 and adds a thin entry at 7 with
        // 0.7999816888943144.
        format.method_114(7, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium3");
        // Slots are attached from 12 down to 0, once each, always with second argument 1. Traced:
        // formats[12] gets ColorIndex.Option29, formats[9] gets ColorIndex.Option5, formats[2]
        // gets ColorIndex.Option21 and formats[0] gets ColorIndex.Option17.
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
    /// Builds PivotStyleMedium4 by the same thirteen-format sequence as CreatePivotStyleMedium3,
    /// with 6 in place of 5 as the varying argument in method_114 and method_115 calls. Arguments
    /// of 0 or 1 in that position are unchanged, such as formats[5]'s -0.1499984740745262 pair and
    /// the index 0 entries with 1 and 0.0.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium4(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[13];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        // As in the Medium3 builder, this thin entry ends in 0.0 but still carries the style's 6
        // as its fourth argument.
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.3999755851924192);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.3999755851924192);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(7, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        // Third argument 0 here, not 6, so this pair reads the same in all three thirteen-format
        // builders.
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.3999755851924192);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        // formats[10]'s double entry follows the varying value, here 6.
        format.method_114(5, "double", ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[11] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_115(2, ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[12] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_114(7, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium4");
        // Same thirteen pairings as the Medium3 builder, from formats[12] with ColorIndex.Option29
        // to formats[0] with ColorIndex.Option17.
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
    /// Builds PivotStyleMedium5, the third thirteen-format builder, with 7 as the varying value.
    /// Only the fourth argument of method_114 and the third of method_115 carry that value.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleMedium5(Workbook3 workbook)
    {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[13];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.0);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.3999755851924192);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.3999755851924192);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        // The two sevens in this call mean different things. The first is the method_114 first
        // argument shared by all three thirteen-format builders, also used on formats[9], [11] and
        // [12]. The fourth is this style's varying value.
        format.method_114(7, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.3999755851924192);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_114(4, "thin", ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        // Here the double entry on formats[10] carries 7 with -0.249977111117893.
        format.method_114(5, "double", ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[11] = format;
        format.method_115(0, ThicknessLevel.Code4, 0, 0.0);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_115(2, ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[12] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0.0);
        format.method_114(7, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        // Name literal PivotStyleMedium5, followed by the same descending method_9 sequence as the
        // Medium3 and Medium4 builders.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleMedium5");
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
}
