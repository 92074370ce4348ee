/*
 * Serializes a sheet's style entries as nested XML elements through one shared XmlTextWriter.
 * WriteWorksheet stores the writer in a field, wraps everything in one root element and hands each
 * entry to WriteEntry. WriteEntry then runs WriteHeader and WriteFooter, which pass up to three
 * item lists at a time to WriteSections, and WriteSections hands each item to WriteItem.
 * WriteWorksheet must run first, because every other method writes through the stored field.
 */
using System;
using System.Xml;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlSheetWriter
{
    /// <summary>
    /// Set by WriteWorksheet and used by every other method, so it is null until that call.
    /// </summary>
    private XmlTextWriter writer;

    private SheetData sheetData;

    public XmlSheetWriter(SheetData data)
    {
        sheetData = data;
    }

    /// <summary>
    /// Every start element opened here and in the helpers is closed again before returning, so the
    /// root element closed below ends balanced.
    /// </summary>
    internal void WriteWorksheet(XmlTextWriter xmlWriter)
    {
        writer = xmlWriter;
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("\u0015x\u0011\uef5f\uece2\u65ed\u69f6\ucae9\ub89c\u4c42\u024d\uc566仨䏲܈\uc2ea࿥ꟲ䙦\ue475徕勼䬌䈎貆㠍祐㪳꜆挷嘭碰\uf236典埵㽭\u066a䁯\ub42f鑽筂虩ָ\ua284覷䣢۴汝䚅悰魱Ę䧺夑\uf49eⴭ\u0fe2襴匍\u069c㏦᱕蓙", 17));
        for (int i = 0; i < sheetData.Entries.Count; i++)
        {
            // The cast throws InvalidCastException if Entries holds any other type.
            StyleEntry entry = (StyleEntry)sheetData.Entries[i];
            WriteEntry(entry);
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteEntry(StyleEntry entry)
    {
        int key = 1;
        writer.WriteStartElement(RecordTableEnumerator.b("\u72e7峸戻", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("擥㜭愯鵱順\u0fef倱\u0ef1\u0de3掵Ը捷孹㮻攽檿倹儻\u0ff5前᷂帇", key), RecordTableEnumerator.b("擂㜯愑鵟順\u0fc0倚\ue5c8\u0de2掼Ը捲孿㯫攵檽僻儯勷", key), null, RecordTableEnumerator.b("擥㜭愯鵱順\u0fef倱\u0ef1\u0de3掵Ը捷孹㮻攽檿倹儻\u0ff5前᷂帇", key) + entry.Name);
        writer.WriteAttributeString(RecordTableEnumerator.b("搓㜔愗鵅順\u0fd0倵\u0ee3\u0de7挀Ը捣孰㭼擼槄值傺\u0fb9缏ᷧ帆", key), RecordTableEnumerator.b("搢㜪愗鵅順\u0fd5倫\u0ee6ᵋ挀Ը捡孰㭼擼槄值傺\u0fb9締ᷧ帆", key), null, RecordTableEnumerator.b("搢㜪愗鵅順\u0fd0倫\u0ee6\u0de1挑Ը捩孿㭼擲槆倱僿\u0fb3缇᷁币", key) + entry.Name);
        // The attribute value is one-based: an Owner at index 0 gives a value ending in "1".
        writer.WriteAttributeString(RecordTableEnumerator.b("顉ứ熸\ue4a2偯㲫", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("絴㖿㔃꾤㪤㪻", key) + (entry.Owner.GetIndex() + 1));
        WriteHeader(entry);
        WriteFooter(entry);
        writer.WriteEndElement();
    }

    private void WriteHeader(StyleEntry entry)
    {
        int key = 1;
        // With no Header, two fixed elements are written and nothing from AlternateHeader is read.
        if (entry.Header == null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("⼛⤂㖂䌊禒￫\u0e55⹭㣽㮀栖籘Ꙝ㡥刺Ⱆᙉ뇏ᐨ", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("\u2e59⤙㖂䌉禒￩\u0e49⹣㣽㮄栀籘Ꙟ㡲删⨂᙭눑ᐕ㟻䱟猟⟵鲁抏㨺甠⚌蒆䍷", key), RecordTableEnumerator.b("\u2e5d⤛池䌉禒￩\u0e52⹣㣽㮄栀籉Ꙟ㡲删⨂᙭눑ᐕ㟻䱟猟⟺鲁抏㨺甠⚌蒆䍷", key), null, RecordTableEnumerator.b("⼂⤙池䌁", key));
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("⼂", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("\u2e59⤙㖂䌉禒￩\u0e49⹣㣽㮄栀籘Ꙟ㡲删⨂᙭눑ᐕ㟻䱟猟⟵鲁抏㨺甠⚌蒆䍷", key), RecordTableEnumerator.b("\u2e5d⤛池䌉禒￩\u0e52⹣㣽㮄栀籘Ꙟ㡽删⨡ᙬ눉", key), null, RecordTableEnumerator.b("⼂⤙", key));
            writer.WriteEndElement();
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("缔\u1b40\u1c7b慠㳯㲲\uec52\uefd4", key));
        // WriteSections writes nothing for a null or empty list, so this element can end up with
        // no children.
        WriteSections(RecordTableEnumerator.b("", key), entry.Header[0]);
        WriteSections(RecordTableEnumerator.b("", key), entry.Header[1]);
        WriteSections(RecordTableEnumerator.b("", key), entry.Header[2]);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        // The second element gets one fixed attribute when UseAlternate is false, and otherwise
        // holds the AlternateHeader lists, which must then hold at least three slots.
        if (!entry.UseAlternate)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("囤⛪᜼慱㳢㲻\uec47\uefce\ue10c\u1b47㝰ꏩ睬ⵍ\u18e1褫䗥㯻ĝ㸺皛", key), RecordTableEnumerator.b("囪≪ᜲ慱㳢㲻\uecc4\uefd4\ue122\u1b7a㝶ꏮ睸⵾\u18e1褫䗥㯻ĝ㸺皛", key), null, RecordTableEnumerator.b("囤≠", key));
        }
        else
        {
            WriteSections(RecordTableEnumerator.b("ֆ", key), entry.AlternateHeader[0]);
            WriteSections(RecordTableEnumerator.b("֚", key), entry.AlternateHeader[1]);
            WriteSections(RecordTableEnumerator.b(">", key), entry.AlternateHeader[2]);
        }
        writer.WriteEndElement();
    }

    private void WriteFooter(StyleEntry entry)
    {
        int key = 12;
        // Same layout as WriteHeader, but with key 12 and the Footer and AlternateFooter lists.
        if (entry.Footer == null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("燉宨宫崳吩恬佒", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("煣宕宠濲吩怬漒䖭募儰", key), RecordTableEnumerator.b("煣宕宠濲吩怬漒", key), null, RecordTableEnumerator.b("煣宕", key));
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("煣宗悔渥", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
            writer.WriteEndElement();
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("熱宫媦滥", key));
        WriteSections(RecordTableEnumerator.b("陾", key), entry.Footer[0]);
        WriteSections(RecordTableEnumerator.b("陾", key), entry.Footer[1]);
        WriteSections(RecordTableEnumerator.b("陾", key), entry.Footer[2]);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("陾", key));
        // Either the attribute or the alternate sections go inside the element opened just above,
        // never both.
        if (!entry.UseAlternate)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        }
        else
        {
            WriteSections(RecordTableEnumerator.b("ヌ", key), entry.AlternateFooter[0]);
            WriteSections(RecordTableEnumerator.b("ワ", key), entry.AlternateFooter[1]);
            WriteSections(RecordTableEnumerator.b("モ", key), entry.AlternateFooter[2]);
        }
        writer.WriteEndElement();
    }

    private void WriteSections(string name, ArrayList items)
    {
        int key = 13;
        // Returning here keeps empty sections from producing empty wrapper elements.
        if (items == null || items.Count == 0)
        {
            return;
        }
        writer.WriteStartElement(name);
        writer.WriteStartElement(RecordTableEnumerator.b("醒兔册券剔印卲۸", key));
        for (int i = 0; i < items.Count; i++)
        {
            ValueItem item = (ValueItem)items[i];
            // A FileName item right after a FilePath item is skipped: for [FilePath, FileName,
            // Text] only FilePath and Text are written. A FileName at index 0, or one after any
            // other kind, is kept.
            if (i != 0 && item.GetKind() == ValueKind7.FileName)
            {
                ValueItem previous = (ValueItem)items[i - 1];
                if (previous.GetKind() == ValueKind7.FilePath)
                {
                    continue;
                }
            }
            WriteItem(item);
        }
        // These two closes match the two starts above; for multi-line text they close the elements
        // that WriteItem left open, which keeps the nesting balanced.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteItem(ValueItem item)
    {
        int key = 11;
        writer.WriteStartElement(RecordTableEnumerator.b("杼歡㞽㳩\u0de5魾锿填\ue9a2壯㸫\u0b4f\ud8e4뻮姙͋㪱窹", key));
        // The attribute value is a prefix plus the style's id when a style is set, and a fixed
        // string when GetStyle returns null.
        writer.WriteAttributeString(RecordTableEnumerator.b("屚崾几梓", key), RecordTableEnumerator.b("屚崾几梓", key), null, item.GetStyle() != null ? RecordTableEnumerator.b("", key) + item.GetStyle().GetId() : RecordTableEnumerator.b("屔崺几梓厚制履欄劼荿繦惈", key));
        switch (item.GetKind())
        {
            case ValueKind7.Text:
                {
                    string text = item.GetText();
                    // Only '\n' splits, so a "\r\n" pair leaves a trailing '\r' on the line before
                    // it. "A\n" gives ["A", ""], so an empty last line is still written.
                    string[] lines = text.Split(new char[] { '\n' });
                    if (lines.Length == 1)
                    {
                        writer.WriteString(item.GetText());
                        break;
                    }
                    writer.WriteString(lines[0]);
                    // These close this item's element and the inner element that WriteSections
                    // opened. Each later line then gets its own pair of elements with the same
                    // style attribute.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    for (int i = 1; i < lines.Length; i++)
                    {
                        writer.WriteStartElement(RecordTableEnumerator.b("祌岏嫏㥈", key));
                        writer.WriteStartElement(RecordTableEnumerator.b("", key));
                        writer.WriteAttributeString(RecordTableEnumerator.b("祔岗嫏", key), RecordTableEnumerator.b("祌岏", key), null, item.GetStyle() != null ? RecordTableEnumerator.b("", key) + item.GetStyle().GetId() : RecordTableEnumerator.b("祌岏嫏", key));
                        writer.WriteString(lines[i]);
                        // The pair for the last line stays open: the close at the end of this
                        // method shuts one, and WriteSections shuts the other. For "A\nB\nC", B's
                        // pair is closed here and C's pair is closed by those later calls.
                        if (i < lines.Length - 1)
                        {
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                    }
                    break;
                }
            case ValueKind7.PageNumber:
                writer.WriteStartElement(RecordTableEnumerator.b("檘妷㾢崠ẹ䯗㬺", key));
                writer.WriteString(RecordTableEnumerator.b("檠妷㾦崠ẹ䯕㭮㍝㚬㟹", key));
                writer.WriteEndElement();
                break;
            case ValueKind7.PageCount:
                writer.WriteStartElement(RecordTableEnumerator.b("槙妨㾻崗ẫ䯐", key));
                writer.WriteString(RecordTableEnumerator.b("槁妨㾨峇Ẋ䯋叹㇗\u0bde㏣㠔", key));
                writer.WriteEndElement();
                break;
            case ValueKind7.Date:
                {
                    // Now is read once and in local time, so the attribute and the text content
                    // are formatted from the same instant.
                    DateTime now = DateTime.Now;
                    writer.WriteStartElement(RecordTableEnumerator.b("槖妱㾈帄阯䯄㬹㆙\u0bcb㏅㟜槷f", key));
                    writer.WriteAttributeString(RecordTableEnumerator.b("槚妭㾶帄阯䯈㭼\u0b46㏬㟀槷", key), RecordTableEnumerator.b("槚妭㾶帄阯䯈㭼\u0b46㏬㟀槷", key), null, now.ToString(RecordTableEnumerator.b("槖妱㾈帄阯䯄㬹㆙\u0bcb㏅㟜槷f", key)));
                    writer.WriteString(now.ToString(RecordTableEnumerator.b("槚妷㾢崠ẹ䯓㭝㊌", key)));
                    writer.WriteEndElement();
                    break;
                }
            case ValueKind7.Time:
                {
                    // Only the text content is written, formatted from the local time read once
                    // here.
                    DateTime now = DateTime.Now;
                    writer.WriteStartElement(RecordTableEnumerator.b("屉嵣㝶岮儽戛濛", key));
                    writer.WriteString(now.ToString(RecordTableEnumerator.b("屖嵣㝶岮儽戛濛劀㋈氰", key)));
                    writer.WriteEndElement();
                    break;
                }
            case ValueKind7.SheetName:
                writer.WriteStartElement(RecordTableEnumerator.b("硝岚嫿愝涊湩", key));
                writer.WriteString(RecordTableEnumerator.b("硝岚嫿愝涊湩", key));
                writer.WriteEndElement();
                break;
            case ValueKind7.FileName:
                writer.WriteStartElement(RecordTableEnumerator.b("票岉崍媔", key));
                // FileName and FilePath each write a fixed child element with fixed content. The
                // only item data used for them is the style attribute written above.
                writer.WriteAttributeString(RecordTableEnumerator.b("票岉崍媔", key), RecordTableEnumerator.b("票岉崍媔澎灂些ĥ芶桷", key), null, RecordTableEnumerator.b("硔岋嫔", key));
                writer.WriteString(RecordTableEnumerator.b("祆岊崔媔澎灂些ě", key));
                writer.WriteEndElement();
                break;
            case ValueKind7.FilePath:
                writer.WriteStartElement(RecordTableEnumerator.b("祙岍嫑汉汀沴Ķ", key));
                writer.WriteAttributeString(RecordTableEnumerator.b("祇岋嫑", key), RecordTableEnumerator.b("祇岋嫑", key), null, RecordTableEnumerator.b("硌岫嫀岳Ď沿", key));
                writer.WriteString(RecordTableEnumerator.b("祍岊嫑汋汊波īĻ", key));
                writer.WriteEndElement();
                break;
        }
        writer.WriteEndElement();
    }
}
