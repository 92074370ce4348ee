/*
 * Keeps a checkbox's check state as one byte, read from the first byte of a parsed buffer and
 * written back as a fixed 16-byte block: the fdu value, a length, the state byte, then constant
 * zero and flag bytes.
 */
using MellaRio.Core;
using MellaRio.Core.FormatStorages;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using System;

namespace MellaRio.Core.DataModel.TObjCheckbox
{
	[CLSCompliant(false)]
	internal class CheckBoxLink : ObjSubRecord
	{
		public CheckState CheckMark()
		{
			// The enum cast is unchecked, so a stored byte outside CheckState's defined values is
			// returned as is.
			return (CheckState)this.aqhj;
		}

		public void SetCheckMark(CheckState value)
		{
			this.aqhj = (byte)value;
		}

		public CheckBoxLink()
			: base(TObjSubRecordType.ftCbls)
		{
		}

		public CheckBoxLink(TObjSubRecordType type, ushort length, byte[] buffer)
			: base(type, length, buffer)
		{
		}

		protected override void ParseData(byte[] buffer)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
			}
			// Only the first byte is read, and an empty buffer throws IndexOutOfRangeException.
			this.aqhj = buffer[0];
		}

		public override void WriteData(DataProvider provider, int offset)
		{
			provider.WriteInt16(offset, (short)this.fdu());
			offset += 2;
			// GetRecordSize always returns 16, so this length is 12, which matches the 1+4+4+1+1+1
			// bytes written after the two 2-byte fields.
			short num = (short)(this.GetRecordSize(ExcelVersion.Version97to2003) - 4);
			provider.WriteInt16(offset, num);
			offset += 2;
			provider.WriteByte(offset, this.aqhj);
			offset++;
			provider.WriteInt32(offset, 0);
			offset += 4;
			provider.WriteInt32(offset, 0);
			offset += 4;
			provider.WriteByte(offset, 0);
			offset++;
			provider.WriteByte(offset, 3);
			offset++;
			provider.WriteByte(offset, 0);
			offset++;
		}

		public override int GetRecordSize(ExcelVersion version)
		{
			return 16;
		}
	}
}
