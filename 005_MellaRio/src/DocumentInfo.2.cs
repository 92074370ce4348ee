/*
 * Reads and writes a binary document-information record made of a fixed 28-byte header followed by
 * length-prefixed strings. Parse walks the buffer in order. It decodes an ASCII title and company,
 * then reads a 4-byte marker, and only when that marker equals 0x71B339B4 does it decode three
 * UTF-16 strings. Write emits the header, three ASCII strings and 16 zero bytes. Both constructors
 * start every string as empty, so fields that are never read stay non-null.
 */
using System;
using System.Text;
using System.IO;

using MellaRio.Core.Spreadsheet.Collections;


internal partial class DocumentInfo
	: BinaryRecord
{
	#region Nested Classes

	private class FileHeader
		: BinaryRecord
	{
		internal FileHeader()
		{
			_fdpIcv = -0x1FFFF;
			_cbn = 0x0A03;

			_abOverrideProps = new byte[20];
		}

		/// <summary>
		/// The header is two 4-byte integers plus the 20-byte override block: 4+4+20 = 28.
		/// </summary>
		internal override int __n5feceb66ffc86f38d952786c()
		{
			return 0x1C;
		}

		internal override void Read(byte[] data, int ofs)
		{
			_fdpIcv = BinaryRecord.jko(data, ref ofs);
			_cbn = BinaryRecord.jko(data, ref ofs);

			_abOverrideProps = BinaryRecord.__n5feceb66ffc86f38d952786c(data, 0x14, ref ofs);
		}

		/// <summary>
		/// Writes fixed constants rather than the stored fields, replaces _abOverrideProps with the
		/// block it writes, and returns the offset just past that block.
		/// </summary>
		internal override int __n5feceb66ffc86f38d952786c(byte[] data, int ofs)
		{
			BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref ofs, -0x1FFFF);
			BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref ofs, 0x0A03);
			_abOverrideProps = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0x65, 0xCA, 01, 0xB8, 0xFC, 0xA1, 0xD0, 0x11, 0x85, 
				                              0xAD, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00 };
			BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref ofs, _abOverrideProps);

			return ofs;
		}

		/// <summary>
		/// Writes the current fields as raw bytes. A null override block becomes 20 zero bytes, so
		/// the header is always 28 bytes long.
		/// </summary>
		internal void Write(OutputStream stream)
		{
			byte[] temp = BitConverter.GetBytes(_fdpIcv);
			stream.Write(temp, 0, 4);

			temp = BitConverter.GetBytes(_cbn);
			stream.Write(temp, 0, 4);

			if (_abOverrideProps != null)
				stream.Write(_abOverrideProps, 0, 20);
			else
				stream.Write(new byte[20], 0, 20);
		}

		int _fdpIcv;
		int _cbn;
		byte[] _abOverrideProps;
	}

	#endregion

	#region Fields

	int _recordSize;
	FileHeader _head;

	string _title;
	string _unused1;
	string _company;

	uint _any;

	string _fileName;
	string _userName;
	string _extendedFileName;

	#endregion

	#region Properties

	/// <summary>
	/// Parse caches the whole buffer length here. Before any parse, the size falls back to 93.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c()
	{
		if (_recordSize == 0)
		{
			_recordSize = 93;
		}
		return _recordSize;
	}

	internal string GetTitle()
	{
		return _title;
	}

	internal string GetCompany()
	{
		return _company;
	}

	#endregion

	#region .ctor

	/// <summary>
	/// Copies the whole stream into memory and decodes it from offset 0.
	/// </summary>
	internal DocumentInfo(ByteStream fs)
	{
		_title = string.Empty;
		_unused1 = string.Empty;
		_company = string.Empty;

		_any = 0x71B339B4;

		_fileName = string.Empty;
		_userName = string.Empty;
		_extendedFileName = string.Empty;

		byte[] data = new byte[fs.Length];
		fs.Read(data, 0, data.Length);

		this.Read(data, 0);
	}
	internal DocumentInfo()
	{
		_title = string.Empty;
		_unused1 = string.Empty;
		_company = string.Empty;

		_any = 0x71B339B4;

		_fileName = string.Empty;
		_userName = string.Empty;
		_extendedFileName = string.Empty;
		_head = new FileHeader();
		_title = RecordTableEnumerator.b("", 17);
	}

	#endregion

	#region Methods

	#region base Read\Write methods

	internal override void Parse(byte[] data, int offset)
	{
		uint extra = 0;
		int size = 0;
		_recordSize = data.Length;
		Encoding ascii = new ASCIIEncoding();
		Encoding ut16 = new UnicodeEncoding();

		_head = new FileHeader();
		_head.Read(data, offset);
		offset += _head.__n5feceb66ffc86f38d952786c();

		size = BinaryRecord.jko(data, ref offset);
		if (size > 0)
		{
			_title = ascii.GetString(BinaryRecord.__n5feceb66ffc86f38d952786c(data, size, ref offset));
		}

		extra = BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref offset);
		// The value after the title only matters when a title was present. If it is 0xFFFFFFFF or
		// 0xFFFFFFFE, the title is replaced with the next 4 bytes. Values above 400 abort the
		// parse.
		if (size > 0)
		{
			if (extra == uint.MaxValue || extra == 0xFFFFFFFE)
			{
				_title = ascii.GetString(BinaryRecord.__n5feceb66ffc86f38d952786c(data, 0x04, ref offset));
			}
			else if (extra > 400)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("", 0));
			}
		}

		size = BinaryRecord.jko(data, ref offset);
		// A length outside 1..40 leaves the company empty and does not advance the offset, so the
		// following marker is read from where the company bytes would have been.
		if (size > 0 && size <= 40)
		{
			_company = ascii.GetString(BinaryRecord.__n5feceb66ffc86f38d952786c(data, size, ref offset));
		}

		_any = BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref offset);
		// Without the expected marker, the three UTF-16 fields keep their empty defaults.
		if (_any != 0x71B339B4)
		{
			return;
		}

		size = BinaryRecord.jko(data, ref offset);
		if (size > 0)
		{
			_fileName = ut16.GetString(BinaryRecord.__n5feceb66ffc86f38d952786c(data, size, ref offset));
		}

		extra = BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref offset);
		if (extra == uint.MaxValue || extra == 0xFFFFFFFE)
		{
			_userName = ut16.GetString(BinaryRecord.__n5feceb66ffc86f38d952786c(data, 0x04, ref offset));
		}
		else if (extra > 400)
		{
			throw new InvalidDataException(RecordTableEnumerator.b("", 0));
		}

		size = BinaryRecord.jko(data, ref offset);
		if (size > 0 && size <= 40)
		{
			_extendedFileName = ut16.GetString(BinaryRecord.__n5feceb66ffc86f38d952786c(data, size, ref offset));
		}
	}

	/// <summary>
	/// Output size is 28 + (4 + length) for each of the three strings + 16. For example, it is 56
	/// bytes when all strings are empty. The UTF-16 fields and _any are not written.
	/// </summary>
	internal void Write(OutputStream stream)
	{
		_head.Write(stream);
		
		WriteString(stream, _title);
		WriteString(stream, _unused1);
		WriteString(stream, _company);
		WritePadding(stream, 4);
		WritePadding(stream, 4);
		WritePadding(stream, 4);
		WritePadding(stream, 4);
	}

	private void WritePadding(OutputStream stream, int length)
	{
		byte[] data = new byte[length];
		stream.Write(data, 0, length);
	}

	/// <summary>
	/// Writes a 4-byte length prefix and then the ASCII bytes. For example, "Ab" yields a count of
	/// 2 plus 2 bytes, 6 in total, and an empty string yields only the prefix.
	/// </summary>
	private void WriteString(OutputStream stream, string text)
	{
		byte[] data = new byte[4];
		ASCIIEncoding encoding = new ASCIIEncoding();
		int p = 0;
		byte[] buf = encoding.GetBytes(text);
		BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref p, buf.Length);
		stream.Write(data, 0, data.Length);
		if (buf.Length > 0)
		{
			stream.Write(buf, 0, buf.Length);
		}
	}

	#endregion

	#endregion
}
