/*
 * Keeps UTF-16 text in a byte buffer after a four-byte header holding the text area's byte count.
 * SetText writes buffer and header; ToString decodes that many bytes and drops trailing zero
 * characters.
 */
using System;
using System.Text;

internal class PrefixedUnicodeString {
    #region Variables

    private byte[] m_byts;
    #endregion

    #region Properties

    /// <summary>
    /// Gets the byte length stored in the prefix
    /// </summary>
    public int Length{
        get{ return BinaryIO.apwr(m_byts, 0);}
    }

    public byte[] Buffer{
        // Returns the internal array itself, so writes through it change this string.
        get{ return m_byts;}
    }

    #endregion
    public PrefixedUnicodeString(){

        byte[] empty = new byte[4];
        m_byts = empty;
    }
    public PrefixedUnicodeString(byte[] data){
        m_byts = new byte[data.Length];
        Array.Copy(data, m_byts, data.Length);
    }

    public override string ToString(){
        string text = System.Text.Encoding.Unicode.GetString(m_byts, 4, Length);
        return text.TrimEnd('\0');
    }

    public void SetText(string text){
        text = text.TrimEnd('\0');
        int length = 4 + text.Length * 2 + 2;
        int remainder = length % 4;
        if (remainder != 0)
        {
            // Rounds up to a multiple of four; for "ab", 4+4+2=10 becomes 12, and the header
            // stores 8.
            length = length - remainder + 4;
        }
        m_byts = new byte[length];
        Array.Copy(System.Text.Encoding.Unicode.GetBytes(text), 0, m_byts, 4, text.Length * 2);
        BinaryIO.apwt(m_byts, 0, length - 4);
    }
}
