/// <summary>
/// Converts FontAlignmentType values to and from strings through one StringIndexMap built in the
/// static constructor. The enum's integer value serves as the index into a five-entry name array.
/// </summary>
internal class FontAlignmentNames {
    internal static readonly StringIndexMap Names;
    public static Spire.Presentation.FontAlignmentType FromName(string name) {
        return (Spire.Presentation.FontAlignmentType)Names.GetIndex(name);
    }
    public static string ToName(Spire.Presentation.FontAlignmentType value) {
        return Names.GetName((int)value);
    }
    static FontAlignmentNames() {
        string[] props;
        props = new string[5];
        props[0] = "";
        props[1] = "";
        props[2] = "";
        props[3] = "";
        props[4] = "";
        Names = new StringIndexMap(props);
    }
}
