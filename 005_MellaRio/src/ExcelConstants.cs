/*
 * Holds shared integer constants and the reference dates for spreadsheet serial-date arithmetic;
 * the private constructor keeps the class from being instantiated.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Interface;
using MellaRio.Core;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.License;

internal sealed class ExcelConstants
{
	public const int MinusOne = -1;

	public const int MinusTwo = -2;

	public const int MinusThree = -3;

	public const int MinusFour = -4;

	internal const int Four = 4;

	internal const int Two = 2;

	internal const int Eight = 8;

	internal const int Sixteen = 16;

	/// <summary>
	/// Excel's 1900 date system counts a nonexistent February 1900 leap day, so serials counted
	/// from Date1900Epoch match it only from this date on.
	/// </summary>
	internal readonly static DateTime LeapYearBugEpoch = new DateTime(1900, 3, 1);

	internal readonly static DateTime Date1904Epoch = new DateTime(1904, 1, 1);

	internal readonly static DateTime Date1900Epoch = new DateTime(1899, 12, 30);

	internal readonly static DateTime BaseDate1899Dec31 = new DateTime(1899, 12, 31);

	internal const int EightAlt = 8;

	internal const int EightSecond = 8;

	private ExcelConstants()
	{
	}
}
