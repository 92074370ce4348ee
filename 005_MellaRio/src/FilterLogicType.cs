/// <summary>
/// uint filter operators, each on one bit so that sets combine by OR. All sets the low sixteen
/// bits.
/// </summary>
internal enum FilterLogicType : uint
{
	All = 65535u,
	Equal = 1u,
	NotEqual = 2u,
	Greater = 4u,
	Less = 8u,
	GreaterOrEqual = 16u,
	LessOrEqual = 32u,
	Contains = 64u,
	NotContains = 128u,
	BeginsWith = 256u,
	EndsWith = 512u,
	Blank = 1024u,
	NonBlank = 2048u,
	Custom = 4096u
}
