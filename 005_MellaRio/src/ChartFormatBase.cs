/// <summary>
/// Holds a chart element's fill settings and an optional effect format, both bound to the owning
/// chart model; effects are created lazily on first request or when copied from a source that has
/// them.
/// </summary>
internal class ChartFormatBase : Annotation
{
	private ChartModel2 chartModel;

	internal int Index;

	internal FillFormat2 Store;

	protected EffectFormat Children;

	internal ChartFormatBase(ChartModel2 model)
		: base(model, model)
	{
		chartModel = model;
		Store = new FillFormat2(model, this);
	}

	public FillFormat2 GetStore()
	{
		return Store;
	}

	public void SetStore(FillFormat2 store)
	{
		Store = store;
	}

	internal void CopyFrom(SeriesFillFormat source)
	{
		method_18(source);
		Store.CopyFrom(source.Store);
		// When the source has no effects, this object's existing Children is left unchanged rather
		// than cleared.
		if (source.Children != null)
		{
			Children = new EffectFormat(chartModel, (object)this, EffectType.Default2);
			Children.method_11(source.Children);
		}
	}

	internal EffectFormat GetChildren()
	{
		// Creating on first access means callers never receive null here.
		if (Children == null)
		{
			Children = new EffectFormat(chartModel, (object)this, EffectType.Default2);
		}
		return Children;
	}
}
