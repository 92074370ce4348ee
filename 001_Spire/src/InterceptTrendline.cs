/// <summary>
/// Holds a float Scale that is read from and written to the ScaleName child. The akq members
/// forward to that same field and to the two methods.
/// </summary>
internal class InterceptTrendline {
    /// <summary>
    /// Starts at 0, the same value passed as the fallback on read and as the final argument on
    /// write.
    /// </summary>
    internal float Scale;

    internal static string ScaleName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 1);

    internal void ReadScale(ElementNode node)
    {
        node = node.dcg(ScaleName, node.NamespaceURI);
        // The read goes through a differently named call than the write's dcg, though both pass
        // the same 0f as their last argument.
        Scale = node.__n4b227777d4dd1fc61c6f884f(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), "", 0f);
    }

    internal void WriteScale(ElementNode node)
    {
        node = node.dch(ScaleName, node.NamespaceURI);
        node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), "", Scale, 0f);
    }

    // The names TrendlinesPart calls the same members by.
    internal static string akqu { get { return ScaleName; } }
    internal float akqt { get { return Scale; } set { Scale = value; } }
    internal void akqv(ElementNode node) { ReadScale(node); }
    internal void akqw(ElementNode node) { WriteScale(node); }
}
