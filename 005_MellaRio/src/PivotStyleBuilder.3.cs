internal partial class PivotStyleBuilder
{
    #region Static Methods
    /// <summary>
    /// Builds a new pivot style on each call. It creates twelve formats against the given workbook
    /// and gives each fixed font, fill and border settings. It then attaches each format to one
    /// element slot of a new PivotTableStyle and returns that style. Nothing is cached, so two
    /// calls give two separate style objects, each with its own formats. Unlike Dark23 to Dark28,
    /// every color here uses theme index 0 or 1 rather than one shared index.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark22(Workbook3 workbook) {
        // One variable is reused for every new format. The array, not this variable, holds the
        // results that the SetElement calls read at the end.
        CellFormat5 dxf = null;
        // The length of twelve matches the twelve SetElement calls below. Each index from 0 to 11
        // is assigned before any is read, so no element receives a null entry.
        CellFormat5[] dxfs = new CellFormat5[12];

        // Format 0 ends up on Option16. It sets a pattern fill, then gives SetThemeColor first
        // arguments 1 and 2 the same index 1 with 0.499984740745262. Formats 8 and 10 use the same
        // pair.
        dxf = new CellFormat5(workbook);
        dxfs[0] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // After a pattern fill, first arguments 1 and 2 receive identical values in every format
        // in this file. Editing one line of such a pair without the other breaks that match.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 1, 0.499984740745262);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 1, 0.499984740745262);

        dxf = new CellFormat5(workbook);
        dxfs[1] = dxf;
        // Formats 1, 2 and 5 are identical: a bold font plus first argument 0 with index 0 and 0d.
        // Each is still a separate object attached to its own element (Option21, Option6,
        // Option4).
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[2] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[3] = dxf;
        dxf.GetFont().SetBold(true);
        // Format 3 differs from formats 1 and 2 only by passing theme index 1 instead of 0. It
        // goes to Option23.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 1, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[4] = dxf;
        dxf.GetFont().SetBold(true);
        // Here format 4 is bold and uses index 0 with the negative value -0.1499984740745262. In
        // Dark23 to Dark28 the same slot is not bold and uses that method's shared index with
        // 0.7999816888943144.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, -0.1499984740745262);

        dxf = new CellFormat5(workbook);
        dxfs[5] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[6] = dxf;
        // Formats 6 and 7 carry the same fill, index 0 with -0.4499954222235786 on both first
        // arguments. They are attached to Option18 and Option20.
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 0, -0.4499954222235786);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 0, -0.4499954222235786);

        dxf = new CellFormat5(workbook);
        dxfs[7] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 0, -0.4499954222235786);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 0, -0.4499954222235786);

        dxf = new CellFormat5(workbook);
        dxfs[8] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 1, 0.499984740745262);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 1, 0.499984740745262);

        dxf = new CellFormat5(workbook);
        dxfs[9] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        // Format 9 adds one "medium" border, with first argument 5, to the bold font setting.
        // Every border in Dark22 to Dark28 passes index 0 with 0d for its color.
        dxf.SetBorder(5, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[10] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 1, 0.499984740745262);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 1, 0.499984740745262);
        // Format 10 repeats format 0's fill and adds a "medium" border with first argument 0. It
        // is one of only two formats in this method that have both a fill and a border.
        dxf.SetBorder(0, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[11] = dxf;
        // Format 11 sets first argument 0 before calling SetPatternFill, while the other fill
        // formats start with the fill. It then adds a "thin" border with first argument 8 and ends
        // up on Option29.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, -0.1499984740745262);
        dxf.SetPatternFill(MenuCommand.Code1);
        // This fill passes index 0 with -0.499984740745262. Format 0 passes index 1 with
        // +0.499984740745262, so the two differ in both index and sign.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 0, -0.499984740745262);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 0, -0.499984740745262);
        dxf.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);

        // The style is created for the workbook that GetParentWorkbook returns, while the formats
        // above were constructed with the workbook argument itself. The name is a fixed literal
        // that matches the method name.
        PivotTableStyle style = new PivotTableStyle(workbook.GetParentWorkbook(), "PivotStyleDark22");
        // Each call pairs one ColorIndex value with one array entry, running from format 11 down
        // to format 0, and every call passes 1 as the middle argument. All twelve entries have the
        // same type, so swapping two indices here silently moves a format to a different element.
        style.SetElement(ColorIndex.Option29, 1, dxfs[11]);
        style.SetElement(ColorIndex.Option12, 1, dxfs[10]);
        style.SetElement(ColorIndex.Option10, 1, dxfs[9]);
        style.SetElement(ColorIndex.Option1, 1, dxfs[8]);
        style.SetElement(ColorIndex.Option20, 1, dxfs[7]);
        style.SetElement(ColorIndex.Option18, 1, dxfs[6]);
        style.SetElement(ColorIndex.Option4, 1, dxfs[5]);
        style.SetElement(ColorIndex.Option8, 1, dxfs[4]);
        style.SetElement(ColorIndex.Option23, 1, dxfs[3]);
        style.SetElement(ColorIndex.Option6, 1, dxfs[2]);
        style.SetElement(ColorIndex.Option21, 1, dxfs[1]);
        style.SetElement(ColorIndex.Option16, 1, dxfs[0]);
        // The caller receives the style with all twelve elements set. The local array and variable
        // go out of scope here.
        return style;
    }

    /// <summary>
    /// Same twelve-format layout and element mapping as Dark22, but the colors come from theme
    /// index 4 rather than 0 and 1. Dark24 to Dark28 repeat this method with 5, 6, 7, 8 and 9 in
    /// place of 4. For example, Dark28's format 0 fills with index 9 and -0.249977111117893. Only
    /// the bold formats and the borders keep index 0 in all six methods.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark23(Workbook3 workbook) {
        CellFormat5 dxf = null;
        CellFormat5[] dxfs = new CellFormat5[12];

        dxf = new CellFormat5(workbook);
        dxfs[0] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Formats 0, 8 and 10 share index 4 with -0.249977111117893 on both first arguments. As a
        // result, Option16, Option1 and Option12 get matching fills.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 4, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 4, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[1] = dxf;
        dxf.GetFont().SetBold(true);
        // Formats 1, 2, 3 and 5 are the same bold setting with index 0 and 0d. Format 3 uses index
        // 0 here, unlike Dark22, where it uses 1.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[2] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[3] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[4] = dxf;
        // Format 4 sets only first argument 0, with no bold font and no fill. It passes the same
        // index and 0.7999816888943144 that format 11 uses for its first argument 0.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 4, 0.7999816888943144);

        dxf = new CellFormat5(workbook);
        dxfs[5] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[6] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Formats 6 and 7 use the positive value 0.3999755851924192 with index 4. Formats 0, 8 and
        // 10 use a negative value with the same index.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 4, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 4, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[7] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 4, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 4, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[8] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 4, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 4, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[9] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        // Format 9 is the same bold, medium-border format as in Dark22, with no index 4 anywhere
        // in it.
        dxf.SetBorder(5, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[10] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 4, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 4, -0.249977111117893);
        // Format 10 is format 0's fill plus the medium border with first argument 0, matching the
        // layout of Dark22's format 10.
        dxf.SetBorder(0, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[11] = dxf;
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 4, 0.7999816888943144);
        dxf.SetPatternFill(MenuCommand.Code1);
        // This is the only fill in the method that passes 0d. Format 11's first argument 0 keeps
        // 0.7999816888943144, as in format 4.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 4, 0d);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 4, 0d);
        dxf.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);

        // Only the name literal and theme index 4 set this method apart from Dark24 to Dark28. A
        // copy that changes one but not the other gives a style whose name and colors come from
        // different members of the set.
        PivotTableStyle style = new PivotTableStyle(workbook.GetParentWorkbook(), "PivotStyleDark23");
        // The mapping is the same as in Dark22: Option29 gets format 11, Option12 gets format 10,
        // and so on down to Option16 with format 0.
        style.SetElement(ColorIndex.Option29, 1, dxfs[11]);
        style.SetElement(ColorIndex.Option12, 1, dxfs[10]);
        style.SetElement(ColorIndex.Option10, 1, dxfs[9]);
        style.SetElement(ColorIndex.Option1, 1, dxfs[8]);
        style.SetElement(ColorIndex.Option20, 1, dxfs[7]);
        style.SetElement(ColorIndex.Option18, 1, dxfs[6]);
        style.SetElement(ColorIndex.Option4, 1, dxfs[5]);
        style.SetElement(ColorIndex.Option8, 1, dxfs[4]);
        style.SetElement(ColorIndex.Option23, 1, dxfs[3]);
        style.SetElement(ColorIndex.Option6, 1, dxfs[2]);
        style.SetElement(ColorIndex.Option21, 1, dxfs[1]);
        style.SetElement(ColorIndex.Option16, 1, dxfs[0]);
        return style;
    }

    /// <summary>
    /// Same as Dark23, except that theme index 5 replaces every 4, and the name literal changes.
    /// The font, fill value, border and element mapping are unchanged.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark24(Workbook3 workbook) {
        CellFormat5 dxf = null;
        CellFormat5[] dxfs = new CellFormat5[12];

        dxf = new CellFormat5(workbook);
        dxfs[0] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Format 0, and later formats 8 and 10, pass index 5 with -0.249977111117893 to both fill
        // arguments.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[1] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[2] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[3] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[4] = dxf;
        // Format 4 passes index 5 with 0.7999816888943144 to first argument 0 only, with no font
        // or fill change.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 5, 0.7999816888943144);

        dxf = new CellFormat5(workbook);
        dxfs[5] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[6] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Formats 6 and 7 are the index 5 copies of Dark23's formats 6 and 7, with
        // 0.3999755851924192.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[7] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[8] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[9] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        // The medium border still passes index 0 and 0d, so it does not follow the change from 4
        // to 5.
        dxf.SetBorder(5, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[10] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, -0.249977111117893);
        dxf.SetBorder(0, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[11] = dxf;
        // Format 11 combines index 5 at 0.7999816888943144 for first argument 0 with a 0d fill on
        // index 5.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 5, 0.7999816888943144);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, 0d);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, 0d);
        dxf.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);

        // The name literal is the only string that distinguishes this style from Dark23 and
        // Dark25.
        PivotTableStyle style = new PivotTableStyle(workbook.GetParentWorkbook(), "PivotStyleDark24");
        style.SetElement(ColorIndex.Option29, 1, dxfs[11]);
        style.SetElement(ColorIndex.Option12, 1, dxfs[10]);
        style.SetElement(ColorIndex.Option10, 1, dxfs[9]);
        style.SetElement(ColorIndex.Option1, 1, dxfs[8]);
        style.SetElement(ColorIndex.Option20, 1, dxfs[7]);
        style.SetElement(ColorIndex.Option18, 1, dxfs[6]);
        style.SetElement(ColorIndex.Option4, 1, dxfs[5]);
        style.SetElement(ColorIndex.Option8, 1, dxfs[4]);
        style.SetElement(ColorIndex.Option23, 1, dxfs[3]);
        style.SetElement(ColorIndex.Option6, 1, dxfs[2]);
        style.SetElement(ColorIndex.Option21, 1, dxfs[1]);
        style.SetElement(ColorIndex.Option16, 1, dxfs[0]);
        return style;
    }

    /// <summary>
    /// Same as Dark23 with theme index 6 in place of 4. In the same slots, it is one step above
    /// Dark24 and one below Dark26.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark25(Workbook3 workbook) {
        CellFormat5 dxf = null;
        CellFormat5[] dxfs = new CellFormat5[12];

        dxf = new CellFormat5(workbook);
        dxfs[0] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Format 0 passes index 6 with -0.249977111117893. Formats 8 and 10 repeat this fill.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 6, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 6, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[1] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[2] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[3] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[4] = dxf;
        // Format 4 passes index 6 with 0.7999816888943144 to first argument 0 alone.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 6, 0.7999816888943144);

        dxf = new CellFormat5(workbook);
        dxfs[5] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[6] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Formats 6 and 7 use index 6 with the positive value 0.3999755851924192.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 6, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 6, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[7] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 6, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 6, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[8] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 6, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 6, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[9] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        // The bold, medium-border format 9 keeps index 0, as in every Dark2x method here.
        dxf.SetBorder(5, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[10] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 6, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 6, -0.249977111117893);
        dxf.SetBorder(0, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[11] = dxf;
        // Format 11 uses index 6 for first argument 0 and for both fill arguments, with the fill
        // at 0d.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 6, 0.7999816888943144);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 6, 0d);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 6, 0d);
        dxf.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);

        // The name literal must stay paired with index 6 for the style to match the rest of the
        // set.
        PivotTableStyle style = new PivotTableStyle(workbook.GetParentWorkbook(), "PivotStyleDark25");
        style.SetElement(ColorIndex.Option29, 1, dxfs[11]);
        style.SetElement(ColorIndex.Option12, 1, dxfs[10]);
        style.SetElement(ColorIndex.Option10, 1, dxfs[9]);
        style.SetElement(ColorIndex.Option1, 1, dxfs[8]);
        style.SetElement(ColorIndex.Option20, 1, dxfs[7]);
        style.SetElement(ColorIndex.Option18, 1, dxfs[6]);
        style.SetElement(ColorIndex.Option4, 1, dxfs[5]);
        style.SetElement(ColorIndex.Option8, 1, dxfs[4]);
        style.SetElement(ColorIndex.Option23, 1, dxfs[3]);
        style.SetElement(ColorIndex.Option6, 1, dxfs[2]);
        style.SetElement(ColorIndex.Option21, 1, dxfs[1]);
        style.SetElement(ColorIndex.Option16, 1, dxfs[0]);
        return style;
    }

    /// <summary>
    /// Same as Dark23 with theme index 7 in place of 4.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark26(Workbook3 workbook) {
        CellFormat5 dxf = null;
        CellFormat5[] dxfs = new CellFormat5[12];

        dxf = new CellFormat5(workbook);
        dxfs[0] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Format 0, and formats 8 and 10, use index 7 with -0.249977111117893.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 7, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 7, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[1] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[2] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[3] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[4] = dxf;
        // Format 4 uses index 7 with 0.7999816888943144 on first argument 0 only.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 7, 0.7999816888943144);

        dxf = new CellFormat5(workbook);
        dxfs[5] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[6] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Formats 6 and 7 use index 7 with 0.3999755851924192.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 7, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 7, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[7] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 7, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 7, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[8] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 7, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 7, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[9] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        // Format 9's border stays at index 0 and 0d.
        dxf.SetBorder(5, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[10] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 7, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 7, -0.249977111117893);
        dxf.SetBorder(0, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[11] = dxf;
        // Format 11 uses index 7 for first argument 0 and for the 0d fill.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 7, 0.7999816888943144);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 7, 0d);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 7, 0d);
        dxf.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);

        // The name literal pairs with index 7.
        PivotTableStyle style = new PivotTableStyle(workbook.GetParentWorkbook(), "PivotStyleDark26");
        style.SetElement(ColorIndex.Option29, 1, dxfs[11]);
        style.SetElement(ColorIndex.Option12, 1, dxfs[10]);
        style.SetElement(ColorIndex.Option10, 1, dxfs[9]);
        style.SetElement(ColorIndex.Option1, 1, dxfs[8]);
        style.SetElement(ColorIndex.Option20, 1, dxfs[7]);
        style.SetElement(ColorIndex.Option18, 1, dxfs[6]);
        style.SetElement(ColorIndex.Option4, 1, dxfs[5]);
        style.SetElement(ColorIndex.Option8, 1, dxfs[4]);
        style.SetElement(ColorIndex.Option23, 1, dxfs[3]);
        style.SetElement(ColorIndex.Option6, 1, dxfs[2]);
        style.SetElement(ColorIndex.Option21, 1, dxfs[1]);
        style.SetElement(ColorIndex.Option16, 1, dxfs[0]);
        return style;
    }

    /// <summary>
    /// Same as Dark23 with theme index 8 in place of 4.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark27(Workbook3 workbook) {
        CellFormat5 dxf = null;
        CellFormat5[] dxfs = new CellFormat5[12];

        dxf = new CellFormat5(workbook);
        dxfs[0] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Format 0, and formats 8 and 10, use index 8 with -0.249977111117893.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 8, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 8, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[1] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[2] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[3] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[4] = dxf;
        // Format 4 uses index 8 with 0.7999816888943144 and sets nothing else.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 8, 0.7999816888943144);

        dxf = new CellFormat5(workbook);
        dxfs[5] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[6] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Formats 6 and 7 use index 8 with 0.3999755851924192.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 8, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 8, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[7] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 8, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 8, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[8] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 8, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 8, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[9] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        // Format 9's medium border again passes index 0 with 0d.
        dxf.SetBorder(5, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[10] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 8, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 8, -0.249977111117893);
        dxf.SetBorder(0, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[11] = dxf;
        // Format 11 uses index 8 both for first argument 0 and for the 0d fill.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 8, 0.7999816888943144);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 8, 0d);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 8, 0d);
        dxf.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);

        // The name literal pairs with index 8.
        PivotTableStyle style = new PivotTableStyle(workbook.GetParentWorkbook(), "PivotStyleDark27");
        style.SetElement(ColorIndex.Option29, 1, dxfs[11]);
        style.SetElement(ColorIndex.Option12, 1, dxfs[10]);
        style.SetElement(ColorIndex.Option10, 1, dxfs[9]);
        style.SetElement(ColorIndex.Option1, 1, dxfs[8]);
        style.SetElement(ColorIndex.Option20, 1, dxfs[7]);
        style.SetElement(ColorIndex.Option18, 1, dxfs[6]);
        style.SetElement(ColorIndex.Option4, 1, dxfs[5]);
        style.SetElement(ColorIndex.Option8, 1, dxfs[4]);
        style.SetElement(ColorIndex.Option23, 1, dxfs[3]);
        style.SetElement(ColorIndex.Option6, 1, dxfs[2]);
        style.SetElement(ColorIndex.Option21, 1, dxfs[1]);
        style.SetElement(ColorIndex.Option16, 1, dxfs[0]);
        return style;
    }

    /// <summary>
    /// Same as Dark23 with theme index 9, the highest index passed anywhere in this file.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark28(Workbook3 workbook) {
        CellFormat5 dxf = null;
        CellFormat5[] dxfs = new CellFormat5[12];

        dxf = new CellFormat5(workbook);
        dxfs[0] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Format 0, and formats 8 and 10, use index 9 with -0.249977111117893.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 9, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 9, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[1] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[2] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[3] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[4] = dxf;
        // Format 4 uses index 9 with 0.7999816888943144 on first argument 0 only.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 9, 0.7999816888943144);

        dxf = new CellFormat5(workbook);
        dxfs[5] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[6] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Formats 6 and 7 use index 9 with 0.3999755851924192.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 9, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 9, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[7] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 9, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 9, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[8] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 9, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 9, -0.249977111117893);

        dxf = new CellFormat5(workbook);
        dxfs[9] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        // Format 9's border keeps index 0 and 0d.
        dxf.SetBorder(5, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[10] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 9, -0.249977111117893);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 9, -0.249977111117893);
        dxf.SetBorder(0, "medium", ThicknessLevel.Code4, 0, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[11] = dxf;
        // Format 11 uses index 9 for first argument 0 and for the 0d fill.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 9, 0.7999816888943144);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 9, 0d);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 9, 0d);
        dxf.SetBorder(8, "thin", ThicknessLevel.Code4, 0, 0d);

        // The name literal pairs with index 9.
        PivotTableStyle style = new PivotTableStyle(workbook.GetParentWorkbook(), "PivotStyleDark28");
        style.SetElement(ColorIndex.Option29, 1, dxfs[11]);
        style.SetElement(ColorIndex.Option12, 1, dxfs[10]);
        style.SetElement(ColorIndex.Option10, 1, dxfs[9]);
        style.SetElement(ColorIndex.Option1, 1, dxfs[8]);
        style.SetElement(ColorIndex.Option20, 1, dxfs[7]);
        style.SetElement(ColorIndex.Option18, 1, dxfs[6]);
        style.SetElement(ColorIndex.Option4, 1, dxfs[5]);
        style.SetElement(ColorIndex.Option8, 1, dxfs[4]);
        style.SetElement(ColorIndex.Option23, 1, dxfs[3]);
        style.SetElement(ColorIndex.Option6, 1, dxfs[2]);
        style.SetElement(ColorIndex.Option21, 1, dxfs[1]);
        style.SetElement(ColorIndex.Option16, 1, dxfs[0]);
        return style;
    }

    /// <summary>
    /// Builds a ten-format style with a different element set from the Dark2x methods. It attaches
    /// Option17 and leaves out Option1, Option4 and Option23. All fills and borders here use theme
    /// index 5, and unlike Dark22 to Dark28, the borders take that colored index rather than index
    /// 0 with 0d.
    /// </summary>
    internal static PivotTableStyle CreatePivotStyleDark3(Workbook3 workbook) {
        CellFormat5 dxf = null;
        // Ten entries match the ten SetElement calls at the end, so indices 10 and 11 do not exist
        // here.
        CellFormat5[] dxfs = new CellFormat5[10];

        dxf = new CellFormat5(workbook);
        dxfs[0] = dxf;
        // Format 0 sets first argument 0 to index 0, fills with index 5 at -0.499984740745262, and
        // adds a thin border with first argument 7 and the same index and value. It is attached to
        // Option17.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, -0.499984740745262);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, -0.499984740745262);
        dxf.SetBorder(7, "thin", ThicknessLevel.Code4, 5, -0.499984740745262);

        dxf = new CellFormat5(workbook);
        dxfs[1] = dxf;
        // Format 1 is format 0 with a bold font added and goes to Option16. Format 7 is the same
        // again without the border.
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, -0.499984740745262);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, -0.499984740745262);
        dxf.SetBorder(7, "thin", ThicknessLevel.Code4, 5, -0.499984740745262);

        dxf = new CellFormat5(workbook);
        dxfs[2] = dxf;
        dxf.GetFont().SetBold(true);
        // Format 2 only sets bold and first argument 0 with index 1, and it goes to Option21.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 1, 0d);

        dxf = new CellFormat5(workbook);
        dxfs[3] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 1, 0d);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, 0.7999816888943144);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, 0.7999816888943144);
        // Format 3 has two thin borders, with first arguments 5 and 0, both at index 5 with
        // 0.3999755851924192. Its fill uses the larger value 0.7999816888943144.
        dxf.SetBorder(5, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);
        dxf.SetBorder(0, "thin", ThicknessLevel.Code4, 5, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[4] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 1, 0d);
        // Format 4 has a single thin border, with first argument 0, at 0.7999816888943144, and no
        // fill. It goes to Option8.
        dxf.SetBorder(0, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);

        dxf = new CellFormat5(workbook);
        dxfs[5] = dxf;
        // Format 5 has no font or fill settings, only two thin borders with first arguments 3 and
        // 4. It goes to Option18.
        dxf.SetBorder(3, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);
        dxf.SetBorder(4, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);

        dxf = new CellFormat5(workbook);
        dxfs[6] = dxf;
        dxf.SetPatternFill(MenuCommand.Code1);
        // Format 6 is a fill alone, with index 5 at 0.3999755851924192, and goes to Option20.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, 0.3999755851924192);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, 0.3999755851924192);

        dxf = new CellFormat5(workbook);
        dxfs[7] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        dxf.SetPatternFill(MenuCommand.Code1);
        // Format 7 is bold with the same dark fill as formats 0 and 1, and it goes to Option10.
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, -0.499984740745262);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, -0.499984740745262);

        dxf = new CellFormat5(workbook);
        dxfs[8] = dxf;
        dxf.GetFont().SetBold(true);
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 0, 0d);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, -0.499984740745262);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, -0.499984740745262);
        // Format 8's two borders differ in value: first argument 0 passes 0d, while first argument
        // 7 passes -0.499984740745262, the same as the fill.
        dxf.SetBorder(0, "thin", ThicknessLevel.Code4, 5, 0d);
        dxf.SetBorder(7, "thin", ThicknessLevel.Code4, 5, -0.499984740745262);

        dxf = new CellFormat5(workbook);
        dxfs[9] = dxf;
        // Format 9 is the only user of 0.5999938962981048 in this file. Its border with first
        // argument 7 uses 0.7999816888943144, and it goes to Option29.
        dxf.SetThemeColor(0, ThicknessLevel.Code4, 1, 0d);
        dxf.SetPatternFill(MenuCommand.Code1);
        dxf.SetThemeColor(1, ThicknessLevel.Code4, 5, 0.5999938962981048);
        dxf.SetThemeColor(2, ThicknessLevel.Code4, 5, 0.5999938962981048);
        dxf.SetBorder(7, "thin", ThicknessLevel.Code4, 5, 0.7999816888943144);

        PivotTableStyle style = new PivotTableStyle(workbook.GetParentWorkbook(), "PivotStyleDark3");
        // The ten calls pair formats 9 down to 0 with their elements, ending with Option17 for
        // format 0.
        style.SetElement(ColorIndex.Option29, 1, dxfs[9]);
        style.SetElement(ColorIndex.Option12, 1, dxfs[8]);
        style.SetElement(ColorIndex.Option10, 1, dxfs[7]);
        style.SetElement(ColorIndex.Option20, 1, dxfs[6]);
        style.SetElement(ColorIndex.Option18, 1, dxfs[5]);
        style.SetElement(ColorIndex.Option8, 1, dxfs[4]);
        style.SetElement(ColorIndex.Option6, 1, dxfs[3]);
        style.SetElement(ColorIndex.Option21, 1, dxfs[2]);
        style.SetElement(ColorIndex.Option16, 1, dxfs[1]);
        style.SetElement(ColorIndex.Option17, 1, dxfs[0]);
        return style;
    }
    #endregion
}
