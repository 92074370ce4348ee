/*
 * Builds one cell's record into the inherited hqq and hqp: a 4-byte encoded number when
 * NumberCodec succeeds, else the 8-byte double, optionally preceded by the column.
 */
using System;
using System.Collections;

internal class HeaderWriter : PacketBase
{
	internal HeaderWriter()
	{
	}
	internal void WriteHeader(bool withColumn, Cell3 cell, Hashtable indexMap)
	{
		double value = cell.NumericValue();
		byte[] encoded = NumberCodec.Encode(value);
		int offset = 0;
		// A null result sends the value down the 8-byte double branch.
		if(encoded != null)
		{
			if(withColumn)
			{
				hqq = 2;
				hqp = new byte[12];
				Array.Copy(BitConverter.GetBytes(cell.Column2()), 0, hqp, offset, 4);
				offset += 4;
			}
			else
			{
				hqq = 13;
				hqp = new byte[8];
			}
			// A missing key yields null, and unboxing it throws.
			int index = (int)indexMap[cell.ComputeIndex()];
			Array.Copy(BitConverter.GetBytes(index), 0, hqp, offset, 4);
			offset += 4;
			// Only the codec's first four bytes are copied.
			Array.Copy(encoded, 0, hqp, offset, 4);
		}
		else
		{
			if(withColumn)
			{
				hqq = 5;
				hqp = new byte[16];
				Array.Copy(BitConverter.GetBytes(cell.Column2()), 0, hqp, offset, 4);
				offset += 4;
			}
			else
			{
				hqq = 16;
				hqp = new byte[12];
			}
			int index = (int)indexMap[cell.ComputeIndex()];
			Array.Copy(BitConverter.GetBytes(index), 0, hqp, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(value), 0, hqp, offset, 8);
		}
	}
}
