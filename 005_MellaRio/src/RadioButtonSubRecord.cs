/*
 * Holds a radio button's style byte and selected state. ReadFromBytes takes them from bytes 0 and
 * 2 of the data, and Write emits fdo(), a 16-bit length, then the style and the state two bytes
 * apart, matching that layout.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// Radio button data sub record.
/// </summary>
internal partial class RadioButtonSubRecord : ObjSubRecord
{
    #region Fields
    private byte selectedState;
    private byte style;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets whether the radio button is selected.
    /// </summary>
    public bool IsSelected
    {
        // Only a stored 1 reads as selected; any other value, including other nonzero bytes loaded
        // by ReadFromBytes, reads as false, while the setter stores only 1 or 0.
        get { return selectedState == 1; }
        set { selectedState = (byte)(value ? 1 : 0); }
    }

    /// <summary>
    /// Gets or sets the radio button style.
    /// </summary>
    public byte Style
    {
        get { return style; }
        set { style = value; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    public RadioButtonSubRecord()
        : base(TObjSubRecordType.ftRboData)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    [CLSCompliant(false)]
    public RadioButtonSubRecord(ushort DataSize, byte[] bytes)
        : base(TObjSubRecordType.ftRboData, DataSize, bytes)
    {
    }
    #endregion

    #region Methods
    protected override void ReadFromBytes(byte[] DataBytes)
    {
        if (DataBytes == null)
            throw new ArgumentNullException("DataBytes");

        style = DataBytes[0];
        // Byte 1 is skipped, and data of fewer than three bytes makes the indexing throw
        // IndexOutOfRangeException.
        selectedState = DataBytes[2];
    }

    public override void Write(DataProvider Provider, int Offset)
    {
        Provider.WriteInt16(Offset, (short)fdo());
        Offset += 2;
        // The length field is the size from __n5feceb66ffc86f38d952786c minus the 4 header bytes;
        // for instance, a size of 8 gives 4.
        short length = (short)(__n5feceb66ffc86f38d952786c(ExcelVersion.Version97to2003) - 4);
        Provider.WriteInt16(Offset, length);
        Offset += 2;

        Provider.WriteByte(Offset, style);
        // Skipping two bytes puts the state at data byte 2, where ReadFromBytes looks for it; the
        // byte in between is not written here.
        Offset += 2;

        Provider.WriteByte(Offset, selectedState);
        Offset++;
    }

    public override int GetSize(ExcelVersion version)
    {
        // Fixed at 8 for every version: 4 header bytes plus the 4-byte data area that Write fills.
        return 8;
    }
    #endregion
}
