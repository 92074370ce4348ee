/*
 * Source kinds run from 1 to 8, data-model kinds from 100 to 103, and Unknown is 255; zero has no
 * name.
 */
namespace MellaRio;

public enum ConnectionDataSourceType
{
	ODBCBasedSource = 1,
	DAOBasedSource,
	FileBasedDataBaseSource,
	WebQuery,
	OLEDBBasedSource,
	TextBasedSource,
	ADORecordSet,
	DSP,
	OLEDBDataModel = 100,
	DataFeedDataModel,
	WorksheetDataModel,
	TextDataModel,
	Unknown = 255
}
