using System;
using System.Collections;

internal class ByteBuffer : IByteSequence, IChunkedBuffer
{
  #region Variables

  private byte[] mfn;

  #endregion Variables

  #region Ctors

  public ByteBuffer() : this(10) { }
  public ByteBuffer(string init) : this(10) { ᜃ(init); }

  /// <summary>
  /// Creates new data from a set of chunks
  /// </summary>
  /// <param name="val">index passed to the position source</param>
  /// <param name="provider">source of chunk positions</param>
  /// <param name="values">chunks to copy from</param>
  public ByteBuffer(int val, sprₚ provider, ChunkLookup values)
  {
    Rebuild(val, provider, values);
    mfb = 2;
  }

  /// <summary>
  /// Creates new data and sets capacity
  /// </summary>
  /// <param name="val">capacity</param>
  public ByteBuffer(int val)
  {
    mfn = new byte[val];
    mfb = 2;
  }

  #endregion Ctors

  #region IYBinaryData Members

  /// <summary>
  /// Check validity of index
  /// </summary>
  /// <param name="index">index to check</param>
  private void Check(int index)
  {
    if (index >= mfi)
      throw new IndexOutOfRangeException("Bad_index" +
        index + "must_be_less_than" + mfi);
  }

  /// <summary>
  /// Clears all data from data collection
  /// </summary>
  public void Clear()
  {
    mfn = new byte[10];
    mfi = 0;
  }

  /// <summary>
  /// Add an element at end
  /// </summary>
  /// <param name="val">element to add</param>
  public bool Append(byte val)
  {
    EnsureCapacity(mfi + 1);
    mfn[mfi++] = val;
    return true;
  }

  /// <summary>
  /// Inserts an element into the collection at specified position
  /// </summary>
  /// <param name="pos">index for element insertion</param>
  /// <param name="val">element to insert</param>
  public void Insert(int pos, byte val)
  {
    if (pos < 0 || pos > mfi)
      throw new IndexOutOfRangeException("Bad_index" +
        pos + "must_be_less_than" + mfi);
    EnsureCapacity(mfi + 1);
    Array.Copy(mfn, pos, mfn, pos + 1, mfi - pos);
    mfn[pos] = val;
    mfi++;
  }

  /// <summary>
  /// Copies all byte elements of passed byte array to byte collection
  /// </summary>
  /// <param name="ars">array, whose elements will be added to collection</param>
  public bool AppendRange(byte[] ars)
  {
    int len = ars.Length;
    EnsureCapacity(mfi + len);
    Array.Copy(ars, 0, mfn, mfi, len);
    mfi = mfi + len;
    return (len != 0);
  }

  /// <summary>
  /// Gets an element at the specified index
  /// </summary>
  /// <param name="index">index of element to return</param>
  public byte GetAt(int index)
  {
    Check(index);
    return mfn[index];
  }

  /// <summary>
  /// Replaces an element at the specified index and returns the previous one
  /// </summary>
  /// <param name="index">index of element to replace</param>
  /// <param name="val">new element</param>
  public byte Replace(int index, byte val)
  {
    byte ret;

    EnsureCapacity(index + 1);

    if (index > mfi - 1)
    {
      mfi = index + 1;
    }

    Check(index);
    ret = mfn[index];
    mfn[index] = val;

    return ret;
  }

  // Grows the internal byte array to hold at least the given number of elements.
  private void EnsureCapacity(int add)
  {
    if (mfn.Length < add)
    {
      int capacity = mfn.Length * 3 / 2 + 1;
      if (capacity < add)
        capacity = add;
      var newStorage = new byte[capacity];
      Array.Copy(mfn, newStorage, mfn.Length);
      mfn = newStorage;
    }
  }

  /// <summary>
  /// Splits the collection into chunks of the given size, padding the last one with 0xFF
  /// </summary>
  /// <returns>ArrayList full of chunks</returns>
  public ArrayList Split(int blockSize)
  {
    ArrayList arl = new ArrayList();
    int pos = 0;
    while (pos < mfi)
    {
      var destinationData = new byte[blockSize];
      byte filler = 0xFF;
      ErrorLogger.ᜀ(destinationData, filler);
      int currentSize = Math.Min(blockSize, mfi - pos);
      Array.Copy(mfn, pos, destinationData, 0, currentSize);
      arl.Add(new ByteChunk(destinationData));
      pos += blockSize;
    }
    return arl;
  }

  ArrayList IChunkedBuffer.ᜁ(int blockSize)
  {
    return Split(blockSize);
  }

  /// <summary>
  /// Gets count of blocks
  /// </summary>
  /// <param name="blockSize">size of single block</param>
  /// <returns>count of blocks needed</returns>
  public int CountChunks(int blockSize)
  {
    return (int)Math.Ceiling((double)mfi / blockSize);
  }

  int IChunkedBuffer.ᜀ(int blockSize)
  {
    return CountChunks(blockSize);
  }

  /// <summary>
  /// Fills collection from chunks
  /// </summary>
  /// <param name="index">index passed to the position source</param>
  /// <param name="layout">source of chunk positions</param>
  /// <param name="chunks">chunks to copy from</param>
  public void Rebuild(int index, sprₚ layout, ChunkLookup chunks)
  {
    var positions = layout.ᜄ(index);
    int blockSize = chunks.ᜀ(0).ᜀ().Length;
    mfn = new byte[positions.Length * blockSize];
    for (int i = 0; i < positions.Length; i++)
    {
      var record = chunks.ᜀ(positions[i]);
      Array.Copy(record.ᜀ(), 0, mfn, i * blockSize, blockSize);
    }
  }

  /// <summary>
  /// Fills collection from chunks
  /// </summary>
  /// <param name="index">index passed to the position source</param>
  /// <param name="layout">source of chunk positions</param>
  /// <param name="chunks">list of chunks to copy from</param>
  public void RebuildFrom(int index, sprₚ layout, ArrayList chunks)
  {
    if (index >= 0)
    {
      var positions = layout.ᜄ(index);
      int blockSize = ((ByteChunk)chunks[0]).ᜀ().Length;
      mfn = new byte[positions.Length * blockSize];
      for (int i = 0; i < positions.Length; i++)
      {
        var chunk = (ByteChunk)chunks[positions[i]];
        Array.Copy(chunk.ᜀ(), 0, mfn, i * blockSize, blockSize);
      }
    }
  }

  /// <summary>
  /// Returns the internal byte array
  /// </summary>
  /// <returns>internal storage array</returns>
  public byte[] GetBuffer()
  {
    return mfn;
  }

  /// <summary>
  /// Transforms collection to a byte array
  /// </summary>
  /// <returns>byte array with collection elements</returns>
  public byte[] ToArray()
  {
    byte[] tmpBuf = new byte[mfi];
    Array.Copy(mfn, tmpBuf, mfi);
    return tmpBuf;
  }
    #endregion IYBinaryData Members
}
