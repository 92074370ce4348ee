/// <summary>
/// Passes a value to the visitor's mnt, sending an empty format as null, and returns the string
/// from adiz.
/// </summary>
internal struct NumberFormatter3
{
	internal static string FormatValue(INodeVisitor visitor, object value, string format)
	{
		FormatResult3 result;
		if (format != null && !(format == ""))
		{
			result = visitor.mnt(format, value, false);
		}
		else
		{
			result = visitor.mnt(null, value, false);
		}
		return result.adiz(0, true);
	}
}
