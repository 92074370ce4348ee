internal partial class WorksheetXmlParser
{
    /// <summary>
    /// Checks that the reader sits on an element with the expected local name, then applies up to
    /// two optional boolean attributes to the format. A successful MoveToAttribute leaves the
    /// reader on that attribute, so a caller that reads the element's content afterwards needs to
    /// move back to the element first.
    /// </summary>
    private void ReadSheetFlags(global::System.Xml.XmlReader reader, global::CellFormat4 format)
    {
        if (reader == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1));
        if (format == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1));
        // The node type is checked before the name, so a reader on text or an end tag fails here
        // with XmlException rather than at the name comparison.
        if (reader.NodeType != global::System.Xml.XmlNodeType.Element)
            throw new global::System.Xml.XmlException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1));
        if (reader.LocalName != MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1))
            throw new global::System.Xml.XmlException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1));

        // A missing attribute leaves the matching setter uncalled and the format unchanged.
        // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" after trimming, and throws
        // FormatException for anything else.
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1)))
            format.eyk(global::System.Xml.XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1)))
            format.eyf(global::System.Xml.XmlConvert.ToBoolean(reader.Value));
    }

    /// <summary>
    /// Reads six optional boolean attributes. A present attribute is parsed and written straight to
    /// format. An absent one falls back to the default only when defaultValue is non-null. A null
    /// default leaves absent attributes untouched.
    /// </summary>
    private void ReadPrintOptions(global::System.Xml.XmlReader reader, global::CellFormat5 format, bool? defaultValue)
    {
        if (reader == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15));
        if (format == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15));

        // The defaults go to this object obtained from format, not to format itself. So an
        // explicit attribute and its fallback go through different setters.
        global::CellFormat4 cellFormat = format.elk();
        if (defaultValue.HasValue)
            defaultValue = true;

        // Each block keeps the same shape: if the attribute is present, parse it and set it;
        // otherwise apply the default if one was supplied.
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15)))
            format.__n6b51d431df5d7f141cbececc(global::System.Xml.XmlConvert.ToBoolean(reader.Value));
        else if (defaultValue.HasValue)
            cellFormat.eze(defaultValue.Value);

        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15)))
            format.__n4b227777d4dd1fc61c6f884f(global::System.Xml.XmlConvert.ToBoolean(reader.Value));
        else if (defaultValue.HasValue)
            cellFormat.eyn(defaultValue.Value);

        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15)))
            format.__ne629fa6598d732768f7c726b(global::System.Xml.XmlConvert.ToBoolean(reader.Value));
        else if (defaultValue.HasValue)
            cellFormat.ezd(defaultValue.Value);

        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15)))
            format.__n4a44dc15364204a80fe80e90(global::System.Xml.XmlConvert.ToBoolean(reader.Value));
        else if (defaultValue.HasValue)
            cellFormat.eza(defaultValue.Value);

        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15)))
            format.eld(global::System.Xml.XmlConvert.ToBoolean(reader.Value));
        else if (defaultValue.HasValue)
            cellFormat.ezf(defaultValue.Value);

        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15)))
        {
            format.__ne7f6c011776e8db7cd330b54(global::System.Xml.XmlConvert.ToBoolean(reader.Value));
            // Returning here only skips the default fallback for this last attribute, so it
            // matches the if/else form of the blocks above.
            return;
        }
        if (defaultValue.HasValue)
            cellFormat.eyo(defaultValue.Value);
    }

    /// <summary>
    /// Resolves up to three index attributes against lookup lists built earlier in the parse. Each
    /// index is parsed with XmlConvert.ToInt32, which throws on non-numeric text. Each is then used
    /// directly as a list position, so a negative or too-large value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void ReadBorderIndexes(global::System.Xml.XmlReader reader, global::CellFormat5 format, global::System.Collections.Generic.List<int> indexMap, global::System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill> fills, global::System.Collections.Generic.List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> borders)
    {
        if (reader == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 18));
        if (format == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 18));
        if (indexMap == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 18));
        if (fills == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 18));
        if (borders == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 18));

        global::CellFormat4 cellFormat = format.elk();

        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 18)))
        {
            int index = global::System.Xml.XmlConvert.ToInt32(reader.Value);
            // The file's index is translated through indexMap before it is stored. For example,
            // index 3 stores indexMap[3]. The unchecked ushort cast wraps values above 65535, so
            // 65536 becomes 0.
            cellFormat.eyg((ushort)indexMap[index]);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 18)))
        {
            int fillIndex = global::System.Xml.XmlConvert.ToInt32(reader.Value);
            MellaRio.Core.Spreadsheet.XlsFill fill = fills[fillIndex];
            // The fill entry is handed to CopyFill together with the whole format rather than
            // stored as an index.
            CopyFill(fill, format);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 18)))
        {
            int borderIndex = global::System.Xml.XmlConvert.ToInt32(reader.Value);
            // An index exactly one past the end is pulled back to the last entry. For example,
            // with Count 4 an index of 4 reads borders[3], while 5 still throws. With an empty
            // list, index 0 becomes -1 and throws.
            if (borderIndex == borders.Count)
                borderIndex = borders.Count - 1;
            MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection bordersCollection = borders[borderIndex];
            this.WriteBorders(bordersCollection, format);
        }
    }

    /// <summary>
    /// Walks the four edges and then the two diagonals in the border collection, skipping null
    /// entries. For each, it updates the format's color and line style when the condition below
    /// holds. Every update also calls the same setter with true.
    /// </summary>
    private void WriteBorders(MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection borders, global::CellFormat5 format)
    {
        if (borders == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 10));
        if (format == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 10));

        MellaRio.Core.IBorder border = borders[MellaRio.BordersLineType.EdgeLeft];
        // The update runs when the format's flag getter returns true, or when IsSameBorder reports
        // that the entry's color or style differs from what the format holds for this side.
        if (border != null && (format.__n44cb730c420480a0477b505a() || IsSameBorder(border, format.__n49d180ecf56132819571bf39(), format.__nc2356069e9d1e79ca9243781())))
        {
            format.__n4b227777d4dd1fc61c6f884f(true);
            format.__n49d180ecf56132819571bf39().xe(border.OColor, true);
            format.eld(border.LineStyle);
        }

        border = borders[MellaRio.BordersLineType.EdgeRight];
        if (border != null && (format.__n44cb730c420480a0477b505a() || IsSameBorder(border, format.__n785f3ec7eb32f30b90cd0fcf(), format.__n59e19706d51d39f66711c265())))
        {
            format.__n4b227777d4dd1fc61c6f884f(true);
            format.__n785f3ec7eb32f30b90cd0fcf().xe(border.OColor, true);
            format.__nef2d127de37b942baad06145(border.LineStyle);
        }

        border = borders[MellaRio.BordersLineType.EdgeTop];
        if (border != null && (format.__n44cb730c420480a0477b505a() || IsSameBorder(border, format.__n8527a891e224136950ff32ca(), format.__neb624dbe56eb6620ae62080c())))
        {
            format.__n4b227777d4dd1fc61c6f884f(true);
            format.__n8527a891e224136950ff32ca().xe(border.OColor, true);
            format.__n4b227777d4dd1fc61c6f884f(border.LineStyle);
        }

        border = borders[MellaRio.BordersLineType.EdgeBottom];
        if (border != null && (format.__n44cb730c420480a0477b505a() || IsSameBorder(border, format.__n0b918943df0962bc7a1824c0(), format.__n535fa30d7e25dd8a49f15367())))
        {
            format.__n4b227777d4dd1fc61c6f884f(true);
            format.__n0b918943df0962bc7a1824c0().xe(border.OColor, true);
            format.ekz(border.LineStyle);
        }

        border = borders[MellaRio.BordersLineType.DiagonalDown];
        if (border != null)
        {
            if (format.__n44cb730c420480a0477b505a() || IsSameBorder(border, format.__n811786ad1ae74adfdd20dd03(), format.__n7688b6ef52555962d008fff8()))
            {
                format.__n4b227777d4dd1fc61c6f884f(true);
                format.__n811786ad1ae74adfdd20dd03().xe(border.OColor, true);
                format.__n4e07408562bedb8b60ce05c1(border.LineStyle);
            }
            // For diagonals, the show-line value is applied whenever the entry exists, even when
            // the color and style were left as they were.
            format.eli(border.ShowDiagonalLine);
        }

        border = borders[MellaRio.BordersLineType.DiagonalUp];
        if (border != null)
        {
            if (format.__n44cb730c420480a0477b505a() || IsSameBorder(border, format.__n811786ad1ae74adfdd20dd03(), format.__nff5a1ae012afa5d4c889c50a()))
            {
                format.__n4b227777d4dd1fc61c6f884f(true);
                format.__n811786ad1ae74adfdd20dd03().xe(border.OColor, true);
                format.__n5feceb66ffc86f38d952786c(border.LineStyle);
            }
            // As with the down diagonal, the show-line value is written regardless of whether the
            // style block above ran.
            format.__n8527a891e224136950ff32ca(border.ShowDiagonalLine);
        }
    }

    /// <summary>
    /// Compares color type first, then color value, then line style. It returns true as soon as any
    /// of the three differs, and false only when all three match.
    /// </summary>
    private static bool IsSameBorder(MellaRio.Core.IBorder border, MellaRio.OColor color, MellaRio.LineStyleType lineStyle)
    {
        MellaRio.OColor borderColor = border.OColor;
        if (borderColor.ColorType != color.ColorType)
            return true;
        if (borderColor.Value != color.Value)
            return true;
        return border.LineStyle != lineStyle;
    }

    /// <summary>
    /// Builds one relationship entry from up to four optional attributes and stores it in relations
    /// under the read id. Missing attributes leave id, type and target null and isExternal false.
    /// </summary>
    private static void ReadRelation(global::System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        if (reader == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16));
        if (relations == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16));

        string id = null;
        string type = null;
        string target = null;
        bool isExternal = false;
        string marker = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16);

        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16)))
            id = reader.Value;
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16)))
            type = reader.Value;
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16)))
        {
            target = reader.Value;
            // The target is lower-cased before the substring test. Any target containing the
            // marker is replaced by the marker alone, so all such targets collapse to one value.
            if (target.ToLower().Contains(marker))
                target = marker;
        }
        // isExternal becomes true only on an exact, case-sensitive match with the expected string.
        // Any other value, or no attribute, gives false.
        if (reader.MoveToAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16)))
            isExternal = reader.Value == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16);

        global::RelationEntry entry = new global::RelationEntry(target, type, isExternal);
        // The entry is stored through the collection's indexer keyed by id, which may be null if
        // the attribute was absent.
        relations[id] = entry;
    }

    /// <summary>
    /// Checks that the reader is on the expected root element, empties the workbook's object,
    /// worksheet and chart collections, and then reads each child element as a worksheet. It ends
    /// with the reader moved past the closing tag.
    /// </summary>
    private void ReadWorkbook(global::System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, global::ChartDataCache chartCache, global::System.String path)
    {
        if (reader == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 2));
        if (relations == null)
            throw new global::System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 2));
        if (reader.LocalName != MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 2))
            throw new global::System.Xml.XmlException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 2) + reader.Name);

        // Clearing first means that collections filled by an earlier read are replaced, not added
        // to.
        this.workbook.Objects.Clear();
        this.workbook.InnerWorksheets.Clear();
        this.workbook.InnerCharts.Clear();
        // Steps from the start tag onto its first child node.
        reader.Read();

        // The loop stops at the first end tag it meets, which, once children are consumed, is the
        // root's own closing tag.
        while (reader.NodeType != global::System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == global::System.Xml.XmlNodeType.Element)
            {
                // This branch does not advance the reader itself. ReadWorksheet must consume the
                // whole child element, or the loop would see the same node again.
                if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 2))
                    this.ReadWorksheet(reader, relations, chartCache, path);
                else
                    throw new global::System.Xml.XmlException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 2) + reader.Value);
            }
            else
            {
                // Whitespace, comments and other non-element nodes between children are skipped
                // one node at a time.
                reader.Read();
            }
        }

        // Consumes the closing tag so the caller resumes at the node after the root element.
        reader.Read();
    }
}
