/// <summary>
/// Eight sparse integer codes from zero to 202, each assigned explicitly.
/// </summary>
internal enum StatusCode
{
	Value0 = 0,
	Value1 = 1,
	Value3 = 3,
	Value20 = 20,
	Value21 = 0x15,
	Value57 = 0x39,
	Value75 = 0x4b,
	Value202 = 0xca
}
