/// <summary>
/// Format identifiers; GetCharacterLcid maps them to lcid values, and the Encode methods treat None
/// as UnitedStates.
/// </summary>
internal enum NumberFormatId
{
	None = 0,
	UnitedStates = 1,
	Canada = 2,
	Russia = 7,
	France = 33,
	Spain = 34,
	Italy = 39,
	UnitedKingdom = 44,
	Germany = 49,
	Australia = 61,
	China = 86,
	India = 91
}
