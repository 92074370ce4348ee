internal partial class CellRecord9
{
	internal int Id;
	internal bool IsDirty;
	internal CacheStore Parent;
	internal CellReference2 Reference;
	internal int Category;
	internal int Length;
	internal int Offset;
	internal int Flags;
	internal int Size;
	internal int Marker;
	internal bool IsHidden;
	internal bool IsLocked;
	internal bool IsReadOnly;
	internal bool IsVisible;
	internal bool IsEnabled;
	internal bool IsSealed;
	internal bool IsTemporary;
	internal CellStyle5 Extent;
	internal DefinedName2 Bounds;
	/// <summary>
	/// Id and Marker start at -1, the other ints at 0 and the listed flags at false; IsHidden,
	/// Extent and Bounds are not assigned here, so they keep their default false or null.
	/// </summary>
	internal CellRecord9()
	{
		this.Id = -1;
		this.IsDirty = false;
		this.Parent = null;
		this.Reference = null;
		this.Category = 0;
		this.Length = 0;
		this.Offset = 0;
		this.Flags = 0;
		this.Size = 0;
		this.Marker = -1;
		this.IsLocked = false;
		this.IsReadOnly = false;
		this.IsVisible = false;
		this.IsEnabled = false;
		this.IsSealed = false;
		this.IsTemporary = false;
	}
	/// <summary>
	/// Compares only Category, Length, Offset, Flags and Size, then Parent and Reference; Id,
	/// IsDirty, Marker, the boolean flags, Extent and Bounds do not affect the result, and other
	/// must not be null.
	/// </summary>
	internal bool IsEquivalentTo(CellRecord9 other)
	{
		if (this.Category != other.Category)
		{
			return false;
		}
		if (this.Length != other.Length)
		{
			return false;
		}
		if (this.Offset != other.Offset)
		{
			return false;
		}
		if (this.Flags != other.Flags)
		{
			return false;
		}
		if (this.Size != other.Size)
		{
			return false;
		}
		// Two null Parents count as equal, exactly one null gives false, and otherwise apri
		// decides.
		if (this.Parent != null)
		{
			if (other.Parent == null)
			{
				return false;
			}
			if (!this.Parent.apri(other.Parent))
			{
				return false;
			}
		}
		else if (other.Parent != null)
		{
			return false;
		}
		// Reference follows the same null rule as Parent, with abse deciding when both are set.
		if (this.Reference != null)
		{
			if (other.Reference == null)
			{
				return false;
			}
			if (!this.Reference.abse(other.Reference))
			{
				return false;
			}
		}
		else if (other.Reference != null)
		{
			return false;
		}
		return true;
	}
}
