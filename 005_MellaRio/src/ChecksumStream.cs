using System;
using System.IO;

/// <summary>
/// A Stream that calculates a CRC32 (a checksum) on all bytes read,
/// or on all bytes written.
/// </summary> 
///
/// <remarks>
/// <para>
/// This class can be used to verify the CRC of a Zip file,
/// when reading; and to calculate a CRC when writing.
/// </para>
/// <para>
/// Calling the <c>TotalBytes</c> property during the process of reading a stream, tells you
///  how many bytes have been read thus far.
/// </para>
/// </remarks>
internal class ChecksumStream : System.IO.Stream, IDisposable {
	internal Stream BaseStream;
	private Crc32 _crc;
	private bool _leaveOpen;
	private static readonly long UnsetLengthValue;

	/// <summary>
	/// The default constructor.
	/// </summary>
	/// 
	/// <remarks>
	/// <para>
	/// Instances returned from this constructor will
	/// leave the underlying stream open upon Close(). The stream
	/// uses the default CRC32 algorithm, which implies a polynomial
	/// of 0xEDB88320.
	/// </para>
	/// </remarks>
	public ChecksumStream(Stream _Stream) : this(true, UnsetLengthValue, _Stream, null)
	{
	}

	/// <summary>
	/// Instances returned from this constructor specify whether the stream
	/// should be left open upon close.
	/// </summary>
	/// <remarks>
	/// Instances returned from this constructor use the default CRC32 algorithm,
	/// which implies a polynomial of 0xEDB88320.
	/// </remarks>
	/// <param name="_Stream">The underlying stream</param>
	/// <param name="_LeaveOpen">true if the application would like the stream to
	/// remain open after inflation/deflation.</param>
	public ChecksumStream(Stream _Stream, bool _LeaveOpen) : this(_LeaveOpen, UnsetLengthValue, _Stream, null)
	{
	}
	/// <summary>
	/// Used when reading - indicates that you will read the data using this
	/// typ, and the total number of bytes read will be equal to the expected
	/// count. Calling <c>TotalBytes</c> tells you how many bytes have been
	/// read thus far.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Instances returned from this constructor will
	/// leave the underlying stream open upon Close(). The stream
	/// uses the default CRC32 algorithm, which implies a polynomial
	/// of 0xEDB88320.
	/// </para>
	/// </remarks>
	/// <param name="_Stream">The underlying stream</param>
	/// <param name="_tLength">The number of bytes that will be read.</param>
	public ChecksumStream(Stream _Stream, long _tLength) : this(true, _tLength, _Stream, null)
	{
		if (_tLength<0)
			throw new ArgumentException("_noLength");
	}

	/// <summary>
	/// This constructor lets the caller specify whether to automatically close
	/// the enclosed stream instance upon close of the ChecksumStream,
	/// and whether the number of bytes read from the stream is fixed.
	/// </summary>
	/// <remarks>
	/// Use this constructor 
	/// when reading from a stream, and you know the length of the stream
	/// ahead of time.  This works for example when reading stream data 
	/// from a zip entry.  Calling <c>TotalBytes</c> tells you how many bytes have been
	/// read thus far.
	///
	/// <para>
	/// When reading, after all bytes for the stream
	/// have been read into the CRC32 Stream, the final computed CRC
	/// is the correct CRC value for the data stream.  You can check it
	/// within the application against an expected value.
	/// </para>
	///
	/// </remarks>
	/// <param name="_Stream">The underlying stream</param>
	/// <param name="_tLength">The number of bytes that will be read. If an attempt
	/// is made to read more data than specified, the stream returns 0 (as if EOF).
	/// </param>
	/// <param name="_LeaveOpen">true if the application would like the stream to
	/// remain open after inflation/deflation.</param>
	public ChecksumStream(Stream _Stream, long _tLength, bool _LeaveOpen) : this(_LeaveOpen, _tLength, _Stream, null)
	{
		if (_tLength<0)
			throw new ArgumentException("length");
	}
	public ChecksumStream(Stream _Stream, long _tLength, bool _LeaveOpen, Crc32 _Comparer) : this(_LeaveOpen, _tLength, _Stream, _Comparer)
	{
		if (_tLength<0)
			throw new ArgumentException("length");
	}
	private long _lengthLimit = -99;
	private ChecksumStream(bool _LeaveOpen, long _tLength, Stream _Stream, Crc32 _Comparer)
	{
		BaseStream = _Stream;
		_crc = _Comparer ?? new Crc32();
		_lengthLimit = _tLength;
		_leaveOpen = _LeaveOpen;
	}
	/// <summary>
	/// The total number of bytes run through the CRC32 calculator.       
	/// </summary>
	/// <remarks>
	/// <para>
	/// This is either the total number of bytes read, or the total number of bytes
	/// written, depending on the direction of this stream.
	/// </para>
	/// </remarks>
	public long TotalBytes {
		get {
			return _crc.TotalBytes;
		}
	}

	/// <summary>
	/// Provides the current CRC32 for all bytes read or written. 
	/// </summary>
	public int Checksum {
		get {
			return _crc.HashValue;
		}
	}

	/// <summary>
	/// Indicates whether to leave the underlying stream open when disposing of this stream.
	/// </summary>
	/// <remarks>
	/// This is typically set by a constructor.  It controls the behavior of the
	/// Close() method.
	/// </remarks>
	public bool LeaveOpen {
		get { return _leaveOpen; }
		set { _leaveOpen = value; }
	}

	public override int Read(byte[] _arrBuffer, int _iOffset, int _iCount)
	{
		int bytesToRead = _iCount;
		if (_lengthLimit != UnsetLengthValue) {
			if (_crc.TotalBytes >= _lengthLimit)
				return 0;
			long bytesRemaining = _lengthLimit - _crc.TotalBytes;
			if (bytesRemaining < _iCount)
				bytesToRead = (int)bytesRemaining;
		}
		int n = BaseStream.Read(_arrBuffer, _iOffset, bytesToRead);
		if (n > 0)
			_crc.Update(_arrBuffer, _iOffset, n);
		return n;
	}

	public override void Write(byte[] _arrBuffer, int _iOffset, int _iCount)
	{
		if (_iCount > 0)
			_crc.Update(_arrBuffer, _iOffset, _iCount);
		BaseStream.Write(_arrBuffer, _iOffset, _iCount);
	}

	public override bool CanRead {
		get { return BaseStream.CanRead; }
	}

	public override bool CanSeek {
		get { return false; }
	}

	public override bool CanWrite {
		get { return BaseStream.CanWrite; }
	}

	public override void Flush()
	{
		BaseStream.Flush();
	}

	public override long Length {
		get {
			if (_lengthLimit == UnsetLengthValue)
				return BaseStream.Length;
			return _lengthLimit;
		}
	}

	public override long Position {
		get { return _crc.TotalBytes; }
		set { throw new NotSupportedException(); }
	}

	public override long Seek(long _iOffset, System.IO.SeekOrigin _Origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long _lLength)
	{
		throw new NotSupportedException();
	}
	void IDisposable.Dispose()
	{
		Close();
	}
	/// <summary>
	/// Closes the stream.
	/// </summary>
	public override void Close()
	{
		base.Close();
		if (!LeaveOpen)
			BaseStream.Close();
	}
	static ChecksumStream()
	{
		UnsetLengthValue = -99L;
	}
}
