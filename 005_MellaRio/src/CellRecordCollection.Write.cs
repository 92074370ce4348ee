/*
 * Reads a record together with the Continue blocks that follow it into hhp, and writes it back out
 * with optional encryption. FillRecord first walks the headers to find where each block ends,
 * stores those ends in BlockOffsets, rewinds, then reads and decrypts. The writer reuses
 * BlockOffsets to encrypt block by block. IsEncryptionRequired decides whether the 4-byte headers
 * between blocks stay inside hhp (true) or are stripped (false).
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

[System.CLSCompliant(false)]
internal abstract class EncryptableRecord : BiffRecordBase2
{
	/// <summary>
	/// Splits each 4-byte header: the low 16 bits give the record code and the high 16 bits give
	/// the body length.
	/// </summary>
	private int lowWordMask = ushort.MaxValue;

	/// <summary>
	/// End of each block within hhp. When IsEncryptionRequired is true, these ends also count the
	/// headers of later blocks.
	/// </summary>
	internal List<int> BlockOffsets = new List<int>();

	/// <summary>
	/// A negative value means unset. Otherwise it is written as the header length in place of
	/// m_iLength.
	/// </summary>
	protected int EncryptionStart = -1;

	public EncryptableRecord()
	{
	}

	public virtual TBIFFRecord ContinuationCode()
	{
		return TBIFFRecord.Continue;
	}

	protected virtual bool IsEncryptionRequired()
	{
		return false;
	}

	public override int FillRecord(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
	{
		BlockOffsets = new List<int>();
		Stream stream = reader.BaseStream;
		long startPosition = stream.Position;
		provider.Read(reader, 0, 4, buffer);
		int header = provider.ReadInt32(0);
		m_iCode = header & lowWordMask;
		header >>= 16;
		m_iLength = header & lowWordMask;
		int blockLength = m_iLength;
		int recordCode = 0;
		int totalLength = 0;
		int blockCount = 0;
		int continueCode = (int)ContinuationCode();
		// Skips each body without reading it, records where the block ends and peeks at the next
		// header. It stops at the first code that is neither Continue nor ContinuationCode. For
		// example, bodies of 10 and 6 bytes give BlockOffsets [10, 20] when headers are kept and
		// [10, 16] when they are not.
		do
		{
			if (blockCount > 0 && IsEncryptionRequired())
			{
				totalLength += 4;
			}
			stream.Position += blockLength;
			totalLength += blockLength;
			blockCount++;
			BlockOffsets.Add(totalLength);
			provider.Read(reader, 0, 4, buffer);
			header = provider.ReadInt32(0);
			recordCode = header & lowWordMask;
			header >>= 16;
			blockLength = header & lowWordMask;
		}
		while (recordCode == (int)TBIFFRecord.Continue || recordCode == continueCode);
		hhp.EnsureCapacity(totalLength);
		stream.Position = startPosition;
		if (IsEncryptionRequired())
		{
			stream.Position += 4;
			// Reads headers and bodies in one run, then decrypts each block on its own at its
			// stream position. The 4 header bytes after each block are skipped, so with blocks of
			// 10 and 6 the second block starts at offset 14.
			hhp.Read(reader, 0, totalLength, buffer);
			if (decryptor != null)
			{
				int offset = 0;
				long streamOffset = startPosition + 4;
				for (int i = 0; i < blockCount; i++)
				{
					int blockEnd = BlockOffsets[i];
					int length = blockEnd - offset;
					decryptor.Decrypt(hhp, offset, length, streamOffset);
					streamOffset += length + 4;
					offset = blockEnd + 4;
				}
			}
		}
		else
		{
			int offset = 0;
			for (int i = 0; i < blockCount; i++)
			{
				// Keeps only the length from bytes 2 to 3 of each header, so hhp receives the
				// bodies back to back.
				provider.Read(reader, 0, 4, buffer);
				blockLength = provider.ReadInt16(2);
				hhp.Read(reader, offset, blockLength, buffer, decryptor);
				offset += blockLength;
			}
		}
		m_iLength = totalLength;
		__n5feceb66ffc86f38d952786c();
		// The stream now sits at the end of the last block, so this is the full size consumed,
		// headers included.
		return (int)(stream.Position - startPosition);
	}

	public override int __n5feceb66ffc86f38d952786c(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("⮇➉ౕᦒᓔṖ᩟㚙ᆛ㞝㪟᫡⬣《ျ⮧ᴩ㖫ᄭ㸯愱᮳䴵⾷㮹᭻╽哿ད丱", 5));
		}
		if (NeedInfill)
		{
			__n5feceb66ffc86f38d952786c(ExcelVersion.Version97to2003);
		}
		if (m_iLength < 0)
		{
			throw new ApplicationException(FilePassRecord.b("⮇➉ౕᦒᓔṖ᩟㚙ᆛ㞝㪟᫡⬣《ျ⮧ᴩ㖫ᄭ㸯愱᮳䴵⾷㮹᭻╽哿ད丱", 5));
		}
		writer.Write((ushort)m_iCode);
		streamPosition += 2;
		// After these two writes, streamPosition points past the 4 header bytes. Encryption
		// offsets are measured from there.
		if (EncryptionStart >= 0)
		{
			writer.Write((ushort)EncryptionStart);
		}
		else
		{
			writer.Write((ushort)m_iLength);
		}
		streamPosition += 2;
		if (encryptor != null)
		{
			int startOffset = StartDecodingOffset;
			if (BlockOffsets.Count <= 0)
			{
				encryptor.Encrypt(hhp, startOffset, m_iLength - startOffset, streamPosition + startOffset);
			}
			else
			{
				int count = BlockOffsets.Count;
				// Without kept headers, the last block end can fall short of m_iLength. Appending
				// m_iLength makes the loop cover the tail.
				if (!IsEncryptionRequired() && BlockOffsets[count - 1] != m_iLength)
				{
					BlockOffsets.Add(m_iLength);
				}
				int offset = StartDecodingOffset;
				int blockCount = BlockOffsets.Count;
				for (int i = 0; i < blockCount; i++)
				{
					int blockEnd = BlockOffsets[i];
					int length = blockEnd - offset;
					encryptor.Encrypt(hhp, offset, length, streamPosition);
					streamPosition += length + 4;
					offset = blockEnd + 4;
				}
			}
		}
		// provider must be a ByteArrayDataProvider, or this cast throws.
		byte[] data = ((ByteArrayDataProvider)provider).arlp();
		hhp.WriteInto(writer, 0, m_iLength, data);
		if (!NeedDataArray)
		{
			hhp.Clear();
		}
		NeedInfill = true;
		// The header's 4 bytes plus the body.
		return m_iLength + 4;
	}

	public override object Clone()
	{
		EncryptableRecord obj = (EncryptableRecord)base.Clone();
		obj.BlockOffsets = ArrayCopier.ezz<int>(BlockOffsets);
		if (hhp != null)
		{
			obj.hhp = UnitConverter.alpw();
			obj.hhp.EnsureCapacity(hhp.Capacity);
			hhp.CopyTo(0, obj.hhp, 0, hhp.Capacity);
		}
		return obj;
	}
}
