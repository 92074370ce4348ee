internal partial class StringRecord5 : PacketBase
{
    internal StringRecord5(string text)
    {
        m_code = 562;
        // The buffer holds the text at two bytes per character plus 4 bytes.
        m_data = new byte[4 + text.Length * 2];
        int offset = 0;
        ByteWriter.Write(m_data, ref offset, text);
    }
}
