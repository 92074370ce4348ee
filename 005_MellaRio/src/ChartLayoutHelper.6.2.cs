/*
 * Builds the category labels for a chart in A_2 and sets axis values on A_1 before layout.
 * ExportSheet takes one of several routes. Separator kinds without the tru flag go through a range
 * pass and then ApplyCellLayout. Otherwise, with tru set, series may first be split into secondary
 * and primary sets by TokenKind.attMax. WriteRows may then change A_1's storage mode, and that
 * mode decides whether FormatCellRange takes over or labels are filled in. AllValuesMatch, with
 * ContainsMarkers, is the test that both WriteRows and HasPendingRows rely on.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct ChartLayoutHelper
{
    /// <summary>
    /// A_2 is the caller's output list and is cleared first. A_5 holds the series, and its first
    /// element is read on the separator route.
    /// </summary>
    internal static void ExportSheet(RenderContext2 A_0, sprᤵ A_1, ArrayList A_2, Rectangle A_3, TokenKind A_4, spr⃫ A_5, bool A_6)
    {
        double minimum = 0.0;
        double maximum = 0.0;
        A_2.Clear();
        DataSeriesSource source = A_1.tsh();
        // groupSize caps how many category labels are produced and becomes the axis end when tru
        // is false.
        int groupSize = LargestGroupSize(A_5.ᜏ());
        if (IsSeparatorToken(A_4) && !A_1.tru)
        {
            TryComputeRange(A_5.ᜏ(), out minimum, out maximum, A_1);
            // On a Text2 chart, a combined range of exactly 0 to 0 leads to the call with 1.0
            // before the series are checked one by one.
            if (A_4 == TokenKind.Text2 && minimum == 0.0 && maximum == 0.0)
            {
                A_1.ᜆ(1.0);
            }
            for (int i = 0; i < A_5.Count; i++)
            {
                ChartData data = A_5.ᜁ(i);
                double seriesMinimum = 0.0;
                double seriesMaximum = 0.0;
                // Each series is wrapped alone in a new collection over the same source, so
                // TryComputeRange sees just that series' range.
                spr⃫ single = new spr⃫(source);
                single.ᜀ(data);
                TryComputeRange(single.ᜏ(), out seriesMinimum, out seriesMaximum, A_1);
                // A series whose range is 0 to 0 has its points renumbered by position, so a
                // three-point series gets 1, 2 and 3.
                if (seriesMinimum == 0.0 && seriesMaximum == 0.0)
                {
                    sprἤ points = data.ᜏ();
                    for (int j = 0; j < points.Count; j++)
                    {
                        points.ᜀ(j).ᜀ((double)(j + 1));
                    }
                }
            }
            A_1.__n844e20388dd97f9e974f1348();
            A_1.__n31947bfb9e0da96472aaac41();
            // The range is computed again after renumbering so that ApplyCellLayout sees the new
            // values. Note that the maximum is passed before the minimum.
            bool hasRange = TryComputeRange(A_5.ᜏ(), out minimum, out maximum, A_1);
            ApplyCellLayout(A_0, A_1, maximum, minimum, hasRange, A_2, A_4, A_3, true, A_5.ᜁ(0));
            return;
        }
        spr⃫ secondary = new spr⃫(source);
        spr⃫ primary = new spr⃫(source);
        double axisMaximum = 0.0;
        // With tru set, series whose kind equals attMax go to secondary and every other series
        // goes to primary.
        if (A_1.tru)
        {
            foreach (ChartData item in A_5)
            {
                if (item.oyq() == TokenKind.attMax)
                {
                    secondary.ᜀ(item);
                }
                else
                {
                    primary.ᜀ(item);
                }
            }
            A_1.__n844e20388dd97f9e974f1348();
            A_1.__n31947bfb9e0da96472aaac41();
            double axisMinimum;
            bool hasAxisRange = TryComputeRange(secondary.ᜏ(), out axisMinimum, out axisMaximum, A_1);
            // Rounding up means a maximum of 4.2 becomes 5. That value is later used as the upper
            // end of the extra labels and of the axis.
            axisMaximum = Math.Ceiling(axisMaximum);
            if (A_1.__nb90eea43b1018d208bd0d121() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
            {
                ApplyCellLayout(A_0, A_1, axisMaximum, axisMinimum, hasAxisRange, A_2, TokenKind.attMax, A_3, true, secondary.ᜁ(0));
                return;
            }
        }
        else
        {
            // Without tru, primary is A_5 itself, so the renumbering below changes the caller's
            // series.
            primary = A_5;
        }
        // WriteRows may switch the storage mode to Hidden or Shown, so it has to run before the
        // check that follows.
        WriteRows(A_1);
        if (A_1.ᜉ() == StorageMode.Hidden)
        {
            FormatCellRange(A_0, A_1, A_3, A_4, primary, A_6);
            return;
        }
        ArrayList categories;
        // A non-default ᜑ mode reads categories from ᜊ and the default mode reads from ᜅ.
        // WriteRows and HasPendingRows make the same choice.
        if (A_1.ᜑ() != default(StorageMode))
        {
            categories = source.ᜪ().ᜊ();
        }
        else
        {
            categories = source.ᜪ().ᜅ();
        }
        if (categories.Count > 0)
        {
            // hasText is decided once for the whole list. When any category holds a string, each
            // category whose ᜀ() is true is converted from a serial number to a DateTime and
            // formatted as text. All other categories are added as they are.
            bool hasText = ContainsString(categories);
            // Labels stop at groupSize, so 10 categories with a groupSize of 6 give 6 labels.
            for (int i = 0; i < categories.Count && i < groupSize; i++)
            {
                sprṖ category = (sprṖ)categories[i];
                if (category.ᜀ() && hasText)
                {
                    DateTime date = MathHelper.ᜀ(Convert.ToDouble(category.ᜁ()), source.__n7d47d6f177ecfcc035affa0d());
                    string text = TextFormatter.FormatCellValue(source.__ne2b4ca2484e9486a5fed8934(), date, category.ᜆ());
                    A_2.Add(text);
                }
                else
                {
                    A_2.Add(category.ᜁ());
                }
            }
            for (int i = 0; i < primary.Count; i++)
            {
                ChartData series = primary.ᜁ(i);
                for (int j = 0; j < series.ᜏ().Count; j++)
                {
                    // Each point gets its 1-based position, which matches the position of its
                    // label.
                    series.ᜏ().ᜁ(j).ᜂ((double)(j + 1));
                }
            }
        }
        else if (A_4 == TokenKind.Automatic2)
        {
            // With no categories on an Automatic2 chart, the labels are numbered 1 to N, where N
            // is the count taken from the first primary series.
            for (int i = 1; i <= primary.ᜀ(0).ᜋ().Count; i++)
            {
                A_2.Add(Convert.ToDouble(i));
                categories.Add(new sprṖ(null, i));
            }
        }
        else
        {
            // With no categories otherwise, labels run from 1 to groupSize. With tru set they
            // continue to axisMaximum, so a groupSize of 4 and an axisMaximum of 6 give 1 to 6.
            for (int i = 1; i <= groupSize; i++)
            {
                A_2.Add(Convert.ToDouble(i));
                categories.Add(new sprṖ(null, i));
            }
            if (A_1.tru)
            {
                for (int i = groupSize + 1; i <= axisMaximum; i++)
                {
                    A_2.Add(Convert.ToDouble(i));
                    categories.Add(new sprṖ(null, i));
                }
            }
            for (int i = 0; i < primary.Count; i++)
            {
                ChartData series = primary.ᜁ(i);
                for (int j = 0; j < series.ᜏ().Count; j++)
                {
                    series.ᜏ().ᜁ(j).ᜂ((double)(j + 1));
                }
            }
        }
        if (A_1.tru)
        {
            A_1.ᜀ(1.0);
            // The axis runs from 1 to the larger of the two, so 4 against 6 gives 6.
            A_1.ᜁ(groupSize > axisMaximum ? groupSize : axisMaximum);
        }
        else
        {
            A_1.ᜀ(1.0);
            A_1.ᜁ((double)groupSize);
        }
        A_1.ᜆ(1.0);
        A_1.ᜈ(A_1.ᜈ() / 2.0);
    }

    /// <summary>
    /// Returns true at the first category whose value's type is String. An empty list returns
    /// false.
    /// </summary>
    private static bool ContainsString(ArrayList A_0)
    {
        for (int i = 0; i < A_0.Count; i++)
        {
            TypeCode typeCode = Type.GetTypeCode(((sprṖ)A_0[i]).ᜁ().GetType());
            if (typeCode == TypeCode.String)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Nothing changes when the source has group arrays or the value list is empty. From the
    /// default mode, a matching list switches to Hidden. From any other mode, a non-matching list
    /// switches to Shown.
    /// </summary>
    private static void WriteRows(sprᤵ A_0)
    {
        DataSeriesSource source = A_0.tsh();
        ArrayList values;
        ArrayList[] groups;
        if (A_0.ᜑ() != default(StorageMode))
        {
            values = source.ᜪ().ᜊ();
            groups = source.ᜪ().ᜁ();
        }
        else
        {
            values = source.ᜪ().ᜅ();
            groups = source.ᜪ().ᜉ();
        }
        if (groups != null)
        {
            return;
        }
        if (values.Count == 0)
        {
            return;
        }
        bool matches = AllValuesMatch(values, A_0.ᜉ());
        if (A_0.ᜉ() == default(StorageMode))
        {
            if (matches)
            {
                A_0.ᜀ(StorageMode.Hidden);
            }
        }
        else if (!matches && values.Count > 0)
        {
            A_0.ᜀ(StorageMode.Shown);
        }
    }

    /// <summary>
    /// A null input returns false. Otherwise the text is lowercased and checked in order: a hit on
    /// either of the first two substrings returns true, a miss on the third returns false, and a
    /// hit on the fourth or fifth returns false. If none of these apply, the result is true.
    /// </summary>
    private static bool ContainsMarkers(string A_0)
    {
        if (A_0 == null)
        {
            return false;
        }
        A_0 = A_0.ToLower();
        if (A_0.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) != -1)
        {
            return true;
        }
        if (A_0.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) != -1)
        {
            return true;
        }
        if (A_0.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) == -1)
        {
            return false;
        }
        if (A_0.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) != -1)
        {
            return false;
        }
        if (A_0.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) != -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Shown mode, or the presence of group arrays, returns false. In the default mode the result
    /// is the match test. In other modes the result is true when the values match or when the list
    /// is empty.
    /// </summary>
    private static bool HasPendingRows(sprᤵ A_0)
    {
        if (A_0.ᜉ() == StorageMode.Shown)
        {
            return false;
        }
        DataSeriesSource source = A_0.tsh();
        ArrayList values;
        ArrayList[] groups;
        if (A_0.ᜑ() != default(StorageMode))
        {
            values = source.ᜪ().ᜊ();
            groups = source.ᜪ().ᜁ();
        }
        else
        {
            values = source.ᜪ().ᜅ();
            groups = source.ᜪ().ᜉ();
        }
        if (groups != null)
        {
            return false;
        }
        bool matches = AllValuesMatch(values, A_0.ᜉ());
        if (A_0.ᜉ() == default(StorageMode))
        {
            return matches;
        }
        if (matches)
        {
            return true;
        }
        return values.Count <= 0;
    }

    /// <summary>
    /// An empty list returns false. Unless the mode is Hidden, the first item must pass the marker
    /// test.
    /// </summary>
    private static bool AllValuesMatch(ArrayList A_0, StorageMode A_1)
    {
        if (A_0.Count <= 0)
        {
            return false;
        }
        sprṖ first = (sprṖ)A_0[0];
        if (!(first.ᜀ() && ContainsMarkers(first.ᜆ())) && A_1 != StorageMode.Hidden)
        {
            return false;
        }
        bool allSkipped = true;
        for (int i = 0; i < A_0.Count; i++)
        {
            sprṖ item = (sprṖ)A_0[i];
            // Items flagged by ᜃ(), or whose text equals the literal, are skipped and do not count
            // as values.
            if (item.ᜃ())
            {
                continue;
            }
            if (item.ᜁ() != null && item.ᜁ().ToString().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                continue;
            }
            allSkipped = false;
            bool isEmpty = false;
            if (item.ᜁ() == null)
            {
                isEmpty = true;
            }
            else if (item.ᜁ().Equals(""))
            {
                isEmpty = true;
            }
            if (isEmpty)
            {
                return false;
            }
            bool isValue = false;
            TypeCode typeCode = Type.GetTypeCode(item.ᜁ().GetType());
            // Boolean, Int32, Double and DateTime values pass. Decimal and every other type fail,
            // so [3.5, true] matches and [3.5, "x"] does not.
            if (typeCode == TypeCode.Boolean || typeCode == TypeCode.Int32)
            {
                isValue = true;
            }
            else
            {
                switch (typeCode)
                {
                    case TypeCode.Double:
                    case TypeCode.DateTime:
                        isValue = true;
                        break;
                    case TypeCode.Decimal:
                        break;
                }
            }
            if (!isValue)
            {
                return false;
            }
        }
        // When every item was skipped the result is false, just as for an empty list.
        return !allSkipped;
    }

    /// <summary>
    /// Returns true for exactly the six listed kinds and false for all others.
    /// </summary>
    private static bool IsSpecialKind(TokenKind A_0)
    {
        switch (A_0)
        {
            case TokenKind.ᜆ:
            case TokenKind.ᜇ:
            case TokenKind.ᜈ:
            case TokenKind.ᜉ:
            case TokenKind.ᜊ:
            case TokenKind.ᜋ:
                return true;
            default:
                return false;
        }
    }
}
