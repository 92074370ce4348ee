internal partial class PivotStyleBuilder {
    /// <summary>
    /// Builds a new PivotTableStyle named "PivotStyleLight24" from ten new CellFormat5 objects,
    /// each created with the given workbook. Nothing is cached, so every call returns a separate
    /// style with separate formats. In most calls, the integer 5 appears as the third argument of
    /// method_115 and the fourth of method_114. Apart from the name, it is the only value that
    /// differs in CreatePivotStyleLight25 through CreatePivotStyleLight28, which pass 6, 7, 8 and 9
    /// in the same places.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight24(Workbook3 workbook) {
        // The null start value is overwritten on the next line. The single local is reused, so
        // each run of calls configures only the format created at its top, and calls after the
        // next new go to that next format.
        CellFormat5 format = null;
        // The length must equal the number of slots filled and registered below, ten here. Adding
        // an eleventh format without enlarging the array throws IndexOutOfRangeException at the
        // store.
        CellFormat5[] formats = new CellFormat5[10];
        // Formats 0 to 3 each get one identical method_115 call, with first argument 0 and the
        // constant -0.249977111117893. They remain four distinct instances, and each is registered
        // under its own ColorIndex key at the end.
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_115(0, ThicknessLevel.Code4, 5, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_115(0, ThicknessLevel.Code4, 5, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_115(0, ThicknessLevel.Code4, 5, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_115(0, ThicknessLevel.Code4, 5, -0.249977111117893);
        // Format 4 starts a different pattern: no first-argument-0 method_115 call, but a
        // method_11 call followed by method_115 calls with first arguments 1 and 2 and the
        // constant 0.7999816888943144.
        format = new CellFormat5(workbook);
        formats[4] = format;
        // In every method here, each method_115 call with first argument 1 or 2 comes after a
        // method_11(MenuCommand.Code1) call on the same format. New formats should keep that
        // order.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        // Format 5 repeats format 4's three calls and differs only by the two method_114 calls
        // that follow it.
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        // These two method_114 calls, with first arguments 5 and 0, keep 1 as their fourth
        // argument and 0.499984740745262 as their last in all five builders Light24 to Light28. So
        // this pair does not take the per-style integer that the other calls use.
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        // Format 6 is configured exactly like formats 0 to 3. Formats 7, 8 and 9 then start from
        // the same call and add border-like method_114 calls with the literal "thin" and a last
        // argument of 0d.
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_115(0, ThicknessLevel.Code4, 5, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_115(0, ThicknessLevel.Code4, 5, -0.249977111117893);
        // Format 7 gets a single method_114 call with first argument 5, and format 8 below gets
        // one with first argument 0.
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0d);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_115(0, ThicknessLevel.Code4, 5, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0d);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_115(0, ThicknessLevel.Code4, 5, -0.249977111117893);
        // Format 9 gets five method_114 calls with first arguments 3, 4, 5, 0 and 8, all sharing
        // the per-style integer 5 and 0d.
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, 0d);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0d);
        format.method_114(8, "thin", ThicknessLevel.Code4, 5, 0d);
        // The style is built from workbook.method_168() and the fixed name. The name string is the
        // only part of the result that does not depend on the formats above.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight24");
        // Formats are registered from the highest index down, each under one ColorIndex key with
        // the second argument fixed at 1. Pairing is by index: Option29 takes formats[9] and
        // Option16 takes formats[0]. Reordering the array without changing these calls would move
        // formats to other keys.
        style.method_9(ColorIndex.Option29, 1, formats[9]);
        style.method_9(ColorIndex.Option12, 1, formats[8]);
        style.method_9(ColorIndex.Option10, 1, formats[7]);
        style.method_9(ColorIndex.Option1, 1, formats[6]);
        style.method_9(ColorIndex.Option5, 1, formats[5]);
        style.method_9(ColorIndex.Option2, 1, formats[4]);
        style.method_9(ColorIndex.Option7, 1, formats[3]);
        style.method_9(ColorIndex.Option8, 1, formats[2]);
        style.method_9(ColorIndex.Option23, 1, formats[1]);
        style.method_9(ColorIndex.Option16, 1, formats[0]);
        // The method holds no reference to the style or its formats after returning; only the
        // caller keeps them.
        return style;
    }

    /// <summary>
    /// Same construction as CreatePivotStyleLight24 with 6 wherever that method passes its
    /// per-style 5, and the name "PivotStyleLight25". For example, the first call becomes
    /// method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893).
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight25(Workbook3 workbook) {
        CellFormat5 format = null;
        // Ten slots again, matching the ten method_9 registrations at the end.
        CellFormat5[] formats = new CellFormat5[10];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // As in Light24, formats 0 to 3 and 6 share this one call; only the third argument has
        // changed from 5 to 6.
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[4] = format;
        // Here too, method_11(MenuCommand.Code1) comes before the method_115 calls with first
        // arguments 1 and 2 on formats 4 and 5.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        // These two calls still pass 1 and 0.499984740745262 rather than the per-style 6, exactly
        // as in the other four builders of this group.
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        // Format 7 gets one method_114 call with first argument 5, format 8 one with 0, and format
        // 9 five with 3, 4, 5, 0 and 8. All use 6 and 0d.
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0d);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0d);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_115(0, ThicknessLevel.Code4, 6, -0.249977111117893);
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0d);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0d);
        format.method_114(8, "thin", ThicknessLevel.Code4, 6, 0d);
        // Only the name differs from the Light24 construction. The ten keys and their pairing with
        // format indices below are the same.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight25");
        // Option29 takes formats[9], the format with five method_114 calls. The registration order
        // and indices must stay in step with the array layout above.
        style.method_9(ColorIndex.Option29, 1, formats[9]);
        style.method_9(ColorIndex.Option12, 1, formats[8]);
        style.method_9(ColorIndex.Option10, 1, formats[7]);
        style.method_9(ColorIndex.Option1, 1, formats[6]);
        style.method_9(ColorIndex.Option5, 1, formats[5]);
        style.method_9(ColorIndex.Option2, 1, formats[4]);
        style.method_9(ColorIndex.Option7, 1, formats[3]);
        style.method_9(ColorIndex.Option8, 1, formats[2]);
        style.method_9(ColorIndex.Option23, 1, formats[1]);
        style.method_9(ColorIndex.Option16, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Same construction as CreatePivotStyleLight24 with the per-style integer 7 and the name
    /// "PivotStyleLight26".
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight26(Workbook3 workbook) {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[10];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // The shared first-argument-0 call on formats 0 to 3, 6, 7, 8 and 9 passes 7 here.
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[4] = format;
        // Format 4 again combines method_11(MenuCommand.Code1) with two method_115 calls using 7
        // and 0.7999816888943144.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
        // The fourth argument stays 1 here, not 7, matching the same pair in every builder from
        // Light24 to Light28.
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        // The 0d method_114 calls on formats 7, 8 and 9 are where the per-style 7 appears in a
        // border-like call.
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0d);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0d);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_115(0, ThicknessLevel.Code4, 7, -0.249977111117893);
        format.method_114(3, "thin", ThicknessLevel.Code4, 7, 0d);
        format.method_114(4, "thin", ThicknessLevel.Code4, 7, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0d);
        format.method_114(8, "thin", ThicknessLevel.Code4, 7, 0d);
        // Apart from the name, this result has the same structure as the Light24, Light25, Light27
        // and Light28 builders.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight26");
        // Option1 takes formats[6] and Option7 takes formats[3]. These two keys are used by the
        // Light24 to Light28 builders but by none of Light3 to Light6.
        style.method_9(ColorIndex.Option29, 1, formats[9]);
        style.method_9(ColorIndex.Option12, 1, formats[8]);
        style.method_9(ColorIndex.Option10, 1, formats[7]);
        style.method_9(ColorIndex.Option1, 1, formats[6]);
        style.method_9(ColorIndex.Option5, 1, formats[5]);
        style.method_9(ColorIndex.Option2, 1, formats[4]);
        style.method_9(ColorIndex.Option7, 1, formats[3]);
        style.method_9(ColorIndex.Option8, 1, formats[2]);
        style.method_9(ColorIndex.Option23, 1, formats[1]);
        style.method_9(ColorIndex.Option16, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Same construction as CreatePivotStyleLight24 with the per-style integer 8 and the name
    /// "PivotStyleLight27".
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight27(Workbook3 workbook) {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[10];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // The first-argument-0 method_115 calls here all pass 8 and -0.249977111117893.
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[4] = format;
        // The method_11(MenuCommand.Code1) call again comes before the first-argument-1 and
        // first-argument-2 method_115 calls, which use 8 and 0.7999816888943144.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        // As in the other builders of this group, the fourth argument of this pair stays 1 instead
        // of 8.
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0d);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0d);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_115(0, ThicknessLevel.Code4, 8, -0.249977111117893);
        format.method_114(3, "thin", ThicknessLevel.Code4, 8, 0d);
        format.method_114(4, "thin", ThicknessLevel.Code4, 8, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0d);
        // Format 9 ends with the method_114 call whose first argument is 8. That argument is
        // separate from the per-style integer, which also happens to be 8 in this method.
        format.method_114(8, "thin", ThicknessLevel.Code4, 8, 0d);
        // The name "PivotStyleLight27" is the only string argument apart from the repeated "thin".
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight27");
        style.method_9(ColorIndex.Option29, 1, formats[9]);
        style.method_9(ColorIndex.Option12, 1, formats[8]);
        style.method_9(ColorIndex.Option10, 1, formats[7]);
        style.method_9(ColorIndex.Option1, 1, formats[6]);
        style.method_9(ColorIndex.Option5, 1, formats[5]);
        style.method_9(ColorIndex.Option2, 1, formats[4]);
        style.method_9(ColorIndex.Option7, 1, formats[3]);
        style.method_9(ColorIndex.Option8, 1, formats[2]);
        style.method_9(ColorIndex.Option23, 1, formats[1]);
        // Option16 is registered last and receives formats[0].
        style.method_9(ColorIndex.Option16, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Same construction as CreatePivotStyleLight24 with the per-style integer 9 and the name
    /// "PivotStyleLight28". It is the last builder of the ten-format group.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight28(Workbook3 workbook) {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[10];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // The per-style integer 9 replaces 5 here and in every later call that used 5 in Light24,
        // except the fixed-1 pair on format 5.
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[4] = format;
        // Formats 4 and 5 keep the same three-call start as in the other builders of this group.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
        // The fixed 1 and 0.499984740745262 are unchanged here, so this pair is identical in all
        // five builders.
        format.method_114(5, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0d);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0d);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_115(0, ThicknessLevel.Code4, 9, -0.249977111117893);
        format.method_114(3, "thin", ThicknessLevel.Code4, 9, 0d);
        format.method_114(4, "thin", ThicknessLevel.Code4, 9, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0d);
        format.method_114(8, "thin", ThicknessLevel.Code4, 9, 0d);
        // Registration below uses the same keys and index pairing as in the other four builders of
        // this group.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight28");
        style.method_9(ColorIndex.Option29, 1, formats[9]);
        style.method_9(ColorIndex.Option12, 1, formats[8]);
        style.method_9(ColorIndex.Option10, 1, formats[7]);
        style.method_9(ColorIndex.Option1, 1, formats[6]);
        style.method_9(ColorIndex.Option5, 1, formats[5]);
        style.method_9(ColorIndex.Option2, 1, formats[4]);
        style.method_9(ColorIndex.Option7, 1, formats[3]);
        style.method_9(ColorIndex.Option8, 1, formats[2]);
        style.method_9(ColorIndex.Option23, 1, formats[1]);
        style.method_9(ColorIndex.Option16, 1, formats[0]);
        // Each call returns a new style; repeated calls on the same workbook create new formats
        // each time.
        return style;
    }

    /// <summary>
    /// Builds "PivotStyleLight3" from eleven formats, using a different layout from the Light24
    /// group. Several formats start with a chained method_64().method_11(true) call, method_115
    /// calls use 0d instead of negative constants, and the per-style integer is 5.
    /// CreatePivotStyleLight4, CreatePivotStyleLight5 and CreatePivotStyleLight6 repeat this
    /// exactly with 6, 7 and 8 and their own names.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight3(Workbook3 workbook) {
        CellFormat5 format = null;
        // Eleven slots, one more than the Light24 group, matching the eleven method_9
        // registrations at the end.
        CellFormat5[] formats = new CellFormat5[11];
        // Formats 0 and 1 are identical, each with two method_114 calls with first arguments 5 and
        // 0, the per-style 5 and 0d.
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0d);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0d);
        format = new CellFormat5(workbook);
        formats[2] = format;
        // method_11(true) acts on whatever method_64 returns for this format, not on the format
        // directly. Formats 2, 3, 4, 5, 8 and 9 all begin with this call.
        format.method_64().method_11(true);
        // Formats 2 and 4 pass the per-style 5 here, while formats 3 and 5 pass a fixed 1. So
        // across Light4 to Light6 only formats 2 and 4 change at this point, and 2 matches 4 while
        // 3 matches 5.
        format.method_115(0, ThicknessLevel.Code4, 5, 0d);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 5, 0d);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[6] = format;
        // Format 6 has six method_114 calls with first arguments 3, 4, 5, 0, 8 and 7, all using
        // 0.5999938962981048. Format 7 below keeps only the 5 and 0 pair with the same values.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(8, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(7, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[8] = format;
        // Format 8 starts like format 9 but adds method_11(MenuCommand.Code1) and two method_115
        // calls that pass 0 as the third argument. Those are the only calls in this file with 0 in
        // that position.
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        // Here the Code1 call follows a first-argument-0 method_115 call. Only the
        // first-argument-1 and first-argument-2 calls need to come after it.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, 0d);
        format.method_115(2, ThicknessLevel.Code4, 0, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0d);
        format = new CellFormat5(workbook);
        formats[9] = format;
        // Format 9 is format 8 without the method_11(MenuCommand.Code1) call and its two
        // method_115 calls.
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0d);
        // Format 10 has no method_64 call.
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        // This is the only method_114 call in this group that passes 0.7999816888943144, the value
        // other formats pass to method_115 with first arguments 1 and 2.
        format.method_114(7, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        // The name is the only difference in the result between this method and Light4 to Light6,
        // apart from the per-style integer.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight3");
        // Registration again runs from the highest index down, with keys that differ from the
        // ten-format group. Option6, Option21 and Option17 appear only here, Option1 and Option7
        // are absent, and shared keys pair with other indices: Option29 takes formats[10] here but
        // formats[9] in Light24.
        style.method_9(ColorIndex.Option29, 1, formats[10]);
        style.method_9(ColorIndex.Option12, 1, formats[9]);
        style.method_9(ColorIndex.Option10, 1, formats[8]);
        style.method_9(ColorIndex.Option5, 1, formats[7]);
        style.method_9(ColorIndex.Option2, 1, formats[6]);
        style.method_9(ColorIndex.Option8, 1, formats[5]);
        style.method_9(ColorIndex.Option23, 1, formats[4]);
        style.method_9(ColorIndex.Option6, 1, formats[3]);
        style.method_9(ColorIndex.Option21, 1, formats[2]);
        style.method_9(ColorIndex.Option16, 1, formats[1]);
        // Option17 receives formats[0] and is registered last.
        style.method_9(ColorIndex.Option17, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Same construction as CreatePivotStyleLight3 with the per-style integer 6 and the name
    /// "PivotStyleLight4".
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight4(Workbook3 workbook) {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[11];
        format = new CellFormat5(workbook);
        formats[0] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0d);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0d);
        format = new CellFormat5(workbook);
        formats[2] = format;
        // The chained method_64().method_11(true) call leads formats 2, 3, 4, 5, 8 and 9, as in
        // Light3.
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 6, 0d);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        // Format 3 keeps the fixed 1 rather than 6, so it stays identical to format 5 and to its
        // counterparts in Light3, Light5 and Light6.
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 6, 0d);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[6] = format;
        // Format 6 uses 6 in its two method_115 calls and all six of its method_114 calls.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(8, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(7, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        // The two following method_115 calls pass 0 in the per-style position, not 6, in every
        // builder of this group.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, 0d);
        format.method_115(2, ThicknessLevel.Code4, 0, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0d);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0d);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        // The per-style 6 appears in format 10 only in this method_114 call; its method_115 call
        // keeps the fixed 1.
        format.method_114(7, "thin", ThicknessLevel.Code4, 6, 0.7999816888943144);
        // The style name is the only string here besides the repeated "thin" literal.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight4");
        // The key-to-index pairing is the same as in CreatePivotStyleLight3, from Option29 with
        // formats[10] down to Option17 with formats[0].
        style.method_9(ColorIndex.Option29, 1, formats[10]);
        style.method_9(ColorIndex.Option12, 1, formats[9]);
        style.method_9(ColorIndex.Option10, 1, formats[8]);
        style.method_9(ColorIndex.Option5, 1, formats[7]);
        style.method_9(ColorIndex.Option2, 1, formats[6]);
        style.method_9(ColorIndex.Option8, 1, formats[5]);
        style.method_9(ColorIndex.Option23, 1, formats[4]);
        style.method_9(ColorIndex.Option6, 1, formats[3]);
        style.method_9(ColorIndex.Option21, 1, formats[2]);
        style.method_9(ColorIndex.Option16, 1, formats[1]);
        style.method_9(ColorIndex.Option17, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Same construction as CreatePivotStyleLight3 with the per-style integer 7 and the name
    /// "PivotStyleLight5".
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight5(Workbook3 workbook) {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[11];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // Formats 0 and 1 remain identical method_114 pairs, now with 7.
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0d);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0d);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 7, 0d);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 7, 0d);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        // Format 5 matches format 3 exactly, with the fixed 1 and no per-style value.
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(8, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(7, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
        // Format 7 has the same method_11 and method_115 calls as format 6 but keeps only the 5
        // and 0 method_114 pair.
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        // The 0 here is fixed across Light3 to Light6, so changing the per-style integer leaves
        // these two calls untouched.
        format.method_115(1, ThicknessLevel.Code4, 0, 0d);
        format.method_115(2, ThicknessLevel.Code4, 0, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0d);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0d);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        // Format 10's single method_114 call carries the per-style 7 with 0.7999816888943144.
        format.method_114(7, "thin", ThicknessLevel.Code4, 7, 0.7999816888943144);
        // Apart from the name, this matches the Light3, Light4 and Light6 builders in structure.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight5");
        style.method_9(ColorIndex.Option29, 1, formats[10]);
        style.method_9(ColorIndex.Option12, 1, formats[9]);
        style.method_9(ColorIndex.Option10, 1, formats[8]);
        style.method_9(ColorIndex.Option5, 1, formats[7]);
        style.method_9(ColorIndex.Option2, 1, formats[6]);
        style.method_9(ColorIndex.Option8, 1, formats[5]);
        style.method_9(ColorIndex.Option23, 1, formats[4]);
        style.method_9(ColorIndex.Option6, 1, formats[3]);
        style.method_9(ColorIndex.Option21, 1, formats[2]);
        style.method_9(ColorIndex.Option16, 1, formats[1]);
        // Option17 with formats[0] is the last of the eleven registrations, so every array slot is
        // registered once.
        style.method_9(ColorIndex.Option17, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Same construction as CreatePivotStyleLight3 with the per-style integer 8 and the name
    /// "PivotStyleLight6", the last builder of the eleven-format group.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleLight6(Workbook3 workbook) {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[11];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // The per-style 8 starts here in formats 0 and 1 and follows the same positions as 5 in
        // Light3.
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0d);
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0d);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 8, 0d);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        // Formats 3 and 5 keep the fixed 1, so they are identical in every builder of this group.
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 8, 0d);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[6] = format;
        // Format 6 again carries six method_114 calls. Two of them have first arguments 8 and 7,
        // which are independent of this method's per-style 8.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(8, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        // method_11(MenuCommand.Code1) precedes the two method_115 calls that pass 0 in the
        // per-style position.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, 0d);
        format.method_115(2, ThicknessLevel.Code4, 0, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0d);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0d);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0d);
        format = new CellFormat5(workbook);
        formats[10] = format;
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        // Format 10 passes the per-style 8 and 0.7999816888943144 to its single method_114 call
        // with first argument 7.
        format.method_114(7, "thin", ThicknessLevel.Code4, 8, 0.7999816888943144);
        // The style is built from workbook.method_168() and this name, then filled by the
        // registrations below.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleLight6");
        // Registration order and key-to-index pairing are the same as in the other three
        // eleven-format builders.
        style.method_9(ColorIndex.Option29, 1, formats[10]);
        style.method_9(ColorIndex.Option12, 1, formats[9]);
        style.method_9(ColorIndex.Option10, 1, formats[8]);
        style.method_9(ColorIndex.Option5, 1, formats[7]);
        style.method_9(ColorIndex.Option2, 1, formats[6]);
        style.method_9(ColorIndex.Option8, 1, formats[5]);
        style.method_9(ColorIndex.Option23, 1, formats[4]);
        style.method_9(ColorIndex.Option6, 1, formats[3]);
        style.method_9(ColorIndex.Option21, 1, formats[2]);
        style.method_9(ColorIndex.Option16, 1, formats[1]);
        style.method_9(ColorIndex.Option17, 1, formats[0]);
        // The new style is returned with all eleven formats registered; the method keeps none of
        // them.
        return style;
    }
}
