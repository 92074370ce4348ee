// bjt: the kind attribute of the ee element Drawing.GradientStopDataCollection, kept as the text it was read from (the
// kinds' names are hidden strings, so their values are not known); bjs converts between that text and the value. Two
// kinds are equal when their texts are, so the default kind is left out when the element is written. Written from its
// callers.
internal sealed class bjt
{
    private readonly string text;

    internal bjt(string text)
    {
        this.text = text;
    }

    internal string Text()
    {
        return text;
    }

    public static bool operator ==(bjt a, bjt b)
    {
        return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.text == b.text);
    }

    public static bool operator !=(bjt a, bjt b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is bjt other && other.text == text;
    }

    public override int GetHashCode()
    {
        return text == null ? 0 : text.GetHashCode();
    }
}

internal static class bjs
{
    internal static bjt ᜀ(string text)
    {
        return new bjt(text);
    }

    internal static string ᜀ(bjt value)
    {
        return value.Text();
    }
}
