/// <summary>
/// Integer constants shaped like zlib's: 15 window bits (a 32768-byte window), the status codes 0,
/// 1, 2, -2, -3 and -5 as in zlib, and buffer sizes of 16384 and 1024 bytes.
/// </summary>
internal static class InflateConstants
{
    public const int MaxWindowBits = 15;

    public const int DefaultWindowBits = 15;

    public const int StatusOk = 0;

    public const int StatusStreamEnd = 1;

    public const int StatusNeedDictionary = 2;

    public const int StatusStreamError = -2;

    public const int StatusDataError = -3;

    public const int StatusBufferError = -5;

    public const int BufferSize = 16384;

    public const int SmallBufferSize = 1024;
}
