internal enum DataValidationType
{
	/// <summary>
	/// Validation kinds with explicit codes. Custom is 32773 and sits apart from 1–6.
	/// </summary>
	WholeNumber = 1,

	Decimal = 2,

	Time = 5,

	List = 3,

	Date = 4,

	TextLength = 6,
	Custom = 32773
}
