[System.CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK)]
internal partial class MulRkBlock : BiffRecord, BiffRecord4
{
    [System.CLSCompliant(false)]
    internal partial class RkCell
    {
        private RkCell()
        {

        }

        /// <summary>
        /// Pairs a 16-bit Xf value with a packed 32-bit Rk number; together they are the 6 bytes
        /// one cell takes in the payload (ushort then int, as WritePayload writes them).
        /// </summary>
        public RkCell(ushort A_0, int A_1)
        {
            ynr = A_0;
            yns = A_1;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ushort Xf()
        {
            return ynr;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Xf(ushort A_0)
        {
            ynr = A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int Rk()
        {
            return yns;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Rk(int A_0)
        {
            yns = A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double Value()
        {
            // Bit 0 marks a value stored times 100, bit 1 marks an integer; the upper 30 bits
            // carry the number itself. For example, Rk 403 has both bits set and 100 in the upper
            // bits, so it yields 100 / 100 = 1.0.
            bool fMult100 = (yns & 0x01) == 0x01;
            bool fInt = (yns & 0x02) == 0x02;
            // The shift keeps the sign of the int, so negative integers survive the decode.
            long uValue = yns >> 2;
            double dValue;
            if (!fInt)
            {
                // A non-integer places the 30 bits in the top of a 64-bit double (sign, exponent
                // and high mantissa), leaving the low 34 mantissa bits zero.
                dValue = DoubleBitConverter.LongBitsToDouble(uValue << 34);
            }
            else
            {
                dValue = uValue;
            }

            if (!fMult100)
            {
                return dValue;
            }
            else
            {
                return dValue / 100;
            }
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int FirstColumn()
    {
        return iun;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void FirstColumn(int A_0)
    {
        iun = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int LastColumn()
    {
        return ynp;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void LastColumn(int A_0)
    {
        ynp = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.List<MulRkBlock.RkCell> Cells()
    {
        return yno;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Cells(System.Collections.Generic.List<MulRkBlock.RkCell> A_0)
    {
        yno = A_0;
    }
    /// <summary>
    /// Six bytes per cell: a 2-byte Xf followed by a 4-byte Rk.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int ItemSize()
    {
        return 6;
    }

    public MulRkBlock()
    {
    }
    protected override void ReadPayload(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
    {
        // Reading starts two bytes before the given offset.
        A_1 -= 2;
        // Six bytes of Length are overhead, and six more for versions other than 97to2003; the
        // rest divides into cells. For example, Length 30 in 97to2003 gives (30 - 6) / 6 = 4
        // cells.
        int iLenCells = Length - 6;
        if (A_2 != MellaRio.ExcelVersion.Version97to2003)
            iLenCells -= 6;

        iLenCells /= 6;
        yno = new System.Collections.Generic.List<MulRkBlock.RkCell>(iLenCells);

        // A Length that is not a multiple of 6 is rejected before any cell is read.
        if ((Length % 6) != 0)
            throw new InvalidRecordException();

        int iOffset = A_1;
        for (int i = 0; i < iLenCells; i++)
        {
            MulRkBlock.RkCell cell = new MulRkBlock.RkCell(A_0.ReadUInt16(iOffset), A_0.ReadInt32(iOffset + 2));
            yno.Add(cell);
            iOffset += 6;
        }
        // The trailing last-column value is an Int32 outside 97to2003 and a UInt16 inside it,
        // mirroring WritePayload.
        if (A_2 != MellaRio.ExcelVersion.Version97to2003)
        {
            ynp = A_0.ReadInt32(iOffset);
        }
        else
        {
            ynp = A_0.ReadUInt16(iOffset);
        }
    }

    protected override void WritePayload(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
    {
        // The stored length is refreshed before writing so it matches the current cell count.
        m_iLength = GetStoreSize(A_2);
        A_1 -= 2;

        for (int i = 0; i < yno.Count; i++)
        {
            MulRkBlock.RkCell cell = yno[i];

            A_0.WriteUInt16(A_1, cell.Xf());
            A_0.WriteInt32(A_1 + 2, cell.Rk());
            A_1 += 6;
        }

        if (A_2 != MellaRio.ExcelVersion.Version97to2003)
            A_0.WriteInt32(A_1, ynp);
        else
            A_0.WriteUInt16(A_1, (ushort)ynp);
    }

    public override int GetRecordSize(MellaRio.ExcelVersion A_0)
    {
        // For example, 4 cells take 4 * 6 + 6 = 30 bytes in 97to2003 and 36 otherwise, matching
        // the sizes ReadPayload expects.
        int iLen = yno.Count * 6 + 6;
        if (A_0 != MellaRio.ExcelVersion.Version97to2003)
            iLen += 6;
        return iLen;
    }
    public int GetStoreSize2(MellaRio.ExcelVersion A_0)
    {
        int iLen = 12 + 2;
        if (A_0 != MellaRio.ExcelVersion.Version97to2003)
            iLen += 4;
        return iLen;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int CellSize()
    {
        return 6;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public MellaRio.Core.Parser.Biff_Records.TBIFFRecord ItemRecordType()
    {
        return MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK;
    }
    public void Combine(BiffRecord2 A_0)
    {
        // A record with this block's own type code is merged whole; anything else goes in as a
        // single cell.
        if (A_0.TypeCode == TypeCode)
            MergeBlock((MulRkBlock)A_0);
        else
            InsertCell(A_0);
    }
    private void MergeBlock(MulRkBlock A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException("o");

        // Both blocks must give the same value from __n4b227777d4dd1fc61c6f884f, and the other
        // block must touch this one at either end.
        if (((BiffRecord)A_0).__n4b227777d4dd1fc61c6f884f() != ium)
            throw new System.ArgumentOutOfRangeException();

        // For example, if this block spans columns 3..5, a block spanning 6..8 is appended (ynp
        // becomes 8) and a block spanning 0..2 is prepended (iun becomes 0); any gap or overlap
        // throws. The RkCell objects are shared with the other block, not copied.
        if (A_0.FirstColumn() != LastColumn() + 1)
        {
            if (A_0.LastColumn() + 1 != FirstColumn())
                throw new System.ArgumentException();
        }
        else
        {
            ynp = A_0.LastColumn();
            yno.AddRange(A_0.yno);
            return;
        }

        iun = A_0.iun;
        yno.InsertRange(0, A_0.yno);
    }
    public void InsertCell(BiffRecord2 A_0)
    {
        if (A_0.TypeCode != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK)
        {
            throw new System.ArgumentOutOfRangeException();
        }

        int iCol = A_0.__nef2d127de37b942baad06145();
        int iRow = A_0.__n4b227777d4dd1fc61c6f884f();
        ushort uiXFIndex = A_0.__ne7f6c011776e8db7cd330b54();

        // An empty or list-less block takes its whole state from the first cell, so iun and ynp
        // both equal that cell's column.
        bool bMustCreateList = (yno == null);
        if (bMustCreateList || yno.Count == 0)
        {
            if (bMustCreateList)
                yno = new System.Collections.Generic.List<RkCell>();

            RkCell cell = CreateCell((RkNumberRecord)A_0);
            yno.Add(cell);
            ium = A_0.__n4b227777d4dd1fc61c6f884f();
            ynp = iun = A_0.__nef2d127de37b942baad06145();
            return;
        }

        if (((BiffRecord)this).__n4b227777d4dd1fc61c6f884f() != iRow)
            throw new System.ArgumentOutOfRangeException();

        // The invariant is that yno[i] holds column iun + i. A column already inside the range is
        // overwritten in place; for example, iun 3 and column 5 updates yno[2].
        if (iCol >= iun && iCol <= ynp)
        {
            int iOffset = iCol - iun;
            RkCell v = yno[iOffset];

            v.Xf(uiXFIndex);
            RkNumberRecord iTemp = (RkNumberRecord)A_0;
            v.Rk(iTemp.nij());
        }
        else if (iCol == iun - 1)
        {
            // Extend to the left
            RkCell cell = CreateCell((RkNumberRecord)A_0);
            yno.Insert(0, cell);
            iun--;
        }
        else if (iCol == ynp + 1)
        {
            // Extend to the right
            RkCell cell = CreateCell((RkNumberRecord)A_0);
            yno.Add(cell);
            ynp++;
        }
        else
        {
            throw new System.ArgumentOutOfRangeException();
        }
    }
    private RkCell CreateCell(RkNumberRecord A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException("r");

        return new RkCell(A_0.__ne7f6c011776e8db7cd330b54(), A_0.nij());
    }
    public BiffRecord2[] SplitAt(int A_0)
    {
        // A column outside the range leaves the block unchanged and returns it alone.
        if (A_0 > ynp || A_0 < iun)
        {
            BiffRecord2[] res = new BiffRecord2[] { this };
            return res;
        }
        else
        {
            BiffRecord2 left = null;
            BiffRecord2 right = null;

            // The cell at the split column is dropped. For example, splitting 3..7 at 5 gives
            // blocks 3..4 and 6..7. Splitting at 3 gives null on the left, and any one-column side
            // becomes a single RK record.
            left = CreateRange(iun, A_0 - 1);
            right = CreateRange(A_0 + 1, ynp);

            BiffRecord2[] res = new BiffRecord2[] { left, right };
            return res;
        }
    }

    private BiffRecord2 CreateRange(int A_0, int A_1)
    {
        // An empty range yields null, which SplitAt passes on to its caller.
        if (A_0 > A_1)
            return null;
        if (A_0 == A_1)
            return CreateRkRecord(A_0);

        MulRkBlock yLeft = (MulRkBlock)RecordFactory2.ngu(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK);
        yLeft.iun = A_0;
        yLeft.ynp = A_1;
        // The new block keeps this block's ium and reuses the same RkCell objects, starting at
        // index A_0 - iun.
        yLeft.ium = ium;
        int iLen = A_1 - A_0 + 1;
        yLeft.yno = new System.Collections.Generic.List<MulRkBlock.RkCell>(iLen);
        for (int i = 0, index = A_0 - iun; i < iLen; i++, index++)
        {
            yLeft.yno.Add(yno[index]);
        }
        return yLeft;
    }
    private BiffRecord2 CreateRkRecord(int A_0)
    {
        RkNumberRecord res = (RkNumberRecord)RecordFactory2.ngu(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK);
        // A_0 is a column, so it is turned into a list index by subtracting iun.
        MulRkBlock.RkCell cell = yno[A_0 - iun];
        res.__n6b86b273ff34fce19d6b804e(cell.Xf());
        res.nij(cell.Rk());
        res.__n4e07408562bedb8b60ce05c1(((BiffRecord)this).__n4b227777d4dd1fc61c6f884f());
        res.__n4b227777d4dd1fc61c6f884f(A_0);
        return res;
    }
    public MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] ToRecords(bool A_0)
    {
        // The result holds one RK record per column from iun to ynp, in column order.
        MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] res = 
            new MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[ynp - iun + 1];
        int iColumn = iun;
        for (int i = 0; iColumn <= ynp; i++)
        {
            BiffRecord2 RK = CreateRkRecord(iColumn);
            res[i] = (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw)RK;
            iColumn++;
        }
        return res;
    }
}
