/*
 * Tests a file's length in bytes against Size using the comparison in Operator. The path overload
 * reads the length through FileInfo, the package-part overload forwards A_0.gti() to the matching
 * overload, and each route ends in the private long comparison.
 */
using System;
using System.Text;

internal class FileSizeCondition : SelectorBase
{
	internal ConverterResult Operator;

	internal long Size;

	internal override bool __n5feceb66ffc86f38d952786c(PackagePart A_0)
	{
		return __n5feceb66ffc86f38d952786c(A_0.gti());
	}

	public override string __n5feceb66ffc86f38d952786c()
	{
		int num = 11;
		return new StringBuilder().Append("".PadRight(num)).Append(EnumHelper.GetDescription(Operator)).Append("".PadRight(num)).Append(Size.ToString())
			.ToString();
	}

	internal override bool __n5feceb66ffc86f38d952786c(string A_0)
	{
		return __n5feceb66ffc86f38d952786c(new System.IO.FileInfo(A_0).Length);
	}

	/// <summary>
	/// The input is the left operand. For example, LessThan with input 500 and Size 1000 returns
	/// true.
	/// </summary>
	private bool __n5feceb66ffc86f38d952786c(long A_0)
	{
		bool result = false;
		switch (Operator)
		{
		case ConverterResult.EqualTo:
			result = A_0 == Size;
			break;
		case ConverterResult.LessThan:
			result = A_0 < Size;
			break;
		case ConverterResult.GreaterThanOrEqualTo:
			result = A_0 >= Size;
			break;
		case ConverterResult.NotEqualTo:
			result = A_0 != Size;
			break;
		case ConverterResult.LessThanOrEqualTo:
			result = A_0 <= Size;
			break;
		case ConverterResult.GreaterThan:
			result = A_0 > Size;
			break;
		// Any Operator value other than the six handled comparisons throws ArgumentException.
		default:
			throw new System.ArgumentException("".PadRight(16));
		}
		return result;
	}
}
