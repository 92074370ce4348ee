/*
 * Holds a window zoom as a 16-bit numerator and denominator stored in a four-byte record body.
 * ParseStructure reads the numerator from offset 0 and the denominator from offset 2.
 * InfillInternalData writes them back in that same order, matching the offsets in the BiffField
 * attributes. ZoomPercent turns the pair into a whole percent.
 */
using MellaRio.Core;
using System;

namespace MellaRio.Core.Parser.Biff_Records
{
	[CLSCompliant(false)]
	[BiffRecord(TBIFFRecord.WindowZoom)]
	internal class WindowZoomRecord : BiffRecordRaw, IRecordStorage
	{
		private const int DefaultRecordSize = 4;

		[BiffField(0, 2)]
		private ushort m_usNumerator = 100;

		[BiffField(2, 2)]
		private ushort m_usDenominator = 100;

		public ushort ZoomNumerator
		{
			get
			{
				return m_usNumerator;
			}
			set
			{
				m_usNumerator = value;
			}
		}

		public ushort ZoomDenominator
		{
			get
			{
				return m_usDenominator;
			}
			set
			{
				m_usDenominator = value;
			}
		}

		public int ZoomPercent
		{
			get
			{
				// The percent is numerator times 100 over denominator, cut toward zero: 3/2 gives
				// 150 and 2/3 gives 66.
				return (int)((double)(int)m_usNumerator * 100.0 / (double)(int)m_usDenominator);
			}
			set
			{
				// Only 10 through 400 is accepted. The value goes into the numerator over a
				// denominator of 100, so the getter gives it back unchanged.
				if (value >= 10 && value <= 400)
				{
					m_usNumerator = (ushort)value;
					m_usDenominator = 100;
					return;
				}
				throw new ArgumentOutOfRangeException("Zoom", "Zoom");
			}
		}

		public WindowZoomRecord()
		{
		}

		public WindowZoomRecord(System.IO.Stream iStream, out int iReadBytes)
			: base(iStream, out iReadBytes)
		{
		}

		public WindowZoomRecord(int iLen)
			: base(iLen)
		{
		}

		public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider iProvider, int iOffset, int iLen, ExcelVersion iVersion)
		{
			m_usNumerator = iProvider.ReadUInt16(iOffset);
			m_usDenominator = iProvider.ReadUInt16(iOffset + 2);
		}

		public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider iProvider, int iOffset, ExcelVersion iVersion)
		{
			// The length is set to 4 whatever was parsed, which keeps it in step with
			// GetStoreSize.
			m_iLength = 4;
			iProvider.WriteUInt16(iOffset, m_usNumerator);
			iProvider.WriteUInt16(iOffset + 2, m_usDenominator);
		}

		public override int GetStoreSize(ExcelVersion iVer)
		{
			return 4;
		}

		/// <summary>
		/// The explicit interface member forwards to the override, so both return the same size.
		/// </summary>
		int IRecordStorage.GetStoreSize(ExcelVersion iVer)
		{
			return GetStoreSize(iVer);
		}
	}
}
