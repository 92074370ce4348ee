internal partial class FontWrapper : CellRecord2
{
	/// <summary>
	/// Builds the wrapper from source: it hands itself to source.__n7902699be42c8a8e46fbbb45,
	/// stores a converted font, then runs jda(-1), jee() and jde(source) in that order.
	/// </summary>
	public FontWrapper(CellRecord2 source)
		: base((AppHost)source.AppImplementation, source.Parent)
	{
		source.__n7902699be42c8a8e46fbbb45(this);
		// Stores what AppImplementation.tas returns for the source's font; the override below
		// returns this stored value rather than asking the source again.
		qnb = AppImplementation.tas(source.__n5feceb66ffc86f38d952786c());
		this.jda(-1);
		jee();
		this.jde(source);
	}

	public override MellaRio.Core.IFont __n5feceb66ffc86f38d952786c()
	{
		return qnb;
	}
}
