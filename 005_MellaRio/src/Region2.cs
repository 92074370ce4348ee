/// <summary>
/// Twelve values numbered 0 to 11 in declaration order.
/// </summary>
internal enum Region2
{
	Zone00,
	Zone01,
	Zone02,
	Zone03,
	Zone04,
	Zone05,
	Zone06,
	Zone07,
	Zone08,
	Zone09,
	Zone10,
	Zone11
}
