/*
 * Serializes a list of equal-length int arrays as record 0xB5, writing each element as two bytes,
 * so each array takes Count*2 bytes. A record body holds at most 8224 bytes: WriteRecords fills
 * the main buffer first and puts any overflow into SubRecord continuation records kept in
 * m_rgbxvis. WriteTo then emits the main record followed by those continuations in order, so
 * WriteRecords must run before WriteTo.
 */
using System;
using System.Collections;

#pragma warning disable
internal class ArrayRecordWriter : BiffRecord3
{
	#region Fields
	/// <summary>
	/// Continuation records for data past the first 8224 bytes; null when everything fits in one
	/// record.
	/// </summary>
	private ArrayList m_rgbxvis;
	#endregion

	#region .ctor
	internal ArrayRecordWriter()
	{
		SetRecordType((short)0xB5);
	}
	#endregion

	#region Methods

	internal void WriteRecords(ArrayList indexs)
	{
		// Cleared first so a repeated call does not keep continuations from an earlier list.
		m_rgbxvis = null;
		if (indexs == null || indexs.Count == 0)
		{
			// Null or empty input still yields an 8-byte, all-zero body.
			SetLength(8);
			buffer = new byte[GetLength()];

			return;
		}

		// Every array is sized from the first one. Example: 3 elements give bufSize 6, recordCount
		// 1370 and lastRecordSize 4, since 1370*6 = 8220.
		int count = ((int[])indexs[0]).Length;
		int bufSize = count * 2;
		int recordCount = 8224 / bufSize;
		int lastRecordSize = 8224 % bufSize;
		int position = 0;

		if (recordCount >= indexs.Count)
		{
			SetLength((short)(bufSize * indexs.Count));
			buffer = new byte[GetLength()];
			foreach (int[] item in indexs)
			{
				WriteIntArray(item, buffer, position);
				position += bufSize;
			}
			return;
		}

		m_rgbxvis = new ArrayList();

		if (lastRecordSize == 0)
		{
			byte[] data = null;
			for (int index = 0; index < indexs.Count; index++)
			{
				if (index == 0)
				{
					SetLength((short)(recordCount * bufSize));
					buffer = new byte[GetLength()];
					data = buffer;
				}
				else if (index % recordCount == 0)
				{
					SubRecord sxivContinue = new SubRecord();
					int restCount = indexs.Count - index;
					int itemsInRecord = restCount > recordCount ? recordCount : restCount;
					data = new byte[itemsInRecord * bufSize];
					sxivContinue.SetData(data);
					m_rgbxvis.Add(sxivContinue);
					position = 0;
				}
				WriteIntArray((int[])indexs[index], data, position);
				position += bufSize;
			}
			return;
		}

		byte[] dataSXIVDContinue = null;
		int recordIndex = 0;
		for (int indexContinue = 0; indexContinue < indexs.Count; indexContinue++, recordIndex++)
		{
			// An array that crosses the 8224-byte limit is split. Its first lastRecordSize/2
			// values fill the current record and the rest open the next continuation. With bufSize
			// 6, the first record takes 2 values and 2 bytes carry over, so recordCount becomes
			// 8222/6 = 1370 with remainder 2.
			if (indexContinue != 0 && recordIndex == recordCount)
			{
				int[] items = (int[])indexs[indexContinue];
				int i = 0;
				for (; i < lastRecordSize / 2; i++)
				{
					Array.Copy(BitConverter.GetBytes((ushort)items[i]), 0, dataSXIVDContinue, position, 2);
					position += 2;
				}

				SubRecord sxivContinue = new SubRecord();
				int lastDataSize = bufSize - lastRecordSize;
				// Set to -1 so that, after the loop increment, the next array counts as slot 0 of
				// the new record.
				recordIndex = -1;
				recordCount = (8224 - lastDataSize) / bufSize;
				lastRecordSize = (8224 - lastDataSize) % bufSize;
				int restCount = indexs.Count - indexContinue - 1;
				// A full continuation uses all 8224 bytes. The last one is sized to the remaining
				// arrays plus the carried tail.
				int continueSize = restCount > recordCount ? 8224 : restCount * bufSize + lastDataSize;
				dataSXIVDContinue = new byte[continueSize];
				sxivContinue.SetData(dataSXIVDContinue);
				m_rgbxvis.Add(sxivContinue);
				position = 0;

				for (; i < items.Length; i++)
				{
					Array.Copy(BitConverter.GetBytes((ushort)items[i]), 0, dataSXIVDContinue, position, 2);
					position += 2;
				}
				continue;
			}

			if (indexContinue == 0)
			{
				SetLength(8224);
				buffer = new byte[GetLength()];
				dataSXIVDContinue = buffer;
			}
			WriteIntArray((int[])indexs[indexContinue], dataSXIVDContinue, position);
			position += bufSize;
		}
	}

	/// <summary>
	/// Writes each value, truncated to ushort, at index, index+2 and so on. Zeros are skipped
	/// because the target buffers are freshly allocated and already zero.
	/// </summary>
	internal static void WriteIntArray(int[] intItem, byte[] rgBytes, int index)
	{
		for (int i = 0; i < intItem.Length; i++, index += 2)
		{
			if (intItem[i] != 0)
			{
				Array.Copy(BitConverter.GetBytes((ushort)intItem[i]), 0, rgBytes, index, 2);
			}
		}
	}

	internal override void WriteTo(BinaryRecordWriter writer)
	{
		base.WriteTo(writer);
		if (this.m_rgbxvis != null)
		{
			foreach (SubRecord item in this.m_rgbxvis)
			{
				item.WriteTo(writer);
			}
		}
	}
	#endregion
}
