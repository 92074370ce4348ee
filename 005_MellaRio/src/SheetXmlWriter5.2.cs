/*
 * Writes parts of a worksheet's XML through an XmlTextWriter, reading data from the shared
 * worksheet field. Every element and attribute name comes from spr.b, called with a literal and a
 * key set locally in each method. WriteTableItems copies pre-rendered fragments as they are.
 * WriteEntryCollection and WriteSheetProperties each write one wrapper element, and only when
 * there is data for it. WriteRecordGroup writes one element for a layout, then calls WriteRecord
 * once per item with bounds derived from the layout's range.
 */
using spr = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;
using System.Collections;
using System.Xml;
using System;

internal partial class SheetXmlWriter5
{
    /// <summary>
    /// Everything goes out through WriteRaw, so the writer neither escapes nor checks nesting, and
    /// the item.saq and aypk strings must already be well-formed XML. Three fixed fragments go
    /// before the aypi items and three after them. The aypk strings follow with no framing. Nothing
    /// is written when worksheet.lnd is null or both lists are empty.
    /// </summary>
    void WriteTableItems(XmlTextWriter writer)
    {
        ArrayList items;
        int i;
        TextItem item;
        ArrayList entries;
        int j;
        int key = 5;
        // The frame is written only when aypi has items, so an empty list produces no empty
        // wrapper.
        if (worksheet.lnd != null && worksheet.lnd.aypi.Count > 0)
        {
            items = worksheet.lnd.aypi;
            writer.WriteRaw(spr.b("īƎƇẚἽᾯῑ", key));
            writer.WriteRaw(spr.b("ÂĚáẂἹᾷῩ", key));
            writer.WriteRaw(spr.b("ēƐẼἸῩ‡", key));
            for (i = 0; i < items.Count; i++)
            {
                // The cast throws InvalidCastException if the list holds anything other than a
                // TextItem.
                item = (TextItem)items[i];
                writer.WriteRaw(item.saq);
            }
            writer.WriteRaw(spr.b("ÂœīẐἶᾪ‣", key));
            writer.WriteRaw(spr.b("âīġẂἸᾬỴ", key));
            writer.WriteRaw(spr.b("Ảįġẙᾱ›", key));
        }
        // This block is independent of the one above, so aypk entries are still written when aypi
        // is empty.
        if (worksheet.lnd != null && worksheet.lnd.aypk.Count != 0)
        {
            entries = worksheet.lnd.aypk;
            for (j = 0; j < entries.Count; j++)
            {
                writer.WriteRaw((string)entries[j]);
            }
        }
        return;
    }
    /// <summary>
    /// The wrapper is written as soon as lqv() returns any entries. Each entry is cast to CellColor
    /// by the foreach and gets a child only when its aadu() list is non-empty, so the wrapper can
    /// end up with no children.
    /// </summary>
    void WriteEntryCollection(XmlTextWriter writer)
    {
        DefinedNameCollection names;
        string segments;
        int key = 6;
        names = worksheet.lqv();
        if (names.Count > 0)
        {
            writer.WriteStartElement(spr.b("ễƉġẅἻᾴ῜", key));
            foreach (CellColor entry in names)
            {
                if (entry.aadu() != null && entry.aadu().Count > 0)
                {
                    writer.WriteStartElement(spr.b("", key));
                    // The attribute is left out when aadr() is 0; otherwise spr5480.aucc formats
                    // the value as an int.
                    if (entry.aadr() != 0)
                        writer.WriteAttributeString(spr.b("ễƈĮẮḞᾶ", key), spr5480.aucc((int)entry.aadr()));
                    // The whole aadu() list, starting at index 0 and covering Count items, becomes
                    // a single attribute value.
                    segments = CodeTranslator.JoinSegmentsReversed(entry.aadu(), 0, entry.aadu().Count);
                    writer.WriteAttributeString(spr.b("Ỉƕġẚ῟", key), segments);
                    // aadq() is always written, while aadw() is added only when non-null.
                    writer.WriteAttributeString(spr.b("ỉ‟ĨẈἽᾱ΄", key), entry.aadq());
                    if (entry.aadw() != null)
                        writer.WriteAttributeString(spr.b("ỈƕĦẜḂ឵λῳὍ", key), entry.aadw());
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        return;
    }
    /// <summary>
    /// Writes one element from worksheet.lnz(), and nothing at all when that returns null.
    /// Protection attributes come first, then one attribute per option flag, each written only in
    /// one state of its flag. Most flags are written when true, but qll, qlo, qlp, qlb and qls are
    /// written when false. Each flag attribute uses the same spr.b result for its name and its
    /// value.
    /// </summary>
    void WriteSheetProperties(XmlTextWriter writer)
    {
        EncodedName protection;
        SheetOptions2 options;
        int key = 19;
        options = worksheet.lnz();
        if (options != null)
        {
            writer.WriteStartElement(spr.b("®ơĬậḢἼᾰῆ", key));
            if (options.qkj != null)
            {
                protection = options.qkj;
                // When arcr is set, four attributes are written: arcr as text, arcs and arct as
                // Base64, and arcu through anil. ToBase64String throws ArgumentNullException if
                // arcs or arct is null. Without arcr, a single code attribute is written, and only
                // when GetCode() is nonzero.
                if (protection.arcr != null)
                {
                    writer.WriteAttributeString(spr.b("ễƉġẅἻᾴ῝", key), protection.arcr);
                    writer.WriteAttributeString(spr.b("ỉॾęạἿᾴῐ", key), Convert.ToBase64String(protection.arcs));
                    writer.WriteAttributeString(spr.b("ịǺĩấἻᾺ", key), Convert.ToBase64String(protection.arct));
                    writer.WriteAttributeString(spr.b("Ịǿįạἵ΅έ", key), CodeTranslator.anil(protection.arcu));
                }
                else if (protection.GetCode() != 0)
                    writer.WriteAttributeString(spr.b("ṏƆėẩἿᾯῆ", key), spr5480.aucc(protection.GetCode()));
            }
            if (!options.qll())
                writer.WriteAttributeString(spr.b("®›ġợἾ\u1fc2\u1fdf", key), spr.b("®›ġợἾ\u1fc2\u1fdf", key));
            if (!options.qlo())
                writer.WriteAttributeString(spr.b("ẻƚĩầἭᾺῆ\u2005‽", key), spr.b("ẻƚĩầἭᾺῆ\u2005‽", key));
            if (!options.qlp())
                writer.WriteAttributeString(spr.b("Ƈƚ\u1fec", key), spr.b("Ƈƚ\u1fec", key));
            if (options.qkw())
                writer.WriteAttributeString(spr.b("[ƗĮợίἾ", key), spr.b("[ƗĮợίἾ", key));
            if (options.qla())
                writer.WriteAttributeString(spr.b("ụƄĮắἲᾹῬ", key), spr.b("ụƄĮắἲᾹῬ", key));
            if (options.qkn())
                writer.WriteAttributeString(spr.b("ẰƆėầἭᾯῑ\u2005", key), spr.b("ẰƆėầἭᾯῑ\u2005", key));
            if (options.qlf())
                writer.WriteAttributeString(spr.b("ĝƁẶẮἬ῍", key), spr.b("ĝƁẶẮἬ῍", key));
            if (options.qli())
                writer.WriteAttributeString(spr.b("ĽƛĝỘἶᾺῢ", key), spr.b("ĽƛĝỘἶᾺῢ", key));
            if (options.qkr())
                writer.WriteAttributeString(spr.b("ẻƌġạ", key), spr.b("ẻƌġạ", key));
            if (options.qkm())
                writer.WriteAttributeString(spr.b("ẩƌĮầἶᾭ", key), spr.b("ẩƌĮầἶᾭ", key));
            if (options.qkl())
                writer.WriteAttributeString(spr.b("đƛġặἵᾲ", key), spr.b("đƛġặἵᾲ", key));
            if (!options.qlb())
                writer.WriteAttributeString(spr.b("Ƈ‛ĦᲚἼ", key), spr.b("Ƈ‛ĦᲚἼ", key));
            if (options.qle())
                writer.WriteAttributeString(spr.b("ẹƁẶẵἹᾳῢ\u2061", key), spr.b("ẹƁẶẵἹᾳῢ\u2061", key));
            if (options.qks())
                writer.WriteAttributeString(spr.b("ẲƚĩữἺᾮ\u2062\u200f", key), spr.b("ẲƚĩữἺᾮ\u2062\u200f", key));
            if (options.qlj())
                writer.WriteAttributeString(spr.b("ẹƌġạ", key), spr.b("ẹƌġạ", key));
            if (!options.qls())
                writer.WriteAttributeString(spr.b("Ƈƚ\u1fec", key), spr.b("Ƈƚ\u1fec", key));
            writer.WriteEndElement();
        }
        return;
    }
    /// <summary>
    /// This method is static and reads only its arguments, not the worksheet field. The sealed and
    /// wrapped flags and the optional adwe text are attributes of the layout element. Every item
    /// element is written inside that element.
    /// </summary>
    internal static void WriteRecordGroup(XmlTextWriter writer, LineLayout layout)
    {
        CellBounds range;
        CellBounds bounds;
        int key = 12;
        writer.WriteStartElement(spr.b("§ƈęầἴ΅έ\u0378", key));
        if (layout.IsSealed())
            writer.WriteAttributeString(spr.b("§ƈęầἴ΅έ\u0378", key), spr.b("§ƈęầἴ΅έ\u0378", key));
        if (layout.IsWrapped())
            writer.WriteAttributeString(spr.b("§ƈęầἴ΅έ\u0378", key), spr.b("§ƈęầἴ΅έ\u0378", key));
        range = layout.Range();
        writer.WriteAttributeString(spr.b("§ƈęầἴ΅έ\u0378", key), CodeTranslator.angx(range));
        // adwe is written only when it is neither null nor empty.
        if (layout.adwe != null && layout.adwe != "")
            writer.WriteAttributeString(spr.b("§ƈęầἴ΅έ\u0378", key), layout.adwe);
        foreach (ParsedOperand operand in layout.Items())
        {
            // Each item's bounds start from default, so any fields of CellBounds not set below
            // stay zero.
            bounds = default(CellBounds);
            // Wrapped items take one position on the Left/aeer pair and the full range on the
            // aees/Bottom pair; unwrapped items are the reverse. For example, with range Left 2,
            // aeer 5, aees 10, Bottom 20 and Position 7, an unwrapped item gives 2, 5, 7, 7 and a
            // wrapped item gives 7, 7, 10, 20.
            if (layout.IsWrapped())
            {
                bounds.Left = operand.Position();
                bounds.aeer = operand.Position();
                bounds.aees = range.aees;
                bounds.Bottom = range.Bottom;
            }
            else
            {
                bounds.Left = range.Left;
                bounds.aeer = range.aeer;
                bounds.aees = operand.Position();
                bounds.Bottom = operand.Position();
            }
            WriteRecord(writer, operand, bounds);
        }
        writer.WriteEndElement();
        return;
    }
    /// <summary>
    /// Writes one element per operand. The kind decides which extra attributes appear: kinds not
    /// listed in the switch add none. The bounds attribute is always written last.
    /// </summary>
    static void WriteRecord(XmlTextWriter writer, ParsedOperand operand, CellBounds bounds)
    {
        RunKind kind;
        int key = 9;
        writer.WriteStartElement(spr.b("ỉƊĜẕģἾᾰῐ΅", key));
        if (operand.Scope() == FormatFlag.USE_DWG_MODEL)
            writer.WriteAttributeString(spr.b("ỉƊĜẕģἾᾰῐ΅", key), spr.b("ỉƊĜẕģἾᾰῐ΅", key));
        kind = operand.Kind();
        switch (kind)
        {
            case RunKind.TO_LAYER:
                // TO_LAYER uses the operand's text when it is non-empty and otherwise writes a
                // fixed fallback value.
                if (operand.Text() != null && operand.Text() != "")
                    writer.WriteAttributeString(spr.b("»ƐĖẏἾᾧ῱", key), operand.Text());
                else
                    writer.WriteAttributeString(spr.b("»ƐĖẏἾᾧ῱", key), spr.b("ọƄĮắἲᾲ\u1ffb", key));
                break;
            case RunKind.TO_CONTAINING_FEATURE:
                writer.WriteAttributeString(spr.b("ọƄĮắἲᾲ\u1ffb", key), spr.b("ọƄĮắἲᾲ\u1ffb", key));
                writer.WriteAttributeString(spr.b("ọƄĮắἲᾲ\u1ffb", key), CodeTranslator.anil(operand.Extent()));
                break;
            case RunKind.TO_CONTAINING_FEATURE_LAYER:
                writer.WriteAttributeString(spr.b("ọƄĮắἲᾲ\u1ffb", key), spr.b("ọƄĮắἲᾲ\u1ffb", key));
                writer.WriteAttributeString(spr.b("ọƄĮắἲᾲ\u1ffb", key), CodeTranslator.anil(operand.Extent()));
                break;
            case RunKind.FROM_LAYER:
                writer.WriteAttributeString(spr.b("ọƄĮắἲᾲ\u1ffb", key), spr.b("ọƄĮắἲᾲ\u1ffb", key));
                writer.WriteAttributeString(spr.b("ọƄĮắἲᾲ\u1ffb", key), CodeTranslator.angx(operand.Table()));
                // An Index of -1 means no index attribute is written.
                if (operand.Index() != -1)
                    writer.WriteAttributeString(spr.b("ỉƊĜẕģἾᾰῐ΅", key), CodeTranslator.anil(operand.Index()));
                break;
        }
        // The bounds passed in by WriteRecordGroup are formatted with the same angx call used for
        // the layout's range.
        writer.WriteAttributeString(spr.b("ễƉġẅἻᾴ", key), CodeTranslator.angx(bounds));
        writer.WriteEndElement();
        return;
    }
}
