/*
 * Reads a string label and then three integers (size, flags, depth) from a stream, and Write emits
 * them in the same order, so a written record reads back to the same values.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class TrailerReader
{
	public TrailerReader()
	{
	}

	public TrailerReader(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		// One 4-byte scratch buffer is shared by all three integer reads.
		byte[] buffer = new byte[4];
		this.label = BinaryIo.awmn(stream);
		this.size = BinaryIo.awmm(stream, buffer);
		this.flags = BinaryIo.awmm(stream, buffer);
		this.depth = BinaryIo.awmm(stream, buffer);
	}

	private string label;

	/// <summary>
	/// Size 16, depth 4 and flags 0 hold only for the parameterless constructor; the stream
	/// constructor overwrites them.
	/// </summary>
	private int size = 16;

	private int depth = 4;

	private int flags;

	public string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}

	public int Size
	{
		get
		{
			return this.size;
		}
		set
		{
			this.size = value;
		}
	}

	public int Flags
	{
		get
		{
			return this.flags;
		}
	}

	public int Depth
	{
		get
		{
			return this.depth;
		}
	}

	public void Write(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		BinaryIo.awmn(stream, this.label);
		BinaryIo.awmm(stream, this.size);
		BinaryIo.awmm(stream, this.flags);
		BinaryIo.awmm(stream, this.depth);
	}
}
