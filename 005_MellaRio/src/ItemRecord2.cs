/// <summary>
/// Layout record for an item: a start position, Left/Right/Top/Bottom and Gap values, a limit,
/// flags, and optional border, shading, fill and spacing objects. The constructor sets Start and
/// Limit to -1 and leaves everything else false, zero or null. SameAs compares only the four side
/// values, Gap, Border and Shading; two null borders or shadings count as equal, and a null against
/// a non-null counts as different.
/// </summary>
internal class ItemRecord2
{
	internal int Start;

	internal bool IsSimple;

	internal ItemSubRecord Border;

	internal ShadingStyle Shading;

	internal int Left;

	internal int Right;

	internal int Top;

	internal int Bottom;

	internal int Gap;

	internal int Limit;

	internal bool IsFirst;

	internal bool IsLast;

	internal bool IsRepeatable;

	internal bool IsBreakable;

	internal bool IsMerged;

	internal bool IsLocked;

	internal bool IsHidden;

	internal CellFormat5 Fill;

	internal ConditionalRule Spacing;

	internal ItemRecord2()
	{
		Start = -1;
		IsSimple = false;
		Border = null;
		Shading = null;
		Left = 0;
		Right = 0;
		Top = 0;
		Bottom = 0;
		Gap = 0;
		Limit = -1;
		IsLast = false;
		IsRepeatable = false;
		IsBreakable = false;
		IsMerged = false;
		IsLocked = false;
		IsHidden = false;
	}

	/// <summary>
	/// Start, Limit, Fill, Spacing and all flags do not affect the result; other must be non-null.
	/// </summary>
	internal bool SameAs(ItemRecord2 other)
	{
		if (Left != other.Left || Right != other.Right || Top != other.Top || Bottom != other.Bottom || Gap != other.Gap)
		{
			return false;
		}

		if (Border == null)
		{
			if (other.Border != null)
			{
				return false;
			}
		}
		else if (other.Border == null)
		{
			return false;
		}
		else if (!Border.method_0(other.Border))
		{
			return false;
		}

		if (Shading == null)
		{
			if (other.Shading != null)
			{
				return false;
			}
		}
		else if (other.Shading == null)
		{
			return false;
		}
		else if (!Shading.method_0(other.Shading))
		{
			return false;
		}

		return true;
	}
}
