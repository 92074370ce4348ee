/*
 * Holds a tooltip attached to a cell range and converts it to and from its binary record body.
 * ReadTipData checks a fixed header value of 2048 and an even length. It then takes the range
 * address from the next 8 bytes and the UTF-16 text from byte 10 on, and that text must end at its
 * first null. WriteTipData lays out the same three parts in the same order, and GetDataSize
 * predicts the resulting length.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace MellaRio.Core.Parser.Biff_Records
{
	[CLSCompliant(false), RecordTypeAttribute2(TBIFFRecord.QuickTip)]
	internal class QuickTipRecord : BiffRecordBase
	{
		private ushort m_iHelpTopic;
		private TAddr m_objAddress;
		private string m_sTip;
		public TAddr TipLocation
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				return this.m_objAddress;
			}
			[System.Runtime.CompilerServices.SpecialName]
			set
			{
				this.m_objAddress = value;
			}
		}
		public string TipText
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				return this.m_sTip;
			}
			[System.Runtime.CompilerServices.SpecialName]
			set
			{
				this.m_sTip = ((value.Length > 0 && value[value.Length - 1] == 0) ? value : (value + ""));
			}
		}
		public override int MinimumRecordSize
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				// Two header bytes plus the eight-byte address at bytes 2 to 9, with no room
				// counted for text.
				return 10;
			}
		}
		public QuickTipRecord()
		{
			this.m_iHelpTopic = 2048;
			this.m_sTip = string.Empty;
		}
		public QuickTipRecord(int index) : base(index)
		{
			this.m_iHelpTopic = 2048;
			this.m_sTip = string.Empty;
		}
		public override void ReadTipData()
		{
			this.m_iHelpTopic = GetUInt16(0);
			if (this.m_iHelpTopic != 2048)
			{
				throw new RecordFormatException("");
			}
			if (m_iLength % 2 != 0)
			{
				throw new RecordFormatException();
			}
			this.m_objAddress = this.TransRangType(2);
			this.m_sTip = Encoding.Unicode.GetString(this.m_arrData, 10, this.m_iLength - 10);
			int num4 = this.m_sTip.IndexOf('\0');
			// The first null must be the final character, so text with a null anywhere earlier is
			// rejected.
			if (num4 != this.m_sTip.Length - 1)
			{
				throw new RecordFormatException("");
			}
			this.m_sTip = this.m_sTip.Remove(num4, 1);
		}
		public override void WriteTipData(ExcelVersion version)
		{
			this.m_arrData = new byte[this.GetStoreSize(ExcelVersion.Version97to2003)];
			this.SetUInt16(0, this.m_iHelpTopic);
			// m_iLength works as the write cursor and ends as the body length; for text of four
			// UTF-16 bytes it goes 2, 10, 14, matching GetDataSize.
			this.m_iLength = 2;
			this.SaveAddress(this.m_iLength, this.m_objAddress);
			this.m_iLength += 8;
			byte[] bytes = Encoding.Unicode.GetBytes(this.m_sTip);
			int num = bytes.Length;
			this.CopyArray(this.m_iLength, bytes);
			this.m_iLength += num;
		}
		public override int GetDataSize(ExcelVersion version)
		{
			return 10 + Encoding.Unicode.GetByteCount(this.m_sTip);
		}
	}
}
