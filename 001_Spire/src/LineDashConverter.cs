/// <summary>
/// Maps LineDashStyle members to and from their text names through a private StringIndexMap filled
/// once by the static constructor with three names.
/// </summary>
internal class LineDashConverter {
	private static readonly StringIndexMap Names;

	internal static LineDashStyle FromName(string name) {
		return (LineDashStyle)Names.GetIndex(name);
	}

	internal static string ToName(LineDashStyle style) {
		return Names.GetName((int)style);
	}

	public LineDashConverter() {
	}

	static LineDashConverter() {
		// Entry order fixes which integer, and so which style, each name maps to.
		string[] names = new string[3];
		names[0] = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
		names[1] = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
		names[2] = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
		Names = new StringIndexMap(names);
	}
}
