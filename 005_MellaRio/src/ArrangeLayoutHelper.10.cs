/*
 * Builds a RowCollection of Row2 entries for a layout. It adds one row per ChartData item first,
 * then one row per Glyph, and skips any key whose existing row (looked up with ovx) returns true
 * from __ne7f6c011776e8db7cd330b54. Glyph rows are placed by InsertSorted, which scans from the
 * last data row and inserts before the first row whose __n4e07408562bedb8b60ce05c1 value is
 * larger. The remaining helpers compute the largest muo() count among items, and a min/max extent
 * over up to three groups from GroupIntoRuns, where the AxisRange can override either bound.
 */
using System.Collections;

internal partial class ArrangeLayoutHelper
{
    internal static void BuildLines(LayoutContext context)
    {
        ArrayList items = context.ahbh().arxi();
        RunFactory factory = context.ahbg();
        RowCollection existingRows = factory.avco();
        RowCollection rows = factory.avcn();
        // Only the first item decides whether glyphs come from arxk or arxl. When items is empty,
        // arxk is used.
        bool useDefaultGlyphs = true;
        int num = 0;
        while (num < items.Count)
        {
            ChartData current = (ChartData)items[num];
            if (num == 0 && current.__n76a50887d8f1c2e930175542())
            {
                useDefaultGlyphs = false;
            }
            int key = current.__n6b86b273ff34fce19d6b804e();
            Row2 existing = existingRows.ovx(key);
            // A new row is built when no row exists for the key or the existing one returns false.
            // When an existing row is present, its __n6b86b273ff34fce19d6b804e value is also
            // passed to the new row.
            if (existing == null || !existing.__ne7f6c011776e8db7cd330b54())
            {
                Row2 item = new Row2(context, factory, key);
                item.__n5feceb66ffc86f38d952786c(current.__n19581e27de7ced00ff1ce50b());
                item.__n5feceb66ffc86f38d952786c(EntryMarker.Data);
                item.__n5feceb66ffc86f38d952786c(current);
                if (existing != null)
                {
                    item.__n5feceb66ffc86f38d952786c(existing.__n6b86b273ff34fce19d6b804e());
                }
                rows.__n5feceb66ffc86f38d952786c(item);
            }
            num++;
        }

        ArrayList glyphs = useDefaultGlyphs ? context.ahbh().arxk() : context.ahbh().arxl();
        // start is the index of the last data row, or 0 when none were added, so glyph rows are
        // never placed before it.
        int start = rows.Count > 0 ? rows.Count - 1 : 0;
        int position = 0;
        while (position < glyphs.Count)
        {
            Glyph glyph = (Glyph)glyphs[position];
            // Glyph keys are offset by items.Count so they follow the data keys. For example, 5
            // items and a glyph value of 2 give key 7.
            int glyphKey = items.Count + glyph.__n3fdba35f04dc8c462986c992();
            Row2 existingGlyphRow = existingRows.ovx(glyphKey);
            if (existingGlyphRow == null || !existingGlyphRow.__ne7f6c011776e8db7cd330b54())
            {
                Row2 glyphRow = new Row2(context, factory, glyphKey);
                glyphRow.__n5feceb66ffc86f38d952786c(glyph.__n2c624232cdd221771294dfbb());
                glyphRow.__n5feceb66ffc86f38d952786c(EntryMarker.Glyph);
                glyphRow.__n5feceb66ffc86f38d952786c(glyph.abkh().aler());
                glyphRow.__n5feceb66ffc86f38d952786c(glyph);
                if (existingGlyphRow != null)
                {
                    glyphRow.__n5feceb66ffc86f38d952786c(existingGlyphRow.__n6b86b273ff34fce19d6b804e());
                }
                InsertSorted(glyphRow, rows, start);
            }
            position++;
        }
    }

    /// <summary>
    /// Appends the row when the collection is empty or the scan passes the end. Otherwise it
    /// inserts at the first index from start whose value is strictly greater, so a row with an
    /// equal value goes after the rows already there.
    /// </summary>
    private static void InsertSorted(Row2 row, RowCollection rows, int start)
    {
        int num = start;
        while (true)
        {
            if (rows.Count == 0)
            {
                rows.__n5feceb66ffc86f38d952786c(row);
                break;
            }
            if (num >= rows.Count)
            {
                rows.__n5feceb66ffc86f38d952786c(row);
                break;
            }
            if (rows.ovw(num).__n4e07408562bedb8b60ce05c1() > row.__n4e07408562bedb8b60ce05c1())
            {
                rows.__n5feceb66ffc86f38d952786c(num, row);
                break;
            }
            num++;
        }
    }

    /// <summary>
    /// Finds the maximum by sorting the counts and taking the last one. For example, counts 3, 7, 5
    /// sort to 3, 5, 7 and give 7. An empty list gives 0.
    /// </summary>
    internal static int GetMaxCount(IList values)
    {
        var arrayList = new ArrayList();
        for (int i = 0; i < values.Count; i++)
        {
            arrayList.Add(((ChartData)values[i]).muo().Count);
        }
        arrayList.Sort();
        if (arrayList.Count == 0)
        {
            return 0;
        }
        return (int)arrayList[arrayList.Count - 1];
    }

    internal static bool GetExtent(IList values, out double min, out double max, AxisRange range)
    {
        var groups = GroupIntoRuns(values);
        min = 0.0;
        max = 0.0;
        // skipped counts the leading groups that found nothing. The first group that finds a
        // result seeds min and max, and later groups only widen them. If no group finds anything,
        // both stay 0.0.
        int skipped = 0;
        for (int num = 0; num < groups.Count; num++)
        {
            double groupMin;
            double groupMax;
            bool found = EvaluateTrend((ArrayList)groups[num], out groupMin, out groupMax, range);
            // For example, with groups that give false, then (2, 8), then (1, 5): skipped becomes
            // 1, the second group seeds 2..8, and the third lowers min to 1.
            if (num == skipped)
            {
                if (!found)
                {
                    skipped++;
                    continue;
                }
                min = groupMin;
                max = groupMax;
            }
            else if (found)
            {
                if (groupMin < min)
                {
                    min = groupMin;
                }
                if (groupMax > max)
                {
                    max = groupMax;
                }
            }
        }

        // When this flag returns false, the bound is taken from the range instead. It goes through
        // MathHelper.ayid when __ne7f6c011776e8db7cd330b54 returns true.
        if (!range.__n670671cd97404156226e5079())
        {
            min = range.__ne7f6c011776e8db7cd330b54()
                ? MathHelper.ayid(range.__nf5ca38f748a1d6eaf726b8a4())
                : range.__nf5ca38f748a1d6eaf726b8a4();
        }
        if (!range.__n59e19706d51d39f66711c265())
        {
            max = range.__ne7f6c011776e8db7cd330b54()
                ? MathHelper.ayid(range.__nb17ef6d19c7a5b1ee83b907c())
                : range.__nb17ef6d19c7a5b1ee83b907c();
        }
        // The result comes from AllSatisfy over values, not from whether any group found an
        // extent.
        return AllSatisfy(values);
    }

    /// <summary>
    /// Reads values[0] directly, so values must not be empty. Items matching the first item's
    /// TokenKind form the first group. Among the rest, those matching the first leftover's kind
    /// form the second group, and everything else forms a third. Empty groups are left out.
    /// </summary>
    private static ArrayList GroupIntoRuns(IList values)
    {
        ChartData first = (ChartData)values[0];
        var result = new ArrayList();
        var others = new ArrayList();
        var matching = new ArrayList();
        foreach (ChartData item in values)
        {
            if (item.__n5feceb66ffc86f38d952786c(new TokenKind[]
            {
                first.__n8527a891e224136950ff32ca()
            }))
            {
                matching.Add(item);
            }
            else
            {
                others.Add(item);
            }
        }

        if (matching.Count > 0)
        {
            result.Add(matching);
        }
        var nextMatching = new ArrayList();
        if (others.Count > 0)
        {
            first = (ChartData)others[0];
            // The leftovers are copied so others can be cleared and refilled with what still does
            // not match.
            var remaining = new ArrayList();
            remaining.AddRange(others);
            others.Clear();
            foreach (ChartData item in remaining)
            {
                if (item.__n5feceb66ffc86f38d952786c(new TokenKind[]
                {
                    first.__n8527a891e224136950ff32ca()
                }))
                {
                    nextMatching.Add(item);
                }
                else
                {
                    others.Add(item);
                }
            }
        }
        if (nextMatching.Count > 0)
        {
            result.Add(nextMatching);
        }
        if (others.Count > 0)
        {
            result.Add(others);
        }
        return result;
    }
}
