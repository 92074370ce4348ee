/*
 * Reads and writes a fixed 36-byte binary header one field at a time through BinaryReader and
 * BinaryWriter. Write emits the fields in the same order and widths that Read consumes them, so a
 * header that is read and written back keeps its byte layout.
 */
using System;
using System.IO;
using Spire.Presentation.Collections;

internal class BinaryHeader
{
	internal const int HeaderSize = 36;
	internal int Version;
	internal int Flags;
	internal byte[] Identifier;
	internal int Layout;
	internal int Width;
	internal int Height;
	internal int Offset;
	internal int ColorDepth;
	internal int Encryption;
	internal int Format;
	internal int Revision;

	internal BinaryHeader()
	{
	}

	internal void Read(BinaryReader reader)
	{
		Version = reader.ReadByte();
		Flags = reader.ReadByte();
		Identifier = reader.ReadBytes(16);
		Layout = reader.ReadInt16();
		Width = reader.ReadInt32();
		Height = reader.ReadInt32();
		Offset = reader.ReadInt32();
		ColorDepth = reader.ReadByte();
		Encryption = reader.ReadByte();
		Format = reader.ReadByte();
		Revision = reader.ReadByte();
		// This check runs only after every field has been read, so the reader has already advanced
		// past the whole header when it throws for a nonzero encryption byte.
		if (Encryption > 0)
		{
			throw new Exception(AnimationEffectCollection.GetString("", 12));
		}
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write((byte)Version);
		writer.Write((byte)Flags);
		writer.Write(Identifier);
		writer.Write((short)Layout);
		writer.Write(Width);
		writer.Write(Height);
		writer.Write(Offset);
		writer.Write((byte)ColorDepth);
		writer.Write((byte)Encryption);
		writer.Write((byte)Format);
		writer.Write((byte)Revision);
	}

	internal virtual int ComputeSize()
	{
		// With a 16-byte Identifier this gives 2 + 16 + 18 = 36, which equals HeaderSize; the 18
		// covers the short, the three ints and the four trailing bytes.
		return 2 + Identifier.Length + 18;
	}
}
