/*
 * A base for tables of int values linked into chains by index, stored on disk as 4-byte words.
 * ReadWords appends decoded words at FilledCount. GetChain follows links from a start index, and
 * Grow extends the array by 128 slots padded with -1. Split packs the values little-endian into
 * fixed-size blocks whose unused bytes are 0xFF.
 */
using System;
using System.Collections;

internal abstract class IntArrayBase : ArrayBase {

    protected int[] Values;
    protected int FilledCount;
    protected int Reserved;


    public virtual int[] GetValues() {
        return Values;
    }


    /// <summary>
    /// The length must be a multiple of 4 that fits within the payload, or the last Array.Copy
    /// throws. Values must also have room for length/4 more entries past FilledCount.
    /// </summary>
    protected void ReadWords(BinaryPayload2 payload, int length) {
        byte[] word = new byte[4];
        byte[] bytes = payload.GetBytes();
        for (int offset = 0; offset < length; offset += 4) {
            Array.Copy(bytes, offset, word, 0, 4);
            this.Values[this.FilledCount] = EndianBinaryCodec.ReadInt32(word);
            this.FilledCount++;
        }
    }


    public IntArrayBase() {
        Values = new int[0];
    }


    public virtual int Count() {
        return Values.Length;
    }


    /// <summary>
    /// Records each index it visits and stops on -1, -3 or -4, on any other negative value, on an
    /// index past the end, or on an index already visited, so a cycle cannot loop forever. For
    /// example, with Values {1, 2, -2} and start 0, the result is [0, 1, 2]. The start index is
    /// used before any check, so it must be in range.
    /// </summary>
    public int[] GetChain(int start) {
        if (Values.Length == 0) {
            return new int[0];
        }
        bool done = false;
        ArrayList arrayList = new ArrayList();
        bool[] visited = new bool[Values.Length];
        int index = start;
        while (!done) {
            arrayList.Add(index);
            visited[index] = true;
            int next = Values[index];
            if (next == -1 || next == -4 || next == -3) {
                done = true;
            }
            else {
                index = next;
                if (index == -2 || index < 0 || Values.Length <= index || visited[index]) {
                    done = true;
                }
            }
        }
        // Passing the Int32 type makes ToArray build an int[] that the cast accepts.
        return (int[])arrayList.ToArray(((object)0).GetType());
    }


    protected void Grow() {
        if (Values == null) {
            Values = new int[128];
            return;
        }
        int[] array = new int[Values.Length + 128];
        // New slots hold -1, the free marker that BlockIntTable's slot search looks for.
        GraphicsUtils.FillInts(array, -1);
        Array.Copy(Values, 0, array, 0, Values.Length);
        Values = array;
    }


    public virtual int BlockCount(int blockSize) {
        // Each value takes four bytes; e.g. 300 values with 512-byte blocks gives 1200/512,
        // rounded up to 3.
        int num = Values.Length * 4;
        int result = (int)(Math.Ceiling((double)num / blockSize));
        return result;
    }


    public virtual ArrayList Split(int blockSize) {
        ArrayList arrayList = new ArrayList();
        int index = 0;
        while (index < Count()) {
            byte[] block = new byte[blockSize];
            // Bytes past the last value stay 0xFF, so a short final block decodes its tail as -1
            // entries.
            GraphicsUtils.FillBytes(block, byte.MaxValue);
            int length;
            // A full block is taken only while more than blockSize bytes remain. For example, 130
            // values with 512-byte blocks give 128 values, then at index 128 the test 1024 < 520
            // fails and 8 bytes are written.
            if (index * 4 + blockSize < Count() * 4) {
                length = blockSize;
            }
            else {
                length = (Count() - index) * 4;
            }
            for (int j = 0; j < length; j += 4) {
                block[j] = (byte)(this.Values[index] & 255);
                block[j + 1] = (byte)(this.Values[index] >> 8 & 255);
                block[j + 2] = (byte)(this.Values[index] >> 16 & 255);
                block[j + 3] = (byte)(this.Values[index] >> 24 & 255);
                index++;
            }
            arrayList.Add(new BinaryPayload2(block));
        }
        return arrayList;
    }
}
