using System;

/// <summary>
/// The underlying type is uint because most values exceed int.MaxValue, for example 2147680257 =
/// 0x80030001. A uint enum is not CLS compliant, hence the attribute. Casting these values to int
/// gives negative numbers, and the members are not in numeric order.
/// </summary>
[CLSCompliant(false)]
internal enum StatusFlags : uint
{
	Code0 = 0,
	Code1 = 1,
	Code2147680261 = 2147680261,
	Code2147680336 = 2147680336,
	Code2147680258 = 2147680258,
	Code2147680264 = 2147680264,
	Code2147680511 = 2147680511,
	Code2147680257 = 2147680257,
	Code2147680262 = 2147680262,
	Code2147680508 = 2147680508,
	Code2147680265 = 2147680265,
	Code2147680289 = 2147680289,
	Code2147680530 = 2147680530,
	Code2147680517 = 2147680517,
	Code2147680516 = 2147680516,
	Code2147680259 = 2147680259,
	Code2147680288 = 2147680288,
	Code2147680260 = 2147680260
}
