/*
 * Reads and writes the merged-cell list of a spreadsheet record: a 2-byte count followed by one
 * 8-byte entry per range. ParseStructure fills the count and the CellRange2 array from a
 * DataProvider, and InfillInternalData writes them back in the same layout. UpdateEntries and
 * CopyEntries replace the array and keep numMerges equal to its length, which GetStoreSize and the
 * write loop depend on. CellRange2 holds one inclusive rectangle of rows and columns, with value
 * equality, offsetting and area.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

/// <summary>
/// Represents the merged cells record.
/// </summary>
[CLSCompliant (false)]
[RecordType(TBIFFRecord.MergeCells)]
internal partial class MergeCellsRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    /// <summary>
    /// Identifier of MergeCellsRecord (0x0403)
    /// </summary>
    public const int MergeCellsRecordId = 0x0403;
    /// <summary>
    /// Size in bytes of the count field that comes before the entries.
    /// </summary>
    private const int  DEF_RECORD_SIZE = 2;
    /// <summary>
    /// Each entry is four 16-bit values: top, bottom, left and right.
    /// </summary>
    private const int  DEF_SUBITEM_SIZE = 8;
    #endregion

    #region Fields
    [FieldLayout(0, 2)]
    private ushort         numMerges;
    private MergeCellsRecord.CellRange2[] selections;

    /// <summary>
    /// Gets Merges count.
    /// </summary>
    public ushort EntryCount()
    {
        return numMerges;
    }

    /// <summary>
    /// Gets array of merged ranges.
    /// </summary>
    public MergeCellsRecord.CellRange2[] Entries()
    {
        return selections;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Takes the given array as is, without copying it, and sets the count from its length. A null
    /// array throws when its length is read.
    /// </summary>
    public void UpdateEntries(MergeCellsRecord.CellRange2[] entries)
    {
        selections = entries;
        numMerges = (ushort)selections.Length;
    }

    /// <summary>
    /// Returns fixed record size.
    /// </summary>
    /// <returns></returns>
    public override int GetFixedSize()
    {
        return DEF_RECORD_SIZE;
    }

    #endregion

    #region Constructors
    /// <summary>
    /// Creates a new instance of <c>MergeCellsRecord</c> class.
    /// </summary>
    public MergeCellsRecord() : base()
    {
    }

    /// <summary>
    /// Creates a new instance of <c>MergeCellsRecord</c> class with the specified stream and output length.
    /// </summary>
    /// <param name="stream">Stream</param>
    /// <param name="recordLength">Output length</param>
    public MergeCellsRecord(Stream stream, out int recordLength) : base(stream, out recordLength)
    {
    }

    /// <summary>
    /// Creates a new instance of <c>MergeCellsRecord</c> class with the specified record length.
    /// </summary>
    public MergeCellsRecord(int id) : base(id)
    {
    }
    #endregion

    #region Overriden
    /// <summary>
    /// Reads the count at pos, then checks the record length before reading any entries. A count of
    /// 3 needs a length of 2 + 3 * 8 = 26.
    /// </summary>
    public override void ParseStructure (DataProvider provider, int pos,  int id, ExcelVersion ver)
    {
        numMerges = provider.ReadUInt16(pos);
        pos += 2;
        selections = new MergeCellsRecord.CellRange2[(int)numMerges];
        ValidateLength();
        for (int i = 0; i < numMerges; i++)
        {
            // Each entry is read in the order top, bottom, left, right, at offsets 0, 2, 4 and 6
            // from the start of the entry.
            selections[i] = new MergeCellsRecord.CellRange2((int)provider.ReadUInt16(pos), (int)provider.ReadUInt16(pos + 2), (int)provider.ReadUInt16(pos + 4), (int)provider.ReadUInt16(pos + 6));
            pos += 8;
        }
    }

    /// <summary>
    /// Writes the count and then every entry in the same order that ParseStructure reads them.
    /// m_iLength is set from the array length, so it stays correct only while numMerges equals
    /// selections.Length.
    /// </summary>
    public override void InfillInternalData(DataProvider provider, int pos, ExcelVersion ver)
    {
        provider.WriteUInt16(pos, numMerges);
        m_iLength = GetStoreSize(ver);
        pos += 2;
        for (int i = 0; i < numMerges; i++)
        {
            // The casts to ushort keep only the low 16 bits, so row or column values above 65535
            // are not stored as they are.
            provider.WriteUInt16(pos, (ushort)selections[i].Top());
            provider.WriteUInt16(pos + 2, (ushort)selections[i].Bottom());
            provider.WriteUInt16(pos + 4, (ushort)selections[i].Left());
            provider.WriteUInt16(pos + 6, (ushort)selections[i].Right());
            pos += 8;
        }
    }

    private void ValidateLength()
    {
        // Requires m_iLength to be exactly the 2-byte count plus 8 bytes per merge.
        if (m_iLength != ((int)numMerges * 8) + 2 || ((m_iLength - 2) % 8) != 0)
        {
            throw new InvalidRecordException(RecordTableEnumerator.b("[t?ofkg_nl(dYdyddgdwddsl`jID\"OT jNFDTYOQ`\u007fd)y+D__cnm{deWRZnZh7<)=#b~onp7s}c+:8?ky7>=b{co`%s`ak;bhal/h!#q#9", 0));
        }
    }

    public override int GetStoreSize(ExcelVersion ver)
    {
        // Zero merges give a size of 2.
        return DEF_RECORD_SIZE + ( selections.Length * 8 );
    }

    /// <summary>
    /// Copies length ranges from the given array, starting at startIndex, into this record. With a
    /// source of 5 entries, startIndex 2 and length 3 pass the checks because 2 + 3 equals 5 and is
    /// not greater.
    /// </summary>
    public void CopyEntries(int startIndex, int length, MergeCellsRecord.CellRange2[] selections)
    {
        if (selections == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("[s?lhkd_yn)d`hie`~ti8)*sz*5s5,qp}\"p}ponpxp)4=<GCWDGY8&.`kb}|ownl\"MCeaaglpmxD}md", 14));
        }
        int count = selections.Length;
        if (startIndex < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("[s?lhkd_yn)d`hie`~ti8)*sz}kcp5i8>eecw``fw|ndqKNYhBDAURWEJI\u007fcguuvmCg:_^:MIPRJPU8", 14));
        }
        if (length < 0 || startIndex + length > count)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("[s?lhkd_yn)d`hie`~ti8)*s~submsv9'#jssb|l|k~y`*?DG@AhRQX\\_[6:WIHL^JPt$/0ws||cnuvnnM]ITFV@@^lHEND", 14));
        }
        // A new array is made only when the size changes. Otherwise the existing array is
        // overwritten in place, so any caller that still holds it from Entries sees the new
        // values.
        if (numMerges != length)
        {
            this.selections = new MergeCellsRecord.CellRange2[length];
            numMerges = (ushort)length;
        }
        System.Array.Copy(selections, startIndex, this.selections, 0, length);
    }
    #endregion


    [CLSCompliant(false)]
    internal class CellRange2 : ICloneable
    {
        #region Fields
        private int top;
        private int bottom;
        private int left;
        private int right;
        #endregion

        private CellRange2(){}

        public CellRange2( MergeCellsRecord.CellRange2 original)
            : this( original.Top(), original.Bottom(), original.Left(), original.Right())
        {
        }

        /// <summary>
        /// Arguments are in the order top, bottom, left, right, which matches the record layout,
        /// not the order left, top, right, bottom.
        /// </summary>
        public CellRange2( int top, int bottom, int left, int right )
        {
            this.top = top;
            this.bottom = bottom;
            this.left = left;
            this.right = right;
        }

        public int Top()
        {
            return this.top;
        }

        public int Bottom()
        {
            return this.bottom;
        }

        public void Bottom(int value)
        {
            this.bottom = value;
        }

        public int Left()
        {
            return this.left;
        }

        public int Right()
        {
            return this.right;
        }

        public void Right(int value)
        {
            this.right = value;
        }

        /// <summary>
        /// Both edges count, so a range with top 1, bottom 3, left 0 and right 1 covers 3 * 2 = 6
        /// cells.
        /// </summary>
        public int Area()
        {
            return ( ( (this.bottom - this.top) + 1) * ( (this.right - this.left) + 1) );
        }

        /// <summary>
        /// Moves the range while keeping its size: rows shift by rowOffset and columns by
        /// colOffset.
        /// </summary>
        public void Offset(int rowOffset, int colOffset)
        {
            this.bottom += rowOffset;
            this.top += rowOffset;
            this.left += colOffset;
            this.right += colOffset;
        }

        internal System.Drawing.Rectangle ToRectangle()
        {
            // FromLTRB gives a width of right - left and a height of bottom - top. These are one
            // less than the number of columns and rows the range covers.
            return System.Drawing.Rectangle.FromLTRB(this.left, this.top, this.right, this.bottom);
        }

        #region Members of ICloneable
        public object Clone()
        {
            // All fields are ints, so the clone is independent of the original.
            return MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// Two null ranges are equal. A single null range is never equal to a non-null one.
        /// </summary>
        public static bool AreEqual( CellRange2 left, CellRange2 right )
        {
            if (left == null)
            {
                return right == null;
            }
            if (right == null)
            {
                return false;
            }
            return left.Equals((object)right);
        }

        /// <summary>
        /// Returns false for null, but throws instead of returning false when obj is not a
        /// CellRange2.
        /// </summary>
        public override bool Equals( object obj )
        {
            if (obj == null)
            {
                return false;
            }
            MergeCellsRecord.CellRange2 other = obj as MergeCellsRecord.CellRange2;
            if (other == null)
            {
                throw new System.ArgumentException(RecordTableEnumerator.b("[s?lhkd_yn)d`hie`~ti8)*q}u{v\"42sw/|u|5:5985(<9;aa?4==0mei|cc(kx|nBD;:UAPPKLMY7gdhk^hiakgmp%# u-'u|lDRPRCHDKKKEF]3_Z]BLSECCA", 12));
            }
            return ( ( ( ( this.left == other.left ) && ( this.right == other.right ) ) && ( this.top == other.top ) ) && ( this.bottom == other.bottom ) );
        }

        public override int GetHashCode()
        {
            // Int hash codes are the values themselves, so ranges that are equal get the same
            // hash.
            return ( ( ( this.left.GetHashCode() | this.right.GetHashCode() ) | this.bottom.GetHashCode() ) | this.top.GetHashCode() );
        }
    }
}
