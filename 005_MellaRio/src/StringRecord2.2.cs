/*
 * Holds a text string and a 16-bit index, both stored as record bytes and cached in fields.
 * SetText escapes the text and writes the index, the character count, a 0x01 flag and the UTF-16
 * text. GetText and GetIndex return the cached values if set, and otherwise read them back from
 * fyr.
 */
using System;
using System.Text;

/// <summary>
/// Represents StringRecord2 class.
/// </summary>
internal class StringRecord2 : PacketBase
{
    string text;

    internal bool flag = false;

    /// <summary>
    /// A value of -1 means not yet known, so GetIndex reads it from bytes 0–1.
    /// </summary>
    int index = -1; //cached variable

    /// <summary>
    /// Constructor.
    /// </summary>
    internal StringRecord2()
    {
        fyz((short)1054);
    }

    /// <summary>
    /// Sets the text and its index.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="_storageName"></param>
    internal void SetText(string value,ushort _storageName)
    {
        // The byte count is based on the escaped text, so "0.00" (4 chars) gives 13 bytes.
        text = EscapeFormat(value);
        index = _storageName;
        fyv((short)(text.Length * 2 + 5));

        fyr = new byte[fyu()];
        Array.Copy(BitConverter.GetBytes(_storageName), fyr, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)text.Length), 0, fyr, 2, 2);
        fyr[4] = 0x01;
        Array.Copy(Encoding.Unicode.GetBytes(text), 0, fyr, 5, fyu() - 5);
    }

    /// <summary>
    /// Quoted spans are copied unchanged up to and including the closing quote. A backslash and the
    /// character after it are copied as a pair.
    /// </summary>
    private string EscapeFormat(string value)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < value.Length; i++)
        {
            switch (value[i])
            {
                case '"':
                    sb.Append(value[i]);
                    i++;
                    while (i < value.Length)
                    {
                        sb.Append(value[i]);
                        if (value[i] == '"')
                            break;
                        i++;
                    }
                    break;

                // A slash gets a backslash in front when it is first or last. Otherwise it gets
                // one unless followed by P/p or preceded by D, M, Y (either case), '?' or a
                // backslash. So "1/2" becomes "1\/2", while "dd/mm" is kept.
                case '/':
                    if ((i == 0) || (i == value.Length - 1))
                    {
                        sb.Append('\\');
                    }
                    else if (value[i + 1] != 'P'
                        && value[i + 1] != 'p'
                        && value[i - 1] != 'D'
                        && value[i - 1] != 'd'
                        && value[i - 1] != 'M'
                        && value[i - 1] != 'm'
                        && value[i - 1] != 'Y'
                        && value[i - 1] != 'y'
                        && value[i - 1] != '?'
                        && value[i - 1] != '\\')
                    {
                        sb.Append('\\');
                    }
                    sb.Append(value[i]);
                    break;

                case '\\':
                    sb.Append(value[i]);
                    i++;
                    sb.Append(value[i]);
                    break;

                default:
                    sb.Append(value[i]);
                    break;
            }
        }
        return sb.ToString();
    }

    internal string GetText()
    {
        byte[] b;

        // Only this cached path doubles each char 2. Text decoded below is stored in text, so
        // later calls take this path.
        if (text != null && text != "")
        {
            return text.Replace(((Char)2).ToString(), ((Char)2).ToString() + ((Char)2).ToString());
        }

        if ((fyr == null) || fyr.Length <= 0)
        {
            return "";
        }

        // Flag 0 means one byte per character. Each byte becomes the low byte of a UTF-16 unit, so
        // b holds 2 × (length − 5) bytes.
        if (fyr[4] == 0x00)
        {
            b = new byte[(2 * fyr.Length) - 10];
            for (int i = 0; i < fyr.Length - 5; i++)
            {
                b[2 * i] = fyr[i + 5];
            }
            text = Encoding.Unicode.GetString(b);
        }
        else
        {
            text = Encoding.Unicode.GetString(fyr, 5, fyr.Length - 5);
        }
        return text;
    }

    internal int GetIndex()
    {
        if (index >= 0)
            return index;

        if ((fyr == null) || fyr.Length <= 0)
            return 0;

        index = BitConverter.ToUInt16(fyr, 0);
        return index;
    }

    internal void SetIndex(int value)
    {
        // Only the bytes change; a cached index from SetText or GetIndex is kept.
        if ((fyr != null) && fyr.Length > 0)
        {
            Array.Copy(BitConverter.GetBytes((UInt16)(value)), 0, fyr, 0, 2);
        }
    }

    internal void CopyFrom(StringRecord2 source)
    {
        // After the base state passes through fyz, the cached text and index are copied, so
        // GetText and GetIndex match the source.
        fyz((PacketBase)source);
        this.text = source.text;
        this.index = source.index;
    }

}
