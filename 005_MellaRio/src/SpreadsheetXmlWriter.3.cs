/*
 * Serializes cell formula data to XML through an XmlTextWriter, choosing which child elements and
 * values to emit from the token kind of each cell. WriteCell is the main path: it opens a cell
 * element, writes identifiers and content, then calls the formatting, style, chart, row, item,
 * source and root writers as eight flags derived from the kind allow, and closes the element.
 * WriteAllItems and WriteSourceItem each wrap one ByteStreamWriter in its own element, and
 * FormatFormulaText normalizes formula text. Each method shown that starts an element ends it
 * before returning.
 */
using System.Xml;

internal partial class SpreadsheetXmlWriter {
    /// <summary>
    /// The flags are computed once from the kind so every later section tests the same
    /// classification; order is written as a second value right after the cell's own atbe() value.
    /// </summary>
    private void WriteCell(System.Xml.XmlTextWriter writer, CellFormulaData data, int order) {
        TokenKind kind = data.atcv().ajrk();
        bool firstFlag = CharClassifier.alkh(kind) || CharClassifier.alkk(kind);
        bool secondFlag = CharClassifier.alko(kind) || CharClassifier.aljy(kind);
        bool thirdFlag = CharClassifier.alkd(kind) || CharClassifier.alkn(kind);
        bool fourthFlag = CharClassifier.alka(kind);
        bool fifthFlag = CharClassifier.alkl(kind);
        bool sixthFlag = ValueFormatter.amdx(kind);
        bool seventhFlag = CharClassifier.aljz(kind);
        bool eighthFlag = CharClassifier.alkc(kind);
        CharClassifier.alkf(kind);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), null);
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.amen(data.atbe()));
        WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.amen(order));
        WriteCellContent(writer, data);
        // For ExtendedA and ExtendedB kinds, fkq runs on the ater() object before it is passed to
        // WriteChartElement, so the chart element reflects that object after the call.
        if (kind == TokenKind.ExtendedA || kind == TokenKind.ExtendedB) {
            data.ater().fkq();
        }
        WriteChartElement(writer, data.ater());
        // The ated() value is also the baseline the extension-item loop below compares against, so
        // an item repeats it only when it differs.
        if (thirdFlag) {
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.amen(data.ated()));
        }
        if (firstFlag || seventhFlag) {
            // One of two fixed values is chosen by atbl().oie(); when that holds and khn is set,
            // khn is written with WriteRaw, which does no escaping, so it must already be
            // well-formed XML.
            WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), data.atbl().oie() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            if (data.atbl().oie() && data.ataf.khn != null) {
                writer.WriteRaw(data.ataf.khn);
            }
        }
        // WriteFormatting has its own early exits, so passing this test does not guarantee any
        // output.
        if (firstFlag || fourthFlag) {
            WriteFormatting(writer, data);
        }
        // The null check is on atda(), while the style itself is built from atcy() and atcm().
        if ((secondFlag || fifthFlag || sixthFlag) && data.atda() != null) {
            WriteCellStyle(writer, data.atcy(), data.atcm(), data);
        }
        // Each extension item not skipped by aahw() gets its own child element. Under the third
        // flag, aaht() is written only when it differs from the cell's ated(): with ated 3, an
        // item with 3 writes nothing and one with 5 writes 5.
        if (data.atbj() != null) {
            ItemList items = data.atbf();
            for (int index = 0; index < items.jyx(); index++) {
                ExtensionItem item = items.jyt(index);
                if (item.aahw()) {
                    continue;
                }
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), null);
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.amen(item.aahg));
                if (thirdFlag && item.aaht() != data.ated()) {
                    WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.amen(item.aaht()));
                }
                if (firstFlag) {
                    WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), item.aahz().oie() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                }
                WriteChartElement(writer, item.aaio());
                if ((secondFlag || fifthFlag || sixthFlag) && item.aaic() != null) {
                    WriteCellStyle(writer, item.aaib(), item.aahs(), item);
                }
                writer.WriteEndElement();
            }
        }
        // The element tree is written for every kind, between the extension items and the
        // kind-specific sections that follow.
        WriteElementTree(writer, data);
        // Rows and the atdi() item are skipped for third- and sixth-flag kinds; an empty row list
        // or an item whose type is ItemType.None also writes nothing.
        if (!thirdFlag && !sixthFlag) {
            if (data.atck() != null && data.atcj().Count > 0) {
                WriteRows(writer, data.atcj());
            }
            if (data.atdj() != null && data.atdi().aqad() != ItemType.None) {
                WriteItem(writer, data.atdi());
            }
        }
        // Fifth-flag kinds write the atbz() item instead, under the same ItemType.None check.
        if (fifthFlag && data.atdh() != null && data.atbz().aqad() != ItemType.None) {
            WriteItem(writer, data.atbz());
        }
        // Without the fifth or seventh flag, the source and root writers are used; otherwise
        // atcg() and atcd() are wrapped directly, with true as the third argument only for atcg()
        // and false as the last argument for both.
        if (!fifthFlag && !seventhFlag) {
            WriteSourceItem(writer, data);
            WriteRootElement(writer, data);
        }
        else {
            if (data.atcg() != null) {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), null);
                WriteElement(writer, data.atcg(), true, false);
                writer.WriteEndElement();
            }
            if (data.atcd() != null) {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), null);
                WriteElement(writer, data.atcd(), false, false);
                writer.WriteEndElement();
            }
        }
        // Seventh-flag kinds add the atci() element and, when atcn() holds, a fixed name and value
        // pair.
        if (seventhFlag) {
            if (data.atci() != null) {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), null);
                WriteElement(writer, data.atci(), false, false);
                writer.WriteEndElement();
            }
            if (data.atcn()) {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
        }
        // Exactly one of two fixed values is written, chosen by atcl().
        if (secondFlag || fifthFlag) {
            if (data.atcl()) {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            else {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
        }
        // Written only when both flags hold, and skipped when amcy yields null for the atcp()
        // value.
        if (firstFlag && eighthFlag) {
            string text = ValueFormatter.amcy(data.atcp());
            if (text != null) {
                WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), text);
            }
        }
        // Closes the cell element opened at the start, after all child elements, keeping the
        // writer's nesting balanced.
        writer.WriteEndElement();
    }
    /// <summary>
    /// All four checks run before any element is started, so a failing one leaves no partial
    /// formatting element behind.
    /// </summary>
    private void WriteFormatting(System.Xml.XmlTextWriter writer, CellFormulaData data) {
        if (data.atbm() == null) {
            return;
        }
        if (data.atbl().oid() != ElementKind2.Standard) {
            return;
        }
        if (data.atbl().oif().azuy() != DataType.Manual) {
            return;
        }
        CellFormat2 format = data.atbl().oif().azvb();
        if (format.afhc()) {
            return;
        }
        FormatInfo info = format.afgy();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), null);
        // Each of these three tagged values is written only when its info flag is false.
        if (!info.hbc()) {
            WriteTaggedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        if (!info.hbj()) {
            WriteTaggedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        if (!info.hbh()) {
            WriteTaggedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        // The shape value is written for every shape; a second value follows only for
        // ShapeType2.Custom.
        string shapeText = ValueFormatter.amcy(info.hbd());
        WriteTaggedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), shapeText);
        if (info.hbd() == ShapeType2.Custom) {
            WriteTaggedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), ValueFormatter.amcy(info.hbe()));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Only the first item not skipped by atdg() is considered. If its atcg() is null, the loop
    /// still stops and nothing is written: for items [skipped, A with null atcg, B], B is never
    /// tried.
    /// </summary>
    private void WriteAllItems(System.Xml.XmlTextWriter writer) {
        ByteStreamWriter source = null;
        foreach (CellFormulaData item in context.rfo())
        {
            if (item.atdg())
            {
                continue;
            }
            source = item.atcg();
            break;
        }
        if (source == null)
        {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null);
        WriteElement(writer, source, true, false);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Nothing is written when the cell has no atcg() source. The last WriteElement argument here
    /// comes from ReferenceChecker.aqam against context.rfh(), unlike the fixed false used
    /// elsewhere.
    /// </summary>
    private void WriteSourceItem(System.Xml.XmlTextWriter writer, CellFormulaData data) {
        ByteStreamWriter source = data.atcg();
        if (source == null)
        {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null);
        bool isLocal = ReferenceChecker.aqam(source, context.rfh());
        WriteElement(writer, source, true, isLocal);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Returns null when the source has no text.
    /// </summary>
    private string FormatFormulaText(ByteStreamWriter source) {
        string text = source.__ne7f6c011776e8db7cd330b54();
        if (text == null)
        {
            return null;
        }
        // For Formula kinds without a '!' the text is given a fixed prefix. A leading '=' is
        // dropped first, so "=A1" and "A1" both become the prefix followed by "A1".
        if (source.__ne629fa6598d732768f7c726b() == ElementKind4.Formula && text.IndexOf('!') == -1)
        {
            if (text[0] != '=')
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + text;
            }
            else
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + text.Substring(1);
            }
        }
        // ameu is applied to every kind before the Value and ExistingReference handling.
        text = ValueFormatter.ameu(text);
        // Only Value and ExistingReference kinds can be wrapped; every other kind returns here.
        if (source.__ne629fa6598d732768f7c726b() != ElementKind4.Value && source.__ne629fa6598d732768f7c726b() != ElementKind4.ExistingReference)
        {
            return text;
        }
        // Text is wrapped only if it has a comma and starts with neither '(' nor '{'. "1,2" is
        // wrapped, while "(1,2)", "{1,2}" and "12" come back unchanged.
        if (text[0] == '(' || text.IndexOf(',') == -1 || text[0] == '{')
        {
            return text;
        }
        // The same fixed string used as the formula prefix is placed on both sides.
        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        return text;
    }
}
