internal partial class ExponentFormatter : System.IDisposable {

    /// <summary>
    /// Each of the three node parts is taken from the group itself when the group's getter returns
    /// non-null, or otherwise from group.utd(); a part that is still null is skipped. The packet
    /// has no such fallback. Here entry.ᜈ is set from group.ᜏ() after the packet is written, while
    /// the indexed overload sets it before.
    /// </summary>
    private void CopyNodeProperties(ColorGroup group, CellEntry entry) {
        ContainerNode container;
        ChartElement element;
        sprẝ run;
        Packet packet;
        if (group.ust() == null) {
            container = group.utd().ᜊ();
        }
        else {
            container = group.ust();
        }
        if (container != null) {
            CopyShapeFormat(container, entry.ᜆ());
        }
        if (group.usr() == null) {
            element = group.utd().ᜧ();
        }
        else {
            element = group.usr();
        }
        if (element != null) {
            CopyChartElement(element, entry.ᜅ());
        }
        if (group.ute() == null) {
            run = group.utd().qwn();
        }
        else {
            run = group.ute();
        }
        if (run != null) {
            WriteRun(run, entry.ᜇ());
        }
        packet = group.ᝉ();
        if (packet != null) {
            WriteStyledElement(packet, entry.ᜈ(), group.ᝍ());
        }
        entry.ᜈ(group.ᜏ());
    }

    /// <summary>
    /// Fills the entry for one index of the group. If group.ᜆ() has an item at that index, each
    /// part falls back in three steps: item, then group, then group.utd(). For example, if
    /// item.mty() and group.ust() are both null, the container comes from group.utd().ᜊ(). The
    /// packet falls back only from item to group. With no item, the code follows the group-level
    /// path of the two-argument overload, but assigns entry.ᜈ first.
    /// </summary>
    private void CopyNodeProperties(ColorGroup group, CellEntry entry, int index) {
        sprỀ item;
        ContainerNode container;
        ChartElement element;
        sprẝ run;
        Packet packet;
        item = group.ᜆ().ᜆ(index);
        if (item != null) {
            entry.ᜈ(item.ᜀ());
            // The float value is written only when item.mtw() is false. The double from ᜑ() is
            // narrowed by the cast.
            if (!item.mtw()) {
                entry.ᜀ((float)item.ᜑ());
            }
            if (item.mty() == null) {
                container = group.ust();
            }
            else {
                container = item.mty();
            }
            if (container == null) {
                container = group.utd().ᜊ();
            }
            if (container != null) {
                CopyShapeFormat(container, entry.ᜆ());
            }
            if (item.ᜇ() == null) {
                element = group.usr();
            }
            else {
                element = item.ᜇ();
            }
            if (element == null) {
                element = group.utd().ᜧ();
            }
            if (element != null) {
                CopyChartElement(element, entry.ᜅ());
            }
            if (item.ᜎ() == null) {
                run = group.ute();
            }
            else {
                run = item.ᜎ();
            }
            if (run == null) {
                run = group.utd().qwn();
            }
            if (run != null) {
                WriteRun(run, entry.ᜇ());
            }
            if (item.ᜃ() == null) {
                packet = group.ᝉ();
            }
            else {
                packet = item.ᜃ();
            }
            if (packet != null) {
                WriteStyledElement(packet, entry.ᜈ(), group.ᝍ());
            }
        }
        else {
            entry.ᜈ(group.ᜏ());
            container = group.ust();
            if (container == null) {
                container = group.utd().ᜊ();
            }
            if (container != null) {
                CopyShapeFormat(container, entry.ᜆ());
            }
            element = group.usr();
            if (element == null) {
                element = group.utd().ᜧ();
            }
            if (element != null) {
                CopyChartElement(element, entry.ᜅ());
            }
            run = group.ute();
            if (run == null) {
                run = group.utd().qwn();
            }
            if (run != null) {
                WriteRun(run, entry.ᜇ());
            }
            packet = group.ᝉ();
            if (packet != null) {
                WriteStyledElement(packet, entry.ᜈ(), group.ᝍ());
            }
        }
    }

    /// <summary>
    /// Copies font and color from sheet.ᜯ() into output.ᜎ(), then two more values taken from
    /// sheet.jea().
    /// </summary>
    private void SyncViewport() {
        CopyFontColor((BlockElement)sheet.ᜯ(), output.ᜎ());
        output.ᜎ().ᜀ(sheet.jea().ញ());
        output.ᜎ().ᜁ(sheet.jea().eoi());
    }

    /// <summary>
    /// Copies the block from sheet.jel() into output, then its four values, then the ᝍ flag. While
    /// loaded, it can afterwards overwrite those four values with a second set.
    /// </summary>
    private void SyncLayerState() {
        CopyFontColor((BlockElement)sheet.jel(), output.__n01485efd6a05ab365aec7ee8());
        // Both bits with values 8 and 16 must be set in sheet.ᝈ(). With only 8 set, 8 & 24 gives
        // 8, so the values are not copied.
        if ((sheet.ᝈ() & 24) == 24) {
            output.__n01485efd6a05ab365aec7ee8().ᜂ(sheet.jel().jbk());
            output.__n01485efd6a05ab365aec7ee8().ᜃ(sheet.jel().ᝎ());
            output.__n01485efd6a05ab365aec7ee8().ᜀ(sheet.jel().ᜌ());
            output.__n01485efd6a05ab365aec7ee8().ᜁ(sheet.jel().ᜍ());
        }
        output.ᜀ(sheet.jel().ᝍ());
        // Runs only when isLoaded and ᝍ() are both true, and jbd() or ᝑ() is false. Because it
        // runs after the block above, these calls write last to the same setters.
        if (isLoaded && sheet.jel().ᝍ()) {
            if (!sheet.jel().jbd() || !sheet.jel().ᝑ()) {
                output.__n01485efd6a05ab365aec7ee8().ᜃ(false);
                output.__n01485efd6a05ab365aec7ee8().ᜂ(sheet.jel().ᜄ());
                output.__n01485efd6a05ab365aec7ee8().ᜃ(sheet.jel().ᜀ());
                output.__n01485efd6a05ab365aec7ee8().ᜀ(sheet.jel().ᜁ());
                output.__n01485efd6a05ab365aec7ee8().ᜁ(sheet.jel().ᜅ());
            }
        }
    }

    /// <summary>
    /// Copies four blocks from the sheet into output. It then walks sheet.jco by index, and for
    /// each item that passes BoundsHelper.ᜃ and has ᜮ() false, it writes ThemeColors.ᜃ.
    /// </summary>
    private void SyncChildren() {
        int m;
        CopyFontColor((BlockElement)sheet.jem(), output.ᜆ());
        CopyFontColor((BlockElement)sheet.jen(), output.ᜈ());
        CopyFontColor((BlockElement)sheet.ᜑ(), output.ᜇ());
        CopyFontColor((BlockElement)sheet.jeo(), output.ᜉ());
        m = 0;
        while (m < sheet.jco.Count) {
            sprứ item;
            item = sheet.jco.ᜀ(m);
            // item.ᜅ() chooses the target: output.ᜇ() when true, output.ᜆ() when false. These
            // writes come after the CopyFontColor calls above.
            if (BoundsHelper.ᜃ(item.ᜰ())) {
                if (item.ᜅ()) {
                    if (item.ᜮ() == false) {
                        output.ᜇ().ᜀ(ThemeColors.ᜃ);
                    }
                }
                else {
                    if (item.ᜮ() == false) {
                        output.ᜆ().ᜀ(ThemeColors.ᜃ);
                    }
                }
            }
            m++;
        }
        // The extra block from sheet.ᜐ() is copied only for sheets that IsSpecialKind accepts.
        if (IsSpecialKind(sheet)) {
            CopyFontColor((BlockElement)sheet.ᜐ(), output.ᜊ());
        }
    }

    /// <summary>
    /// Copies a cell record's settings into the writer. Several values come in pairs: a flag is
    /// written first, and the paired value only when that flag is false, so a value is never sent
    /// alongside a set flag.
    /// </summary>
    private void CopyStyle(CellRecord2 record, StyleWriter2 writer) {
        writer.ᜃ(record.ᜤ());
        writer.ᜀ(record.jzp);
        writer.ᜀ(record.kbr());
        // Only when not loaded and the fill kind is FillKind2.ᜂ is the flag forced to true.
        // Otherwise it is not written here.
        if (!isLoaded && record.kbh() == FillKind2.ᜂ) {
            writer.ᜀ(true);
        }
        if (record.kbm() != null) {
            CopyFontColor(record.ᜱ(), writer.ᜁ());
        }
        writer.ᜀ(ValueConverter3.ᜀ(record.kbv()));
        // The group of four orientation-related values is skipped entirely when the orientation is
        // Orientation.ᜁ.
        if (record.kbv() != Orientation.ᜁ) {
            writer.ᜄ(record.ᜆ());
            if (!record.ᜆ()) {
                writer.ᜀ(ValueConverter3.ᜀ(record.ᜢ()));
            }
            writer.ᜁ(ValueConverter3.ᜀ(record.ᜠ()));
            writer.ᜂ(ValueConverter3.ᜀ(record.kbw()));
        }
        writer.ᜀ(ValueConverter3.ᜀ(record.kbp()));
        // kbo() is written only for sprᾡ.ᜂ. For the enum value whose underlying number is 0, a
        // constant 1.0 is written, but only when ᜯ() is true.
        if (record.kbp() == sprᾡ.ᜂ) {
            writer.ᜀ(record.kbo());
        }
        else {
            if ((int)record.kbp() == 0 && record.ᜯ()) {
                writer.ᜀ(1d);
            }
        }
        writer.ᜁ(record.ᜯ());
        writer.ᜁ(record.ᜣ());
        writer.ᜂ(record.kbq());
        writer.ᜈ(record.ᜮ());
        if (!record.ᜮ()) {
            writer.ᜂ(RoundToPrecision(record.ᜌ()));
        }
        writer.ᜉ(record.kbl());
        if (!record.kbl()) {
            writer.ᜄ(RoundToPrecision(record.ᜥ()));
        }
        writer.ᜇ(record.ᜉ());
        if (!record.ᜉ()) {
            // The value may be a boxed DateTime, which is converted with a setting reached through
            // the sheet chain. Any other value is unboxed as double, so it must be a boxed double
            // or the cast throws InvalidCastException.
            if ((record.ᜂ() is System.DateTime)) {
                writer.ᜃ(DateConverter.ᜀ((System.DateTime)record.ᜂ(), sheet.jef().ᜃ().ᜯ().ᝅ().ᜧ().mcx()));
            }
            else {
                writer.ᜃ(RoundToPrecision((double)record.ᜂ()));
            }
        }
        writer.ᜆ(record.ᜎ());
        if (!record.ᜎ()) {
            if ((record.ᜨ() is System.DateTime)) {
                writer.ᜅ(DateConverter.ᜀ((System.DateTime)record.ᜨ(), sheet.jef().ᜃ().ᜯ().ᝅ().ᜧ().mcx()));
            }
            else {
                writer.ᜅ(RoundToPrecision((double)record.ᜨ()));
            }
        }
        // When the record has no element, the writer's element gets Alignment2.ᜀ instead, so it is
        // always set.
        if (record.kbx() != null) {
            CopyChartElement(record.ᜐ(), writer.ᜋ());
        }
        else {
            writer.ᜋ().ᜀ(Alignment2.ᜀ);
        }
        if (record.kby() != null) {
            CopyChartElement(record.kbz(), writer.ᜌ());
        }
        else {
            writer.ᜌ().ᜀ(Alignment2.ᜀ);
        }
        if (record.ᜫ() != null) {
            // Rich-text runs are applied only when ntp() is a non-empty string or ntq() is true. A
            // null or "" text with ntq() false writes nothing.
            if ((record.ᜰ().ntp() != null && record.ᜰ().ntp() != "") || record.ᜰ().ntq()) {
                ApplyRichTextRuns(record.ᜰ(), writer.__nf49f21b85715087a7275ff65(), false);
            }
        }
        // This whole block, including the cell value, is written only when record.ᜦ() is true.
        if (record.ᜦ()) {
            writer.ᜀ(ValueConverter3.ᜀ(record.kbn()));
            writer.ᜁ(ValueConverter3.ᜀ(record.ᜡ()));
            writer.ᜀ(ValueConverter3.ᜀ(record.ᜭ()));
            writer.ᜅ(record.ᜩ());
            if (!record.ᜩ()) {
                writer.ᜀ(record.ᜏ());
            }
            writer.ᜁ(record.kbs());
            if (record.ᜟ() != null) {
                WriteCellValue(record, record.ᜁ(), writer.__n8e460346e8391531988bbcb9());
            }
        }
        // Nothing is written for the enum value 0. Otherwise kbu() decides whether the flag is
        // true, with a block copy, or false.
        if ((int)record.kbt() != 0) {
            writer.ᜟ().ᜀ(ValueConverter3.ᜀ(record.kbt()));
            if (record.kbu()) {
                writer.ᜟ().ᜀ(true);
                CopyFontColor(record.ᜈ(), writer.ᜟ());
            }
            else {
                writer.ᜟ().ᜀ(false);
            }
        }
    }

    /// <summary>
    /// Sets the output flag from sheet.jes(). When the flag is true and sheet.jep() is non-null, it
    /// copies the shape returned by sheet.ᜭ() into output.ᜐ().
    /// </summary>
    private void ApplyPlacement() {
        ShapeNode shape;
        spr⃗ kind;
        sprẑ placement;
        if (sheet.jes()) {
            output.ᜄ(true);
            if (sheet.jep() != null) {
                shape = sheet.ᜭ();
                placement = output.ᜐ();
                placement.ᜀ(shape.ᜃ());
                CopyFontColor((BlockElement)shape, placement.ᜀ());
                placement.ᜀ(ValueConverter3.ᜀ(shape.ᜅ()));
                placement.ᜀ().ᜂ(shape.ᝑ());
                placement.ᜀ().ᜀ(shape.ᝅ());
                placement.ᜀ().ᜁ(shape.jbf());
                // Only when not loaded, for kind spr⃗.ᜄ, and only if the placement flag is still
                // false while both jel().ᝑ() and jel().jbd() are true, is it set to true.
                if (!isLoaded) {
                    kind = shape.ᜅ();
                    if (kind == spr⃗.ᜄ && !placement.ᜀ().ᜉ() && sheet.jel().ᝑ() && sheet.jel().jbd()) {
                        placement.ᜀ().ᜀ(true);
                    }
                }
                // ᝑ() was written at the ᜂ setter above. When it is false, two explicit values
                // follow.
                if (!shape.ᝑ()) {
                    placement.ᜀ().ᜀ(shape.ᜌ());
                    placement.ᜀ().ᜁ(shape.ᜍ());
                }
                // Effect colors are collected only when shape.ᜆ() is non-null. CollectColors reads
                // sheet.ᜭ() and output.ᜐ() again rather than taking them as arguments.
                if (shape.ᜆ() != null) {
                    this.CollectColors();
                }
            }
        }
        else {
            output.ᜄ(false);
        }
    }

    /// <summary>
    /// Runs once per effect in shape.ᜂ(). Each effect gets the sink that placement.Ⴣ() returns for
    /// its key, and the sink receives a font, a color when one is set, and effect.ᜅ().
    /// </summary>
    private void CollectColors() {
        ShapeNode shape;
        sprẑ placement;
        int m;
        Effect effect;
        ColorSink sink;
        System.Drawing.Color color;
        System.Drawing.Color opaque;
        shape = sheet.ᜭ();
        placement = output.ᜐ();
        m = 0;
        while (m < shape.ᜂ().Count) {
            effect = shape.ᜂ().ᜂ(m);
            sink = placement.ᜃ().ᜀ(effect.ᜁ());
            sink.ᜀ(CreateFontFromStyle(effect.ᜆ()));
            color = effect.ᜆ().lhx();
            // An empty color is skipped, so the sink keeps whatever color it had.
            if (color.IsEmpty == false) {
                if (effect.ᜆ().lhx().A != 0) {
                    sink.ᜀ(effect.ᜆ().lhx());
                }
                else {
                    opaque = effect.ᜆ().lhx();
                    sink.ᜀ(System.Drawing.Color.FromArgb(opaque.ToArgb() | unchecked((int)0xff000000)));
                }
            }
            sink.ᜀ(effect.ᜅ());
            m++;
        }
    }

    /// <summary>
    /// Writes sheet.ᜅ() to output. Only when it is true does it copy the size source's block, font,
    /// color and four values into output.ᜏ().
    /// </summary>
    private void SyncPosition() {
        SizeSource source;
        SizeWriter writer;
        System.Drawing.Color color;
        output.ᜃ(sheet.ᜅ());
        if (sheet.ᜅ()) {
            source = sheet.ᜟ();
            writer = output.ᜏ();
            CopyFontColor(source.ᜀ(), writer.ᜂ());
            // Font and color are written when source.ᜆ() is non-null or source.ᜇ() differs from
            // -1. An empty color is then skipped, and any other color goes through ToOpaqueColor.
            if (source.ᜆ() != null || source.ᜇ() != -1) {
                writer.ᜀ(CreateFontFromStyle(source.ᜌ()));
                color = source.ᜌ().lhx();
                if (color.IsEmpty == false) {
                    writer.ᜀ(ToOpaqueColor(source.ᜌ().lhx()));
                }
            }
            writer.ᜂ(source.ᜉ());
            writer.ᜀ(source.ᜁ());
            writer.ᜃ(source.ᜃ());
            writer.ᜁ(source.ᜅ());
        }
    }
}
