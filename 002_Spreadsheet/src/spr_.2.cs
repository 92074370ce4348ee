/// <summary>
/// Wraps a sheet and a non-negative index; the static factory returns null when the sheet is null
/// or the index is negative. Each override calls the sheet with the index and false, between calls
/// to the inherited ᜂ and ᜃ. The matcher is true only for the same sheet instance with both numbers
/// -1.
/// </summary>
internal class sprᷨ : sprℭ
{
	private sprᷨ(bm sheet, int index)
	{
		this.sheet = sheet;
		this.index = index;
		this.ᜀ(sheet.__nf1d07b80994e46a0992108fb(), sheet);
	}
	internal static sprᷨ ᜀ(bm sheet, int index)
	{
		if (sheet == null)
		{
			return null;
		}
		if (index >= 0)
		{
			return new sprᷨ(sheet, index);
		}
		return null;
	}
	internal override void ᜁ()
	{
		this.ᜂ();
		this.sheet.ᜀ(this.index, false);
		this.ᜃ();
	}
	internal override void ᜀ()
	{
		this.ᜂ();
		this.sheet.ᜄ(this.index, false);
		this.ᜃ();
	}
	internal override bool ᜀ(bm worksheet, int first, int second)
	{
		if (!object.ReferenceEquals(this.sheet, worksheet))
		{
			return false;
		}
		if (first != -1)
		{
			return false;
		}
		return second == -1;
	}
	private bm sheet;
	private int index;
}
