/*
 * Copies layout and style settings from a loaded page model onto the renderer objects held by a
 * WorkbookContext4. RenderPage and RenderDocument are the entry points: each picks a branch,
 * creates a PageLoader, loads either a Section or a LayoutContext from the context, and pushes
 * bounds, frame styles, images, borders, fills and per-row cell settings into the context's
 * renderers. Source coordinates are rescaled by multiplying by 4000 and dividing by a per-model
 * divisor, so a value equal to the divisor becomes 4000. Rows are matched to their source records
 * by key, first by a direct position check and then by a recursive binary search.
 */
using System;
using System.Drawing;

/// <summary>
/// Declares no fields, so each call's state lives only in its arguments and locals.
/// </summary>
internal class LayoutRenderer
{
    /// <summary>
    /// Chooses between the LayoutContext path and the Section path from a flag read off
    /// context.pqv().rcp(); both paths receive the same context and flag.
    /// </summary>
    internal void RenderPage(WorkbookContext4 context, bool flag)
    {
        if (context.pqv().rcp().acxw())
        {
            RenderLayoutPage(context, flag);
            return;
        }
        RenderSectionPage(context, flag);
    }

    /// <summary>
    /// Loads a Section for the context and copies its bounds, frame styles, image placement and
    /// per-row entry styles into the context's renderers.
    /// </summary>
    private void RenderSectionPage(WorkbookContext4 context, bool flag)
    {
        // The loader is owned by this method and is disposed in the outer finally, whether loading
        // succeeds, returns null or throws.
        PageLoader loader = new PageLoader(null);
        try
        {
            Section section = null;
            try
            {
                // A null section ends the method early; both finally blocks still run, and the
                // inner one does nothing because section is null.
                section = loader.zbk(context);
                if (section == null)
                    return;

                Rectangle bounds = section.__n2c624232cdd221771294dfbb();
                Rectangle innerBounds = section.aeld().aeit();
                // When aelj() is true the first call gets the inner rectangle as well, so pmi and
                // ypc then receive the same values.
                if (section.aelj())
                    context.prh().pmi(innerBounds.X, innerBounds.Y, innerBounds.Width, innerBounds.Height);
                else
                    context.prh().pmi(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                // ypc always receives the inner rectangle, whichever rectangle pmi was given
                // above.
                context.prh().ypc(innerBounds.X, innerBounds.Y, innerBounds.Width, innerBounds.Height);

                Rectangle canvasBounds = section.aelb().asdb().aeit();
                Canvas2 canvas = context.prp();
                canvas.pmi(canvasBounds.X, canvasBounds.Y, canvasBounds.Width, canvasBounds.Height);

                // The section-wide styles are applied first, so the cursor-based calls that follow
                // can overwrite settings on the same four frames.
                ApplySectionStyles(context, section);
                ApplyStyle(context.prk(), (RecordCursor)section.aele());
                ApplyStyle(context.prj(), section.__n4b227777d4dd1fc61c6f884f(), section.__n9f14025af0065b30e47e23eb());
                ApplyStyle(context.prl(), (RecordCursor)section.aelf());
                ApplyStyle(context.prm(), section.__nef2d127de37b942baad06145(), section.__n9f14025af0065b30e47e23eb());

                ImageMetadata image = context.prf();
                if (image != null)
                {
                    // The text is only replaced when abfx() is true and the section supplies a
                    // non-empty string; otherwise the image keeps its current text.
                    if (image.abfx() && section.__n19581e27de7ced00ff1ce50b().__nd4735e3a265e16eee03f5971() != "")
                        image.abfo(section.__n19581e27de7ced00ff1ce50b().__nd4735e3a265e16eee03f5971());
                    // Placement is set only when the image has a non-null, non-empty abfu() value;
                    // a missing value leaves the image bounds untouched.
                    if (image.abfu() != null && image.abfu() != "")
                    {
                        Rectangle imageBounds = section.aelh().iox().__nef2d127de37b942baad06145();
                        image.__n4e07408562bedb8b60ce05c1(imageBounds.X, imageBounds.Y, imageBounds.Width, imageBounds.Height);
                        Rectangle clipBounds = section.aelh().iox().aeit();
                        image.pmi(clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height);
                        ((BorderRenderer)image).__n4e07408562bedb8b60ce05c1(clipBounds.X);
                        image.pmi(clipBounds.Y);
                    }
                }

                // Row and cell styles come last, matched by key through FindEntry.
                ApplyEntryStyles(context.prc(), section.aelc());
            }
            finally
            {
                // Runs even when an exception is thrown after loading, so the section's
                // __nd59eced1ded07f84c145592f() object gets its cleanup call on every exit where
                // it exists.
                if (section != null && section.__nd59eced1ded07f84c145592f() != null)
                    section.__nd59eced1ded07f84c145592f().__n670671cd97404156226e5079();
            }
        }
        finally
        {
            if (loader != null)
                ((IDisposable)loader).Dispose();
        }
    }

    private void ApplySectionStyles(WorkbookContext4 context, Section section)
    {
        ApplyStyle(context.prj(), section.aekx());
        ApplyStyle(context.prm(), section.aeky());
        ApplyStyle(context.prk(), section.aele());
        ApplyStyle(context.prl(), section.aelf());
    }

    /// <summary>
    /// Applies a RunInfo's text value to a frame, then, if the frame has an image, its text and a
    /// rescaled placement.
    /// </summary>
    private void ApplyStyle(FrameDescriptor frame, RunInfo run)
    {
        frame.rxp(TextUtil.ipm(run.ncq()));
        ImageMetadata image = frame.rzd();
        if (image == null)
            return;

        if (image.abfx() && run.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971() != "")
            image.abfo(run.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971());

        if (image.abfu() == null || !(image.abfu() != ""))
            return;

        // Rectangle is a value type, so this local is a copy and rescaling it leaves the source
        // rectangle unchanged.
        Rectangle imageBounds = run.ncs().iox().aehw;
        // Integer arithmetic truncates: X = 333 with divisor 1000 gives 333 * 4000 / 1000 = 1332;
        // a divisor of 0 throws DivideByZeroException.
        imageBounds.X = imageBounds.X * 4000 / run.nco().__n5feceb66ffc86f38d952786c();
        imageBounds.Y = imageBounds.Y * 4000 / run.nco().__n031b4af5197ec30a926f48cf();
        imageBounds.Width = imageBounds.Width * 4000 / run.nco().__n5feceb66ffc86f38d952786c();
        imageBounds.Height = imageBounds.Height * 4000 / run.nco().__n031b4af5197ec30a926f48cf();
        image.__n4e07408562bedb8b60ce05c1(imageBounds.X, imageBounds.Y, imageBounds.Width, imageBounds.Height);
        Rectangle clipBounds = run.ncs().iox().aeit();
        image.pmi(clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height);
        ((BorderRenderer)image).__n4e07408562bedb8b60ce05c1(clipBounds.X);
        image.pmi(clipBounds.Y);
    }

    /// <summary>
    /// Same flow as RenderSectionPage but for a LayoutContext, with extra shape, series-image and
    /// layout-wide style steps.
    /// </summary>
    private void RenderLayoutPage(WorkbookContext4 context, bool flag)
    {
        PageLoader loader = new PageLoader(null);
        try
        {
            LayoutContext layout = null;
            try
            {
                layout = loader.zbl(context);
                if (layout == null)
                    return;

                Rectangle bounds = layout.__n4a44dc15364204a80fe80e90();
                Rectangle innerBounds = layout.aikp().fyf();
                if (layout.aiky())
                    context.prh().pmi(innerBounds.X, innerBounds.Y, innerBounds.Width, innerBounds.Height);
                else
                    context.prh().pmi(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                context.prh().ypc(innerBounds.X, innerBounds.Y, innerBounds.Width, innerBounds.Height);

                Rectangle canvasBounds = layout.aikn().pzk().fyf();
                Canvas2 canvas = context.prp();
                canvas.pmi(canvasBounds.X, canvasBounds.Y, canvasBounds.Width, canvasBounds.Height);

                ApplyStyle(context.prk(), (RecordCursor)layout.aikq());
                ApplyStyle(context.prj(), layout.__n4b227777d4dd1fc61c6f884f(), layout.__n9f14025af0065b30e47e23eb());
                ApplyStyle(context.prl(), (RecordCursor)layout.aikr());
                ApplyStyle(context.prm(), layout.__nef2d127de37b942baad06145(), layout.__n9f14025af0065b30e47e23eb());
                // Runs after the four frame styles and only acts when aiky() is true, the same
                // flag that selected the inner rectangle above.
                ApplyShapeBounds(context, layout);

                ImageMetadata image = context.prf();
                if (image != null)
                {
                    if (image.abfx() && layout.__n2fca346db656187102ce806a().__nd4735e3a265e16eee03f5971() != "")
                        image.abfo(layout.__n2fca346db656187102ce806a().__nd4735e3a265e16eee03f5971());
                    if (image.abfu() != null && image.abfu() != "")
                    {
                        Rectangle imageBounds = layout.aikt().aihc().fyg();
                        image.__n4e07408562bedb8b60ce05c1(imageBounds.X, imageBounds.Y, imageBounds.Width, imageBounds.Height);
                        // Unlike the section path, only the four-value pmi call is made here; no
                        // separate X and Y calls follow.
                        Rectangle clipBounds = layout.aikt().aihc().fyf();
                        image.pmi(clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height);
                    }
                }

                // Image placement for each frame is done after the cursor styles, then
                // ApplyLayoutStyles reapplies series, border and cell styles last.
                ApplySeriesImage(context.prj(), layout.aikj());
                ApplySeriesImage(context.prm(), layout.aikk());
                ApplySeriesImage(context.prk(), layout.aikq());
                ApplySeriesImage(context.prl(), layout.aikr());
                ApplyLayoutStyles(context, layout);
            }
            finally
            {
                if (layout != null && layout.__nd59eced1ded07f84c145592f() != null)
                    layout.__nd59eced1ded07f84c145592f().__n670671cd97404156226e5079();
            }
        }
        finally
        {
            if (loader != null)
                ((IDisposable)loader).Dispose();
        }
    }

    /// <summary>
    /// Scaled image placement for a frame from a DataSeries; it mirrors the RunInfo overload but
    /// takes its divisors from series.aovx().
    /// </summary>
    private void ApplySeriesImage(FrameDescriptor frame, DataSeries series)
    {
        ImageMetadata image = frame.rzd();
        if (image == null)
            return;

        if (image.abfx() && series.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971() != "")
            image.abfo(series.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971());

        if (image.abfu() == null || !(image.abfu() != ""))
            return;

        // fxh is read into a local copy; the source rectangle keeps its unscaled values.
        Rectangle imageBounds = series.aowc().aihc().fxh;
        // X and Width divide by one divisor and Y and Height by the other, so the horizontal and
        // vertical scales can differ.
        imageBounds.X = imageBounds.X * 4000 / series.aovx().__n5feceb66ffc86f38d952786c();
        imageBounds.Y = imageBounds.Y * 4000 / series.aovx().__n02d20bbd7e394ad5999a4ceb();
        imageBounds.Width = imageBounds.Width * 4000 / series.aovx().__n5feceb66ffc86f38d952786c();
        imageBounds.Height = imageBounds.Height * 4000 / series.aovx().__n02d20bbd7e394ad5999a4ceb();
        image.__n4e07408562bedb8b60ce05c1(imageBounds.X, imageBounds.Y, imageBounds.Width, imageBounds.Height);
        Rectangle clipBounds = series.aowc().aihc().fyf();
        image.pmi(clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height);
    }

    /// <summary>
    /// Copies a cursor's settings onto a frame in a fixed order; later rxp and rxx calls can
    /// overwrite values set by earlier ones.
    /// </summary>
    private void ApplyStyle(FrameDescriptor frame, RecordCursor cursor, bool flag)
    {
        // The first value is applied only when the frame's rzf() is 0 or the alignment is Left,
        // and then only if ryz() is true.
        if ((int)frame.rzf() == 0 || cursor.__n4e07408562bedb8b60ce05c1() == Alignment3.Left)
        {
            if (frame.ryz())
                frame.rxp(cursor.__n535fa30d7e25dd8a49f15367());
        }

        frame.rxp(cursor.__n8527a891e224136950ff32ca());
        // For General alignment only the object value is applied; any other alignment also sets
        // the two kinds through ToKindCode.
        if (cursor.__n4e07408562bedb8b60ce05c1() == Alignment3.General)
        {
            frame.rxp((object)cursor.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            frame.rxp((object)cursor.__nb17ef6d19c7a5b1ee83b907c());
            frame.rxx(ToKindCode(cursor.__ne629fa6598d732768f7c726b()));
            frame.ryc(ToKindCode(cursor.__nd4735e3a265e16eee03f5971()));
        }

        frame.rxx(cursor.__n4ec9599fc203d176a301536c());
        frame.rxy((object)cursor.__nf5ca38f748a1d6eaf726b8a4());
        // A third kind is applied last and only for non-General alignment.
        if (cursor.__n4e07408562bedb8b60ce05c1() != Alignment3.General)
            frame.rxp(ToKindCode(cursor.__n9400f1b21cb527d7fa3d3eab()));
    }

    /// <summary>
    /// Each property is copied only when the frame's matching flag is true; ryg is applied
    /// unconditionally.
    /// </summary>
    private void ApplyStyle(FrameDescriptor frame, RecordCursor cursor)
    {
        frame.ryg(cursor.__n19581e27de7ced00ff1ce50b());
        if (frame.ryd())
            frame.rxp(cursor.__n8527a891e224136950ff32ca());
        if (frame.ryb())
            frame.rxp((object)cursor.__nb17ef6d19c7a5b1ee83b907c());
        if (frame.ryi())
            frame.rxx(cursor.__n4ec9599fc203d176a301536c());
        if (frame.rxt())
            frame.rxy((object)cursor.__nf5ca38f748a1d6eaf726b8a4());
    }

    /// <summary>
    /// Returns the record whose key equals index, or null; an index at or past Count returns null
    /// before any lookup.
    /// </summary>
    private CellRecord5 FindRecord(ItemCollection4 records, int index)
    {
        if (index >= records.Count)
            return null;
        CellRecord5 record = records.mzd(index);
        // Fast path: if the record stored at position index reports that same index, no search is
        // needed.
        if (record.__n5feceb66ffc86f38d952786c() == index)
            return record;
        // Otherwise searches the whole list; the search relies on records being ordered by
        // ascending aegh().
        return FindRecord(records, index, 0, records.Count - 1);
    }

    /// <summary>
    /// Binary search between low and high inclusive, checking both ends before splitting. Example
    /// with keys 0,2,3,5,6,8 looking for 5: the range 0..5 has last key 8 above 5 and first key 0
    /// below it, the middle key 3 is lower, so the search moves to 3..4, where the lower key
    /// matches.
    /// </summary>
    private CellRecord5 FindRecord(ItemCollection4 records, int index, int low, int high)
    {
        // Ranges of one or two records are compared directly instead of being split further.
        switch (high - low)
        {
            case 0:
                CellRecord5 single = records.mzd(low);
                if (index != single.aegh())
                    return null;
                return single;
            case 1:
                CellRecord5 lower = records.mzd(low);
                CellRecord5 upper = records.mzd(high);
                if (index == lower.aegh())
                    return lower;
                if (index == upper.aegh())
                    return upper;
                return null;
        }

        CellRecord5 first = records.mzd(low);
        CellRecord5 last = records.mzd(high);
        // A key above the last record cannot be in the range, and an exact match on the last
        // record returns at once.
        if (index > last.aegh())
            return null;
        if (index == last.aegh())
            return last;
        // The index is now below the last key, so this branch is reached only when it is at or
        // below the first key; then only an exact match on first can succeed.
        if (index <= first.aegh() || index >= last.aegh())
        {
            if (index != first.aegh())
                return null;
            return first;
        }

        // Both ends are already checked, so the recursive calls drop them with low + 1 and high -
        // 1.
        int middle = (high + low) / 2;
        CellRecord5 pivot = records.mzd(middle);
        if (index <= pivot.aegh())
        {
            if (index == pivot.aegh())
                return pivot;
            // When middle is right next to low there is nothing left between them to search, so
            // the key is absent.
            if (middle - low == 1)
                return null;
            return FindRecord(records, index, low + 1, middle - 1);
        }

        if (high - middle == 1)
            return null;
        return FindRecord(records, index, middle + 1, high - 1);
    }

    /// <summary>
    /// Rescales all four values with float math and rounds half up by adding 0.5 before truncating,
    /// unlike the integer versions, which truncate.
    /// </summary>
    private Rectangle ScaleRectangle(Rectangle rect, ScaleInfo scale)
    {
        Rectangle result = Rectangle.Empty;
        // Example: X = 2 with divisor 3 gives 8000 / 3 = 2666.67, plus 0.5 then cast gives 2667,
        // where integer division gives 2666.
        result.X = (int)(rect.X * 4000f / scale.__n5feceb66ffc86f38d952786c() + 0.5);
        result.Y = (int)(rect.Y * 4000f / scale.__n6b86b273ff34fce19d6b804e() + 0.5);
        result.Width = (int)(rect.Width * 4000f / scale.__n5feceb66ffc86f38d952786c() + 0.5);
        result.Height = (int)(rect.Height * 4000f / scale.__n6b86b273ff34fce19d6b804e() + 0.5);
        return result;
    }

    /// <summary>
    /// Writes five scaled shape values from layout.aiku() into context.psg(), but only when aiky()
    /// is true.
    /// </summary>
    private void ApplyShapeBounds(WorkbookContext4 context, LayoutContext layout)
    {
        if (!layout.aiky())
            return;

        ShapeBuilder shape = context.psg();
        ShapeBounds shapeBounds = layout.aiku();
        shape.mva((int)(shapeBounds.aedi() * 4000f / layout.__n5feceb66ffc86f38d952786c() + 0.5));
        // Subtracts half of aedg() from aedd() before scaling; with aedd 100, aedg 40 and divisor
        // 2000 this gives (100 - 20) * 2 + 0.5 = 160.5, cast to 160.
        shape.mvc((int)((shapeBounds.aedd() - shapeBounds.aedg() / 2f) * 4000f / layout.__n02d20bbd7e394ad5999a4ceb() + 0.5));
        shape.mvd((int)(shapeBounds.aede() * 4000f / layout.__n5feceb66ffc86f38d952786c() + 0.5));
        shape.muz((int)(shapeBounds.aedg() * 4000f / layout.__n02d20bbd7e394ad5999a4ceb() + 0.5));
        shape.mvb((int)(shapeBounds.aedf() * 4000f / layout.__n5feceb66ffc86f38d952786c() + 0.5));
    }

    /// <summary>
    /// Maps Month and Year to their KindCode; every other DateUnit value, including any added
    /// later, becomes Day.
    /// </summary>
    private KindCode ToKindCode(DateUnit unit)
    {
        switch (unit)
        {
            case DateUnit.Month:
                return KindCode.Month;
            case DateUnit.Year:
                return KindCode.Year;
            default:
                return KindCode.Day;
        }
    }

    /// <summary>
    /// Only PageKind.Chart takes the LayoutContext path.
    /// </summary>
    internal void RenderDocument(WorkbookContext4 context)
    {
        if (context.pte() == PageKind.Chart)
        {
            RenderLayoutDocument(context);
            return;
        }
        RenderOtherDocument(context);
    }

    /// <summary>
    /// Loads a LayoutContext with zbd set on the loader, reapplies the layout styles and, under
    /// certain layout flags, clears the context's image area and resets its bounds.
    /// </summary>
    private void RenderLayoutDocument(WorkbookContext4 context)
    {
        PageLoader loader = new PageLoader(null);
        try
        {
            // Set before zbl is called, so the load sees it.
            loader.zbd = true;
            LayoutContext layout = null;
            try
            {
                layout = loader.zbl(context);
                // Called before the null check; ApplyLayoutStyles returns at once for a null
                // layout.
                ApplyLayoutStyles(context, layout);
                if (layout != null && !layout.aikp().__n4fc82b26aecb47d2868c4efb() && layout.__n6f4b6612125fb3a0daecd279())
                {
                    // Clears prd's text to an empty string and zeroes its rectangle before the
                    // bounds are reset from the layout.
                    context.prd().abfo("");
                    context.prd().pmi(0, 0, 0, 0);
                    Rectangle bounds = layout.__n4a44dc15364204a80fe80e90();
                    context.prh().pmi(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    bounds = layout.aikp().fyf();
                    context.prh().ypc(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
            }
            finally
            {
                if (layout != null && layout.__nd59eced1ded07f84c145592f() != null)
                    layout.__nd59eced1ded07f84c145592f().__n670671cd97404156226e5079();
            }
        }
        finally
        {
            if (loader != null)
                ((IDisposable)loader).Dispose();
        }
    }

    /// <summary>
    /// Applies border, frame-series and row styles for a layout, then fill and shape colours only
    /// when the feature check on context.pra() passes.
    /// </summary>
    private void ApplyLayoutStyles(WorkbookContext4 context, LayoutContext layout)
    {
        if (layout == null)
            return;

        // Evaluated once up front; it gates only the steps after the row styles.
        bool enabled = FeatureChecks.ajss(context.pra());
        ApplyStyle((BorderRenderer)context.pri(), layout.aikl(), context);
        ApplyStyle((BorderRenderer)context.prh(), layout.aikp(), context);
        ApplyStyle((BorderRenderer)context.prp(), layout.aikn().pzk(), context);
        // prd is styled only when the context holds an image from prf().
        if (context.prf() != null)
            ApplyStyle((BorderRenderer)context.prd(), layout.aikt().aihc(), context);

        ApplyStyle(context.prj(), layout.aikj());
        ApplyStyle(context.prm(), layout.aikk());
        ApplyStyle(context.prk(), layout.aikq());
        ApplyStyle(context.prl(), layout.aikr());
        ApplyCellStyles(context.prc(), layout.aiko(), layout);

        // The remaining fill steps run only when the feature check passed.
        if (!enabled)
            return;

        // An Automatic style on prh's pmd() is replaced by None before the fills are applied.
        if (context.prh().pmd().muh() == BorderStyle3.Automatic)
            context.prh().pmd().mug(BorderStyle3.None);

        ApplyStyle((FillRenderer)context.psg(), layout.aikv().aedb());
        ApplyStyle(context.psg().mur(), layout.aikv().aeda(), context);
        ApplyStyle((FillRenderer)context.pse(), layout.aikm().ayga());
        ApplyStyle(context.pse().mur(), layout.aikm().ayfz(), context);
    }

    /// <summary>
    /// Sends fxw() to the overload for pmd() and fxx() with the context to the overload for pmb().
    /// </summary>
    private void ApplyStyle(BorderRenderer renderer, BorderInfo2 border, WorkbookContext4 context)
    {
        ApplyStyle(renderer.pmd(), border.fxw());
        ApplyStyle(renderer.pmb(), border.fxx(), context);
    }

    /// <summary>
    /// Resolves an Automatic renderer colour from the fill: pattern-like codes and an empty colour
    /// set the fill's value to None, and any other colour is copied to the renderer.
    /// </summary>
    private void ApplyStyle(FillRenderer renderer, FillInfo fill)
    {
        // A renderer whose style is no longer Automatic is left alone, and so is the fill.
        if (renderer.muh() != BorderStyle3.Automatic)
            return;

        ColorCode code = fill.aihz();
        switch (code)
        {
            case ColorCode.Gradient:
            case ColorCode.Texture:
            case ColorCode.Picture:
            case ColorCode.Pattern:
            case ColorCode.Tile:
                fill.__n5feceb66ffc86f38d952786c(ColorValue.None);
                return;
        }

        // Color.IsEmpty is true only for the default Color, not for a named colour such as black.
        Color color = fill.__n4e07408562bedb8b60ce05c1();
        if (color.IsEmpty)
        {
            fill.__n5feceb66ffc86f38d952786c(ColorValue.None);
            return;
        }
        renderer.mug(fill.__n4e07408562bedb8b60ce05c1());
    }

    /// <summary>
    /// Copies colour and width from the target to an element whose aohi() is 0; empty colours
    /// become Transparent and width is then skipped.
    /// </summary>
    private void ApplyStyle(ElementInfo element, NumericCellTarget target, WorkbookContext4 context)
    {
        if ((int)element.aohi() != 0)
            return;

        Color color = target.__n5feceb66ffc86f38d952786c();
        if (color.IsEmpty)
        {
            element.aogl(Alignment2.Transparent);
            return;
        }
        element.aogl(target.__n5feceb66ffc86f38d952786c());

        // Width is skipped when aohk() is true or the source width is exactly 0.
        if (element.aohk())
            return;
        if (target.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() == 0d)
            return;
        // Width is multiplied by 72 and divided by context.pqv().rer(); a width of 2 with rer() 96
        // gives 1.5.
        element.aohb(target.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() * 72d / context.pqv().rer());
    }

    /// <summary>
    /// Sets adrd from the node only while adrf() is 0, then styles adre and adrd, passing
    /// writer.adro() as the context for the second call.
    /// </summary>
    private void ApplyStyle(NodeWriter writer, NodeInfo node)
    {
        if ((int)writer.adrf() == 0)
            writer.adrd(TextUtil.ipm(node.__n4e07408562bedb8b60ce05c1()));
        ApplyStyle(writer.adre(), node.aceo());
        ApplyStyle(writer.adrd(), node.acep(), writer.adro());
    }

    /// <summary>
    /// Styles a frame's image border, a second border and three elements from a series; nothing
    /// happens unless the series flag is true.
    /// </summary>
    private void ApplyStyle(FrameDescriptor frame, DataSeries series)
    {
        if (!series.__n19581e27de7ced00ff1ce50b())
            return;

        // Each border is styled only when its owning part exists, then an Automatic pmd style on
        // it becomes None.
        if (frame.rzd() != null)
        {
            ApplyStyle((BorderRenderer)frame.rze(), series.aowc().aihc(), frame.rxn());
            if (frame.rze().pmd().muh() == BorderStyle3.Automatic)
                frame.rze().pmd().mug(BorderStyle3.None);
        }

        if (frame.rxv() != null)
        {
            ApplyStyle((BorderRenderer)frame.ryu(), series.__n4b227777d4dd1fc61c6f884f().aorr(), frame.rxn());
            if (frame.ryu().pmd().muh() == BorderStyle3.Automatic)
                frame.ryu().pmd().mug(BorderStyle3.None);
        }

        // rzl and rzn both take their settings from series.aovr().
        ApplyStyle(frame.ryk(), series.aovz(), frame.rxn());
        ApplyStyle(frame.rzl(), series.aovr(), frame.rxn());
        ApplyStyle(frame.rzn(), series.aovr(), frame.rxn());
    }

    /// <summary>
    /// For each row, finds the record keyed by row.arim() and copies row styles, cell geometry,
    /// cell styles, label bounds and node colours from it.
    /// </summary>
    private void ApplyCellStyles(ItemList items, ItemCollection4 records, LayoutContext layout)
    {
        for (int rowIndex = 0; rowIndex < items.Count; rowIndex++)
        {
            RowInfo row = items.ahyn(rowIndex);
            // Rows with no matching record are skipped and keep their current settings.
            CellRecord5 record = FindRecord(records, row.arim());
            if (record == null)
                continue;

            row.arjh(record.__n19581e27de7ced00ff1ce50b());
            // Row-level styles are applied only when the row's feature check fails.
            if (!FeatureChecks.ajst(row.arkc()))
            {
                ApplyStyle(row.arit(), record.aefq());
                ApplyStyle(row.ariw(), record.aefp(), items.ahyq());
                ApplyStyle(row.arkg(), record.aefr());
            }

            // The loop runs over the record's count; cells or series missing at an index are
            // skipped, not treated as an error.
            for (int cellIndex = 0; cellIndex < record.__n4fc82b26aecb47d2868c4efb().Count; cellIndex++)
            {
                ChartSeries series = record.aeft().fwu(cellIndex);
                CellRenderer cell = row.arin().ilm(cellIndex);
                if (cell == null || series == null)
                    continue;

                cell.yrn(series.__n4fc82b26aecb47d2868c4efb());
                cell.yrp(series.__nb17ef6d19c7a5b1ee83b907c());
                // Scaled in float, then truncated by the int casts: X = 1 with divisor 3 gives
                // 1333.33, stored as 1333.
                float left = series.__n2c624232cdd221771294dfbb().X * 4000f / record.aefl().__n5feceb66ffc86f38d952786c();
                float top = series.__n2c624232cdd221771294dfbb().Y * 4000f / record.aefl().__n02d20bbd7e394ad5999a4ceb();
                float width = series.__n2c624232cdd221771294dfbb().Width * 4000f / record.aefl().__n5feceb66ffc86f38d952786c();
                float height = series.__n2c624232cdd221771294dfbb().Height * 4000f / record.aefl().__n02d20bbd7e394ad5999a4ceb();
                cell.yrn((int)left, (int)top);
                cell.yrp((int)width, (int)height);

                // Cell styles are applied when any of the three cell parts exists or the row's
                // feature check passes.
                if (cell.yrv() != null || cell.yrt() != null || cell.yrx() != null || FeatureChecks.ajst(row.arkc()))
                {
                    ApplyStyle(cell.yru(), series.aotd());
                    ApplyStyle(cell.yrs(), series.aote(), items.ahyq());
                    ApplyStyle(cell.yrw(), series.__n4b227777d4dd1fc61c6f884f());
                }

                // Label bounds are set only when aotf().asac() is true.
                if (!series.aotf().asac())
                    continue;

                // A local copy, so the padding below does not alter the source rectangle.
                Rectangle labelBounds = series.aotf().asab().fxh;
                if (series.aotf().__n8527a891e224136950ff32ca())
                {
                    labelBounds.X -= NumberFormatter.vrb;
                    labelBounds.Width += 2 * NumberFormatter.vrb;
                }
                // Padding by NumberFormatter.vrb on each side: Y = 10, Height = 20 becomes Y = 10
                // - vrb, Height = 20 + 2 * vrb; horizontal padding is added only when the flag
                // above is true.
                labelBounds.Y -= NumberFormatter.vrb;
                labelBounds.Height += 2 * NumberFormatter.vrb;
                // The layout itself supplies the divisors through its ScaleInfo view.
                Rectangle scaledBounds = ScaleRectangle(labelBounds, (ScaleInfo)layout);
                cell.ysf().__n4e07408562bedb8b60ce05c1(scaledBounds.X, scaledBounds.Y, scaledBounds.Width, scaledBounds.Height);
                // The clip rectangle is scaled from fxg without padding.
                Rectangle clipBounds = ScaleRectangle(series.aotf().asab().fxg, (ScaleInfo)layout);
                cell.ysf().pmi(clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height);
            }

            // Node colours come from the record's scheme at the same index; a null scheme leaves
            // that node unchanged.
            for (int nodeIndex = 0; nodeIndex < row.arjr().Count; nodeIndex++)
            {
                ExpressionNode node = row.arjr().fpy(nodeIndex);
                ColorScheme scheme = record.aefu().__n6b86b273ff34fce19d6b804e(nodeIndex);
                if (scheme == null)
                    continue;
                ApplyStyle((ElementInfo)node, scheme.yxa(), items.ahyq());
            }
        }
    }

    private void RenderOtherDocument(WorkbookContext4 context)
    {
    }

    /// <summary>
    /// Same forwarding as the BorderInfo2 overload, using aeik() for pmd() and aeil() for pmb().
    /// </summary>
    private void ApplyStyle(BorderRenderer renderer, BorderStyle5 border, WorkbookContext4 context)
    {
        ApplyStyle(renderer.pmd(), border.aeik());
        ApplyStyle(renderer.pmb(), border.aeil(), context);
    }

    /// <summary>
    /// Like the FillInfo overload but with no colour-code check: only an empty colour sets the fill
    /// to None.
    /// </summary>
    private void ApplyStyle(FillRenderer renderer, FillStyle fill)
    {
        if (renderer.muh() != BorderStyle3.Automatic)
            return;

        Color color = fill.__n4e07408562bedb8b60ce05c1();
        if (color.IsEmpty)
        {
            fill.gau(ColorValue.None);
            return;
        }
        renderer.mug(fill.__n4e07408562bedb8b60ce05c1());
    }

    /// <summary>
    /// Same rules as the NumericCellTarget overload; the width is read from the colour value's own
    /// accessor and divided by rer() after multiplying by 72.
    /// </summary>
    private void ApplyStyle(ElementInfo element, SizeInfo size, WorkbookContext4 context)
    {
        if ((int)element.aohi() != 0)
            return;

        Color color = size.__n5feceb66ffc86f38d952786c();
        if (color.IsEmpty)
        {
            element.aogl(Alignment2.Transparent);
            return;
        }
        element.aogl(size.__n5feceb66ffc86f38d952786c());

        if (element.aohk())
            return;
        if (size.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() == 0d)
            return;
        element.aohb(size.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() * 72d / context.pqv().rer());
    }

    /// <summary>
    /// Same as the NodeInfo overload, reading the second and third settings from ipj() and ipk().
    /// </summary>
    private void ApplyStyle(NodeWriter writer, NodeData node)
    {
        if ((int)writer.adrf() == 0)
            writer.adrd(TextUtil.ipm(node.__n4e07408562bedb8b60ce05c1()));
        ApplyStyle(writer.adre(), node.ipj());
        ApplyStyle(writer.adrd(), node.ipk(), writer.adro());
    }

    /// <summary>
    /// Section-path counterpart of ApplyCellStyles: rows are matched through FindEntry, and row
    /// styles are always applied since there is no feature gate here.
    /// </summary>
    private void ApplyEntryStyles(ItemList items, EntryList2 entries)
    {
        for (int rowIndex = 0; rowIndex < items.Count; rowIndex++)
        {
            RowInfo row = items.ahyn(rowIndex);
            EntryItem entry = FindEntry(entries, row.arim());
            if (entry == null)
                continue;

            row.arjh(entry.__n19581e27de7ced00ff1ce50b());
            ApplyStyle(row.arit(), entry.kzr());
            ApplyStyle(row.ariw(), entry.kzq(), items.ahyq());
            ApplyStyle(row.arkg(), entry.kzs());

            for (int cellIndex = 0; cellIndex < entry.kzu().Count; cellIndex++)
            {
                EntryInfo info = entry.kzu().mzy(cellIndex);
                CellRenderer cell = row.arin().ilm(cellIndex);
                if (cell == null || info == null)
                    continue;

                cell.yrn(info.__n4fc82b26aecb47d2868c4efb());
                cell.yrp(info.__nb17ef6d19c7a5b1ee83b907c());
                // Divisors come from entry.kzm(); the float results are truncated by the casts
                // below, not rounded.
                float left = info.__n2c624232cdd221771294dfbb().X * 4000f / entry.kzm().__n5feceb66ffc86f38d952786c();
                float top = info.__n2c624232cdd221771294dfbb().Y * 4000f / entry.kzm().__n031b4af5197ec30a926f48cf();
                float width = info.__n2c624232cdd221771294dfbb().Width * 4000f / entry.kzm().__n5feceb66ffc86f38d952786c();
                float height = info.__n2c624232cdd221771294dfbb().Height * 4000f / entry.kzm().__n031b4af5197ec30a926f48cf();
                cell.yrn((int)left, (int)top);
                cell.yrp((int)width, (int)height);

                // Unlike the layout path, cell styles depend only on whether one of the three cell
                // parts exists.
                if (cell.yrv() != null || cell.yrt() != null || cell.yrx() != null)
                {
                    ApplyStyle(cell.yru(), info.vtj());
                    ApplyStyle(cell.yrs(), info.vtk(), items.ahyq());
                    ApplyStyle(cell.yrw(), info.__n4b227777d4dd1fc61c6f884f());
                }
            }
        }
    }

    /// <summary>
    /// Same lookup as FindRecord: an index at or past Count returns null, and the entry at position
    /// index is accepted when its key matches.
    /// </summary>
    private EntryItem FindEntry(EntryList2 entries, int index)
    {
        if (index >= entries.Count)
            return null;
        EntryItem entry = entries.aozf(index);
        if (entry.__n71ee45a3c0db9a9865f7313d() == index)
            return entry;
        return FindEntry(entries, index, 0, entries.Count - 1);
    }

    /// <summary>
    /// Same binary search as the FindRecord overload, keyed on lai() and requiring entries in
    /// ascending lai() order.
    /// </summary>
    private EntryItem FindEntry(EntryList2 entries, int index, int low, int high)
    {
        switch (high - low)
        {
            case 0:
                EntryItem single = entries.aozf(low);
                if (index != single.lai())
                    return null;
                return single;
            case 1:
                EntryItem lower = entries.aozf(low);
                EntryItem upper = entries.aozf(high);
                if (index == lower.lai())
                    return lower;
                if (index == upper.lai())
                    return upper;
                return null;
        }

        EntryItem first = entries.aozf(low);
        EntryItem last = entries.aozf(high);
        if (index > last.lai())
            return null;
        if (index == last.lai())
            return last;
        if (index <= first.lai() || index >= last.lai())
        {
            if (index != first.lai())
                return null;
            return first;
        }

        int middle = (high + low) / 2;
        EntryItem pivot = entries.aozf(middle);
        if (index <= pivot.lai())
        {
            if (index == pivot.lai())
                return pivot;
            if (middle - low == 1)
                return null;
            return FindEntry(entries, index, low + 1, middle - 1);
        }

        if (high - middle == 1)
            return null;
        return FindEntry(entries, index, middle + 1, high - 1);
    }
}
