internal partial class ArrangeLayoutHelper
{
    /// <summary>
    /// Splits the context's series by whether their ScaleMode is 1. If none has it, the method
    /// stops before anything is changed. Otherwise the kinds of all series are normalised, and if
    /// every series has ScaleMode 1, the title text and the flag on two ranges are cleared. Every
    /// path returns an empty string.
    /// </summary>
    internal static string ExportRecords(LayoutContext context)
    {
        SeriesCollection all = context.ahbh();
        SeriesCollection matching = new SeriesCollection(context);
        SeriesCollection others = new SeriesCollection(context);
        // Each series goes into exactly one of the two collections, so their counts add up to the
        // count of all series.
        foreach (ChartData data in all)
        {
            if (data.mux() != (ScaleMode)1)
            {
                others.arxa(data);
            }
            else
            {
                matching.arxa(data);
            }
        }

        // With no ScaleMode 1 series, nothing is normalised and no range is touched.
        if (matching.Count == 0)
        {
            return "";
        }

        // Normalises every series, not only the matching ones.
        WriteRecordSet(all);
        new ChartData(context, null, (TokenKind)14);
        // Mixed input ends here, so the clearing below runs only when every series has ScaleMode
        // 1.
        if (others.Count > 0)
        {
            others.arxa(0);
            return "";
        }

        // The same pair of resets is applied to both ranges: the flag is set to false and the text
        // is set to an empty string.
        context.ahbd().__n2c624232cdd221771294dfbb(false);
        context.ahbd().oyy().__n5feceb66ffc86f38d952786c("");
        context.ahbk().__n2c624232cdd221771294dfbb(false);
        context.ahbk().oyy().__n5feceb66ffc86f38d952786c("");
        return "";
    }

    /// <summary>
    /// Writes each series' kind back to it, then folds related kinds onto one representative. For
    /// example, 38 becomes 15, 13 becomes 12 and 63 becomes 60.
    /// </summary>
    private static void WriteRecordSet(SeriesCollection series)
    {
        foreach (ChartData data in series)
        {
            // Stores the value the getter returns through the setter overload. Because of this, a
            // kind with no case below still gets that stored value and is otherwise left
            // unchanged.
            data.__n5feceb66ffc86f38d952786c(data.__n8527a891e224136950ff32ca());
            TokenKind kind = data.__n8527a891e224136950ff32ca();
            switch (kind)
            {
                case (TokenKind)0:
                case (TokenKind)14:
                case (TokenKind)37:
                case (TokenKind)40:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)14);
                    break;
                case (TokenKind)1:
                case (TokenKind)15:
                case (TokenKind)38:
                case (TokenKind)41:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)15);
                    break;
                case (TokenKind)2:
                case (TokenKind)16:
                case (TokenKind)39:
                case (TokenKind)42:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)16);
                    break;
                // These single cases write back the value just read, so their result is the same
                // as for an unlisted kind.
                case (TokenKind)6:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)6);
                    break;
                case (TokenKind)7:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)7);
                    break;
                case (TokenKind)8:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)8);
                    break;
                case (TokenKind)10:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)10);
                    break;
                case (TokenKind)11:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)11);
                    break;
                case (TokenKind)12:
                case (TokenKind)13:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)12);
                    break;
                case (TokenKind)19:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)19);
                    break;
                case (TokenKind)20:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)20);
                    break;
                case (TokenKind)35:
                case (TokenKind)36:
                case (TokenKind)48:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)35);
                    break;
                case (TokenKind)44:
                case (TokenKind)45:
                case (TokenKind)46:
                case (TokenKind)47:
                case (TokenKind)49:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)44);
                    break;
                case (TokenKind)57:
                case (TokenKind)58:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)57);
                    break;
                case (TokenKind)59:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)59);
                    break;
                case (TokenKind)60:
                case (TokenKind)61:
                case (TokenKind)62:
                case (TokenKind)63:
                case (TokenKind)64:
                    data.__n5feceb66ffc86f38d952786c((TokenKind)60);
                    break;
            }
        }
    }

    /// <summary>
    /// Adjusts the ranges on the context from each series' kind and ScaleMode. It then decides the
    /// per-range flags, either from all series together or separately from the primary and
    /// secondary collections. Effects build up over the loop: a later series can add resets, but it
    /// never restores a value that an earlier series cleared.
    /// </summary>
    private static void ApplySheetProperties(LayoutContext context, SeriesCollection primarySeries, SeriesCollection secondarySeries)
    {
        SeriesCollection all = context.ahbh();
        foreach (ChartData data in all)
        {
            // Kinds 60 and 12 keep their cursor state. Every other kind gets cursor state 2.
            if (data.__n4a44dc15364204a80fe80e90() != (TokenKind)60 && data.__n4a44dc15364204a80fe80e90() != (TokenKind)12)
            {
                data.muj().ayjv((CursorState)2);
            }

            TokenKind kind = data.__n4a44dc15364204a80fe80e90();
            // For kind 12, the ScaleMode picks which range has its flag set to false. ScaleMode 1
            // picks the range returned by the hashed getter, and any other ScaleMode picks ahbd.
            if (kind == (TokenKind)12)
            {
                if (data.mux() != (ScaleMode)1)
                {
                    context.ahbd().__n5feceb66ffc86f38d952786c(false);
                }
                else
                {
                    context.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(false);
                }
            }
            else if (kind == (TokenKind)35 || kind == (TokenKind)44)
            {
                // mun(true) is set only when muq is already true. It is never set to false here.
                if (data.muq())
                {
                    data.mun(true);
                }
                context.__n6b86b273ff34fce19d6b804e(false);
                // The ScaleMode picks which pair of ranges is reset: ahbd/ahbk, or the hashed
                // range with ahbj. In both cases the flag and text are cleared and both alignment
                // modes are set to 0.
                if (data.mux() != (ScaleMode)1)
                {
                    context.ahbd().__n2c624232cdd221771294dfbb(false);
                    context.ahbd().oyy().__n5feceb66ffc86f38d952786c("");
                    context.ahbk().__n2c624232cdd221771294dfbb(false);
                    context.ahbk().oyy().__n5feceb66ffc86f38d952786c("");
                    context.ahbd().oyv().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                    context.ahbd().oyw().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                    context.ahbk().oyv().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                    context.ahbk().oyw().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                }
                else
                {
                    context.__n4a44dc15364204a80fe80e90().__n2c624232cdd221771294dfbb(false);
                    context.__n4a44dc15364204a80fe80e90().oyy().__n5feceb66ffc86f38d952786c("");
                    context.ahbj().__n2c624232cdd221771294dfbb(false);
                    context.ahbj().oyy().__n5feceb66ffc86f38d952786c("");
                    context.__n4a44dc15364204a80fe80e90().oyv().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                    context.__n4a44dc15364204a80fe80e90().oyw().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                    context.ahbj().oyv().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                    context.ahbj().oyw().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                }
            }
            else if (kind == (TokenKind)57 || kind == (TokenKind)59)
            {
                // Unlike the branch above, only the first range of the pair gets alignment 1 and
                // the reset alignment modes. The second range has only its text cleared.
                context.__n6b86b273ff34fce19d6b804e(false);
                if (data.mux() != (ScaleMode)1)
                {
                    context.ahbd().oym((Alignment3)1);
                    context.ahbd().oyy().__n5feceb66ffc86f38d952786c("");
                    context.ahbk().oyy().__n5feceb66ffc86f38d952786c("");
                    context.ahbd().oyv().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                    context.ahbd().oyw().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                }
                else
                {
                    context.__n4a44dc15364204a80fe80e90().oym((Alignment3)1);
                    context.__n4a44dc15364204a80fe80e90().oyy().__n5feceb66ffc86f38d952786c("");
                    context.ahbj().oyy().__n5feceb66ffc86f38d952786c("");
                    context.__n4a44dc15364204a80fe80e90().oyv().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                    context.__n4a44dc15364204a80fe80e90().oyw().__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
                }
            }
        }

        // When oyf is set on the hashed range, the flag is worked out once over all series, copied
        // into ahbd, and the primary and secondary collections are skipped.
        if (context.__n4a44dc15364204a80fe80e90().oyf)
        {
            WriteSheetOptions(all, context.__n4a44dc15364204a80fe80e90());
            context.ahbd().oye = context.__n4a44dc15364204a80fe80e90().oye;
            context.ahbd().__n5feceb66ffc86f38d952786c(context.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c());
            return;
        }

        // Otherwise each collection decides the flags of its own range.
        WriteSheetOptions(primarySeries, context.__n4a44dc15364204a80fe80e90());
        WriteSheetOptions(secondarySeries, context.ahbd());
    }

    /// <summary>
    /// Looks at the kinds in one collection and updates the flags of one range. Example: kinds [60,
    /// 60] set the flag to false, kinds [60, 12] set oye to true, and an empty collection or one
    /// with no kind 60 changes nothing.
    /// </summary>
    private static void WriteSheetOptions(SeriesCollection series, AxisRange axis)
    {
        bool hasMarked = false;
        bool hasOther = false;
        foreach (ChartData data in series)
        {
            if (data.__n4a44dc15364204a80fe80e90() != (TokenKind)60)
            {
                hasOther = true;
            }
            else
            {
                hasMarked = true;
            }
        }

        // Runs only when at least one series has kind 60 and none has any other kind.
        if (hasMarked && !hasOther)
        {
            axis.__n5feceb66ffc86f38d952786c(false);
        }

        // Only ever sets oye to true. A true value left by an earlier call stays true even when
        // this collection is not mixed.
        if (hasMarked && hasOther)
        {
            axis.oye = true;
        }
    }
}
