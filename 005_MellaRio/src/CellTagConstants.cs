internal abstract class CellTagConstants
{
	public const byte TypeTag3 = 3;
	public const byte TypeTag4 = 4;
	public const byte TypeTag5 = 5;
	public const byte TypeTag6 = 6;
	public const byte TypeTag7 = 7;
	public const byte TypeTag8 = 8;
	public const byte TypeTag9 = 9;
	public const byte TypeTag10 = 10;
	public const byte TypeTag11 = 11;
	public const byte TypeTag12 = 12;
	public const byte TypeTag13 = 13;
	public const byte TypeTag14 = 14;
	public const byte TypeTag15 = 15;
	public const byte TypeTag16 = 16;
	public const byte TypeTag17 = 17;
	public const byte TypeTag18 = 18;
	public const byte TypeTag19 = 19;
	public const byte TypeTag20 = 20;
	public const byte TypeTag21 = 21;
	public const byte TypeTag22 = 22;
}
