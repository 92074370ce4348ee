/*
 * Gives each BufferHolder its own empty in-memory stream at construction.
 */
using System.IO;

partial class BufferHolder
{
	private System.IO.MemoryStream buffer;
	internal BufferHolder()
	{
		buffer = new System.IO.MemoryStream();
	}
}
