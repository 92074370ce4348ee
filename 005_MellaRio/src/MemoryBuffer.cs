/*
 * Holds a private MemoryStream that is created empty when the buffer is constructed.
 */
using System.IO;

internal class MemoryBuffer
{
	private System.IO.MemoryStream stream;

	internal MemoryBuffer()
	{
		this.stream = new MemoryStream();
	}
}
