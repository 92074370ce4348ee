/// <summary>
/// The base of the BIFF8 record classes that were written against another version of
/// <see cref="PacketBase"/>: they set the record type as fwg(code), the data length as fwc(length),
/// read it as fwb() (the data, buffer, is PacketBase's). Each name is one line over PacketBase's fields.
/// (The conditional-format rule holder that stood under this name is ConditionalRuleBlock.)
/// </summary>
internal class BiffRecord3 : PacketBase
{
    internal BiffRecord3()
    {
    }

    internal void fwg(int code) { SetRecordType(code); }

    internal void fwc(int length) { SetLength(length); }

    internal int fwb() { return GetDataLength(); }
}
