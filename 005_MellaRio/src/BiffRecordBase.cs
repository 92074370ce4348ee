using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

#region ContinuousBiffRecordRaw

/// <summary>
/// Base class for records whose data may be continued by Continue records.
/// </summary>
[CLSCompliant(false)]
internal abstract class BiffRecordBase : EncryptedRecordBase
{
	#region Members
	/// <summary>
	/// Mask for 16-bit values of the record header
	/// </summary>
	private int _maxSize = 0xFFFF;
	/// <summary>
	/// Array of positions where continue records are placed
	/// </summary>
	internal List<int> ContinueOffsets = new List<int>();
	/// <summary>
	/// When not negative, written to the header instead of the record length
	/// </summary>
	protected int StartOffset = -1;
	#endregion

	#region constructors

	public BiffRecordBase()
	{
	}

	#endregion

	#region CSharp
	#region Properties

	/// <summary>
	/// Returns rt code of continue records of the record.
	/// </summary>
	public virtual TBIFFRecord TypeCode
	{
		get
		{
			return TBIFFRecord.Continue;
		}
	}

	/// <summary>
	/// Indicates whether data is stored together with headers of continue records
	/// </summary>
	protected virtual bool HasContinuation
	{
		get
		{
			return false;
		}
	}

	#endregion

	#region Overriden methods

	/// <summary>
	/// Forms object from the stream, joining all continue records
	/// </summary>
	/// <returns>Size of the whole record</returns>
	public override int FillRecord(BinaryReader reader,
		DataProvider dataProvider, IDecryptor decryptor, byte[] globalBuffer)
	{
		// Update sequence
		ContinueOffsets = new List<int>();

		Stream baseStream = reader.BaseStream;
		long startPosition = baseStream.Position;

		// Read header
		dataProvider.Read(reader, 0, 4, globalBuffer);
		// RT
		int header = dataProvider.ReadInt32(0);
		m_iCode = header & _maxSize;
		header >>= 16;
		m_iLength = header & _maxSize;

		int recordLength = m_iLength;
		int nextCode;
		int totalLength = 0;
		int recordsCount = 0;
		int typeCode = (int)TypeCode;

		// Collect sizes of the record and of all its continue records
		do
		{
			if (recordsCount > 0 && HasContinuation)
				totalLength += 4;

			baseStream.Position += recordLength;
			totalLength += recordLength;
			recordsCount++;
			ContinueOffsets.Add(totalLength);

			dataProvider.Read(reader, 0, 4, globalBuffer);
			header = dataProvider.ReadInt32(0);
			nextCode = header & _maxSize;
			header >>= 16;
			recordLength = header & _maxSize;
		}
		// 60 is the code of the Continue record
		while (nextCode == 60 || nextCode == typeCode);

		Buffer.EnsureCapacity(totalLength);
		baseStream.Position = startPosition;

		if (HasContinuation)
		{
			// Data is read together with headers of continue records
			baseStream.Position += 4;
			Buffer.Read(reader, 0, totalLength, globalBuffer);

			if (decryptor != null)
			{
				int start = 0;
				long streamPosition = startPosition + 4;

				for (int i = 0; i < recordsCount; i++)
				{
					int end = ContinueOffsets[i];
					int size = end - start;
					decryptor.Decrypt(Buffer, start, size, streamPosition);
					streamPosition += size + 4;
					start = end + 4;
				}
			}
		}
		else
		{
			int offset = 0;

			for (int i = 0; i < recordsCount; i++)
			{
				dataProvider.Read(reader, 0, 4, globalBuffer);
				recordLength = dataProvider.ReadInt16(2);
				Buffer.Read(reader, offset, recordLength, globalBuffer, decryptor);
				offset += recordLength;
			}
		}

		m_iLength = totalLength;
		FillData();
		return (int)(baseStream.Position - startPosition);
	}

	/// <summary>
	/// This function writes record header and data from the internal data provider
	/// to the writer, encrypting the data when needed
	/// </summary>
	/// <param name="writer">Writer to be flushed to</param>
	/// <param name="provider">Provider that holds the buffer used for writing</param>
	/// <param name="encryptor">Encryptor to be used for encryption</param>
	/// <param name="streamPosition">Position of the record in the stream</param>
	/// <returns>Total count of bytes that have been written (length of data and header)</returns>
	public override int FlushData(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (NeedInfill)
			UpdateVersion(ExcelVersion.Version97to2003);

		if (m_iLength < 0)
			throw new ApplicationException("Record length is negative.");

		writer.Write((ushort)m_iCode);
		streamPosition += 2;

		if (StartOffset >= 0)
			writer.Write((ushort)StartOffset);
		else
			writer.Write((ushort)m_iLength);

		streamPosition += 2;

		if (encryptor != null)
		{
			int start = StartDecodingOffset;

			if (ContinueOffsets.Count <= 0)
			{
				encryptor.Encrypt(Buffer, start, m_iLength - start, streamPosition + start);
			}
			else
			{
				if (!HasContinuation && ContinueOffsets[ContinueOffsets.Count - 1] != m_iLength)
					ContinueOffsets.Add(m_iLength);

				int startPos = StartDecodingOffset;

				for (int i = 0; i < ContinueOffsets.Count; i++)
				{
					int end = ContinueOffsets[i];
					int size = end - startPos;
					encryptor.Encrypt(Buffer, startPos, size, streamPosition);
					streamPosition += size + 4;
					startPos = end + 4;
				}
			}
		}

		byte[] flushBuffer = ((ByteArrayDataProvider)provider).iwo();
		Buffer.WriteInto(writer, 0, m_iLength, flushBuffer);

		if (!NeedDataArray)
			Buffer.Clear();

		NeedInfill = true;
		return m_iLength + 4;
	}

	/// <summary>
	/// Creates copy of the record with its own copy of the data
	/// </summary>
	/// <returns></returns>
	public override object Clone()
	{
		BiffRecordBase clone = (BiffRecordBase)base.Clone();
		clone.ContinueOffsets = ArrayCopier.snz<int>(ContinueOffsets);

		if (Buffer != null)
		{
			clone.Buffer = UnitConverter.use();
			clone.Buffer.EnsureCapacity(Buffer.Capacity);
			Buffer.CopyTo(0, clone.Buffer, 0, Buffer.Capacity);
		}

		return clone;
	}

	#endregion
	#endregion
}
#endregion
