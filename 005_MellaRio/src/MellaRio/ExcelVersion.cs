/*
 * Nine versions valued 0 to 8; Xlsb2007 at zero is the default.
 */
namespace MellaRio;

public enum ExcelVersion
{
	Xlsb2007,
	Xlsb2010,
	ODS,
	UOS,
	Version97to2003,
	Version2007,
	Version2010,
	Version2013,
	Version2016
}
