/// <summary>
/// A fixed-size record of twelve bytes.
/// </summary>
internal class HeaderRecord : PacketBase
{
    /// <summary>
    /// Creates a new instance of HeaderRecord class.
    /// </summary>
    internal HeaderRecord()
    {
        SetRecordCode(2133); 
    }

    /// <summary>
    /// Fills the record data, storing the given value in its fifth byte.
    /// </summary>
    /// <param name="value">the value to store.</param>
    internal void InitializeHeader(int value)
    {
        SetSize(12);

        Data = new byte[12] { 85, 8, 0, 0, (byte)value, 0, 0, 0, 0, 0, 0, 0};
    }    
}
