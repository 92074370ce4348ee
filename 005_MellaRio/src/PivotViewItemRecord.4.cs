/*
 * Holds one pivot view item record and converts it to and from its binary layout. The item type is
 * at offset 0 and the item count at 2, with four flag bits in that same word. The parent index is
 * at 4, the text length at 6, and an optional compressed string starts at 8. ParseRecord fills the
 * fields from the buffer, WriteRecord rebuilds the buffer from them, and a text length of 65535
 * marks an item without text.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecordType(TBIFFRecord.PivotViewItem)]
internal partial class PivotViewItemRecord : BiffRecordBase3
{
	public PivotViewItemRecord()
	{
	}

	public PivotViewItemRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public PivotViewItemRecord(int size)
		: base(size)
	{
	}

	public ItemTypes ItemType
	{
		get
		{
			return (ItemTypes)itemType;
		}
		set
		{
			itemType = (ushort)value;
		}
	}

	public ushort ItemCount
	{
		get
		{
			return itemCount;
		}
	}

	public bool IsDefault
	{
		get
		{
			return isDefault;
		}
		set
		{
			isDefault = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
		}
	}

	public bool IsExpanded
	{
		get
		{
			return isExpanded;
		}
		set
		{
			isExpanded = value;
		}
	}

	public ushort ParentIndex
	{
		get
		{
			return parentIndex;
		}
		set
		{
			parentIndex = value;
		}
	}

	public ushort TextLength
	{
		get
		{
			return textLength;
		}
	}

	/// <summary>
	/// Setting null stores the 65535 no-text marker, and a string longer than 65535 characters is
	/// rejected before text changes.
	/// </summary>
	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			if (value == null)
			{
				textLength = 65535;
			}
			else if (value.Length <= 65535)
			{
				textLength = (ushort)value.Length;
			}
			else
			{
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ȴȱȰȩȢȥȳȡȦȬȳȩȰȺȲ", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ȫȬȧȰȣȦȳȡȦȬȳȩȰȺȲ", 3));
			}
			text = value;
		}
	}

	public override void ParseRecord()
	{
		itemType = ReadUInt16(0);
		itemCount = ReadUInt16(2);
		isDefault = ReadBit(2, 0);
		isHidden = ReadBit(2, 1);
		isSelected = ReadBit(2, 2);
		isExpanded = ReadBit(2, 3);
		parentIndex = ReadUInt16(4);
		textLength = ReadUInt16(6);
		text = null;
		// The string is read only when the length is not the no-text marker; otherwise text stays
		// null.
		if (textLength != ushort.MaxValue)
		{
			text = ReadCompressedString(8, textLength);
		}
	}

	public override void WriteRecord(ExcelVersion version)
	{
		// The record starts as the fixed 8-byte header, and m_iLength then grows by the byte count
		// that WriteCompressedString returns.
		m_iLength = 8;
		Buffer = new byte[m_iLength];
		WriteUInt16(0, itemType);
		WriteUInt16(2, itemCount);
		WriteBit(2, isDefault, 0);
		WriteBit(2, isHidden, 1);
		WriteBit(2, isSelected, 2);
		WriteBit(2, isExpanded, 3);
		WriteUInt16(4, parentIndex);
		WriteUInt16(6, textLength);
		if (text != null)
		{
			m_iLength += WriteCompressedString(8, text);
		}
	}
}
