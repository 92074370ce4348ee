/*
 * Computes an Adler-32 checksum: two sums modulo 65521 packed into one value, started at 1 by
 * ComputeChecksum or carried across buffers through UpdateChecksum.
 */
using System;

internal partial class Adler32
{
	private const int Shift = 16;

	private const int Base = 65521;

	/// <summary>
	/// Reducing only after each block of at most 3800 bytes keeps both running sums within uint
	/// range.
	/// </summary>
	private const int BlockSize = 3800;

	public static void UpdateChecksum(ref long checksum, byte[] buffer, int offset, int count)
	{
		uint value = (uint)checksum;
		uint low = value & 0xFFFFu;
		uint high = value >> Shift;
		while (count > 0)
		{
			int blockLength = Math.Min(count, BlockSize);
			count -= blockLength;
			while (--blockLength >= 0)
			{
				low += buffer[offset++] & 0xFFu;
				high += low;
			}
			low %= Base;
			high %= Base;
		}
		value = (high << Shift) | low;
		checksum = value;
	}

	public static long ComputeChecksum(byte[] buffer, int offset, int count)
	{
		long checksum = 1L;
		UpdateChecksum(ref checksum, buffer, offset, count);
		return checksum;
	}
}
