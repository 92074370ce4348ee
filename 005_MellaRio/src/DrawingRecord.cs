/*
 * A drawing record carrying a last shape id and a shape count, serialized as two 32-bit fields:
 * the unsigned id first, then the signed count. Read expects the same order, and the record size
 * is a fixed 8 bytes whatever the Excel version; the constructor for a new record also calls
 * fcy(1).
 */
using System;
using System.Collections.Generic;

   [MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtDg)]
   [CLSCompliant(false)]
    internal class DrawingRecord:BiffRecord
    {
        private uint m_lastShapeId;
        private int m_shapeCount;

        public DrawingRecord(BiffRecord A_0)
            : base(A_0)
        {
            fcy((ushort)1);
        }

        public DrawingRecord(BiffRecord A_0, byte[] A_1, int A_2)
            : base(A_0, A_1, A_2)
        { }

        public uint GetLastShapeId()
        {
            return m_lastShapeId;
        }

        public void SetLastShapeId(uint A_0)
        {
            m_lastShapeId = A_0;
        }

        public int GetShapeCount()
        {
            return m_shapeCount;
        }

        public void SetShapeCount(int A_0)
        {
            m_shapeCount = A_0;
        }

        public override void Write(System.IO.Stream A_0, int A_1, List<int> A_2, List<List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> A_3)
        {
            // Write sets the length itself to the fixed 8, so it agrees with GetRecordSize.
            m_iLength = 8;

            BiffRecord.fda(A_0, this.m_lastShapeId);
            BiffRecord.fda(A_0, this.m_shapeCount);
        }

        public override void Read(System.IO.Stream A_0)
        {
            m_lastShapeId = BiffRecord.fde(A_0);
            m_shapeCount = BiffRecord.fdd(A_0);
        }

        public override int GetRecordSize(MellaRio.ExcelVersion A_0)
        {
            return 8;
        }

    }
