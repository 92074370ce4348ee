/*
 * Finishes one sheet after it is read and parses a nested block of records into it. ProcessPage
 * picks the sheet's kind from counts of its record and token collections, applies pending state
 * held in shared fields (agoc, agoa, indexTable, agny, comments, agob) to each group's options,
 * and calls LinkCells to number groups when agob is nonzero. ParseRecords reads record types from
 * agnm in a loop, sends each to a handler while tracking the current source and a nesting depth,
 * and returns once the depth falls back to zero. MatchesStyle, LookupCell and FindByIndex support
 * the font record in that loop.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class SheetRecordReader2 {

    private void ProcessPage() {
        if (!hasDimensions) {
            activeSheet.rqc().rla().orp(CellAlignment2.Formula);
            activeSheet.rqc().rky().argg(false);
        }
        // The starting kind comes from the token list and may be replaced below only when the
        // record count and token count fit one of the fixed patterns.
        TokenKind5 kind = activeSheet.rpy().mkq(false).akux();
        int tokenCount = activeSheet.rpy().Count;
        // For example, three records and a single Fmla token whose akvd() is true gives JumpTable.
        // Any other mix of counts keeps the starting kind.
        if (activeSheet.rpz().Count == 3 && tokenCount == 1 && kind == TokenKind5.Fmla) {
            if (activeSheet.rni.mkq(0).akvd()) {
                kind = TokenKind5.JumpTable;
            }
        } else if (activeSheet.rpz().Count == 4) {
            if (tokenCount == 1) {
                if (kind == TokenKind5.Fmla && activeSheet.rpy().mkq(0).akvn()) {
                    kind = TokenKind5.RowBlock;
                }
            } else if (tokenCount == 2) {
                if (!activeSheet.rpy().mkq(0).akvb()
                    && activeSheet.rpy().mkq(1).akvb()
                    && kind == TokenKind5.Formula
                    && activeSheet.rpy().mkq(1).akux() == TokenKind5.Fmla) {
                    kind = TokenKind5.Group;
                }
            }
        } else if (activeSheet.rpz().Count == 5) {
            if (tokenCount == 2
                && !activeSheet.rpy().mkq(0).akvb()
                && activeSheet.rpy().mkq(1).akvb()
                && kind == TokenKind5.Formula
                && activeSheet.rpy().mkq(1).akux() == TokenKind5.Fmla
                && activeSheet.rpy().mkq(1).akvn()) {
                kind = TokenKind5.Cell;
            }
        }
        // rpf is called once, after all reclassification, so the sheet sees only the final kind.
        activeSheet.rpf(kind);

        // khh runs only for records where both aukh() and aujn() return a value.
        foreach (CellRecord3 record in activeSheet.rpz()) {
            if (record.aukh() != null && record.aujn() != null) {
                record.aujn().khh();
            }
        }

        if (activeSheet.rpv() != null && activeSheet.rpv().Count != 0) {
            foreach (DrawingShape shape in activeSheet.rpu()) {
                // Shapes already in End mode are left as they are. Each other shape gets an End
                // command and is then switched to Table.
                if (shape.GetMode() != CellKind7.End) {
                    shape.Commands().awye().frn(CellKind7.End);
                    shape.SetMode(CellKind7.Table);
                }
            }
        }

        // The block starts as agoc. Each non-null indexTable entry either ORs its level into the
        // block or becomes the block if none is set yet. With agoc null and both entries set,
        // entry 0 becomes the block and entry 1's level is ORed into entry 0's own level, so entry
        // 0 is changed.
        if (agoc != null || agoa != 0) {
            CellBlock block = agoc;
            if (indexTable != null) {
                if (indexTable[0] != null) {
                    if (block != null) {
                        block.adzl().level |= ((CellBlock) indexTable[0]).adzl().level;
                    } else {
                        block = (CellBlock) indexTable[0];
                    }
                }
                if (indexTable[1] != null) {
                    if (block != null) {
                        block.adzl().level |= ((CellBlock) indexTable[1]).adzl().level;
                    } else {
                        block = (CellBlock) indexTable[1];
                    }
                }
            }
            // Only groups with arfa 0 are handled here. A group is skipped when comments holds an
            // entry whose rowIndex equals the group's position i in agny and whose columnIndex is
            // 0xFFFF.
            for (int i = 0; i < agny.Count; i++) {
                CellFormat4 group = (CellFormat4) agny[i];
                if (group.arfa != 0) {
                    continue;
                }
                CellRecord3 record = (CellRecord3) group.arez;
                bool hidden = false;
                if (comments != null) {
                    for (int j = 0; j < comments.Count; j++) {
                        RecordEntry entry = (RecordEntry) comments[j];
                        if (entry.rowIndex == i && entry.columnIndex == 0xFFFF) {
                            hidden = true;
                            break;
                        }
                    }
                }
                if (hidden) {
                    continue;
                }
                BorderOptions options = record.aukv();
                // When a block exists, the options go to that block and the agoa bits below are
                // not applied.
                if (block != null) {
                    block.adzi(options, -1, comments);
                    continue;
                }
                // Bits 0x1, 0x2, 0x10 and 0x20 each turn on one paper size. For example, agoa 0x12
                // turns on LetterSmall and Tabloid. Bits 0x4 and 0x8 are not read.
                bool enabled = (agoa & 1) != 0;
                if (enabled) {
                    options.aebi(PaperSize2.Letter, enabled);
                }
                enabled = (agoa & 2) != 0;
                if (enabled) {
                    options.aebi(PaperSize2.LetterSmall, enabled);
                }
                enabled = (agoa & 0x10) != 0;
                if (enabled) {
                    options.aebi(PaperSize2.Tabloid, enabled);
                }
                enabled = (agoa & 0x20) != 0;
                if (enabled) {
                    options.aebi(PaperSize2.Ledger, enabled);
                }
            }
        }

        // rop is always copied, even when it is zero. Only a nonzero value causes groups to be
        // renumbered.
        activeSheet.rop = agob;
        if (agob != 0) {
            LinkCells();
        }
        // The remaining alignment steps apply only to auto-shape kinds.
        if (!ShapeCollection2.IsAutoShapeKind(activeSheet.rpx())) {
            return;
        }
        if (!agod) {
            activeSheet.rra().orp(CellAlignment2.Table);
        }
        activeSheet.rrh().osd(activeSheet.rra());
    }

    /// <summary>
    /// Numbers the groups in two passes: first every arfa 0 group, then every arfa 1 group, with
    /// one counter that runs on across both passes. A group with no arff still uses up a number.
    /// Each arfa 1 group's Trendline2 gets its number minus the sheet's record count. With three
    /// arfa 0 groups, two arfa 1 groups and three records, the second pass assigns 3 and 4 and
    /// passes 0 and 1 to auhe.
    /// </summary>
    private void LinkCells() {
        int position = 0;
        for (int i = 0; i < agny.Count; i++) {
            CellFormat4 group = (CellFormat4) agny[i];
            if (group.arfa == 0) {
                if (group.arff != null) {
                    group.arff.tuq(position);
                }
                position++;
            }
        }
        int recordCount = activeSheet.rpz().Count;
        for (int i = 0; i < agny.Count; i++) {
            CellFormat4 group = (CellFormat4) agny[i];
            if (group.arfa == 1) {
                if (group.arff != null) {
                    group.arff.tuq(position);
                }
                Trendline2 cell = (Trendline2) group.arez;
                cell.auhe(position - recordCount);
                position++;
            }
        }
    }

    /// <summary>
    /// The first record's bytes give the secondary flag (byte 0 equal to 1) and four Int16 values
    /// at offsets 2, 6, 10 and 14 that are passed to abbn.
    /// </summary>
    private void ParseRecords() {
        ReadNextRecord();
        bool isSecondary = agno[0] == 1;
        int left = BitConverter.ToInt16(agno, 2);
        int top = BitConverter.ToInt16(agno, 6);
        int width = BitConverter.ToInt16(agno, 10);
        int height = BitConverter.ToInt16(agno, 14);
        activeSheet.rqc().abbn(left, top, width, height);
        CellFormatSource source = null;
        // depth counts open 4147 records. source and color carry over between records until a 4125
        // or 4126 record changes them.
        int depth = 0;
        Color color = Color.Empty;
        bool autoColor = true;
        CellBlock block = null;
        while (true) {
            agnn = agnm.bblo(agnl);
            ushort recordType = agnn;
            switch (recordType) {
                // These two record types end parsing with an IOException.
                case 10:
                case 574:
                    throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                case 2134:
                    agoi(source);
                    break;
                case 2135:
                    block = agog(source, false);
                    if (block.adzl() != null) {
                        block.adzi(source, source.tzp(), agnv);
                    }
                    break;
                // Payloads are collected only at nesting depth 2, into a list created on first
                // use. At any other depth the record is handled the same way as the default case.
                case 2206:
                    if (depth == 2) {
                        if (source.twg == null) {
                            source.twg = new ArrayList();
                        }
                        source.twg.Add(ReadPayload());
                    } else {
                        agnp = agnm.bblo(agnl);
                        agnm.bblm(agnp);
                    }
                    break;
                case 4116:
                    agog(isSecondary);
                    break;
                case 4125:
                    ReadNextRecord();
                    autoColor = true;
                    color = Color.Empty;
                    // Byte 0 chooses the source, and the secondary flag decides which of each pair
                    // is used for values 0 and 1. Any other value leaves source as it was before
                    // tyr is called.
                    byte axisKind = agno[0];
                    switch (axisKind) {
                        case 0:
                            source = isSecondary ? activeSheet.rqh() : activeSheet.rqe();
                            break;
                        case 1:
                            source = isSecondary ? activeSheet.rqg() : activeSheet.rqf();
                            break;
                        case 2:
                            source = activeSheet.rqi();
                            break;
                    }
                    source.tyr(true);
                    break;
                case 4126:
                    // The color and auto flag read here are used by a later 4134 record.
                    color = agog(source, out autoColor);
                    break;
                case 4127:
                    WriteNumberFormat(source);
                    break;
                case 4128:
                    ReadSheetFlags(source);
                    break;
                case 4129:
                    ReadRecord(source);
                    break;
                case 4133:
                    block = new CellBlock(agnr, activeSheet);
                    WriteCellRecord(block, true);
                    if (block.adzi() != null) {
                        block.adzi(activeSheet, isSecondary);
                    }
                    break;
                case 4134:
                    // A value of -1 means no font. Otherwise the index is stored, the flag records
                    // whether rru has an entry with that index, and the stored color is replaced
                    // by the 4126 color when the font does not match it.
                    int fontIndex = agou();
                    if (fontIndex != -1) {
                        source.tzj().aksf(fontIndex);
                        CellEntry entry = FindByIndex(fontIndex);
                        source.tzj().aksj(entry != null);
                        FontInfo4 font = LookupCell(fontIndex);
                        if (!MatchesStyle(font, color)) {
                            source.tzj().aksf().xqp(color);
                        }
                    }
                    break;
                case 4147:
                    depth++;
                    ResetModeTwo();
                    break;
                case 4148:
                    ClearModeTwo();
                    depth--;
                    // depth starts at 0, so the 4148 that closes the first 4147 ends the loop.
                    if (depth == 0) {
                        return;
                    }
                    break;
                case 4149:
                    ReadSignature();
                    break;
                case 4174:
                    agoz(source);
                    break;
                case 4175:
                    WriteXfRecord((BlockContext) activeSheet.rqc(), !isSecondary);
                    break;
                case 4194:
                    ReadCellFormat(source);
                    break;
                default:
                    agnp = agnm.bblo(agnl);
                    agnm.bblm(agnp);
                    break;
            }
        }
    }

    /// <summary>
    /// The length is read as an Int32 at offset 12 and the data is copied from offset 16, so agno
    /// must hold at least 16 plus length bytes.
    /// </summary>
    private byte[] ReadPayload() {
        ReadNextRecord();
        int length = BitConverter.ToInt32(agno, 12);
        byte[] data = new byte[length];
        Array.Copy(agno, 16, data, 0, length);
        return data;
    }

    /// <summary>
    /// An empty color matches when xqn() is -1 or above 56. For example, 57 matches and 10 does
    /// not, in which case the caller writes the empty color onto the font. A non-empty color is
    /// compared with xrj() using Equals.
    /// </summary>
    internal static bool MatchesStyle(FontInfo4 font, Color color) {
        if (color.IsEmpty) {
            if (font.xqn() == -1) {
                return true;
            }
            return font.xqn() > 56;
        }
        return font.xrj().Equals(color);
    }

    private FontInfo4 LookupCell(int index) {
        return agnr.tcz(index);
    }

    /// <summary>
    /// Searches rru in order and returns the first entry whose aeee equals the index, or null when
    /// there is none.
    /// </summary>
    private CellEntry FindByIndex(int index) {
        foreach (CellEntry entry in activeSheet.rru()) {
            if (entry.aeee == index) {
                return entry;
            }
        }
        return null;
    }
}
