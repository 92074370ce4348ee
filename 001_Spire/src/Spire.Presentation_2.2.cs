/// <summary>
/// Ties an ElementKind to a child element name and a boolean flag. The constructor picks the name
/// from the kind. WriteAttribute finds the child of that name in the parent's namespace and loads
/// the flag from one of its attributes, while WriteElement adds such a child and stores the flag on
/// it.
/// </summary>
internal class PartElement {

	internal readonly ElementKind Kind;

	internal string Value;

	/// <summary>
	/// Starts true, matching the fallback passed to GetBoolAttribute in WriteAttribute.
	/// </summary>
	internal bool IsWritten = true;

	internal PartElement(ElementKind A_0)
	{
		ElementKind a;
		int key = 5;
		Kind = A_0;
		a = Kind;
		// Kinds with no case here fall to default and leave Value null.
		switch (a)
		{
		case ElementKind.Fourth:
			Value = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
			return;
		case ElementKind.Third:
			Value = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
			return;
		case ElementKind.First:
			Value = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
			return;
		case ElementKind.Sixth:
			Value = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
			return;
		default:
			return;
		case ElementKind.Fifth:
			Value = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
			return;
		case ElementKind.Second:
			Value = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
			return;
		case ElementKind.Seventh:
			Value = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
			return;
		}
		
	}

	internal void WriteAttribute(MarkupElement A_0)
	{
		int key = 1;
		// Despite its name, this method reads: it rebinds A_0 to the matching child and fills
		// IsWritten from it.
		A_0 = A_0.FindChild(Value, A_0.NamespaceURI);
		IsWritten = A_0.GetBoolAttribute(Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key), "", true);
	}

	internal void WriteElement(MarkupElement A_0)
	{
		int key = 4;
		// Rebinds A_0 to the newly added child so that the attribute goes on the child, not on the
		// parent.
		A_0 = A_0.AddChild(Value, A_0.NamespaceURI);
		A_0.SetBoolAttribute(Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key), "", IsWritten);
	}
}
