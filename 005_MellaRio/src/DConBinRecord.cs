/// <summary>
/// Holds two strings, name and fileName, and moves them between fields and record data. ᜂ assigns
/// both from two ᜋ calls that share one offset, name first. ᜀ(version) turns on AutoGrowData, calls
/// ᜀ for name with 0 and for fileName with the first call's result, and stores the sum of both
/// results in m_iLength. The setters throw ArgumentNullException on null, so a value set through
/// them is never null.
/// </summary>
[System.CLSCompliant(false)]
[zj(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.DCONBIN)]
internal class DConBinRecord : ba {
    [zk(0, MellaRio.Core.Parser.Biff_Records.TFieldType.String16Bit)]
    private string name;

    /// <summary>
    /// Unlike name, this field has no zk attribute.
    /// </summary>
    private string fileName;

    [System.Runtime.CompilerServices.SpecialName]
    public string GetName()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetName(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }

        name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetFileName()
    {
        return fileName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFileName(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }

        fileName = value;
    }

    public override void ᜂ()
    {
        int offset = 0;
        name = ᜋ(ref offset);
        fileName = ᜋ(ref offset);
    }

    public override void ᜀ(MellaRio.ExcelVersion version)
    {
        AutoGrowData = true;
        bool header = ba.ᜀ(name);
        int num = ᜀ(0, name, true, header);
        header = ba.ᜀ(fileName);
        m_iLength = num + ᜀ(num, fileName, false, header);
    }

    public DConBinRecord()
    {
    }

    public DConBinRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public DConBinRecord(int size) : base(size)
    {
    }
}
