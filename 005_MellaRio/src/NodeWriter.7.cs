internal partial class NodeWriter : System.IDisposable {

    /// <summary>
    /// Appends each run's text, font and color to the collector while checking whether every run
    /// shares the first run's font and RGB color. Alpha is ignored in the check, and each run is
    /// appended with alpha forced to 255. When all runs match, the collector is cleared and true is
    /// returned. An empty list also returns true after clearing.
    /// </summary>
    bool AppendFormattedRuns(System.Collections.ArrayList A_0, string A_1, RunCollector A_2) {
        bool allSame = true;
        System.Drawing.Color firstColor = System.Drawing.Color.Empty;
        System.Drawing.Font firstFont = null;
        for (int i = 0; i < A_0.Count; i++) {
            TextRun2 run = (TextRun2)A_0[i];
            // The run supplies an offset and a length into the shared string, so those values must
            // stay within A_1's bounds.
            string text = A_1.Substring(run.amls(), run.amlt());
            System.Drawing.Font font = this.CreateFont(run.amlu());
            if (i == 0) {
                firstFont = font;
                firstColor = run.amlu().xrj();
            }
            else if (allSame) {
                if (!this.FontsEqual(firstFont, font)
                    || firstColor.R != run.amlu().xrj().R
                    || firstColor.G != run.amlu().xrj().G
                    || firstColor.B != run.amlu().xrj().B) {
                    allSame = false;
                }
            }

            A_2.__n5feceb66ffc86f38d952786c(text, font, System.Drawing.Color.FromArgb(255, run.amlu().xrj()), AnchorKind.Bitmap);
        }

        // Runs were added to the collector before sameness was known, so a uniform result has to
        // undo them here.
        if (allSame) {
            A_2.Clear();
        }
        return allSame;
    }

    /// <summary>
    /// Maps a token kind to a label position. Kind44 through Kind49 are the only kinds that yield
    /// None. Center is returned for Kind12, Kind13, Kind37 through Kind43 and Kind60 through
    /// Kind64. Any kind not listed, including values added later, falls to Default.
    /// </summary>
    LabelPosition ClassifyToken(TokenKind A_0) {
        switch (A_0) {
        case TokenKind.Kind0:
        case TokenKind.Kind1:
        case TokenKind.Kind2:
        case TokenKind.Kind3:
        case TokenKind.Kind4:
        case TokenKind.Kind5: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind6: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind7:
        case TokenKind.Kind8: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind9: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind10:
        case TokenKind.Kind11: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind12:
        case TokenKind.Kind13: {
                return LabelPosition.Center;
            }
        case TokenKind.Kind14: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind15:
        case TokenKind.Kind16: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind17:
        case TokenKind.Kind18: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind19:
        case TokenKind.Kind20: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind21: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind22:
        case TokenKind.Kind23: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind24: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind25:
        case TokenKind.Kind26: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind27:
        case TokenKind.Kind28: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind29:
        case TokenKind.Kind30: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind31: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind32:
        case TokenKind.Kind33: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind34: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind35:
        case TokenKind.Kind36: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind37:
        case TokenKind.Kind38:
        case TokenKind.Kind39:
        case TokenKind.Kind40:
        case TokenKind.Kind41:
        case TokenKind.Kind42:
        case TokenKind.Kind43: {
                return LabelPosition.Center;
            }
        case TokenKind.Kind44:
        case TokenKind.Kind45:
        case TokenKind.Kind46:
        case TokenKind.Kind47:
        case TokenKind.Kind48:
        case TokenKind.Kind49: {
                return LabelPosition.None;
            }
        case TokenKind.Kind50: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind51:
        case TokenKind.Kind52: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind53: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind54:
        case TokenKind.Kind55: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind56: {
                return LabelPosition.Inside;
            }
        case TokenKind.Kind57:
        case TokenKind.Kind58:
        case TokenKind.Kind59: {
                return LabelPosition.Default;
            }
        case TokenKind.Kind60:
        case TokenKind.Kind61:
        case TokenKind.Kind62:
        case TokenKind.Kind63:
        case TokenKind.Kind64: {
                return LabelPosition.Center;
            }
        default: {
                return LabelPosition.Default;
            }
        }
    }

    /// <summary>
    /// Reports true for exactly six kinds read from the context (Kind3, Kind17, Kind27, Kind34,
    /// Kind43, Kind56). Every other kind returns false.
    /// </summary>
    bool IsSeparatorToken(WorkbookContext2 A_0) {
        switch (A_0.rpx()) {
        case TokenKind.Kind3:
        case TokenKind.Kind17:
        case TokenKind.Kind27:
        case TokenKind.Kind34:
        case TokenKind.Kind43:
        case TokenKind.Kind56: {
                return true;
            }
        default: {
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// Values above 1 and values with at most 15 counted digits come back unchanged. Otherwise the
    /// value is scaled by 10^(d-16), rounded to 15 decimals and scaled back by 10^(16-d). For d =
    /// 18 that is ×100, round, ×0.01, so A_0 ends up rounded to 17 decimal places.
    /// </summary>
    double RoundToFifteenDigits(double A_0) {
        if (A_0 > 1) {
            return A_0;
        }

        int digitCount = this.CountDecimalDigits(A_0);
        if (digitCount > 15) {
            double scaled = A_0 * System.Math.Pow(10, digitCount - 15 - 1);
            double rounded = System.Math.Round(scaled, 15);
            double result = rounded * System.Math.Pow(10, 16 - digitCount);
            return result;
        }

        return A_0;
    }

    /// <summary>
    /// Returns 1 plus the number of characters after the current culture's decimal separator in the
    /// value's string form. Exponent notation is first rewritten into positional form. For example,
    /// 0.25 gives "0.25" and returns 3, and an integer such as 5 returns 1.
    /// </summary>
    int CountDecimalDigits(double A_0) {
        char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int count = 1;
        string digits = "";
        string text = A_0.ToString();
        int upperIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椫", 2));
        int lowerIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䤫", 2));
        // An exponent marker is recognised only after the first character. The mantissa and
        // exponent are then split on 'E' if the upper-case lookup matched, otherwise on 'e'.
        if (upperIndex > 0 || lowerIndex > 0) {
            string[] parts;
            if (upperIndex > 0) {
                parts = text.Split('E');
            }
            else {
                parts = text.Split('e');
            }

            // The mantissa's sign is dropped so that pointIndex counts only digit characters
            // before the separator.
            if (parts[0][0] == '-') {
                parts[0] = parts[0].Substring(1);
            }

            int pointIndex = parts[0].IndexOf(separator);
            // Only the exponent's magnitude is kept here; its sign is checked separately from the
            // first character of parts[1].
            int exponent = System.Math.Abs(System.Convert.ToInt32(parts[1]));
            if (pointIndex > 0) {
                // The mantissa digits are joined without the separator, and the separator is
                // reinserted below at the position the exponent implies.
                digits = parts[0].Substring(0, pointIndex) + parts[0].Substring(pointIndex + 1);
                if (parts[1][0] == '-') {
                    // For a negative exponent, shift is how many places the point moves past the
                    // leading digits. For "1.5E-05", pointIndex 1 and exponent 5 give shift 5, so
                    // the padding string is prepended five times and the separator goes after the
                    // first character.
                    int shift = exponent - (pointIndex - 1);
                    if (shift > 0) {
                        while (shift > 0) {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᰫ", 2) + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0) {
                        // A negative shift keeps the point inside the digits. For "123.4E-01",
                        // pointIndex 3 and exponent 1 give shift -1, so "1234" gets the separator
                        // at index 2, and the method returns 3.
                        digits = digits.Substring(0, pointIndex + shift) + separator + digits.Substring(pointIndex + shift);
                    }
                }
                else {
                    // A positive exponent only appends padding. No separator is reinserted, so the
                    // count stays 1.
                    while (exponent > 0) {
                        digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᰫ", 2);
                        exponent--;
                    }
                }
            }
            else {
                digits = parts[0];
                if (parts[1][0] == '-') {
                    // Without a separator the whole mantissa counts as leading digits, so the
                    // shift is measured against its length minus one.
                    int shift = exponent - (digits.Length - 1);
                    if (shift > 0) {
                        while (shift > 0) {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᰫ", 2) + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0) {
                        digits = digits.Substring(0, digits.Length + shift) + separator + digits.Substring(digits.Length + shift);
                    }
                }
                else {
                    while (exponent > 0) {
                        digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᰫ", 2);
                        exponent--;
                    }
                }
            }

            // The rewritten digits replace the original text, so the counting below sees
            // positional notation only.
            text = digits;
        }

        // The loop just counts the characters after the separator, and the result is the same as 1
        // + (length - pointPosition - 1).
        int pointPosition = text.IndexOf(separator, 0);
        if (pointPosition > 0) {
            for (int i = pointPosition + 1; i < text.Length; i++) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Style properties go first, into the object returned by A_1. After that come the two
    /// converted colors and the apji value. The apjg string is written only when it is non-null and
    /// non-empty.
    /// </summary>
    void WriteTextElement(ChartShape A_0, BaseCommand A_1) {
        this.WriteStyleProperties(A_0, A_1.__n5feceb66ffc86f38d952786c());
        A_1.__n5feceb66ffc86f38d952786c(ColorConverter.kla(A_0.apjf()));
        A_1.__n6b86b273ff34fce19d6b804e(ColorConverter.kla(A_0.apjh()));
        A_1.__n5feceb66ffc86f38d952786c(A_0.apji());
        if (A_0.apjg() != null && A_0.apjg() != "") {
            A_1.__n5feceb66ffc86f38d952786c(A_0.apjg());
        }
    }

    /// <summary>
    /// Font and color are emitted only when records resolve or an active index is set. An empty
    /// color is skipped.
    /// </summary>
    void WriteRunProperties(CellFormatSource A_0, ViewState A_1, XmlSink A_2) {
        if (A_1.ResolveRecords() != null || A_1.ActiveIndex != -1) {
            A_2.__n5feceb66ffc86f38d952786c(this.CreateFont(A_1.Records));
            System.Drawing.Color color = A_1.Records.xrj();
            if (!color.IsEmpty) {
                A_2.__n5feceb66ffc86f38d952786c(this.abob(A_1.Records.xrj()));
            }
        }

        // The auto flag is always written. Only a non-auto label writes a value: an explicit
        // non-empty label takes priority, otherwise a non-zero Second is looked up through the
        // palette, and if neither applies nothing is written.
        A_2.__n5feceb66ffc86f38d952786c(A_1.IsLabelAuto);
        if (!A_1.IsLabelAuto) {
            int second = A_1.Second;
            string label = A_1.Label;
            if (label != null && label != "") {
                A_2.__n5feceb66ffc86f38d952786c(label);
            }
            else if (second != 0) {
                A_2.__n5feceb66ffc86f38d952786c(palette.afok().zsf().oik(second));
            }
        }

        // The zoom is always written, while the angle is written only when it has been set.
        A_2.__n5feceb66ffc86f38d952786c(A_1.ZoomPercent);
        if (!A_1.IsAngleUnset) {
            A_2.__n6b86b273ff34fce19d6b804e(A_1.CurrentAngle);
        }
    }

    /// <summary>
    /// Font and color come from the same source object and are emitted only when rlc() is non-null
    /// or rld() is not -1. The color is skipped when xpx.hai() is true or the color is empty.
    /// </summary>
    void WriteStyleProperties(BlockContext A_0, IGridCell A_1) {
        this.abob(A_0.rky(), A_1.__n6b86b273ff34fce19d6b804e());
        this.abob(A_0.rla(), A_1.__n5feceb66ffc86f38d952786c());
        if (A_0.rlc() != null || A_0.rld() != -1) {
            A_1.__n5feceb66ffc86f38d952786c(this.CreateFont(A_0.__n2c624232cdd221771294dfbb()));
            if (!A_0.__n2c624232cdd221771294dfbb().xpx.hai()) {
                System.Drawing.Color color = A_0.__n2c624232cdd221771294dfbb().xrj();
                if (!color.IsEmpty) {
                    // A fully transparent color is not written as-is. The OR with -16777216 sets
                    // the top (alpha) byte, so the same RGB is written fully opaque.
                    if (A_0.__n2c624232cdd221771294dfbb().xrj().A != 0) {
                        A_1.__n5feceb66ffc86f38d952786c(A_0.__n2c624232cdd221771294dfbb().xrj());
                    }
                    else {
                        System.Drawing.Color opaque = A_0.__n2c624232cdd221771294dfbb().xrj();
                        A_1.__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(opaque.ToArgb() | -16777216));
                    }
                }
            }
        }

        // The five trailing values are written whenever either rlh() or rlm() is false, and
        // skipped only when both are true.
        if (!A_0.rlh() || !A_0.rlm()) {
            A_1.__n4e07408562bedb8b60ce05c1(false);
            A_1.__nd4735e3a265e16eee03f5971(A_0.rlr());
            A_1.__n4e07408562bedb8b60ce05c1(A_0.rlt());
            A_1.__n5feceb66ffc86f38d952786c(A_0.rlv());
            A_1.__n6b86b273ff34fce19d6b804e(A_0.__n6b51d431df5d7f141cbececc());
        }
    }
}
