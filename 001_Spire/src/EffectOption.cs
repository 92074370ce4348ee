internal abstract class EffectOption
{
	internal abstract void Load(ElementNode A_0);

	internal abstract void Save(ElementNode A_0);

	internal abstract string GetText();
}
