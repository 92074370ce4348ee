/*
 * Parses an embedded-object record from a byte buffer: a fixed 28-byte header, then
 * length-prefixed ASCII strings and a 32-bit marker value. A second group of UTF-16 strings
 * follows only when that marker equals the value preset in _codePage. The stream constructor reads
 * the record into one buffer and hands it to ReadFrom. ReadFrom moves a single offset forward
 * through the FieldCodec read helpers and records the buffer length as Size. Save writes the
 * header, then three 4-byte-length-prefixed ASCII strings and sixteen zero bytes.
 */
using System;
using System.Text;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class EmbeddedObjectRecord : FieldCodec
{
	#region Fields

	/// <summary>
	/// Zero until ReadFrom stores the parsed buffer length; Size reports 93 while it is still zero.
	/// </summary>
	private int _size;
	private ObjectHeader m_header;
	private string _unknown_1;
	private string _unknown_2;
	private string _unknown_3;
	/// <summary>
	/// Preset to the value ReadFrom compares against; reading any other value stops parsing before
	/// the UTF-16 strings.
	/// </summary>
	private uint _codePage;
	private string _unknown_4;
	private string _unknown_5;
	private string _unknown_6;
	#endregion

	#region Ctor

	internal EmbeddedObjectRecord( RecordStream stream )
	{
		_unknown_1 = string.Empty;
		_unknown_2 = string.Empty;
		_unknown_3 = string.Empty;
		_codePage = 1907505652u;
		_unknown_4 = string.Empty;
		_unknown_5 = string.Empty;
		_unknown_6 = string.Empty;

		// The buffer is sized to stream.Length and parsed from offset 0, so a parsed record's Size
		// equals that length.
		byte[] buffer = new byte[stream.Length];
		stream.Read( buffer, 0, buffer.Length );
		this.ReadFrom( buffer, 0 );
	}

	internal EmbeddedObjectRecord()
	{
		_unknown_1 = string.Empty;
		_unknown_2 = string.Empty;
		_unknown_3 = string.Empty;
		_codePage = 1907505652u;
		_unknown_4 = string.Empty;
		_unknown_5 = string.Empty;
		_unknown_6 = string.Empty;
		int offset = 11;
		// A default header is created here so that Save has a header to write when nothing was
		// parsed.
		m_header = new ObjectHeader();
		_unknown_1 = RecordTableEnumerator.b( "", offset);
	}

	#endregion

	#region Properties

	internal override int Size
	{
		get
		{
			// A record built without parsing reports 93; after ReadFrom runs, the stored buffer
			// length is returned instead.
			if( _size == 0 )
			{
				_size = 93;
			}
			return _size;
		}
	}

	internal string GetPrimaryName()
	{
		return _unknown_1;
	}

	internal string GetSecondaryName()
	{
		return _unknown_3;
	}

	#endregion

	#region Methods

	internal override void ReadFrom( byte[] data, int offset )
	{
		_size = data.Length;
		int length = 0;
		ASCIIEncoding ENC = new ASCIIEncoding();
		UnicodeEncoding uni = new UnicodeEncoding();

		m_header = new ObjectHeader();
		m_header.ReadFrom( data, offset );

		// The header consumes a fixed 28 bytes (two Int32 values and 20 bytes), so the first
		// length prefix starts at offset + 28.
		offset += m_header.Size;

		uint uLength;
		length = FieldCodec.ReadInt32( data, ref offset );

		// Rejects a prefix larger than the bytes left, e.g. 50 with only 30 remaining, before
		// ReadBytes is asked for them.
		if( length > data.Length - offset )
		{
			throw new InvalidDataException( RecordTableEnumerator.b( "", 8) );
		}

		if( length > 0 )
		{
			_unknown_1 = ENC.GetString( FieldCodec.ReadBytes( data, length, ref offset ) );
		}

		// When the first length was positive, 0xFFFFFFFF or 0xFFFFFFFE makes four more ASCII bytes
		// replace _unknown_1, and any other value above 400 throws.
		uLength = FieldCodec.ReadUInt32( data, ref offset );
		if( length > 0 )
		{
			if( uLength == uint.MaxValue || uLength == 4294967294u )
			{
				_unknown_1 = ENC.GetString( FieldCodec.ReadBytes( data, 4, ref offset ) );
			}
			else if( uLength > 400u )
			{
				throw new InvalidDataException( RecordTableEnumerator.b( "", 8) );
			}
		}

		length = FieldCodec.ReadInt32( data, ref offset );
		// Only lengths 1 through 40 are read; any other length leaves the string empty and
		// consumes no bytes beyond the prefix.
		if( length > 0 && length <= 40 )
		{
			_unknown_3 = ENC.GetString( FieldCodec.ReadBytes( data, length, ref offset ) );
		}

		_codePage = FieldCodec.ReadUInt32( data, ref offset );
		// Any other value ends parsing here: the UTF-16 fields stay empty and _codePage keeps the
		// value read.
		if( _codePage != 1907505652u )
		{
			return;
		}

		length = FieldCodec.ReadInt32( data, ref offset );
		if( length > data.Length - offset )
		{
			throw new InvalidDataException( RecordTableEnumerator.b( "", 8) );
		}
		if( length > 0 )
		{
			// UnicodeEncoding defaults to little-endian UTF-16, so the length counts bytes, e.g.
			// 10 bytes give 5 characters.
			_unknown_4 = uni.GetString( FieldCodec.ReadBytes( data, length, ref offset ) );
		}

		uLength = FieldCodec.ReadUInt32( data, ref offset );
		if( uLength > 0u )
		{
			if( uLength == uint.MaxValue || uLength == 4294967294u )
			{
				_unknown_5 = uni.GetString( FieldCodec.ReadBytes( data, 4, ref offset ) );
			}
			else if( uLength > 400u )
			{
				throw new InvalidDataException( RecordTableEnumerator.b( "", 8) );
			}
		}

		length = FieldCodec.ReadInt32( data, ref offset );
		if( length > 0 && length <= 40 )
		{
			_unknown_6 = uni.GetString( FieldCodec.ReadBytes( data, length, ref offset ) );
		}
	}

	internal override int WriteTo( byte[] data, int offset )
	{
		throw new NotImplementedException( RecordTableEnumerator.b( "", 14) );
	}

	#endregion

	#region File

	internal void Save( OutputStream stream )
	{
		// The header is written first, in the same position ReadFrom reads it from.
		m_header.Save( stream );

		// Each string is a 4-byte length followed by its ASCII bytes; an empty string writes only
		// the zero length.
		this.WriteString( stream, _unknown_1 );
		this.WriteString( stream, _unknown_2 );
		this.WriteString( stream, _unknown_3 );
		this.WriteEmpty( stream, 4 );
		this.WriteEmpty( stream, 4 );
		this.WriteEmpty( stream, 4 );
		this.WriteEmpty( stream, 4 );
	}

	/// <summary>
	/// There are Records, which are written with empty bytestreams
	/// </summary>
	private void WriteEmpty( OutputStream stream, int count )
	{
		byte[] b = new byte[count];
		stream.Write( b, 0, count );
	}

	private void WriteString( OutputStream stream, string value )
	{
		byte[] buffer = new byte[4];
		ASCIIEncoding ENC = new ASCIIEncoding();

		int pos = 0;
		byte[] buffer2 = ENC.GetBytes( value );
		// ASCIIEncoding turns characters outside ASCII into '?' bytes, so the prefix counts
		// encoded bytes, one per character.
		FieldCodec.WriteInt32( buffer, ref pos, buffer2.Length );
		stream.Write( buffer, 0, buffer.Length );
		if( buffer2.Length > 0 )
		{
			stream.Write( buffer2, 0, buffer2.Length );
		}
	}
	#endregion

	/// <summary>
	/// Fixed 28-byte header made of two Int32 fields and a 20-byte reserved block, read and written
	/// in that order.
	/// </summary>
	private class ObjectHeader : FieldCodec
	{
		private int _identifier;
		private int _version;
		private byte[] _reserved;

		internal override int Size
		{
			get
			{
				return 28;
			}
		}

		internal ObjectHeader()
		{
			// These defaults equal the constants WriteTo writes, so a fresh header and a written
			// one share their first two fields.
			_identifier = -131071;
			_version = 2563;

			_reserved = new byte[20];
		}

		internal override void ReadFrom( byte[] data, int offset )
		{
			this._identifier = FieldCodec.ReadInt32( data, ref offset );
			this._version = FieldCodec.ReadInt32( data, ref offset );
			this._reserved = FieldCodec.ReadBytes( data, 20, ref offset );
		}

		internal override int WriteTo( byte[] data, int offset )
		{
			FieldCodec.WriteInt32( data, ref offset, -131071 );
			FieldCodec.WriteInt32( data, ref offset, 2563 );
			// WriteTo writes constants instead of the fields and replaces _reserved with this
			// 20-byte table, so a later Save also emits it.
			this._reserved = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0x65, 0xCA, 0x01, 0xB8, 0xFC, 0xA1, 0xD0, 0x11, 0x85 ,0xAD, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00 };
			FieldCodec.WriteBytes( data, ref offset, this._reserved );

			return offset;
		}

		internal void Save( OutputStream stream )
		{
			// Save writes the stored fields, so a parsed header is saved with the values it was
			// read with.
			byte[] buffer = BitConverter.GetBytes( this._identifier );
			stream.Write( buffer, 0, 4 );
			buffer = BitConverter.GetBytes( this._version );
			stream.Write( buffer, 0, 4 );

			// A null block is written as 20 zero bytes, which keeps the saved header at 28 bytes.
			if( this._reserved == null )
			{
				stream.Write( new byte[20], 0, 20 );
				return;
			}

			stream.Write( this._reserved, 0, 20 );
		}
	}
}
