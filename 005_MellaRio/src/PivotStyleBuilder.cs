/*
 * Builds pivot table style objects for a workbook, with one static factory per named style:
 * "None", "PivotStyleDark1" and "PivotStyleDark10" through "PivotStyleDark14". Each factory
 * follows the same path. It creates a fixed number of CellFormat5 objects bound to the given
 * workbook and configures each one through method_114, method_115, method_11 and
 * method_64().method_11(true). It then creates a PivotTableStyle from workbook.method_168() and
 * the style name, and pairs ColorIndex keys with those formats through method_9. The class keeps
 * no state, so every call builds fresh formats and a fresh style. The Dark10 to Dark14 factories
 * match call for call, except for the name and one integer argument that runs 5, 6, 7, 8, 9.
 */
using System.Drawing;

internal partial class PivotStyleBuilder {
    /// <summary>
    /// Builds the "None" style from two formats. formats[0] gets method_114 with first arguments 3,
    /// 4, 5 and 0, and formats[1] gets the same four plus 7. Every method_114 call here passes
    /// "thin", ThicknessLevel.Code2, Color.Black.ToArgb() and 0d. The Dark factories instead pass
    /// ThicknessLevel.Code4 and small integers in the fourth position.
    /// </summary>
    internal static PivotTableStyle CreateNoneStyle(Workbook3 workbook) {
        // format is only a cursor that is reassigned to each new CellFormat5. The array keeps the
        // references so they can be handed to method_9 once the style exists.
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[2];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // Color.Black.ToArgb() yields opaque black as a signed 32-bit ARGB value: alpha 255 and
        // red, green, blue 0, which is 0xFF000000 or -16777216 as an int. The same value goes into
        // every method_114 call in this method.
        format.method_114(3, "thin", ThicknessLevel.Code2, Color.Black.ToArgb(), 0d);
        format.method_114(4, "thin", ThicknessLevel.Code2, Color.Black.ToArgb(), 0d);
        format.method_114(5, "thin", ThicknessLevel.Code2, Color.Black.ToArgb(), 0d);
        format.method_114(0, "thin", ThicknessLevel.Code2, Color.Black.ToArgb(), 0d);
        // This is a second, distinct instance rather than a reuse of formats[0]. The only call
        // that sets the two apart is the one with first argument 7 below.
        format = new CellFormat5(workbook);
        formats[1] = format;
        format.method_114(3, "thin", ThicknessLevel.Code2, Color.Black.ToArgb(), 0d);
        format.method_114(4, "thin", ThicknessLevel.Code2, Color.Black.ToArgb(), 0d);
        format.method_114(5, "thin", ThicknessLevel.Code2, Color.Black.ToArgb(), 0d);
        format.method_114(0, "thin", ThicknessLevel.Code2, Color.Black.ToArgb(), 0d);
        // This extra call, with first argument 7, is the only difference from formats[0]. Only
        // Option16 and Option17 receive this variant.
        format.method_114(7, "thin", ThicknessLevel.Code2, Color.Black.ToArgb(), 0d);
        // The style is created only after both formats are fully configured, from
        // workbook.method_168() and the literal name "None". In every method_9 call in this file
        // the middle argument is 1.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "None");
        // formats[0] is registered under 15 of the 17 keys, and formats[1] under the other two.
        // Because the same instance is passed each time, a setting added to formats[0] before
        // these calls shows up under every key that receives it.
        style.method_9(ColorIndex.Option29, 1, formats[0]);
        // Option16 and Option17 are the two keys that take formats[1], the variant with the extra
        // first-argument-7 call.
        style.method_9(ColorIndex.Option16, 1, formats[1]);
        style.method_9(ColorIndex.Option17, 1, formats[1]);
        style.method_9(ColorIndex.Option1, 1, formats[0]);
        style.method_9(ColorIndex.Option12, 1, formats[0]);
        style.method_9(ColorIndex.Option4, 1, formats[0]);
        style.method_9(ColorIndex.Option7, 1, formats[0]);
        style.method_9(ColorIndex.Option22, 1, formats[0]);
        style.method_9(ColorIndex.Option26, 1, formats[0]);
        style.method_9(ColorIndex.Option8, 1, formats[0]);
        style.method_9(ColorIndex.Option23, 1, formats[0]);
        style.method_9(ColorIndex.Option27, 1, formats[0]);
        style.method_9(ColorIndex.Option3, 1, formats[0]);
        style.method_9(ColorIndex.Option19, 1, formats[0]);
        style.method_9(ColorIndex.Option24, 1, formats[0]);
        style.method_9(ColorIndex.Option9, 1, formats[0]);
        style.method_9(ColorIndex.Option10, 1, formats[0]);
        // The newly built style is returned without being stored, so repeated calls produce
        // separate style objects with separate formats.
        return style;
    }
    /// <summary>
    /// Builds "PivotStyleDark1" from ten formats. Registration runs in reverse index order:
    /// formats[9] goes to Option29 and formats[0] to Option17. Each format is used exactly once, so
    /// array index and key pair one to one across the ten method_9 calls. Option6, Option18,
    /// Option20 and Option21 appear here but not in the None style.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark1(Workbook3 workbook) {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[10];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // A recurring pattern starts here. Each method_11(MenuCommand.Code1) call in this file is
        // directly followed by method_115 with first arguments 1 and 2, and both take identical
        // remaining arguments. In this case those are ThicknessLevel.Code4, 1 and
        // 0.499984740745262.
        format.method_115(0, ThicknessLevel.Code4, 0, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(7, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[1] = format;
        // formats[1] repeats formats[0] call for call, but first calls method_11(true) on the
        // object returned by method_64(). That single call is what separates the format for
        // Option16 from the one for Option17.
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 0, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(7, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[2] = format;
        format.method_64().method_11(true);
        // formats[2] gets only two calls, method_64().method_11(true) and method_115 with first
        // argument 0, integer 1 and 0d. It is registered under Option21.
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        // In formats[3], the method_115 calls for 1 and 2 use -0.1499984740745262. The two
        // method_114 calls below, with first arguments 5 and 0, use -0.3499862666707358 instead.
        // This format goes to Option6.
        format.method_115(1, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(5, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        // formats[4] is formats[2]'s two calls plus one method_114 with first argument 0. It goes
        // to Option8.
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, -0.3499862666707358);
        format = new CellFormat5(workbook);
        formats[5] = format;
        // formats[5] has no method_115 or method_64 call, only method_114 with first arguments 3
        // and 4. It goes to Option18.
        format.method_114(3, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
        format.method_114(4, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
        format = new CellFormat5(workbook);
        formats[6] = format;
        // formats[6] skips both method_64().method_11(true) and method_115 with first argument 0,
        // starting directly with method_11(MenuCommand.Code1). Its 1 and 2 calls use
        // -0.3499862666707358. It goes to Option20.
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.3499862666707358);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.3499862666707358);
        format = new CellFormat5(workbook);
        formats[7] = format;
        format.method_64().method_11(true);
        // formats[7] matches formats[1] except that it lacks the trailing method_114 with first
        // argument 7. It goes to Option10.
        format.method_115(0, ThicknessLevel.Code4, 0, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 0, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_115(2, ThicknessLevel.Code4, 1, 0.499984740745262);
        // formats[8] is formats[7] plus two method_114 calls. The call with first argument 0
        // passes integer 0 and 0d, and the call with first argument 7 passes integer 1 and
        // 0.499984740745262. It goes to Option12.
        format.method_114(0, "thin", ThicknessLevel.Code4, 0, 0d);
        format.method_114(7, "thin", ThicknessLevel.Code4, 1, 0.499984740745262);
        format = new CellFormat5(workbook);
        formats[9] = format;
        // formats[9] starts with method_115 (first argument 0, integer 1, 0d) but has no method_64
        // call. Its 1 and 2 calls use -0.249977111117893, and its method_114 with first argument 7
        // uses -0.1499984740745262. It goes to Option29.
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 0, -0.249977111117893);
        format.method_115(2, ThicknessLevel.Code4, 0, -0.249977111117893);
        format.method_114(7, "thin", ThicknessLevel.Code4, 0, -0.1499984740745262);
        // Every format above is finished before this point, so each one is complete when method_9
        // receives it.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark1");
        // The highest array index is paired with the first key listed, working down to formats[0].
        // A format added to the array needs both a new index and its own method_9 line.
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
        // Each call returns a new style and never stores it.
        return style;
    }
    /// <summary>
    /// Builds "PivotStyleDark10" from thirteen formats, using the same reverse pairing as Dark1:
    /// formats[12] goes to Option29 and formats[0] to Option17. Compared with Dark1's keys it adds
    /// Option2, Option19 and Option24. Dark11 to Dark14 repeat this method call for call, so a
    /// change to the shared layout here is not picked up by them and must be made in each.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark10(Workbook3 workbook) {
        CellFormat5 format = null;
        CellFormat5[] formats = new CellFormat5[13];
        format = new CellFormat5(workbook);
        formats[0] = format;
        // formats[0] gets "medium" method_114 calls with first arguments 4, 5 and 0. formats[1]
        // uses 3, 5 and 0. That first-argument difference (4 versus 3) is all that separates the
        // Option17 format from the Option16 format.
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
        // formats[2] is the same two-call format as Dark1's formats[2] and is registered under
        // Option21 here as well.
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format = new CellFormat5(workbook);
        formats[3] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        // The integer 5 here is the argument that changes across the sibling factories: 6 in
        // Dark11, 7 in Dark12, 8 in Dark13 and 9 in Dark14. The double values stay the same in all
        // five.
        format.method_115(1, ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.5999938962981048);
        // The method_115 calls above use 0.5999938962981048, while this method_114 uses
        // 0.7999816888943144 with the same integer 5. This format goes to Option6.
        format.method_114(0, "medium", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        // formats[4] and formats[5] are built from the same single call but are distinct
        // instances. They go to Option24 and Option19 respectively.
        format.method_114(5, "medium", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_114(5, "medium", ThicknessLevel.Code4, 5, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[6] = format;
        // formats[6] is formats[3] without its method_114 with first argument 0. It goes to
        // Option8.
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        // formats[7] and formats[8] are identical "thin" calls with first arguments 3 and 4, using
        // 0.3999755851924192. They go to Option18 and Option2.
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[9] = format;
        // formats[9] is "thin" on first arguments 5 and 0 with 0.5999938962981048. It goes to
        // Option20.
        format.method_114(5, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 5, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[10] = format;
        // formats[10] and formats[11] are identical and use integers 0 and 1 rather than 5. That
        // is why they stay unchanged in Dark11 to Dark14. They go to Option10 and Option12.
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
        // formats[12] has method_115 with first argument 0 and no method_64 call, plus fill-style
        // calls with 5 and 0.7999816888943144. It also gets four "medium" method_114 calls (3, 4,
        // 5, 0) with integer 1. Those first arguments are the union of formats[0]'s 4, 5, 0 and
        // formats[1]'s 3, 5, 0. It goes to Option29.
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        format.method_114(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        // The name string is the only other place, besides the varying integer, where this method
        // differs from its four siblings.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark10");
        // Thirteen method_9 calls run from formats[12] down to formats[0], each format used once.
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
        // The style is returned fresh and the formats array goes out of scope with it.
        return style;
    }
    /// <summary>
    /// Builds "PivotStyleDark11". It matches Dark10 call for call, with 6 in place of Dark10's 5 in
    /// formats[3] through formats[9] and in formats[12]'s calls with first arguments 1 and 2. The
    /// integer-1 and integer-0 arguments are left as they are.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark11(Workbook3 workbook) {
        CellFormat5 format = null;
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
        // The 6 here plays the same role as Dark10's 5. Only formats[3] through formats[9] and
        // formats[12] carry it.
        format.method_115(1, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(0, "medium", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_114(5, "medium", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_114(5, "medium", ThicknessLevel.Code4, 6, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        // formats[7] and formats[8] are again identical, so Option18 and Option2 receive
        // equivalent settings through separate instances.
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 6, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 6, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[10] = format;
        // formats[10] and formats[11] are the same as in Dark10 because they do not use the
        // varying integer.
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
        format.method_115(1, ThicknessLevel.Code4, 6, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 6, 0.7999816888943144);
        // These four "medium" calls use integer 1, not 6, exactly as in Dark10.
        format.method_114(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        // Only the name and the varying integer distinguish this style from Dark10.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark11");
        // Same key-to-index pairing as Dark10, from formats[12] under Option29 down to formats[0]
        // under Option17.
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
        // Returns a newly built style on every call.
        return style;
    }
    /// <summary>
    /// Builds "PivotStyleDark12", the Dark10 layout with 7 as the varying integer. The other
    /// integers and all double values match Dark10.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark12(Workbook3 workbook) {
        CellFormat5 format = null;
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
        // 7 replaces Dark10's 5 here and in the later calls that use it.
        format.method_115(1, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(0, "medium", ThicknessLevel.Code4, 7, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_114(5, "medium", ThicknessLevel.Code4, 7, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_114(5, "medium", ThicknessLevel.Code4, 7, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        // formats[7] and formats[8] stay identical, as in the sibling methods.
        format.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 7, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 7, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[10] = format;
        // formats[10] and formats[11] do not use 7 and match the other Dark factories exactly.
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
        // formats[12] pairs 7 in its calls with first arguments 1 and 2 with integer 1 in its four
        // "medium" calls.
        format.method_115(1, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 7, 0.7999816888943144);
        format.method_114(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        // Name passed with workbook.method_168(), as in every factory here.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark12");
        // Reverse pairing again: formats[12] goes to Option29 and formats[0] to Option17.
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
        // The new style is returned and not stored.
        return style;
    }
    /// <summary>
    /// Builds "PivotStyleDark13", the Dark10 layout with 8 as the varying integer. The other
    /// arguments match its siblings.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark13(Workbook3 workbook) {
        CellFormat5 format = null;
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
        // 8 replaces the 5 of Dark10 in this and each later varying call.
        format.method_115(1, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(0, "medium", ThicknessLevel.Code4, 8, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_114(5, "medium", ThicknessLevel.Code4, 8, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_114(5, "medium", ThicknessLevel.Code4, 8, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        // formats[7] and formats[8] are identical "thin" calls with first arguments 3 and 4, using
        // 8.
        format.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 8, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 8, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[10] = format;
        // formats[10] and formats[11] are unchanged from the sibling factories.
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
        // formats[12]: method_115 calls with first arguments 1 and 2 take 8, while the four
        // "medium" method_114 calls below take 1.
        format.method_115(1, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 8, 0.7999816888943144);
        format.method_114(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        // The name differs from the siblings, and everything else follows the shared layout.
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark13");
        // Thirteen registrations, one per format, in descending index order.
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
        // Returns the newly built style.
        return style;
    }
    /// <summary>
    /// Builds "PivotStyleDark14", the last of the five matching factories, with 9 as the varying
    /// integer.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark14(Workbook3 workbook) {
        CellFormat5 format = null;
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
        // 9 replaces Dark10's 5 here and in formats[4] through formats[9] and formats[12].
        format.method_115(1, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_114(0, "medium", ThicknessLevel.Code4, 9, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[4] = format;
        format.method_114(5, "medium", ThicknessLevel.Code4, 9, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[5] = format;
        format.method_114(5, "medium", ThicknessLevel.Code4, 9, 0.7999816888943144);
        format = new CellFormat5(workbook);
        formats[6] = format;
        format.method_64().method_11(true);
        format.method_115(0, ThicknessLevel.Code4, 1, 0d);
        format.method_11(MenuCommand.Code1);
        format.method_115(1, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[7] = format;
        // formats[7] and formats[8] are identical, as in each sibling.
        format.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[8] = format;
        format.method_114(3, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
        format.method_114(4, "thin", ThicknessLevel.Code4, 9, 0.3999755851924192);
        format = new CellFormat5(workbook);
        formats[9] = format;
        format.method_114(5, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format.method_114(0, "thin", ThicknessLevel.Code4, 9, 0.5999938962981048);
        format = new CellFormat5(workbook);
        formats[10] = format;
        // formats[10] and formats[11] keep integers 0 and 1, so they match all the other Dark
        // factories.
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
        // formats[12] uses 9 in its calls with first arguments 1 and 2, and integer 1 for its four
        // "medium" method_114 calls.
        format.method_115(1, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_115(2, ThicknessLevel.Code4, 9, 0.7999816888943144);
        format.method_114(3, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(4, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(5, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        format.method_114(0, "medium", ThicknessLevel.Code4, 1, 0.499984740745262);
        // The style is named "PivotStyleDark14" and built from workbook.method_168().
        PivotTableStyle style = new PivotTableStyle(workbook.method_168(), "PivotStyleDark14");
        // Same descending pairing: formats[12] goes to Option29, down to formats[0] under
        // Option17.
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
        // Returns a fresh style, so callers never share one between calls.
        return style;
    }
}
