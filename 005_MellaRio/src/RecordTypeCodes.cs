/// <summary>
/// Names twenty byte codes, 3 through 22, each equal to the number in its name. Being const, the
/// values are copied into calling code at compile time, so changing one needs callers rebuilt.
/// </summary>
internal abstract class RecordTypeCodes
{
	public const byte TypeCode3 = 3;

	public const byte TypeCode4 = 4;

	public const byte TypeCode5 = 5;

	public const byte TypeCode6 = 6;

	public const byte TypeCode7 = 7;

	public const byte TypeCode8 = 8;

	public const byte TypeCode9 = 9;

	public const byte TypeCode10 = 10;

	public const byte TypeCode11 = 11;

	public const byte TypeCode12 = 12;

	public const byte TypeCode13 = 13;

	public const byte TypeCode14 = 14;

	public const byte TypeCode15 = 15;

	public const byte TypeCode16 = 16;

	public const byte TypeCode17 = 17;

	public const byte TypeCode18 = 18;

	public const byte TypeCode19 = 19;

	public const byte TypeCode20 = 20;

	public const byte TypeCode21 = 21;

	public const byte TypeCode22 = 22;
}
