/*
 * Power-of-two values 1, 2, 4 and 8; zero has no name.
 */
namespace MellaRio;

public enum DataSourceType
{
	Worksheet = 1,
	ExternalData,
	Consolidation = 4,
	ScenarioPivotTable = 8
}
