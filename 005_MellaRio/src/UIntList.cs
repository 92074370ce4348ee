/*
 * Growable list of unsigned 32-bit values backed by an ArrayList, which can be filled from a
 * stream of 4-byte values or written out to a new memory stream.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

/// <summary>
/// Linear list of unsigned Integers.
/// </summary>
internal class UIntList
{
	#region Constructors (2)

	/// <summary>
	/// Constructs a new, empty list of unsigned Integers.
	/// </summary>
	internal UIntList()
	{
	}

	internal UIntList(Stream stream)
	{
		stream.Position = 0;
		// Reads from the start; trailing bytes beyond a multiple of four are ignored.
		this.LoadStream(stream, (int)stream.Length / 4);
	}

	#endregion Constructors

	internal void LoadStream(Stream stream, int count)
	{
		var reader = new BinaryReader(stream, Encoding.Unicode);
		for (int i = 0; i < count; ++ i)
			items.Add(reader.ReadUInt32());
	}

	/// <summary>
	/// The returned stream is left positioned at its end, so a reader must reset Position before
	/// reading.
	/// </summary>
	internal MemoryStream ToStream()
	{
		var result = new MemoryStream();

		var writer = new BinaryWriter(result, Encoding.Unicode);
		for (uint i = 0; i < this.items.Count; ++ i)
			writer.Write(this[i]);

		return result;
	}

	internal uint this[uint index]
	{
		get { return (UInt32)this.items[(int)index]; }
		set { this.items[(int)index] = value; }
	}

	internal int Count
	{
		get { return this.items.Count; }
	}

	#region Fields (1)

	readonly ArrayList items = new ArrayList();

	#endregion Fields

	internal void Add(uint value)
	{
		this.items.Add(value);
	}
}
