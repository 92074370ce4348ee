/*
 * Each method reads one XML element into a new CellData that is created from asek.rpy(),
 * registered there with mkp, and given a starting kind through akuy. The reader must sit on the
 * element's start tag: Read steps inside, the loop dispatches each child element by LocalName,
 * skips everything else, and ReadEndElement consumes the closing tag. Every method ends by passing
 * cell.akux() to asek.rpf. ReadSharedText and ReadTextBody also join their text parts and add the
 * cell with that text to asel. ReadItemList collects its records, picks the cell's kind from
 * asek.rpz(), and then calls aukn on the record with the lowest aujc.
 */
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3
{
    private void ReadCell(XmlTextReader reader)
    {
        // Every name lookup in this method passes the same key, so each branch compares LocalName
        // with a string obtained from that one key.
        int key = 9;
        CellData cell = new CellData(asek.rpy());
        asek.rpy().mkp(cell);
        // This kind stays in effect unless a kind child later replaces it.
        cell.akuy(TokenKind5.Cell);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Skipping text, whitespace and comments makes the reader advance, so the loop
                // always reaches the closing tag.
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string kind = ReadValueOrElement(reader);
                if (kind != null)
                {
                    // A value matching neither string leaves the kind already set.
                    if (kind == RecordTableEnumerator.b("", key))
                        cell.akuy(TokenKind5.Cell);
                    else if (kind == RecordTableEnumerator.b("", key))
                        cell.akuy(TokenKind5.CellShared);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                    cell.akvt(CodeTranslator.anin(value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string result = ReadValueOrElement(reader);
                if (result != null)
                    cell.akur(CodeTranslator.ParseResultKind(result));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string result = ReadValueOrElement(reader);
                if (result != null)
                    cell.akur(CodeTranslator.anim(result));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string kind = ReadValueOrElement(reader);
                if (kind != null)
                    cell.akuy(CodeTranslator.anin(kind));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The child's content is read into the object returned by cell.akwh(), not into
                // the cell itself.
                ReadElementContent(reader, cell.akwh());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string flag = ReadValueOrElement(reader);
                if (flag != null)
                    cell.akvs(flag != RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadElement(reader, cell);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                    cell.akve(CodeTranslator.anin(value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                // An empty anchor element fails the IsEmptyElement guard and is skipped. Otherwise
                // the options are filled by ReadAnchorProperties and then tied to this cell
                // through asek.rpz().aksx.
                BorderOptions options = new BorderOptions(asek, asek);
                ReadAnchorProperties(reader, options, null);
                asek.rpz().aksx(cell, options);
            }
            else
            {
                // Unrecognised children are skipped together with their whole subtree.
                reader.Skip();
            }
        }
        // The closing tag is consumed, so the caller resumes at the node after this element.
        reader.ReadEndElement();
        // This runs only after every child has been applied to the cell.
        asek.rpf(cell.akux());
    }

    private void ReadSharedText(XmlTextReader reader, bool withFlag)
    {
        int key = 2;
        CellData cell = new CellData(asek.rpy());
        asek.rpy().mkp(cell);
        // None is a placeholder, because the real kind is set only after the loop.
        cell.akuy(TokenKind5.None);
        // This default is what gets parsed when no kind child appears. A null returned by
        // ReadValueOrElement replaces it and is passed on to ParseFlag.
        string kindText = RecordTableEnumerator.b("", key);
        StringBuilder text = new StringBuilder(20);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                kindText = ReadValueOrElement(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string flag = ReadValueOrElement(reader);
                if (flag != null)
                    cell.akvs(flag != RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadElement(reader, cell);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The akvk flag is set before the content is read, whether or not that content is
                // empty.
                cell.akvk(true);
                ReadElementContent(reader, cell.akwi());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string part = ReadValueOrElement(reader);
                if (part != null)
                {
                    // The separator goes only between parts: "a" then "b" gives "a", the
                    // separator, "b". An empty first part adds nothing, so a following "x" gets no
                    // separator in front of it.
                    if (text.Length > 0)
                        text.Append(RecordTableEnumerator.b("", key));
                    text.Append(part);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                BorderOptions options = new BorderOptions(asek, asek);
                ReadAnchorProperties(reader, options, null);
                asek.rpz().aksx(cell, options);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueOrElement(reader);
                // This rpf call happens inside the loop, so it comes before the final rpf with
                // cell.akux().
                if (value != null)
                    asek.rpf(CodeTranslator.anin(value));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The kind combines the last kind text read with withFlag, so a later kind child overrides
        // an earlier one.
        cell.akuy(CodeTranslator.ParseFlag(kindText, withFlag));
        // When no text parts were read, the cell is added with an empty string.
        asel.Add(cell, text.ToString());
        asek.rpf(cell.akux());
    }

    private void ReadItemList(XmlTextReader reader, bool withFlag)
    {
        int key = 13;
        CellData cell = new CellData(asek.rpy());
        asek.rpy().mkp(cell);
        cell.akuy(TokenKind5.ItemList);
        reader.Read();
        // Only this element's records are kept here, for picking the first one after the loop.
        ArrayList records = new ArrayList();
        int lastIndex = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string flag = ReadValueOrElement(reader);
                if (flag != null)
                    cell.akvs(flag != RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                CellRecord3 record = ReadElement(reader, cell);
                // A record without its own index (-1) inherits the previous one. The indexes -1,
                // 3, -1 become 0, 3, 3, because lastIndex starts at 0.
                if (record.aujc == -1)
                    record.aujc = lastIndex;
                lastIndex = record.aujc;
                records.Add(record);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string value = ReadValueOrElement(reader);
                if (value != null)
                    cell.akve(CodeTranslator.anin(value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                BorderOptions options = new BorderOptions(asek, asek);
                ReadAnchorProperties(reader, options, null);
                asek.rpz().aksx(cell, options);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();

        bool hasValues = false;
        CellCollection collection = asek.rpz();
        // The scan covers every entry of asek.rpz(), not only this element's records, and it stops
        // at the first entry with aumh() above zero.
        for (int index = 0; index < collection.Count; index++)
        {
            CellRecord3 item = collection.aksv(index);
            if (item.aumh() > 0)
            {
                hasValues = true;
                break;
            }
        }
        // The result of the scan and withFlag together choose one of four kinds.
        if (!hasValues)
            cell.akur(withFlag ? TokenKind5.ItemListFlagged : TokenKind5.ItemList);
        else
            cell.akur(withFlag ? TokenKind5.ItemListWithValuesFlagged : TokenKind5.ItemListWithValues);
        // rpf is called only after the final kind has been set.
        asek.rpf(cell.akux());

        CellRecord3 first = null;
        foreach (CellRecord3 record in records)
        {
            // The strict less-than keeps the earliest record when indexes tie. With indexes 0, 3,
            // 3, the first record is chosen.
            if (first == null || record.aujc < first.aujc)
                first = record;
        }
        // When no records were read, no aukn call is made.
        if (first != null)
            first.aukn(first.auml());
    }

    private void ReadTextBody(XmlTextReader reader)
    {
        int key = 15;
        CellData cell = new CellData(asek.rpy());
        asek.rpy().mkp(cell);
        cell.akuy(TokenKind5.TextBody);
        // This default applies when no operator child is present, and a null read from that child
        // replaces it.
        string operatorText = RecordTableEnumerator.b("", key);
        StringBuilder text = new StringBuilder(20);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                operatorText = ReadValueOrElement(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadElement(reader, cell);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string part = ReadValueOrElement(reader);
                if (part != null)
                {
                    if (text.Length > 0)
                        text.Append(RecordTableEnumerator.b("", key));
                    text.Append(part);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                BorderOptions options = new BorderOptions(asek, asek);
                ReadAnchorProperties(reader, options, null);
                asek.rpz().aksx(cell, options);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The operator is parsed once after the loop, so only the last operator child read takes
        // effect.
        cell.akuy(CodeTranslator.ParseOperator(operatorText));
        asel.Add(cell, text.ToString());
        asek.rpf(cell.akux());
    }
}
