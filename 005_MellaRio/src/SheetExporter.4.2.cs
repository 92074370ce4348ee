/*
 * Copies formatting and layout values from in-memory records into a tree of writer objects,
 * reached through the shared `factory`, `context` and `hasCustomPalette` fields. `WriteNode` and
 * `WriteNodeAt` fill a writer from a `RecordSource`. Each property group is resolved by fallback:
 * the source's own value first, then a default from `source.atcl()`. `WriteNodeAt` first tries a
 * per-index element whose values take precedence over both. `WriteSections` sends each border
 * through `WriteItem`, which calls `WriteNode` for nested records. `WriteHeader`, `WriteFields`
 * and `WriteContent` each write one part from `context`, with `hasCustomPalette` switching several
 * branches.
 */
using System;

internal partial class SheetExporter : IDisposable
{
    private void WriteNode(RecordSource source, IOutputWriter writer)
    {
        // The first three groups use the same two-step lookup: the source's value, else the one
        // from `source.atcl()`. If both are null, nothing is written for that group. `atcl()` is
        // dereferenced without a null check, so it must return an object whenever a source value
        // is missing.
        CellFormat5 characterFormat = source.atbf();
        if (characterFormat == null)
        {
            characterFormat = source.atcl().ajqv();
        }
        if (characterFormat != null)
        {
            WriteCharacterProperties(characterFormat, writer.__ne7f6c011776e8db7cd330b54());
        }

        BaseShape line = source.atbc();
        if (line == null)
        {
            line = source.atcl().ajqw();
        }
        if (line != null)
        {
            WriteLineFormat(line, writer.__nef2d127de37b942baad06145());
        }

        ShapeFormat font = source.atcp();
        if (font == null)
        {
            font = source.atcl().ajqu();
        }
        if (font != null)
        {
            WriteFontRun(font, writer.__n7902699be42c8a8e46fbbb45());
        }

        // The style has no default from `atcl()`, so a null `atci()` leaves it unwritten. `atck()`
        // is passed through as the third argument.
        CellRecord2 style = source.atci();
        if (style != null)
        {
            WriteCellStyle(style, writer.__n2c624232cdd221771294dfbb(), source.atck());
        }
        // `atcc()` is written after all groups here, whereas `WriteNodeAt` writes it before them.
        writer.__n2c624232cdd221771294dfbb(source.atcc());
    }

    private void WriteNodeAt(RecordSource source, IOutputWriter writer, int index)
    {
        // `jyl(index)` may return null. In that case the output matches `WriteNode`, except that
        // `atcc()` comes first.
        CellElement element = source.atav().jyl(index);
        if (element == null)
        {
            writer.__n2c624232cdd221771294dfbb(source.atcc());

            CellFormat5 characterFormat = source.atbf();
            if (characterFormat == null)
            {
                characterFormat = source.atcl().ajqv();
            }
            if (characterFormat != null)
            {
                WriteCharacterProperties(characterFormat, writer.__ne7f6c011776e8db7cd330b54());
            }

            BaseShape line = source.atbc();
            if (line == null)
            {
                line = source.atcl().ajqw();
            }
            if (line != null)
            {
                WriteLineFormat(line, writer.__nef2d127de37b942baad06145());
            }

            ShapeFormat font = source.atcp();
            if (font == null)
            {
                font = source.atcl().ajqu();
            }
            if (font != null)
            {
                WriteFontRun(font, writer.__n7902699be42c8a8e46fbbb45());
            }

            CellRecord2 style = source.atci();
            if (style != null)
            {
                WriteCellStyle(style, writer.__n2c624232cdd221771294dfbb(), source.atck());
            }
            return;
        }

        // With an element present, the element's `aahf()` replaces the source's `atcc()` value.
        writer.__n2c624232cdd221771294dfbb(element.aahf());
        // `aahg()` is narrowed to float and written only when `aahi()` is false.
        if (!element.aahi())
        {
            writer.__n5feceb66ffc86f38d952786c((float)element.aahg());
        }

        // Three-level precedence: element, then source, then `atcl()` default. Example: `aahl()`
        // null and `atbf()` null gives `atcl().ajqv()`. If `aahl()` is set, neither of the others
        // is read.
        CellFormat5 elementFormat;
        if (element.aahl() != null)
        {
            elementFormat = element.aahl();
        }
        else
        {
            elementFormat = source.atbf();
        }
        if (elementFormat == null)
        {
            elementFormat = source.atcl().ajqv();
        }
        if (elementFormat != null)
        {
            WriteCharacterProperties(elementFormat, writer.__ne7f6c011776e8db7cd330b54());
        }

        BaseShape elementLine;
        if (element.aahn() != null)
        {
            elementLine = element.aahn();
        }
        else
        {
            elementLine = source.atbc();
        }
        if (elementLine == null)
        {
            elementLine = source.atcl().ajqw();
        }
        if (elementLine != null)
        {
            WriteLineFormat(elementLine, writer.__nef2d127de37b942baad06145());
        }

        ShapeFormat elementFont;
        if (element.aahp() != null)
        {
            elementFont = element.aahp();
        }
        else
        {
            elementFont = source.atcp();
        }
        if (elementFont == null)
        {
            elementFont = source.atcl().ajqu();
        }
        if (elementFont != null)
        {
            WriteFontRun(elementFont, writer.__n7902699be42c8a8e46fbbb45());
        }

        // Style uses only two levels, element then source, matching the absence of an `atcl()`
        // default in `WriteNode`.
        CellRecord2 elementStyle;
        if (element.aahy() != null)
        {
            elementStyle = element.aahy();
        }
        else
        {
            elementStyle = source.atci();
        }
        if (elementStyle != null)
        {
            WriteCellStyle(elementStyle, writer.__n2c624232cdd221771294dfbb(), source.atck());
        }
    }

    private void WriteHeader()
    {
        // The casts to `ViewItem` throw `InvalidCastException` if `Selection` (or `PageLayout` and
        // `AutoFilter` in the methods below) holds another type.
        WriteFontProperties((ViewItem)context.Selection, factory.__n8527a891e224136950ff32ca());
        factory.__n8527a891e224136950ff32ca().__n5feceb66ffc86f38d952786c(context.PageSetup.ftn());
        factory.__n8527a891e224136950ff32ca().__n6b86b273ff34fce19d6b804e(context.PageSetup.fts());
    }

    private void WriteFields()
    {
        WriteFontProperties((ViewItem)context.PageLayout, factory.__n4ec9599fc203d176a301536c());
        // Both bits 8 and 16 must be set. `Flags` of 24 or 31 enters the block; 8, 16 or 0 skips
        // it.
        if ((context.Flags & 24) == 24)
        {
            factory.__n4ec9599fc203d176a301536c().__nd4735e3a265e16eee03f5971(context.PageLayout.ReadPosX());
            factory.__n4ec9599fc203d176a301536c().__n4e07408562bedb8b60ce05c1(context.PageLayout.ReadPosY());
            factory.__n4ec9599fc203d176a301536c().__n5feceb66ffc86f38d952786c(context.PageLayout.GetSizeY());
            factory.__n4ec9599fc203d176a301536c().__n6b86b273ff34fce19d6b804e(context.PageLayout.GetSizeX());
        }
        factory.__n5feceb66ffc86f38d952786c(context.PageLayout.GetExpanded());
        // With a custom palette and an expanded layout, unless it is both auto-fit and locked, a
        // second set of position and size values from `aaet()` through
        // `__nef2d127de37b942baad06145()` is written after the block above.
        if (hasCustomPalette && context.PageLayout.GetExpanded())
        {
            if (!context.PageLayout.GetAutoFit() || !context.PageLayout.IsLocked())
            {
                factory.__n4ec9599fc203d176a301536c().__n4e07408562bedb8b60ce05c1(false);
                factory.__n4ec9599fc203d176a301536c().__nd4735e3a265e16eee03f5971(context.PageLayout.aaet());
                factory.__n4ec9599fc203d176a301536c().__n4e07408562bedb8b60ce05c1(context.PageLayout.aaeu());
                factory.__n4ec9599fc203d176a301536c().__n5feceb66ffc86f38d952786c(context.PageLayout.aaew());
                factory.__n4ec9599fc203d176a301536c().__n6b86b273ff34fce19d6b804e(context.PageLayout.__nef2d127de37b942baad06145());
            }
        }
    }

    private void WriteSections()
    {
        WriteItem(context.LeftBorder, factory.__ne7f6c011776e8db7cd330b54());
        WriteItem(context.TopBorder, factory.__n2c624232cdd221771294dfbb());
        WriteItem(context.BottomBorder, factory.__n7902699be42c8a8e46fbbb45());
        WriteItem(context.RightBorder, factory.__n19581e27de7ced00ff1ce50b());

        // Objects failing `FlagChecker.aljl` are skipped. For the rest, `ajse()` being false
        // writes `Hidden` to one of two sub-writers chosen by `ajrc()`. Several objects can write
        // the same value in turn.
        for (int i = 0; i < context.drawingObjects.Count; i++)
        {
            CellRecord4 drawingObject = context.drawingObjects.mbv(i);
            if (!FlagChecker.aljl(drawingObject.ajqy()))
            {
                continue;
            }
            if (drawingObject.ajrc())
            {
                if (!drawingObject.ajse())
                {
                    factory.__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c(AxisKind2.Hidden);
                }
            }
            else if (!drawingObject.ajse())
            {
                factory.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(AxisKind2.Hidden);
            }
        }

        // The diagonal border is written only when `IsOperatorToken` accepts the context.
        if (IsOperatorToken(context))
        {
            WriteItem(context.DiagonalBorder, factory.__n4a44dc15364204a80fe80e90());
        }
    }

    private void WriteItem(ElementNode node, ItemWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(node.tok());
        writer.__n5feceb66ffc86f38d952786c(node.tkw);
        writer.__n5feceb66ffc86f38d952786c(node.tnx());
        // Without a custom palette, a `Right` edge gets an extra `true` written after `tnx()`.
        if (!hasCustomPalette && node.tmp() == BorderEdge.Right)
        {
            writer.__n5feceb66ffc86f38d952786c(true);
        }

        if (node.tnm() != null)
        {
            WriteNode(node.tnl(), writer.__n6b86b273ff34fce19d6b804e());
        }

        // When visibility is `Hidden`, the next four related values are not written at all.
        // `toh()` is also skipped when `tni()` is true.
        writer.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(node.tog()));
        if (node.tog() != CellVisibility.Hidden)
        {
            writer.__n4b227777d4dd1fc61c6f884f(node.tni());
            if (!node.tni())
            {
                writer.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(node.toh()));
            }
            writer.__n6b86b273ff34fce19d6b804e(ValueConverter2.kce(node.toi()));
            writer.__nd4735e3a265e16eee03f5971(ValueConverter2.kce(node.toj()));
        }

        writer.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(node.tnr()));
        // A `Number` type writes `tnq()`. Type value 0 with `tnu()` true writes 1.0 instead. Any
        // other type writes no number.
        if (node.tnr() == CellDataType2.Number)
        {
            writer.__n5feceb66ffc86f38d952786c(node.tnq());
        }
        else if (node.tnr() == 0 && node.tnu())
        {
            writer.__n5feceb66ffc86f38d952786c(1d);
        }

        writer.__n6b86b273ff34fce19d6b804e(node.tnu());
        writer.__n6b86b273ff34fce19d6b804e(node.tnt());
        writer.__nd4735e3a265e16eee03f5971(node.tnw());
        // Each of the following four pairs writes a flag, then its value only when the flag is
        // false. Numeric values go through `RoundToPrecision`.
        writer.__n2c624232cdd221771294dfbb(node.tne());
        if (!node.tne())
        {
            writer.__nd4735e3a265e16eee03f5971(RoundToPrecision(node.tnf()));
        }

        writer.__n19581e27de7ced00ff1ce50b(node.tnj());
        if (!node.tnj())
        {
            writer.__n4b227777d4dd1fc61c6f884f(RoundToPrecision(node.tnk()));
        }

        writer.__n7902699be42c8a8e46fbbb45(node.tnc());
        if (!node.tnc())
        {
            // `tmz()` returns an object: a `DateTime` is converted with a setting read from
            // `context.Settings`. Anything else is unboxed as double and throws
            // `InvalidCastException` unless it is a boxed double.
            if (node.tmz() is DateTime)
            {
                writer.__n4e07408562bedb8b60ce05c1(DateConverter.atxy((DateTime)node.tmz(), context.Settings.aljl().lfl().srs().aems().yuf()));
            }
            else
            {
                writer.__n4e07408562bedb8b60ce05c1(RoundToPrecision((double)node.tmz()));
            }
        }

        writer.__ne7f6c011776e8db7cd330b54(node.tmu());
        if (!node.tmu())
        {
            if (node.tmx() is DateTime)
            {
                writer.__nef2d127de37b942baad06145(DateConverter.atxy((DateTime)node.tmx(), context.Settings.aljl().lfl().srs().aems().yuf()));
            }
            else
            {
                writer.__nef2d127de37b942baad06145(RoundToPrecision((double)node.tmx()));
            }
        }

        // Fill and line always get a value: the formatted record when present, or an explicit
        // `None` otherwise.
        if (node.tol() != null)
        {
            WriteFillFormat(node.tom(), writer.__n4fc82b26aecb47d2868c4efb());
        }
        else
        {
            writer.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(DrawingElement2.None);
        }

        if (node.ton() != null)
        {
            WriteLineFormat(node.too(), writer.__n6b51d431df5d7f141cbececc());
        }
        else
        {
            writer.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(DrawingElement2.None);
        }

        // The style is written only if it has a non-empty `acwp()` or `acws()` is true, and always
        // with `false` as the third argument.
        if (node.toe() != null)
        {
            if (!string.IsNullOrEmpty(node.tof().acwp()) || node.tof().acws())
            {
                WriteCellStyle(node.tof(), writer.__n5f9c4ab08cac7457e9111a30(), false);
            }
        }

        // `tns()` gates a further group. `tnz()` is written only when `toa()` is false.
        // `WriteCellFormat` runs only when `tny()` is non-null.
        if (node.tns())
        {
            writer.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(node.tnn()));
            writer.__n6b86b273ff34fce19d6b804e(ValueConverter2.kce(node.tno()));
            writer.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(node.tnp()));
            writer.__nef2d127de37b942baad06145(node.toa());
            if (!node.toa())
            {
                writer.__n5feceb66ffc86f38d952786c(node.tnz());
            }
            writer.__n6b86b273ff34fce19d6b804e(node.tob());
            if (node.tny() != null)
            {
                WriteCellFormat(node, node.tmy(), writer.__n785f3ec7eb32f30b90cd0fcf());
            }
        }

        // A `toc()` of 0 ends the method, leaving the last sub-writer untouched. Otherwise the
        // value, a `tod()` flag and, when that flag is true, a nested node are written.
        if (node.toc() == 0)
        {
            return;
        }
        writer.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c(ValueConverter2.kce(node.toc()));
        if (node.tod())
        {
            writer.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c(true);
            WriteNode(node.tnv(), writer.__neb1e33e8a81b697b75855af6());
        }
        else
        {
            writer.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c(false);
        }
    }

    private void WriteContent()
    {
        // Hidden gridlines write `false` and stop, so no auto-filter data is written even if one
        // exists.
        if (!context.IsGridlinesShown())
        {
            factory.__n4b227777d4dd1fc61c6f884f(false);
            return;
        }
        factory.__n4b227777d4dd1fc61c6f884f(true);
        // `PeekAutoFilter()` is checked before `context.AutoFilter` is read. When it is null, only
        // the `true` above has been written.
        if (context.PeekAutoFilter() == null)
        {
            return;
        }

        AutoFilterInfo autoFilter = context.AutoFilter;
        ContentWriter contentWriter = factory.__nb17ef6d19c7a5b1ee83b907c();
        contentWriter.__n5feceb66ffc86f38d952786c(autoFilter.aagc());
        WriteFontProperties((ViewItem)autoFilter, contentWriter.__n5feceb66ffc86f38d952786c());
        contentWriter.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(autoFilter.aafw()));
        contentWriter.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(autoFilter.IsLocked());
        contentWriter.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(autoFilter.GetUseDefaultX());
        contentWriter.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(autoFilter.GetUseDefaultY());

        // Without a custom palette, `Center` alignment sets `true` only when the sub-writer's
        // `__n19581e27de7ced00ff1ce50b()` reports false and the page layout is both locked and
        // auto-fit.
        if (!hasCustomPalette)
        {
            Alignment2 alignment = autoFilter.aafw();
            if (alignment == Alignment2.Center
                && !contentWriter.__n5feceb66ffc86f38d952786c().__n19581e27de7ced00ff1ce50b()
                && context.PageLayout.IsLocked()
                && context.PageLayout.GetAutoFit())
            {
                contentWriter.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(true);
            }
        }

        // Explicit sizes are written only for an unlocked filter.
        if (!autoFilter.IsLocked())
        {
            contentWriter.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(autoFilter.GetSizeY());
            contentWriter.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(autoFilter.GetSizeX());
        }

        // `WriteCellFills` runs only when `aagb()` is non-null.
        if (autoFilter.aagb() != null)
        {
            WriteCellFills();
        }
    }
}
