/*
 * Wraps a byte array so it can act as a hash key that compares array contents rather than
 * references. The constructor stores the caller's array without copying it and computes the hash
 * once, so changing the array afterwards would leave a stale hash.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.Formula;

partial class ByteArrayKey
{
	private byte[] array;
	private int m_hashCode;
	#region .ctor
	private ByteArrayKey()
	{
	}
	public ByteArrayKey(byte[] arr)
	{
		if (arr == null)
		{
			throw new ArgumentNullException("arr");
		}
		this.array = arr;
		this.ComputeHash();
	}
	#endregion


	#region Methods

	public override bool Equals(object arr)
	{
		if (arr == null)
		{
			return false;
		}
		byte[] otherarr = null;
		// Accepts either another key or a bare byte array, so a lookup can use raw bytes directly.
		if (arr is ByteArrayKey)
		{
			otherarr = ((ByteArrayKey)arr).array;
		}
		else if (arr is byte[])
		{
			otherarr = (byte[])arr;
		}
		if (otherarr == null)
		{
			return false;
		}
		return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.CompareArrays(this.array, otherarr);
	}

	private void ComputeHash()
	{
		int length = this.array.Length;
		int count = length / 4;
		m_hashCode = 0;
		for (int i = 0; i < count; i++)
		{
			// Whole 4-byte words are ORed together and trailing bytes are ignored, so a 6-byte
			// array hashes only its first four bytes, and arrays shorter than four bytes all hash
			// to zero.
			m_hashCode |= BitConverter.ToInt32(this.array, i * 4);
		}
	}

	public override int GetHashCode()
	{
		return m_hashCode;
	}
	#endregion
}
