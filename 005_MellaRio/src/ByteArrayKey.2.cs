/*
 * Wraps a byte array as a key compared by contents. Equals accepts another key or a raw byte[] and
 * delegates to BiffRecordRaw.CompareArrays. The hash is computed once in the constructor, so later
 * changes to the wrapped array do not change it.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

internal partial class ByteArrayKey
{
    private byte[] data;
    private int hash;
    private ByteArrayKey()
    {
    }
    public ByteArrayKey(byte[] data)
    {
        // A null array is rejected here, so ComputeHash and Equals can assume data is never null.
        if (data == null)
        {
            throw new ArgumentNullException(FilePassRecord.DecryptString("e1361c4f1c45E2816B311dEB578246994279609ff58d66934568215a8bbE39e53dd3c64edecdEFC7scasetFALN6ECA".Substring(23, 19), 9));
        }
        this.data = data;
        this.ComputeHash();
    }
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        byte[] array = null;
        if (obj is ByteArrayKey)
        {
            array = ((ByteArrayKey)obj).data;
        }
        else if (obj is byte[])
        {
            array = (byte[])obj;
        }
        if (array != null)
        {
            return BiffRecordRaw.CompareArrays(this.data, array);
        }
        return false;
    }
    public override int GetHashCode()
    {
        return this.hash;
    }
    /// <summary>
    /// ORs together each complete 4-byte group read by BitConverter.ToInt32. Bytes past the last
    /// multiple of four are ignored, so a 6-byte array hashes only bytes 0–3 and any array shorter
    /// than 4 bytes hashes to 0.
    /// </summary>
    private void ComputeHash()
    {
        int length = this.data.Length;
        int count = length / 4;
        this.hash = 0;
        int index = 0;
        int offset = 0;
        while (index < count)
        {
            this.hash |= BitConverter.ToInt32(this.data, offset);
            index++;
            offset += 4;
        }
    }
}
