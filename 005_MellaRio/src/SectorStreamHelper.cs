/*
 * Reads and writes lists of four-byte sector numbers, where the first 109 sit at offset 76 and the
 * rest spill into 512-byte sectors linked by their last four bytes. ReadSectorChain gathers the
 * header entries and then walks the chain, while WriteSstBlocks writes consecutive block numbers
 * and records the chain start and length in the info object.
 */
using System;
using System.IO;
using System.Text;

internal class SectorStreamHelper
{
	private SectorStreamHelper()
	{
	}
	internal static SectorChainStream ReadSectorChain(Stream stream, int headerEntryCount, uint firstSector, int sectorCount)
	{
		MemoryStream result = new MemoryStream();
		byte[] buffer = new byte[512];
		stream.Position = 76L;
		int length = Math.Min(headerEntryCount, 109) * 4;
		stream.Read(buffer, 0, length);
		result.Write(buffer, 0, length);
		uint sector = firstSector;
		for (int i = 0; i < sectorCount; i++)
		{
			stream.Position = StreamPositionHelper.nyd(sector, true);
			stream.Read(buffer, 0, 512);
			length = 508;
			result.Write(buffer, 0, length);
			// The last four bytes of each sector are read as a little-endian number that gives the
			// next sector to visit; only the first 508 bytes are kept.
			sector = (buffer[length] | (uint)buffer[length + 1] << 8 | (uint)buffer[length + 2] << 16 | (uint)buffer[length + 3] << 24);
		}
		return new SectorChainStream(result);
	}
	internal static void WriteSstBlocks(Stream stream, uint firstBlock, int blockCount, SstBlockInfo info)
	{
		uint block = firstBlock;
		BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode);
		long position = stream.Position;
		stream.Position = 76L;
		int headerCount = Math.Min(blockCount, 109);
		for (int i = 0; i < headerCount; i++)
		{
			binaryWriter.Write(block);
			block += 1;
		}
		StreamPositionHelper.nyd(binaryWriter);
		stream.Position = position;
		int remaining = blockCount - headerCount;
		if (remaining <= 0)
		{
			info.anmd = 4294967294u;
			info.anme = 0;
			return;
		}
		info.anmd = StreamPositionHelper.nyd(stream.Position, true);
		info.anme = 0;
		// Each spill sector holds up to 127 numbers. For example, 300 blocks put 109 in the
		// header, then 127 and 64 in two sectors, so anme ends at 2.
		while (remaining > 0)
		{
			int chunk = Math.Min(remaining, 127);
			for (int j = 0; j < chunk; j++)
			{
				binaryWriter.Write(block);
				block += 1;
			}
			StreamPositionHelper.nyd(binaryWriter);
			remaining -= chunk;
			info.anme++;
			// Steps back four bytes to overwrite the last slot with a link: the 4294967294 value
			// after the final chunk, otherwise the next sector number.
			stream.Position -= 4L;
			if (remaining <= 0)
			{
				binaryWriter.Write(4294967294u);
			}
			else
			{
				binaryWriter.Write(StreamPositionHelper.nyd(stream.Position, true) + 1u);
			}
		}
	}
}
