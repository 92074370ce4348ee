/// <summary>
/// Turns a cell style into a 16-byte fill record and bundles a few related record and option types.
/// In FillPattern2, bytes 0–2 hold the foreground RGB, 4–6 the background RGB, 8 a pattern code, 10
/// a flag byte, 12 the foreground palette index and 14 the background palette index. The
/// constructor seeds defaults, SetStyle rebuilds the buffer through UpdateFromStyle, and the Apply
/// methods overwrite single fields. The text and integer records each set a type code and a
/// payload, PageSetupOptions checks a name and applies margins and a size spec to a shape, and
/// ExportEntry only holds data.
/// </summary>
internal class FillPattern2 : PacketBase {
    private ColorPalette palette;
    private bool changed;
    private CellFormat7 style;
    internal FillPattern2(Connection connection, ColorPalette palette) {
        this.palette = palette;
        fye(4106);
        fxv = connection;
        fya(16);
        // Default layout: white foreground with index 78, black background with index 77, pattern
        // byte 1 and flag byte 1. UpdateFromStyle depends on these offsets.
        fxw = new byte[16];
        fxw[0] = 255;
        fxw[1] = 255;
        fxw[2] = 255;
        fxw[8] = 1;
        fxw[10] = 1;
        fxw[12] = 78;
        fxw[14] = 77;
    }
    /// <summary>
    /// Clears the foreground RGB and the pattern byte and sets the foreground index to 77. The
    /// background and the flag byte stay as they were.
    /// </summary>
    internal void ApplyNoFill() {
        fxw[0] = 0;
        fxw[1] = 0;
        fxw[2] = 0;
        fxw[8] = 0;
        fxw[12] = 77;
    }
    /// <summary>
    /// Rewrites parts of both colours and both palette indexes. The pattern byte and the flag byte
    /// are left unchanged.
    /// </summary>
    internal void ApplyGrayFill() {
        fxw[0] = 153;
        fxw[1] = 153;
        fxw[4] = 255;
        fxw[5] = 255;
        fxw[6] = 255;
        fxw[12] = 24;
        fxw[14] = 9;
    }
    internal void ApplyBlackFill() {
        fxw[0] = 0;
        fxw[1] = 0;
        fxw[2] = 0;
        fxw[10] = 1;
    }
    /// <summary>
    /// Only mode 1 does anything: it sets bit 1 of the flag byte and keeps the other bits, so a
    /// flag byte of 1 becomes 3. Any other mode leaves the buffer unchanged.
    /// </summary>
    internal void UpdatePattern(int mode) {
        if (mode == 1) {
            fxw[10] |= 2;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormat7 Style() {
        return style;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyle(CellFormat7 value) {
        style = value;
        UpdateFromStyle();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasChanged() {
        return changed;
    }
    private void UpdateFromStyle() {
        bool noFill = style.oqx() == BorderStyle8.None;
        System.Drawing.Color foreColor = style.oqv();
        System.Drawing.Color backColor = style.oqt();
        // When afyy is true for the foreground but not for the background, the foreground becomes
        // White. That makes it go through the palette lookup below instead of the default branch.
        if (ColorUtil.afyy(foreColor) && !ColorUtil.afyy(backColor)) {
            foreColor = System.Drawing.Color.White;
        }
        if (noFill || ColorUtil.afyy(foreColor)) {
            fxw[0] = 255;
            fxw[1] = 255;
            fxw[2] = 255;
            fxw[12] = 78;
        } else {
            // First tries an exact colour match. If that fails, it tries a second lookup by RGB
            // components, and if both fail it falls back to the white/78 default. A successful
            // match clears bit 0 of the flag byte, so a flag byte of 3 becomes 2.
            int foreIndex = palette.rby(foreColor);
            if (foreIndex != -1) {
                fxw[0] = foreColor.R;
                fxw[1] = foreColor.G;
                fxw[2] = foreColor.B;
                fxw[12] = (byte)foreIndex;
                fxw[10] &= 254;
                // A match whose palette index is below 9 still marks the record as changed.
                if (foreIndex < 9) {
                    changed = true;
                }
            } else {
                // Any miss on the first lookup marks the record changed, even if the RGB lookup
                // then succeeds.
                changed = true;
                foreIndex = palette.rby(foreColor.R, foreColor.G, foreColor.B);
                if (foreIndex != -1) {
                    fxw[0] = foreColor.R;
                    fxw[1] = foreColor.G;
                    fxw[2] = foreColor.B;
                    fxw[12] = (byte)foreIndex;
                    fxw[10] &= 254;
                } else {
                    fxw[0] = 255;
                    fxw[1] = 255;
                    fxw[2] = 255;
                    fxw[12] = 78;
                }
            }
        }
        // The background has no RGB fallback: a colour missing from the palette gives black with
        // index 77 and marks the record changed.
        if (noFill || ColorUtil.afyy(backColor)) {
            fxw[4] = 0;
            fxw[5] = 0;
            fxw[6] = 0;
            fxw[14] = 77;
        } else {
            int backIndex = palette.rby(backColor);
            if (backIndex != -1) {
                fxw[4] = backColor.R;
                fxw[5] = backColor.G;
                fxw[6] = backColor.B;
                fxw[14] = (byte)backIndex;
                fxw[10] &= 254;
            } else {
                changed = true;
                fxw[4] = 0;
                fxw[5] = 0;
                fxw[6] = 0;
                fxw[14] = 77;
            }
        }
        // Runs after the colour steps, so it overrides their flag-byte changes. Automatic resets
        // the flag byte to 1, None clears the pattern and flag bytes, and Custom sets bit 0 of the
        // pattern byte. Other values leave both bytes alone.
        switch (style.oqx()) {
        case BorderStyle8.Automatic:
            fxw[10] = 1;
            break;
        case BorderStyle8.None:
            fxw[8] = 0;
            fxw[10] = 0;
            break;
        case BorderStyle8.Custom:
            fxw[8] |= 1;
            fxw[10] = 0;
            break;
        }
        // Runs after the switch, so a pattern fill replaces whatever pattern byte the switch set.
        if (style.ord() != null && style.oqz().bbej() == FillMode.Pattern) {
            ApplyPatternFill();
        }
        // Applied last, so bit 1 survives the switch resetting the flag byte.
        if (style.oqy()) {
            fxw[10] |= 2;
        }
    }
    /// <summary>
    /// Checks the same two conditions again, so a direct call without a pattern fill does nothing.
    /// Pattern kinds not listed leave byte 8 unchanged, and several kinds share one code, so the
    /// mapping can't be reversed.
    /// </summary>
    internal void ApplyPatternFill() {
        if (style.ord() == null) {
            return;
        }
        if (style.oqz().bbej() != FillMode.Pattern) {
            return;
        }
        switch (style.oqz().bbex()) {
        case PatternKind2.Percent5:
        case PatternKind2.Percent10:
            fxw[8] = 18;
            break;
        case PatternKind2.Percent20:
            fxw[8] = 17;
            break;
        case PatternKind2.Percent25:
        case PatternKind2.Percent30:
            fxw[8] = 16;
            break;
        case PatternKind2.Percent40:
            fxw[8] = 2;
            break;
        case PatternKind2.Percent50:
        case PatternKind2.Percent60:
        case PatternKind2.Percent70:
        case PatternKind2.Percent75:
        case PatternKind2.Percent80:
            fxw[8] = 3;
            break;
        case PatternKind2.Percent90:
            fxw[8] = 4;
            break;
        case PatternKind2.DarkHorizontal:
            fxw[8] = 13;
            break;
        case PatternKind2.DarkVertical:
            fxw[8] = 14;
            break;
        case PatternKind2.DarkDownwardDiagonal:
            fxw[8] = 7;
            break;
        case PatternKind2.DarkUpwardDiagonal:
            fxw[8] = 8;
            break;
        case PatternKind2.SmallCheckerBoard:
            fxw[8] = 7;
            break;
        case PatternKind2.Trellis:
            fxw[8] = 8;
            break;
        case PatternKind2.LightHorizontal:
            fxw[8] = 12;
            break;
        case PatternKind2.LightVertical:
            fxw[8] = 11;
            break;
        case PatternKind2.LightDownwardDiagonal:
            fxw[8] = 12;
            break;
        case PatternKind2.LightUpwardDiagonal:
            fxw[8] = 11;
            break;
        case PatternKind2.SmallGrid:
            fxw[8] = 6;
            break;
        case PatternKind2.DottedDiamond:
            fxw[8] = 5;
            break;
        case PatternKind2.WideDownwardDiagonal:
            fxw[8] = 13;
            break;
        case PatternKind2.WideUpwardDiagonal:
            fxw[8] = 14;
            break;
        case PatternKind2.DashedUpwardDiagonal:
            fxw[8] = 12;
            break;
        case PatternKind2.DashedDownwardDiagonal:
            fxw[8] = 11;
            break;
        case PatternKind2.NarrowVertical:
            fxw[8] = 17;
            break;
        case PatternKind2.NarrowHorizontal:
            fxw[8] = 16;
            break;
        case PatternKind2.DashedVertical:
        case PatternKind2.DashedHorizontal:
        case PatternKind2.LargeConfetti:
            fxw[8] = 13;
            break;
        case PatternKind2.LargeGrid:
            fxw[8] = 15;
            break;
        case PatternKind2.HorizontalBrick:
            fxw[8] = 14;
            break;
        case PatternKind2.LargeCheckerBoard:
            fxw[8] = 9;
            break;
        case PatternKind2.SmallConfetti:
            fxw[8] = 14;
            break;
        case PatternKind2.ZigZag:
            fxw[8] = 13;
            break;
        case PatternKind2.SolidDiamond:
            fxw[8] = 17;
            break;
        case PatternKind2.DiagonalBrick:
            fxw[8] = 13;
            break;
        case PatternKind2.OutlinedDiamond:
            fxw[8] = 10;
            break;
        case PatternKind2.Plaid:
            fxw[8] = 9;
            break;
        case PatternKind2.Sphere:
        case PatternKind2.Weave:
            fxw[8] = 15;
            break;
        case PatternKind2.DottedGrid:
        case PatternKind2.Divot:
            fxw[8] = 9;
            break;
        case PatternKind2.Shingle:
            fxw[8] = 12;
            break;
        case PatternKind2.Wave:
            fxw[8] = 9;
            break;
        }
    }
}
internal partial class TextHeaderRecord : TaggedPayload {
    internal TextHeaderRecord(string text) {
        typeCode = 661;
        int length = text.Length;
        // Sized at four bytes plus two per character: the space WriteString fills from offset 0.
        // Null text throws at the Length access.
        payload = new byte[4 + length * 2];
        int offset = 0;
        PacketSerializer.WriteString(payload, ref offset, text);
    }
}
internal class TextValueRecord : TaggedPayload {
    internal TextValueRecord(string text) {
        typeCode = 355;
        // Uses the same sizing as TextHeaderRecord; only the type code differs.
        payload = new byte[text.Length * 2 + 4];
        int offset = 0;
        PacketSerializer.WriteString(payload, ref offset, text);
    }
}
internal class TextLabelRecord : TaggedPayload {
    internal TextLabelRecord(string text) {
        typeCode = 167;
        // Uses the same sizing again, with its own type code.
        payload = new byte[text.Length * 2 + 4];
        int offset = 0;
        PacketSerializer.WriteString(payload, ref offset, text);
    }
}
internal class IntegerValueRecord : TaggedPayload {
    internal IntegerValueRecord() {
        typeCode = 168;
    }
    /// <summary>
    /// Builds a fresh 8-byte payload on each call. Bytes 0–3 take the first four bytes BitConverter
    /// produces for xxo(), in platform byte order. Byte 4 is 1 when xxn() is true, and the
    /// remaining bytes stay zero.
    /// </summary>
    internal void WriteValue(ArrayFormula formula) {
        payload = new byte[8];
        System.Array.Copy(System.BitConverter.GetBytes(formula.xxo()), 0, payload, 0, 4);
        if (formula.xxn()) {
            payload[4] = 1;
        }
    }
}
internal class PageSetupOptions {
    private string functionName;
    internal string title;
    internal string sizeSpec;
    internal string comment;
    internal bool showGridlines;
    internal bool isVisible;
    [System.Runtime.CompilerServices.SpecialName]
    internal string FunctionName() {
        return functionName;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFunctionName(string value) {
        if (value != null) {
            // The lookup table is built on first use with 18 entries mapped to 0–17 and kept in a
            // static field shared by every instance.
            if (LookupTables2.bcfy == null) {
                System.Collections.Generic.Dictionary<string, int> names = new System.Collections.Generic.Dictionary<string, int>(18);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 0);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 2);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 3);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 4);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 5);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 6);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 7);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 8);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 9);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 10);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 11);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 12);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 13);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 14);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 15);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 16);
                names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 17);
                LookupTables2.bcfy = names;
            }
            int index;
            // Accepts a value only if it is a key in the table with an index from 0 to 17.
            // Otherwise, and also for null, control reaches the RecordException below, and the
            // stored name keeps its previous value.
            if (LookupTables2.bcfy.TryGetValue(value, out index) && index >= 0 && index <= 17) {
                functionName = value;
                return;
            }
        }
        throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
    }
    /// <summary>
    /// The size spec is applied before the margins. A margin is applied only when it is greater
    /// than zero, so the default of -1 and an explicit 0 both leave the shape's value as it was.
    /// </summary>
    internal void ApplyPageSetup(PictureShape shape, int dpi) {
        if (sizeSpec != null) {
            ParseSizeSpec(sizeSpec, shape, dpi);
        }
        if (leftMargin > 0d) {
            shape.get_Styles().fpx(leftMargin);
        }
        if (bottomMargin > 0d) {
            shape.get_Styles().fpz(bottomMargin);
        }
        if (rightMargin > 0d) {
            shape.get_Styles().fqa(rightMargin);
        }
        if (topMargin > 0d) {
            shape.get_Styles().fpv(topMargin);
        }
    }
    internal static void ParseSizeSpec(string spec, ChartShape shape, int dpi) {
        // The spec is a ';'-separated list of name:value entries. An entry that doesn't split into
        // exactly two parts is skipped, so "a:b:c" and "a" are both ignored.
        string[] entries = spec.Split(new char[] { ';' });
        for (int i = 0; i < entries.Length; i++) {
            string[] pair = entries[i].Split(new char[] { ':' });
            if (pair.Length != 2) {
                continue;
            }
            // Only the name is trimmed; the raw value text goes to ParseLength together with the
            // dpi.
            string name = pair[0].Trim();
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) {
                shape.SizeAsDouble(WorksheetXmlReader2.ParseLength(pair[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), dpi));
            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) {
                double offset = WorksheetXmlReader2.ParseLength(pair[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), dpi);
                // For value text longer than five characters, the offset or the size is rescaled
                // to keep the shape's ratio. Example: Size 100, Offset 50, SizeAsDouble 1.0 and a
                // parsed offset of 10 gives 720 > 500 and 72 < 200, so the offset becomes 1.0 /
                // 100 × 50 = 0.5.
                if (pair[1].Length > 5) {
                    if (offset * 72d > shape.Offset() * 10 && shape.SizeAsDouble() * 72d < shape.Size() * 2) {
                        offset = shape.SizeAsDouble() / shape.Size() * shape.Offset();
                    } else if (shape.SizeAsDouble() * 72d > shape.Size() * 10 && shape.OffsetAsDouble() * 72d < shape.Offset() * 5) {
                        shape.SizeAsDouble(shape.OffsetAsDouble() / shape.Offset() * shape.Size());
                    }
                }
                shape.OffsetAsDouble(offset);
            }
        }
    }
    /// <summary>
    /// Margins start at -1, which ApplyPageSetup treats as unset. Header and footer margins and the
    /// two default flags are not read anywhere in this class.
    /// </summary>
    internal bool useDefaultWidth = true;
    internal bool useDefaultHeight = true;
    internal double topMargin = -1d;
    internal double leftMargin = -1d;
    internal double bottomMargin = -1d;
    internal double rightMargin = -1d;
    internal double headerMargin = -1d;
    internal double footerMargin = -1d;
    public PageSetupOptions() { }
}
/// <summary>
/// Holds a key, prefix, suffix and raw payload with no behaviour of its own. All fields start as
/// null.
/// </summary>
internal class ExportEntry {
    internal string key;
    internal string prefix;
    internal string suffix;
    internal byte[] payload;
    public ExportEntry() { }
}
