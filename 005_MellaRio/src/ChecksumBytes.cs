/*
 * Wraps a byte array as a value with content-based equality, so checksums can be compared and used
 * as hash keys. The hash is computed once in the constructor from the array; Equals compares
 * contents through BiffRecordRaw.CompareArrays and also accepts a raw byte array.
 */
using MellaRio.Core.Parser.Biff_Records;
using System;

internal class ChecksumBytes
{
    #region Private Memebers

    private byte[] _data;
    private int _int32Value;

    #endregion

    #region Constructors

    private ChecksumBytes()
    {

    }

    public ChecksumBytes(byte[] byteValue)
    {

        if (byteValue == null)
            throw new ArgumentNullException("byteValue");

        _data = byteValue;

        Int32FromByteArray();
    }

    #endregion

    #region Object Members

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        // Stays null for any other type, which makes Equals return false.
        byte[] array = null;
        if (obj is ChecksumBytes)
            array = ((ChecksumBytes)obj)._data;
        else if (obj is byte[])
            array = (byte[])obj;

        if (array == null)
            return false;

        return BiffRecordRaw.CompareArrays(_data, array);
    }

    public override int GetHashCode()
    {
        return _int32Value;
    }

    #endregion

    /// <summary>
    /// ORs together each whole 4-byte group; trailing bytes are ignored, so a 6-byte array uses
    /// only bytes 0 to 3.
    /// </summary>
    private void Int32FromByteArray()
    {

        _int32Value = 0;
        for (int i = 0, iterationCount = _data.Length / 4, pos = 0; i < iterationCount; i++)
        {
            _int32Value |= BitConverter.ToInt32(_data, pos);
            pos += 4;
        }

    }

}
