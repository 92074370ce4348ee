/*
 * Reads and writes a BIFF record whose payload may run on into following continuation records,
 * decrypting it on read and encrypting it on write. FillRecord first scans the chain of headers to
 * find where each part ends, storing those positions in Offsets along with the total length. It
 * then rewinds and loads the payload into buf. FillStream later uses the same Offsets to encrypt
 * part by part before writing. HasContinuation decides whether the 4-byte continuation headers
 * stay inside buf between parts or are dropped.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#pragma warning disable 1591

[CLSCompliant(false)]
internal abstract class EncryptedRecordBase : BiffRecordBase2
{
	private int m_wordMask = 0xFFFF;
	internal List<int> Offsets = new List<int>();
	protected int ContinuationIndex = -1;

	public EncryptedRecordBase()
	{
	}

	public virtual TBIFFRecord ContinueType
	{
		get
		{
			return TBIFFRecord.Continue;
		}
	}

	protected virtual bool HasContinuation
	{
		get
		{
			return false;
		}
	}

	public override int FillRecord
      (BinaryReader reader, DataProvider storage, IDecryptor decryptor, byte[] buffer)
	{
		Offsets = new List<int>();
		Stream stream = reader.BaseStream;
		long startPosition = stream.Position;
		storage.Read(reader, 0, 4, buffer);
		// A 4-byte header holds the record code in its low 16 bits and the payload length in its
		// high 16 bits.
		int header = storage.ReadInt32(0);
		m_iCode = header & m_wordMask;
		header >>= 16;
		m_iLength = header & m_wordMask;
		int partLength = m_iLength;
		int nextCode = 0;
		int totalLength = 0;
		int partCount = 0;
		int continueCode = (int)ContinueType;

		// Walks the chain without reading payload: each pass skips one part, records its
		// cumulative end and reads the next header, stopping at the first code that is neither
		// Continue nor ContinueType. With HasContinuation, parts of 8 and 5 bytes give Offsets [8,
		// 17], because the second header's 4 bytes are counted too.
		do
		{
			if (partCount > 0 && HasContinuation)
				totalLength += 4;
			stream.Position += partLength;
			totalLength += partLength;
			partCount++;
			Offsets.Add(totalLength);
			storage.Read(reader, 0, 4, buffer);
			header = storage.ReadInt32(0);
			nextCode = header & m_wordMask;
			header >>= 16;
			partLength = header & m_wordMask;
		}
		while (nextCode == (int)TBIFFRecord.Continue || nextCode == continueCode);

		buf.EnsureCapacity(totalLength);
		stream.Position = startPosition;
		int offset = 0;

		if (HasContinuation)
		{
			stream.Position += 4L;
			buf.Read(reader, 0, totalLength, buffer);
			if (decryptor != null)
			{
				int start = 0;
				long streamPosition = startPosition + 4L;
				// Decrypts each part in place, skipping the 4 header bytes between parts in both
				// buf and the stream position, so the second part above decrypts buf[12..17) at
				// startPosition + 16.
				for (int j = 0; j < partCount; j++)
				{
					int end = Offsets[j];
					int length = end - start;
					decryptor.Decrypt(buf, start, length, streamPosition);
					streamPosition += length + 4;
					start = end + 4;
				}
			}
		}
		else
		{
			// Each header is read and dropped here, with the part length taken from its high 16
			// bits, so buf holds the parts back to back.
			for (int j = 0; j < partCount; j++)
			{
				storage.Read(reader, 0, 4, buffer);
				partLength = storage.ReadInt16(2);
				buf.Read(reader, offset, partLength, buffer, decryptor);
				offset += partLength;
			}
		}

		m_iLength = totalLength;
		ParseStructure();
		return (int)(stream.Position - startPosition);
	}

	public override int FillStream
      (BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamOffset)
	{
		if (writer == null)
			throw new ArgumentNullException
              (RecordTableEnumerator.b("", 17));

		if (NeedInfill)
			InfillInternalData(ExcelVersion.Version97to2003);

		if (m_iLength < 0)
			throw new ApplicationException
              (RecordTableEnumerator.b("", 17));

		writer.Write((ushort)m_iCode);
		streamOffset += 2;

		if (ContinuationIndex >= 0)
			writer.Write((ushort)ContinuationIndex);
		else
			writer.Write((ushort)m_iLength);
		streamOffset += 2;

		if (encryptor != null)
		{
			int start = StartDecodingOffset;
			if (Offsets.Count <= 0)
			{
				encryptor.Encrypt(buf, start, m_iLength - start,
                    streamOffset + start);
			}
			else
			{
				// Makes the last segment reach the end of the payload before the segments are
				// encrypted one by one.
				if (!HasContinuation && Offsets[Offsets.Count - 1] != m_iLength)
					Offsets.Add(m_iLength);

				start = StartDecodingOffset;
				int count = Offsets.Count;
				for (int k = 0; k < count; k++)
				{
					int end = Offsets[k];
					int cur = end - start;
					encryptor.Encrypt(buf, start, cur, streamOffset);
					streamOffset += cur + 4;
					start = end + 4;
				}
			}
		}

		byte[] baInfillData = ((ByteArrayDataProvider)provider).GetInfillData();
		buf.WriteInto(writer, 0, m_iLength, baInfillData);

		// buf is released after writing unless the record still needs its data, and NeedInfill is
		// set so the next write refills it.
		if (!NeedDataArray)
			buf.Clear();

		NeedInfill = true;
		return m_iLength + 4;
	}

	public override object Clone()
	{
		EncryptedRecordBase result = (EncryptedRecordBase)base.Clone();
		result.Offsets = ListCopier.Copy(Offsets);
		if (buf != null)
		{
			result.buf = UnitConverter.CreateDataProvider();
			result.buf.EnsureCapacity(buf.Capacity);
			buf.CopyTo(0, result.buf, 0, buf.Capacity);
		}
		return result;
	}
}
