using System;

/// <summary>
/// Describes the constants associated with Zip encoding and decoding.
/// </summary>
[CLSCompliant(false)]
internal sealed class ZipConstants
{
	/// <summary>
	///  Local entry header signature
	/// </summary>
	public const int LocalFileHeaderSignature = 67324752;
	 
	/// <summary>
	/// Size of a four byte field
	/// </summary>
	public const int FourByteSize   = 4;

	/// <summary>
	/// Pack buffer size
	/// </summary>
	public const int DefaultBufferSize = 4096;
	
	/// <summary>
	/// Minimum version needed to extract
	/// </summary>
	public const short VersionNeededToExtract = 20;

	/// <summary>
	/// Version needed to extract Zip 64 entries
	/// </summary>
	public const short Zip64VersionNeeded = 45;
	
	/// <summary>
	/// Size of a two byte field
	/// </summary>
	public const int TwoByteSize = 2;

	/// <summary>
	/// Size of an extra field header
	/// </summary>
	public const int ExtraFieldHeaderSize = 4;

	/// <summary>
	/// Central directory header signature
	/// </summary>
	public const int CentralDirectorySignature = 33639248;

	/// <summary>
	/// End of central directory signature
	/// </summary>
	public const int EndOfCentralDirectorySignature = 101010256;

	/// <summary>
	/// Largest unsigned 32 bit value
	/// </summary>
	public const uint MaxUnsigned32 = 4294967295u;

	/// <summary>
	/// Data descriptor size
	/// </summary>
	public const int DataDescriptorSize = 12;

	/// <summary>
	/// Maximum version made by
	/// </summary>
	public const int MaxVersionMadeBy = 80;

	#region Instance Creation
	
	/// <summary>
	/// Every member is a constant read through the type name, so there is nothing to create an
	/// instance for. Declaring this private constructor stops C# from adding its implicit public
	/// parameterless one. With the class sealed, the type can then be neither instantiated nor
	/// derived from.
	/// </summary>
	private ZipConstants() 
	{
	}

	#endregion
}
