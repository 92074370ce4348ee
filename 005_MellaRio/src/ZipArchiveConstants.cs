using System;

/// <summary>
/// Not CLS-compliant because of the unsigned Zip64Marker.
/// </summary>
[System.CLSCompliant(false)]
internal sealed class ZipArchiveConstants
{
    /// <summary>
    /// Local file header signature.
    /// </summary>
    ///
    public const int LocalFileHeaderSignature = 0x04034b50;
    /// <summary>
    /// Every record signature is read and written as this many bytes.
    /// </summary>
    public const int SignatureSize = 4;
    public const int DefaultBufferSize = 4096;
    public const short VersionNeededToExtract = 20;
    /// <summary>
    /// Written instead of the plain version when an entry needs ZIP64 fields, since older readers
    /// cannot extract those.
    /// </summary>
    public const short Zip64VersionNeededToExtract = 45;
    public const int ShortSize = 2;
    public const int IntSize = 4;
    /// <summary>
    /// <para>
    /// Central directory header entry signature, indicating start
    /// of a central directory file header entry.
    /// </para>
    /// <para>
    /// The central directory is an ordered list of all files in the archive 
    /// and contains information about each file. A 
    /// directory entry is second part of a file's information used for making
    /// tasks, such as provide file listings and deletion of files from an archive.
    /// </para>
    ///
    /// </summary>
    public const int CentralDirectoryHeaderSignature = 0X02014b50;
    /// <summary>
    /// <para>
    /// Signature of the end of the header.
    /// The end of central directory record(the end header) follows the last entry of 
    /// the central directory list in an archive.
    /// The end header is first part of a file's information necessary for
    /// making quick tasks, such as provide file listings and deletion of
    /// the last members of an archive.
    /// </para>
    /// </summary>
    /// 
    public const int EndOfCentralDirectorySignature = 0x06054b50;
    /// <summary>
    /// Stands in a 32-bit size or offset field when the real value is kept in the ZIP64 extra
    /// field; as a uint it matches the field's full range.
    /// </summary>
    public const uint Zip64Marker = 0xFFFFFFFF;
    /// <summary>
    /// Bytes that precede the encrypted data of an entry.
    /// </summary>
    public const int EncryptionHeaderSize = 12;

    public const int HeaderBufferSize = 80;

    /// <summary>
    /// Private constructor to prevent users from instantiating
    /// this class.
    /// </summary>
    private ZipArchiveConstants()
    {
    } // ZipArchiveConstants ()
}
