/// <summary>
/// Splits a rich-text format string at each '@' into literal segments and writes cell values
/// through a CellWriter by placing the value text between those segments. ParseRichText must run
/// first, because every write path reads the segments and marker arrays it fills. It also handles
/// escapes, quoted runs and '_' or '*' markers, recording each marker's segment and offset. When
/// the conversion from the base class yields a custom slot, the value is written as plain text, as
/// the literal segment with an optional leading minus, or as a buffer built from the segments.
/// Marker positions are then passed to the writer as offsets into the final text.
/// </summary>
internal class RichTextWriter : BufferHelper {
    /// <summary>
    /// Pieces of format text between '@' signs, with null for an empty piece, so a format with n
    /// '@' signs gives n+1 entries.
    /// </summary>
    private char[][] segments;
    /// <summary>
    /// Sum of the lengths of the non-null segments, used to size the joined buffer.
    /// </summary>
    private int totalLength;
    /// <summary>
    /// markerSegments, markerOffsets and markers are parallel arrays indexed by marker and stay
    /// null when the format has no marker.
    /// </summary>
    private int[] markerSegments;
    private int[] markerOffsets;
    private int[] markers;
    /// <summary>
    /// Cursors shared by WriteValue and AppendSegment during one write, reset at the start of each
    /// write.
    /// </summary>
    private int writePosition;
    private int markerIndex;

    internal RichTextWriter(FormatContext2 context, string format) : base(context, format) {
    }

    /// <summary>
    /// Returns the marker codes, which are null when the format has no marker.
    /// </summary>
    internal override int[] SegmentLengths() {
        return markers;
    }

    internal int TotalLength() {
        return totalLength;
    }

    internal bool IsSingleSegment() {
        // True when the format held no '@'.
        return segments.Length < 2;
    }

    protected override void ParseRichText(char[] chars, int start, int end) {
        System.Collections.ArrayList parts = new System.Collections.ArrayList(3);
        System.Collections.ArrayList partIndexes = null;
        System.Collections.ArrayList partOffsets = null;
        System.Collections.ArrayList markerCodes = null;
        System.Text.StringBuilder current = new System.Text.StringBuilder(end - start);
        while (start < end) {
            char ch = chars[start];
            switch (ch) {
            case '@':
                if (current.Length <= 0) {
                    parts.Add(null);
                } else {
                    parts.Add(current.ToString());
                    current.Length = 0;
                }
                break;
            case '[':
                // The call returns the index to resume from, and continue skips the increment at
                // the end of the loop.
                start = EngineHost.aevo(chars, start, end, (System.Text.StringBuilder)null, true);
                continue;
            case '\\':
                start++;
                if (start < end) {
                    current.Append(chars[start]);
                }
                break;
            case '"':
                start++;
                // An unterminated quote consumes the rest of the range, while a closed quote is
                // skipped by the later increment.
                while (start < end && chars[start] != '"') {
                    current.Append(chars[start]);
                    start++;
                }
                break;
            case '_':
            case '*':
                // A marker character at the very end of the range is dropped and nothing is
                // recorded for it.
                if (start + 1 < end) {
                    if (partIndexes == null) {
                        partIndexes = new System.Collections.ArrayList(3);
                        partOffsets = new System.Collections.ArrayList(3);
                        markerCodes = new System.Collections.ArrayList(3);
                    }
                    partIndexes.Add(parts.Count);
                    partOffsets.Add(current.Length);
                    // The offset is taken within the current segment, and the extra increment
                    // consumes the character after the marker, so that character never enters the
                    // text.
                    markerCodes.Add(CellWriter.aeuy(chars[start] == '*', current.Length, chars[start + 1]));
                    start++;
                }
                break;
            default:
                current.Append(ch);
                break;
            }
            start++;
        }
        // The last part is always added, so parts holds one more entry than there were '@' signs.
        if (current.Length <= 0) {
            parts.Add(null);
        } else {
            parts.Add(current.ToString());
        }
        segments = new char[parts.Count][];
        totalLength = 0;
        for (int i = 0; i < segments.Length; i++) {
            object part = parts[i];
            if (part != null) {
                segments[i] = ((string)part).ToCharArray();
                totalLength += segments[i].Length;
            }
        }
        if (markerCodes == null) {
            return;
        }
        markers = new int[markerCodes.Count];
        markerSegments = new int[markers.Length];
        markerOffsets = new int[markers.Length];
        for (int i = 0; i < markers.Length; i++) {
            markerSegments[i] = (int)partIndexes[i];
            markerOffsets[i] = (int)partOffsets[i];
            markers[i] = (int)markerCodes[i];
        }
    }

    public override CellWriter ConvertValue(CellContext context, System.TypeCode typeCode, object value) {
        return this.WriteTypedValue(context, typeCode, value, false);
    }

    internal CellWriter WriteTypedValue(CellContext context, System.TypeCode typeCode, object value, bool formatOnly) {
        CellWriter writer = base.ConvertValue(context, typeCode, value);
        // Any result that is not Custom is returned as the base class produced it.
        if (writer.aeva() != SlotKind2.Custom) {
            return writer;
        }
        switch (typeCode) {
        case System.TypeCode.Boolean:
            // Boolean values are written as their upper-cased text, so true becomes "TRUE".
            this.WriteValue(context, value.ToString().ToUpper(), writer, formatOnly);
            break;
        case System.TypeCode.Int32:
            // An Int32 is widened to double and follows the same path as a Double.
            this.WriteValue(context, (double)(int)value, writer, formatOnly);
            break;
        case System.TypeCode.Double:
            this.WriteValue(context, (double)value, writer, formatOnly);
            break;
        case System.TypeCode.DateTime:
            this.__n5feceb66ffc86f38d952786c((System.DateTime)value);
            this.WriteValue(context, this.__n5feceb66ffc86f38d952786c((System.DateTime)value), writer, formatOnly);
            break;
        case System.TypeCode.Decimal:
        default:
            this.WriteValue(context, value.ToString(), writer, formatOnly);
            break;
        }
        return writer;
    }

    private void WriteValue(CellContext context, double number, CellWriter writer, bool formatOnly) {
        // With a single segment the number is written either in general form or as the literal
        // segment, which gets a leading minus when the number is negative.
        if (this.IsSingleSegment()) {
            if (EngineHost.aevn() != null && EngineHost.aevn().ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
                this.WriteGeneralNumber(writer, number);
                return;
            }
            this.WriteSingleSegment(writer, number < 0d);
            return;
        }
        string text;
        // With several segments the number is written as plain text from another converter, with
        // no segments inserted, or as empty text when formatOnly is set.
        if (formatOnly) {
            text = "";
        } else {
            text = ((BufferHelper)EngineHost.aevp().nys()).ConvertValue(context, System.TypeCode.Double, (object)number).aevc();
        }
        this.WritePlainText(writer, text);
    }

    private void WriteGeneralNumber(CellWriter writer, double number) {
        string text = FormatDouble(number);
        writer.aeuy(SlotKind2.Text, text);
    }

    /// <summary>
    /// Formats the number with a format string, then applies two regex replacements, and the last
    /// one maps each match through ReplaceMatch.
    /// </summary>
    internal static string FormatDouble(double value) {
        string text = value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        text = System.Text.RegularExpressions.Regex.Replace(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
        return System.Text.RegularExpressions.Regex.Replace(text, pattern, ReplaceMatch);
    }

    private void WriteValue(CellContext context, string text, CellWriter writer, bool formatOnly) {
        if (this.IsSingleSegment()) {
            if (formatOnly) {
                this.WriteSingleSegment(writer, false);
                return;
            }
            this.WritePlainText(writer, text);
            return;
        }
        // With several segments the value text goes between every pair of segments, so it appears
        // once per '@'.
        if (markers != null) {
            writer.aeuy(markers);
        }
        char[] textChars = text.ToCharArray();
        // For example, "Total: @ units" gives segments of 7 and 6 characters, so the value "42"
        // needs 13 + 2 × 1 = 15 characters.
        char[] buffer = new char[totalLength + textChars.Length * (segments.Length - 1)];
        writePosition = 0;
        markerIndex = 0;
        this.AppendSegment(buffer, 0, writer);
        for (int i = 1; i < segments.Length; i++) {
            System.Array.Copy(textChars, 0, buffer, writePosition, textChars.Length);
            writePosition += textChars.Length;
            this.AppendSegment(buffer, i, writer);
        }
        writer.aeuy(SlotKind2.Text, buffer);
    }

    private void WritePlainText(CellWriter writer, string text) {
        // Markers and color are cleared first, so marker settings from the format do not apply to
        // this plain text.
        writer.aeuy((int[])null);
        writer.aeuy(System.Drawing.Color.Empty);
        writer.aeuy(SlotKind2.Text, text);
    }

    private void WriteSingleSegment(CellWriter writer, bool negative) {
        if (markers != null) {
            writer.aeuy(markers);
            for (int i = 0; i < markers.Length; i++) {
                // A leading minus shifts every marker one place right. For example, a marker at
                // offset 2 in "0.00" moves to 3 in "-0.00".
                int offset = negative ? 1 + markerOffsets[i] : markerOffsets[i];
                writer.aeuy(i, offset);
            }
        }
        char[] result;
        if (negative) {
            // A null segment produces just "-" when the number is negative and an empty array
            // otherwise.
            if (segments[0] != null) {
                result = new char[segments[0].Length + 1];
                System.Array.Copy(segments[0], 0, result, 1, segments[0].Length);
                result[0] = '-';
            } else {
                result = new char[] { '-' };
            }
        } else if (segments[0] != null) {
            result = segments[0];
        } else {
            result = new char[0];
        }
        writer.aeuy(SlotKind2.Text, result);
    }

    private void AppendSegment(char[] buffer, int segmentIndex, CellWriter writer) {
        if (markers != null) {
            // Markers were recorded in parse order, so their segment indexes ascend and this loop
            // takes only those belonging to the current segment.
            while (markerIndex < markerSegments.Length && markerSegments[markerIndex] == segmentIndex) {
                // A marker's absolute position is the start of its segment in the buffer plus its
                // offset within that segment.
                writer.aeuy(markerIndex, writePosition + markerOffsets[markerIndex]);
                markerIndex++;
            }
        }
        char[] segment = segments[segmentIndex];
        // A null segment adds no text but still places its markers at the current position.
        if (segment != null) {
            System.Array.Copy(segment, 0, buffer, writePosition, segment.Length);
            writePosition += segment.Length;
        }
    }

    public override SlotKind2 __n4e07408562bedb8b60ce05c1() {
        return SlotKind2.Text;
    }

    public override void Accept(IVisitor visitor) {
    }

    private static string ReplaceMatch(System.Text.RegularExpressions.Match match) {
        // The index is the match's first character minus 45, so '-' maps to position 0 and '0' to
        // position 3 of the lookup string.
        char ch = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)[match.Value[0] - 45];
        return ch.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), "");
    }
}
