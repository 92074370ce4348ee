/*
 * Fills the 18-byte buffer fyr from the settings a CellFormatSource reports, putting two-byte
 * values at fixed offsets and collecting flag bits in byte 16. Byte 16 starts as 0xEF: each of
 * tyo, tym, tyh and typ that returns false clears one bit, while a Date setting and twz can set
 * bits. The values from tyk and tyq pass through ConvertValue. Depending on useBaseUnit, which the
 * constructor decides, and the 1904 date flag, which it reads once, ConvertValue keeps a raw
 * number, makes a DateConverter.avgo serial, or counts years or months through GetDateUnits or
 * ConvertDoubleDate.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Security;

namespace MellaRio.Core.Spreadsheet.Collections
{
	class FormatRecordBuilder : PacketBase
	{
		internal FormatRecordBuilder(CellFormatSource excelFill)
		{
			fyz(0x1062);
			fyv(18);
			fyr = new byte[18];

			// Bytes 4 and 8 default to 1 and are replaced only when tyo or tym return false; 0xEF
			// has every bit set except 0x10.
			fyr[4] = 1;
			fyr[8] = 1;
			fyr[16] = 0xEF;

			bool isDate1904Option = excelFill.tyb().rpr().tdi().afok().zqz();
			bool useBaseUnit = false;

			// For Date, bit 0x10 is set; if tzt() is false, bit 0x20 is cleared, and for Month or
			// Year useBaseUnit becomes true, so the later values become unit counts instead of day
			// serials.
			if( excelFill.tzm() == Alignment4.Date )
			{
				fyr[16] |= 0x10;

				if( !excelFill.tzt() )
				{
					fyr[16] &= 0xDF;
					useBaseUnit = excelFill.tzs() != DateBase.Day;
				}

				// Byte 12 holds the tzs() code whether or not tzt() is true: 1 for Month, 2 for
				// Year, and it stays 0 for Day.
				switch( excelFill.tzs() )
				{
					case DateBase.Month: 
						fyr[12] = 0x01;
						break;
					case DateBase.Year: 
						fyr[12] = 0x02;
						break;
				}
			}

			if( !excelFill.tyo() )
			{
				fyr[16] &= 0xFB;

				if( excelFill.tzm() == Alignment4.Date || excelFill.tzm() == Alignment4.Automatic )
				{
					switch( excelFill.tzu() )
					{
						case DateBase.Month: fyr[6] = 0x01; break;
						case DateBase.Year: fyr[6] = 0x02; break;
					}
				}

				// Replaces the default 1 at byte 4 with tys() written as a two-byte value.
				Array.Copy( BitConverter.GetBytes( (UInt16)excelFill.tys() ), 0, fyr, 4, 2 );
			}

			if( !excelFill.tym() )
			{
				fyr[16] &= 0xF7;

				if( excelFill.tzm() == Alignment4.Date || excelFill.tzm() == Alignment4.Automatic )
				{
					switch( excelFill.tzv() )
					{
						case DateBase.Month:
							fyr[10] = 0x01;
							break;
						case DateBase.Year: 
							fyr[10] = 0x02;
							break;
					}
				}

				Array.Copy( BitConverter.GetBytes( (UInt16)excelFill.tyu() ), 0, fyr, 8, 2 );
			}

			if( !excelFill.tyh() )
			{
				fyr[16] &= 0xFE;
				// The converted value is truncated to UInt16, dropping any fraction, so 45000.75
				// is written as 45000.
				double dValue = ConvertValue( excelFill.tyk(), useBaseUnit, excelFill.tzs(), isDate1904Option );
				Array.Copy( BitConverter.GetBytes( (UInt16)dValue ), 0, fyr, 0, 2 );
			}

			if( !excelFill.typ() )
			{
				fyr[16] &= 0xFD;
				double dValue = ConvertValue( excelFill.tyq(), useBaseUnit, excelFill.tzs(), isDate1904Option );
				Array.Copy( BitConverter.GetBytes( (UInt16)dValue ), 0, fyr, 2, 2 );
			}

			// Bit 0x80 stays set only when tzm() is Automatic.
			if( excelFill.tzm() != Alignment4.Automatic )
				fyr[16] &= 0x7F;

			if( excelFill.tzd() == ChartDataKind.Custom )
			{
				fyr[16] &= 0xBF;
				Array.Copy( BitConverter.GetBytes( (UInt16)excelFill.tzb() ), 0, fyr, 14, 2 );
			}

			// This check runs after the Custom branch has cleared 0x40, so a true twz leaves 0x40
			// set even for Custom.
			if( excelFill.twz )
				fyr[16] |= 0x40;
		}
		
		/// <summary>
		/// valueObject must be a boxed double or DateTime, because any other type, or null, fails
		/// at the DateTime cast.
		/// </summary>
		internal double ConvertValue( object valueObject, Boolean useBaseUnit, DateBase valueType, Boolean isDate1904 )
		{
			double dValue = 0.0d;

			if ( useBaseUnit )
			{
				if ( valueObject is double )
					dValue = ConvertDoubleDate( (double)valueObject, valueType, isDate1904 );
				else
					dValue = GetDateUnits( (DateTime)valueObject, valueType, isDate1904 );
			}
			else if ( valueObject is double )
				dValue = (double)valueObject;
			else
				dValue = DateConverter.avgo(( (DateTime) valueObject), isDate1904);

			return dValue;
		}

		/// <summary>
		/// Counts whole years or months from the epoch year; for March 2024 under the 1900 system,
		/// Year gives 124 and Month gives 124*12+3-1 = 1490, and Day falls back to the avgo serial.
		/// </summary>
		internal double GetDateUnits( DateTime date, DateBase valueType, Boolean isDate1904 )
		{
			switch( valueType )
			{
				case DateBase.Year:
					return date.Year - (isDate1904 ? 1904 : 1900);
				case DateBase.Month:
					return (date.Year - (isDate1904 ? 1904 : 1900)) * 12 + date.Month - 1;
			}

			return DateConverter.avgo(date, isDate1904);
		}

		/// <summary>
		/// For Year and Month, avgo first turns the number into a DateTime and GetDateUnits then
		/// counts it; any other base returns the input unchanged.
		/// </summary>
		internal double ConvertDoubleDate( double valueDouble, DateBase valueType, Boolean isDate1904 )
		{
			switch( valueType )
			{
				case DateBase.Year:
					return GetDateUnits( DateConverter.avgo( valueDouble, isDate1904 ), valueType, isDate1904 );
				case DateBase.Month:
					return GetDateUnits( DateConverter.avgo( valueDouble, isDate1904 ), valueType, isDate1904 );
			}

			return valueDouble;
		}

	}
}
