/*
 * Serializes a binary record whose body starts with a 4-byte bit mask naming which optional fields
 * follow: two indexes, a counted list of entries, and up to five per-level offset and size values.
 * ReadBody walks the mask to fill the fields. WriteTo rebuilds the mask from the fields that are
 * not -1 or empty. ComputeLength counts the same bytes, so all three must change together when a
 * field is added.
 */
using System;

internal class TextRulerRecord : RecordBase
{
	internal const int FormatCode = 4006;
	internal ContentSource Context;
	internal static byte[] ScratchBytes = new byte[4];

	private EntryList entries = new EntryList();
	private short firstIndex = -1;
	private short secondIndex = -1;
	/// <summary>
	/// Indexed by level 0 to 4; -1 marks a value that is absent and is not written.
	/// </summary>
	private short[] offsets = new short[] { -1, -1, -1, -1, -1 };
	private short[] sizes = new short[] { -1, -1, -1, -1, -1 };

	internal EntryList Entries
	{
		get { return entries; }
		set { entries = value; }
	}

	internal short FirstIndex
	{
		get { return firstIndex; }
		set { firstIndex = value; }
	}

	internal short SecondIndex
	{
		get { return secondIndex; }
		set { secondIndex = value; }
	}

	internal short[] Offsets
	{
		get { return offsets; }
	}

	internal short[] Sizes
	{
		get { return sizes; }
	}

	internal TextRulerRecord()
	{
		dxc = FormatCode;
	}

	internal TextRulerRecord( object parent, int id, int offset, int length, byte[] data, ContentSource context )
	{
		dxc = id;
		Context = context;
		ᜈ = parent;
		ReadBody( data, offset, length );
	}

	protected override void ReadBody( byte[] data, int offset, int length )
	{
		int pos = 0;
		// Bit 1 selects firstIndex, bit 2 secondIndex and bit 4 the entry list; 8 << level selects
		// an offset (bits 8 to 128) and 256 << level a size (bits 256 to 4096).
		int mask = sprᩣ.ᜅ( data, offset + pos );
		pos += 4;

		if ( ( mask & 1 ) != 0 )
		{
			firstIndex = sprᩣ.ᜈ( data, offset + pos );
			pos += 2;
		}

		if ( ( mask & 2 ) != 0 )
		{
			secondIndex = sprᩣ.ᜈ( data, offset + pos );
			pos += 2;
		}

		if ( ( mask & 4 ) != 0 )
		{
			short count = sprᩣ.ᜈ( data, offset + pos );
			pos += 2;
			// Each entry takes 4 bytes, position then kind; a zero or negative count reads none.
			for ( int i = 0; i < count; i++ )
			{
				int position = sprᩣ.ᜈ( data, offset + pos );
				int kind = sprᩣ.ᜈ( data, offset + 2 + pos );
				pos += 4;
				entries.ᜀ( new EntryRecord( position, (ColorKind)kind ) );
			}
		}

		// Within each level the offset precedes the size, and WriteTo uses the same interleaving.
		for ( int level = 0; level < 5; level++ )
		{
			if ( ( mask & ( 8 << level ) ) != 0 )
			{
				offsets[level] = sprᩣ.ᜈ( data, offset + pos );
				pos += 2;
			}

			if ( ( mask & ( 256 << level ) ) != 0 )
			{
				sizes[level] = sprᩣ.ᜈ( data, offset + pos );
				pos += 2;
			}
		}
	}

	internal override int WriteTo( int offset, byte[] buffer )
	{
		int start = offset;
		int mask = 0;
		// Room for the mask is reserved here, because the mask is only known after every field is
		// written; it is stored at start at the end.
		offset += 4;

		if ( firstIndex != -1 )
		{
			sprᩣ.ᜁ( buffer, offset, firstIndex );
			mask |= 1;
			offset += 2;
		}

		if ( secondIndex != -1 )
		{
			sprᩣ.ᜁ( buffer, offset, secondIndex );
			mask |= 2;
			offset += 2;
		}

		if ( entries.Count > 0 )
		{
			mask |= 4;
			sprᩣ.ᜁ( buffer, offset, (short)entries.Count );
			offset += 2;
			for ( int i = 0; i < entries.Count; i++ )
			{
				sprᩣ.ᜁ( buffer, offset, (short)entries.ᜁ( i ).ᜂ() );
				sprᩣ.ᜁ( buffer, 2 + offset, (short)entries.ᜁ( i ).ᜁ() );
				offset += 4;
			}
		}

		for ( int level = 0; level < 5; level++ )
		{
			if ( offsets[level] != -1 )
			{
				mask |= 8 << level;
				sprᩣ.ᜁ( buffer, offset, offsets[level] );
				offset += 2;
			}

			if ( sizes[level] != -1 )
			{
				mask |= 256 << level;
				sprᩣ.ᜁ( buffer, offset, sizes[level] );
				offset += 2;
			}
		}

		sprᩣ.ᜂ( buffer, start, mask );
		// For mask 1 | 8 this is 4 + 2 + 2 = 8 bytes, matching what was written.
		return ComputeLength();
	}

	internal override int ComputeLength()
	{
		int length = 4;

		if ( firstIndex != -1 )
			length += 2;

		if ( secondIndex != -1 )
			length += 2;

		if ( entries.Count > 0 )
		{
			length += 2;
			for ( int i = 0; i < entries.Count; i++ )
				length += 4;
		}

		for ( int level = 0; level < 5; level++ )
		{
			if ( offsets[level] != -1 )
				length += 2;

			if ( sizes[level] != -1 )
				length += 2;
		}

		return length;
	}

	internal override int GetFormatCode()
	{
		return FormatCode;
	}
}
