/// <summary>
/// Maps TriStateValue members to and from their text names through a StringIndexMap built once by
/// the static constructor from three names.
/// </summary>
internal class TriStateValueConverter {
	private static readonly StringIndexMap Names;

	public static TriStateValue FromName(string name) {
		return (TriStateValue)Names.GetIndex(name);
	}

	public static string ToName(TriStateValue value) {
		return Names.GetName((int)value);
	}

	public TriStateValueConverter() {
	}

	static TriStateValueConverter() {
		string[] names = new string[3];
		names[0] = Spire.Presentation.Collections.TextLineFormatCollection.b("", 2);
		names[1] = Spire.Presentation.Collections.TextLineFormatCollection.b("", 2);
		names[2] = Spire.Presentation.Collections.TextLineFormatCollection.b("", 2);
		// Unlike the maps of the other two converters, this map gets a leading integer argument
		// before the names.
		Names = new StringIndexMap(-1, names);
	}
}
