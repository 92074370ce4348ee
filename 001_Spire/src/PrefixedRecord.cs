/*
 * Stores a record payload as one leading byte, read and set through Prefix, followed by the
 * remaining bytes kept as an opaque block. ReadData splits the buffer at the position passed as
 * version. copyBytesTo writes the byte and the block back to back, so Size equals the length that
 * was read.
 */
using System;

    internal class PrefixedRecord : BinaryRecord
    {
       internal const int RecordKind = 61762;

        #region 构造

        internal PrefixedRecord()
        {
            this.RecordType = PrefixedRecord.RecordKind;
        }
        internal PrefixedRecord(object parent, int type, int version, int recordLen, byte[] b) 
            : base(parent, type, version, recordLen, b)
        {
        } 
        #endregion
         
        #region 基本属性
        
        private byte presentationTarget = 0; 
        private byte[] reserved;

        #endregion

        protected override void ReadData(byte[] b, int version, int recordLen)
        {
            presentationTarget = b[version];
            // recordLen counts the leading byte, so it must be at least 1; for a recordLen of 5
            // the block holds the four bytes after the prefix.
            reserved = new byte[recordLen - 1];
            Array.Copy(b, version + 1, reserved, 0, recordLen - 1);
        }

        internal override int copyBytesTo(int offset, byte[] b)
        {
            b[offset] = presentationTarget;
            Array.Copy(reserved, 0, b, offset + 1, reserved.Length);
            return this.Size();
        }

        internal override int Size()
        {
            return 1 + reserved.Length;
        }

        internal override int getRecordId()
        {
            return PrefixedRecord.RecordKind;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal byte Prefix()
        {
            return presentationTarget;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void Prefix(byte target)
        {
            this.presentationTarget = target;
        }
    }
