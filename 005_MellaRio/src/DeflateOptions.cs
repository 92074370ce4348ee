/// <summary>
/// Holds a block size and an AlignmentKind format, which starts as AlignmentKind.Default.
/// </summary>
internal class DeflateOptions
{
 internal int BlockSize;
 internal AlignmentKind Format = AlignmentKind.Default;
}
