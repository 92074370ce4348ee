// Elements of a trendline (TrendlinesPart), each one value in its val attribute, written from their caller (this
// fragment holds no definition of them). Each reads itself from the trendline element and writes itself as a new
// child of it.

// The backward forecast of a trendline.
internal class BackwardTrendline
{
    internal static string aqcz;
    internal float aqcy;

    internal void aqda(ElementNode parent)
    {
        ElementNode node = parent.dcg(aqcz, parent.NamespaceURI);
        aqcy = node.bbg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", 0f);
    }

    internal void aqdb(ElementNode parent)
    {
        ElementNode node = parent.dch(aqcz, parent.NamespaceURI);
        node.bbi(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", aqcy);
    }

    static BackwardTrendline() { aqcz = Spire.Presentation.Collections.TextLineFormatCollection.b("", 20); }
}

// Whether a trendline shows its R-squared value.
internal class RSquaredTrendline
{
    internal static string aqcv;
    internal bool aqcu = true;

    internal void aqcw(ElementNode parent)
    {
        ElementNode node = parent.dcg(aqcv, parent.NamespaceURI);
        aqcu = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", true);
    }

    internal void aqcx(ElementNode parent)
    {
        ElementNode node = parent.dch(aqcv, parent.NamespaceURI);
        node.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", aqcu, !aqcu);
    }

    static RSquaredTrendline() { aqcv = Spire.Presentation.Collections.TextLineFormatCollection.b("", 24); }
}

// The order of a polynomial trendline (2 when absent).
internal class PolynomialOrderTrendline
{
    internal static string aevn;
    internal int aevm = 2;

    internal void aevo(ElementNode parent)
    {
        ElementNode node = parent.dcg(aevn, parent.NamespaceURI);
        aevm = node.bbi(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", 2);
    }

    internal void aevp(ElementNode parent)
    {
        ElementNode node = parent.dch(aevn, parent.NamespaceURI);
        node.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", aevm);
    }

    static PolynomialOrderTrendline() { aevn = Spire.Presentation.Collections.TextLineFormatCollection.b("", 25); }
}

// The period of a moving-average trendline (2 when absent).
internal class PeriodTrendline
{
    internal static string rrv;
    internal int rru = 2;

    internal void rrw(ElementNode parent)
    {
        ElementNode node = parent.dcg(rrv, parent.NamespaceURI);
        rru = node.bbi(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", 2);
    }

    internal void rrx(ElementNode parent)
    {
        ElementNode node = parent.dch(rrv, parent.NamespaceURI);
        node.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", rru);
    }

    static PeriodTrendline() { rrv = Spire.Presentation.Collections.TextLineFormatCollection.b("", 26); }
}

// The label of a trendline. Nothing reads its content, so it keeps the element as it was read and writes it back.
internal class TrendlineLabel
{
    internal static string bbek;
    internal ElementNode Element;

    internal void bbel(ElementNode parent) { Element = parent.dcg(bbek, parent.NamespaceURI); }

    internal void bbem(ElementNode parent)
    {
        if (Element != null)
        {
            parent.AppendChild(Element);
        }
    }

    static TrendlineLabel() { bbek = Spire.Presentation.Collections.TextLineFormatCollection.b("", 27); }
}
