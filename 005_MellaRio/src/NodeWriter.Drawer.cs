internal partial class NodeWriter : System.IDisposable
{
    /// <summary>
    /// Fills the palette entry's grid cell from the cell in a fixed order: fill and border, then
    /// font and font colour, then the three flag setters, then text, and last the two values
    /// converted from adxu and adxw. Later steps can overwrite earlier ones, so reordering them
    /// changes the result.
    /// </summary>
    private void WriteCell(CellInfo3 cell, IPaletteEntry entry, bool resolveFromDocument)
    {
        // The same key goes with an empty string to RecordTableEnumerator.b in each fallback
        // branch below.
        int stringKey = 7;
        WriteFillColor(cell.rky(), entry.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e());
        WriteBorder(cell.rla(), entry.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c());

        // The font is rebuilt only when rlc is set or rld differs from -1; otherwise the entry
        // keeps whatever font it already had.
        if (cell.rlc() != null || cell.rld() != -1)
        {
            entry.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(CreateFont(cell.__n2c624232cdd221771294dfbb()));
            if (!cell.__n2c624232cdd221771294dfbb().xpx.hai())
            {
                if (!cell.__n2c624232cdd221771294dfbb().xrj().IsEmpty)
                {
                    // A colour with alpha 0 is not written as is: OR-ing with -16777216
                    // (0xFF000000) sets the alpha byte to 255 and keeps RGB, so 0x00336699 becomes
                    // 0xFF336699. An empty colour is skipped entirely.
                    if (cell.__n2c624232cdd221771294dfbb().xrj().A != 0)
                    {
                        entry.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(cell.__n2c624232cdd221771294dfbb().xrj());
                    }
                    else
                    {
                        IGridCell target = entry.__n5feceb66ffc86f38d952786c();
                        System.Drawing.Color fontColor = cell.__n2c624232cdd221771294dfbb().xrj();
                        target.__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(fontColor.ToArgb() | -16777216));
                    }
                }
            }
        }

        // When rlh is false, all three setters run; when it is true, only the one fed by rkn or
        // rkp runs, and only after isInitialized is set.
        if (!cell.rlh())
        {
            entry.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(cell.rlr());
            entry.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(cell.rlt());
            entry.__n5feceb66ffc86f38d952786c().RowIndex(cell.rkn() || cell.rkp());
        }
        else if (isInitialized)
        {
            entry.__n5feceb66ffc86f38d952786c().RowIndex(cell.rkn() || cell.rkp());
        }

        entry.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(true);
        entry.__n5feceb66ffc86f38d952786c(cell.adxy());

        // For adyh cells, text is resolved from the document or replaced by the fallback string;
        // the cell's own text and runs are not used.
        if (cell.adyh())
        {
            if (resolveFromDocument)
            {
                // Resolution needs either exactly one item in rpz or a group kind per
                // ShapeCollection2.IsGroupKind, and it always reads item 0. A null aujz on that
                // item, or a null result from abob, falls back to the same string as the other
                // branches.
                if (document.rpz().Count == 1 || ShapeCollection2.IsGroupKind(document.rpx()))
                {
                    if (document.rpz().aksv(0).aujz() != null)
                    {
                        string text = this.abob(document.rpz().aksv(0));
                        if (text != null)
                        {
                            // Resolved text goes to the shared writer, not to the entry.
                            writer.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(text);
                        }
                        else
                        {
                            entry.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                    }
                    else
                    {
                        entry.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    }
                }
                else
                {
                    entry.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                }
            }
            else if (cell.adxh != null)
            {
                entry.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
            }
        }
        else if (entry.Caption() == null)
        {
            entry.__n5feceb66ffc86f38d952786c("");
        }
        else
        {
            entry.__n5feceb66ffc86f38d952786c(cell.adyd());
            if (cell.adyb() != null)
            {
                bool formatted = false;
                // With two or more runs, AppendFormattedRuns decides whether the first run's font
                // also becomes the cell font. With exactly one run it always does, and with zero
                // runs the earlier cell font stays.
                if (cell.adyb().Count > 1)
                {
                    formatted = AppendFormattedRuns(cell.adyb(), cell.adyd(), entry.__nef2d127de37b942baad06145());
                }
                if (formatted || cell.adyb().Count == 1)
                {
                    // The cast throws InvalidCastException if the first run is not a TextRun2.
                    TextRun2 run = (TextRun2)cell.adyb()[0];
                    entry.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(CreateFont(run.amlu()));
                    System.Drawing.Color runColor = run.amlu().xrj();
                    if (!runColor.IsEmpty)
                    {
                        if (run.amlu().xrj().A != 0)
                        {
                            entry.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(run.amlu().xrj());
                        }
                        else
                        {
                            IGridCell target = entry.__n5feceb66ffc86f38d952786c();
                            System.Drawing.Color opaqueColor = run.amlu().xrj();
                            target.__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(opaqueColor.ToArgb() | -16777216));
                        }
                    }
                }
            }
        }

        entry.__n5feceb66ffc86f38d952786c(ColorConverter.kla(cell.adxu()));
        entry.EndStyle(ColorConverter.kla(cell.adxw()));
    }

    /// <summary>
    /// Builds the style by OR-ing flags: for example xqs true and xrc equal to 2 give Bold |
    /// Underline. Any nonzero xrc counts as underline.
    /// </summary>
    private System.Drawing.Font CreateFont(FontInfo4 fontInfo)
    {
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        if (fontInfo.xqs())
        {
            style |= System.Drawing.FontStyle.Bold;
        }
        if (fontInfo.xqr())
        {
            style |= System.Drawing.FontStyle.Italic;
        }
        if (fontInfo.xqv())
        {
            style |= System.Drawing.FontStyle.Strikeout;
        }
        if ((int)fontInfo.xrc() != 0)
        {
            style |= System.Drawing.FontStyle.Underline;
        }

        double size = fontInfo.xrf();
        string name = fontInfo.xrd();
        System.Drawing.Font font;
        // The System.Drawing.Font constructor can throw, for example when the family lacks the
        // requested style. The catch then keeps the same name and size but takes the style from
        // FontFactory.aqzr's metrics. A failure in that second constructor is not caught.
        try
        {
            font = new System.Drawing.Font(name, (float)size, style);
        }
        catch
        {
            FontMetrics metrics = FontFactory.aqzr(name, style, false);
            font = new System.Drawing.Font(fontInfo.xrd(), (float)size, metrics.aaml());
        }
        return font;
    }

    /// <summary>
    /// Equality covers only name, size and the four style flags. Fonts that differ in other
    /// properties such as Unit still compare equal.
    /// </summary>
    private bool FontsEqual(System.Drawing.Font first, System.Drawing.Font second)
    {
        if (first.Name != second.Name)
        {
            return false;
        }
        if (first.Size != second.Size)
        {
            return false;
        }
        if (first.Bold != second.Bold)
        {
            return false;
        }
        if (first.Italic != second.Italic)
        {
            return false;
        }
        if (first.Strikeout != second.Strikeout)
        {
            return false;
        }
        return first.Underline == second.Underline;
    }

    /// <summary>
    /// Each early return stops all later writes: null writes nothing, argv false writes None, and
    /// argw true writes Automatic.
    /// </summary>
    private void WriteBorder(AttributeRecord line, BorderWriter target)
    {
        if (line == null)
        {
            return;
        }
        if (!line.argv())
        {
            target.__n5feceb66ffc86f38d952786c(AlignmentKind2.None);
            return;
        }
        if (line.argw())
        {
            target.__n5feceb66ffc86f38d952786c(AlignmentKind2.Automatic);
            return;
        }

        target.__n5feceb66ffc86f38d952786c(ColorConverter.kla(line.argl()));
        System.Drawing.Color lineColor = line.argc();
        // An empty line colour writes true instead of a colour; a non-empty one writes false and
        // then the colour resolved through abob with argd.
        if (!lineColor.IsEmpty)
        {
            target.__n5feceb66ffc86f38d952786c(false);
            target.__n5feceb66ffc86f38d952786c(this.abob(line.argc(), line.argd()));
        }
        else
        {
            target.__n5feceb66ffc86f38d952786c(true);
        }

        // Before isInitialized is set, only two values from argi and argj go to the sub-writer,
        // and gradient stops are never written.
        if (!isInitialized)
        {
            target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorConverter.kla(line.argi()));
            target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((double)ColorConverter.kla(line.argj()));
            return;
        }

        if (line.argn())
        {
            // argk is scaled by tfg / 72 only when argn is true: argk 2 with tfg 96 gives about
            // 2.667. When argn is false, no value from argk is written.
            target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(line.argk() * document.rpr().tfg() / 72d);
        }
        target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorConverter.kla(line.arfr()));
        target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorConverter.kla(line.arfs()));
        target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorConverter.kla(line.arft()));
        target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorConverter.kla(line.arfu()));
        target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorConverter.kla(line.arfy()));
        target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorConverter.kla(line.arfv()));
        target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorConverter.kla(line.arga()));
        target.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ColorConverter.kla(line.arfz()));
        target.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ColorConverter.kla(line.arfw()));
        target.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ColorConverter.kla(line.argb()));

        if (line.argy() != null)
        {
            WriteGradientStops(line.argy(), target.__n4e07408562bedb8b60ce05c1());
        }
    }

    private void WriteFillColor(AttrList fill, FillWriter target)
    {
        if (fill == null)
        {
            return;
        }

        // The kind is written first for every fill, but colours are written only for Solid, and
        // each empty colour is skipped on its own.
        target.__n5feceb66ffc86f38d952786c(ColorConverter.MapToSwitchResult(fill.ors()));
        if (fill.ors() == CellAlignment2.Solid)
        {
            System.Drawing.Color foreColor = fill.oro();
            if (!foreColor.IsEmpty)
            {
                target.__n5feceb66ffc86f38d952786c(this.abob(fill.oro(), fill.orv()));
            }
            System.Drawing.Color backColor = fill.orq();
            if (!backColor.IsEmpty)
            {
                target.__n6b86b273ff34fce19d6b804e(this.abob(fill.orq(), fill.orv()));
            }
        }

        // When orl is true, WriteFill runs after the solid colours and may set a different kind.
        // ort is written last in all cases.
        if (fill.orl())
        {
            WriteFill(fill.oru(), target);
        }
        target.__n5feceb66ffc86f38d952786c(fill.ort());
    }

    /// <summary>
    /// Kinds other than Pattern, Gradient or Picture write nothing, not even a kind, so the target
    /// keeps the kind written before this call.
    /// </summary>
    private void WriteFill(ArrayDecoder source, FillWriter target)
    {
        FillBuilder builder = target.__nd4735e3a265e16eee03f5971();
        switch (source.bbfe())
        {
            case FillKind.Pattern:
                target.__n5feceb66ffc86f38d952786c(AlignmentKind2.Pattern);
                System.Drawing.Color backColor = this.abob(source.bbfc().orq());
                System.Drawing.Color foreColor = this.abob(source.bbfc().oro());
                // The builder receives the back colour before the fore colour, the reverse of
                // their order in WriteFillColor.
                builder.__n5feceb66ffc86f38d952786c(backColor, foreColor, ColorConverter.kla(source.bbfs()));
                return;
            case FillKind.Gradient:
                target.__n5feceb66ffc86f38d952786c(AlignmentKind2.Gradient);
                WriteGradientStops(source.bbff(), builder.__n5feceb66ffc86f38d952786c());
                return;
            case FillKind.Picture:
                target.__n5feceb66ffc86f38d952786c(AlignmentKind2.Picture);
                byte[] data = source.bbfg().agih();
                // The stream is not disposed, since Image.FromStream needs its stream open for the
                // image's lifetime. Data that is not a valid image makes FromStream throw
                // ArgumentException.
                System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
                System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                // Text properties are written before the image is attached, using the same format
                // holder the image bytes came from.
                WriteTextProperties(source, source.bbfg(), builder.__n6b86b273ff34fce19d6b804e());
                builder.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(image);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Angle, mode and direction are written before any stop, so a gradient with no stops still
    /// gets them.
    /// </summary>
    private void WriteGradientStops(GradientFill gradient, GradientWriter target)
    {
        target.__n5feceb66ffc86f38d952786c((float)gradient.Angle());
        target.__n5feceb66ffc86f38d952786c(ColorConverter.kla(gradient.Mode()));
        target.__n5feceb66ffc86f38d952786c(ColorConverter.kla(gradient.Direction()));

        for (int index = 0; index < gradient.Stops().Count; index++)
        {
            ColorSettings stop = gradient.Stops().apiw(index);
            int red = stop.GetColor().Color.R;
            int green = stop.GetColor().Color.G;
            int blue = stop.GetColor().Color.B;
            // The stop's own alpha is dropped, and GetWholeScale is read as a percentage: 50 * 255
            // / 100 = 127 by integer division, and 100 gives 255. A value above 100, such as 101,
            // gives 257, and Color.FromArgb throws.
            System.Drawing.Color color = System.Drawing.Color.FromArgb(stop.GetWholeScale() * 255 / 100, red, green, blue);
            target.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(color, (float)stop.GetScale());
        }
    }

    /// <summary>
    /// orv is written even when format is null; every other value needs a format.
    /// </summary>
    private void WriteTextProperties(ArrayDecoder source, FormatHolder format, FillBase target)
    {
        target.__n5feceb66ffc86f38d952786c(source.bbfc().orv());
        if (format == null)
        {
            return;
        }

        target.__n5feceb66ffc86f38d952786c(format.agii());
        // When agii is true, the six agil values are written and the six agij values are skipped;
        // otherwise the reverse happens.
        if (format.agii())
        {
            target.__n5feceb66ffc86f38d952786c(format.agil().apib());
            target.__n6b86b273ff34fce19d6b804e(format.agil().apid());
            target.__nd4735e3a265e16eee03f5971(format.agil().apif());
            target.__n4e07408562bedb8b60ce05c1(format.agil().apie());
            target.__n5feceb66ffc86f38d952786c(ColorConverter.kla(format.agil().apig()));
            target.__n5feceb66ffc86f38d952786c(ColorConverter.kla(format.agil().apic()));
            return;
        }

        target.__n5feceb66ffc86f38d952786c(ColorConverter.kla(format.agij().hdi()));
        target.__n4b227777d4dd1fc61c6f884f(format.agij().hdk());
        target.__nef2d127de37b942baad06145(format.agij().hdm());
        target.__ne7f6c011776e8db7cd330b54(format.agij().hdh());
        target.__n7902699be42c8a8e46fbbb45(format.agij().hdl());
        target.__n2c624232cdd221771294dfbb(format.agij().hdj());
    }
}
