    /// <summary>
    /// Holds an eight-byte payload of two unsigned 32-bit words, moved to and from a byte buffer
    /// through EndianBinaryCodec. The parsing constructor attaches owner and container, then calls
    /// ReadData, which reads both words at the position passed as version. copyBytesTo writes them
    /// back in the same order and returns Size, so reading and then writing gives the same eight
    /// bytes.
    /// </summary>
    internal class ContainerRecord : BinaryRecord
    {
        internal const int RecordKind = 4063;

        #region 构造器
        internal ContainerRecord() :base()
        {
            this.RecordType = ContainerRecord.RecordKind;
        }

        internal ContainerRecord(ItemContainer2 container) :base()
        {
            this.RecordType = ContainerRecord.RecordKind;
            this.Container = container;
            this.Owner = container.Container().Owner;
        }

        /// <summary>
        /// Owner and container are set before ReadData runs, and recordLen is passed on but not
        /// used, since the read always takes eight bytes.
        /// </summary>
        internal ContainerRecord(object parent, int type, int version, int recordLen, byte[] b, ItemContainer2 doc)
        {
            this.RecordType = type;
            this.Container = doc;
            this.Owner = parent;
            ReadData(b, version, recordLen);
        }
        #endregion
         
        #region 成员变量, 属性

        internal ItemContainer2 Container;

        // 属性与成员变量
        uint firstWord = 0;

        uint secondWord =0;

        #endregion
       
        protected override void ReadData(byte[] b, int version, int recordLen)
        {
            firstWord = (uint)EndianBinaryCodec.ReadInt32At(b, version);

            secondWord = (uint)EndianBinaryCodec.ReadInt32At(b, version + 4);
        }
        internal override int copyBytesTo(int offset, byte[] b)
        {
            // The int casts keep each 32-bit pattern, so a word of 0xFFFFFFFF is written as -1 and
            // reads back as the same uint.
            EndianBinaryCodec.WriteInt32At(b, offset, (int)firstWord);

            EndianBinaryCodec.WriteInt32At(b, offset + 4, (int)secondWord);
            return Size();
        }
        internal override int Size()
        {
            return 8;
        }
        internal override int getRecordId()
        {
            return ContainerRecord.RecordKind;
        }

        internal uint FirstWord()
        {
            return firstWord;
        }

        internal void FirstWord(uint value)
        {
            firstWord = value;
        }

        internal uint SecondWord()
        {
            return secondWord;
        }

        internal void SecondWord(uint value)
        {
            secondWord = value;
        }
    }
