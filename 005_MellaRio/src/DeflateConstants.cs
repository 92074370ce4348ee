/// <summary>
/// Holds Deflate table sizes, set once. Codes are at most 15 bits long, and code-length codes at
/// most 7 bits. There are 19 code-length codes, 30 distance codes and 29 length codes. With
/// end-of-block at 256, the literal/length alphabet has 286 codes. In the code-length alphabet, 16
/// repeats the previous length, while 17 and 18 give runs of zeros.
/// </summary>
internal static class DeflateConstants {
    internal static readonly int MaxCodeBits;
    internal static readonly int BitLengthCodeCount;
    internal static readonly int DistanceCodeCount;
    internal static readonly int EndOfBlockCode;
    internal static readonly int LengthCodeCount;
    internal static readonly int LiteralCodeCount;
    internal static readonly int MaxBitLengthCodeBits;
    internal static readonly int RepeatPreviousCode;
    internal static readonly int RepeatZeroShortCode;
    internal static readonly int RepeatZeroLongCode;
    static DeflateConstants() {
        // Numerical max values
        MaxCodeBits = 15;
        BitLengthCodeCount = 19;
        DistanceCodeCount = 30;
        EndOfBlockCode = 256;
        LengthCodeCount = 29;
        LiteralCodeCount = EndOfBlockCode + 1 + LengthCodeCount;
        MaxBitLengthCodeBits = 7;
        RepeatPreviousCode = 16;
        RepeatZeroShortCode = 17;
        RepeatZeroLongCode = 18;
    }
}
