/// <summary>
/// Contract for effect options that load from an element node, save to one and produce display
/// text.
/// </summary>
internal abstract class EffectOption
{
	internal abstract void Load(ElementNode element);

	internal abstract void Save(ElementNode element);

	internal abstract string GetText();
}
