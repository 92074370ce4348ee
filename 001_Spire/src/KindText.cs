// KindText: the kind attribute of the ee/ef elements Drawing.GradientStopDataCollection (which names it bjt) and sprⷺ
// (apa), kept as the text it was read from (the kinds' names are hidden strings, so their values are not known);
// KindTextConverter (bjs, aoz) converts between that text and the value. Two kinds are equal when their texts are, so
// the default kind is left out when the element is written. Written from its callers.
internal sealed class KindText
{
    private readonly string text;

    internal KindText(string text)
    {
        this.text = text;
    }

    internal string Text()
    {
        return text;
    }

    public static bool operator ==(KindText a, KindText b)
    {
        return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.text == b.text);
    }

    public static bool operator !=(KindText a, KindText b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is KindText other && other.text == text;
    }

    public override int GetHashCode()
    {
        return text == null ? 0 : text.GetHashCode();
    }
}

internal static class KindTextConverter
{
    internal static KindText ᜀ(string text)
    {
        return new KindText(text);
    }

    internal static string ᜀ(KindText value)
    {
        return value.Text();
    }
}
