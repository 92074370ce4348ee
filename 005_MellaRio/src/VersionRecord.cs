/*
 * Holds a title and a three-part version number, which default to "Field" and 1, 1, 1, and writes
 * them to a stream through BinaryStreamWriter.
 */
using System.IO;

internal class VersionRecord
{
    private string m_title;
    private int m_major;
    private int m_minor;
    private int m_revision;

    public string Title
    {
        get { return m_title; }
        set { m_title = value; }
    }

    public int Major
    {
        get { return m_major; }
        set { m_major = value; }
    }

    public int Minor
    {
        get { return m_minor; }
        set { m_minor = value; }
    }

    public int Revision
    {
        get { return m_revision; }
        set { m_revision = value; }
    }

    public VersionRecord()
    {
        m_title = "Field";
        m_major = 1;
        m_minor = 1;
        m_revision = 1;
    }

    /// <summary>
    /// Writes the title first, then major, minor and revision, in this fixed order; code reading
    /// the record back must read the fields in the same order.
    /// </summary>
    public void WriteTo(Stream iStream)
    {
        BinaryStreamWriter.WriteText(iStream, m_title);
        BinaryStreamWriter.WriteInt32(iStream, m_major);
        BinaryStreamWriter.WriteInt32(iStream, m_minor);
        BinaryStreamWriter.WriteInt32(iStream, m_revision);
    }
}
