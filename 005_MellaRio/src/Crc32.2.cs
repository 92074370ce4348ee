using System;
using System.IO;

/// <summary>
/// This class implements a CRC approach. See RFC 1952 for details
/// http://www.ietf.org/rfc/rfc1952.txt
/// </summary>
/// <exclude/>
[System.Runtime.InteropServices.ComVisibleAttribute(true)]
[System.Runtime.InteropServices.GuidAttribute("ebc25cf6-9120-4283-b972-0e5520d0000C")]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
internal partial class Crc32 {
	const int WRITEBUFFSIZE = 8192;		// Default block size for buffered stream processing

	uint _dwPolynomial;
	long _nTotalBytesRead;
	bool _fReverseBits;
	uint[] _lookupTable;

	/// <summary>
	///   Specifies the number of bytes that were run through the CRC.
	/// </summary>
	public long TotalBytes {
		get { return _nTotalBytesRead; }
	}
	/// <summary>
	///   Gets the CRC32 for all the bytes read so far.
	/// </summary>
	public int HashValue { 
		get { return ~(int)_dwComputedCrc;} 
	}

	/// <summary>
	/// Computes the CRC32 of all bytes read from the stream.
	/// </summary>
	public int TransferStream(Stream input)
	{
		return TransferStream(input, null);
	}

	/// <summary>
	/// Computes the CRC32 of all bytes read from the input stream and copies them to the output stream when one is given.
	/// </summary>
	public int TransferStream(Stream input, Stream output)
	{
		if (input == null)
			throw new Exception("input");
		byte[] buffer = new byte[WRITEBUFFSIZE];
		int readSize = WRITEBUFFSIZE;
		_nTotalBytesRead = 0;
		int count = input.Read(buffer, 0, readSize);
		if (output != null)
			output.Write(buffer, 0, count);
		_nTotalBytesRead += count;
		while (count > 0) {
			Update(buffer, 0, count);
			count = input.Read(buffer, 0, readSize);
			if (output != null)
				output.Write(buffer, 0, count);
			_nTotalBytesRead += count;
		}
		return ~(int)_dwComputedCrc;
	}

	public int CrcStep(int crc, byte b)
	{
		return CrcStep((uint)crc, b);
	}

	internal int CrcStep(uint crc, byte b)
	{
		return (int)(_lookupTable[(crc ^ b) & 0xFFu] ^ (crc >> 8));
	}

	/// <summary>
	/// Updates the running CRC with a block of bytes.
	/// </summary>
	public void Update(byte[] block, int offset, int count)
	{
		if (block == null)
			throw new Exception("block");
		for (int i = 0; i < count; i++) {
			int x = offset + i;
			byte b = block[x];
			if (_fReverseBits) {
				uint temp = (_dwComputedCrc >> 24) ^ b;
				_dwComputedCrc = (_dwComputedCrc << 8) ^ _lookupTable[temp];
			}
			else {
				uint temp = (_dwComputedCrc & 0xFFu) ^ b;
				_dwComputedCrc = (_dwComputedCrc >> 8) ^ _lookupTable[temp];
			}
		}
		_nTotalBytesRead += count;
	}

	/// <summary>
	/// Updates the running CRC with a single byte.
	/// </summary>
	public void UpdateByte(byte b)
	{
		if (_fReverseBits) {
			uint temp = (_dwComputedCrc >> 24) ^ b;
			_dwComputedCrc = (_dwComputedCrc << 8) ^ _lookupTable[temp];
		}
		else {
			uint temp = (_dwComputedCrc & 0xFFu) ^ b;
			_dwComputedCrc = (_dwComputedCrc >> 8) ^ _lookupTable[temp];
		}
	}

	/// <summary>
	/// Updates the running CRC with the same byte repeated n times.
	/// </summary>
	public void UpdateRepeat(byte b, int n)
	{
		while (n-- > 0) {
			if (_fReverseBits) {
				uint temp = (_dwComputedCrc >> 24) ^ b;
				_dwComputedCrc = (_dwComputedCrc << 8) ^ _lookupTable[temp];
			}
			else {
				uint temp = (_dwComputedCrc & 0xFFu) ^ b;
				_dwComputedCrc = (_dwComputedCrc >> 8) ^ _lookupTable[temp];
			}
		}
	}

	static uint ReverseBits(uint data)
	{
		uint ret = data;
		ret = (ret & 0x55555555u) << 1 | (ret >> 1) & 0x55555555u;
		ret = (ret & 0x33333333u) << 2 | (ret >> 2) & 0x33333333u;
		ret = (ret & 0x0F0F0F0Fu) << 4 | (ret >> 4) & 0x0F0F0F0Fu;
		ret = (ret << 24) | ((ret & 0xFF00u) << 8) | ((ret >> 8) & 0xFF00u) | (ret >> 24);
		return ret;
	}

	static byte ReverseBits(byte data)
	{
		uint u = (uint)data * 0x00020202u;
		uint m = 0x01044010u;
		uint s = u & m;
		uint t = (u << 2) & (m << 1);
		return (byte)((0x01001001u * (s + t)) >> 24);
	}

	void GenerateLookupTable()
	{
		_lookupTable = new uint[256];
		byte i = 0;
		do {
			uint dwCrc = i;
			for (byte j = 8; j > 0; j--) {
				if ((dwCrc & 1u) == 1u)
					dwCrc = (dwCrc >> 1) ^ _dwPolynomial;
				else
					dwCrc >>= 1;
			}
			if (_fReverseBits)
				_lookupTable[ReverseBits(i)] = ReverseBits(dwCrc);
			else
				_lookupTable[i] = dwCrc;
			i++;
		} while (i != 0);
	}

	uint MatrixTimes(uint[] matrix, uint vec)
	{
		uint sum = 0;
		int i = 0;
		while (vec != 0) {
			if ((vec & 1u) == 1u)
				sum ^= matrix[i];
			vec >>= 1;
			i++;
		}
		return sum;
	}

	void MatrixSquare(uint[] square, uint[] mat)
	{
		for (int i = 0; i < 32; i++)
			square[i] = MatrixTimes(mat, mat[i]);
	}

	/// <summary>
	/// Combines the running CRC with the CRC of a following block of the given length.
	/// </summary>
	public void Combine(int crc, int length)
	{
		uint[] even = new uint[32];
		uint[] odd = new uint[32];
		if (length == 0)
			return;
		uint crc1 = ~_dwComputedCrc;
		uint crc2 = (uint)crc;
		odd[0] = _dwPolynomial;
		uint row = 1;
		for (int i = 1; i < 32; i++) {
			odd[i] = row;
			row <<= 1;
		}
		MatrixSquare(even, odd);
		MatrixSquare(odd, even);
		uint len2 = (uint)length;
		do {
			MatrixSquare(even, odd);
			if ((len2 & 1u) == 1u)
				crc1 = MatrixTimes(even, crc1);
			len2 >>= 1;
			if (len2 == 0)
				break;
			MatrixSquare(odd, even);
			if ((len2 & 1u) == 1u)
				crc1 = MatrixTimes(odd, crc1);
			len2 >>= 1;
		} while (len2 != 0);
		crc1 ^= crc2;
		_dwComputedCrc = ~crc1;
	}

	public Crc32() : this(false)
	{
	}
	private uint _dwComputedCrc = 0xFFFFFFFF;
	public Crc32(bool _ReverseBits) : this(unchecked((int)0xEDB88320), _ReverseBits)
	{
	}
	public Crc32(int _Polynomial, bool _ReverseBits)
	{
		_fReverseBits = _ReverseBits;
		_dwPolynomial = (uint)_Polynomial;
		GenerateLookupTable();
	}
	public void Reset()
	{
		_dwComputedCrc = unchecked((uint)-1);
	}
}
