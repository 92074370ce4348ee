global using ExcelEpochs = SerialEpochs;
global using ExcelDateBases = SerialEpochs;
global using EpochDates = SerialEpochs;
global using DateConstants = SerialEpochs;

using System;

/// <summary>
/// The dates that serial date numbers count from, as the date converters use them: in the 1904
/// system a serial is the days since 1 January 1904; in the 1900 system a date after 1 March 1900
/// counts from 30 December 1899 and an earlier one from 31 December 1899, so that 1 March 1900 is 61
/// and the 29 February 1900 that the system counts is kept. The converters were written against
/// several versions of this holder and name the same four dates differently (ExcelEpochs,
/// ExcelDateBases, EpochDates and DateConstants are this class under other names); each name below
/// is one of those, in the order the converters use them.
/// </summary>
internal static class SerialEpochs
{
	// 1 March 1900: the first date that counts from 30 December 1899.
	internal static readonly DateTime ipk = new DateTime(1900, 3, 1);
	// 1 January 1904: day 0 of the 1904 system.
	internal static readonly DateTime ipl = new DateTime(1904, 1, 1);
	// 30 December 1899: the base of the 1900 system after 1 March 1900.
	internal static readonly DateTime ipm = new DateTime(1899, 12, 30);
	// 31 December 1899: the base of the 1900 system up to 1 March 1900.
	internal static readonly DateTime ipn = new DateTime(1899, 12, 31);

	internal static readonly DateTime yhj = ipk, yhk = ipl, yhl = ipm, yhm = ipn;
	internal static readonly DateTime ioa = ipk, iob = ipl, ioc = ipm, iod = ipn;
	internal static readonly DateTime knn = ipk, kno = ipl, knp = ipm, knq = ipn;
	internal static readonly DateTime iop = ipk, ioq = ipl, ior = ipm, ios = ipn;
	internal static readonly DateTime jkk = ipk, jkl = ipl, jkm = ipm, jkn = ipn;
}

/// <summary>The same four dates under the names DateConverter reads them by.</summary>
internal partial class BlankValue
{
	internal static readonly DateTime mas = SerialEpochs.ipk, mat = SerialEpochs.ipl, mau = SerialEpochs.ipm, mav = SerialEpochs.ipn;
}
