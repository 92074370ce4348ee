internal partial class WorksheetXmlReader {

    /// <summary>
    /// Reads one shared-string entry and returns the index that asmd.InnerSST.AddIncrease gives for
    /// it. The reader must be on an element with the expected local name. The method steps into
    /// that element's content. An element with no content adds an empty string. Otherwise the
    /// content is decoded, has one substring removed and is added, and the reader is then moved on
    /// with two Skip calls.
    /// </summary>
    private int ReadSharedString(System.Xml.XmlReader reader, bool increaseCount, out string text) {
        // The same key goes with every RecordTableEnumerator.b call in this method; each method
        // below uses its own fixed key in the same way.
        int key = 16;
        if (reader == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤é¤±¦«¥°¦­¥ª¦¬¥¯ª­§½©°©…¥½¥…¡®¡¬¤©§±¦¨¥°§Ÿ¨¦§§½©°©½", key));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¬¡®§½©°©±¨¬¥", key))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        MellaRio.Core.Spreadsheet.SSTDictionary sst = asmd.InnerSST;
        reader.Read();
        // If the first node after the start tag is already the end tag, the element holds no text.
        if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
        {
            text = string.Empty;
            reader.Skip();
            // In this branch the count flag passed is always true, whatever the caller sent as
            // increaseCount.
            return asmd.InnerSST.AddIncrease(string.Empty, true);
        }
        string value;
        // The out text gets the decoded value before the Replace below, so the caller may see a
        // string that differs from the one stored in the table.
        text = value = System.Xml.XmlConvert.DecodeName(reader.Value);
        value = value.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty);
        // The increaseCount flag is passed to AddIncrease as given; the index it returns is this
        // method's result.
        int index = sst.AddIncrease(value, increaseCount);
        reader.Skip();
        reader.Skip();
        return index;
    }

    /// <summary>
    /// Reads a container of cell format elements into a list of values, one per child element and
    /// in document order. The reader must be on an element with the expected local name. An empty
    /// container returns null, not an empty list. Each child goes through ReadCellFormat with no
    /// parent list and a null flag default, then through asmd.InnerExtFormats.lfj, and the kyx()
    /// value of the record that lfj returns is stored.
    /// </summary>
    private System.Collections.Generic.List<int> ReadCellFormatList(System.Xml.XmlReader reader, System.Collections.Generic.List<int> fonts, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill> fills, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> borders, string partName) {
        int key = 17;
        if (reader == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤é¤±¦«¥°¦­¥ª¦¬¥¯ª­§½©°©…¥½¥…¡®¡¬¤©§±¦¨¥°§Ÿ¨¦§§½©°©½", key));
        }
        if (fonts == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤é¤±¦«¥°¦­¥ª¦¬¥¯ª­§½©°©…¥½¥¨¡¬­¥¬©­¥", key));
        }
        if (fills == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤é¤±¦«¥°¦­¥ª¦¬¥¯ª­§½©°©…¥½¥©°©¥…¨¡¬­¥", key));
        }
        if (borders == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¬¡®§½©°©±¨¬¥", key))
        {
            throw new System.Xml.XmlException(
                string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), reader.LocalName));
        }
        // The null return for an empty element is a separate case from a container whose children
        // are all non-elements, which returns an empty list.
        if (reader.IsEmptyElement)
        {
            return null;
        }
        // This moves the reader off the container's start tag onto its first child node.
        reader.Read();
        System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
        // The loop stops at the container's own end tag and leaves the reader on it, so the caller
        // decides how to move past it.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // With a null parent list, ReadCellFormat either uses asmd.MaxXFCount with
                // ApplyMode.Style or, if a parent attribute is present, sets only ApplyMode.Cell.
                XfRecord format = this.ReadCellFormat(reader, fonts, fills, borders,
                    (System.Collections.Generic.List<int>)null, default(System.Nullable<bool>), partName);
                format = asmd.InnerExtFormats.lfj(format);
                result.Add(format.kyx());
            }
            // Skip runs for every node, element or not, so whitespace and other non-element nodes
            // are passed over, and each element child is skipped as a whole after it is read.
            reader.Skip();
        }
        return result;
    }

    /// <summary>
    /// Works like ReadCellFormatList, but each child is resolved against a parent list and goes
    /// through lfk instead of lfj. The child records are read with a flag default of false. If no
    /// parent list is given, the one-entry list from CreateDefaultFormats is used. Then a child
    /// with no parent attribute points at that default record.
    /// </summary>
    private System.Collections.Generic.List<int> ReadCellFormatGroup(System.Xml.XmlReader reader, System.Collections.Generic.List<int> fonts, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill> fills, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> borders, System.Collections.Generic.List<int> parentFormats, string partName) {
        int key = 9;
        if (reader == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ñ­¥±©ª­§½©°©…¥½¥…¡®¡¬¤©§±¦¨¥°", key));
        }
        System.Collections.Generic.List<int> parents;
        if (parentFormats != null)
        {
            parents = parentFormats;
        }
        else
        {
            // CreateDefaultFormats registers a new record with InnerExtFormats each time this
            // branch runs.
            parents = this.CreateDefaultFormats();
        }
        if (fonts == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (fills == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ñ­¥±©ª­§½©°©…¥½¥©°©¥…¨¡¬­¥", key));
        }
        if (borders == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            throw new System.Xml.XmlException(
                string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¦¬¨«¥æ§¡", key), reader.LocalName));
        }
        if (reader.IsEmptyElement)
        {
            // As in ReadCellFormatList, an empty element returns null.
            return null;
        }
        reader.Read();
        System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                XfRecord format = this.ReadCellFormat(reader, fonts, fills, borders, parents,
                    new System.Nullable<bool>(false), partName);
                // The record returned by lfk, not the one read, supplies the stored kyx() value.
                format = asmd.InnerExtFormats.lfk(format);
                result.Add(format.kyx());
            }
            reader.Skip();
        }
        return result;
    }

    /// <summary>
    /// Rebuilds asmd.InnerStyles from a styles container. The reader must be on an element with the
    /// expected local name. Child elements with one particular local name go to
    /// ReadStyleAttributes, which appends one style each. Other child elements are walked node by
    /// node by the inner loop before the Skip that follows.
    /// </summary>
    private void ReadCellStyles(System.Xml.XmlReader reader, System.Collections.Generic.List<int> styleFormats) {
        int key = 1;
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¡®§½©°©±¨¬¥", key));
        }
        if (styleFormats == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¡®§½©°©±¨¬¥", key));
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¬¡®§½©°©±¨¬¥", key))
        {
            throw new System.Xml.XmlException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¦¬¨«¥æ§¡§Ÿ…§ª§¨®¥…¬¥¦§¬¥", key) + reader.Name);
        }
        reader.Read();
        // The clear runs before any child is read, so the styles already held are dropped even
        // when the container yields no new style.
        asmd.InnerStyles.Clear();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("…›ª°­¦", key))
                {
                    // The styleFormats list is passed through so that ReadStyleAttributes can turn
                    // a format index attribute into a stored format value.
                    this.ReadStyleAttributes(reader, styleFormats);
                }
                else
                {
                    while (true)
                    {
                        if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                        {
                            if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                                || reader.NodeType != System.Xml.XmlNodeType.EndElement)
                            {
                                break;
                            }
                        }
                        reader.Read();
                        if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                            && reader.NodeType == System.Xml.XmlNodeType.EndElement)
                        {
                            break;
                        }
                    }
                }
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds one StyleRecord from the attributes of the current element and appends it to
    /// asmd.InnerStyles with eeo. Each of the five optional attributes, when present, is read and
    /// stored through an nqc or nqb overload. A missing attribute leaves that part of the record as
    /// RecordFactory2.npt created it.
    /// </summary>
    private void ReadStyleAttributes(System.Xml.XmlReader reader, System.Collections.Generic.List<int> styleFormats) {
        int key = 7;
        if (reader == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤é¤±¦«¥°¦­¥ª¦¬¥¯ª­§½©°©…¥½¥…¡®¡¬¤©§±¦¨¥°§Ÿ¨¦§§½©°©½", key));
        }
        if (styleFormats == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤é¤±¦«¥°¦­¥ª¦¬¥¯ª­§½©°©…¥½¥…¡®¡¬¤©§±¦¨¥°§Ÿ¨¦§§½©°©½", key));
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¬¡®§½©°©±¨¬¥", key))
        {
            throw new System.Xml.XmlException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¦¬¨«¥æ§¡§Ÿ…¡“…", key) + reader.LocalName);
        }
        // The record comes from RecordFactory2.npt for TBIFFRecord.Style and is cast to
        // StyleRecord, so that call must return a StyleRecord for this type.
        StyleRecord style = (StyleRecord)RecordFactory2.npt(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Style);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        {
            style.nqc(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        {
            // The attribute is an index into styleFormats, not a format value. A value outside the
            // list's range makes the lookup throw ArgumentOutOfRangeException, and a non-integer
            // makes XmlConvert.ToInt32 throw FormatException.
            int formatIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
            style.nqc((ushort)styleFormats[formatIndex]);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        {
            int builtInId = System.Xml.XmlConvert.ToInt32(reader.Value);
            // The byte cast keeps only the low eight bits in an unchecked context, so 300 would be
            // stored as 44. Finding this attribute also sets the boolean overload to true.
            style.nqb((byte)builtInId);
            style.nqc(true);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        {
            // The parsed boolean is stored negated, so an attribute value of true stores false.
            style.nqc(!System.Xml.XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¬¡®§½©°©±¨¬¥", key)))
        {
            // XmlConvert.ToByte throws OverflowException for values above 255, unlike the
            // unchecked cast used for the built-in id.
            style.nqc(System.Xml.XmlConvert.ToByte(reader.Value));
        }
        asmd.InnerStyles.eeo(style);
    }

    /// <summary>
    /// Builds the single default parent record used when no parent list is supplied. Its parent is
    /// set to asmd.MaxXFCount with ApplyMode.Style. It is registered through InnerExtFormats.lfj,
    /// and the list holds only the kyx() value of the record that lfj returns, so index 0 refers to
    /// it.
    /// </summary>
    private System.Collections.Generic.List<int> CreateDefaultFormats() {
        System.Collections.Generic.List<int> formats = new System.Collections.Generic.List<int>();
        XfRecord format = new XfRecord((CollectionOwner)asmd.AppImplementation, asmd);
        format.kyl(true);
        CellFormat3 cellFormat = format.kyy();
        cellFormat.afks((ushort)asmd.MaxXFCount);
        cellFormat.afla(CellFormat3.ApplyMode.Style);
        format = asmd.InnerExtFormats.lfj(format);
        formats.Add(format.kyx());
        return formats;
    }

    /// <summary>
    /// Builds one XfRecord from the current element. It resolves the parent, then calls
    /// ReadStyleFlags, ReadStyleRecords, the number-format attribute step and ReadCellFormatElement
    /// in that order, all working on the same record and its CellFormat3. The record is returned to
    /// the caller without being registered.
    /// </summary>
    private XfRecord ReadCellFormat(System.Xml.XmlReader reader, System.Collections.Generic.List<int> fonts, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill> fills, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> borders, System.Collections.Generic.List<int> parentFormats, System.Nullable<bool> flagDefault, string partName) {
        int key = 7;
        if (reader == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ñ­¥±©ª­§½©°©…¥½¥…¡®¡¬¤©§±¦¨¥°", key));
        }
        if (fonts == null)
        {
            throw new System.ArgumentNullException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤é¤±¦«¥°¦­¥ª¦¬¥¯ª­§½©°©…¥½¥…¡®¡¬¤©§±¦¨¥°§Ÿ¨¦§§½©°©½", key));
        }
        if (fills == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (borders == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¬¡®§½©°©±¨¬¥", key))
        {
            throw new System.Xml.XmlException(
                string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¦¬¨«¥æ§¡", key), reader.LocalName));
        }
        XfRecord format = new XfRecord((CollectionOwner)asmd.AppImplementation, asmd);
        format.kyl(true);
        CellFormat3 cellFormat = format.kyy();
        // There are three parent cases. If the parent attribute is present, it indexes
        // parentFormats: with parents [12, 40] and attribute "1", afks gets 40. If the attribute
        // is absent and there are no parents, MaxXFCount is used with Style mode. If it is absent
        // and parents exist, entry 0 is used with Cell mode.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§°¥¦§§", key)))
        {
            // ToUInt16 rejects negative or non-numeric text with an exception before any list
            // lookup. An index past the end of parentFormats throws ArgumentOutOfRangeException.
            int parentIndex = System.Xml.XmlConvert.ToUInt16(reader.Value);
            if (parentFormats != null)
            {
                cellFormat.afks((ushort)parentFormats[parentIndex]);
            }
            // Cell mode is set even when parentFormats is null, in which case no parent value is
            // written for this attribute.
            cellFormat.afla(CellFormat3.ApplyMode.Cell);
        }
        else if (parentFormats == null)
        {
            cellFormat.afks((ushort)asmd.MaxXFCount);
            cellFormat.afla(CellFormat3.ApplyMode.Style);
        }
        else
        {
            cellFormat.afks((ushort)parentFormats[0]);
            cellFormat.afla(CellFormat3.ApplyMode.Cell);
        }
        this.ReadStyleFlags(reader, format, flagDefault);
        this.ReadStyleRecords(reader, format, fonts, fills, borders);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¦¬¨«¥", key)))
        {
            if (format.__n6b51d431df5d7f141cbececc())
            {
                format.__n4a44dc15364204a80fe80e90(true);
            }
            short numberFormat = 0;
            // If the text does not parse, TryParse leaves numberFormat at 0. A negative parsed
            // value makes Convert.ToUInt16 throw OverflowException.
            short.TryParse(reader.Value, out numberFormat);
            cellFormat.afkt(System.Convert.ToUInt16(numberFormat));
            // avrr and avrq are read as parallel lists. At the first position where avrr matches
            // afkv(), the avrq entry at that position is stored with afkt; with no match, the
            // parsed value stays. For example, avrr [164, 170], avrq [5, 6] and afkv() 170 store
            // 6.
            for (int i = 0; i < asmd.InnerFormats.avrr.Count; i++)
            {
                if ((ushort)asmd.InnerFormats.avrr[i] == cellFormat.afkv())
                {
                    cellFormat.afkt((ushort)asmd.InnerFormats.avrq[i]);
                    break;
                }
            }
        }
        // This runs after every attribute has been read, so values it sets on cellFormat come
        // after the parent and number format set above.
        this.ReadCellFormatElement(reader, cellFormat);
        if (format.__n6b51d431df5d7f141cbececc() && !format.__n31489056e0916d59fe3add79())
        {
            format.__n6b51d431df5d7f141cbececc(true);
        }
        return format;
    }
}
