/*
 * Holds a string record whose foi payload has a fixed layout: a two-byte index, a two-byte
 * character count, one flag byte, then the string bytes. SetText escapes a display format and then
 * writes every field of that layout. Text and Index decode the payload only when nothing is
 * cached, and they store what they read in text and index. CopyFrom copies the base data through
 * foq together with both cached values.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using Spire.License;
using System;
using System.Text;
using System.Xml.Schema;
using System.IO.Compression;
using MellaRio.Core;
using System.Security;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class UnicodeStringRecord : PacketBase
{
    #region ====字段====
    private string text;
    /// <summary>
    /// -1 means no index is cached yet, so Index falls back to reading the payload.
    /// </summary>
    private int index = -1;
    internal bool Flagged;
    #endregion
    #region ====构造函数====
    /// <summary>
    /// 默认构造函数
    /// </summary>
    internal UnicodeStringRecord()
    {
        foq((short)0x041E); //初始化BlockID = 0x041E
    }
    #endregion
    #region ====方法====
    internal void SetText(string display, ushort xf)
    {
        text = EscapeFormat(display);
        index = xf;
        // The length is the two bytes per UTF-16 character plus the five header bytes. For
        // example, "ab" gives 4 + 5 = 9.
        fom((short)(text.Length * 2 + 5)); // 设置长度
        foi = new byte[fol()];    // 设置数据数组
        Array.Copy(BitConverter.GetBytes(xf), foi, 2);
        Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, foi, 2, 2);
        // Flag 0x01 marks the string bytes as UTF-16. The Text getter checks this flag to choose
        // its decoding.
        foi[4] = 0x01;
        Array.Copy(Encoding.Unicode.GetBytes(text), 0, foi, 5, fol() - 5);
    }

    /// <summary>
    /// 把真正的字符串转化为描述格式的字符串。
    /// 引号内的内容和反斜杠后的字符原样保留，
    /// 需要转义的"/"前面加上"\"
    /// </summary>
    /// <param name="orig">The orig.</param>
    /// <returns></returns>
    private string EscapeFormat(string orig)
    {
        StringBuilder retVal = new StringBuilder();
        int i = 0;
        while (i < orig.Length)
        {
            char ch = orig[i];
            // A quoted run is copied as it stands, closing quote included. The i++ at the end of
            // the loop then steps past that quote.
            if (ch == '"')
            {
                retVal.Append(orig[i]);
                i++;
                while (i < orig.Length)
                {
                    retVal.Append(orig[i]);
                    if (orig[i] == '"') break;
                    i++;
                }
            }
            else if (ch == '/')
            {
                bool escape;
                // A slash that is the first or last character is always escaped.
                if (i == 0 || i == orig.Length - 1)
                {
                    escape = true;
                }
                else
                {
                    char next = orig[i + 1];
                    char prev = orig[i - 1];
                    // A slash stays unescaped only before P/p or after a listed letter, '?' or a
                    // backslash. So "m/d" is kept as it is, while "1/2" becomes "1\/2".
                    escape = !(next == 'P' || next == 'p'
                        || prev == '?' || prev == 'D'
                        || prev == 'M' || prev == 'Y'
                        || prev == '\\' || prev == 'd'
                        || prev == 'm' || prev == 'y');
                }
                if (escape) retVal.Append('\\');
                retVal.Append(orig[i]);
            }
            else if (ch == '\\')
            {
                // A backslash and the character after it are copied together, so that escaped
                // character is never examined again.
                retVal.Append(orig[i]);
                i++;
                retVal.Append(orig[i]);
            }
            else
            {
                retVal.Append(orig[i]);
            }
            i++;
        }
        return retVal.ToString();
    }
    #endregion
    #region ====属性====
    /// <summary>
    /// 取得记录中的文本。
    /// </summary>
    internal string Text
    {
        get
        {
            // A cached string is returned only after one string replacement has been applied. The
            // cached field itself is left unchanged.
            if (text != null && text != "")
            {
                return text.Replace(RecordTableEnumerator.b("䰁", 16), RecordTableEnumerator.b("䰑", 16));
            }
            if (foi == null || foi.Length <= 0) return "";
            if (foi[4] != 0)
            {
                text = Encoding.Unicode.GetString(foi, 5, foi.Length - 5);
                return text;
            }
            // When the flag is zero, each byte is a single-byte character. It is widened by
            // putting it in the low byte of a UTF-16 unit. For example, a payload of 8 bytes gives
            // 3 characters in 6 bytes.
            byte[] temp = new byte[2 * foi.Length - 10];
            int i = 0;
            while (i < foi.Length - 5)
            {
                temp[2 * i] = foi[i + 5];
                i++;
            }
            text = Encoding.Unicode.GetString(temp);
            return text;
        }
    }

    internal int Index
    {
        get
        {
            if (index >= 0)
            {
                return index;
            }
            if (foi == null || foi.Length <= 0)
            {
                return 0;
            }
            // The index is read from the first two bytes and cached.
            index = BitConverter.ToUInt16(foi, 0);
            return index;
        }
        set
        {
            // Without a payload the setter does nothing, so the cached index stays as it was.
            if (foi == null || foi.Length <= 0)
            {
                return;
            }
            Array.Copy(BitConverter.GetBytes((ushort)value), 0, foi, 0, 2);
            index = (ushort)value;
        }
    }
    #endregion
    #region ====内部方法====
    /// <summary>
    /// 把另外一个记录的内容拷贝到当前对象中。
    /// 拷贝除了标记外的所有数据。
    /// </summary>
    /// <param name="par_Blk">源对象。</param>
    internal void CopyFrom(UnicodeStringRecord par_Blk)
    {
        foq(par_Blk);
        text = par_Blk.text;
        index = par_Blk.index;
    }
    #endregion
}
