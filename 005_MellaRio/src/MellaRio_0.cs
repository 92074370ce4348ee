/*
 * Builds and reads a chained list of 32-bit sector numbers: up to 109 entries sit at offset 76 of
 * the stream, and the rest spill into 512-byte sectors whose last four bytes link to the next one.
 * ReadChain gathers the header entries plus each linked sector's first 508 bytes into one
 * MemoryStream. WriteChain writes consecutive sector numbers in the same layout and records the
 * first overflow sector and the overflow count in a StreamRecord. An Adler-32 update routine sits
 * alongside.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal class SectorChain
{
	private SectorChain()
	{
	}

	internal static ChainedStream ReadChain(Stream stream, int headerCount, uint firstSector, int sectorCount)
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = new byte[512];
		stream.Position = 76L;
		// Each entry is 4 bytes and at most 109 are read, so headerCount 200 reads 436 bytes.
		int i = Math.Min(headerCount, 109) * 4;
		stream.Read(array, 0, i);
		memoryStream.Write(array, 0, i);
		uint num = firstSector;
		for (int j = 0; j < sectorCount; j++)
		{
			stream.Position = (long)((ulong)SectorUtils.oii(num, true));
			stream.Read(array, 0, 512);
			i = 508;
			memoryStream.Write(array, 0, i);
			// The sector's last four bytes, read little-endian, give the next sector to visit.
			num = ((uint)array[i] | (uint)array[i + 1] << 8 | (uint)array[i + 2] << 16 | (uint)array[i + 3] << 24);
		}
		return new ChainedStream(memoryStream);
	}

	internal static void WriteChain(Stream stream, uint firstSector, int count, StreamRecord record)
	{
		uint sector = firstSector;
		BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
		long position = stream.Position;
		stream.Position = 76L;
		int headerCount = Math.Min(count, 109);
		for (int i = 0; i < headerCount; i++)
		{
			writer.Write(sector);
			sector++;
		}
		SectorUtils.oii(writer);
		stream.Position = position;
		int remaining = count - headerCount;
		if (remaining <= 0)
		{
			// With no overflow sectors, the record gets the terminator value also written at the
			// chain's end, and a count of zero.
			record.aotb = 4294967294U;
			record.aotc = 0;
			return;
		}
		record.aotb = SectorUtils.oii(stream.Position, true);
		record.aotc = 0;
		while (remaining > 0)
		{
			int entries = Math.Min(remaining, 127);
			for (int j = 0; j < entries; j++)
			{
				writer.Write(sector);
				sector++;
			}
			SectorUtils.oii(writer);
			remaining -= entries;
			record.aotc++;
			// Steps back four bytes so the last slot is overwritten with either the terminator or
			// the link to the following sector.
			stream.Position -= 4L;
			if (remaining <= 0)
			{
				writer.Write(4294967294U);
			}
			else
			{
				uint next = SectorUtils.oii(stream.Position, true) + 1U;
				writer.Write(next);
			}
		}
	}
}

[Guid("ebc25cf6-9120-4283-b972-0e5520d0000E")]
internal class ParseException : Exception
{
	public ParseException()
	{
	}

	public ParseException(string message) : base(message)
	{
	}
}

internal sealed class Adler322
{
	static Adler322()
	{
		Adler322.Base = 65521U;
		Adler322.NMax = 5552;
	}

	public static uint Update(uint adler, byte[] buffer, int index, int length)
	{
		if (buffer == null)
		{
			// A null buffer returns 1, the Adler-32 starting value, rather than an updated
			// checksum.
			return 1U;
		}
		uint num = adler & 65535U;
		uint num2 = (adler >> 16 & 65535U);
		while (length > 0)
		{
			// Both sums are reduced modulo 65521 after at most 5552 bytes, the largest run that
			// cannot overflow 32 bits.
			int pcf = (length < Adler322.NMax) ? length : Adler322.NMax;
			length -= pcf;
			while (pcf >= 16)
			{
				for (int k = 0; k < 16; k++)
				{
					num += buffer[index++];
					num2 += num;
				}
				pcf -= 16;
			}
			while (pcf != 0)
			{
				num += buffer[index++];
				num2 += num;
				pcf--;
			}
			num %= Adler322.Base;
			num2 %= Adler322.Base;
		}
		return num2 << 16 | num;
	}

	private static readonly uint Base;

	private static readonly int NMax;
}
