/// <summary>
/// Holds a kind, a level and an optional ChildState, which GetOrCreateChild creates lazily on first
/// use or SetChild replaces directly.
/// </summary>
internal class ModelState
{
	internal ChildState Child;

	private ItemKind3 kind;

	private ItemLevel level;

	internal ModelState()
	{
		level = (ItemLevel)5;
		kind = (ItemKind3)25;
	}

	internal ChildState GetOrCreateChild()
	{
		if (Child == null)
		{
			Child = new ChildState();
		}
		return Child;
	}

	internal void SetChild(ChildState child)
	{
		Child = child;
	}

	internal ItemKind3 GetKind()
	{
		return kind;
	}

	internal void SetKind(ItemKind3 value)
	{
		kind = value;
	}

	internal ItemLevel GetLevel()
	{
		return level;
	}

	internal void SetLevel(ItemLevel value)
	{
		level = value;
	}

	internal void CopyFrom(ModelState other)
	{
		kind = other.kind;
		level = other.level;
		// If the source has no child, the existing Child is left as it is; otherwise a new
		// ChildState is filled from the source through alyv.
		if (other.Child != null)
		{
			Child = new ChildState();
			Child.alyv(other.Child);
		}
	}
}
