/*
 * Stores a 4-byte record body made of a signed 16-bit style code followed by a 16-bit flag word,
 * and exposes single bits of that word as boolean properties. Bit 1 is IsDefault, 4 is HasBorder,
 * 8 is IsCentered, 16 is HasOutline and 32 is HasShadow. Bit 2 has no property of its own and is
 * changed only by the HasBorder setter.
 */
namespace Spire.Presentation
{
    internal class StyleFlagsRecord : BinaryRecord
    {
        internal StyleFlagsRecord() : base()
        {
            RecordType = 4058;
            // Only the parameterless constructor seeds the word with bit 2, the bit that HasBorder
            // clears when a border is switched on.
            this.flags = 2;
        }

        internal StyleFlagsRecord(object owner, int recordType, int offset, int length, byte[] buffer) : base(owner, recordType, offset, length, buffer)
        {

        }

        protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
        {
            this.styleCode = (short)EndianBinaryCodec.ReadInt16At(data, offset);
            // The word is read as unsigned, so flags ranges from 0 to 65535 after parsing.
            this.flags = (int)EndianBinaryCodec.ReadUInt16At(data, offset + 2);
        }

        internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
        {
            EndianBinaryCodec.WriteInt16At(buffer, offset, this.styleCode);
            // The word is written back in the parsed order. No setter touches bits above 32, so
            // the value still fits in 16 bits.
            EndianBinaryCodec.WriteUInt16At(buffer, offset + 2, this.flags);
            return this.__n4e07408562bedb8b60ce05c1();
        }

        internal override int __n4e07408562bedb8b60ce05c1()
        {
            return 4;
        }

        internal override int __n5feceb66ffc86f38d952786c()
        {
            return 4058;
        }

        internal bool HasOutline
        {
            get
            {
                return (this.flags & 16) != 0;
            }
            set
            {
                if (value)
                {
                    this.flags |= 16;
                    return;
                }
                // -17 is the complement of 16 and clears only the outline bit. The other setters
                // use -33, -2, -5 and -9 in the same way.
                this.flags &= -17;
            }
        }

        internal bool HasShadow
        {
            get
            {
                return (this.flags & 32) != 0;
            }
            set
            {
                if (value)
                {
                    this.flags |= 32;
                    return;
                }
                this.flags &= -33;
            }
        }

        internal bool IsDefault
        {
            get
            {
                return (this.flags & 1) != 0;
            }
            set
            {
                if (value)
                {
                    this.flags |= 1;
                    return;
                }
                this.flags &= -2;
            }
        }

        internal short StyleCode
        {
            get
            {
                return this.styleCode;
            }
            set
            {
                this.styleCode = value;
            }
        }

        internal bool HasBorder
        {
            get
            {
                return (this.flags & 4) != 0;
            }
            set
            {
                // After either assignment exactly one of bits 2 and 4 is set. From the default 2,
                // setting true gives (2 & ~2) | 4 = 4, and setting false again gives (4 & ~4) | 2
                // = 2.
                if (value)
                {
                    this.flags &= -3;
                    this.flags |= 4;
                    return;
                }
                this.flags &= -5;
                this.flags |= 2;
            }
        }

        internal bool IsCentered
        {
            get
            {
                return (this.flags & 8) != 0;
            }
            set
            {
                if (value)
                {
                    this.flags |= 8;
                    return;
                }
                this.flags &= -9;
            }
        }

        internal const int RecordTypeId = 4058;

        private short styleCode;

        private int flags;
    }
}
