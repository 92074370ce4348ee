internal class EffectSerializerBase
{
	internal ElementCollection5 loadTracker;
	internal string sourceName;
	internal ElementCollection5 saveTracker;

	internal EffectSerializerBase()
	{
		saveTracker = new ElementCollection5(this);
	}

	internal virtual void WriteTo(ElementNode ci)
	{
		saveTracker.AddFromXmlNodes(ci);
	}

	internal virtual void SaveTo(ElementNode ci)
	{
		saveTracker.ApplyChildNodes(ci);
	}
}
