/*
 * Builds preset ChartGroup objects, one per static method, each filled with seven ChartSeries
 * created against the caller's WorkbookContext4. Every method takes the same path: it creates the
 * series in a fixed order into a seven-slot array and configures each one through calls on
 * ChartSeries. It then constructs a ChartGroup from context.jvs() and a RecordTableEnumerator.b
 * string, and registers the series into it from last to first under fixed ShuffledCode keys. Each
 * call builds new series and a new group, so no series object is shared between two returned
 * groups. The first seven methods share one call structure and differ only in numeric arguments,
 * while CreateSlantedLayout gives its middle series fewer calls.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class ChartTemplateFactory
{

    /// <summary>
    /// Builds the group whose numbered series calls all pass 1 as their third argument, with
    /// positive values 0.249977111117893, 0.1499984740745262 and 0.4499954222235786 where the other
    /// builders use negatives or zero; every RecordTableEnumerator.b call here takes 18.
    /// </summary>
    internal static ChartGroup CreateStandardLayout(WorkbookContext4 context)
    {

        ChartSeries series = null;

        // Exactly seven slots: seven series are created and count is incremented once per series,
        // ending at 7, so adding an eighth series without enlarging this array would throw
        // IndexOutOfRangeException.
        ChartSeries[] entries = new ChartSeries[7];

        int count = 0;

        // The first two series receive identical calls, alignment and then slots 1 and 2, so
        // entries[0] and entries[1] are configured alike but remain separate objects.
        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.249977111117893d);

        // Series three to six (entries[2] through entries[5]) each start with sqa().ᜄ(true) and a
        // slot-0 call with zero values, then repeat the alignment and the slot 1 and 2 calls.
        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.249977111117893d);

        // This five-argument overload takes the same RecordTableEnumerator.b number that the group
        // constructor gets below; its leading value is 3 here, then 4, 5 and 0 for the next three
        // series, so each of the four gets a distinct leading value.
        series.ᜀ(3, RecordTableEnumerator.b("", 18), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.249977111117893d);

        series.ᜀ(4, RecordTableEnumerator.b("", 18), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The fifth series differs from the third and fourth only in passing 0.1499984740745262
        // instead of 0.249977111117893 to slots 1 and 2.
        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.1499984740745262d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.1499984740745262d);

        series.ᜀ(5, RecordTableEnumerator.b("", 18), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The sixth series passes 1 with 0.0 to slots 1 and 2; this pairing is the same in every
        // builder in the class.
        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(0, RecordTableEnumerator.b("", 18), ColorChannel.ᜄ, 0, 0.0d);

        // The seventh series skips sqa().ᜄ(true) and the five-argument call, so it receives only
        // slot 0, alignment and slots 1 and 2.
        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.4499954222235786d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.4499954222235786d);

        // The group is built only after all seven series exist because the registration calls
        // below index into the filled array.
        ChartGroup group = new ChartGroup(context.jvs(), RecordTableEnumerator.b("", 18));

        // Registration runs from entries[6] back to entries[0], pairing each series with a
        // ShuffledCode key and 1; keys 0 and 10 are casts of integers rather than named members.
        // Reordering these lines or swapping indices changes which series sits under which key.
        group.ᜀ((ShuffledCode) 0, 1, entries[6]);

        group.ᜀ(ShuffledCode.ᜌ, 1, entries[5]);

        group.ᜀ((ShuffledCode) 10, 1, entries[4]);

        group.ᜀ(ShuffledCode.ᜁ, 1, entries[3]);

        group.ᜀ(ShuffledCode.ᜍ, 1, entries[2]);

        group.ᜀ(ShuffledCode.ᜅ, 1, entries[1]);

        group.ᜀ(ShuffledCode.ᜂ, 1, entries[0]);

        // The entries array is local and not kept, so the returned group is the only holder of the
        // seven series from this method.
        return group;
    }

    /// <summary>
    /// Same seven-series structure as CreateStandardLayout, but the slot 1 and 2 calls on
    /// entries[0] through entries[4] and on entries[6] pass 4 as the third argument, and every
    /// RecordTableEnumerator.b call takes 3.
    /// </summary>
    internal static ChartGroup CreateMirroredLayout(WorkbookContext4 context)
    {
        ChartSeries series = null;

        ChartSeries[] entries = new ChartSeries[7];

        int count = 0;

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        // -0.249977111117893 is the negation of the value CreateStandardLayout passes for its
        // first series.
        series.ᜀ(1, ColorChannel.ᜄ, 4, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 4, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 4, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 4, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 4, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 4, -0.249977111117893d);

        // The leading 3 matches the position pattern of CreateStandardLayout: 3, 4, 5 and 0 for
        // the third through sixth series.
        series.ᜀ(3, RecordTableEnumerator.b("", 3), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 4, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 4, -0.249977111117893d);

        series.ᜀ(4, RecordTableEnumerator.b("", 3), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The fifth series takes -0.499984740745262 here, twice the magnitude it has in the first
        // four series, where CreateStandardLayout used 0.1499984740745262.
        series.ᜀ(1, ColorChannel.ᜄ, 4, -0.499984740745262d);

        series.ᜀ(2, ColorChannel.ᜄ, 4, -0.499984740745262d);

        series.ᜀ(5, RecordTableEnumerator.b("", 3), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The sixth series still passes 1 with 0.0 rather than 4, so it is configured the same way
        // as in CreateStandardLayout apart from the RecordTableEnumerator.b number.
        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(0, RecordTableEnumerator.b("", 3), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The seventh series passes 4 with 0.0, where CreateStandardLayout passed 1 with
        // 0.4499954222235786.
        series.ᜀ(1, ColorChannel.ᜄ, 4, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 4, 0.0d);

        // The number 3 matches every RecordTableEnumerator.b call above in this method; the
        // builders keep the series and group numbers equal.
        ChartGroup group = new ChartGroup(context.jvs(), RecordTableEnumerator.b("", 3));

        group.ᜀ((ShuffledCode) 0, 1, entries[6]);

        group.ᜀ(ShuffledCode.ᜌ, 1, entries[5]);

        group.ᜀ((ShuffledCode) 10, 1, entries[4]);

        group.ᜀ(ShuffledCode.ᜁ, 1, entries[3]);

        group.ᜀ(ShuffledCode.ᜍ, 1, entries[2]);

        group.ᜀ(ShuffledCode.ᜅ, 1, entries[1]);

        group.ᜀ(ShuffledCode.ᜂ, 1, entries[0]);

        return group;
    }

    /// <summary>
    /// Repeats CreateMirroredLayout call for call, replacing the third argument 4 with 5 and the
    /// RecordTableEnumerator.b number 3 with 0.
    /// </summary>
    internal static ChartGroup CreateWideLayout(WorkbookContext4 context)
    {
        ChartSeries series = null;

        ChartSeries[] entries = new ChartSeries[7];

        int count = 0;

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 5, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 5, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 5, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 5, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 5, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 5, -0.249977111117893d);

        // The five-argument call takes 0 for RecordTableEnumerator.b, the same number the group
        // constructor receives below.
        series.ᜀ(3, RecordTableEnumerator.b("", 0), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 5, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 5, -0.249977111117893d);

        series.ᜀ(4, RecordTableEnumerator.b("", 0), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The fifth series again uses -0.499984740745262, as in CreateMirroredLayout.
        series.ᜀ(1, ColorChannel.ᜄ, 5, -0.499984740745262d);

        series.ᜀ(2, ColorChannel.ᜄ, 5, -0.499984740745262d);

        series.ᜀ(5, RecordTableEnumerator.b("", 0), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The sixth series keeps 1 with 0.0 even though every other slot 1 and 2 call in this
        // method passes 5.
        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(0, RecordTableEnumerator.b("", 0), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 5, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 5, 0.0d);

        // The group is created last and fed entries[6] down to entries[0] under the same keys as
        // in the other builders.
        ChartGroup group = new ChartGroup(context.jvs(), RecordTableEnumerator.b("", 0));

        group.ᜀ((ShuffledCode) 0, 1, entries[6]);

        group.ᜀ(ShuffledCode.ᜌ, 1, entries[5]);

        group.ᜀ((ShuffledCode) 10, 1, entries[4]);

        group.ᜀ(ShuffledCode.ᜁ, 1, entries[3]);

        group.ᜀ(ShuffledCode.ᜍ, 1, entries[2]);

        group.ᜀ(ShuffledCode.ᜅ, 1, entries[1]);

        group.ᜀ(ShuffledCode.ᜂ, 1, entries[0]);

        return group;
    }

    /// <summary>
    /// Same call structure as CreateWideLayout, with 6 as the third argument of the slot 1 and 2
    /// calls and 6 as the RecordTableEnumerator.b number.
    /// </summary>
    internal static ChartGroup CreateCompactLayout(WorkbookContext4 context)
    {
        ChartSeries series = null;

        ChartSeries[] entries = new ChartSeries[7];

        int count = 0;

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 6, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 6, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 6, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 6, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 6, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 6, -0.249977111117893d);

        // The RecordTableEnumerator.b number and the third argument are both 6 in this method; in
        // the other builders the two numbers differ.
        series.ᜀ(3, RecordTableEnumerator.b("", 6), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 6, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 6, -0.249977111117893d);

        series.ᜀ(4, RecordTableEnumerator.b("", 6), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The fifth series' -0.499984740745262 pairs with the third argument 6 like the other
        // negative values in this method.
        series.ᜀ(1, ColorChannel.ᜄ, 6, -0.499984740745262d);

        series.ᜀ(2, ColorChannel.ᜄ, 6, -0.499984740745262d);

        series.ᜀ(5, RecordTableEnumerator.b("", 6), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.0d);

        // The leading 0 differs from the 3, 4 and 5 passed by the preceding three series.
        series.ᜀ(0, RecordTableEnumerator.b("", 6), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 6, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 6, 0.0d);

        // Group construction follows every series so the registration below reads only filled
        // slots.
        ChartGroup group = new ChartGroup(context.jvs(), RecordTableEnumerator.b("", 6));

        group.ᜀ((ShuffledCode) 0, 1, entries[6]);

        group.ᜀ(ShuffledCode.ᜌ, 1, entries[5]);

        group.ᜀ((ShuffledCode) 10, 1, entries[4]);

        group.ᜀ(ShuffledCode.ᜁ, 1, entries[3]);

        group.ᜀ(ShuffledCode.ᜍ, 1, entries[2]);

        group.ᜀ(ShuffledCode.ᜅ, 1, entries[1]);

        group.ᜀ(ShuffledCode.ᜂ, 1, entries[0]);

        return group;
    }

    /// <summary>
    /// Same call structure as CreateCompactLayout, with 7 as the third argument of the slot 1 and 2
    /// calls and 12 as the RecordTableEnumerator.b number.
    /// </summary>
    internal static ChartGroup CreateTallLayout(WorkbookContext4 context)
    {
        ChartSeries series = null;

        ChartSeries[] entries = new ChartSeries[7];

        int count = 0;

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 7, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 7, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 7, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 7, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 7, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 7, -0.249977111117893d);

        // The five-argument call's leading 3 marks the first of the four series that receive this
        // call.
        series.ᜀ(3, RecordTableEnumerator.b("", 12), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 7, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 7, -0.249977111117893d);

        series.ᜀ(4, RecordTableEnumerator.b("", 12), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // -0.499984740745262 replaces -0.249977111117893 only on this fifth series.
        series.ᜀ(1, ColorChannel.ᜄ, 7, -0.499984740745262d);

        series.ᜀ(2, ColorChannel.ᜄ, 7, -0.499984740745262d);

        series.ᜀ(5, RecordTableEnumerator.b("", 12), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(0, RecordTableEnumerator.b("", 12), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The seventh series passes 7 with 0.0, continuing the pattern in which its third argument
        // matches the first two series.
        series.ᜀ(1, ColorChannel.ᜄ, 7, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 7, 0.0d);

        // The group receives the same 12 used by every five-argument call above.
        ChartGroup group = new ChartGroup(context.jvs(), RecordTableEnumerator.b("", 12));

        group.ᜀ((ShuffledCode) 0, 1, entries[6]);

        group.ᜀ(ShuffledCode.ᜌ, 1, entries[5]);

        group.ᜀ((ShuffledCode) 10, 1, entries[4]);

        group.ᜀ(ShuffledCode.ᜁ, 1, entries[3]);

        group.ᜀ(ShuffledCode.ᜍ, 1, entries[2]);

        group.ᜀ(ShuffledCode.ᜅ, 1, entries[1]);

        group.ᜀ(ShuffledCode.ᜂ, 1, entries[0]);

        return group;
    }

    /// <summary>
    /// Same call structure as CreateTallLayout, with 8 as the third argument of the slot 1 and 2
    /// calls and 2 as the RecordTableEnumerator.b number.
    /// </summary>
    internal static ChartGroup CreateNarrowLayout(WorkbookContext4 context)
    {
        ChartSeries series = null;

        ChartSeries[] entries = new ChartSeries[7];

        int count = 0;

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 8, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 8, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 8, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 8, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 8, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 8, -0.249977111117893d);

        // RecordTableEnumerator.b is called with 2 here and in each following five-argument call.
        series.ᜀ(3, RecordTableEnumerator.b("", 2), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 8, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 8, -0.249977111117893d);

        series.ᜀ(4, RecordTableEnumerator.b("", 2), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // The fifth series passes -0.499984740745262 with 8, keeping the same value as the other
        // negative-layout builders.
        series.ᜀ(1, ColorChannel.ᜄ, 8, -0.499984740745262d);

        series.ᜀ(2, ColorChannel.ᜄ, 8, -0.499984740745262d);

        series.ᜀ(5, RecordTableEnumerator.b("", 2), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(0, RecordTableEnumerator.b("", 2), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 8, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 8, 0.0d);

        // Registration below follows the same entries[6]-to-entries[0] order and keys as every
        // other builder.
        ChartGroup group = new ChartGroup(context.jvs(), RecordTableEnumerator.b("", 2));

        group.ᜀ((ShuffledCode) 0, 1, entries[6]);

        group.ᜀ(ShuffledCode.ᜌ, 1, entries[5]);

        group.ᜀ((ShuffledCode) 10, 1, entries[4]);

        group.ᜀ(ShuffledCode.ᜁ, 1, entries[3]);

        group.ᜀ(ShuffledCode.ᜍ, 1, entries[2]);

        group.ᜀ(ShuffledCode.ᜅ, 1, entries[1]);

        group.ᜀ(ShuffledCode.ᜂ, 1, entries[0]);

        return group;
    }

    /// <summary>
    /// Same call structure as CreateNarrowLayout, with 9 as the third argument of the slot 1 and 2
    /// calls and 15 as the RecordTableEnumerator.b number.
    /// </summary>
    internal static ChartGroup CreateOffsetLayout(WorkbookContext4 context)
    {
        ChartSeries series = null;

        ChartSeries[] entries = new ChartSeries[7];

        int count = 0;

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 9, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 9, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 9, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 9, -0.249977111117893d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 9, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 9, -0.249977111117893d);

        // The leading 3 here is followed by 4, 5 and 0 on the next three series, as in the other
        // builders.
        series.ᜀ(3, RecordTableEnumerator.b("", 15), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 9, -0.249977111117893d);

        series.ᜀ(2, ColorChannel.ᜄ, 9, -0.249977111117893d);

        series.ᜀ(4, RecordTableEnumerator.b("", 15), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        // -0.499984740745262 with 9 is the only value in this method beyond -0.249977111117893 and
        // 0.0.
        series.ᜀ(1, ColorChannel.ᜄ, 9, -0.499984740745262d);

        series.ᜀ(2, ColorChannel.ᜄ, 9, -0.499984740745262d);

        series.ᜀ(5, RecordTableEnumerator.b("", 15), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(0, RecordTableEnumerator.b("", 15), ColorChannel.ᜄ, 0, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 9, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 9, 0.0d);

        // The group's RecordTableEnumerator.b number 15 matches all four five-argument calls
        // above.
        ChartGroup group = new ChartGroup(context.jvs(), RecordTableEnumerator.b("", 15));

        group.ᜀ((ShuffledCode) 0, 1, entries[6]);

        group.ᜀ(ShuffledCode.ᜌ, 1, entries[5]);

        group.ᜀ((ShuffledCode) 10, 1, entries[4]);

        group.ᜀ(ShuffledCode.ᜁ, 1, entries[3]);

        group.ᜀ(ShuffledCode.ᜍ, 1, entries[2]);

        group.ᜀ(ShuffledCode.ᜅ, 1, entries[1]);

        group.ᜀ(ShuffledCode.ᜂ, 1, entries[0]);

        return group;
    }

    /// <summary>
    /// Differs in structure from the other builders. entries[0], entries[1] and entries[6] pass 0
    /// as the third argument with negative values. entries[2] through entries[4] get only
    /// sqa().ᜄ(true) and a slot-0 call passing 1. Only entries[4] receives the five-argument call.
    /// </summary>
    internal static ChartGroup CreateSlantedLayout(WorkbookContext4 context)
    {
        ChartSeries series = null;

        ChartSeries[] entries = new ChartSeries[7];

        int count = 0;

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        // -0.3499862666707358 appears only in this method, on the first two series.
        series.ᜀ(1, ColorChannel.ᜄ, 0, -0.3499862666707358d);

        series.ᜀ(2, ColorChannel.ᜄ, 0, -0.3499862666707358d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 0, -0.3499862666707358d);

        series.ᜀ(2, ColorChannel.ᜄ, 0, -0.3499862666707358d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        // This slot-0 call passes 1 as its third argument, where every slot-0 call in the other
        // builders passes 0. The series also gets no alignment and no slot 1 or 2 calls.
        series.ᜀ(0, ColorChannel.ᜄ, 1, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 1, 0.0d);

        series = new ChartSeries(context);

        entries[count++] = series;

        series.sqa().ᜄ(true);

        series.ᜀ(0, ColorChannel.ᜄ, 1, 0.0d);

        // This is the only five-argument call in this method; it passes 1 before 0.0, where the
        // five-argument calls in the other builders pass 0.
        series.ᜀ(5, RecordTableEnumerator.b("", 2), ColorChannel.ᜄ, 1, 0.0d);

        // The sixth series here lacks sqa().ᜄ(true) and the five-argument call that the other
        // builders give it, but keeps the 1 with 0.0 pairing on slots 1 and 2.
        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(0, ColorChannel.ᜄ, 0, 0.0d);

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 1, 0.0d);

        series.ᜀ(2, ColorChannel.ᜄ, 1, 0.0d);

        // The seventh series gets no slot-0 call, unlike the seventh series elsewhere, and passes
        // 0 with -0.1499984740745262.
        series = new ChartSeries(context);

        entries[count++] = series;

        series.ᜀ(CellAlignment.ᜊ);

        series.ᜀ(1, ColorChannel.ᜄ, 0, -0.1499984740745262d);

        series.ᜀ(2, ColorChannel.ᜄ, 0, -0.1499984740745262d);

        // The group uses 2, the same RecordTableEnumerator.b number as CreateNarrowLayout, yet
        // each call still returns a separate group holding its own series.
        ChartGroup group = new ChartGroup(context.jvs(), RecordTableEnumerator.b("", 2));

        group.ᜀ((ShuffledCode) 0, 1, entries[6]);

        group.ᜀ(ShuffledCode.ᜌ, 1, entries[5]);

        group.ᜀ((ShuffledCode) 10, 1, entries[4]);

        group.ᜀ(ShuffledCode.ᜁ, 1, entries[3]);

        group.ᜀ(ShuffledCode.ᜍ, 1, entries[2]);

        group.ᜀ(ShuffledCode.ᜅ, 1, entries[1]);

        group.ᜀ(ShuffledCode.ᜂ, 1, entries[0]);

        return group;
    }
}
