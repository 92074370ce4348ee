/*
 * Holds a record header made of kind, level, index and size. It is read from and written to a
 * binary stream as two 32-bit integers, a packed flags word followed by the size. The parent
 * passed to Read is kept in Source.
 */
using System.Drawing;
using System.IO;

#pragma warning disable 1591

internal partial class PackedHeader
	{
		internal object Source;

		private int kind;
		private int level;
		private int index;
		private int size;

		/// <summary>
		///  Constructor.
		/// </summary>
		internal PackedHeader()
		{
		}

		/// <summary>
		///  Constructor.
		/// </summary>
		internal PackedHeader(object parent, BinaryReader reader)
		{
			Read(parent, reader);
		}

		public override string ToString()
		{
			return string.Format(
				Spire.Presentation.Collections.AnimationEffectCollection.b(
					"\x0001001A\x00090004\x00000002\x00080016\x00080000\x00040004\x00050018\x00010003" +
					"\x0001\x00030005\x0007001A\x00010018\x000E0013" + (char) ('p' - 3),
					16),
				index,
				kind,
				level,
				size);
		}

		internal void Read(object parent, BinaryReader reader)
		{
			// Bits 0–3 hold kind, bits 4–15 level and bits 16–31 index. For flags 0x00020031 this
			// gives kind 1, level 3 and index 2.
			int flags = reader.ReadInt32();
			kind = flags & 0xF;
			level = (flags & 0xFFF0) >> 4;
			// Here int & uint is evaluated as long, so a set top bit does not spread, and index
			// stays within 0–65535.
			index = (int) ((flags & 0xFFFF0000) >> 16);
			size = reader.ReadInt32();
			Source = parent;
		}

		internal void Write(BinaryWriter writer)
		{
			// The fields are ORed in without masking, so kind must fit 4 bits and level 12 bits to
			// round-trip. The shift keeps only the low 16 bits of index.
			int flags = 0;
			flags |= kind;
			flags |= level << 4;
			flags |= index << 16;
			writer.Write(flags);
			writer.Write(size);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasExtendedKind()
		{
			return kind == 0xF;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void HasExtendedKind(bool value)
		{
			kind = 0xF;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Kind()
		{
			return kind;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Kind(int value)
		{
			kind = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Level()
		{
			return level;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Level(int value)
		{
			level = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Index()
		{
			return index;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Index(int value)
		{
			index = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Size()
		{
			return size;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Size(int value)
		{
			size = value;
		}
	}
