/*
 * Reads and writes a list of four-byte sector numbers. Up to 109 of them sit at offset 76, and the
 * rest sit in a chain of 512-byte sectors, each holding 127 numbers followed by the next sector's
 * number. OpenSheetStream gathers the list into memory, and WriteSheetRecords writes consecutive
 * numbers and sets the chain start and count.
 */
using System;
using System.IO;

internal partial class SectorTable
{
	private SectorTable()
	{
	}

	internal static DataStream OpenSheetStream(Stream A_0, int A_1, uint A_2, int A_3)
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] buffer = new byte[512];
		A_0.Position = 76L;
		int headerLength = Math.Min(A_1, 109) * 4;
		A_0.Read(buffer, 0, headerLength);
		memoryStream.Write(buffer, 0, headerLength);
		uint sector = A_2;
		for (int i = 0; i < A_3; i++)
		{
			A_0.Position = StreamUtil.SectorToOffset(sector, true);
			A_0.Read(buffer, 0, 512);
			int last = 508;
			memoryStream.Write(buffer, 0, last);
			// The next sector number is read little-endian from the last four bytes.
			sector = buffer[last] | (uint)buffer[last + 1] << 8 | (uint)buffer[last + 2] << 16 | (uint)buffer[last + 3] << 24;
		}
		return new DataStream(memoryStream);
	}

	internal static void WriteSheetRecords(Stream A_0, uint A_1, int A_2, OffsetState A_3)
	{
		uint sector = A_1;
		BinaryWriter binaryWriter = new BinaryWriter(A_0, System.Text.Encoding.Unicode);
		long position = A_0.Position;
		A_0.Position = 76L;
		int headerCount = Math.Min(A_2, 109);
		for (int i = 0; i < headerCount; i++)
		{
			binaryWriter.Write(sector);
			sector++;
		}
		StreamUtil.PadSector(binaryWriter);
		A_0.Position = position;
		int remaining = A_2 - headerCount;
		if (remaining <= 0)
		{
			A_3.ChainStart = 4294967294u;
			A_3.ChainCount = 0;
			return;
		}
		A_3.ChainStart = StreamUtil.OffsetToSector(A_0.Position, true);
		A_3.ChainCount = 0;
		while (remaining > 0)
		{
			int count = Math.Min(remaining, 127);
			for (int i = 0; i < count; i++)
			{
				binaryWriter.Write(sector);
				sector++;
			}
			StreamUtil.PadSector(binaryWriter);
			remaining -= count;
			A_3.ChainCount++;
			// Stepping back four bytes puts the next chain sector, or the terminator on the last
			// sector, in place of the last value written. 300 entries give 109 in the header, then
			// a chain of 127 and 64.
			A_0.Position -= 4L;
			if (remaining <= 0)
			{
				binaryWriter.Write(4294967294u);
			}
			else
			{
				uint next = StreamUtil.OffsetToSector(A_0.Position, true) + 1u;
				binaryWriter.Write(next);
			}
		}
	}
}
