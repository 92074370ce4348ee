/*
 * Sorts a data series source's chart data into two groups by each item's axis value, normalizes
 * every item's kind, and checks that each group can share one kind. ExportRangeText does the
 * sorting and checking. It calls WriteCells before comparing kinds, and it returns an empty string
 * on success or a looked-up message on failure. WriteSheetBlock applies per-kind settings to the
 * source's rbs, rbt, rbv and ᜦ objects, then sets their flags through WriteCellRow. SetColumnWidth
 * writes a width only under one preset.
 */
#region Using Directives


#endregion

internal partial struct ChartTypeHelper
{
    #region Methods

    internal static string ExportRangeText(DataSeriesSource A_0)
    {
        // The same id goes to both failure returns, so callers cannot tell which check failed from
        // the id alone.
        int messageId = 1;
        ChartDataCollection all = A_0.ᜪ();
        ChartDataCollection primary = new ChartDataCollection(A_0);
        ChartDataCollection secondary = new ChartDataCollection(A_0);

        // Items whose ᝁ() is None2 go to primary and all other items go to secondary; every item
        // stays in all as well.
        foreach (ChartData item in all)
        {
            if (item.ᝁ() == AxisKind2.None2)
            {
                primary.ᜀ(item);
            }
            else
            {
                secondary.ᜀ(item);
            }
        }

        // When no item has the None2 axis value, this returns before WriteCells runs, so no item's
        // kind is changed.
        if (primary.Count == 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId);
        }

        // This normalizes every item, secondary ones included, before any oyq() comparison below.
        WriteCells(all);
        ChartData firstPrimary = primary.ᜁ(0);
        // Index 0 is the reference, so the loop starts at 1. An item whose oyq() differs gets axis
        // value ᜁ and is appended to secondary, but it is not removed from primary; with primary
        // kinds A, A, B only the third item moves.
        for (int index = 1; index < primary.Count; index++)
        {
            ChartData current = primary.ᜁ(index);
            if (current.oyq() != firstPrimary.oyq())
            {
                current.ᜀ(AxisKind2.ᜁ);
                secondary.ᜀ(current);
            }
        }

        // This placeholder is only the reference when secondary is empty, and then the loop below
        // never runs; the else branch clears the flag and text on rbt and ᜦ.
        ChartData firstSecondary = new ChartData(A_0, null, TokenKind.Unspecified);
        if (secondary.Count > 0)
        {
            firstSecondary = secondary.ᜁ(0);
        }
        else
        {
            A_0.rbt().ᜄ(false);
            A_0.rbt().ᜫ().ᜀ("");
            A_0.ᜦ().ᜄ(false);
            A_0.ᜦ().ᜫ().ᜀ("");
        }

        // Items moved from primary were appended at the end of secondary, so they are checked here
        // too; the first mismatch against item 0 returns the message.
        for (int index = 1; index < secondary.Count; index++)
        {
            ChartData current = secondary.ᜁ(index);
            if (current.oyq() != firstSecondary.oyq())
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId);
            }
        }

        return "";
    }

    private static void WriteCells(ChartDataCollection A_0)
    {
        foreach (ChartData item in A_0)
        {
            // Each item first gets its own ᝇ() value, so a kind that matches no case below is
            // still passed to ᜁ unchanged.
            item.ᜁ(item.ᝇ());
            TokenKind kind = item.ᝇ();
            // Related kinds are folded onto one representative; for example, Chart and ᜰ both
            // become Image2, while single-member cases such as ᜆ map to themselves.
            switch (kind)
            {
                case TokenKind.ᜀ:
                case TokenKind.Unspecified:
                case TokenKind.ᜥ:
                case TokenKind.ᜨ:
                    item.ᜁ(TokenKind.Unspecified);
                    break;

                case TokenKind.ᜁ:
                case TokenKind.ᜏ:
                case TokenKind.ᜦ:
                case TokenKind.ᜩ:
                    item.ᜁ(TokenKind.ᜏ);
                    break;

                case TokenKind.Default2:
                case TokenKind.ᜐ:
                case TokenKind.ᜧ:
                case TokenKind.ᜪ:
                    item.ᜁ(TokenKind.ᜐ);
                    break;

                case TokenKind.ᜆ:
                    item.ᜁ(TokenKind.ᜆ);
                    break;

                case TokenKind.ᜇ:
                    item.ᜁ(TokenKind.ᜇ);
                    break;

                case TokenKind.ᜈ:
                    item.ᜁ(TokenKind.ᜈ);
                    break;

                case TokenKind.Text2:
                case TokenKind.ᜍ:
                    item.ᜁ(TokenKind.Text2);
                    break;

                case TokenKind.Kind19:
                    item.ᜁ(TokenKind.Kind19);
                    break;

                case TokenKind.Kind20:
                    item.ᜁ(TokenKind.Kind20);
                    break;

                case TokenKind.Image2:
                case TokenKind.Chart:
                case TokenKind.ᜰ:
                    item.ᜁ(TokenKind.Image2);
                    break;

                case TokenKind.Automatic2:
                case TokenKind.ᜭ:
                case TokenKind.ᜮ:
                case TokenKind.ᜯ:
                case TokenKind.ᜱ:
                    item.ᜁ(TokenKind.Automatic2);
                    break;

                case TokenKind.Kind57:
                case TokenKind.Kind58:
                    item.ᜁ(TokenKind.Kind57);
                    break;

                case TokenKind.Kind59:
                    item.ᜁ(TokenKind.Kind59);
                    break;

                case TokenKind.Kind60:
                case TokenKind.Kind61:
                case TokenKind.Kind62:
                case TokenKind.Kind63:
                case TokenKind.ᝀ:
                    item.ᜁ(TokenKind.Kind60);
                    break;
            }
        }
    }

    private static void WriteSheetBlock(DataSeriesSource A_0, ChartDataCollection A_1, ChartDataCollection A_2)
    {
        ChartDataCollection all = A_0.ᜪ();
        foreach (ChartData item in all)
        {
            // Every item except Kind60 and Text2 items gets alignment ᜂ, whatever its other
            // settings.
            if (item.oyq() != TokenKind.Kind60 && item.oyq() != TokenKind.Text2)
            {
                item.oyi().ᜀ(Alignment2.ᜂ);
            }

            TokenKind kind = item.oyq();
            // Image2 and Automatic2 items reset the objects for their own axis: rbt and ᜦ when ᝁ()
            // is not None2, rbs and rbv otherwise.
            if (kind == TokenKind.Image2 || kind == TokenKind.Automatic2)
            {
                if (item.ᜃ())
                {
                    item.ᜅ(true);
                }
                A_0.ᜂ(false);
                if (item.ᝁ() != AxisKind2.None2)
                {
                    A_0.rbt().ᜄ(false);
                    A_0.rbt().ᜫ().ᜀ("");
                    A_0.ᜦ().ᜄ(false);
                    A_0.ᜦ().ᜫ().ᜀ("");
                    A_0.rbt().ᜀ().ᜀ(ColorPreset.ᜀ);
                    A_0.rbt().ᜊ().ᜀ(ColorPreset.ᜀ);
                    A_0.ᜦ().ᜀ().ᜀ(ColorPreset.ᜀ);
                    A_0.ᜦ().ᜊ().ᜀ(ColorPreset.ᜀ);
                }
                else
                {
                    A_0.rbs().ᜄ(false);
                    A_0.rbs().ᜫ().ᜀ("");
                    A_0.rbv().ᜄ(false);
                    A_0.rbv().ᜫ().ᜀ("");
                    A_0.rbs().ᜀ().ᜀ(ColorPreset.ᜀ);
                    A_0.rbs().ᜊ().ᜀ(ColorPreset.ᜀ);
                    A_0.rbv().ᜀ().ᜀ(ColorPreset.ᜀ);
                    A_0.rbv().ᜊ().ᜀ(ColorPreset.ᜀ);
                }
            }
            else if (kind == TokenKind.Kind57 || kind == TokenKind.Kind59)
            {
                A_0.ᜂ(false);
                if (item.ᝁ() != AxisKind2.None2)
                {
                    A_0.rbt().ᜀ(StorageMode.Shown);
                    A_0.rbt().ᜫ().ᜀ("");
                    A_0.ᜦ().ᜫ().ᜀ("");
                    A_0.rbt().ᜀ().ᜀ(ColorPreset.ᜀ);
                    A_0.rbt().ᜊ().ᜀ(ColorPreset.ᜀ);
                }
                else
                {
                    A_0.rbs().ᜀ(StorageMode.Shown);
                    A_0.rbs().ᜫ().ᜀ("");
                    A_0.rbv().ᜫ().ᜀ("");
                    A_0.rbs().ᜀ().ᜀ(ColorPreset.ᜀ);
                    A_0.rbs().ᜊ().ᜀ(ColorPreset.ᜀ);
                }
            }
        }

        // When rbs().trv is set, all items are judged against rbs and the result is copied to rbt;
        // otherwise each group is judged against its own axis object.
        if (A_0.rbs().trv)
        {
            WriteCellRow(all, A_0.rbs());
            A_0.rbt().tru = A_0.rbs().tru;
            A_0.rbt().ᜇ(A_0.rbs().ᜎ());
        }
        else
        {
            WriteCellRow(A_1, A_0.rbs());
            WriteCellRow(A_2, A_0.rbt());
        }
    }

    private static void WriteCellRow(ChartDataCollection A_0, ChartAxisInfo A_1)
    {
        // Nothing is changed unless at least one Kind60 item exists, so an empty collection leaves
        // A_1 untouched. If every item is Kind60, ᜇ(false) is called; kinds Kind60 and Text2
        // together set tru to true.
        bool hasKind60 = false;
        bool hasOther = false;
        foreach (ChartData item in A_0)
        {
            if (item.oyq() != TokenKind.Kind60)
            {
                hasOther = true;
            }
            else
            {
                hasKind60 = true;
            }
        }

        if (hasKind60)
        {
            if (!hasOther)
            {
                A_1.ᜇ(false);
            }
            else
            {
                A_1.tru = true;
            }
        }
    }

    private static void SetColumnWidth(ColumnInfo A_0, int A_1)
    {
        // The width is written only when ᜊ() is ColorPreset.ᜁ; in any other case the call does
        // nothing.
        if (A_0.ᜊ() == ColorPreset.ᜁ)
        {
            ColumnFormat loc1 = A_0.ᜉ();
            loc1.ᜀ((double)A_1);
        }
    }

    #endregion
}
