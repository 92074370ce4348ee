/*
 * Gathers the distinct colors a workbook uses into a Color array. ToColorArray walks four sources
 * in turn: the fonts from tch, the entries from tev, the styles from teu, then every shape on each
 * sheet. It hands each object to the matching CollectColors overload, which recurses into nested
 * fonts, blocks, records and layers. All overloads append into one shared ArrayList through
 * AddUniqueColor, so the result keeps first-seen order and holds no two colors with the same RGB
 * value.
 */
using System.Collections;
using System.Drawing;

internal partial class ColorCollector
{
    internal static Color[] ToColorArray(WorkbookContext3 workbook)
    {
        // Shared accumulator passed down through every overload; only AddUniqueColor adds to it,
        // so it holds boxed Color values only, which the final unboxing copy relies on.
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < workbook.afos().tch().Count; i++)
        {
            FontInfo4 font = (FontInfo4)workbook.afos().tch()[i];
            ColorCollector.CollectColors(font, arrayList);
        }
        for (int i = 0; i < workbook.afos().tev().Count; i++)
        {
            // Entries from tev go through CollectEntryColors, which picks colors by fill kind,
            // while the teu styles below use the flag-gated overload.
            CellStyle2 entry = workbook.afos().tev().aazj(i);
            ColorCollector.CollectEntryColors(entry, arrayList);
        }
        for (int i = 0; i < workbook.afos().teu().Count; i++)
        {
            CellStyle2 style = workbook.afos().teu().agfm(i);
            ColorCollector.CollectColors(style, arrayList);
        }
        for (int sheetIndex = 0; sheetIndex < workbook.afos().Count; sheetIndex++)
        {
            ShapeCollection2 shapes = workbook.afos().tdj(sheetIndex).lpe();
            for (int j = 0; j < shapes.Count; j++)
            {
                ColorCollector.CollectColors(shapes.amnw(j), arrayList);
            }
        }
        // Copy out into a typed array; a workbook with no colors gives a zero-length array rather
        // than null.
        Color[] array = new Color[arrayList.Count];
        for (int j = 0; j < array.Length; j++)
        {
            array[j] = (Color)arrayList[j];
        }
        return array;
    }

    /// <summary>
    /// Always collects the font colors first, then chooses by state: when apdv is true both apch
    /// and apcn are added; otherwise a None kind adds nothing, Solid adds only apch, and any other
    /// kind adds both.
    /// </summary>
    internal static void CollectEntryColors(CellStyle2 entry, ArrayList colors)
    {
        ColorCollector.CollectColors(entry.apdg(), colors);
        if (entry.apdv())
        {
            ColorCollector.AddUniqueColor(colors, entry.apch());
            ColorCollector.AddUniqueColor(colors, entry.apcn());
            return;
        }
        ValueKind2 valueKind = entry.apcj();
        switch (valueKind)
        {
            case ValueKind2.None:
                return;
            case ValueKind2.Solid:
                ColorCollector.AddUniqueColor(colors, entry.apch());
                return;
        }
        ColorCollector.AddUniqueColor(colors, entry.apch());
        ColorCollector.AddUniqueColor(colors, entry.apcn());
    }

    /// <summary>
    /// Each color is gated by its own flag bit from apcb, so a style that sets only ForegroundColor
    /// contributes apch alone. The apdv branch can re-add apch and apcn already added under their
    /// flags; AddUniqueColor drops those repeats.
    /// </summary>
    internal static void CollectColors(CellStyle2 style, ArrayList colors)
    {
        if (style.apcb(CellFlag.Font))
        {
            ColorCollector.CollectColors(style.apdg(), colors);
        }
        if (style.apcb(CellFlag.ForegroundColor))
        {
            ColorCollector.AddUniqueColor(colors, style.apch());
        }
        if (style.apcb(CellFlag.BackgroundColor))
        {
            ColorCollector.AddUniqueColor(colors, style.apcn());
        }
        if (style.apdv())
        {
            ColorCollector.AddUniqueColor(colors, style.apch());
            ColorCollector.AddUniqueColor(colors, style.apcn());
        }
    }

    internal static void CollectColors(FontInfo4 font, ArrayList colors)
    {
        // Color.IsEmpty is true only for a default, unset Color, so a font with no assigned color
        // adds nothing, while an explicit black is still added.
        bool flag = !font.xrj().IsEmpty;
        if (flag)
        {
            ColorCollector.AddUniqueColor(colors, font.xrj());
        }
    }

    internal static void CollectColors(WorkbookContext2 shape, ArrayList colors)
    {
        // The casts to BlockContext select the block overload among the many CollectColors
        // overloads.
        ColorCollector.CollectColors((BlockContext)shape.rqd(), colors);
        ColorCollector.CollectColors((BlockContext)shape.rqc(), colors);
        ColorCollector.CollectColors((BlockContext)shape.rpe(), colors);
        shape.rqm();
        if (shape.rqb() != null)
        {
            ColorCollector.CollectColors((BlockContext)shape.rqb(), colors);
        }
        // Each of these five parts is visited only when its tzw check passes; rqi additionally
        // needs rqj to be non-null.
        if (shape.rqe().tzw())
        {
            ColorCollector.CollectColors(shape.rqe(), colors);
        }
        if (shape.rqf().tzw())
        {
            ColorCollector.CollectColors(shape.rqf(), colors);
        }
        if (shape.rqj() != null && shape.rqi().tzw())
        {
            ColorCollector.CollectColors(shape.rqi(), colors);
        }
        if (shape.rqh().tzw())
        {
            ColorCollector.CollectColors(shape.rqh(), colors);
        }
        if (shape.rqg().tzw())
        {
            ColorCollector.CollectColors(shape.rqg(), colors);
        }
        for (int num = 0; num < shape.rpz().Count; num++)
        {
            CellRecord3 record = shape.rpz().aksv(num);
            ColorCollector.CollectColors(record, colors);
        }
        // Shapes whose rpx kind is not an auto shape stop here, so rqz and rrd colors are
        // collected for auto shapes only.
        if (!ShapeCollection2.IsAutoShapeKind(shape.rpx()))
        {
            return;
        }
        if (shape.rqz() != null)
        {
            ColorCollector.CollectColors(shape.rqz(), colors);
        }
        if (shape.rrd() != null)
        {
            ColorCollector.CollectColors((ColorLayer)shape.rrd(), colors);
        }
    }

    internal static void CollectColors(ColorLayer layer, ArrayList colors)
    {
        // Collects the layer's own solid color through its AttrList view first, then the colors of
        // osa when it is present.
        ColorCollector.CollectColors((AttrList)layer, colors);
        bool flag = layer.osa != null;
        if (flag)
        {
            ColorCollector.CollectColors(layer.osa, colors);
        }
    }

    internal static void CollectColors(BorderStyle4 border, ArrayList colors)
    {
        // Each part is optional; a null part is skipped.
        bool flag = border.xxc() != null;
        if (flag)
        {
            ColorCollector.CollectColors(border.xxc(), colors);
        }
        flag = (border.xxn() != null);
        if (flag)
        {
            ColorCollector.CollectColors(border.xxn(), colors);
        }
    }

    internal static void CollectColors(CellRecord3 record, ArrayList colors)
    {
        // Nested records are visited in this order: the aukw block, aujp, aujs, then every item of
        // aujn.
        bool flag = record.aukw() != null;
        if (flag)
        {
            ColorCollector.CollectColors((BlockContext)record.aukw(), colors);
        }
        flag = (record.aujp() != null);
        if (flag)
        {
            ColorCollector.CollectColors(record.aujp(), colors);
        }
        flag = (record.aujs() != null);
        if (flag)
        {
            ColorCollector.CollectColors(record.aujs(), colors);
        }
        flag = (record.aujn() != null);
        if (flag)
        {
            // kha is an untyped list; each item is cast to CellRecord7, so an item of another type
            // would throw InvalidCastException.
            ArrayList items = record.aujn().kha;
            for (int i = 0; i < items.Count; i++)
            {
                CellRecord7 item = (CellRecord7)items[i];
                ColorCollector.CollectColors(item, colors);
            }
        }
    }

    internal static void CollectColors(CellRecord7 record, ArrayList colors)
    {
        bool flag = record.aben() != null;
        if (flag)
        {
            ColorCollector.CollectColors((BlockContext)record.aben(), colors);
        }
        flag = (record.abeh() != null);
        if (flag)
        {
            ColorCollector.CollectColors(record.abeh(), colors);
        }
        flag = (record.abef() != null);
        if (flag)
        {
            ColorCollector.CollectColors(record.abef(), colors);
        }
    }

    internal static void CollectColors(CellFormatSource source, ArrayList colors)
    {
        ColorCollector.CollectColors((BlockContext)source.tyv(), colors);
    }

    internal static void CollectColors(BlockContext block, ArrayList colors)
    {
        bool flag = block.rlc() != null;
        if (flag)
        {
            ColorCollector.CollectColors(block.__n2c624232cdd221771294dfbb(), colors);
        }
        flag = (block.rlb() != null);
        if (flag)
        {
            ColorCollector.CollectColors(block.rlb(), colors);
        }
        flag = (block.rkz() != null);
        if (flag)
        {
            ColorCollector.CollectColors(block.rkz(), colors);
        }
    }

    internal static void CollectColors(AttributeRecord record, ArrayList colors)
    {
        // Only records with argv true and argt false contribute argc; either check failing returns
        // without adding.
        if (!record.argv())
        {
            return;
        }
        if (record.argt())
        {
            return;
        }
        ColorCollector.AddUniqueColor(colors, record.argc());
    }

    internal static void CollectColors(AttrList list, ArrayList colors)
    {
        // Only a Solid fill mode adds orq; any other mode contributes nothing here.
        bool flag = list.ors() == CellAlignment2.Solid;
        if (flag)
        {
            ColorCollector.AddUniqueColor(colors, list.orq());
        }
    }

    /// <summary>
    /// Linear search over the list, so adding n colors costs on the order of n squared comparisons.
    /// </summary>
    internal static void AddUniqueColor(ArrayList colors, Color color)
    {
        for (int i = 0; i < colors.Count; i++)
        {
            // Masking with 0xFFFFFF keeps the RGB bytes and drops alpha: Color.FromArgb(128, 255,
            // 0, 0) matches an existing Color.Red (ARGB FF FF 00 00), so the semi-transparent red
            // is not added and the first-seen alpha wins.
            bool flag = (((Color)colors[i]).ToArgb() & 16777215) != (color.ToArgb() & 16777215);
            if (!flag)
            {
                return;
            }
        }
        colors.Add(color);
    }
}
