/*
 * Writes the XML for a chart's five border-like elements and for text styles through the shared
 * writer. WriteBorderStyles visits each element in a fixed order. For each element it writes, it
 * emits a node style, up to two line styles and a relation entry. Every style element takes a
 * fresh id from the shared idCounter and records that id in relationIds under a caller-chosen key,
 * so later output can refer to it. BuildTextStyles turns a style index and format text into a list
 * of style records, which WriteTextStyles then serializes as nested elements; the smaller helpers
 * write single elements whose attributes appear only when their values are set.
 */
using System;
using System.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// The order of the five blocks fixes the order of the written elements and of the ids they
    /// consume. Left and bottom go through WritePrimaryNodeStyle, the other three through
    /// WriteNodeStyle. Each block is skipped entirely when its tok() check is false.
    /// </summary>
    private void WriteBorderStyles()
    {
        ElementNode left = chart.LeftBorder;
        ElementNode top = chart.TopBorder;
        ElementNode diagonal = chart.DiagonalBorder;
        ElementNode bottom = chart.BottomBorder;
        ElementNode right = chart.RightBorder;

        if (left.tok())
        {
            WritePrimaryNodeStyle(left, fontKey);
            // Each of the two sub-formats is written only when its Direction is not
            // ColorMode2.None, so a block emits zero, one or two line styles, each recorded under
            // its own key.
            if (left.too().Direction() != ColorMode2.None)
                WriteLineStyle(left.too(), labelIdKey, true);
            if (left.tom().Direction() != ColorMode2.None)
                WriteLineStyle(left.tom(), valueIdKey, true);
            WriteRelationEntry(left.tof(), formulaKey);
        }

        // Unlike the other blocks, top is also written when CellTypeFormatter.abbv(currentCell) is
        // true, even if top.tok() is false.
        if (top.tok() || CellTypeFormatter.abbv(currentCell))
        {
            WriteNodeStyle(top, bodyIdKey);
            if (top.too().Direction() != ColorMode2.None)
                WriteLineStyle(top.too(), alignKey, true);
            if (top.tom().Direction() != ColorMode2.None)
                WriteLineStyle(top.tom(), fieldIdKey, true);
            WriteRelationEntry(top.tof(), pairIdKey);
        }

        if (diagonal.tok())
        {
            WriteNodeStyle(diagonal, borderKey);
            if (diagonal.too().Direction() != ColorMode2.None)
                WriteLineStyle(diagonal.too(), alignKey, true);
            if (diagonal.tom().Direction() != ColorMode2.None)
                WriteLineStyle(diagonal.tom(), fieldIdKey, true);
            WriteRelationEntry(diagonal.tof(), rowIdKey);
        }

        if (bottom.tok())
        {
            WritePrimaryNodeStyle(bottom, groupIdKey);
            if (bottom.too().Direction() != ColorMode2.None)
                WriteLineStyle(bottom.too(), footerIdKey, true);
            if (bottom.tom().Direction() != ColorMode2.None)
                WriteLineStyle(bottom.tom(), sizeIdKey, true);
            WriteRelationEntry(bottom.tof(), styleKey);
        }

        if (right.tok())
        {
            WriteNodeStyle(right, itemIdKey);
            if (right.too().Direction() != ColorMode2.None)
                WriteLineStyle(right.too(), noteIdKey, true);
            if (right.tom().Direction() != ColorMode2.None)
                WriteLineStyle(right.tom(), textIdKey, true);
            WriteRelationEntry(right.tof(), cellIdKey);
        }
    }

    /// <summary>
    /// The id is pre-incremented, so with idCounter at 4 the element gets IdConstants.aopx + 5.
    /// After the element is closed, the id is rebuilt from idCounter and stored under key. It
    /// therefore matches the element's own id only while the child writers leave idCounter
    /// unchanged.
    /// </summary>
    private void WritePrimaryNodeStyle(ElementNode node, string key)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), null, IdConstants.aopx + (++idCounter));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), null, namespaceValue);
        // Children are written in a fixed order: flag value, then fill built from node.tms() and
        // node.tnl(), then the language element.
        WriteFlagValueElement(node);
        WriteFillElement(node.tms().oho(), node.tnl(), node.tms().ohs());
        WriteLanguageElement(node.tmy().ajog());
        writer.WriteEndElement();
        relationIds.Add(key, IdConstants.aopx + idCounter);
    }

    /// <summary>
    /// Same shape as WritePrimaryNodeStyle, but the third attribute is typeValue instead of
    /// namespaceValue and the flag child comes from WriteFlagElement.
    /// </summary>
    private void WriteNodeStyle(ElementNode node, string key)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null, IdConstants.aopx + (++idCounter));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), null, typeValue);
        WriteFlagElement(node);
        WriteFillElement(node.tms().oho(), node.tnl(), node.tms().ohs());
        WriteLanguageElement(node.tmy().ajog());
        writer.WriteEndElement();
        relationIds.Add(key, IdConstants.aopx + idCounter);
    }

    /// <summary>
    /// Takes a fresh id like the node styles and delegates the body to WriteFillBody with the
    /// format's ForeColor; every call in WriteBorderStyles passes flag as true.
    /// </summary>
    private void WriteLineStyle(CellFormat5 format, string key, bool flag)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), null, IdConstants.aopx + (++idCounter));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        WriteFillBody(format.ForeColor(), format, null, flag);
        writer.WriteEndElement();
        relationIds.Add(key, IdConstants.aopx + idCounter);
    }

    /// <summary>
    /// Writes one element carrying namespaceValue with a single count child holding 2 and 1.
    /// </summary>
    private void WriteDefaultTextProperties(CellFormatReader format)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), null, namespaceValue);
        WriteCountElement(2, 1);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the name (xxt) of the first style written, or null when the format text is null or
    /// BuildTextStyles yields an empty list.
    /// </summary>
    private string WriteTextStyles(CellFormatReader format)
    {
        string text = format.ajol();
        if (text == null)
            return null;

        int styleIndex = format.ajot();
        ArrayList styles = BuildTextStyles(styleIndex, text);
        string firstName = null;

        foreach (ElementNode2 style in styles)
        {
            // The element name is built by concatenation around CellTypeFormatter.abbi of the
            // style's kind, so the kind decides which element is opened.
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + CellTypeFormatter.abbi(style.xxw) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, style.xxt);
            if (firstName == null)
                firstName = style.xxt;

            // Each group becomes a child element named from its kind. Its attributes are
            // two-element arrays, with index 0 as the local name and index 1 as the value. Group
            // text is written as content only when it is non-null.
            foreach (NodeGroup group in style.xxy)
            {
                string groupText = group.aopi;
                ArrayList attributes = group.aoph;
                NodeKindCode kind = group.aopg;
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + CellTypeFormatter.abbi(kind));
                foreach (string[] attribute in attributes)
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), attribute[0], null, attribute[1]);
                }
                if (groupText != null)
                    writer.WriteString(groupText);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        return firstName;
    }

    /// <summary>
    /// The language is taken from the sheet's culture chain, not from format. A culture name such
    /// as "en-US" splits on '-' into "en" and "US", which are written as separate attributes after
    /// versionValue.
    /// </summary>
    private void WriteLanguageElement(CellFormatReader format)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        string cultureName = sheet.frz().lfm().aems().yvo().Name;
        string[] parts = cultureName.Split(new char[] { '-' });
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null, versionValue);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null, parts[0]);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null, parts[1]);
        WriteCountElement(2, 1);
        writer.WriteEndElement();
    }

    /// <summary>
    /// A zero or negative argument omits its attribute, so WriteCountElement(0, 0) writes an empty
    /// element; both callers here pass 2 and 1.
    /// </summary>
    private void WriteCountElement(int first, int second)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if (first > 0)
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null, first.ToString());
        if (second > 0)
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null, second.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element whose only content is text.
    /// </summary>
    private void WriteTextElement(string text)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        writer.WriteString(text);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The element name is a fixed prefix plus suffix. The value attribute is omitted when value is
    /// null or empty, and flag adds a second attribute with a fixed value.
    /// </summary>
    private void WriteOptionalAttributeElement(string suffix, string value, bool flag)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + suffix);
        if (value != null && value != "")
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), null, value);
        if (flag)
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Picks one of four shapes of result depending on the text and the index; the caller writes
    /// the list in order.
    /// </summary>
    private ArrayList BuildTextStyles(int styleIndex, string text)
    {
        ArrayList styles = new ArrayList();

        // When abbg holds for the text and the index is positive, the text is replaced with
        // NameSanitizer.awmq(styleIndex) and then checked again.
        if (CellTypeFormatter.abbg(text) && styleIndex > 0)
            text = NameSanitizer.awmq(styleIndex);

        // If abbg still holds, the result is a single style built only from the index, or an empty
        // list when the index is zero or negative.
        if (CellTypeFormatter.abbg(text))
        {
            if (styleIndex > 0)
            {
                ElementNode2 indexedStyle = new ElementNode2();
                indexedStyle.xye(styleIndex);
                styles.Add(indexedStyle);
            }
            return styles;
        }

        // Text containing this marker string produces exactly one default style via
        // AddDefaultStyle.
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) != -1)
        {
            AddDefaultStyle(styleIndex, styles);
            return styles;
        }

        // Zero or one part yields a single style named by the prefix plus the index and holding
        // the whole text. An empty split therefore never reaches the loop.
        string[] parts = CellTypeFormatter.abbq(text);
        if (parts.Length <= 1)
        {
            ElementNode2 single = new ElementNode2();
            single.xye(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + styleIndex, styleIndex, text);
            styles.Add(single);
            return styles;
        }

        // With three parts and styleIndex 4, the first two styles get names ending in 4, the
        // prefix and then 0 or 1, and the last gets the prefix plus 4. Because this branch needs
        // at least two parts, current is non-null when xyd is called.
        ElementNode2 current = null;
        for (int index = 0; index < parts.Length; index++)
        {
            string name;
            if (index == parts.Length - 1)
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + styleIndex;
            else
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + styleIndex + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + index;

            current = new ElementNode2();
            current.xye(name, styleIndex, parts[index]);
            // Every part except the last gets one extra attribute pair added to xxx.
            if (index != parts.Length - 1)
            {
                current.xxx.Add(new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) });
            }
            styles.Add(current);
        }
        // Only the last style is told the total part count.
        current.xyd(parts.Length);
        return styles;
    }

    /// <summary>
    /// Builds one style named from a fixed prefix plus the index, with kind AttributeKind.Style. It
    /// has a single TextProperties group holding one attribute pair. The group text is null, so
    /// WriteTextStyles writes no content for it.
    /// </summary>
    private void AddDefaultStyle(int styleIndex, ArrayList styles)
    {
        ElementNode2 style = new ElementNode2();
        styles.Add(style);
        style.xxt = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + styleIndex;
        style.xxw = AttributeKind.Style;
        NodeGroup group = new NodeGroup(NodeKindCode.TextProperties, null);
        style.xxy.Add(group);
        group.aoph.Add(new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) });
    }
}
