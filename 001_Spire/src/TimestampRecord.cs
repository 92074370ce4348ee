/*
 * Holds one unsigned 32-bit value as a four-byte record payload: ReadData reads it at offset,
 * copyBytesTo writes it back, and Flags gets or sets it. accept hands the same value to a
 * visitor's visitContainer method.
 */
using System;

    internal class TimestampRecord : BinaryRecord
    {
        internal const int RecordKind = 3009;

        #region 构造器
        internal TimestampRecord()
        {
            this.RecordType = TimestampRecord.RecordKind;
        }

        internal TimestampRecord(object parent, int type, int version, int recordLen, byte[] b)
            : base(parent, type, version, recordLen, b)
        {
        }
        #endregion
         
        #region 成员变量, 属性

        uint shapeChildIndex;

        #endregion

        /// <summary>
        /// size is ignored, because the read always takes four bytes, matching Size.
        /// </summary>
        protected override void ReadData(byte[] b, int offset, int size)
        {
            this.shapeChildIndex = (uint)EndianBinaryCodec.ReadInt32At(b, offset);
        }

        internal override int copyBytesTo(int offset, byte[] b)
        {
            EndianBinaryCodec.WriteInt32At(b, offset, (int)shapeChildIndex);
            return Size();
        }

        internal override int Size()
        {
            return 4;
        }

        internal override int getRecordId()
        {
            return TimestampRecord.RecordKind;
        }
        internal uint Flags()
        {
            return shapeChildIndex;
        }
        internal void Flags(uint value)
        {
            shapeChildIndex = value;
        }
        internal override void accept(RecordVisitor visitor)
        {
            // A null visitor is skipped, so accept does nothing rather than throwing.
            if (visitor != null)
            {
                visitor.visitContainer(this.shapeChildIndex);
            }
        }
    }
