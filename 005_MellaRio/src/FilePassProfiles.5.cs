/*
 * Builds preset AnimationTimeline objects, each from seven AnimationSteps styled with theme colors
 * and tints. The public BuildTemplateNN methods pick arguments for one of two builders.
 * BuildAccentTemplate uses an accent color on the header and both columns. BuildPlainTemplate uses
 * bold text and caller-chosen stripe, border and whole-table fill colors. Both builders fill a
 * step array in a fixed index order that Assemble maps onto table slots.
 */
using MellaRio.Core.Parser.Biff_Records;

internal partial class FilePassProfiles
{
    internal static AnimationTimeline BuildTemplate01(WorkbookContext context)
    {
        // This is the only accent template that passes outline true, so its whole-table step also
        // gets border positions 3, 4, 8 and 7.
        return BuildAccentTemplate(context, 19, 1, true);
    }

    internal static AnimationTimeline BuildTemplate02(WorkbookContext context)
    {
        return BuildAccentTemplate(context, 13, 4, false);
    }

    internal static AnimationTimeline BuildTemplate03(WorkbookContext context)
    {
        return BuildAccentTemplate(context, 9, 5, false);
    }

    internal static AnimationTimeline BuildTemplate04(WorkbookContext context)
    {
        return BuildAccentTemplate(context, 7, 6, false);
    }

    internal static AnimationTimeline BuildTemplate05(WorkbookContext context)
    {
        return BuildAccentTemplate(context, 17, 7, false);
    }

    internal static AnimationTimeline BuildTemplate06(WorkbookContext context)
    {
        return BuildAccentTemplate(context, 0, 8, false);
    }

    internal static AnimationTimeline BuildTemplate07(WorkbookContext context)
    {
        // Here the stripes use theme 0 at tint -0.35, borders theme 1 at tint 0, and the
        // whole-table fill theme 0 at tint -0.15.
        return BuildPlainTemplate(context, 6, 0, -0.3499862666707358, 1, 0d, 0, -0.1499984740745262);
    }

    internal static AnimationTimeline BuildTemplate08(WorkbookContext context)
    {
        return BuildAccentTemplate(context, 17, 9, false);
    }

    internal static AnimationTimeline BuildTemplate09(WorkbookContext context)
    {
        return BuildPlainTemplate(context, 6, 4, 0.5999938962981048, 4, 0.3999755851924192, 4, 0.7999816888943144);
    }

    private static AnimationTimeline BuildAccentTemplate(WorkbookContext context, int key, int accent, bool outline)
    {
        // The index order matters: Assemble puts index 6 in WholeTable, 5 in HeaderRow, 4 in
        // TotalRow, 3 in LastColumn, 2 in FirstColumn, 1 in FirstRowStripe and 0 in
        // FirstColumnStripe.
        AnimationStep[] steps = new AnimationStep[7];
        // Both stripe steps use theme 0 at tint -0.15 whatever the accent, so accent templates
        // differ only in header, column and border styling.
        steps[0] = CreateFillStep(context, 0, -0.1499984740745262);
        steps[1] = CreateFillStep(context, 0, -0.1499984740745262);
        steps[2] = CreateHeaderStep(context, accent);
        steps[3] = CreateHeaderStep(context, accent);
        // The total-row step gets only one border, at position 5 in theme color 1, with no fill or
        // bold.
        steps[4] = new AnimationStep(context);
        steps[4].Apply(5, Text(key), MellaRio.ColorType.Theme, 1, 0d);
        steps[5] = CreateHeaderStep(context, accent);
        // The header row also gets a position-0 border in theme 1, on top of the accent fill.
        steps[5].Apply(0, Text(key), MellaRio.ColorType.Theme, 1, 0d);
        steps[6] = new AnimationStep(context);
        // The whole-table step sets theme color 1 at tint 0 through the four-argument Apply before
        // AddBorders adds lines.
        steps[6].Apply(0, MellaRio.ColorType.Theme, 1, 0d);
        AddBorders(steps[6], key, 1, 0d, outline);
        return Assemble(context, key, steps);
    }

    private static AnimationTimeline BuildPlainTemplate(WorkbookContext context, int key, int stripeColor, double stripeTint, int borderColor, double borderTint, int fillColor, double fillTint)
    {
        AnimationStep[] steps = new AnimationStep[7];
        steps[0] = CreateFillStep(context, stripeColor, stripeTint);
        steps[1] = CreateFillStep(context, stripeColor, stripeTint);
        // The first column, last column, total row and header row are all bold with theme color 1.
        // Only the total row adds a position-5 border, in borderColor at tint 0 and not
        // borderTint.
        steps[2] = CreateBoldStep(context, 1);
        steps[3] = CreateBoldStep(context, 1);
        steps[4] = CreateBoldStep(context, 1);
        steps[4].Apply(5, Text(key), MellaRio.ColorType.Theme, borderColor, 0d);
        steps[5] = CreateBoldStep(context, 1);
        steps[6] = new AnimationStep(context);
        steps[6].Apply(0, MellaRio.ColorType.Theme, 1, 0d);
        // The whole-table step gets the fill before AddBorders, and its borders always use the
        // full outline.
        ApplyFill(steps[6], fillColor, fillTint);
        AddBorders(steps[6], key, borderColor, borderTint, true);
        return Assemble(context, key, steps);
    }

    private static AnimationStep CreateFillStep(WorkbookContext context, int color, double tint)
    {
        AnimationStep step = new AnimationStep(context);
        ApplyFill(step, color, tint);
        return step;
    }

    private static AnimationStep CreateBoldStep(WorkbookContext context, int fontColor)
    {
        AnimationStep step = new AnimationStep(context);
        step.GetFont().SetBold(true);
        // The fontColor argument goes through the four-argument Apply at slot 0 with tint 0.
        // CreateHeaderStep passes 0 and the plain builder passes 1.
        step.Apply(0, MellaRio.ColorType.Theme, fontColor, 0d);
        return step;
    }

    private static AnimationStep CreateHeaderStep(WorkbookContext context, int accent)
    {
        AnimationStep step = CreateBoldStep(context, 0);
        ApplyFill(step, accent, 0d);
        return step;
    }

    private static void ApplyFill(AnimationStep step, int color, double tint)
    {
        // The Solid pattern is set first, then slots 1 and 2 get the same theme color and tint.
        step.Apply(StepKind3.Solid);
        step.Apply(1, MellaRio.ColorType.Theme, color, tint);
        step.Apply(2, MellaRio.ColorType.Theme, color, tint);
    }

    private static void AddBorders(AnimationStep step, int key, int color, double tint, bool outline)
    {
        // With outline false, only positions 5 and 0 are set. With true, positions 3, 4, 8 and 7
        // are added as well, all in the same color and tint.
        if (outline)
        {
            step.Apply(3, Text(key), MellaRio.ColorType.Theme, color, tint);
            step.Apply(4, Text(key), MellaRio.ColorType.Theme, color, tint);
        }
        step.Apply(5, Text(key), MellaRio.ColorType.Theme, color, tint);
        step.Apply(0, Text(key), MellaRio.ColorType.Theme, color, tint);
        if (outline)
        {
            step.Apply(8, Text(key), MellaRio.ColorType.Theme, color, tint);
            step.Apply(7, Text(key), MellaRio.ColorType.Theme, color, tint);
        }
    }

    private static AnimationTimeline Assemble(WorkbookContext context, int key, AnimationStep[] steps)
    {
        // The timeline name and every border call use the same Text(key), so the key ties them
        // together.
        AnimationTimeline timeline = new AnimationTimeline(context.GetWorkbook(), Text(key));
        timeline.SetStep(SlotKind.WholeTable, 1, steps[6]);
        timeline.SetStep(SlotKind.HeaderRow, 1, steps[5]);
        timeline.SetStep(SlotKind.TotalRow, 1, steps[4]);
        timeline.SetStep(SlotKind.LastColumn, 1, steps[3]);
        timeline.SetStep(SlotKind.FirstColumn, 1, steps[2]);
        timeline.SetStep(SlotKind.FirstRowStripe, 1, steps[1]);
        timeline.SetStep(SlotKind.FirstColumnStripe, 1, steps[0]);
        return timeline;
    }

    private static string Text(int key)
    {
        // Resolves the key through FilePassRecord.ResolveString. Each call resolves it again, with
        // nothing cached.
        return FilePassRecord.ResolveString("", key);
    }
}
