/*
 * Formats numbers as fractions from a pattern that may hold a whole-number part, a numerator, a
 * '/' and a denominator given either as fixed digits or as a run of placeholders. The pattern
 * method scans one rewritten copy of the pattern to find where the whole part ends, where the
 * slash sits and whether '?' padding applies. It then builds separate formatters for the whole
 * part, the numerator, the denominator and a padded whole-only form, and gathers their codes. The
 * double method rounds a value to the chosen denominator, and the formatting method splits a value
 * into whole, numerator and denominator and writes each through its formatter; both read fields
 * that only the pattern method sets.
 */
using System;
using System.Text;
using System.Collections;

internal class NumberFormatParser : Accumulator {
    internal NumberFormatParser(FormatContext context, string pattern) : base(context, pattern) {
    }

    /// <summary>
    /// Returns the codes gathered while parsing from the non-plain whole, numerator and denominator
    /// formatters; stays null if none produced any.
    /// </summary>
    internal override int[] GetCodes() {
        return yvq;
    }

    /// <summary>
    /// Works in four passes over one copy of the pattern: a structural scan, then the whole part up
    /// to wholeEnd, the numerator up to slash and the denominator after it. start carries over from
    /// each pass to the next, so their order matters.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int start, int end) {
        int stringKey = 12;
        StringBuilder text = new StringBuilder(end - start);
        // rmv writes a rewritten pattern into text, and everything after works on that copy with
        // start reset to zero.
        rmv(pattern, start, end, text);
        pattern = text.ToString().ToCharArray();
        start = 0;
        end = pattern.Length;
        text.Length = 0;
        // wholeEnd is the index just past the whole part's last placeholder, slash is the index of
        // '/', and mark is the index just past the latest placeholder.
        int wholeEnd = -1;
        int slash = -1;
        int mark = -1;
        // questionMark records '?' use around the numerator, padding asks for a padded whole-only
        // form, and denominatorDigits stays true while the denominator has shown no '#' or '0'
        // ahead of its first '?'.
        bool questionMark = false;
        bool padding = false;
        bool denominatorDigits = false;

        while (start < end) {
            char ch = pattern[start];
            if (ch == '#' || ch == '0') {
                // A placeholder after a gap of other characters ends the whole part, e.g. in "#
                // #/#" the second '#' is at 2 with mark 1, so wholeEnd becomes 1.
                if (mark > 0 && mark < start) {
                    wholeEnd = mark;
                    questionMark = false;
                }
                start++;
                mark = start;
            } else if (ch == '/') {
                slash = start;
                // Without a whole part the scan stops at once and no padding is set up.
                if (wholeEnd < 0) {
                    questionMark = false;
                    break;
                }
                // '?' placeholders in the numerator after a whole part turn on padding without
                // scanning the denominator.
                if (questionMark) {
                    padding = true;
                    break;
                }
                start++;
                mark = -1;
                denominatorDigits = true;
                // In the denominator, placeholders extend it, and after one so do the digits 1 to
                // 9; before any placeholder other elements are skipped, and after one the first
                // other character ends the scan.
                while (start < end) {
                    char next = pattern[start];
                    if (next == '#' || next == '0') {
                        start++;
                        mark = start;
                        if (!padding) {
                            denominatorDigits = false;
                        }
                    } else if (next == '?') {
                        padding = true;
                        start++;
                        mark = start;
                    } else if (mark <= -1) {
                        start = HandlerBase.fug(pattern, start, end);
                    } else if (next > '0' && next <= '9') {
                        start++;
                        mark = start;
                    } else {
                        break;
                    }
                }
                // In "# #/?#" the '?' comes first, so questionMark becomes true; in "# #/#?" the
                // '#' clears denominatorDigits first and it stays false.
                if (padding && denominatorDigits) {
                    questionMark = true;
                }
                break;
            } else if (ch == '?') {
                if (mark > 0 && mark < start) {
                    wholeEnd = mark;
                }
                questionMark = true;
                start++;
                mark = start;
            } else {
                start = HandlerBase.fug(pattern, start, end);
            }
        }

        bool plain = true;
        bool zeroSeen = false;
        StringBuilder padded = null;
        bool paddedPlain = true;
        ArrayList codes = new ArrayList();
        int digitCount = 0;
        mark = -1;
        start = 0;

        // The whole part is rebuilt from the characters before wholeEnd, and a '#' after an
        // earlier '0' is written as '0'.
        if (wholeEnd > -1) {
            text.Length = 0;
            while (start < wholeEnd) {
                char ch = pattern[start];
                switch (ch) {
                case '?':
                    text.Append('?');
                    plain = false;
                    mark = start + 1;
                    start++;
                    break;
                case '[':
                    start = fud.urx(pattern, start, end, text, false);
                    break;
                case '_':
                case '*':
                    plain = false;
                    text.Append(ch);
                    start++;
                    if (start < end) {
                        text.Append(pattern[start]);
                        start++;
                    }
                    break;
                case '#':
                    // A placeholder separated from the previous one by other characters makes the
                    // part non-plain.
                    if (mark > -1 && mark < start) {
                        plain = false;
                    }
                    text.Append(zeroSeen ? '0' : '#');
                    mark = start + 1;
                    start++;
                    break;
                case '0':
                    if (mark > -1 && mark < start) {
                        plain = false;
                    }
                    zeroSeen = true;
                    text.Append('0');
                    mark = start + 1;
                    start++;
                    break;
                default:
                    start = fuf(pattern, start, end, text);
                    break;
                }
            }

            // padding is only ever set after wholeEnd is known, so padded exists whenever padding
            // is true. When no '0' was seen, the last position is forced to '0' so a zero whole
            // value still shows a digit.
            if (padding) {
                padded = new StringBuilder(pattern.Length);
                padded.Append(text.ToString());
                if (!zeroSeen) {
                    padded[wholeEnd - 1] = '0';
                }
                padded.Append(' ');
                paddedPlain = plain;
            } else if (!zeroSeen) {
                text[wholeEnd - 1] = '0';
            }

            // Plain patterns go to ScientificNumberFormatter; others go to a SegmentScanner whose
            // codes also feed codes and yvr.
            if (plain) {
                yvm = new ScientificNumberFormatter(fud, text.ToString());
            } else {
                SegmentScanner wholeScanner = new SegmentScanner(fud, text.ToString());
                AddCodes(wholeScanner.GetCodes(), codes);
                yvm = wholeScanner;
                yvr = wholeScanner.GetCodes();
            }
        }

        plain = true;
        zeroSeen = false;
        text.Length = 0;
        mark = -1;

        // When questionMark is set, padded receives a space for each '?' and copies of '_' or '*'
        // pairs and literals, so its width follows the numerator.
        while (start < slash) {
            char ch = pattern[start];
            switch (ch) {
            case '?':
                text.Append('?');
                plain = false;
                if (questionMark) {
                    padded.Append(' ');
                }
                mark = text.Length;
                start++;
                break;
            case '[':
                start = fud.urx(pattern, start, end, text, false);
                break;
            case '_':
            case '*':
                plain = false;
                text.Append(ch);
                if (questionMark) {
                    paddedPlain = false;
                    padded.Append(ch);
                }
                start++;
                if (start < end) {
                    text.Append(pattern[start]);
                    if (questionMark) {
                        padded.Append(pattern[start]);
                    }
                    start++;
                }
                break;
            case '#':
                if (zeroSeen) {
                    text.Append('0');
                } else {
                    // A leading '#' is dropped, and its place is kept as the negative mark
                    // -text.Length - 2; position 0 becomes -2 and so stays apart from -1, which
                    // means none.
                    mark = -text.Length - 2;
                }
                start++;
                break;
            case '0':
                zeroSeen = true;
                text.Append('0');
                if (questionMark) {
                    paddedPlain = false;
                    padded.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                }
                start++;
                break;
            default:
                if (questionMark) {
                    paddedPlain = false;
                    AppendPadding(pattern, start, end, padded);
                }
                start = fuf(pattern, start, end, text);
                break;
            }
        }

        // This forces one visible digit into the numerator: "??" leaves mark 2, so text becomes
        // "?0"; a lone "#" leaves mark -2, so a '0' is inserted at index 0.
        if (!zeroSeen) {
            if (mark > 0) {
                text[mark - 1] = '0';
            } else if (mark < -1) {
                text.Insert(-mark - 2, '0');
            }
        }

        if (plain) {
            yvo = new ScientificNumberFormatter(fud, text.ToString());
        } else {
            SegmentScanner numeratorScanner = new SegmentScanner(fud, text.ToString());
            AddCodes(numeratorScanner.GetCodes(), codes);
            yvo = numeratorScanner;
        }

        if (questionMark) {
            padded.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
        }

        plain = true;
        zeroSeen = false;
        text.Length = 0;
        mark = -1;
        yvs = 0;
        digitCount = 0;
        // Steps over the '/'. In this pass yvs builds a fixed denominator from digits, e.g. "16"
        // gives 1 then 16.
        start++;

        while (start < end) {
            char ch = pattern[start];
            switch (ch) {
            case '?':
                // A placeholder after a gap no longer counts as a denominator digit, so text
                // receives the FilePassRecord.b result for stringKey in its place.
                if (mark > -1 && mark < start) {
                    text.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                } else {
                    text.Append('?');
                    digitCount++;
                    plain = false;
                    if (padding) {
                        padded.Append(' ');
                    }
                    mark = start + 1;
                }
                start++;
                break;
            case '[':
                start = fud.urx(pattern, start, end, text, false);
                break;
            case '_':
            case '*':
                plain = false;
                text.Append(ch);
                if (padding) {
                    paddedPlain = false;
                    padded.Append(ch);
                }
                start++;
                if (start < end) {
                    text.Append(pattern[start]);
                    if (padding) {
                        padded.Append(pattern[start]);
                    }
                    start++;
                }
                break;
            case '#':
                if (mark > -1 && mark < start) {
                    text.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                } else {
                    text.Append(zeroSeen ? '0' : '#');
                    digitCount++;
                    mark = start + 1;
                }
                start++;
                break;
            case '0':
                if (mark > -1 && mark < start) {
                    text.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                } else {
                    zeroSeen = true;
                    text.Append('0');
                    digitCount++;
                    // A '0' scales a fixed denominator only once it has begun, so "100" gives 1,
                    // 10, 100, while a leading '0' leaves yvs at zero.
                    if (yvs > 0) {
                        yvs *= 10;
                    }
                    mark = start + 1;
                }
                if (padding) {
                    paddedPlain = false;
                    padded.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", stringKey));
                }
                start++;
                break;
            default:
                if ((mark < 0 || mark == start) && ch > '0' && ch <= '9') {
                    yvs = yvs > 0 ? yvs * 10 + (ch - '0') : ch - '0';
                    text.Append(ch);
                    mark = start + 1;
                    start++;
                } else {
                    if (padding && mark > -1) {
                        paddedPlain = false;
                        AppendPadding(pattern, start, end, padded);
                    }
                    start = fuf(pattern, start, end, text);
                }
                break;
            }
        }

        // A fixed denominator gets an ExtendedHandler; any other denominator gets a scanner or a
        // plain formatter from CreateDenominator.
        if (yvs != 0) {
            yvp = new ExtendedHandler(fud, text.ToString());
        } else {
            yvp = CreateDenominator(plain, text, codes);
        }

        // Without a fixed value, yvs becomes minus the placeholder count, e.g. "??" gives -2,
        // which FindDenominator reads as a search bound of 100.
        if (yvs == 0) {
            yvs = -digitCount;
        }

        if (codes.Count > 0) {
            yvq = new int[codes.Count];
            for (int index = 0; index < yvq.Length; index++) {
                yvq[index] = (int)codes[index];
            }
        }

        // With padding, yvn is built from padded and its codes replace yvr; otherwise yvn is the
        // whole-part formatter, or remains null when there is no whole part.
        if (padding) {
            if (paddedPlain) {
                yvn = new ScientificNumberFormatter(fud, padded.ToString());
            } else {
                SegmentScanner paddedScanner = new SegmentScanner(fud, padded.ToString());
                yvr = paddedScanner.GetCodes();
                yvn = paddedScanner;
            }
            return;
        }

        if (yvm != null) {
            yvn = yvm;
        }
    }

    /// <summary>
    /// Appends one literal element to the padded text as '_' pairs: each character inside double
    /// quotes, the character after a backslash, or the single character itself. It does not move
    /// the caller's index; fuf does that next.
    /// </summary>
    private void AppendPadding(char[] pattern, int start, int end, StringBuilder target) {
        char ch = pattern[start];
        if (ch == '"') {
            start++;
            while (start < end && pattern[start] != '"') {
                target.Append('_');
                target.Append(pattern[start]);
                start++;
            }
        } else if (ch == '\\') {
            target.Append('_');
            start++;
            if (start < end) {
                target.Append(pattern[start]);
            }
        } else {
            target.Append('_');
            target.Append(ch);
        }
    }

    /// <summary>
    /// Plain denominators go to ScientificNumberFormatter and others to a TextChunkWriter whose
    /// codes join codes. text is cleared afterwards.
    /// </summary>
    private Accumulator CreateDenominator(bool plain, StringBuilder text, ArrayList codes) {
        Accumulator result;
        if (plain) {
            result = new ScientificNumberFormatter(fud, text.ToString());
        } else {
            TextChunkWriter writer = new TextChunkWriter(fud, text.ToString());
            AddCodes(writer.GetCodes(), codes);
            result = writer;
        }
        text.Length = 0;
        return result;
    }

    private void AddCodes(int[] source, ArrayList target) {
        if (source == null) {
            return;
        }
        for (int index = 0; index < source.Length; index++) {
            target.Add(source[index]);
        }
    }

    /// <summary>
    /// Rounds the absolute value to the nearest multiple of 1/denominator and restores the sign,
    /// e.g. 0.3 with yvs 4 gives floor(1.2 + 0.5) / 4 = 0.25. A searched denominator is fitted to
    /// the fractional part only but applied to the full value.
    /// </summary>
    protected override double __n5feceb66ffc86f38d952786c(double value) {
        if (value == 0) {
            return 0;
        }
        bool negative = value < 0;
        if (negative) {
            value = -value;
        }
        int denominator = yvs > 0 ? yvs : FindDenominator(value - Math.Floor(value));
        value = Math.Floor(value * denominator + 0.5) / denominator;
        return negative ? -value : value;
    }

    internal override void __n5feceb66ffc86f38d952786c(ExportOptions options, double value, FormatPart part) {
        StringBuilder text = new StringBuilder();
        bool negative = value < 0;
        if (negative) {
            value = -value;
        }
        double whole = Math.Floor(value);
        // With a whole formatter only the fractional part is turned into a fraction, and a value
        // that has none is written as a whole number alone.
        if (yvm != null) {
            value -= whole;
            if (value == 0) {
                WriteWhole(options, negative ? -whole : whole, part, text);
                return;
            }
        }

        double numerator;
        int denominator;
        if (yvs > 0) {
            numerator = value * yvs;
            // Without a whole formatter value still holds the integer part, so 5000 over 8 gives
            // 40000; at 32767.5 or more the options.yvx() result is written instead.
            if (numerator >= 32767.5) {
                part.rnf(options.yvx());
                return;
            }
            // Rounding to 0 or to a full yvs carries into the whole part, e.g. 2.99 over 4 gives
            // 3.96, rounded to 4, so 3 is written.
            if (yvm != null) {
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0) {
                    WriteWhole(options, negative ? -whole : whole, part, text);
                    return;
                }
                if (rounded == yvs) {
                    WriteWhole(options, negative ? -whole - 1 : whole + 1, part, text);
                    return;
                }
            }
            denominator = yvs;
        } else {
            if (value == 0) {
                numerator = 0;
                denominator = 1;
            } else {
                // Without a whole formatter the numerator uses the full value, which gives an
                // improper fraction, e.g. 1.5 yields denominator 2 and numerator 3.
                denominator = FindDenominator(yvm != null ? value : value - whole);
                numerator = value * denominator;
            }
            int rounded = (int)(numerator + 0.5);
            if (rounded == 0) {
                // Without a whole formatter, a numerator that rounds to zero stays over 1, and one
                // that rounds to a full unit becomes 1/1.
                if (yvm != null) {
                    WriteWhole(options, negative ? -whole : whole, part, text);
                    return;
                }
                denominator = 1;
            } else if (rounded == denominator) {
                if (yvm != null) {
                    WriteWhole(options, negative ? -whole - 1 : whole + 1, part, text);
                    return;
                }
                numerator = 1;
                denominator = 1;
            }
        }

        int position = 0;
        if (yvq != null) {
            part.rnf(yvq);
        }
        // The sign is written once before the whole part and then cleared, so the numerator is
        // signed only when there is no whole part.
        if (yvm != null) {
            if (negative) {
                text.Append('-');
            }
            // Each formatted piece is merged into text through the inherited overload, which
            // returns the position to continue from.
            position = __n5feceb66ffc86f38d952786c(part, ((HandlerBase)yvm).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, (object)whole), text, 0);
            negative = false;
        }
        position = __n5feceb66ffc86f38d952786c(part, ((HandlerBase)yvo).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, (object)(negative ? -numerator : numerator)), text, position);
        text.Append('/');
        if (yvp != null) {
            position = __n5feceb66ffc86f38d952786c(part, yvp.__n5feceb66ffc86f38d952786c(options, TypeCode.Int32, (object)denominator), text, position);
        }
        part.rnf(PartKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Writes the whole number alone through yvn, after the yvr codes. Under padding yvn is the
    /// padded pattern, so the output keeps room where a fraction would be.
    /// </summary>
    private void WriteWhole(ExportOptions options, double value, FormatPart part, StringBuilder text) {
        part.rnf(yvr);
        __n5feceb66ffc86f38d952786c(part, ((HandlerBase)yvn).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, (object)value), text, 0);
        part.rnf(PartKind.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries each candidate from 2 up to, but not including, 10^(-yvs), and keeps the one where
    /// fraction * candidate lies nearest an integer; ties keep the smaller. For 0.333 with limit
    /// 10, 3 gives error 0.001 and 6 gives 0.002, so 3 wins. With a limit of 2 or less the loop
    /// never runs and 2 is returned.
    /// </summary>
    private int FindDenominator(double fraction) {
        int limit = (int)Math.Pow(10, -yvs);
        int best = 2;
        double bestError = 1;
        for (int candidate = 2; candidate < limit; candidate++) {
            double error = fraction * candidate;
            error -= Math.Floor(error);
            if (!(error < 0.5)) {
                error = 1 - error;
            }
            if (error < bestError) {
                bestError = error;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>
    /// Only the numerator and denominator formatters receive the culture settings.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(CultureSettings settings) {
        yvo.__n73475cb40a568e8da8a045ce(settings);
        yvp.__n73475cb40a568e8da8a045ce(settings);
    }
}
