/*
 * Holds a drawing object's anchor: left and right columns, top and bottom rows, each with an
 * offset, plus move-with-cells and size-with-cells flags. Read and Write pack each index with its
 * offset into one 32-bit word, with the index in the low 16 bits and the offset in the high 16. A
 * full record is 18 bytes: a 16-bit flags word and four packed words. A compact record is 8 bytes
 * and carries only the right-column and left-column words. Read decides compactness from the
 * incoming length, Write from SetCompact, and GetRecordSize reports the matching size.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

    [MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtClientAnchor)]
    [CLSCompliant(false)]
    internal class ClientAnchorRecord : BiffRecord
    {
        private ushort m_flags;
        /// <summary>
        /// Stored inverted, the way flag bit 0 holds it; GetMoveWithCells and SetMoveWithCells
        /// negate on the way out and in.
        /// </summary>
        private bool m_notMoveWithCells;
        /// <summary>
        /// Same inverted storage, tied to flag bit 1.
        /// </summary>
        private bool m_notSizeWithCells;
        /// <summary>
        /// True selects the 8-byte form in Write and GetRecordSize; Read sets it from the incoming
        /// length.
        /// </summary>
        private bool m_isCompact;
        private int m_leftColumn;
        private int m_leftOffset;
        private int m_topRow;
        private int m_topOffset;
        private int m_rightColumn;
        private int m_rightOffset;
        private int m_bottomRow;
        private int m_bottomOffset;
        private bool m_locked;

        #region properties
        public ushort GetFlags()
        {
            return m_flags;
        }

        public void SetFlags(ushort A_0)
        {
            m_flags=A_0;
        }

        public bool GetSizeWithCells()
        {
            return !m_notSizeWithCells;
        }

        public void SetSizeWithCells(bool A_0)
        {
            m_notSizeWithCells = !A_0;
        }

        /// <summary>
        /// 对应于  anchor 元素的 moveWithCells 属性
        /// </summary>
        public bool GetMoveWithCells()
        {
            return !this.m_notMoveWithCells;
        }

        public void SetMoveWithCells(bool A_0)
        {
            this.m_notMoveWithCells = !A_0;
        }

        public int GetRightColumn()
        {
            return m_rightColumn;
        }

        public void SetRightColumn(int A_0)
        {
            m_rightColumn = A_0;
        }

        public int GetBottomRow()
        {
            return m_bottomRow;
        }

        public void SetBottomRow(int A_0)
        {
            m_bottomRow = A_0;
        }

        public int GetLeftColumn()
        {
            return m_leftColumn;
        }

        public void SetLeftColumn(int A_0)
        {
            this.m_leftColumn=A_0;
        }

        public int GetTopRow()
        {
            return m_topRow;
        }

        public void SetTopRow(int A_0)
        {
            this.m_topRow = A_0;
        }

        public int GetRightOffset()
        {
            return m_rightOffset;
        }

        public void SetRightOffset(int A_0)
        {
            this.m_rightOffset = A_0;
        }

        public int GetLeftOffset()
        {
            return m_leftOffset;
        }

        public void SetLeftOffset(int A_0)
        {
            m_leftOffset = A_0;
        }

        public int GetBottomOffset()
        {
            return m_bottomOffset;
        }

        public void SetBottomOffset(int A_0)
        {
            this.m_bottomOffset = A_0;
        }

        public int GetTopOffset()
        {
            return m_topOffset;
        }

        public void SetTopOffset(int A_0)
        {
            this.m_topOffset = A_0;
        }

        public bool IsCompact()
        {
            return m_isCompact;
        }

        public void SetCompact(bool A_0)
        {
            m_isCompact = A_0;
        }

        public bool IsLocked()
        {
            return m_locked;
        }

        public void SetLocked(bool A_0)
        {
            m_locked = A_0;
        }

        #endregion

        #region constructor

        public ClientAnchorRecord(BiffRecord A_0) : base(A_0) { }
        public ClientAnchorRecord(BiffRecord A_0, byte[] A_1, int A_2)
            : base(A_0, A_1, A_2)
        { }

        #endregion

        #region serialization&deserialization
        public override void Write(System.IO.Stream A_0, int A_1, List<int> A_2, List<List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> A_3)
        {
            // Each word pairs an index with its offset. dwXYTL carries the left column, dwXYBR the
            // top row, rwTopLow the right column and rwBottomLow the bottom row, whatever their
            // names suggest.
            uint dwXYTL=0;
            uint dwXYBR=0;
            uint rwTopLow=0;
            uint rwBottomLow=0;

            BiffRecordRaw.ezn(ref dwXYTL, 0x0000FFFF, (uint)m_leftColumn);
            BiffRecordRaw.ezn(ref dwXYTL, 0xFFFF0000, (uint)(m_leftOffset << 16));
            BiffRecordRaw.ezn(ref dwXYBR, 0x0000FFFF, (uint)m_topRow);
            BiffRecordRaw.ezn(ref dwXYBR, 0xFFFF0000, (uint)(m_topOffset << 16));
            BiffRecordRaw.ezn(ref rwTopLow, 0x0000FFFF, (uint)m_rightColumn);
            BiffRecordRaw.ezn(ref rwTopLow, 0xFFFF0000, (uint)(m_rightOffset << 16));
            BiffRecordRaw.ezn(ref rwBottomLow, 0x0000FFFF, (uint)m_bottomRow);
            BiffRecordRaw.ezn(ref rwBottomLow, 0xFFFF0000, (uint)(m_bottomOffset << 16));

            // Full form: the inverted move and size booleans are copied into bits 0 and 1 of
            // m_flags first, so the written flags reflect the current boolean values.
            if (!m_isCompact)
            {
                m_iLength = 18;
                SetBitInVar(ref this.m_flags, m_notMoveWithCells, 0);
                SetBitInVar(ref this.m_flags, m_notSizeWithCells, 1);

                // Write order is flags, right-column word, left-column word, bottom-row word, then
                // top-row word. Read consumes them in this same order, so the two must change
                // together.
                BiffRecord.fda(A_0, this.m_flags);                
                BiffRecord.fda(A_0, rwTopLow);
                BiffRecord.fda(A_0, dwXYTL);
                
                BiffRecord.fda(A_0, rwBottomLow);
                BiffRecord.fda(A_0,dwXYBR);
            }
            else
            {
                // Compact form writes only the right and left column words. Flags and row data are
                // dropped, and m_flags is not updated.
                m_iLength = 8;
                BiffRecord.fda(A_0, rwTopLow);
                BiffRecord.fda(A_0, dwXYTL);
            }
        }

        public override void Read(System.IO.Stream A_0)
        {
            // m_iLength must already hold the record's byte length. Exactly 8 means compact; any
            // other value is read as the full form.
            m_isCompact = m_iLength == 8;
            uint dwXYTL = 0;
            uint dwXYBR = 0;
            uint rwTopLow = 0;
            uint rwBottomLow = 0;

            // A compact record leaves dwXYBR and rwBottomLow at zero, so top and bottom rows and
            // offsets come out as 0. The flags and the two inverted booleans keep whatever values
            // they had before.
            if (m_isCompact)
            {
                rwTopLow = BiffRecord.fde(A_0);
                dwXYTL = BiffRecord.fde(A_0);
            }
            else
            {
                m_flags = BiffRecord.__n6b86b273ff34fce19d6b804e(A_0);
                m_notMoveWithCells = BiffRecordRaw.GetBitFromVar(m_flags, 0);
                m_notSizeWithCells = BiffRecordRaw.GetBitFromVar(m_flags, 1);
                rwTopLow = BiffRecord.fde(A_0);
                dwXYTL = BiffRecord.fde(A_0);
                rwBottomLow = BiffRecord.fde(A_0);
                dwXYBR = BiffRecord.fde(A_0);
            }

            // Unpack: the low 16 bits give the index, and the high 16 bits shifted down give the
            // offset. For example, dwXYTL 0x02000003 yields left column 3 and left offset 512.
            m_leftColumn = (int)BiffRecordRaw.ezn(dwXYTL, 0x0000FFFF);
            m_leftOffset = (int)(BiffRecordRaw.ezn(dwXYTL, 0xFFFF0000) >> 16);
            m_topRow = (int)BiffRecordRaw.ezn(dwXYBR, 0x0000FFFF);
            m_topOffset = (int)(BiffRecordRaw.ezn(dwXYBR, 0xFFFF0000) >> 16);
            m_rightColumn = (int)BiffRecordRaw.ezn(rwTopLow, 0x0000FFFF);
            m_rightOffset = (int)(BiffRecordRaw.ezn(rwTopLow, 0xFFFF0000) >> 16);
            m_bottomRow = (int)BiffRecordRaw.ezn(rwBottomLow, 0x0000FFFF);
            m_bottomOffset = (int)(BiffRecordRaw.ezn(rwBottomLow, 0xFFFF0000) >> 16);
        }

        /// <summary>
        /// The ExcelVersion argument is ignored; the size depends only on m_isCompact and matches
        /// the m_iLength values Write sets.
        /// </summary>
        public override int GetRecordSize(MellaRio.ExcelVersion A_0)
        {
            if (!m_isCompact)
            {
                return 18;
            }
            else
            {
                return 8;
            }
        }
        #endregion

    }
