/*
 * Holds a continuation record as raw bytes whose length and payload are set directly by callers,
 * since reset and internal infill do nothing.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser;

namespace MellaRio.Core.Parser.Biff_Records
{
	[BiffRecordType(TBIFFRecord.Continue)]
	[System.CLSCompliant(false)]
	internal class ContinueRecord : BiffRecordBase3, IBiffRecord
	{
		public ContinueRecord()
		{
		}

		public override bool NeedDataArray
		{
			get
			{
				return true;
			}
		}

		public override void Reset()
		{
		}

		public override void InfillInternalData(ExcelVersion version)
		{
		}

		public override int GetLength(ExcelVersion version)
		{
			// Ignores the version and returns whatever SetLength last stored.
			return this.m_iLength;
		}

		public void SetLength(int length)
		{
			this.m_iLength = length;
		}

		/// <summary>
		/// Stores the array reference itself; the length is kept apart, so call SetLength to match
		/// it.
		/// </summary>
		public void SetData(byte[] data)
		{
			this.m_data = data;
		}
	}
}
