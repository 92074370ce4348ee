/*
 * Converts between aos values and strings through one shared map built from two strings; Parse
 * casts the map's integer result to aos, and Format passes the enum's integer value in.
 */
using Spire.Presentation.Collections;

internal class TwoStateConverter
{
    private static readonly sprⅴ map;

    public static aos Parse(string A_0)
    {
        return (aos)map.ᜀ(A_0);
    }

    public static string Format(aos A_0)
    {
        return map.ᜀ((int)A_0);
    }

    static TwoStateConverter()
    {
        int index = 9;
        string[] array = new string[2]
        {
        TextLineFormatCollection.b("'0/t", index),
        TextLineFormatCollection.b("'0-t", index)
        };
        map = new sprⅴ(array);
    }
}
