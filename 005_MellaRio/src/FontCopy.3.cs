internal partial class FontCopy : ExtendedFormat
{
	/// <summary>
	/// The new copy is registered as a child of the item it copies.
	/// </summary>
	public FontCopy(ExtendedFormat topItem) : base((CollectionParent)topItem.AppImplementation, topItem.Parent)
	{
		topItem.AddChild(this);

		// The font is cloned, so GetFont returns an object owned by this copy.
		this.font = this.AppImplementation.CloneFont(topItem.GetFont());
		this.SetIndex(-1);
		this.Reset();
		this.CopyFrom(topItem);
	}

	public override MellaRio.Core.IFont GetFont()
	{
		return font;
	}
}
