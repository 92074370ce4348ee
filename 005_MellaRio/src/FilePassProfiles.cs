/*
 * Builds preset AnimationTimeline profiles from a WorkbookContext. Each public factory passes a
 * key and a theme number to one of two private builders, which create seven or nine AnimationStep
 * objects, set their bold flag and theme colours, and register each step under a SlotKind. The key
 * picks, through FilePassRecord.GetString, the string that names the timeline and also feeds
 * several Apply calls, so all of one profile's steps share it. No state is kept between calls, and
 * every call returns a new timeline owned by context.GetOwner().
 */
using MellaRio.Core.Parser.Biff_Records;

internal partial class FilePassProfiles
{
    /// <summary>
    /// Tints for the seven-slot builder. The stripe tint goes to both stripe steps, and the border
    /// tint goes to the first Apply of the last column, first column, total row, header row and
    /// whole table steps.
    /// </summary>
    private const double StripeDarkTint = -0.1499984740745262;
    private const double StripeLightTint = 0.7999816888943144;
    private const double BorderDarkTint = -0.249977111117893;

    /// <summary>
    /// Profile A is the only seven-slot variant that pairs the dark stripe tint with a zero border
    /// tint. B through G all use the light stripe tint with the dark border tint and differ only in
    /// key and theme.
    /// </summary>
    internal static AnimationTimeline CreateSevenSlotProfileA(WorkbookContext context)
    {
        return CreateSevenSlotProfile(context, 15, 1, StripeDarkTint, 0d);
    }

    /// <summary>
    /// B and C share key 14, and E and F share key 12, so each pair gets the same timeline name and
    /// differs only in theme.
    /// </summary>
    internal static AnimationTimeline CreateSevenSlotProfileB(WorkbookContext context)
    {
        return CreateSevenSlotProfile(context, 14, 4, StripeLightTint, BorderDarkTint);
    }

    internal static AnimationTimeline CreateSevenSlotProfileC(WorkbookContext context)
    {
        return CreateSevenSlotProfile(context, 14, 5, StripeLightTint, BorderDarkTint);
    }

    internal static AnimationTimeline CreateSevenSlotProfileD(WorkbookContext context)
    {
        return CreateSevenSlotProfile(context, 4, 6, StripeLightTint, BorderDarkTint);
    }

    internal static AnimationTimeline CreateSevenSlotProfileE(WorkbookContext context)
    {
        return CreateSevenSlotProfile(context, 12, 7, StripeLightTint, BorderDarkTint);
    }

    internal static AnimationTimeline CreateSevenSlotProfileF(WorkbookContext context)
    {
        return CreateSevenSlotProfile(context, 12, 8, StripeLightTint, BorderDarkTint);
    }

    internal static AnimationTimeline CreateSevenSlotProfileG(WorkbookContext context)
    {
        return CreateSevenSlotProfile(context, 16, 9, StripeLightTint, BorderDarkTint);
    }

    /// <summary>
    /// Nine-slot variants take no tints: every colour in them is applied with tint 0.
    /// </summary>
    internal static AnimationTimeline CreateNineSlotProfileA(WorkbookContext context)
    {
        return CreateNineSlotProfile(context, 9, 1);
    }

    internal static AnimationTimeline CreateNineSlotProfileB(WorkbookContext context)
    {
        return CreateNineSlotProfile(context, 4, 4);
    }

    internal static AnimationTimeline CreateNineSlotProfileC(WorkbookContext context)
    {
        return CreateNineSlotProfile(context, 13, 5);
    }

    private static AnimationTimeline CreateSevenSlotProfile(WorkbookContext context, int key, int theme, double stripeTint, double borderTint)
    {
        // The array only collects the steps; they are filled from index 0 upward and registered in
        // reverse, so steps[6] (whole table) is set first.
        AnimationStep[] steps = new AnimationStep[7];

        // Column and row stripes get identical settings: a solid kind, then colour slots 1 and 2
        // in the profile theme at the stripe tint. For profile B that is theme 4 with
        // StripeLightTint.
        AnimationStep columnStripe = new AnimationStep(context);
        steps[0] = columnStripe;
        columnStripe.Apply(StepKind3.Solid);
        columnStripe.Apply(1, MellaRio.ColorType.Theme, theme, stripeTint);
        columnStripe.Apply(2, MellaRio.ColorType.Theme, theme, stripeTint);

        AnimationStep rowStripe = new AnimationStep(context);
        steps[1] = rowStripe;
        rowStripe.Apply(StepKind3.Solid);
        rowStripe.Apply(1, MellaRio.ColorType.Theme, theme, stripeTint);
        rowStripe.Apply(2, MellaRio.ColorType.Theme, theme, stripeTint);

        AnimationStep lastColumn = new AnimationStep(context);
        steps[2] = lastColumn;
        // Every step except the two stripes and the whole table is made bold.
        lastColumn.GetFormat().SetBold(true);
        lastColumn.Apply(0, MellaRio.ColorType.Theme, theme, borderTint);

        AnimationStep firstColumn = new AnimationStep(context);
        steps[3] = firstColumn;
        firstColumn.GetFormat().SetBold(true);
        firstColumn.Apply(0, MellaRio.ColorType.Theme, theme, borderTint);

        AnimationStep totalRow = new AnimationStep(context);
        steps[4] = totalRow;
        totalRow.GetFormat().SetBold(true);
        totalRow.Apply(0, MellaRio.ColorType.Theme, theme, borderTint);
        // Total row and whole table add an Apply at index 5 carrying the key string at tint 0.
        // Header row and whole table do the same at index 0, so the whole table carries both.
        totalRow.Apply(5, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);

        AnimationStep headerRow = new AnimationStep(context);
        steps[5] = headerRow;
        headerRow.GetFormat().SetBold(true);
        headerRow.Apply(0, MellaRio.ColorType.Theme, theme, borderTint);
        headerRow.Apply(0, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);

        AnimationStep wholeTable = new AnimationStep(context);
        steps[6] = wholeTable;
        wholeTable.Apply(0, MellaRio.ColorType.Theme, theme, borderTint);
        wholeTable.Apply(5, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);
        wholeTable.Apply(0, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);

        // The timeline takes the same key string as its name that the steps received.
        AnimationTimeline profile = new AnimationTimeline(context.GetOwner(), FilePassRecord.GetString("", key));
        // Each step is registered at level 1, one step per SlotKind.
        profile.SetStep(SlotKind.WholeTable, 1, steps[6]);
        profile.SetStep(SlotKind.HeaderRow, 1, steps[5]);
        profile.SetStep(SlotKind.TotalRow, 1, steps[4]);
        profile.SetStep(SlotKind.FirstColumn, 1, steps[3]);
        profile.SetStep(SlotKind.LastColumn, 1, steps[2]);
        profile.SetStep(SlotKind.FirstRowStripe, 1, steps[1]);
        profile.SetStep(SlotKind.FirstColumnStripe, 1, steps[0]);
        return profile;
    }

    /// <summary>
    /// Unlike the seven-slot builder, bold steps and the whole table take their first colour from
    /// fixed theme 1 rather than the profile theme. The header row uses theme 0 for it and the
    /// profile theme for its solid colours.
    /// </summary>
    private static AnimationTimeline CreateNineSlotProfile(WorkbookContext context, int key, int theme)
    {
        AnimationStep[] steps = new AnimationStep[9];

        AnimationStep secondColumnStripe = new AnimationStep(context);
        steps[0] = secondColumnStripe;
        // Column stripes both use index 3 and row stripes both use index 5, each with the key
        // string and profile theme. The first and second steps of a pair are configured
        // identically.
        secondColumnStripe.Apply(3, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);

        AnimationStep firstColumnStripe = new AnimationStep(context);
        steps[1] = firstColumnStripe;
        firstColumnStripe.Apply(3, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);

        AnimationStep secondRowStripe = new AnimationStep(context);
        steps[2] = secondRowStripe;
        secondRowStripe.Apply(5, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);

        AnimationStep firstRowStripe = new AnimationStep(context);
        steps[3] = firstRowStripe;
        firstRowStripe.Apply(5, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);

        AnimationStep lastColumn = new AnimationStep(context);
        steps[4] = lastColumn;
        lastColumn.GetFormat().SetBold(true);
        lastColumn.Apply(0, MellaRio.ColorType.Theme, 1, 0d);

        AnimationStep firstColumn = new AnimationStep(context);
        steps[5] = firstColumn;
        firstColumn.GetFormat().SetBold(true);
        firstColumn.Apply(0, MellaRio.ColorType.Theme, 1, 0d);

        AnimationStep totalRow = new AnimationStep(context);
        steps[6] = totalRow;
        totalRow.GetFormat().SetBold(true);
        totalRow.Apply(0, MellaRio.ColorType.Theme, 1, 0d);
        totalRow.Apply(5, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);

        AnimationStep headerRow = new AnimationStep(context);
        steps[7] = headerRow;
        headerRow.GetFormat().SetBold(true);
        // Header row uses fixed theme 0 here, then a solid kind with slots 1 and 2 in the profile
        // theme, unlike the other bold steps, which use theme 1.
        headerRow.Apply(0, MellaRio.ColorType.Theme, 0, 0d);
        headerRow.Apply(StepKind3.Solid);
        headerRow.Apply(1, MellaRio.ColorType.Theme, theme, 0d);
        headerRow.Apply(2, MellaRio.ColorType.Theme, theme, 0d);

        AnimationStep wholeTable = new AnimationStep(context);
        steps[8] = wholeTable;
        // The whole table combines the fixed theme 1 colour with key-string entries at indices 3,
        // 4, 5 and 0, covering every index the other steps use.
        wholeTable.Apply(0, MellaRio.ColorType.Theme, 1, 0d);
        wholeTable.Apply(3, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);
        wholeTable.Apply(4, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);
        wholeTable.Apply(5, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);
        wholeTable.Apply(0, FilePassRecord.GetString("", key), MellaRio.ColorType.Theme, theme, 0d);

        AnimationTimeline profile = new AnimationTimeline(context.GetOwner(), FilePassRecord.GetString("", key));
        // Nine slots are registered, adding SecondRowStripe and SecondColumnStripe to the seven
        // used by the other builder.
        profile.SetStep(SlotKind.WholeTable, 1, steps[8]);
        profile.SetStep(SlotKind.HeaderRow, 1, steps[7]);
        profile.SetStep(SlotKind.TotalRow, 1, steps[6]);
        profile.SetStep(SlotKind.FirstColumn, 1, steps[5]);
        profile.SetStep(SlotKind.LastColumn, 1, steps[4]);
        profile.SetStep(SlotKind.FirstRowStripe, 1, steps[3]);
        profile.SetStep(SlotKind.SecondRowStripe, 1, steps[2]);
        profile.SetStep(SlotKind.FirstColumnStripe, 1, steps[1]);
        profile.SetStep(SlotKind.SecondColumnStripe, 1, steps[0]);
        return profile;
    }
}
