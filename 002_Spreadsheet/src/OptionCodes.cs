/// <summary>
/// Holds named integer constants, Option1 and Option3 through Option42, each equal to the number in
/// its name. No constant has the value 2, so the values run 1, then 3 to 42 without further gaps.
/// Being const, their values are copied into any code that reads them, so changing one requires
/// rebuilding that code.
/// </summary>
internal class OptionCodes
{
	public const int Option1 = 1;

	public const int Option3 = 3;

	public const int Option4 = 4;

	public const int Option5 = 5;

	public const int Option6 = 6;

	public const int Option7 = 7;

	public const int Option8 = 8;

	public const int Option9 = 9;

	public const int Option10 = 10;

	public const int Option11 = 11;

	public const int Option12 = 12;

	public const int Option13 = 13;

	public const int Option14 = 14;

	public const int Option15 = 15;

	public const int Option16 = 16;

	public const int Option17 = 17;

	public const int Option18 = 18;

	public const int Option19 = 19;

	public const int Option20 = 20;

	public const int Option21 = 21;

	public const int Option22 = 22;

	public const int Option23 = 23;

	public const int Option24 = 24;

	public const int Option25 = 25;

	public const int Option26 = 26;

	public const int Option27 = 27;

	public const int Option28 = 28;

	public const int Option29 = 29;

	public const int Option30 = 30;

	public const int Option31 = 31;

	public const int Option32 = 32;

	public const int Option33 = 33;

	public const int Option34 = 34;

	public const int Option35 = 35;

	public const int Option36 = 36;

	public const int Option37 = 37;

	public const int Option38 = 38;

	public const int Option39 = 39;

	public const int Option40 = 40;

	public const int Option41 = 41;

	public const int Option42 = 42;
}
