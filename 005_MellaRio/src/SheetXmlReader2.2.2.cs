/*
 * Reads spreadsheet XML with an XmlTextReader and applies attribute values to a style from
 * Context, to a ParseContext2 and to ValueNode2 objects. ReadNamedBlock requires a name attribute,
 * passes it to the engine, then sends child elements to ParseContainer or to ReadSection, which
 * uses the context from engine.afqr(). ReadSection loads its element's attributes through
 * ReadAttributes and hands matching children to ReadValueNode, which builds one node and repeats
 * it across a parsed range. ReadDocument, ReadSection, ReadValueNode and ReadNamedBlock each
 * finish with Skip or ReadEndElement, so a caller's loop resumes at the next sibling.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader2 {
    /// <summary>
    /// An element without attributes is skipped whole, and neither ApplyDefaultOptions nor the
    /// style is touched.
    /// </summary>
    private void ReadDocument(XmlTextReader reader) {
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        ApplyDefaultOptions();
        CellStyle2 style = Context.GetStyle();
        // Attributes in any namespace are ignored; only unqualified names are compared.
        while (reader.MoveToNextAttribute()) {
            if (reader.NamespaceURI != "")
                continue;
            // Each attribute takes only the first branch that matches, and one that matches none
            // is ignored. The first branch parses the value as hex into a ushort (so "1F" gives
            // 31). Most branches pass the negated result of CodeMapper.amgb to a style setter. The
            // last four set fields on the object returned by style.pzm(): raw text, two
            // Base64-decoded byte arrays and an int. Bad hex or Base64 throws FormatException out
            // of this method.
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzn(ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.qaf(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.qap(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzq(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzz(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.qac(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzt(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.qai(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzn(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.qah(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzp(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzm(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.qae(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.qar(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzw(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.qal(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.qaa(!CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzm().apur = reader.Value;
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzm().apus = Convert.FromBase64String(reader.Value);
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzm().aput = Convert.FromBase64String(reader.Value);
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                style.pzm().apuu = CodeMapper.ParseInvariantInt(reader.Value);
        }
        // MoveToElement returns from the last attribute to the element, so Skip moves past the
        // element and any children.
        reader.MoveToElement();
        reader.Skip();
    }

    internal static void ReadSection(XmlTextReader reader, ParseContext2 context) {
        ReadAttributes(reader, context);
        // An empty section has no children or end tag, so Skip alone finishes it.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        // Every pass consumes at least one node: a matching child element through ReadValueNode,
        // and anything else through Skip. The loop stops at the section's end tag.
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element) {
                if (reader.LocalName == RecordTableEnumerator.b("", 4))
                    ReadValueNode(reader, context);
                else
                    reader.Skip();
            } else {
                reader.Skip();
            }
        }
        // Consumes the end tag so the caller continues after the section.
        reader.ReadEndElement();
    }

    private static void ReadValueNode(XmlTextReader reader, ParseContext2 context) {
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        ValueNode2 node = new ValueNode2(context);
        // Stays null unless the reference attribute appears; without it nothing is added to the
        // context.
        string reference = null;
        while (reader.MoveToNextAttribute()) {
            if (reader.LocalName == RecordTableEnumerator.b("", 9)) {
                node.qup(reader.Value);
            } else if (reader.LocalName == RecordTableEnumerator.b("", 9)) {
                node.qup(CodeMapper.amgb(reader.Value) ? FlagValue2.True : FlagValue2.False);
            } else if (reader.LocalName == RecordTableEnumerator.b("", 9)) {
                // The style index is resolved through context.acui.aemy().ssg().afdq and wrapped
                // in a new CellFormat7 built from the same aemy() object.
                int styleIndex = CodeMapper.ParseInvariantInt(reader.Value);
                CellFormat7 format = new CellFormat7(context.acui.aemy());
                format.anvj(context.acui.aemy().ssg().afdq(styleIndex));
                node.qus(format);
            } else if (reader.LocalName == RecordTableEnumerator.b("", 9)) {
                // Keeps the value node.quw() already returns as the first argument and replaces
                // only the second, so an earlier attribute's value is not lost.
                node.qup(node.quw(), CodeMapper.ParseInvariantInt(reader.Value));
            } else if (reader.LocalName == RecordTableEnumerator.b("", 9)) {
                // The mirror case: the first part is replaced and the current node.qup() value is
                // passed back as the second.
                node.qup(CodeMapper.ameu(reader.Value), node.qup());
            } else if (reader.LocalName == RecordTableEnumerator.b("", 9)) {
                reference = reader.Value;
            } else if (reader.LocalName == RecordTableEnumerator.b("", 9)) {
                string kind = reader.Value;
                // A kind value that matches none of the four leaves the node's kind as it was.
                if (kind == RecordTableEnumerator.b("", 9))
                    node.qup(NodeKind2.Number);
                else if (kind == RecordTableEnumerator.b("", 9))
                    node.qup(NodeKind2.Text);
                else if (kind == RecordTableEnumerator.b("", 9))
                    node.qup(NodeKind2.Boolean);
                else if (kind == RecordTableEnumerator.b("", 9))
                    node.qup(NodeKind2.Error);
            }
        }
        if (reference == null) {
            reader.MoveToElement();
            reader.Skip();
            return;
        }
        // The first node is added before its copies, so the context receives them in ascending
        // index order.
        context.acut(node);
        CellRange4 range = CodeMapper.ParseRange(reference);
        int index, last;
        // node.qur().acvf() decides whether the index runs over rows (adcy to LastRow) or columns
        // (adda to LastColumn).
        if (node.qur().acvf()) {
            index = range.adcy;
            last = range.LastRow;
        } else {
            index = range.adda;
            last = range.LastColumn;
        }
        node.qup(index);
        // With index 3 and last 5, the first node gets 3 and two copies get 4 and 5, each linked
        // to the first node through next.qup(node). When last is not above index, no copies are
        // made.
        while (index < last) {
            index++;
            ValueNode2 next = new ValueNode2(context);
            next.qup(node);
            next.qup(index);
            context.acut(next);
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// With no attributes the element is skipped. Otherwise the reader is returned to the element
    /// without consuming it, so the caller can still read its content.
    /// </summary>
    private static void ReadAttributes(XmlTextReader reader, ParseContext2 context) {
        if (!reader.HasAttributes) {
            reader.Skip();
            return;
        }
        while (reader.MoveToNextAttribute()) {
            // Unlike ReadDocument, boolean values here are passed on as CodeMapper.amgb returns
            // them, without negation. A range value goes through ParseRange, and one attribute is
            // stored as raw text in context.acun.
            if (reader.LocalName == RecordTableEnumerator.b("", 6))
                context.acuz(CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                context.acva(CodeMapper.amgb(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                context.acut(CodeMapper.ParseRange(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                context.acun = reader.Value;
        }
        reader.MoveToElement();
    }

    internal static void ReadNamedBlock(XmlTextReader reader, CalcEngine engine) {
        // Only the unqualified name attribute counts; if it is missing, a FormulaException with
        // ErrorCode3.MissingAttribute is thrown before the engine is changed.
        string name = reader.GetAttribute(RecordTableEnumerator.b("", 7), "");
        if (name == null)
            throw new FormulaException(ErrorCode3.MissingAttribute, RecordTableEnumerator.b("", 7));
        // The name reaches the engine before any child element is read.
        engine.afqs(name);
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element) {
                // Children with the first name go to ParseContainer with the engine, and those
                // with the second to ReadSection using the engine's afqr() context. All others are
                // skipped whole.
                if (reader.LocalName == RecordTableEnumerator.b("", 7))
                    ParseContainer(reader, engine);
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                    ReadSection(reader, engine.afqr());
                else
                    reader.Skip();
            } else {
                reader.Skip();
            }
        }
        // Consumes the block's end tag so the caller continues after it.
        reader.ReadEndElement();
    }
}
