/*
 * Twenty-one formats valued 0 to 20; Version97to2003 is 9 here but 4 in ExcelVersion.
 */
namespace MellaRio;

public enum FileFormat
{
	Xlsb2007,
	Xlsb2010,
	ODS,
	CSV,
	XML,
	PDF,
	Bitmap,
	XPS,
	HTML,
	Version97to2003,
	Version2007,
	Version2010,
	Version2013,
	Version2016,
	PostScript,
	OFD,
	PCL,
	Xlsm,
	ET,
	ETT,
	UOS
}
