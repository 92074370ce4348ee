/// <summary>
/// Pairs a 32-bit code with a 16-bit checksum field.
/// </summary>
internal struct Signature
{
	internal uint Code;

	internal ushort Checksum;
}
