/*
 * Builds a six-byte record with type code 0x1017 for a connection. The constructor fills bytes 0
 * to 3 from a negated gap and a line value. EncodeKey then sets byte 4 in that same array from the
 * chart kind plus an optional shadow bit. Byte 5 is never written.
 */
using System;
using System.Text;

namespace eldeno
{
    internal class PositionPacket:PacketBase
    {
        #region Constructor
        internal PositionPacket(Connection connection, Int32 gap,Int32 line)
        {
            SetRecordType((Int16)0x1017);
            __connection = connection;
            base.SetLength(6);
            __bytes = new Byte[6];
            // The gap is negated, then cut to 16 bits, and written in the machine's byte order; a
            // gap of 150 is stored as -150, which is 0xFF6A.
            Array.Copy(BitConverter.GetBytes((Int16)(-gap)), 0, __bytes, 0, 2);
            // The cast keeps only the low 16 bits, so a line of 70000 is stored as 4464.
            Array.Copy(BitConverter.GetBytes((Int16)line), 0, __bytes, 2, 2);
        }
        #endregion

        #region Methods
        internal void EncodeKey(RecordKind kind, bool hasShadow) {
            // Byte 4 works as bit flags: bar kinds set 0x01, stacked kinds add 0x02, and
            // 100-percent kinds add 0x04. Column kinds never set 0x01. Kinds not listed leave byte
            // 4 as it was.
            switch (kind) 
		{
			case RecordKind.BarClustered:
			case RecordKind.Bar3DClustered:
				__bytes[4] = 0x01;
				break;
			case RecordKind.BarStacked:
			case RecordKind.Bar3DStacked:
				__bytes[4] = 0x03;
				break;
			case RecordKind.Bar100PercentStacked:
			case RecordKind.Bar3D100PercentStacked:
				__bytes[4] = 0x07;
				break;

            case RecordKind.ColumnStacked:
            case RecordKind.Column3DStacked:
            case RecordKind.CylinderStacked:
            case RecordKind.ConeStacked:
            case RecordKind.PyramidStacked:
                __bytes[4] = 0x02;
                break;

            case RecordKind.Column100PercentStacked:
            case RecordKind.Column3D100PercentStacked:
            case RecordKind.Cylinder100PercentStacked:
            case RecordKind.Cone100PercentStacked:
            case RecordKind.Pyramid100PercentStacked:
                __bytes[4] = 0x06;
                break;

            case RecordKind.CylinderBarClustered:
            case RecordKind.ConeBarClustered:
            case RecordKind.PyramidBarClustered:
                __bytes[4] = 0x01;
                break;

            case RecordKind.CylinderBarStacked:
            case RecordKind.ConeBarStacked:
            case RecordKind.PyramidBarStacked:
                __bytes[4] = 0x03;
                break;

            case RecordKind.CylinderBar100PercentStacked:
            case RecordKind.ConeBar100PercentStacked:
            case RecordKind.PyramidBar100PercentStacked:
                __bytes[4] = 0x07;
                break;

            default: break;
        }
            // The OR keeps the kind bits, so BarStacked with a shadow gives 0x0B.
            if (hasShadow)
            {
                __bytes[4] |= 0x08;
            }
        }
        #endregion
    }
}
