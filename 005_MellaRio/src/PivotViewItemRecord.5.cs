/*
 * Holds one pivot view item record and maps its fields to fixed offsets of the record's byte
 * buffer through base-class helpers. The stream and length constructors hand loading to the base
 * class; ReadFields then unpacks the buffer, and WriteFields allocates a fresh buffer and packs
 * the same offsets. The Name setter keeps the stored length in step with the string, using
 * UInt16.MaxValue to mark that no name exists.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

///	<summary>
///	Describes an item of a pivot table view field.
///	</summary>
[RecordTypeAttribute(TBIFFRecord.PivotViewItem)]
[CLSCompliant(false)]
internal partial class PivotViewItemRecord : BiffRecordBase2
{
	private UInt16 m_stXLItemTypes;
	private UInt16 m_stXLAddr;
	private bool m_fDup;
	private bool m_fData;
	private bool m_fFirst;
	private bool m_fHidden;
	private UInt16 m_stXLItemIndex;
	private UInt16 m_cchItemName;
	private string m_rgchItemName;

	public PivotViewItemRecord()
	{
	}

	///	<summary>
	///	Reads a record from a stream.
	///	</summary>
	///	<param name="iStream">Input stream.</param>
	///	<param name="iLength">The record's length.</param>
	public PivotViewItemRecord(Stream iStream, out int iLength) : base(iStream, out iLength)
	{			
	}

	/// <summary>
	/// Creates a record for a buffer of the given length, left to the base class.
	/// </summary>
	public PivotViewItemRecord(int iLength) : base(iLength)
	{			
	}

	#region Properties
	///	<summary>
	///	Type of the item.
	///	</summary>
	public ItemTypes ItemType
	{
		get { return (ItemTypes)m_stXLItemTypes; }
		set { m_stXLItemTypes = (UInt16)value; }
	}

	/// <summary>
	/// Read-only; set only by ReadFields from offset 2, the same offset the four flags come from.
	/// </summary>
	public UInt16 ItemIndex
	{
		get{return m_stXLAddr;}
	}

	public bool IsShowDetail
	{
		get{return m_fDup;}
		set{m_fDup = value;}
	}

	public bool IsCalculated
	{
		get{return m_fData;}
		set{m_fData = value;}
	}

	public bool IsMissing
	{
		get{return m_fFirst;}
		set{m_fFirst = value;}
	}

	public bool IsHiddenDetail
	{
		get{return m_fHidden;}
		set{m_fHidden = value;}
	}

	public UInt16 Position
	{
		get{return m_stXLItemIndex;}
		set{m_stXLItemIndex = value;}
	}

	///	<summary>
	///	The number of characters in the item name.
	///	</summary>
	public UInt16 NameLength
	{
		// Read-only; it changes only through the Name setter or ReadFields.
		get{return m_cchItemName;}
	}

	///	<summary>
	///	The item name.
	///	</summary>
	public string Name
	{
		get{return m_rgchItemName;}
		set
		{
			// A null name stores UInt16.MaxValue as the "no name" marker, which ReadFields and
			// WriteFields both honour.
			if (  value == null )
			{
				m_cchItemName = UInt16.MaxValue;
			}
			else
			{
				if ( value.Length > UInt16.MaxValue )
					throw new ArgumentOutOfRangeException();

				// E.g. "Total" stores 5; strings longer than 65535 characters are rejected above.
				m_cchItemName = (UInt16) value.Length;
			}

			m_rgchItemName = value;
		}
	}

	#endregion
			
	public override void ReadFields()
	{
		m_stXLItemTypes = GetUInt16( 0 );
		m_stXLAddr = GetUInt16( 2 );
		m_fDup = GetBit( 2, 0 );
		m_fData = GetBit( 2, 1 );
		m_fFirst = GetBit( 2, 2 );
		m_fHidden = GetBit( 2, 3 );
		m_stXLItemIndex = GetUInt16( 4 );

		m_cchItemName = GetUInt16( 6 );
		m_rgchItemName = null;
		// Anything other than the marker reads that many characters starting at offset 8; the
		// marker leaves the name null.
		if ( m_cchItemName != UInt16.MaxValue )
            m_rgchItemName = GetString( 8, m_cchItemName);

	}

	public override void WriteFields(ExcelVersion ver)
	{
		// The fixed part is always 8 bytes; a name adds whatever GetLength reports for it at
		// offset 8.
		m_iLength = 8;
		m_arrData = new byte[m_iLength];

		SetUInt16( 0, m_stXLItemTypes );
		SetUInt16( 2, m_stXLAddr );
		// The flag bits are set after the UInt16 at offset 2 is written, so they override those
		// bits of m_stXLAddr; swapping the order would lose them.
		SetBit( 2, m_fDup, 0 );
		SetBit( 2, m_fData, 1 );
		SetBit( 2, m_fFirst, 2 );
		SetBit( 2, m_fHidden, 3 );
		SetUInt16( 4, m_stXLItemIndex );
		SetUInt16( 6, m_cchItemName );

		if ( m_rgchItemName != null )
			m_iLength += GetLength( 8, m_rgchItemName );
	}
}
