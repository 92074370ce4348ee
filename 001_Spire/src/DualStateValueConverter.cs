/// <summary>
/// Maps DualStateValue members to and from their text names, using a StringIndexMap built once by
/// the static constructor from a two-entry array.
/// </summary>
internal class DualStateValueConverter {
	internal static readonly StringIndexMap Names;

	internal static DualStateValue FromName(string name) {
		return (DualStateValue)Names.GetIndex(name);
	}

	internal static string ToName(DualStateValue value) {
		return Names.GetName((int)value);
	}

	public DualStateValueConverter() {
	}

	static DualStateValueConverter() {
		// Array positions correspond to the integers cast by FromName and ToName.
		string[] names = new string[2];
		names[0] = Spire.Presentation.Collections.TextLineFormatCollection.b("", 7);
		names[1] = Spire.Presentation.Collections.TextLineFormatCollection.b("", 7);
		Names = new StringIndexMap(names);
	}
}
