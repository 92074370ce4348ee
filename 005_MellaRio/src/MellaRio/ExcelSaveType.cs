/*
 * Save modes: SaveAsXLS is zero and the default, SaveAsTemplate is one.
 */
namespace MellaRio;

public enum ExcelSaveType
{
	SaveAsXLS,
	SaveAsTemplate
}
