internal partial class CodecSelector
{
	/// <summary>
	/// Returns the answer of one of two checks, passing bytes and count through unchanged.
	/// </summary>
	internal static bool ValidateBytes(SheetContext3 context, byte[] bytes, int count)
	{
		// All three methods branch on this same context.tcn().afow() test, so their branch choices
		// must be kept in step.
		if (context.tcn().afow())
		{
			return NameValidator.aucx(bytes, count);
		}
		return StringHelper.qzz(bytes, count);
	}

	/// <summary>
	/// The returned array and result come entirely from whichever callee the test selects.
	/// </summary>
	internal static byte[] ConvertBytes(SheetContext3 context, int length, string text, bool firstFlag, bool secondFlag, out bool result)
	{
		if (context.tcn().afow())
		{
			return NameValidator.aucx(context, length, text, firstFlag, secondFlag, out result);
		}
		return StringHelper.qzz(context, length, text, firstFlag, secondFlag, out result);
	}

	/// <summary>
	/// Same dispatch as the overload above, with thirdFlag also passed through.
	/// </summary>
	internal static byte[] ConvertBytes(SheetContext3 context, int length, string text, bool firstFlag, bool secondFlag, bool thirdFlag, out bool result)
	{
		if (context.tcn().afow())
		{
			return NameValidator.aucx(context, length, text, firstFlag, secondFlag, thirdFlag, out result);
		}
		return StringHelper.qzz(context, length, text, firstFlag, secondFlag, thirdFlag, out result);
	}
}
