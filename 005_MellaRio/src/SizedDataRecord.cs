/*
 * Exposes five numeric fields of a fixed-size record and reports a header length of 18 and a
 * record length of 20. Read fills the fields through LoadFields.
 */
using System.IO;
using MellaRio;

internal partial class SizedDataRecord : BiffRecordBase3
{
    public int FirstValue
    {
        get { return m_firstValue; }
        set { m_firstValue = value; }
    }

    public int SecondValue
    {
        get { return m_secondValue; }
        set { m_secondValue = value; }
    }

    public int ThirdValue
    {
        get { return m_thirdValue; }
        set { m_thirdValue = value; }
    }

    public int FourthValue
    {
        get { return m_fourthValue; }
        set { m_fourthValue = value; }
    }

    public ushort FifthValue
    {
        get { return m_fifthValue; }
        set { m_fifthValue = value; }
    }

    public override int HeaderLength
    {
        get { return 18; }
    }

    public override int RecordLength
    {
        get { return 20; }
    }

    public SizedDataRecord()
    {
    }

    public SizedDataRecord(Stream iStream, out int iLength)
        : base(iStream, out iLength)
    {
    }

    public SizedDataRecord(int dataLength)
        : base(dataLength)
    {
    }

    public override void Read()
    {
        LoadFields();
    }

    public override void Prepare(ExcelVersion version)
    {
        // The record length m_iLength comes from the byte count that SaveFields returns, so it is
        // set only once Prepare has run.
        m_iLength = SaveFields();
    }
}
