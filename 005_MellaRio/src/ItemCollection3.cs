internal partial class ItemCollection3 : System.Collections.CollectionBase
{
	internal ItemCollection3()
	{
	}

	public DefinedName this[int index]
	{
		get
		{
			// The cast holds because Add only accepts DefinedName instances.
			return (DefinedName)base.InnerList[index];
		}
	}

	internal void Add(DefinedName name)
	{
		base.InnerList.Add(name);
	}
}
