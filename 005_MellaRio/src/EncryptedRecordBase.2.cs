using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

#region DataProvider part
/// <summary>
/// Base class for records that keep their raw data in a DataProvider.
/// </summary>
[CLSCompliant(false)]
internal abstract class EncryptedRecordBase : BaseRecord2, IDisposable, ICloneable
{
	#region Common fields and properties
	protected DataProvider Buffer;

	#endregion

	#region Abstract members
	/// <summary>
	/// Converts data in DataProvider to inner collections
	/// </summary>
	public abstract void FillData();
	/// <summary>
	/// Updates inner data to current version
	/// </summary>
	/// <param name="version">Excel version</param>
	public abstract void UpdateVersion(ExcelVersion version);
	#endregion

	#region constructors

	public EncryptedRecordBase()
	{
	}

	#endregion

	#region Overrides from Object
	~EncryptedRecordBase()
	{
		Dispose();
	}
	#endregion

	#region Overrides from IClipable
	public override object Clone()
	{
		EncryptedRecordBase retValue = (EncryptedRecordBase) base.Clone();
		IntPtr handle = IntPtr.Zero;

		if (Buffer is HandleBackedProvider)
			handle = ((HandleBackedProvider)Buffer).aehg();

		// New values initialization
		retValue.Buffer = handle != IntPtr.Zero ? UnitConverter.use(handle) : UnitConverter.use();

		// Return value
		return retValue;
	}
	#endregion

	#region Overrides from BiffRecordRaw

	/// <summary>
	/// Copies record data of the given size from the base provider into the own
	/// data provider and parses it.
	/// </summary>
	public override void ParseStructure(DataProvider baseProvider, int offset,
		int recordSize, ExcelVersion version)
	{
		Buffer = UnitConverter.use();
		Buffer.EnsureCapacity(recordSize);
		m_iLength = recordSize;
		baseProvider.CopyTo(offset, Buffer, 0, recordSize);

		// Do structure parsing
		FillData();

		if (!NeedDataArray)
		{
			Buffer.Clear();
			AutoGrowData = true;
		}
	}

	/// <summary>
	/// Fetches data of current for record from data giver and puts it to the
	/// </summary>
	public override void InfillInternalData(DataProvider dataProvider, int offset, ExcelVersion version)
	{
		if (dataProvider == null)
			throw new ArgumentNullException("dataProvider");

		UpdateVersion(version);

		if (m_iLength > 0)
			Buffer.CopyTo(0, dataProvider, offset, m_iLength);
	}

	#endregion

	#region Extra methods - here is a place for new common implementations

	#region Reading methods

	/// <summary>
	/// Returns string in the data provider. Not dependent on BiffRecordRaw stored data
	/// </summary>
	protected internal string GetStringFromProvider(int pos, int length)
	{
		int fakeVar;
		return GetStringFromProvider(pos, length, out fakeVar);
	}

	/// <summary>
	/// Returns string in the data provider. Not dependent on BiffRecordRaw stored data
	/// Outputs amount of characters that were read.
	/// </summary>
	protected internal string GetStringFromProvider(int pos, int length, out int charsRead)
	{
		return GetStringFromProvider(pos, length, out charsRead, false);
	}

	/// <summary>
	/// Returns string in the data provider. Not dependent on BiffRecordRaw stored data
	/// Outputs amount of characters that were read.
	/// </summary>
	protected internal string GetStringFromProvider(int pos, int length, out int charsRead, bool forceUnicode)
	{
		return Buffer.ReadString(pos, length, out charsRead, forceUnicode);
	}

	/// <summary>
	/// Reads string that may be split by continue record breaks, together with
	/// its rich text runs and extended data. Outputs total count of read bytes.
	/// </summary>
	protected string GetStringFromProvider(int pos, IList<int> seqBreaks, int seqBase,
		ref int lineBreak, out int length, out byte[] richText, out byte[] extendedData)
	{
		string result = null;
		int totalLength = 3;
		richText = null;
		extendedData = null;
		int start = pos;
		ushort charCount = Buffer.ReadUInt16(start);
		byte options = Buffer.ReadByte(start + 2);
		bool isUnicode = (options & 1) == 1;
		bool hasExtended = (options & 4) != 0;
		bool hasRichText = (options & 8) != 0;
		int headerSize = 3;
		short richRunCount = 0;
		int extendedSize = 0;

		if (hasRichText)
		{
			richRunCount = Buffer.ReadInt16(start + headerSize);
			headerSize += 2;
			totalLength += 2;
		}

		if (hasExtended)
		{
			extendedSize = Buffer.ReadInt32(start + headerSize);
			headerSize += 4;
			totalLength += 4;
		}

		int position = start + headerSize;
		int charsRead = 0;
		Encoding encoding = isUnicode ? Encoding.Unicode : BiffRecordRaw.LatinEncoding;

		while (charsRead < charCount)
		{
			int bytesLeft = isUnicode ? (charCount - charsRead) * 2 : charCount - charsRead;
			int nextBreak = BiffRecordRaw.FindNextBreak(seqBreaks, seqBase, position, ref lineBreak);
			int partLength = nextBreak - position;

			if (bytesLeft <= partLength)
			{
				string lastPart = Buffer.ReadString(position, bytesLeft, encoding, isUnicode);
				result = result != null ? string.Concat(result, lastPart) : lastPart;
				totalLength += bytesLeft;
				break;
			}

			string part = Buffer.ReadString(position, partLength, encoding, isUnicode);
			result = result != null ? string.Concat(result, part) : part;
			charsRead += isUnicode ? partLength / 2 : partLength;
			byte nextOptions = Buffer.ReadByte(position + partLength);

			// continue record starts with its own option byte
			if (nextOptions == 0 || nextOptions == 1)
			{
				isUnicode = nextOptions == 1;
				encoding = isUnicode ? Encoding.Unicode : BiffRecordRaw.LatinEncoding;
				position++;
				totalLength++;
			}

			position += partLength;
			totalLength += partLength;
		}

		if (hasRichText)
		{
			int richSize = richRunCount * 4;

			if (richSize < 0 || richSize > Buffer.Capacity - (pos + totalLength))
				throw new ApplicationException("Rich text size is out of range.");

			richText = new byte[richSize];
			Buffer.ReadArray(pos + totalLength, richText, richSize);
			totalLength += richSize;
		}

		if (hasExtended)
		{
			if (extendedSize < 0 || extendedSize > Buffer.Capacity - (pos + totalLength))
				throw new ApplicationException("Extended string data size is out of range.");

			extendedData = new byte[extendedSize];
			Buffer.ReadArray(pos + totalLength, extendedData, extendedSize);
			totalLength += extendedSize;
		}

		length = totalLength;

		if (result != null)
			return result;

		return string.Empty;
	}
	#endregion

	#region Writing methods

	/// <summary>
	/// Writes byte to the inner data provider. Not dependent on BiffRecordRaw stored data
	/// </summary>
	protected internal void SetByteToProvider(int pos, byte data)
	{
		Buffer.WriteByte(pos, data);
	}

	/// <summary>
	/// Writes UInt16 to the inner data provider. Not dependent on BiffRecordRaw stored data
	/// </summary>
	protected internal void SetUInt16ToProvider(int pos, ushort data)
	{
		Buffer.WriteUInt16(pos, data);
	}

	/// <summary>
	/// Writes array to the inner data provider. Not dependent on BiffRecordRaw stored data
	/// </summary>
	protected internal void SetArrayToProvider(int pos, byte[] data, int start, int count)
	{
		Buffer.WriteBytes(pos, data, start, count);
	}

	/// <summary>
	/// Writes array to the inner data provider. Not dependent on BiffRecordRaw stored data
	/// </summary>
	protected internal void SetArrayToProvider(int pos, byte[] data)
	{
		SetArrayToProvider(pos, data, 0, data.Length);
	}

	/// <summary>
	/// Writes string down to the data provider.
	/// Message looks like: 
	///  [<options:Byte><UTF-16 chars...>
	/// </summary>
	protected internal int SetStringToProvider(int pos, string str)
	{
		return SetStringToProvider(pos, str, false);
	}

	/// <summary>
	/// Writes string down to the data provider.
	/// Message looks like: 
	/// [<options:Byte><UTF-16 chars...>
	/// Empty string is written as a single zero byte only when writeEmpty is set.
	/// </summary>
	protected internal int SetStringToProvider(int pos, string str, bool writeEmpty)
	{
		if (str == null || str.Length == 0)
		{
			if (!writeEmpty)
				return 0;

			if (AutoGrowData)
				Buffer.EnsureCapacity(pos);

			Buffer.WriteByte(pos, 0);
			return 1;
		}

		byte[] buffer = Encoding.Unicode.GetBytes(str);

		if (AutoGrowData)
			Buffer.EnsureCapacity(pos + buffer.Length);

		Buffer.WriteByte(pos, 1);
		Buffer.WriteBytes(pos + 1, buffer, 0, buffer.Length);

		return buffer.Length + 1;
	}

	#endregion
	#endregion

	#region Extra methods

	public void Dispose()
	{
		if (Buffer != null)
		{
			Buffer.Dispose();
			Buffer = null;
		}
		GC.SuppressFinalize(this);
	}

	#endregion
}
#endregion
