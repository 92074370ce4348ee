/*
 * Reads and writes the binary body of a list or combo-box data sub-record, and exposes its fields
 * as properties. ParseBody walks the bytes in a fixed order: an optional formula block, the item
 * count and top index, then (unless the body ends there) the flags word, the list style, the item
 * list for combo-box objects, and one selection byte per item when multiple selection is on.
 * WriteBody emits the same layout from the fields. Flags packs several settings: bit 0 is
 * required, bit 3 is editable, bits 4–5 are the selection type and bits 8–15 are the combo type.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Parser.Biff_Records.ObjRecords
{
	[CLSCompliant(false)]
	internal partial class ComboBoxObject : ComboItem, ICloneable
	{
		/// <summary>
		/// Hands out the stored array itself, so edits made through it are seen by RawBitSet.
		/// </summary>
		public byte[] RawData
		{
			get
			{
				return aled;
			}
			set
			{
				aled = value;
			}
		}

		public bool RawBitSet
		{
			get
			{
				// Works on the raw bytes only; WriteBody never reads them, so this bit is not
				// written from here.
				return BiffRecordRaw.GetBit(aled, 10, 3);
			}
			set
			{
				BiffRecordRaw.SetBit(aled, 10, value, 3);
			}
		}

		public int ItemCount
		{
			get
			{
				return alee;
			}
			set
			{
				if (alee == value)
				{
					return;
				}
				alee = value;
				// Resizes the selection array only when one exists (multi-select). Example:
				// shrinking from 5 to 3 items keeps the first 3 flags, and growing leaves the new
				// slots false. BlockCopy counts bytes, which matches the element count because
				// each bool is one byte.
				if (alek != null)
				{
					bool[] sourceArray = alek;
					alek = new bool[value];
					Buffer.BlockCopy(sourceArray, 0, alek, 0, Math.Min(sourceArray.Length, value));
				}
			}
		}

		public Ptg[] InputFormulas
		{
			get
			{
				return alef;
			}
			set
			{
				alef = value;
			}
		}

		public int TopIndex
		{
			get
			{
				return aleg;
			}
			set
			{
				aleg = value;
			}
		}

		public int Flags
		{
			get
			{
				return aleh;
			}
			set
			{
				aleh = value;
			}
		}

		public int ListStyle
		{
			get
			{
				return alei;
			}
			set
			{
				alei = value;
			}
		}

		public ListItemData ListItems
		{
			get
			{
				return alej;
			}
		}

		public bool IsRequired
		{
			get
			{
				return (aleh & 1) != 0;
			}
			set
			{
				// -2 clears only bit 0.
				aleh = (value ? (aleh | 1) : (aleh & -2));
			}
		}

		public ExcelComboType ComboType
		{
			get
			{
				if (!IsRequired)
				{
					return ExcelComboType.Regular;
				}
				// A non-required object always reads as Regular, whatever bits 8–15 hold.
				return (ExcelComboType)((aleh & 65280) >> 8);
			}
			set
			{
				int num = (int)value << 8;
				// -65281 clears bits 8–15 before the new type is ORed in. IsRequired is set
				// afterwards, so Regular also clears bit 0.
				aleh &= -65281;
				aleh |= num;
				IsRequired = value != ExcelComboType.Regular;
			}
		}

		public bool IsEditable
		{
			get
			{
				return (aleh & 8) != 0;
			}
			set
			{
				if (value)
				{
					aleh |= 8;
				}
				else
				{
					aleh &= -9;
				}
			}
		}

		public ExcelListSelectionType SelectionType
		{
			get
			{
				return (ExcelListSelectionType)((aleh & 48) >> 4);
			}
			set
			{
				if (value == SelectionType)
				{
					return;
				}
				int num = (int)value << 4;
				aleh &= -49;
				aleh |= num;
				// Any change of type drops the old selections. Multi-select gets a fresh all-false
				// array sized to ItemCount, and single select keeps none.
				if (value != ExcelListSelectionType.Single)
				{
					alek = new bool[ItemCount];
				}
				else
				{
					alek = null;
				}
			}
		}

		public bool AllowsMultipleSelection
		{
			get
			{
				return SelectionType != ExcelListSelectionType.Single;
			}
		}

		public ComboBoxObject()
			: base(TObjSubRecordType.ftLbsData)
		{
			alej = new ListItemData();
			alem = TObjType.otComboBox;
		}

		public ComboBoxObject(TObjSubRecordType type, ushort length, byte[] data)
			: base(type, length, data)
		{
			alej = new ListItemData();
			alem = TObjType.otComboBox;
		}

		public ComboBoxObject(TObjSubRecordType type, ushort length, byte[] data, TObjType objectType)
			: base(type)
		{
			alej = new ListItemData();
			alem = TObjType.otComboBox;
			// The object type is set before Parse because ParseBody checks it to decide whether an
			// item list follows.
			dpc(length);
			alem = objectType;
			Parse(data);
		}

		protected override void ParseBody(byte[] data)
		{
			// The copy stays unchanged when the caller later reuses the data array.
			aled = (byte[])data.Clone();
			int offset = 0;
			// The first short is the formula block's length, excluding itself. Its contents are a
			// formula length, 4 skipped bytes and the formula bytes.
			int num3 = BitConverter.ToInt16(data, offset);
			offset += 2;
			if (num3 > 0)
			{
				int num5 = BitConverter.ToInt16(data, offset);
				offset += 2;
				BitConverter.ToInt32(data, offset);
				offset += 4;
				if (num5 < 0 || num5 > data.Length - offset)
				{
					throw new ArgumentOutOfRangeException("data", "Formula length is out of range.");
				}
				byte[] array = new byte[num5];
				Buffer.BlockCopy(aled, offset, array, 0, num5);
				alef = FormulaUtil.bame(new ByteArrayDataProvider(array), num5, ExcelVersion.Version97to2003);
				// Jumps past the whole block, padding included. Example: a block length of 12 puts
				// the item count at offset 14.
				offset = num3 + 2;
			}
			alee = BitConverter.ToInt16(data, offset);
			if (alee < 0)
			{
				throw new ArgumentOutOfRangeException("data", "Item count is out of range.");
			}
			offset += 2;
			aleg = BitConverter.ToInt16(data, offset);
			offset += 2;
			// A short body ends after the top index. alel records this so that size and write skip
			// the flags, style, list and selections.
			if (offset >= data.Length)
			{
				alel = true;
				return;
			}
			aleh = BitConverter.ToInt16(data, offset);
			offset += 2;
			alei = BitConverter.ToInt16(data, offset);
			offset += 2;
			if (alem == TObjType.otComboBox)
			{
				offset = alej.aclt(new ByteArrayDataProvider(data), offset);
			}
			if (AllowsMultipleSelection)
			{
				offset = ParseSelection(data, offset);
			}
		}

		private int ParseSelection(byte[] data, int offset)
		{
			alek = new bool[alee];
			// Stops at the end of the data, so any missing trailing items stay unselected.
			for (int i = 0; i < alee && offset < data.Length; i++, offset++)
			{
				alek[i] = data[offset] != 0;
			}
			return offset;
		}

		public override object Clone()
		{
			// The arrays and the item list are copied so that a clone can be edited without
			// touching the original.
			ComboBoxObject copy = (ComboBoxObject)base.Clone();
			copy.aled = ArrayCopier.qth(aled);
			copy.alef = ArrayCopier.qth(alef);
			copy.alej = alej.aclr();
			copy.alek = ArrayCopier.qth(alek);
			return copy;
		}

		public override int GetRecordSize(ExcelVersion version)
		{
			int num2 = FormulaSizer.awsp(alef, ExcelVersion.Version97to2003, false);
			// The formula is padded to even length, and 8 bytes of block header are added when a
			// formula exists. Example: a 5-byte formula counts as 14.
			if (num2 % 2 != 0)
			{
				num2++;
			}
			if (num2 > 0)
			{
				num2 += 8;
			}
			if (!alel)
			{
				num2 += 6;
			}
			num2 += 8;
			if (alem == TObjType.otComboBox)
			{
				num2 += alej.aclv();
			}
			if (alek != null)
			{
				num2 += alek.Length;
			}
			return num2;
		}

		protected override void WriteBody(DataProvider provider, int offset)
		{
			byte[] array = (alef != null) ? FormulaUtil.bame(alef, ExcelVersion.Version97to2003) : new byte[0];
			int num3 = array.Length;
			// Counts the formula-length short and the 4 reserved bytes. Example: a 7-byte formula
			// gives 13, which is padded to 14.
			int blockLength = (num3 > 0) ? (num3 + 2 + 4) : 0;
			bool flag = blockLength % 2 != 0;
			if (flag)
			{
				blockLength++;
			}
			provider.WriteInt16(offset, (short)blockLength);
			offset += 2;
			if (num3 > 0)
			{
				provider.WriteInt16(offset, (short)num3);
				offset += 2;
				// Zero fills the 4 bytes that ParseBody skips.
				provider.WriteInt32(offset, 0);
				offset += 4;
				provider.WriteBytes(offset, array);
				offset += num3;
				if (flag)
				{
					// This pad byte keeps the block length even.
					provider.WriteByte(offset, 240);
					offset++;
				}
			}
			provider.WriteInt16(offset, (short)alee);
			offset += 2;
			provider.WriteInt16(offset, (short)aleg);
			offset += 2;
			if (alel)
			{
				return;
			}
			provider.WriteInt16(offset, (short)aleh);
			offset += 2;
			provider.WriteInt16(offset, (short)alei);
			offset += 2;
			if (alem == TObjType.otComboBox)
			{
				// Syncs the list's count with ItemCount before the list is written.
				alej.acls((short)alee);
				if (ComboType == ExcelComboType.AutoFilter)
				{
					alej.aclr((short)2);
				}
				alej.aclr(provider, offset);
			}
			if (alek != null)
			{
				offset = WriteSelection(provider, offset);
			}
		}

		private int WriteSelection(DataProvider provider, int offset)
		{
			// Writes one byte per item, 1 when selected and 0 otherwise.
			int length = alek.Length;
			for (int i = 0; i < length; i++, offset++)
			{
				provider.WriteByte(offset, (byte)(alek[i] ? 1 : 0));
			}
			return offset;
		}

		static ComboBoxObject()
		{
			alec = new byte[16]
			{
				0,
				0,
				8,
				0,
				4,
				0,
				1,
				3,
				0,
				0,
				2,
				0,
				20,
				0,
				162,
				0
			};
		}
	}
}
