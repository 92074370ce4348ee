/*
 * Holds a record's payload as an array of 16-bit words. LoadWords copies the raw bytes in fbq into
 * m_words, and SaveWords rebuilds fbq from m_words, so Words edits reach the bytes only after
 * SaveWords runs.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordType(TBIFFRecord.PageItemIndexes)]
[CLSCompliant(false)]
internal class PageItemIndexRecord : BiffRecordBase3
{
    private ushort[] m_words;

    public PageItemIndexRecord()
    {
    }

    public PageItemIndexRecord(Stream iStream, out int iReadSize)
        : base(iStream, out iReadSize)
    {
    }

    public PageItemIndexRecord(int iLength)
        : base(iLength)
    {
    }

    public ushort[] Words
    {
        get { return m_words; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
            }
            m_words = value;
        }
    }

    public override void LoadWords()
    {
        // The length is expected to be even: with an odd m_iLength the array holds one byte too
        // few and BlockCopy throws.
        int count = this.m_iLength / 2;
        m_words = new ushort[count];
        Buffer.BlockCopy(this.fbq, 0, m_words, 0, this.m_iLength);
    }

    public override void SaveWords(ExcelVersion version)
    {
        // Each ushort takes two bytes, so three words rebuild a six-byte fbq.
        int size = m_words.Length * 2;
        this.fbq = new byte[size];
        Buffer.BlockCopy(m_words, 0, this.fbq, 0, size);
    }
}
