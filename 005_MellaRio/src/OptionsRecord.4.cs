/*
 * Holds a table of property entries, each a six-byte header (a 14-bit id, two flag bits and a
 * 32-bit value), plus, for entries whose top flag bit (IsBid) is set, a block of extra bytes whose
 * length is that value. Parse(Stream) reads all headers first and then the extra blocks in entry
 * order. The four-argument Parse goes the other way: it recomputes Instance from the entry ids and
 * writes headers and then blocks to the stream, rebuilding m_iLength. Entries can be appended,
 * replaced by id, inserted in id order or removed, and clones get their own entry list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.Collections;

/// <summary>
/// Container for the table of unordered properties. 
/// </summary>
// Record id = 0xF00B
[ClientTextboxAttribute( MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtOPT )]
[CLSCompliant(false)]
internal class OptionsRecord : BiffRecordBase, ICloneable, IOptionCollection
{
    #region Nested Types

    /// <summary>
    /// Structure represents one property in a table.
    /// </summary>
    internal class OptionEntry : ICloneable
    {
        /// <summary>
        /// The setter stores all 16 bits of the enum value, but ToBytes masks with 0x3FFF, so only
        /// the low 14 bits are ever written.
        /// </summary>
        public MsoOptions Options
        {
            get
            {
                return ( MsoOptions )propertyId;
            }
            set
            {
                propertyId = ( ushort )value;
            }
        }

        public bool IsComplex
        {
            get
            {
                return isComplex;
            }
            set
            {
                isComplex = value;
            }
        }

        public bool IsBid
        {
            get
            {
                return isBid;
            }
            set
            {
                isBid = value;
            }
        }

        public uint Value
        {
            get
            {
                return dataValue;
            }
            set
            {
                dataValue = value;
            }
        }

        /// <summary>
        /// Reads the same 32 bits as a signed number, e.g. a stored 0xFFFFFFFF reads as -1.
        /// </summary>
        public int IntValue
        {
            get
            {
                return ( int )dataValue;
            }
            set
            {
                dataValue = ( uint )value;
            }
        }

        public byte[] ComplexData
        {
            get
            {
                return complexData;
            }
            set
            {
                complexData = value;
            }
        }

        /// <summary>
        /// Builds only the six-byte header: the id with its flags at offset 0 and the value at
        /// offset 2, in BitConverter's byte order. Extra data is not included and must be written
        /// separately.
        /// </summary>
        public byte[] ToBytes
        {
            get
            {
                byte[] arrRawData = new byte[ HeaderSize ];

                //Write record id and flags
                ushort iRecordID = ( ushort )( propertyId & 0x3FFF );
                // Adding acts like setting the bit, because the mask above leaves bits 14 and 15
                // clear; e.g. id 0x0181 with IsBid gives 0x8181.
                if ( isComplex )
                    iRecordID += 0x4000;
                if ( isBid )
                    iRecordID += 0x8000;
                BitConverter.GetBytes( iRecordID ).CopyTo( arrRawData, 0 );

                BitConverter.GetBytes( dataValue ).CopyTo( arrRawData, 2 );

                return arrRawData;
            }
        }

        /// <summary>
        /// Two bytes of id and flags plus four bytes of value; Parse steps through the headers by
        /// this size.
        /// </summary>
        public static int HeaderSize
        {
            get { return 6; }
        }

        public OptionEntry()
        {
        }

        /// <summary>
        /// Reads one header and moves iOffset six bytes past it; the extra data must be read
        /// afterwards with ReadFrom.
        /// </summary>
        public OptionEntry( byte[] arrData, ref int iOffset )
        {
            ushort iRecord = BitConverter.ToUInt16( arrData, iOffset );
            propertyId = ( ushort )( iRecord & 0x3FFF );
            isComplex = ( iRecord & ( 1 << 14 ) ) != 0;
            isBid = ( iRecord & ( 1 << 15 ) ) != 0;

            iOffset += 2;

            dataValue = BitConverter.ToUInt32( arrData, iOffset );
            iOffset += 4;
        }

        /// <summary>
        /// Reads the same header from the stream's current position; extra data follows later
        /// through ReadFromStream.
        /// </summary>
        public OptionEntry(Stream stream)
        {
            ushort iRecord = ReadUInt16( stream );
            propertyId = ( ushort )( iRecord & 0x3FFF );
            isComplex = ( iRecord & ( 1 << 14 ) ) != 0;
            isBid = ( iRecord & ( 1 << 15 ) ) != 0;

            dataValue = ReadUInt32( stream );
        }

        /// <summary>
        /// Only IsBid entries carry extra data, and Value gives its length. Math.Max keeps the
        /// available count at zero when iOffset is past the end; e.g. 20 bytes at offset 14 leave
        /// 6, so a Value of 8 throws.
        /// </summary>
        public void ReadFrom( byte[] arrData, ref int iOffset )
        {
            if ( IsBid )
            {
                if ( Value > ( uint )Math.Max( 0, arrData.Length - iOffset ) )
                    throw new InvalidDataException( "Complex property data exceeds the available data." );

                complexData = new byte[ Value ];

                Array.Copy( arrData, iOffset, complexData, 0, ( int )Value );
                iOffset += ( int )Value;
            }
        }

        /// <summary>
        /// Called only after all headers are read, so the blocks must lie in the stream in the same
        /// order as their entries.
        /// </summary>
        public void ReadFromStream( Stream stream )
        {
            if ( IsBid )
            {
                int iLength = ( int )Value;
                complexData = new byte[ iLength ];

                stream.Read( complexData, 0, iLength );
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone would share the byte array, so it is copied to let the clone's extra
            // data change without affecting this entry.
            OptionEntry cloned = ( OptionEntry )MemberwiseClone();
            if ( complexData != null )
                cloned.complexData = ( byte[] )complexData.Clone();

            return cloned;
        }

        #endregion

        private ushort propertyId;
        private bool isComplex;
        private bool isBid;
        private uint dataValue;
        private byte[] complexData;
    }

    #endregion

    #region Constructors

    public OptionsRecord(BiffRecordBase parent)
        : base( parent )
    {
        // The list starts empty; entries arrive through Parse or the add methods.
        entries = new List<OptionEntry>();
    }

    public OptionsRecord( BiffRecordBase parent, byte[] arrData, int iOffset )
        : base( parent, arrData, iOffset )
    {
        entries = new List<OptionEntry>();
    }

    /// <summary>
    /// m_iLength is the body size. Each extra block shrinks the span taken by headers. Example:
    /// length 20, first header IsBid with Value 8: the bound becomes 12, the second header ends at
    /// 12 and the loop stops, leaving one 8-byte block to read.
    /// </summary>
    public override void Parse( Stream stream )
    {
        OptionEntry tmpEntry;

        int iStreamLength = m_iLength;

        for ( int iPosition = 0; iPosition < iStreamLength; )
        {
            tmpEntry = new OptionEntry(stream);

            AddEntry( tmpEntry );

            if ( tmpEntry.IsBid )
            {
                // Rejects a block longer than what is left after this header; the subtraction
                // below would otherwise push the bound under the current position.
                if ( tmpEntry.Value > ( uint )Math.Max( 0, iStreamLength - iPosition - OptionEntry.HeaderSize ) )
                    throw new InvalidDataException( "Complex property data exceeds the record length." );

                iStreamLength -= ( int )tmpEntry.Value;
            }

            iPosition += OptionEntry.HeaderSize;
        }

        for ( int iIndex = 0, iCount = entries.Count; iIndex < iCount; iIndex++ )
        {
            entries[ iIndex ].ReadFromStream( stream );
        }
    }

    /// <summary>
    /// Sets version 51 when Instance is 0. Instance becomes the count of entries whose id exceeds
    /// every earlier id, counting the first only if its id is above 0. For ids 4, 10, 7, 20 that is
    /// 3.
    /// </summary>
    public override void Parse(Stream stream, int iOffset, List<int> arrRecordsPosition, List<List<BiffRecordRaw>> arrContinueRecords)
    {
        int iStartIndex, iEndIndex;

        if ( Instance == 0 )
            m_iVersion = 51;

        iEndIndex = entries.Count;

        if ( iEndIndex > 0 )
        {
            int iMaxId = ( int )entries[ 0 ].Options;
            int iInstance = iMaxId > 0 ? 1 : 0;
            int iFirstId = iMaxId;

            for ( iStartIndex = 1; iStartIndex < iEndIndex; iStartIndex++ )
            {
                OptionEntry entry = entries[ iStartIndex ];
                if ( ( int )entry.Options > iMaxId )
                {
                    iMaxId = ( int )entry.Options;
                    iInstance++;
                }
            }

            // When the first id is 4 or less, the count drops by one if the last id is over 1000
            // or the ids do not rise at every step, and also more than 10 rises were counted and
            // the last id is over 100. Example: 12 rising ids ending at 1500 give 11.
            if ( iFirstId <= 4 )
            {
                int iLastId = ( int )entries[ entries.Count - 1 ].Options;
                if ( ( iLastId > 1000 || iInstance != entries.Count ) && iInstance > 10 && iLastId > 100 )
                    iInstance--;
            }

            // An empty list leaves Instance unchanged.
            Instance = iInstance;
        }

        //Write the result back into the stream
        m_iLength = 0;
        for ( iStartIndex = 0; iStartIndex < iEndIndex; iStartIndex++ )
        {
            OptionEntry entry = entries[ iStartIndex ];
            byte[] arrRaw = entry.ToBytes;
            int iLength = arrRaw.Length;
            stream.Write( arrRaw, 0, iLength );
            m_iLength += iLength;
        }

        for ( iStartIndex = 0; iStartIndex < iEndIndex; iStartIndex++ )
        {
            OptionEntry entry = entries[ iStartIndex ];
            // A block is written whenever ComplexData is set, whatever IsBid says, so the flag and
            // the data must agree for the record to parse back.
            if ( entry.ComplexData == null )
                continue;

            byte[] arrComplex = entry.ComplexData;
            int iLength = arrComplex.Length;
            stream.Write( arrComplex, 0, iLength );
            m_iLength += iLength;
        }
    }

    #endregion

    #region ICloneable Members

    public override object Clone2()
    {
        return this.CloneImpl();
    }

    protected override object CloneImpl()
    {
        // The clone receives its own list from ArrayCopyHelper.CloneCollection, so adding or
        // removing entries on it leaves this record's list alone.
        OptionsRecord cloned = ( OptionsRecord )base.CloneImpl();
        cloned.entries = ArrayCopyHelper.CloneCollection( entries );

        return cloned;
    }

    #endregion

    /// <summary>
    /// Returns a new array each call, but it holds the same entry objects as the record.
    /// </summary>
    public OptionEntry[] Entries
    {
        get
        {
            return entries.ToArray();
        }
    }

    public OptionEntry this[ int iIndex ]
    {
        get
        {
            if ( iIndex < 0 || iIndex >= entries.Count )
                throw new ArgumentOutOfRangeException( "iIndex", "Index is out of range." );

            return entries[ iIndex ];
        }
    }

    /// <summary>
    /// Returns the live list; changes made through it change the record and what it writes.
    /// </summary>
    public IList<OptionEntry> EntryList
    {
        get
        {
            return entries;
        }
    }

    #region Methods

    /// <summary>
    /// No duplicate check: an entry with an id already present is appended as a second entry.
    /// </summary>
    public void AddEntry( OptionEntry entry )
    {
        entries.Add( entry );
    }

    /// <summary>
    /// Each item is cast to OptionEntry; an item of another type throws, and the items before it
    /// stay added.
    /// </summary>
    public void AddRange( ICollection entryCollection )
    {
        foreach ( OptionEntry entry in entryCollection )
            AddEntry( entry );
    }

    /// <summary>
    /// Replaces the first entry with the same id, or appends when GetIndex reports the list count
    /// for no match.
    /// </summary>
    public void SetEntry( OptionEntry entry )
    {
        int iIndex = GetIndex( entry );
        if ( iIndex == entries.Count )
        {
            entries.Add( entry );
            return;
        }

        entries[ iIndex ] = entry;
    }

    /// <summary>
    /// Keeps the list ordered only if it is ordered already. For ids 3, 7, 9, an id 8 goes in at
    /// index 2, and an id 7 replaces the existing entry.
    /// </summary>
    public void InsertSorted( OptionEntry entry )
    {
        int iStartIndex, iEndIndex;
        for ( iStartIndex = 0, iEndIndex = entries.Count; iStartIndex < iEndIndex; iStartIndex++ )
        {
            if ( ( MsoOptions )entries[ iStartIndex ].Options > entry.Options )
            {
                entries.Insert( iStartIndex, entry );
                return;
            }
            if ( entries[ iStartIndex ].Options == entry.Options )
            {
                entries[ iStartIndex ] = entry;
                return;
            }
        }

        entries.Add( entry );
    }

    /// <summary>
    /// Removes only the first entry with this id; if none matches, nothing changes.
    /// </summary>
    public void Remove( int iOptionId )
    {
        int iStartIndex, iEndIndex;
        for ( iStartIndex = 0, iEndIndex = entries.Count; iStartIndex < iEndIndex; iStartIndex++ )
        {
            if ( ( int )entries[ iStartIndex ].Options == iOptionId )
            {
                entries.RemoveAt( iStartIndex );
                break;
            }
        }
    }

    private int GetIndex( OptionEntry entry )
    {
        return GetIndex( entry.Options );
    }

    /// <summary>
    /// Returns the list count, not -1, when no entry has this id; SetEntry relies on that.
    /// </summary>
    public int GetIndex( MsoOptions option )
    {
        int iIndex, iLength;
        for ( iIndex = 0, iLength = entries.Count; iIndex < iLength; iIndex++ )
        {
            if ( entries[ iIndex ].Options == option )
                return iIndex;
        }

        return iIndex;
    }

    #endregion

    #region Private Part

    /// <summary>
    /// The list order is the order in which headers and blocks are written.
    /// </summary>
    private List<OptionEntry> entries;

    #endregion
}
