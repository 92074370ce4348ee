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
		SaveStep(ci, nameof(SaveTo));
	}

	// The subclasses give the save step three more names (one each). Whichever name a caller calls, the step that the
	// object's class overrides runs; the base step saves the tracked children.
	internal virtual void __n5feceb66ffc86f38d952786c(ElementNode ci)
	{
		SaveStep(ci, nameof(__n5feceb66ffc86f38d952786c));
	}

	internal virtual void Serialize(ElementNode ci)
	{
		SaveStep(ci, nameof(Serialize));
	}

	internal virtual void Save(ElementNode ci)
	{
		SaveStep(ci, nameof(Save));
	}

	private static readonly string[] SaveNames = { nameof(SaveTo), nameof(__n5feceb66ffc86f38d952786c), nameof(Serialize), nameof(Save) };

	private void SaveStep(ElementNode ci, string calledName)
	{
		foreach (string name in SaveNames)
		{
			if (name == calledName)
				continue;
			System.Reflection.MethodInfo method = GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(ElementNode) }, null);
			if (method != null && method.DeclaringType != typeof(EffectSerializerBase))
			{
				method.Invoke(this, new object[] { ci });
				return;
			}
		}
		saveTracker.ApplyChildNodes(ci);
	}
}
