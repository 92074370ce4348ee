    /// <summary>
    /// Carries a single 32-bit integer as a record payload, read and written through
    /// EndianBinaryCodec. The parsing constructor attaches owner and container, then calls
    /// ReadData, which reads four bytes at offset and ignores size. PayloadValue returns the stored
    /// integer, and copyBytesTo writes it at the given offset and reports a Size of 4.
    /// </summary>
    internal class CounterRecord2 : BinaryRecord
    {
        internal const int RecordKind = 3998;

        internal ItemContainer2 Container;

        internal CounterRecord2()
        {
            this.RecordType = CounterRecord2.RecordKind;
        }
        internal CounterRecord2(object parent, int type, int version, int recordLen, byte[] b, ItemContainer2 doc)
        {
            this.RecordType = type;
            this.Container = doc;
            this.Owner = parent;
            ReadData(b, version, recordLen);
        }

        #region 成员变量, 属性
        int count = 0;
        #endregion


        internal int PayloadValue()
        {
            return count;
        }
        protected override void ReadData(byte[] b, int offset, int size)
        {
            this.count = EndianBinaryCodec.ReadInt32At(b, offset);
        }
        internal override int copyBytesTo(int offset, byte[] b)
        {
            EndianBinaryCodec.WriteInt32At(b, offset, (int)this.count);
            return Size();
        }
        internal override int Size()
        {
            return 4;
        }
        internal override int getRecordId()
        {
            return CounterRecord2.RecordKind;
        }
    }
