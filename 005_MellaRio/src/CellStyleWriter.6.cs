/*
 * Turns style data from rich-text runs, cell readers, objects and element state into calls on run
 * lists, style objects and sinks. WriteRuns copies each run into a run list and reports whether
 * every run shares the first run's style, clearing the list when they do. Two switches map record
 * kinds to a label position and to a yes/no flag. RoundToPrecision depends on CountFractionDigits,
 * which rewrites exponent notation as plain digits before counting what follows the culture's
 * decimal separator. The other writers read getters from a source and pass each value to a setter
 * overload on the target.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class CellStyleWriter : IDisposable
{
    /// <summary>
    /// Each run's text is a Substring of text, so the run's first value must be a valid start and
    /// its second a length that stays inside text. Runs are compared with the first run by
    /// FontsEqual and by the R, G and B of the back colour; alpha is ignored. With no runs the loop
    /// is skipped, the list is cleared and true is returned.
    /// </summary>
    private bool WriteRuns(ArrayList runs, string text, RunList target)
    {
        var sameStyle = true;
        Color backColor = Color.Empty;
        Font firstFont = null;
        for (var i = 0; i < runs.Count; ++i)
        {
            var richTextRange = (RichTextRun)runs[i];
            var runText = text.Substring(richTextRange.alhe(), richTextRange.alhd());
            var font = this.CreateFont(richTextRange.alhf());
            if (i == 0)
            {
                firstFont = font;
                backColor = richTextRange.alhf().wux();
            }
            else if (sameStyle && (!this.FontsEqual(firstFont, font) || backColor.R != richTextRange.alhf().wux().R || backColor.G != richTextRange.alhf().wux().G || backColor.B != richTextRange.alhf().wux().B))
            {
                sameStyle = false;
            }
            // FromArgb(255, color) keeps the run's RGB but forces full opacity.
            target.__n5feceb66ffc86f38d952786c(runText, font, Color.FromArgb(255, richTextRange.alhf().wux()), RunKind.kof);
        }
        // When all runs match, the list is emptied, so the caller can apply one style instead of
        // separate runs.
        if (sameStyle)
            target.Clear();
        return sameStyle;
    }

    /// <summary>
    /// Any kind not listed here falls through to kog.
    /// </summary>
    private LabelPosition ToValueKind(RecordKind2 kind)
    {
        switch (kind)
        {
            case RecordKind2.sag:
            case RecordKind2.saj:
            case RecordKind2.sao:
            case RecordKind2.sar:
            case RecordKind2.sas:
            case RecordKind2.sav:
            case RecordKind2.say:
            case RecordKind2.sbb:
            case RecordKind2.sbc:
            case RecordKind2.sbf:
            case RecordKind2.sbi:
            case RecordKind2.sby:
            case RecordKind2.scb:
            case RecordKind2.sce:
                return LabelPosition.koh;
            case RecordKind2.sam:
            case RecordKind2.san:
            case RecordKind2.sbl:
            case RecordKind2.sbm:
            case RecordKind2.sbn:
            case RecordKind2.sbo:
            case RecordKind2.sbp:
            case RecordKind2.sbq:
            case RecordKind2.sbr:
            case RecordKind2.sci:
            case RecordKind2.scj:
            case RecordKind2.sck:
            case RecordKind2.scl:
            case RecordKind2.scm:
                return LabelPosition.koi;
            case RecordKind2.sbs:
            case RecordKind2.sbt:
            case RecordKind2.sbu:
            case RecordKind2.sbv:
            case RecordKind2.sbw:
            case RecordKind2.sbx:
                return LabelPosition.kof;
            default:
                return LabelPosition.kog;
        }
    }

    /// <summary>
    /// Returns true only for the six kinds listed here, as read from the renderer's ColorModeValue.
    /// </summary>
    private bool HasSignPrefix(SheetRenderer2 renderer)
    {
        var kind = renderer.ColorModeValue();
        switch (kind)
        {
            case RecordKind2.sad:
            case RecordKind2.sar:
            case RecordKind2.sbb:
            case RecordKind2.sbi:
            case RecordKind2.sbr:
            case RecordKind2.sce:
                return true;
            default:
                return false;
        }
    }
        /// <summary>
        /// Values above 1.0 are returned unchanged. Otherwise, when the counted digits d exceed 15,
        /// the value is scaled by 10^(d-16), rounded to 15 places and scaled back, which rounds it
        /// to d-1 places; for d = 17 it becomes value*10, is rounded to 15 places, then divided by
        /// 10. This stays inside the 0 to 15 digit range that Math.Round accepts.
        /// </summary>
        private double RoundToPrecision(double value)
        {
            if (!(value > 1.0))
            {
                int digitCount = this.CountFractionDigits(value);
                if (digitCount > 15)
                {
                    double scaled = value * Math.Pow(10.0, (double)(digitCount - 15 - 1));
                    double rounded = Math.Round(scaled, 15);
                    double result = rounded * Math.Pow(10.0, (double)(16 - digitCount));
                    return result;
                }
                return value;
            }
            return value;
        }

        private int CountFractionDigits(double value)
    {
        // Only a single-character culture separator works here, because Convert.ToChar on a longer
        // string throws.
        var separator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        // Counting starts at 1, so the result is the number of fraction digits plus one; "0.125"
        // gives 4 and text with no separator gives 1.
        var count = 1;
        var digits = "";
        var text = value.ToString();
        var upperIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤ƀÛز\ufffeޥ\ueb71᳓\u07d0㨔ࠉ¤ƀÛز\ufffeޥ\ueb71Ბࠐ⣊", 3));
        var lowerIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤ƀÛز\ufffeޥ\ueb71᳓\u07d0㨔ࠉ¤ƀÛز\ufffeޥ\ueb71Ჟࠐ⣊", 3));
        // Exponent notation is detected through the two decoded markers. The text is split on 'E'
        // if the first marker was found and on 'e' otherwise, giving the mantissa in parts[0] and
        // the exponent in parts[1].
        if (upperIndex > 0 || lowerIndex > 0)
        {
            var parts = upperIndex > 0 ? text.Split('E') : text.Split('e');
            // The mantissa's leading minus is dropped so that it does not shift the index of the
            // separator.
            if (parts[0][0] == '-')
                parts[0] = parts[0].Substring(1);
            var separatorIndex = parts[0].IndexOf(separator);
            var exponent = Math.Abs(Convert.ToInt32(parts[1]));
            // If the mantissa has no separator, all of its characters are integer digits.
            if (separatorIndex <= 0)
            {
                digits = parts[0];
                if (parts[1][0] == '-')
                {
                    // For a negative exponent, shift is how far the separator must move past the
                    // existing digits. A positive shift prepends the decoded string once per step
                    // and puts the separator after the first character. A negative shift inserts
                    // the separator that many characters from the end.
                    var shift = exponent - (digits.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("࢝ᔇ", 3) + digits;
                            --shift;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digits = digits.Substring(0, digits.Length + shift) + separator + digits.Substring(digits.Length + shift);
                    }
                }
                else
                {
                    // For a positive exponent, the decoded string is appended once per step and no
                    // separator is added, so the final count is 1.
                    while (exponent > 0)
                    {
                        digits = digits + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("࢝ᔇ", 3);
                        --exponent;
                    }
                }
            }
            else
            {
                // The separator is removed, and separatorIndex then counts the mantissa's integer
                // digits in the same shift arithmetic as above.
                digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (parts[1][0] == '-')
                {
                    var shift = exponent - (separatorIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("࢝ᔇ", 3) + digits;
                            --shift;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digits = digits.Substring(0, separatorIndex + shift) + separator + digits.Substring(separatorIndex + shift);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        digits = digits + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("࢝ᔇ", 3);
                        --exponent;
                    }
                }
            }
            text = digits;
        }
        // Only characters after the first separator are counted.
        var position = text.IndexOf(separator, 0);
        if (position > 0)
        {
            for (var index = position + 1; index < text.Length; ++index)
                ++count;
        }
        return count;
    }

        /// <summary>
        /// The run style goes first into the sink from target's getter. Placement and anchor then
        /// pass through ItemKeyFactory.kcd, followed by rotation. ProgId is written only when it is
        /// neither null nor empty.
        /// </summary>
        private void WriteCellValue(OleObject item, IRangeItem target)
        {
            this.WriteRunStyle(item, target.__n5feceb66ffc86f38d952786c());
            target.__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(item.Placement()));
            target.__n6b86b273ff34fce19d6b804e(ItemKeyFactory.kcd(item.Anchor()));
            target.__n5feceb66ffc86f38d952786c(item.Rotation());
            if (item.ProgId() != null && item.ProgId() != "")
                target.__n5feceb66ffc86f38d952786c(item.ProgId());
        }

        private void WriteRichCell(ShapeProperties shape, CellValueReader reader, ITextStyle style)
        {
            // Font and colour are applied only when ajoc is set or ajod is not -1, and the colour
            // only when it is not empty.
            if (reader.ajoc() != null || reader.ajod() != -1)
            {
                style.__n5feceb66ffc86f38d952786c(this.CreateFont(reader.ajob()));
                var color = reader.ajob().wux();
                if (!color.IsEmpty)
                    style.__n5feceb66ffc86f38d952786c(this.aara(reader.ajob().wux()));
            }
            style.__n5feceb66ffc86f38d952786c(reader.ajom());
            // A number format is set only when ajom is false. A non-empty format string wins over
            // the index, and index 0 sets no format; any other index is looked up through context.
            if (!reader.ajom())
            {
                var formatIndex = reader.ajoh();
                var formatString = reader.ajog();
                if (formatString != null && formatString != "")
                    style.__n5feceb66ffc86f38d952786c(formatString);
                else if (formatIndex != 0)
                    style.__n5feceb66ffc86f38d952786c(context.aemp().yvj().nyh(formatIndex));
            }
            style.__n5feceb66ffc86f38d952786c(reader.ajoe());
            // Height is set only when ajon is false.
            if (!reader.ajon())
                style.Height(reader.ajok());
        }
        private void WriteRunStyle(ElementState state, FillSink sink)
        {
            this.aara(state.EnsureBinding(), sink.__n6b86b273ff34fce19d6b804e());
            this.aara(state.EnsureLink(), sink.__n5feceb66ffc86f38d952786c());
            // The font is written when a surface exists or the resource index is not -1.
            if (state.ResolveSurface() != null || state.GetResourceIndex() != -1)
            {
                sink.__n5feceb66ffc86f38d952786c(this.CreateFont(state.BuildSurface()));
                // The colour is skipped when wtl.gxn() is true or the colour is empty.
                if (!state.BuildSurface().wtl.gxn() && !state.BuildSurface().wux().IsEmpty)
                {
                    if (state.BuildSurface().wux().A != (byte)0)
                        sink.__n5feceb66ffc86f38d952786c(state.BuildSurface().wux());
                    else
                        sink.__n5feceb66ffc86f38d952786c(Color.FromArgb(state.BuildSurface().wux().ToArgb() | -16777216));
                }
            }
            // The flag and the four raw position values are written unless the state is both
            // auto-sized and enabled.
            if (!state.IsAutoSized() || !state.GetEnabledState())
            {
                sink.__n4e07408562bedb8b60ce05c1(false);
                sink.__nd4735e3a265e16eee03f5971(state.GetLeftRaw());
                sink.__n4e07408562bedb8b60ce05c1(state.GetTopRaw());
                sink.__n5feceb66ffc86f38d952786c(state.GetBottom());
                sink.__n6b86b273ff34fce19d6b804e(state.GetRight());
            }
        }
    }
