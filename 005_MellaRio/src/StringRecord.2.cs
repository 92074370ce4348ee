/// <summary>
/// Record of type 1054 carrying a format string. SetText escapes the text and packs an index, the
/// character count, a Unicode flag and the UTF-16 characters into the body. Text and CharCount
/// return cached fields when they are set, otherwise they decode the body bytes and cache the
/// result. EscapeFormat backslash-escapes slashes that are not date separators or AM/PM slashes,
/// and copies quoted runs and escaped pairs through unchanged. CopyFrom duplicates the base data
/// together with both caches.
/// </summary>
internal class StringRecord : PacketBase {
    /// <summary>
    /// Escaped text cached by SetText or decoded lazily by Text; when it is null or empty, Text
    /// decodes from the body.
    /// </summary>
    private string formatText;
    internal bool IsFlagged;
    /// <summary>
    /// -1 means not cached, and CharCount then reads bytes 0–1.
    /// </summary>
    private int formatIndex = -1;

    internal StringRecord() {
        this.fye((short)1054);
    }

    internal void SetText(string text, ushort index) {
        this.formatText = this.EscapeFormat(text);
        this.formatIndex = index;
        // Body length is 2 for the index, 2 for the count, 1 for the flag and 2 per character, so
        // "0.0" gives 11 bytes.
        this.fya((short)(this.formatText.Length * 2 + 5));
        this.fxw = new byte[(int)this.fxz()];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(index), (System.Array)this.fxw, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)this.formatText.Length), 0, (System.Array)this.fxw, 2, 2);
        this.fxw[4] = 1;
        // Copies the fxz() - 5 bytes after the 5-byte header, which are the UTF-16 characters.
        System.Array.Copy((System.Array)System.Text.Encoding.Unicode.GetBytes(this.formatText), 0, (System.Array)this.fxw, 5, (int)(this.fxz() - 5));
    }

    private string EscapeFormat(string format) {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        int index = 0;
        while (index < format.Length) {
            char chr = format[index];
            // A quoted literal is copied through to and including its closing quote without
            // escaping; an unterminated quote copies the rest of the string.
            if (chr == '"') {
                stringBuilder.Append(format[index]);
                index++;
                while (index < format.Length) {
                    stringBuilder.Append(format[index]);
                    if (format[index] == '"') {
                        break;
                    }
                    index++;
                }
                index++;
            } else if (chr == '/') {
                // A slash at either end is always escaped; inside, it is escaped unless followed
                // by P or p or preceded by m, y, d, M, Y, D, backslash or ?. So "#/#" becomes
                // "#\/#", while "mm/dd" is unchanged.
                if (index == 0 || index == format.Length - 1) {
                    stringBuilder.Append('\\');
                } else {
                    char chr3 = format[index + 1];
                    if (chr3 != 'P' && chr3 != 'p') {
                        char chr2 = format[index - 1];
                        if ("mydMYD\\?".IndexOf(chr2) < 0) {
                            stringBuilder.Append('\\');
                        }
                    }
                }
                stringBuilder.Append(format[index]);
                index++;
            } else if (chr == '\\') {
                stringBuilder.Append(format[index]);
                index++;
                stringBuilder.Append(format[index]);
                index++;
            } else {
                stringBuilder.Append(format[index]);
                index++;
            }
        }
        return stringBuilder.ToString();
    }

    internal string Text {
        get {
            if (this.formatText != null && this.formatText != "") {
                // The cache keeps the escaped form, so escaped quotes are turned back into plain
                // quotes on the way out.
                return this.formatText.Replace("\\\"", "\"");
            }
            if (this.fxw == null || this.fxw.Length <= 0) {
                return "";
            }
            // Byte 4 selects the body encoding: nonzero means UTF-16 after the header; zero means
            // one byte per character, widened by placing each byte in the low half of a UTF-16
            // unit.
            if (this.fxw[4] != 0) {
                this.formatText = System.Text.Encoding.Unicode.GetString(this.fxw, 5, this.fxw.Length - 5);
            } else {
                // For a 9-byte body, the 4 single-byte characters become an 8-byte array.
                byte[] array = new byte[2 * this.fxw.Length - 10];
                for (int value = 0; value < this.fxw.Length - 5; value++) {
                    array[2 * value] = this.fxw[value + 5];
                }
                this.formatText = System.Text.Encoding.Unicode.GetString(array);
            }
            return this.formatText;
        }
    }

    internal int CharCount {
        get {
            if (this.formatIndex >= 0) {
                return this.formatIndex;
            }
            if (this.fxw == null || this.fxw.Length <= 0) {
                return 0;
            }
            this.formatIndex = (int)System.BitConverter.ToUInt16(this.fxw, 0);
            return this.formatIndex;
        }
        set {
            if (this.fxw == null || this.fxw.Length <= 0) {
                return;
            }
            System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)value), 0, (System.Array)this.fxw, 0, 2);
        }
    }

    internal void CopyFrom(StringRecord other) {
        // The cached fields are copied alongside the base call so Text and CharCount return the
        // other record's values without decoding.
        this.fye((PacketBase)other);
        this.formatText = other.formatText;
        this.formatIndex = other.formatIndex;
    }
}
