/*
 * Supplies a Stream on request through OpenStream.
 */
using System.IO;

internal partial interface IStreamSource
{
	Stream OpenStream();
}
