/*
 * Holds one pivot view item as a BIFF record. ReadBody unpacks the record bytes into fields and
 * WriteBody packs them back, while the properties expose those fields and ItemName keeps
 * NameLength in step with the name.
 */
using System;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio
{
	#region PivotViewItemRecord

	[BiffRecord(TBIFFRecord.PivotViewItem)]
	[CLSCompliant(false)]
	internal partial class PivotViewItemRecord : BiffRecordBase2
	{
		#region ctor
		public PivotViewItemRecord()
		{
		}

		public PivotViewItemRecord(Stream iStream, out int iContLength)
			: base(iStream, out iContLength)
		{
		}

		public PivotViewItemRecord(int recordcode)
			: base(recordcode)
		{
		}
		#endregion

		public ItemTypes ItemType {

			get { return (ItemTypes)itemType; }
			
			// The enum is stored as a 16-bit value, the width ReadBody and WriteBody use at offset
			// 0.
			set { itemType = (UInt16)value; }
		}

		public ushort ItemIndex {
			
			get { return itemIndex; }
		}

		public bool IsDefault {
			
			get { return isDefault; }
			
			set { isDefault = value; }
		}

		public bool IsHidden {
			
			get { return isHidden; }
			
			set { isHidden = value; }
		}

		public bool IsExpanded {
			
			get { return isExpanded; }
			
			set { isExpanded = value; }
		}

		public bool IsDrillable {
			
			get { return isDrillable; }
			
			set { isDrillable = value; }
		}

		public ushort SortOrder {
			
			get { return sortOrder; }
			
			set { sortOrder = value; }
		}

		public ushort NameLength {
			
			get { return nameLength; }
		}

		public string ItemName
		{
			get
			{
				return itemName;
			}
			set
			{
				// A null name is stored as length 65535, the value ReadBody takes to mean the
				// record carries no name.
				if (value == null)
				{
					// set string length
					nameLength = 65535;
				}
				else
				{
					// Names too long for the 16-bit length field are rejected before any field
					// changes.
					if (value.Length > 65535) throw new ArgumentOutOfRangeException("value");
					nameLength = (ushort)value.Length;
				}

				itemName = value;
			}
		}
		public override void ReadBody()
		{
			// Fixed part: type at offset 0, item index at 2 with the four flags read as bits 0 to
			// 3 at offset 2, sort order at 4 and name length at 6; the name starts at 8.
			itemType = GetUInt16(0);
			itemIndex = GetUInt16(2);
			isDefault = GetBit(2, 0);
			isHidden = GetBit(2, 1);
			isExpanded = GetBit(2, 2);
			isDrillable = GetBit(2, 3);
			sortOrder = GetUInt16(4);
			nameLength = GetUInt16(6);

			if (nameLength != 65535)
				itemName = GetString(8, nameLength);
			else
				itemName = null;

		}
		public override void WriteBody(ExcelVersion AExcelVersion)
		{
			// The length starts at the 8-byte fixed part and grows by what SetString reports for
			// the name; a null name leaves 8 bytes with length 65535.
			m_iLength = 8;

			m_data = new byte[m_iLength];

			SetUInt16(0, itemType);
			SetUInt16(2, itemIndex);
			SetBit(2, isDefault, 0);
			SetBit(2, isHidden, 1);
			SetBit(2, isExpanded, 2);
			SetBit(2, isDrillable, 3);
			SetUInt16(4, sortOrder);
			SetUInt16(6, nameLength);

			if (itemName != null)
				m_iLength += SetString(8, itemName);
		}
	}
	#endregion
}
