/*
 * Builds a record holding a two-byte index followed by a string encoded by BiffStringWriter.
 */
using System;

internal class StringRecord3 : RecordBase
{
    internal StringRecord3()
    {
        m_iId = 44;
    }
    internal void WriteUnicodeString(int index, string text)
    {
        // The buffer is six bytes plus two per character, e.g. 12 bytes for "abc".
        int length = 6 + 2 * text.Length;
        m_data = new byte[length];
        System.Array.Copy(BitConverter.GetBytes((ushort)index), 0, m_data, 0, 2);

        int position = 2;
        string value = text;
        BiffStringWriter.WriteString(m_data, ref position, value);
    }
}
