/*
 * Reads and writes a record that names a referenced workbook and its sheet names, or one of two
 * four-byte forms recognised only by a tag value. ParseRecordBody fills the fields from the sheet
 * count, the tag and the length-prefixed strings. WriteRecordBody first calls prepareData to
 * reserve capacity, then chooses the tag and emits the same layout through a RecordWriter, moving
 * whole sheet names into continue records when space runs out. SheetCount follows the sheet list
 * except in the internal-reference form.
 */
using System;
using System.Collections.Generic;
namespace MellaRio.Core.Parser.Biff_Records
{
	[CLSCompliant(false), RecordTypeAttribute2(TBIFFRecord.SupBook)]
	internal class SupBookRecord : BiffRecord
	{
		private bool m_bInternalRefs;
		private bool m_bAddInRef;
		private ushort m_sSheetCount;
		private ushort m_iTag;
		private string m_sURL;
		private List<string> m_lsSheetNames;
		private string m_sSelfRef;
		public bool IsSpecialForm
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				return this.m_bInternalRefs;
			}
			[System.Runtime.CompilerServices.SpecialName]
			set
			{
				this.m_bInternalRefs = value;
			}
		}
		public override int GetHeaderSize
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				return 4;
			}
		}
		public override int MaximumRecordSize
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				// The internal-reference form holds only the four bytes of count and tag.
				return (!this.m_bInternalRefs) ? base.MaximumRecordSize : 4;
			}
		}
		public string SupBookName
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				return this.m_sURL;
			}
			[System.Runtime.CompilerServices.SpecialName]
			set
			{
				this.m_sURL = value;
				// In the ordinary form the tag doubles as the name's character count, so it is
				// kept in step with the name; a null name gives 0.
				this.m_iTag = (ushort)((value == null) ? 0 : value.Length);
			}
		}
		public string SupBookLabel
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				return this.m_sSelfRef;
			}
			[System.Runtime.CompilerServices.SpecialName]
			set
			{
				this.m_sSelfRef = value;
			}
		}
		public List<string> SheetNames
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				return this.m_lsSheetNames;
			}
			[System.Runtime.CompilerServices.SpecialName]
			set
			{
				this.m_lsSheetNames = value;
			}
		}
		public ushort SheetCount
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				if (!this.IsSpecialForm)
				{
					this.m_sSheetCount = (ushort)((this.m_lsSheetNames == null) ? 0 : this.m_lsSheetNames.Count);
				}
				return this.m_sSheetCount;
			}
			[System.Runtime.CompilerServices.SpecialName]
			set
			{
				this.m_sSheetCount = value;
				// Only in the internal-reference form does an assigned count survive; otherwise
				// the list size, or 0 for a null list, replaces it.
				if (!this.IsSpecialForm)
				{
					this.m_sSheetCount = (ushort)((this.m_lsSheetNames == null) ? 0 : this.m_lsSheetNames.Count);
				}
			}
		}
		public bool IsAddInReference
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				return this.m_bAddInRef;
			}
			[System.Runtime.CompilerServices.SpecialName]
			set
			{
				this.m_bAddInRef = value;
			}
		}
		public SupBookRecord()
		{
		}
		public override void ParseRecordBody()
		{
			this.m_sSheetCount = this.m_exData.ReadUInt16(0);
			this.m_iTag = this.m_exData.ReadUInt16(2);
			// Both special forms need a body of exactly four bytes; any other length with these
			// tags is parsed as a name and sheet list.
			this.m_bInternalRefs = (m_iLength == 4 && this.m_iTag == 1025);
			if (this.m_bInternalRefs)
			{
				return;
			}
			this.m_bAddInRef = (m_iLength == 4 && this.m_iTag == 14849);
			if (this.m_bAddInRef)
			{
				return;
			}
			int offset = 2;
			int newOffset;
			// Reading starts at offset 2, so the tag just read is also this string's length
			// prefix.
			this.m_sURL = this.m_exData.ReadString16Bit(offset, out newOffset);
			this.m_sSelfRef = this.m_sURL;
			offset += newOffset;
			this.m_lsSheetNames = new List<string>(this.m_sSheetCount);
			int num = 0;
			while (num < this.m_sSheetCount)
			{
				string item = this.m_exData.ReadString16BitUpdateOffset(ref offset);
				this.m_lsSheetNames.Add(item);
				if (offset > m_iLength)
				{
					throw new RecordFormatException();
				}
				num++;
			}
			// No sheet name may run past the body, and after the last one the body must be used up
			// exactly.
			if (offset != m_iLength)
			{
				throw new RecordFormatException();
			}
		}
		public override void WriteRecordBody(ExcelVersion version)
		{
			RecordWriter data = null;
			this.prepareData();
			this.m_continueRecords.Clear();
			if (this.m_bInternalRefs)
			{
				this.m_iTag = 1025;
			}
			else if (this.m_bAddInRef)
			{
				this.m_iTag = 14849;
			}
			else if (this.m_sSelfRef != null)
			{
				this.m_iTag = (ushort)this.m_sSelfRef.Length;
			}
			m_iLength = 0;
			data = new RecordWriter(this, 4);
			data.WriteUInt16(this.SheetCount);
			data.WriteUInt16(m_iTag);
			if (!this.m_bInternalRefs && !this.m_bAddInRef)
			{
				byte[] buffer = null;
				// Each string takes two length bytes, one more byte and two bytes per character;
				// the name's length prefix is skipped because the tag already wrote it, so "Book"
				// fills 11 buffer bytes and writes 9.
				int num = m_iTag * 2 + 3;
				SstRecord.EnsureBufferSize(ref buffer, num);
				int offset = 0;
				string sName = (this.m_sSelfRef != null) ? this.m_sSelfRef : this.m_sURL;
				BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, sName);
				data.WriteBytes(buffer, 2, num - 2);
				if (m_lsSheetNames != null)
				{
					int index = 0;
					int length = m_lsSheetNames.Count;
					while (index < length)
					{
						sName = m_lsSheetNames[index];
						int nLen = sName.Length;
						num = nLen * 2 + 3;
						SstRecord.EnsureBufferSize(ref buffer, num);
						offset = 0;
						BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, sName);
						// A sheet name that does not fit in the current record starts a continue
						// record, so no name is split across records.
						if (data.GetFreeSpace() < num)
						{
							data.StartContinueRecord();
						}
						data.WriteBytes(buffer, 0, num);
						index++;
					}
				}
			}
			m_iLength = data.GetFinalLength();
			this.m_savedData = data.Data;
			data.Dispose();
			data = null;
		}
		/// <summary>
		/// Estimates the final size so m_exData has room before writing: 4 bytes for count and tag,
		/// then each string, plus 4 for every continue header expected when the running chunk would
		/// pass DEF_RECORD_MAX_SIZE.
		/// </summary>
		private void prepareData()
		{
			int num = 4;
			if (!this.m_bInternalRefs && !this.m_bAddInRef)
			{
				num += 3 + this.m_iTag * 2;
				int num5 = num;
				if (m_lsSheetNames != null)
				{
					int num2 = 0;
					int count = m_lsSheetNames.Count;
					while (num2 < count)
					{
						string text = m_lsSheetNames[num2];
						int num3 = text.Length * 2 + 3;
						if (num5 + num3 > DEF_RECORD_MAX_SIZE)
						{
							num += 4;
							num5 = 0;
						}
						num += num3;
						num5 += num3;
						num2++;
					}
				}
			}
			m_exData.EnsureCapacity(num);
		}
		public override int CalculateRecordSize(ExcelVersion version)
		{
			// Body data is rebuilt only while NeedInfill is set, and the length it leaves is what
			// gets reported.
			if (NeedInfill)
			{
				InfillInternalData(version);
				NeedInfill = false;
			}
			return m_iLength;
		}
	}
}
