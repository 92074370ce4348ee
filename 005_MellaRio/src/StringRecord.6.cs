/*
 * Encodes a format string with its numeric code into a byte body, and decodes them back lazily.
 * InitializeRecord escapes certain slashes, then lays out the code, the character count, a flag
 * byte and the text. ReadText and ReadCode cache what they decode in the text and code fields.
 */
using System;
using System.Text;
internal class StringRecord : RecordBase
{
    private string text;
    internal bool IsFlagged;
    private int code = -1;
    internal StringRecord()
    {
        this.fxp(1054);
    }
    internal void InitializeRecord(string format, ushort formatCode)
    {
        this.text = this.EscapeSlashes(format);
        this.code = (int)formatCode;
        // The body is 2 bytes of code, 2 bytes of length, 1 flag byte, then two bytes per
        // character. For example, "0/0" escapes to "0\/0", which has 4 characters and needs 13
        // bytes.
        this.fxl((short)(this.text.Length * 2 + 5));
        this.fxh = new byte[(int)this.fxk()];
        Array.Copy(BitConverter.GetBytes(formatCode), this.fxh, 2);
        Array.Copy(BitConverter.GetBytes((ushort)this.text.Length), 0, this.fxh, 2, 2);
        // A flag of 1 marks UTF-16 text, the case ReadText decodes directly.
        this.fxh[4] = 1;
        Array.Copy(Encoding.Unicode.GetBytes(this.text), 0, this.fxh, 5, (int)(this.fxk() - 5));
    }
    /// <summary>
    /// Quoted runs pass through unchanged up to the closing quote, and a backslash copies itself
    /// and the next character. A slash at the start or end is escaped. Elsewhere it is escaped only
    /// when the next character is not P or p and the previous one is not in "?DMY\dmy", so "d/m"
    /// stays as it is.
    /// </summary>
    private string EscapeSlashes(string format)
    {
        StringBuilder stringBuilder = new StringBuilder();
        int num = 0;
        while (num < format.Length)
        {
            char c = format[num];
            if (c == '"')
            {
                stringBuilder.Append(format[num]);
                num++;
                while (num < format.Length)
                {
                    stringBuilder.Append(format[num]);
                    if (format[num] == '"')
                    {
                        break;
                    }
                    num++;
                }
            }
            else if (c == '/')
            {
                if (num == 0 || num == format.Length - 1)
                {
                    stringBuilder.Append('\\');
                }
                else if (num + 1 < format.Length && format[num + 1] != 'P' && format[num + 1] != 'p' && "?DMY\\dmy".IndexOf(format[num - 1]) < 0)
                {
                    stringBuilder.Append('\\');
                }
                stringBuilder.Append(c);
            }
            else if (c == '\\')
            {
                stringBuilder.Append(format[num]);
                num++;
                stringBuilder.Append(format[num]);
            }
            else
            {
                stringBuilder.Append(c);
            }
            num++;
        }
        return stringBuilder.ToString();
    }
    internal string ReadText()
    {
        // Text is decoded only when nothing is cached. That first decoded result comes back
        // without the vertical-tab replacement applied to later calls.
        if (this.text == null || this.text == "")
        {
            if (this.fxh == null || this.fxh.Length <= 0)
            {
                return "";
            }
            if (this.fxh[4] != 0)
            {
                this.text = Encoding.Unicode.GetString(this.fxh, 5, this.fxh.Length - 5);
            }
            else
            {
                // Flag 0 means one byte per character. Each byte becomes the low byte of a
                // little-endian two-byte unit, so the array is twice the text length.
                byte[] array = new byte[2 * this.fxh.Length - 10];
                for (int i = 0; i < this.fxh.Length - 5; i++)
                {
                    array[2 * i] = this.fxh[i + 5];
                }
                this.text = Encoding.Unicode.GetString(array);
            }
            return this.text;
        }
        return this.text.Replace("\v", "\n");
    }
    internal int ReadCode()
    {
        // -1 marks a code that has not been read yet.
        if (this.code >= 0)
        {
            return this.code;
        }
        if (this.fxh != null && this.fxh.Length > 0)
        {
            this.code = (int)BitConverter.ToUInt16(this.fxh, 0);
            return this.code;
        }
        else
        {
            return 0;
        }
    }
    internal void WriteCode(int value)
    {
        // Without a body nothing is stored. The value is truncated to 16 bits, so 70000 becomes
        // 4464.
        if (this.fxh != null && this.fxh.Length > 0)
        {
            Array.Copy(BitConverter.GetBytes((ushort)value), 0, this.fxh, 0, 2);
            this.code = (int)(ushort)value;
        }
    }
    internal void CopyFrom(StringRecord source)
    {
        // The cached text and code are copied too, so the copy need not decode again.
        this.fxp(source);
        this.text = source.text;
        this.code = source.code;
    }
}
