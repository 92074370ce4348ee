/*
 * Packs a cell as type 7 (column, mapped index, error code in 12 bytes) or type 18 (mapped index,
 * error code in 8 bytes).
 */
using System;
using System.Collections;

#pragma warning disable 1591

internal class LookupRecord2 : PacketBase
{
	internal LookupRecord2()
	{
	}

	internal void WriteRecord(bool withColumn, Cell3 cell, Hashtable indexMap)
	{
		int startIndex = 0;
		if (withColumn)
		{
			this.recordType = 7;
			this.data = new byte[12];
			BitConverter.GetBytes(cell.Column2()).CopyTo(this.data, 0);
			startIndex = 4;
		}
		else
		{
			this.recordType = 18;
			this.data = new byte[8];
		}
		// A key missing from indexMap yields null, and the unboxing cast throws.
		int value = (int)indexMap[cell.ComputeIndex()];
		BitConverter.GetBytes(value).CopyTo(this.data, startIndex);
		startIndex += 4;
		BitConverter.GetBytes(cell.GetErrorCode()).CopyTo(this.data, startIndex);
	}
}
