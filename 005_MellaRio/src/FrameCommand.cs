/// <summary>
/// Type-0x855 record whose 12-byte payload holds two fixed header bytes and the channel's low byte
/// at offset 4.
/// </summary>
internal class FrameCommand : RecordBase2
{
    internal FrameCommand()
        : base()
    {
        this.RecordType(0x855);
    }

    internal void SetChannel(int val)
    {
        this.DataSize(12);
        var bytes = this.RecordData = new byte[12];

        bytes[0] = 0x55;
        bytes[1] = 0x08;
        bytes[4] = (byte)val;
    }
}
