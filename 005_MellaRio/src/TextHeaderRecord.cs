using MellaRio.Core.Parser.Biff_Records;

internal partial class TextHeaderRecord
{
    #region ==========  Fields
    private short firstShort;
    private short secondShort;
    private short thirdShort;
    private string label;
    #endregion

    #region ==========  Properties

    public short FirstShort
    {
        get { return firstShort; }
        set { firstShort = value; }
    }

    public short SecondShort
    {
        get { return secondShort; }
        set { secondShort = value; }
    }

    public short ThirdShort
    {
        get { return thirdShort; }
        set { thirdShort = value; }
    }

    public string Label
    {
        get { return label; }
        set
        {
            label = value;
        }
    }
    #endregion

    #region ==========  Methods

    /// <summary>
    /// Serializes the structure of the record
    /// </summary>
    /// <param name="provider">Data writes</param>
    /// <param name="offset">Position to write at</param>
    public void Write(DataProvider provider, int offset)
    {
        int dataBegin = offset;

        provider.WriteInt16(offset, firstShort);
        offset += 2;

        provider.WriteInt16(offset, secondShort);
        offset += 2;

        provider.WriteInt16(offset, this.thirdShort);
        offset += 2;

        provider.WriteString16BitUpdateOffset(ref offset, this.label);

        int dataLength = offset - dataBegin;

        if ((dataLength & 1) != 0)
        {
            provider.WriteByte(offset, 0x0A);
        }
    }

    /// <summary>
    /// Reads the structure of the record.
    /// </summary>
    /// <param name="provider">Data provider</param>
    /// <param name="offset">Position to read at</param>
    /// <returns>New position in the buffer</returns>
    public int Read(DataProvider provider, int offset)
    {
        int dataBegin = offset;

        this.firstShort = provider.ReadInt16(offset);
        offset += 2;

        this.secondShort = provider.ReadInt16(offset);
        offset += 2;

        if (provider.Capacity > offset + 2)
        {
            this.thirdShort = provider.ReadInt16(offset);
            offset += 2;
        }

        if (provider.Capacity > offset + 2)
        {
            this.label = provider.ReadString16BitUpdateOffset(ref offset);
        }

        int dataLength = offset - dataBegin;

        if ((dataLength & 1) != 0)
        {
            offset++;
        }
        return offset;
    }

    /// <summary>
    /// Computes the size of the serialized structure.
    /// </summary>
    /// <returns>The size in bytes.</returns>
    public int ComputeSize()
    {
        int retValue = 0;
        retValue += 6;
        if (label != null)
        {
            retValue += label.Length * 2;
            retValue += 3;
        }

        if ((retValue & 1) != 0)
        {
            retValue++;
        }
        return retValue;
    }

    /// <summary>
    /// Creates a copy of the structure.
    /// </summary>
    /// <returns>A copy of this instance.</returns>
    public TextHeaderRecord Duplicate()
    {
        return (TextHeaderRecord)this.MemberwiseClone();
    }
    #endregion
}
