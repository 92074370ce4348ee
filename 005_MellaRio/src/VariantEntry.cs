/// <summary>
/// Read fills Second when source.ᜎ() is true and First otherwise, leaving Id at zero. AreEqual
/// counts two nulls as equal and one null as unequal, and otherwise compares both parts.
/// </summary>
internal class VariantEntry
{
	internal int Id;
	internal arh First;
	internal bhb Second;

	internal static VariantEntry Read(bfe source)
	{
		VariantEntry entry = new VariantEntry();
		if (source.ᜎ())
		{
			entry.Second = bhb.ᜀ(source);
		}
		else
		{
			entry.First = arh.ᜀ(source);
		}
		return entry;
	}

	internal static bool AreEqual(VariantEntry left, VariantEntry right)
	{
		if (left == null)
		{
			return right == null;
		}
		if (right == null)
		{
			return false;
		}
		if (!arh.ᜀ(left.First, right.First))
		{
			return false;
		}
		if (!bhb.ᜀ(left.Second, right.Second))
		{
			return false;
		}
		return true;
	}
}
