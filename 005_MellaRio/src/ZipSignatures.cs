/// <summary>
/// The named signatures are ZIP-format record markers read as little-endian integers: 67324752 is
/// 0x04034B50, 33639248 is 0x02014B50, 101010256 is 0x06054B50, and both data-descriptor constants
/// are 134695760, which is 0x08074B50. The values 192 and 128 are 0xC0 and 0x80.
/// </summary>
internal static class ZipSignatures
{
    public const uint DigitPatternA = 808471376u;

    public const uint DigitPatternB = 101075792u;

    public const uint DigitPatternC = 117853008u;

    public const uint EndRecordSignature = 101010256u;

    public const int LocalHeaderSignature = 67324752;

    public const int DataDescriptorSignature = 134695760;

    public const int DataDescriptorSignatureAlt = 134695760;

    public const int CentralHeaderSignature = 33639248;

    public const int HighBitsMask = 192;

    public const int ContinuationByteMarker = 128;

    public const ushort ShortCodeA = 26126;

    public const ushort ShortCodeB = 26127;

    public const ushort ShortCodeC = 26128;
}
