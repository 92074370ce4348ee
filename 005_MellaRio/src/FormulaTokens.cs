/// <summary>
/// The token bytes of the binary operators the formula parser gives its operator nodes (the BIFF
/// operator token numbers, 0x05 multiply through 0x0E not-equal).
/// </summary>
internal static class FormulaTokens
{
	internal static readonly byte[] audf = { 0x05 };

	internal static readonly byte[] audg = { 0x06 };

	internal static readonly byte[] audh = { 0x07 };

	internal static readonly byte[] audi = { 0x08 };

	internal static readonly byte[] audj = { 0x09 };

	internal static readonly byte[] audk = { 0x0A };

	internal static readonly byte[] audl = { 0x0B };

	internal static readonly byte[] audm = { 0x0C };

	internal static readonly byte[] audn = { 0x0D };

	internal static readonly byte[] audo = { 0x0E };
}
