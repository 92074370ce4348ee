/*
 * Wraps picture data held in a drawing record: a 16-byte hash identifier, a tag byte and an Image.
 * ReadData reads the identifier and tag, then ReadPictureData copies the remaining payload into
 * compressedStream, first adding a 14-byte header when the blip type is DIB, and the Image is
 * loaded from that stream. WriteData does the reverse: it saves the Image in the blip's format and
 * strips those 14 header bytes again for DIB. Setting Image recomputes the identifier by hashing
 * the saved picture, so the identifier follows the picture's content.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal class BitmapBlip : BiffRecord, IDisposable, IBlipRecord
{
	#region Fields

	/// <summary>
	/// Always 16 bytes; filled by UpdateUid from a hash of the saved picture, or read straight from
	/// the record.
	/// </summary>
	public byte[] uid;
	public byte tag;
	public int size;
	public Image picture;

	/// <summary>
	/// Payload exactly as read, with the 14-byte header in front for DIB; both ReadData and
	/// CloneRecord load Images from it.
	/// </summary>
	public MemoryStream compressedStream;

	/// <summary>
	/// The two signature bytes and four zero bytes are the fixed parts of the header written by
	/// WriteBitmapHeader.
	/// </summary>
	public static readonly byte[] BitmapSignature;
	public static readonly byte[] ReservedBytes;

	#endregion

	#region Constructors

	/// <summary>
	/// Every constructor starts with a zeroed 16-byte uid and a tag of 0xFF until data is read or a
	/// picture is set.
	/// </summary>
	public BitmapBlip(BiffRecord common)
		: base(common)
	{
		uid = new byte[16];
		tag = 0xFF;
	}

	public BitmapBlip(BiffRecord common, byte[] arrRawBytes, int iOffset)
		: base(common, arrRawBytes, iOffset)
	{
		uid = new byte[16];
		tag = 0xFF;
	}

	public BitmapBlip( BiffRecord common, Stream stream )
		: base( common, stream, (BlipOwner)null )
	{
		uid = new byte[ 16 ];
		tag = 0xFF;
	}

	#endregion

	#region Static methods

	static BitmapBlip()
	{
		BitmapSignature = new byte[] { 0x42, 0x4D };
		ReservedBytes = new byte[0x04];
	}

	/// <summary>
	/// Writes bitmap data into Stream.
	/// </summary>
	public static void WriteBitmapHeader(
		MemoryStream stream, int iBitmapSize, UInt32 totalLength, UInt32 imageCount )
	{
		// Writes 2 signature bytes, 4 size bytes, 4 reserved bytes and 4 offset bytes, 14 in all,
		// which is the same 14 that WriteData skips and ReadPictureData adds.
		stream.Write(BitmapSignature, 0, BitmapSignature.Length);
		byte[] arrLengthInBytes = BitConverter.GetBytes( iBitmapSize );
		stream.Write( arrLengthInBytes, 0, arrLengthInBytes.Length );
		stream.Write(ReservedBytes, 0, ReservedBytes.Length);

		// For example, totalLength 40 and imageCount 256 give 40 + 14 + 1024 = 1078.
		UInt32 imagesize = totalLength + 14 + imageCount * 4;

		arrLengthInBytes = BitConverter.GetBytes( imagesize );
		stream.Write( arrLengthInBytes, 0, arrLengthInBytes.Length );
	}

	#endregion

	#region Properties

	public Image Image
	{
		get
		{
			return picture;
		}
		set
		{
			if ( value == null ) throw new ArgumentNullException( "picture" );
			picture = value;
			// The identifier is rehashed on every assignment, so two equal pictures get the same
			// uid.
			this.UpdateUid();
		}
	}

	public byte[] Uid
	{
		get
		{
			return uid;
		}
		set
		{
			if ( value == null ) throw new ArgumentNullException( "value" );
			// Only an array of exactly 16 bytes is accepted, and the caller's array is stored as
			// it is.
			if ( value.Length != uid.Length) throw new ArgumentOutOfRangeException("value");

			uid = value;
		}
	}

	public byte Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public int Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	public bool IsBitmap
	{
		get
		{
			// True only when the linked BlipFormat declares a DIB blip.
			BlipFormat drawingProperties = DrawingRecord as BlipFormat;
			return ( drawingProperties.BlipType == MsoBlipType.msoblipDIB );
		}
	}

	#endregion

	#region Methods overriden

	public override void WriteData( Stream stream, int iContinueOffset,
							  List<int> continueMemo,
							  List<List<BiffRecordRaw>> continueRecords )
	{
		int iBitmapOffset;
		System.IO.MemoryStream bitmapStream;
		int bitmapLength;
		byte[] readBuffer;

		// A record with no type set is written as a PNG blip.
		if ( this.RecordType == 0 )
		{
			this.RecordType = MsoRecords.msofbtBlipPNG;
		}

		// The length is rebuilt as 16 uid bytes plus 1 tag byte plus the picture bytes actually
		// written.
		m_iLength = 0;
		stream.Write( uid, 0, 16 );
		m_iLength += 16;

		stream.WriteByte( tag );
		m_iLength ++;

		// For DIB the saved image starts with the 14-byte header, which is left out of the record
		// because ReadPictureData rebuilds it.
		iBitmapOffset = IsBitmap ? 14 : 0;
		bitmapStream = new MemoryStream();
		picture.Save(bitmapStream, BlipFormat.GetImageFormat(( DrawingRecord as BlipFormat ).BlipType));
		bitmapStream.Position = 0;
		bitmapLength = (int)bitmapStream.Length;
		readBuffer = new byte[0x2800];

		bitmapStream.Position = iBitmapOffset;
		iContinueOffset = iBitmapOffset;

		// The iContinueOffset parameter is reused as a byte counter, and the stream is copied in
		// blocks of 10240 bytes.
		while ( iContinueOffset < bitmapLength )
		{
			int readLength = bitmapStream.Read( readBuffer, 0, 0x2800 );
			stream.Write( readBuffer, 0, readLength );
			iContinueOffset += readLength;
		}

		// For example, a 1078-byte saved DIB writes 1064 picture bytes, giving a length of 17 +
		// 1064 = 1081.
		m_iLength += bitmapLength - iBitmapOffset;
	}

	public override void ReadData( Stream stream )
	{
		if ( null == stream ) throw new ArgumentNullException("stream");

		// Save real length of the record for later use.
		int iLengthOfLastRecord = 0;

		stream.Read(uid, 0, 16);

		// The uid is counted as 16 bytes of the consumed prefix, and the tag byte is added next,
		// so start marks where the picture bytes begin.
		iLengthOfLastRecord = GetContinuesLength( stream ) + 16;

		tag = (byte)stream.ReadByte();
		iLengthOfLastRecord ++;

		size = iLengthOfLastRecord;

		ReadPictureData(stream, iLengthOfLastRecord);

		// Loads the Image from the rebuilt stream, which includes the header for DIB.
		this.picture = FeatureSwitches.LoadImage( compressedStream );
	}

	private int GetContinuesLength( Stream stream )
	{
		int iLengthOfLastRecord = 0;

		return iLengthOfLastRecord;
	}

	protected override object CloneRecord()
	{
		BitmapBlip result = (BitmapBlip)base.CloneRecord();

		if ( uid != null )
			result.uid = ListCopier.CopyArray( uid );

		if ( compressedStream != null )
			result.compressedStream = UtilityMethods.CloneStream( compressedStream );

		if ( picture != null )
			result.picture = ( compressedStream != null )
				? FeatureSwitches.LoadImage( result.compressedStream )
				: (Image)picture.Clone();

		return result;
	}

	private void ReadPictureData( Stream stream, int start )
	{
		if( stream == null )
			throw new ArgumentNullException("stream");

		if ( compressedStream != null )
		{
			compressedStream.Close();
		}

		// The picture length is the whole record length minus the uid and tag prefix.
		int length = m_iLength - start;

		bool hasPicture = IsBitmap;

		int iBitmapSize = length + ( hasPicture ? 14 : 0 );
		int recordContinueLength = length;

		// Create memory stream for all Continue-records.
		compressedStream = new MemoryStream( length + 14 );

		if ( hasPicture )
		{
			// Reads ahead for the first 4 bytes and then steps back, so the copy loop below still
			// starts at the first picture byte.
			uint totalLength = BiffRecord.ReadUInt32( stream );
			stream.Position -= 4;
			WriteBitmapHeader( compressedStream, iBitmapSize, totalLength, ReadColorsUsed( stream, start ) );
		}

		byte[] buffer = new byte[ 0x2800 ];
		int count;

		// Once the remaining count reaches zero the read request is 0, which ends the loop; it
		// also stops early if the source runs out.
		while ( ( count = stream.Read( buffer, 0, Math.Min( 0x2800, recordContinueLength ) ) ) > 0 )
		{
			compressedStream.Write( buffer, 0, count );
			recordContinueLength -= count;
		}
		compressedStream.Position = 0;
	}

	#region Another methods

	private uint ReadColorsUsed( System.IO.Stream stream, int prevRecordLength )
	{
		byte[] retValue;

		if ( stream == null )
		{
			throw new ArgumentNullException( "stream");
		}

		retValue = new byte[4];

		// Reads the 4 bytes found 32 bytes ahead and then moves back by 36, so the caller's
		// position is unchanged.
		stream.Position += 32;
		stream.Read(retValue, 0, 4);
		stream.Position -= (32 + 4);

		return BitConverter.ToUInt32( retValue, 0 );
	}

	/// <summary>
	/// Replaces hash of picture in MSODRAWING record.
	/// </summary>
	private void UpdateUid()
	{
		MemoryStream stream = new MemoryStream();

		// The hash is taken over the picture saved in its blip format, not over the in-memory
		// Image.
		picture.Save(stream, BlipFormat.GetImageFormat(( DrawingRecord as BlipFormat ).BlipType));
		stream.Position = 0;

		// Try compute hash of the picture via MD5.
		try
		{
			new MD5CryptoServiceProvider().ComputeHash( stream ).CopyTo(uid, 0);
		}
		catch ( InvalidOperationException )
		{
			// For cryptography with FIPS compliant algorithms.
			new MACTripleDES().ComputeHash( stream ).CopyTo(uid, 0);
		}
	}

	#endregion

	#endregion

	#region IDisposable Members

	protected override void ReleaseStream()
	{
		// Clearing the field after closing stops ReadPictureData from closing the same stream
		// again.
		if ( compressedStream != null )
		{
			compressedStream.Close();
			compressedStream = null;
		}
	}

	#endregion
}
